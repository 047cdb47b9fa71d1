/*
 * Caches its DOTweenPath in Awake so WorkerManager can pause and play it.
 */
using UnityEngine;
using DG.Tweening;

public class TargetLookatManager : MonoBehaviour
{
    [HideInInspector]
    public DOTweenPath dOTween;

    void Awake()
    {
        dOTween = GetComponent<DOTweenPath>();
    }

}
