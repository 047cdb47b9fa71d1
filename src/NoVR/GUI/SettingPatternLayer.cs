using UnityEngine;
namespace NoVR.GUI
{
    /// <summary>
    /// curPattern is the pattern previewed in the panel, and pattern is the one stored (read at
    /// Awake). SubmitPattern applies curPattern to the machine and stores it.
    /// </summary>
    public class SettingPatternLayer : MonoBehaviour
    {
        public GameObject patternJIS;
        public GameObject patternKomatsu;
        //=======< Private Variable > =========
        private string pattern;
        private string curPattern;
        private Excavator exScript;
        //========< MonoFunc >=========
        private void Awake()
        {
            if (PlayerPrefs.HasKey("Pattern"))
            {
                // Without the key, pattern is null and SetPattern matches neither name, so both
                // objects keep their scene state and curPattern stays null.
                curPattern = pattern = PlayerPrefs.GetString("Pattern");
            }
            SetPattern(pattern);
        }
        private void Start()
        {
            GameObject yumbo = GameObject.Find("Yumbo");
            if (yumbo)
            {
                exScript = yumbo.GetComponent<Excavator>();
            }
        }
        /// <summary>
        /// Set Pattern for first time
        /// </summary>
        /// <param name="_pattern"></param>
        public void SetPattern(string _pattern)
        {
            if (_pattern == "patternJIS")
            {
                patternJIS.SetActive(true);
                patternKomatsu.SetActive(false);
                curPattern = "patternJIS";
            }
            else if (_pattern == "patternKomatsu")
            {
                patternJIS.SetActive(false);
                patternKomatsu.SetActive(true);
                curPattern = "patternKomatsu";
            }
        }
        public void CancelPattern()
        {
            // Reverts the preview to the stored pattern.
            SetPattern(pattern);
        }
        public void SubmitPattern()
        {
            if (exScript)
            {
                // Skipped when the scene has no Yumbo; the choice is still stored.
                exScript.ChangePattern(curPattern);
            }
            // Awake reads this key back on the next load.
            PlayerPrefs.SetString("Pattern", curPattern);
            pattern = curPattern;
        }
        /// <summary>
        /// Change pattern on Setting Panel
        /// </summary>
        public void ChangePattern()
        {
            // Any value other than patternJIS, null included, switches to JIS.
            if (curPattern == "patternJIS")
            {
                patternJIS.SetActive(false);
                patternKomatsu.SetActive(true);
                curPattern = "patternKomatsu";
            }
            else
            {
                patternJIS.SetActive(true);
                patternKomatsu.SetActive(false);
                curPattern = "patternJIS";
            }
        }
    }
}
