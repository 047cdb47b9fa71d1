using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DFTGames.Localization;
using GardeLin;
using NoVR.GUI;
using Setting;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests : GameTest
{
    static T Slot<T>(DynamicTextName name, bool active = true) where T : Component
    {
        T text = Add<T>(name.ToString(), active);
        text.gameObject.AddComponent<DynamicText>().nameText = name;
        return text;
    }

    static float StoredLanguage()
    {
        EngineLoop.Reset();
        SettingConfig.Instance.Init();
        return SettingConfig.Instance.GetValue(SettingID.LANGGUAGE);
    }

    [Fact]
    public void FlatLanguageSettingPreviewsAppliesAndCancels()
    {
        SettingConfig.Instance.Init();
        Text guide = Slot<Text>(DynamicTextName.Guide);
        Text title = Add<Text>("FinishTitle");
        title.gameObject.AddComponent<Localize>().ChangeLocalizationKey("message.FinishTutorial");
        var setting = Add<SettingLangguage>("LangguageSetting");
        var save = Add<SaveSetting>("SaveSetting");
        TextManager.SetText(DynamicTextName.Guide, "stage1.go_forward");
        Assert.Equal("前進してください。", guide.text);
        Assert.Equal("訓練完了！", title.text);

        setting.SetLangguage("English");
        Assert.Equal("Drive forward.", guide.text);
        Assert.Equal("Training complete!", title.text);
        setting.CancelLangguage();
        Assert.Equal("前進してください。", guide.text);
        setting.SetLangguage("Klingon");
        Assert.Equal(SystemLanguage.Japanese, MenuManager.Instance.currentLangguage);

        setting.SetLangguage("English");
        setting.ApplyLangguage();
        save.SaveSettingConfig();
        Assert.Equal((float)SystemLanguage.English, StoredLanguage());
        // The next run starts in the stored language.
        Assert.Equal(SystemLanguage.English, MenuManager.Instance.currentLangguage);
    }

    [Fact]
    public void VrLanguageTabAppliesWithTheBoardAndRevertsOnDecline()
    {
        SettingConfig.Instance.Init();
        TextMeshProUGUI info = Slot<TextMeshProUGUI>(DynamicTextName.InfoState);
        var content = Add<LangguageSettingControl>("LangguageContent");
        var buttons = Add<ActiveButtonManager>("ButtonBar");
        var accept = Add<ActiveSettingButton>("OK");
        TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoBack");
        buttons.SetLangguage("English");
        Assert.Equal("Drive backwards.", info.text);
        accept.DeclineSetting();
        Assert.Equal("後進してください。", info.text);

        // Opening the tab again subscribes it again.
        content.gameObject.SetActive(false);
        content.gameObject.SetActive(true);
        buttons.SetLangguage("English");
        accept.AcceptSetting();
        Assert.Equal("Drive backwards.", info.text);
        Assert.Equal((float)SystemLanguage.English, StoredLanguage());
    }

    [Fact]
    public void TextSlotsShowKeysInTheLanguageAndOtherTextAsItIs()
    {
        SettingConfig.Instance.Init();
        Text alert = Slot<Text>(DynamicTextName.Alert, false);
        Text percent = Slot<Text>(DynamicTextName.Percent);
        TextManager.SetText(DynamicTextName.Alert, "message.alertGamePad");
        Assert.StartsWith("ゲームパッド", alert.text);
        TextManager.SetText(DynamicTextName.Percent, "12 %");
        MenuManager.Instance.SetLangguage(SystemLanguage.English);
        Assert.StartsWith("No gamepad", alert.text);
        Assert.Equal("12 %", percent.text);
        TextManager.SetText(DynamicTextName.Alert, "null");
        Assert.Equal("", alert.text);
        TextManager.SetText(DynamicTextName.FinishTitle, "message.FinishTutorial");

        // A language the table lacks shows English.
        MenuManager.Instance.SetLangguage(SystemLanguage.French);
        TextManager.SetText(DynamicTextName.Alert, "message.YumboFalling");
        Assert.Equal("The excavator has tipped over!", alert.text);
    }

    [Fact]
    public void TableHoldsEveryKeyTheScriptsShowInBothLanguages()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "src", "Game.csproj"))) root = Path.GetDirectoryName(root);
        var call = new Regex("(?:SetText\\(DynamicTextName\\.\\w+, *|ChangeLocalizationKey\\(|PutDrumUpAgain\\()\"([^\"]+)\"");
        string[] keys = Directory.GetFiles(Path.Combine(root, "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => call.Matches(File.ReadAllText(f)).Select(m => m.Groups[1].Value))
            .Where(k => k.Contains(".")).Select(k => k.Replace("\\u0008", "")).Distinct().ToArray();
        Assert.True(keys.Length > 90);
        MenuManager menu = MenuManager.Instance;
        foreach (string key in keys.Concat(new[] { "message.ThereTutorial" }))
        {
            menu.SetLangguage(SystemLanguage.English);
            string english = menu.GetText(key);
            menu.SetLangguage(SystemLanguage.Japanese);
            Assert.True(english != null && menu.GetText(key) != english, key);
        }
    }
}
