/*
 * Runs the finish panel's buttons. Reload shows the loading object, removes a leftover
 * "CheckSelectOption" object and reloads the active scene by name. Back loads the menu scene at
 * build index 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace NoVR.GUI
{
    public class FinishPanelNavigation : MonoBehaviour
    {
        public GameObject loading;
        /// <summary>
        /// Reload current scene (trial)
        /// </summary>
        public void ReloadAction()
        {
            loading.SetActive(true);
            ResetBoxOptionStage2();
            // The async load is started and not awaited; the loading object stays visible until
            // the scene changes.
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        }
        /// <summary>
        /// Back to menu scene
        /// </summary>
        public void BackMenu()
        {
            StartCoroutine(LoadSceneMenu());
        }
        IEnumerator LoadSceneMenu()
        {
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(0);
            // Yielding the AsyncOperation resumes the coroutine once the load finishes.
            yield return asyncLoad;
        }
        /// <summary>
        /// Reset box option at stage 2 (Tempolary)
        /// </summary>
        private void ResetBoxOptionStage2()
        {
            GameObject helper = GameObject.Find("CheckSelectOption");
            if (helper != null)
            {
                helper.SetActive(false);
                // The object is deactivated first so it is gone from the scene right away, because
                // Destroy only takes effect at the end of the frame.
                Destroy(helper);
            }
        }
    }
}
