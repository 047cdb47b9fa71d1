/*
 * Button handlers for a stage scene: they open or close GUIManager panels, reload the current
 * scene, return to the scene at build index 0, switch the menu language or quit. Apart from the
 * loading panel reference they keep no state, and destroying this object clears GUIManager's
 * panels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

// control transform to existing stage
public class ActiveButtonManager : MonoBehaviour {

    public GameObject loading; // panel load sence

    private void OnDestroy()
    {
        GUIManager.CleanGUIManager();
    }

    public void Setting()
    {
        GUIManager.ShowGUI(GUIName.SettingBoard);
        // Reapplies the current language right after the board opens, so the board's texts match
        // the language already selected.
        Singleton<MenuManager>.Instance.SetLangguage(Singleton<MenuManager>.Instance.currentLangguage);
    }

    public void ActiveInfo()
    {
        GUIManager.ShowGUI(GUIName.InfoStageDialog);
    }

    public void ActiveEyeBroadash()
    {
        GUIManager.ShowGUI(GUIName.CameraSelectBox);
    }

    public void QuitInfo()
    {
        GUIManager.HideGUI(GUIName.InfoStageDialog);
    }

    public void ReloadAction()
    {
        // setup text and image in sceneManager
        loading.SetActive(true);
        // The loading panel is shown first, then the active scene's name is stored under
        // "ReloadSence" before that same scene is loaded again.
        PlayerPrefs.SetString("ReloadSence", SceneManager.GetActiveScene().name);
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }

    public void LoadSceneMenu()
    {
        StartCoroutine(IELoadSceneMenu());
    }

    IEnumerator IELoadSceneMenu()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(0);
        yield return async;
    }

    /// <summary>
    /// Only starts the load and then yields one frame; it must be run with StartCoroutine, since
    /// calling it as a plain method never runs its body.
    /// </summary>
    public IEnumerator LoadSenceStage2Ver1(string _senceName)
    {
        SceneManager.LoadSceneAsync(_senceName);
        yield return null;
    }

    public void ExitStage2Option()
    {
        GUIManager.HideGUI(GUIName.Stage2Option);
    }

    public void QuitApp()
    {
        Application.Quit();
    }

    // function SetLangguaje for select choice in editor
    public void SetLangguage(string langguage)
    {
        // Only "English" and "Japanese" map to a language; any other string leaves the language
        // unchanged.
        switch (langguage)
        {
            case "English":
                Singleton<MenuManager>.Instance.SetLangguage(SystemLanguage.English);
                break;
            case "Japanese":
                Singleton<MenuManager>.Instance.SetLangguage(SystemLanguage.Japanese);
                break;
            default:
                break;
        }
    }

}
