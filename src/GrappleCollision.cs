/*
 * Runs on each grabbable object and decides when the excavator's grapple holds it. Collision
 * callbacks record which of the three grapple hands and which surfaces touch it. Each Update reads
 * the grapple's open state and writes this object's name to the PlayerPrefs key "currentBar" when
 * all three hands touch. When the grapple opens, it releases the object under objMaterial with
 * gravity. Only for the object named by the key does it slow the excavator, freeze the object to
 * the grapple and count drops. All instances share the key, so object names need to differ.
 */
using UnityEngine;


public class GrappleCollision : MonoBehaviour
{
	[Tooltip("speed of Yumbo's arm and grapple when pick up tree")] [SerializeField]
	private float speedPickUpTree = 0.3f;

	public Transform grapple;
	public Transform objMaterial;

	public GameObject poin1, poin2;

	[HideInInspector] public bool isCollisionTruckPlane;
	[HideInInspector] public GameObject itself;
	[HideInInspector] public bool hand1Collision, hand2Collision, hand3Collision, isCollisionTerrain;

	GameObject Yumbo = null;
	Excavator exScript;
	YumboColliderScript yumboColliderScript;

	bool grappleTrue, isGrappleOpen, isPlusDrop;
	float lenght, dis, lenghtP2, lenghtP1, lenghtTree;
	int t;

	Rigidbody barPhysic;


	public float PERCENT_BAR = 12f;



	void Start()
	{
		// itself lets PlaneTruckCollision map a child collider back to this object.
		itself = gameObject;
		Yumbo = GameObject.Find( "Yumbo" );

		exScript = Yumbo.GetComponent<Excavator>();
		yumboColliderScript = Yumbo.GetComponent<YumboColliderScript>();

		barPhysic = GetComponent<Rigidbody>();

		SetNameColliderObj();

		// Cleared at start, so no object is current until one is gripped by all three hands.
		PlayerPrefs.SetString( "currentBar", string.Empty );
	}


	private void Update()
	{
		isGrappleOpen = exScript.getGrappleOpenStatus();

		SetCurBar();
		LeaveGrapple();

		if( isCurBar() )
		{
			ChangeYumboAction();
			ChangeContraintBar();

			CalculateNumberDrop();
		}
	}


	/// <summary>
	/// isPlusDrop makes each release onto terrain add one to totalDrop; ChangeContraintBar clears
	/// it when the object is gripped again.
	/// </summary>
	private void CalculateNumberDrop()
	{
		if( isCollisionTerrain && !isPlusDrop && isGrappleOpen )
		{
			yumboColliderScript.totalDrop++;
			isPlusDrop = true;
		}
	}


	bool isCurBar()
	{
		if( gameObject.name == PlayerPrefs.GetString( "currentBar" ) )
			return true;

		return false;
	}


	bool isGrappleTrue()
	{
		if( hand1Collision && hand2Collision && hand3Collision )
			return true;

		return false;
	}


	bool isGrappleCenter()
	{
		return true;
	}


	void SetCurBar()
	{
		if( isGrappleTrue() )
			PlayerPrefs.SetString( "currentBar", gameObject.name );
	}


	/// <summary>
	/// canI is false while hand 1 touches and the grapple is open. Motion speed is 0.3 while any
	/// hand touches and 1.0 otherwise.
	/// </summary>
	void ChangeYumboAction()
	{
		if( hand1Collision && isGrappleOpen )
			exScript.canI = false;
		else
			exScript.canI = true;

		if( hand1Collision || hand2Collision || hand3Collision )
			exScript.ChangeMotionsSpeed( 0.3f );
		else
			exScript.ChangeMotionsSpeed( 1.0f );
	}


	void LeaveGrapple()
	{
		// Acts only while the object is still parented to the grapple, so opening the grapple
		// releases it once: constraints freed, reparented to objMaterial, gravity on.
		if( gameObject.transform.parent.gameObject.name == grapple.name && isGrappleOpen )
		{
			barPhysic.constraints = RigidbodyConstraints.None;

			gameObject.transform.SetParent( objMaterial );
			gameObject.GetComponent<Rigidbody>().useGravity = true;
		}
	}


	void ChangeContraintBar()
	{
		if (isGrappleCenter() && isGrappleTrue())
        {
			barPhysic.constraints = RigidbodyConstraints.FreezeAll;

			gameObject.transform.SetParent(grapple);
			gameObject.GetComponent<Rigidbody>().useGravity = false;

			isPlusDrop = false;
		}
	}



	/// <summary>
	/// Stay as well as Enter sets isCollisionTruckPlane, so contact already under way is still
	/// recorded.
	/// </summary>
	void OnCollisionStay( Collision collision )
	{
		if( collision.gameObject.tag == "PlaneSurface" )
			isCollisionTruckPlane = true;


		if( collision.gameObject.tag == "ObjectGrappleStage4" )
			isCollisionTruckPlane = true;
	}


	void OnCollisionEnter( Collision collision )
	{
		if( collision.gameObject.tag == "PlaneSurface" )
			isCollisionTruckPlane = true;

		if( collision.gameObject.tag == "grapple1" )
			hand1Collision = true;

		if( collision.gameObject.tag == "grapple2" )
			hand2Collision = true;

		if( collision.gameObject.tag == "grapple3" )
			hand3Collision = true;


		if( collision.gameObject.tag == "Terrain" )
			isCollisionTerrain = true;
	}


	void OnCollisionExit( Collision collision )
	{
		if( collision.gameObject.tag == "PlaneSurface" )
			isCollisionTruckPlane = false;


		if( collision.gameObject.tag == "ObjectGrappleStage4" )
			isCollisionTruckPlane = false;


		if( collision.gameObject.tag == "grapple1" )
			hand1Collision = false;

		if( collision.gameObject.tag == "grapple2" )
			hand2Collision = false;

		if( collision.gameObject.tag == "grapple3" )
			hand3Collision = false;


		if( collision.gameObject.tag == "Terrain" )
			isCollisionTerrain = false;
	}


	/// <summary>
	/// Child colliders take this object's name, so code that reads a hit collider's name gets this
	/// object's name.
	/// </summary>
	void SetNameColliderObj()
	{
		Collider[] allCollider = GetComponentsInChildren<Collider>();

		foreach( Collider col in allCollider )
			col.gameObject.name = gameObject.name;
	}

}
