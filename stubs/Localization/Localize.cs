// Stand-in for DFTGames Localization (the plug-in is absent): components that show a key's text in the current language.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DFTGames.Localization
{
    /// <summary>Shows the text of localizationKey, in the current language, on this object's Text.</summary>
    public class Localize : MonoBehaviour
    {
        /// <summary>The current language's table, which the game fills: a key's text, or null for a key it lacks.</summary>
        public static Func<string, string> Lookup;
        public string localizationKey;

        /// <summary>Shows every active localised text again; inactive ones catch up when enabled.</summary>
        public static void RefreshAll()
        {
            foreach (Localize l in FindObjectsOfType<Localize>()) l.Refresh();
        }

        public void ChangeLocalizationKey(string key)
        {
            localizationKey = key;
            Refresh();
        }

        private void OnEnable() { Refresh(); }

        void Refresh()
        {
            if (localizationKey == null) return;
            // A key missing from the table is shown as it is.
            Show((Lookup != null ? Lookup(localizationKey) : null) ?? localizationKey);
        }

        protected virtual void Show(string text)
        {
            Text label = GetComponent<Text>();
            if (label != null) label.text = text;
        }
    }

    /// <summary>The same for a TextMesh Pro text.</summary>
    public class LocalizeTM : Localize
    {
        protected override void Show(string text)
        {
            TMP_Text label = GetComponent<TMP_Text>();
            if (label != null) label.text = text;
        }
    }
}
