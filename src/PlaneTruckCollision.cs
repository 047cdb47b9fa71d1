/*
 * Tracks which grabbable objects rest on the truck bed and how many lie fully inside it. Trigger
 * stay adds an object, resolving a child collider to its GrappleCollision owner, but only while
 * that object reports touching the truck plane; trigger exit removes it. Each Update counts the
 * listed objects whose two marker points both lie in this collider's bounds and stores the count
 * in percent. It shows an outside alert, worded by objName, while any listed object has a marker
 * outside. The alert is hidden only if this script showed it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PlaneTruckCollision : MonoBehaviour
{
	[HideInInspector] public int percent;
	[HideInInspector] public int per;
	string objName;

	Collider truckPlaneCollider;
	List<GameObject> listGameobjectOnTruck = new List<GameObject>();

	bool isActiveAlert;




	void Start()
	{
		truckPlaneCollider = GetComponent<Collider>();
	}

	void Update()
	{
		CheckObjOutsiteTruck( objName );

		CalculatePercent();
		percent = CalculatePercent();
	}

    private void OnTriggerStay(Collider other)
    {
		TakeNumberObjectOnTruck( other, objName, "plus" );
	}

    private void OnTriggerExit(Collider other)
    {
		TakeNumberObjectOnTruck( other, objName, "minus" );
	}


	/// <summary>
	/// Recounts from zero on each call, so percent holds a count. For example, two objects fully
	/// inside and one half out gives 2.
	/// </summary>
	int CalculatePercent()
	{
		per = 0;

		foreach( GameObject singleObject in listGameobjectOnTruck )
		{
			GrappleCollision grappleScript = singleObject.GetComponent<GrappleCollision>();

			if( grappleScript && CheckInsideTruck( grappleScript.poin1, grappleScript.poin2 ) )
				per++;
		}

		return per;
	}


	void CheckObjOutsiteTruck( string _objName )
	{
		if( existObjOutSiteTruck() )
		{
			if (!GUIManager.IsGUIActive(GUIName.AlertDialog))
			{
				if (_objName == "Woodlog")
					TextManager.SetText(DynamicTextName.Alert, "notify.WoodLogOutsidePlaneTruck");
				else if(_objName == "SteelPipe")
					TextManager.SetText(DynamicTextName.Alert, "notify.SteelPipeOutsidePlaneTruck");
				else if(_objName == "tree")
					TextManager.SetText(DynamicTextName.Alert, "notify.TreeOutsidePlaneTruck");

				GUIManager.ShowGUI(GUIName.AlertDialog);
				isActiveAlert = true;
			}
		}
		else if( GUIManager.IsGUIActive( GUIName.AlertDialog ) && isActiveAlert )
			{
				TextManager.SetText(DynamicTextName.Alert, string.Empty);
				GUIManager.HideGUI(GUIName.AlertDialog);
				isActiveAlert = false;
			}
	}


	bool existObjOutSiteTruck()
	{
		foreach( GameObject ob in listGameobjectOnTruck )
		{
			GrappleCollision grappleScript = ob.GetComponent<GrappleCollision>();

			if( grappleScript && !CheckInsideTruck( grappleScript.poin1, grappleScript.poin2 ) )
				return true;
		}

		return false;
	}


	bool checkExitsOnList( GameObject _obj )
	{
		if( listGameobjectOnTruck.Contains( _obj ) )
			return true;

		return false;
	}


	/// <summary>
	/// Duplicates are never added, so stay events across frames keep one entry per object.
	/// Colliders with no GrappleCollision on themselves or a parent are ignored.
	/// </summary>
	void TakeNumberObjectOnTruck( Collider _other, string _objName, string _change )
	{
		GameObject collidedObject = _other.gameObject;
		GrappleCollision grappleScript = _other.gameObject.GetComponent<GrappleCollision>();

		if( !grappleScript )
		{
			grappleScript = _other.GetComponentInParent<GrappleCollision>();

			if( grappleScript )
				collidedObject = grappleScript.itself;
		}


		if( grappleScript )
		{
				if( _change == "plus" )
				{
					if( grappleScript.isCollisionTruckPlane && !listGameobjectOnTruck.Contains( collidedObject ) )
						listGameobjectOnTruck.Add( collidedObject );
				}
				else if( _change == "minus" && listGameobjectOnTruck != null )
						listGameobjectOnTruck.Remove( collidedObject );
		}
	}


	public void SetobjName( string _objName )
	{
		objName = _objName;
	}




	/// <summary>
	/// Uses the world axis-aligned bounds, so for a rotated truck the box tested is larger than the
	/// bed itself.
	/// </summary>
	bool CheckInsideTruck( GameObject p1, GameObject p2 )
	{
		if( truckPlaneCollider.bounds.Contains( p1.transform.position ) )
		{
			if( truckPlaneCollider.bounds.Contains( p2.transform.position ) )
					return true;
		}

		return false;
	}
}
