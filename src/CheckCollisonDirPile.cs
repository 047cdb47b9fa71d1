/*
 * Keeps a flag that is true while this object touches anything tagged "DirtPile", whether the
 * contact comes as a solid collision or as a trigger overlap. DiggingDirPile reads this flag every
 * frame.
 */
using System;
using UnityEngine;

public class CheckCollisonDirPile : MonoBehaviour
{
    public bool isCollisonDirtPile = false;

    public CheckCollisonDirPile()
    {
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag.Equals("DirtPile"))
        {
            isCollisonDirtPile = true;
        }
    }
    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag.Equals("DirtPile"))
        {
            isCollisonDirtPile = false;
        }
    }

    /// <summary>
    /// Stay sets the flag again on every physics step of the overlap, not only on the first one.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag.Equals("DirtPile"))
        {
            isCollisonDirtPile = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag.Equals("DirtPile"))
        {
            isCollisonDirtPile = false;
        }
    }
}
