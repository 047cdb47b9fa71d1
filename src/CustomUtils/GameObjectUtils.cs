/*
 * Gathers components of type T from every root object of the active scene and all their
 * descendants. It passes true so inactive objects are included, and objects in other loaded scenes
 * are not searched. It logs an error when nothing is found.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

namespace CustomUtils
{
    public static class GameObjectUtils
    {
        public static List<T> FindObjectsOfTypeAll<T>()
        {
            List<T> results = new List<T>();
            SceneManager.GetActiveScene().GetRootGameObjects().ToList().ForEach(g =>
            {
                results.AddRange(g.GetComponentsInChildren<T>(true));
            });
            if (results.Count == 0)
                Debug.LogError("Don't have " + typeof(T) + " object at scene");
            return results;
        }

        public static T FindObjectsOfType<T>()
        {
            List<T> results = new List<T>();
            SceneManager.GetActiveScene().GetRootGameObjects().ToList().ForEach(g =>
            {
                results.AddRange(g.GetComponentsInChildren<T>(true));
            });
            if (results.Count == 0)
                Debug.LogError("Don't have " + typeof(T) + " object at scene");
            // With an empty list the error is logged first, and then this index throws instead of
            // returning a value.
            return results[0];
        }
    }
}
