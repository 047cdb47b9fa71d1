using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add a HumanPlayerControl with this script, so the GetComponent in
/// Start finds one.
/// </summary>
[RequireComponent(typeof(HumanPlayerControl))]
public class HumanPlayerConstraint : MonoBehaviour {
    public Transform raycastTarget;
    public List<LayerMask> listConstraintLayer = new List<LayerMask>();
    private HumanPlayerControl playerControl;
	// Use this for initialization
	void Start () {
        playerControl = GetComponent<HumanPlayerControl>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
