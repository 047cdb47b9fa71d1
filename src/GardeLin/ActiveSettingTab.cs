using UnityEngine;
using UnityEngine.UI;

namespace GardeLin
{
    //manage transform
    public class ActiveSettingTab : MonoBehaviour
    {
        public GameObject MenuTab; // Tab parent

        //select tab and active each menu
        public void SelectTab(string tabName)
        {
            TabSetting tabSetting = MenuTab.GetComponent<TabSetting>();
            tabSetting.SetColorMenuTab(tabName);
            tabSetting.SetActiveTab(tabName);

            // reset langguage
            Singleton<MenuManager>.Instance.SetLangguage(Singleton<MenuManager>.Instance.currentLangguage);
        }

    }
}
