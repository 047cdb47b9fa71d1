/*
 * On Awake, moves this object under the one scene object named locationParentName while keeping
 * its own local position, rotation and scale. The local pose is saved first, then the object is
 * reparented, then the saved values are written back.
 */
using UnityEngine;
using System.Linq;

public class SetLocationPrefab : MonoBehaviour
{
    public string locationParentName;
    Vector3 defaultPos;
    Vector3 defaultScale;
    Quaternion defaultRot;

    void Awake()
    {
        SaveDefaultLocation();
        SetLocationPrefabs();
        SetTransform();
    }

    private void SetLocationPrefabs()
    {
        var foundObjects = FindObjectsOfType<GameObject>().Where(obj => obj.name == locationParentName);

        // Zero matches or several matches only log an error and leave the parent unchanged;
        // FindObjectsOfType returns active objects only.
        if (foundObjects.Count() > 1)
            Debug.LogError("You have more than 1 with this parent's name: " + locationParentName);
        else if (foundObjects.Count() == 0)
            Debug.LogError("Parent's Prefab: " + locationParentName + " isn't exist");
        else
        {
            foreach (var foundObj in foundObjects)
            {
                // SetParent keeps the world pose by default, which changes the local values;
                // SetTransform writes the saved values back afterwards.
                this.transform.SetParent(foundObj.transform);
            }
        }

    }

    private void SaveDefaultLocation()
    {
        defaultPos = this.transform.localPosition;
        defaultRot = this.transform.localRotation;
        defaultScale = this.transform.localScale;
    }

    private void SetTransform()
    {
        this.transform.localPosition = defaultPos;
        this.transform.localRotation = defaultRot;
        this.transform.localScale = defaultScale;
    }

    private void ResetRootTransform()
    {

        Transform parentObj = this.transform.parent;

        while (parentObj.parent != null)
        {
            parentObj = parentObj.parent;
        }

        parentObj.localScale =
        parentObj.localEulerAngles =
        parentObj.localPosition = Vector3.zero;

    }
}
