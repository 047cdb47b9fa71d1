/*
 * Main menu handlers: opening a section turns the list animator's "isActive" flag off and
 * activates that section, the setting button shows the setting board, and destroying the menu
 * clears GUIManager's panels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

namespace GardeLin
{
    public class ActiveMainMenu : MonoBehaviour
    {
        public GameObject listMenu; // List menu button < Practise Yumbo, Task Yumbo, Setting! >
        private Animator menuAnim; // Animator for List Menu

        private void Awake()
        {
            // The animator is read from listMenu once here, so listMenu must be assigned before
            // Awake.
            menuAnim = listMenu.GetComponent<Animator>();
        }

        public void ActiveMenuContent(GameObject menuContent)
        {
            menuAnim.SetBool("isActive", false);
            menuContent.SetActive(true);
        }

        public void OpenSettingBoard()
        {
            GUIManager.ShowGUI(GUIName.SettingBoard);
        }

        public void QuitApp()
        {
            Application.Quit();
        }

        public void OnDestroy()
        {
            GUIManager.CleanGUIManager();
        }

    }

}
