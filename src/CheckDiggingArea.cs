/*
 * Holds isDiggingArea true while a Shovel-tagged collider stays inside this trigger, and clears it
 * when that collider exits.
 */
using UnityEngine;

public class CheckDiggingArea : MonoBehaviour
{
  public bool isDiggingArea;
  private void OnTriggerStay(Collider other)
  {
    if (other.gameObject.tag == "Shovel")
    {
      isDiggingArea = true;
    }
  }

  private void OnTriggerExit(Collider other)
  {
    if (other.gameObject.tag == "Shovel")
    {
      isDiggingArea = false;
    }
  }
}
