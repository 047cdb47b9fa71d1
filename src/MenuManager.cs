using System.Collections.Generic;
using System.IO;
using DFTGames.Localization;
using UnityEngine;

/// <summary>
/// Holds the current language and the language table (Resources/Localization.txt: a key, then its
/// text in each language that the header row names). Starts in the language stored in
/// SettingConfig; switching re-shows every localised text.
/// </summary>
public class MenuManager : Singleton<MenuManager>
{
    public SystemLanguage currentLangguage = SystemLanguage.Japanese;

    private static Dictionary<SystemLanguage, Dictionary<string, string>> table;

    private void Awake()
    {
        Localize.Lookup = key => Instance.GetText(key);
        if (SettingConfig.Instance.listSetting.Count == 0)
        {
            SettingConfig.Instance.Init();
        }
        if (ConfigControllerSetting.Instance.listController.Count == 0)
        {
            ConfigControllerSetting.Instance.Init();
        }
        SetLangguage((SystemLanguage)(int)SettingConfig.Instance.GetValue(Setting.SettingID.LANGGUAGE));
    }

    public void SetLangguage(SystemLanguage lang)
    {
        currentLangguage = lang;
        Localize.RefreshAll();
        TextManager.RefreshText();
    }

    /// <summary>
    /// The text of a key in the current language, English when that language has none, or null for
    /// a key that is not in the table.
    /// </summary>
    public string GetText(string key)
    {
        string text;
        Dictionary<string, string> texts;
        if (key == null)
            return null;
        if (GetTable().TryGetValue(currentLangguage, out texts) && texts.TryGetValue(key, out text))
            return text;
        return GetTable()[SystemLanguage.English].TryGetValue(key, out text) ? text : null;
    }

    private static Dictionary<SystemLanguage, Dictionary<string, string>> GetTable()
    {
        if (table != null)
            return table;
        table = new Dictionary<SystemLanguage, Dictionary<string, string>>();
        using (Stream stream = typeof(MenuManager).Assembly.GetManifestResourceStream("Localization.txt"))
        using (StreamReader reader = new StreamReader(stream))
        {
            string[] header = reader.ReadLine().Split('\t');
            SystemLanguage[] languages = new SystemLanguage[header.Length];
            for (int i = 1; i < header.Length; i++)
            {
                languages[i] = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), header[i]);
                table[languages[i]] = new Dictionary<string, string>();
            }
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] cells = line.Split('\t');
                // An empty cell leaves that language to fall back on English.
                for (int i = 1; i < cells.Length && i < header.Length; i++)
                    if (cells[i].Length > 0)
                        table[languages[i]][cells[0]] = cells[i];
            }
        }
        return table;
    }
}
