/*
 * Holds the flags, lists and force values that an agent's sensors write and its behaviour tree
 * reads, serving as the agent's shared state. Awake sets the defaults and links to the scene's
 * TrialInitialize. FixedUpdate keeps bondForce in step with TrialInitialize.
 */
using System.Collections.Generic;
using UnityEngine;

public class States_Manager_Beta : MonoBehaviour
{
    //Sites Bond Sensing
    public bool bond1_Sense;
    public bool bond2_Sense;

    //Sense Bonds Attraction
    public bool bond1_Attraction_Sense;
    public bool bond2_Attraction_Sense;
    public Vector3 bond1_closestBond;
    public Vector3 bond2_closestBond;

    //Sense Bond Lists    
    public List<GameObject> bondsDetectedAt1List;
    public List<GameObject> bondsDetectedAt2List;


    //bond detection variabls
    public GameObject bond1_Obj;
    public GameObject bond2_Obj;    
    public bool randomMotionf;
    public bool stopMotionf;
    public bool bonding1f;
    public bool bonding2f;
    public bool testModef;

    //Trial Initialize Vars
    public GameObject trial_Manager_Obj;
    private TrialInitialize trial_Manager;

    public float forceMagnitude;
    public float bondForce;

    void Awake()
    {
        // An agent starts out wandering and not bonding at either site.
        randomMotionf = true;
        stopMotionf = false;
        bonding1f = false;
        bonding2f = false;
        bondsDetectedAt1List = new List<GameObject>();
        bondsDetectedAt2List = new List<GameObject>();

        
        // Requires an object tagged Environment that carries TrialInitialize. testModef is copied
        // once here, so later changes to testMode are not seen.
        trial_Manager_Obj = GameObject.FindGameObjectWithTag("Environment");
        trial_Manager = trial_Manager_Obj.GetComponent<TrialInitialize>();
        testModef = trial_Manager.testMode;
        forceMagnitude = 200;
        bondForce = 600;

    }

    private void FixedUpdate()
    {
        // The 600 set in Awake lasts only until the first physics step. After that,
        // TrialInitialize's value is used, which is 1000 once its Start has run.
        bondForce = trial_Manager.bondForce;
    }

}
