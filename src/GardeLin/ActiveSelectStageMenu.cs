/*
 * Stage picker that shows one background image at a time, cycling through the array with
 * wrap-around, and loads the scene named after whichever image is active. Going back to the main
 * menu sets the list animator's "isActive" flag and hides this picker.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace GardeLin
{
    public class ActiveSelectStageMenu : MonoBehaviour
    {
        public Image[] sceneImg; // background of array
        public GameObject listMenu; // list main menu
        public GameObject loading; // object process bar
        private int sceneIndex; // index of sceneImg array

        private Animator menuAnim; // animator component of listMenu

        private void Awake()
        {
            // get component from game object in scene heriarchy
            menuAnim = listMenu.GetComponent<Animator>();
        }

        public void LoadSelectedScene()
        {
            StartCoroutine(LoadSceneAsync(GetNameSceneToCome()));
        }

        /// <summary>
        /// Wraps at the ends: with three images, back from index 0 goes to 2, and next from 2 goes
        /// to 0.
        /// </summary>
        public void BackController()
        {
            if(sceneIndex == 0)
            {
                sceneIndex = sceneImg.Length - 1;
            }
            else
            {
                sceneIndex--;
            }

            SetImageController();
        }

        public void NextController()
        {
            if (sceneIndex == sceneImg.Length - 1)
            {
                sceneIndex = 0;
            }
            else
            {
                sceneIndex++;
            }

            SetImageController();
        }

        public void BackMainMenu()
        {
            //active main menu
            menuAnim.SetBool("isActive", true);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns the name of the last image that is active in the hierarchy, so each image object
        /// must be named after its scene; with none active it returns null.
        /// </summary>
        private string GetNameSceneToCome()
        {
            string sceneName = null;

            for (int i = 0; i < sceneImg.Length; i++)
            {
                if(sceneImg[i].gameObject.activeInHierarchy)
                {
                    sceneName = sceneImg[i].gameObject.name;
                }
            }

            return sceneName;
        }

        IEnumerator LoadSceneAsync(string senceName)
        {
            // The loading panel is shown first, then the coroutine yields each frame until the
            // single-mode load finishes.
            loading.SetActive(true);
            AsyncOperation async = SceneManager.LoadSceneAsync(senceName, LoadSceneMode.Single);

            while (!async.isDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Only the image at sceneIndex stays active, and that is the one GetNameSceneToCome reads.
        /// </summary>
        private void SetImageController()
        {
            for (int i = 0; i < sceneImg.Length; i++)
            {
                if (i == sceneIndex)
                {
                    sceneImg[i].gameObject.SetActive(true);
                }
                else
                {
                    sceneImg[i].gameObject.SetActive(false);
                }
            }
        }

    }
}
