/*
 * Builds the settings board's controller page by hand: a MenuManager, the board with its command
 * rows, controller and pattern tabs, guide objects, setting tabs, chooser and board buttons, and a
 * reset dialog. The constructor shows the board and runs one frame before each test. Tests drive
 * the page through ActiveCustomController, ActiveSettingButton and ActiveSettingTab. They read
 * back the shown key texts, row and tab colours, PlayerPrefs choices, the in-memory
 * ConfigControllerSetting and the JSON files under dataDir. A rebinding is SelectCommand followed
 * by an input seen on a frame.
 */
using System.Collections.Generic;
using System.IO;
using GardeLin;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ControllerBoardTests : GameTest
{
    // The settings board's controller page, wired as the VR menu scene wires it.
    ActiveSettingBoard board;
    CustomControllerSetting custom;
    ActiveCustomController chooser;
    ActiveSettingButton buttons;
    ActiveSettingTab tabChooser;
    TabSetting tabs;
    GUIComponent resetDialog;
    GameObject guideButton, resetButton, settingController, patternJIS;
    ControllerButtonComponent[] controllers, patterns;

    static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static TextMeshProUGUI Label(Component parent, string name) { return Child(parent, name).AddComponent<TextMeshProUGUI>(); }

    /// <summary>
    /// One controller or pattern tab: an Image child of the board whose own Text child is the label
    /// whose colour marks the chosen entry.
    /// </summary>
    ControllerButtonComponent Tab(string name, ControllerID controller, PatternLayerID pattern)
    {
        Image image = Child(board, name).AddComponent<Image>();
        return new ControllerButtonComponent { button = image.gameObject, controllerID = controller, patternLayerID = pattern, panelImage = image, buttonText = Label(image, "Text") };
    }

    /// <summary>
    /// A command row named after the command, with Name and KeyCode text children; KeyOf and
    /// RowColor find it again by that name.
    /// </summary>
    CommandButtonComponent Row(CommandID command)
    {
        Image row = Child(board, command.ToString()).AddComponent<Image>();
        Label(row, "Name");
        Label(row, "KeyCode");
        return new CommandButtonComponent { commandID = command, CommandObj = row.gameObject };
    }

    string KeyOf(CommandID command) { return board.transform.Find(command + "/KeyCode").GetComponent<TextMeshProUGUI>().text; }
    Color RowColor(CommandID command) { return board.transform.Find(command.ToString()).GetComponent<Image>().color; }
    /// <summary>
    /// Reads PS4's layouts only, whatever controller is selected.
    /// </summary>
    static string Key(Dictionary<ControllerID, List<Pattern>> controllers, PatternLayerID pattern, CommandID command)
    {
        return controllers[ControllerID.PS4].Find(p => p.patternID == pattern).listCommand.Find(c => c.commandID == command).buttonKeyCode;
    }
    /// <summary>
    /// Stored reads the in-memory store and Saved reads ControllerSettingConfig.json, so the two
    /// differ until Accept writes the file.
    /// </summary>
    string Stored(PatternLayerID pattern, CommandID command) { return Key(ConfigControllerSetting.Instance.listController, pattern, command); }
    string Saved(PatternLayerID pattern, CommandID command)
    {
        return Key(InteractiveJson.LoadJson<Dictionary<ControllerID, List<Pattern>>>(Path.Combine(dataDir, "ControllerSettingConfig.json")), pattern, command);
    }

    /// <summary>
    /// Holds the button for one frame and releases it for another, so the press is seen once and
    /// the next press starts from released.
    /// </summary>
    void Press(int button)
    {
        Input.SetJoystickButton(button, true);
        Frames(1);
        Input.SetJoystickButton(button, false);
        Frames(1);
    }

    public ControllerBoardTests()
    {
        // The game's start fills the settings and gamepad layouts stores.
        Add<MenuManager>("MenuManager");
        board = Add<ActiveSettingBoard>("SettingBoard", false);
        board.nameGUI = GUIName.SettingBoard;
        var commands = board.gameObject.AddComponent<CommandButtonControl>();
        var guide = board.gameObject.AddComponent<PatternGuideControl>();
        custom = board.gameObject.AddComponent<CustomControllerSetting>();
        custom.txtError = Label(board, "Error");
        // The literal 0 fills the enum field that each kind of tab does not set.
        controllers = new[] { Tab("PS4", ControllerID.PS4, 0), Tab("PS3", ControllerID.PS3, 0) };
        patterns = new[] { Tab("JIS", 0, PatternLayerID.JIS), Tab("Komatsu", 0, PatternLayerID.Komatsu), Tab("Custom", 0, PatternLayerID.Custom) };
        custom.listController = controllers;
        custom.listPattern = patterns;
        foreach (CommandID id in new[] { CommandID.OpenShovel, CommandID.DriveLeftBackWheel, CommandID.DriveLeftFrontWheel, CommandID.RotateRight })
            commands.listCommandComponent.Add(Row(id));
        // Inspector.Set fills PatternGuideControl's fields by name with board children of the same
        // names, which the lines below find again.
        foreach (string field in new[] { "guideButton", "backButton", "OKbutton", "CancelButton", "patternJIS", "patternKomatsu", "settingController", "resetButton" })
            Inspector.Set(guide, field, Child(board, field));
        guideButton = board.transform.Find("guideButton").gameObject;
        resetButton = board.transform.Find("resetButton").gameObject;
        settingController = board.transform.Find("settingController").gameObject;
        patternJIS = board.transform.Find("patternJIS").gameObject;
        // The JIS guide starts hidden, and ActiveGuidePattern is what shows it.
        patternJIS.SetActive(false);

        tabs = Child(board, "Tabs").AddComponent<TabSetting>();
        tabs.SoundContent = Child(tabs, "SoundContent");
        tabs.LangguageContent = Child(tabs, "LangguageContent");
        tabs.ControllerContent = Child(tabs, "ControllerContent");
        tabs.txtSound = Label(tabs, "txtSound");
        tabs.txtLangguage = Label(tabs, "txtLangguage");
        tabs.txtController = Label(tabs, "txtController");
        tabs.imgSound = Child(tabs, "imgSound").AddComponent<Image>();
        tabs.imgLangguage = Child(tabs, "imgLangguage").AddComponent<Image>();
        tabs.imgController = Child(tabs, "imgController").AddComponent<Image>();
        tabChooser = Child(board, "TabButtons").AddComponent<ActiveSettingTab>();
        tabChooser.MenuTab = tabs.gameObject;
        chooser = Child(board, "ControllerButtons").AddComponent<ActiveCustomController>();
        buttons = Child(board, "BoardButtons").AddComponent<ActiveSettingButton>();
        resetDialog = Add<GUIComponent>("ResetDialog", false);
        resetDialog.nameGUI = GUIName.ResetDialog;
        // Showing the board and running a frame lets the page fill its rows from the stores before
        // any test acts.
        GUIManager.ShowGUI(GUIName.SettingBoard);
        Frames(1);
    }

    [Fact]
    public void ControllerAndPatternChoiceIsStoredAndTheWarningFollowsTheShownPattern()
    {
        // With nothing chosen before, showing the board stores PS4 and JIS.
        Assert.Equal((int)ControllerID.PS4, PlayerPrefs.GetInt("ControllerID"));
        Assert.Equal((int)PatternLayerID.JIS, PlayerPrefs.GetInt("PatternID"));
        Assert.Equal("Axis 14 positive", KeyOf(CommandID.OpenShovel));
        Assert.False(custom.txtError.gameObject.activeSelf);
        // The chosen tab's text is white and the other blue (0, 141/255, 1). A chosen pattern
        // panel has alpha 150/255, which drops to 0 once another pattern is chosen.
        Assert.Equal(Color.white, controllers[0].buttonText.color);
        Assert.Equal(new Color(0f, 141f / 255f, 1f), controllers[1].buttonText.color);
        Assert.Equal(150f / 255f, patterns[0].panelImage.color.a, 4);

        chooser.SetButton(patterns[1].button);
        // Both komatsu here and Komatsu below select the same pattern.
        chooser.SetCustomPattern("komatsu");
        Assert.Equal((int)PatternLayerID.Komatsu, PlayerPrefs.GetInt("PatternID"));
        Assert.Equal("Axis 3 positive", KeyOf(CommandID.OpenShovel));
        Assert.Equal(0f, patterns[0].panelImage.color.a);

        // Komatsu's front-left drive is button 4: binding the shovel to it clashes there only.
        chooser.SelectCommand("OpenShovel");
        Press(4);
        // The new binding reaches the in-memory store at once, before any Accept.
        Assert.Equal("Button 4 Pressed", KeyOf(CommandID.OpenShovel));
        Assert.Equal("Button 4 Pressed", Stored(PatternLayerID.Komatsu, CommandID.OpenShovel));
        chooser.SetButton(patterns[0].button);
        chooser.SetCustomPattern("JIS");
        // The warning follows the shown pattern: it is off on JIS and on again back on Komatsu.
        Assert.False(custom.txtError.gameObject.activeSelf);
        chooser.SetButton(patterns[1].button);
        chooser.SetCustomPattern("Komatsu");
        Assert.True(custom.txtError.gameObject.activeSelf);

        chooser.SetButton(controllers[1].button);
        // Switching to PS3 keeps Komatsu but shows PS3's own default, Axis 3 positive, because the
        // Button 4 change went into PS4's layout only.
        chooser.SetCustomController("ps3");
        Assert.Equal((int)ControllerID.PS3, PlayerPrefs.GetInt("ControllerID"));
        Assert.Equal(ControllerID.PS3, ConfigControllerSetting.Instance.selectedController);
        Assert.Equal(Color.white, controllers[1].buttonText.color);
        Assert.Equal("Axis 3 positive", KeyOf(CommandID.OpenShovel));
        // A name that matches no ControllerID throws ArgumentException instead of being ignored.
        Assert.Throws<System.ArgumentException>(() => chooser.SetCustomController("Xbox"));
    }

    [Fact]
    public void AcceptSavesBothFilesUnlessBindingsClashAndDeclineReverts()
    {
        chooser.SelectCommand("OpenShovel");
        // Button 4 is also JIS's DriveLeftBackWheel binding, so OpenShovel now clashes with it.
        Press(4);
        SettingConfig.Instance.SetValue(Setting.SettingID.SOUND, 0.3f);
        // With a clash, Accept leaves the board open, shows the warning and paints both clashing
        // rows (0.7, 0.4, 0.4). The sound setting is still written to SettingConfig.json, while
        // the controller file keeps the old binding.
        buttons.AcceptSetting();
        Assert.True(board.gameObject.activeSelf);
        Assert.True(custom.txtError.gameObject.activeSelf);
        Color red = new Color(0.7f, 0.4f, 0.4f);
        Assert.Equal(red, RowColor(CommandID.OpenShovel));
        Assert.Equal(red, RowColor(CommandID.DriveLeftBackWheel));
        Assert.Equal("Axis 14 positive", Saved(PatternLayerID.JIS, CommandID.OpenShovel));
        Assert.Contains("0.3", File.ReadAllText(Path.Combine(dataDir, "SettingConfig.json")));

        // Decline closes the board, hides the warning and shows the stored binding again.
        buttons.DeclineSetting();
        Assert.False(board.gameObject.activeSelf);
        Assert.False(custom.txtError.gameObject.activeSelf);
        Assert.Equal("Axis 14 positive", KeyOf(CommandID.OpenShovel));

        GUIManager.ShowGUI(GUIName.SettingBoard);
        chooser.SelectCommand("OpenShovel");
        // Button 9 raises no clash, so Accept closes the board and writes the binding to the file.
        Press(9);
        buttons.AcceptSetting();
        Assert.False(board.gameObject.activeSelf);
        Assert.False(custom.txtError.gameObject.activeSelf);
        Assert.Equal("Button 9 Pressed", Saved(PatternLayerID.JIS, CommandID.OpenShovel));
    }

    [Fact]
    public void RebindingTakesTheNextButtonOrAxisButNotLockedCommandsOrPs4StickAxes()
    {
        // With a PS4 pad attached, Axis 3 is not taken as a binding, but Axis 8 is.
        InputManager.AttachDevice("PlayStation4");
        chooser.SelectCommand("OpenShovel");
        // The selected row is marked by alpha 1, which drops back to 0 once another command is
        // selected.
        Assert.Equal(1f, RowColor(CommandID.OpenShovel).a);
        Input.SetAxis("Axis 3", 1f);
        Frames(1);
        Assert.Equal("Axis 14 positive", KeyOf(CommandID.OpenShovel));
        Input.SetAxis("Axis 8", -1f);
        Frames(1);
        Assert.Equal("Axis 8 negative", KeyOf(CommandID.OpenShovel));
        // The pushed direction sets the button type as well as the text.
        Assert.Equal(ControllerButtonType.AxisNegative, ConfigControllerSetting.Instance.selectedCommand.buttonType);
        // Both axes go back to rest before the next selection.
        Input.SetAxis("Axis 8", 0f);
        Input.SetAxis("Axis 3", 0f);

        // The input just bound binds the next command chosen too.
        chooser.SelectCommand("DriveLeftBackWheel");
        // A frame passes with the new command selected before the axis moves.
        Frames(1);
        Input.SetAxis("Axis 8", -1f);
        Frames(1);
        Input.SetAxis("Axis 8", 0f);
        Assert.Equal("Axis 8 negative", KeyOf(CommandID.DriveLeftBackWheel));

        chooser.SelectCommand("RotateRight");
        Assert.Equal(0f, RowColor(CommandID.OpenShovel).a);
        // RotateRight is locked: Button 2 leaves its Axis 1 positive, and OpenShovel keeps Axis 8
        // negative.
        Press(2);
        Assert.Equal("Axis 1 positive", KeyOf(CommandID.RotateRight));
        Assert.Equal("Axis 8 negative", KeyOf(CommandID.OpenShovel));
    }

    [Fact]
    public void TabsShowTheirPageAndThePatternGuideResetsThroughTheDialog()
    {
        tabChooser.SelectTab("Controller");
        Assert.True(tabs.ControllerContent.activeSelf && !tabs.SoundContent.activeSelf);
        // The Controller tab's text turns white and its image alpha 1, while the others take blue
        // (0, 0.553, 1) and alpha 0.
        Assert.Equal(Color.white, tabs.txtController.color);
        Assert.Equal(new Color(0f, 0.553f, 1f), tabs.txtSound.color);
        Assert.Equal(1f, tabs.imgController.color.a);
        Assert.Equal(0f, tabs.imgSound.color.a);
        Assert.True(guideButton.activeSelf && resetButton.activeSelf);

        // The guide hides the controller settings and the guide button and shows the JIS pattern;
        // Back turns that around.
        buttons.ActiveGuidePattern();
        Assert.True(patternJIS.activeSelf);
        Assert.False(settingController.activeSelf || guideButton.activeSelf);
        buttons.BackToControllerSetting();
        Assert.False(patternJIS.activeSelf);
        Assert.True(settingController.activeSelf);

        chooser.SelectCommand("OpenShovel");
        Press(9);
        // Reset only opens the dialog. Cancel closes it and keeps Button 9, while Accept closes it
        // and puts JIS's default back.
        buttons.ResetPatternLayer();
        Assert.True(resetDialog.gameObject.activeSelf);
        buttons.CancelResetPatternLayer();
        Assert.False(resetDialog.gameObject.activeSelf);
        Assert.Equal("Button 9 Pressed", KeyOf(CommandID.OpenShovel));
        buttons.ResetPatternLayer();
        buttons.AcceptResetPatternLayer();
        Assert.False(resetDialog.gameObject.activeSelf);
        Assert.Equal("Axis 14 positive", KeyOf(CommandID.OpenShovel));

        // The custom pattern has no guide, and leaving the controller page closes it.
        chooser.SetCustomPattern("Custom");
        Assert.False(guideButton.activeSelf);
        chooser.SetCustomPattern("JIS");
        tabChooser.SelectTab("Sound");
        Assert.True(tabs.SoundContent.activeSelf && !tabs.ControllerContent.activeSelf);
        Assert.False(guideButton.activeSelf || resetButton.activeSelf);
    }
}
