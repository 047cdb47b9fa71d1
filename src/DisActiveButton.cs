/*
 * Deactivates the info, setting, restart and home collider objects together, so none of those four
 * buttons can be hit any more.
 */
using UnityEngine;

public class DisActiveButton : MonoBehaviour
{
  public GameObject infoCollider;
  public GameObject settingCollider;
  public GameObject restartCollider;
  public GameObject homeCollider;

  public void DisActiveOutsideButton()
  {
    infoCollider.SetActive(false);
    settingCollider.SetActive(false);
    restartCollider.SetActive(false);
    homeCollider.SetActive(false);
  }
}
