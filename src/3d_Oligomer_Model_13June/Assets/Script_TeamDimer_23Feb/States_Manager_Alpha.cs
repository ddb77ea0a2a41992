/*
 * Shared blackboard for one Alpha monomer. Sensors write contact flags, nearest partner positions
 * and partner lists, while the behaviour tree and actuators read them and set the bonding flags.
 * Awake sets the defaults and reads test mode from the TrialInitialize object tagged Environment.
 */
using System.Collections.Generic;
using UnityEngine;

public class States_Manager_Alpha : MonoBehaviour
{
    public bool bond1_Sense;
	public bool bond2_Sense;
	public bool bond1_Attraction_Sense;
	public bool bond2_Attraction_Sense;
    public Vector3 bond1_closestBond;
    public Vector3 bond2_closestBond;
	public List<GameObject> bondsDetectedAt1List;
	public List<GameObject> bondsDetectedAt2List;
	public GameObject bond1_Obj;
	public GameObject bond2_Obj;
	public bool randomMotionf;
	public bool stopMotionf;
	public bool bonding1f;
	public bool bonding2f;
    public bool testModef;
    
    //Trial Management
    public GameObject trial_Manager_Obj;
    private TrialInitialize trial_Manager;
    
    //Parameters
    public float forceMagnitude;
    public float bondForce;
    void Awake()
    {
        randomMotionf = true;
        stopMotionf = false;
        bonding1f = false;
        bonding2f = false;
        bondsDetectedAt1List = new List<GameObject>();
        bondsDetectedAt2List = new List<GameObject>();
        trial_Manager_Obj = GameObject.FindGameObjectWithTag("Environment");
        trial_Manager = trial_Manager_Obj.GetComponent<TrialInitialize>();
        testModef = trial_Manager.testMode;
        forceMagnitude = 200f;
        // 600 is only a start value; FixedUpdate replaces it with the trial manager's bondForce
        // every physics step.
        bondForce = 600f;
    }
    void FixedUpdate()
    {
        bondForce = trial_Manager.bondForce;
    }

}
