/*
 * Lets the player cycle through stage cards and load the one shown. sceneIndex chooses which entry
 * of listStage is active, and Back and Next wrap it around both ends. ChangeScene stores the
 * index, then loads the scene named after the active card, so each card's object name must match a
 * scene name. On quit the stored index is reset to 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace NoVR.GUI
{
    public class MenuChooseStage : MonoBehaviour
    {
        //==============<Public Variable>=================
        public GameObject[] listStage;
        public GameObject loading;
        //==============<Private Variable>=================
        private int sceneIndex;
        private string sceneName;
        //==============<MonoFunc>===============
        // Use this for initialization
        void Start()
        {
            if (PlayerPrefs.HasKey("SceneIndex"))
            {
                // This restores the card chosen before the last scene load. Without a saved key,
                // no card is switched on here.
                sceneIndex = PlayerPrefs.GetInt("SceneIndex");
                SetActiveStage();
            }
        }
        private void OnApplicationQuit()
        {
            // The reset on quit means a fresh launch opens on the first card and not the last one
            // chosen.
            PlayerPrefs.SetInt("SceneIndex", 0);
        }
        //==============<Self Func>===============
        public void BackController()
        {
            if (sceneIndex == 0)
            {
                // The index wraps backwards, so with 4 cards Back from 0 goes to 3.
                sceneIndex = listStage.Length - 1;
            }
            else
            {
                sceneIndex--;
            }
            SetActiveStage();
        }
        public void NextController()
        {
            if (sceneIndex == listStage.Length - 1)
            {
                // The index wraps forwards, so with 4 cards Next from 3 goes to 0.
                sceneIndex = 0;
            }
            else
            {
                sceneIndex++;
            }
            SetActiveStage();
        }
        public void ChangeScene()
        {
            // The index is saved before loading so that Start restores this card when the menu
            // comes back.
            PlayerPrefs.SetInt("SceneIndex", sceneIndex);
            StartCoroutine(LoadSceneAsync(GetNameSceneToCome()));
        }
        /// <summary>
        /// Show background & title stage
        /// </summary>
        private void SetActiveStage()
        {
            for (int i = 0; i < listStage.Length; i++)
            {
                if (i == sceneIndex)
                {
                    listStage[i].SetActive(true);
                }
                else
                {
                    listStage[i].SetActive(false);
                }
            }
        }
        IEnumerator LoadSceneAsync(string senceName)
        {
            loading.SetActive(true);
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(senceName, LoadSceneMode.Single);
            // The coroutine polls each frame until the load finishes, and the loading object stays
            // shown meanwhile.
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
        }
        private string GetNameSceneToCome()
        {
            for (int i = 0; i < listStage.Length; i++)
            {
                // If several cards are active, the last one wins. If none is active, the field
                // keeps its earlier value, which is null before any match.
                if (listStage[i].activeInHierarchy)
                {
                    sceneName = listStage[i].name;
                }
            }
            return sceneName;
        }
    }
}
