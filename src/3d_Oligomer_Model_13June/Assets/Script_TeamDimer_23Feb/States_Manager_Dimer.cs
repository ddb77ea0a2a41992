/*
 * Holds one dimer's state: level flags, sense and status flags for each bond, joints, timing
 * counters, and parameters taken in Start from the TrialInitialize object tagged Environment. Each
 * physics step it counts down a drop-to-level-0 hold and, at level 2, derives bond 1 and bond 2
 * status from whether their partner references carry the DummyGO tag. The RequestBond reset
 * methods detach a bond by pointing its partner at dummyGO_Obj, clearing its flags and
 * reactivating its bond object. ResetStates returns everything to level 0 with every bond object
 * inactive.
 */
using UnityEngine;

public class States_Manager_Dimer : MonoBehaviour
{
	// Game Objects
	public GameObject gammaBond_Obj;
	public GameObject bond1Dimer_Obj;
	public GameObject bond2Dimer_Obj;
	public GameObject bond3Dimer_Obj;
	public GameObject bond4Dimer_Obj;
	public GameObject bondBodyGTP_Obj;
	public GameObject bond1_Obj;
	public GameObject bond2_Obj;
	public GameObject bond3_Obj;
	public GameObject bond4_Obj;
	/// <summary>
	/// Assigned as the partner of a bond that has been reset; RedundancyCheck counts a partner
	/// tagged DummyGO as unbonded.
	/// </summary>
	public GameObject dummyGO_Obj;
	public GameObject trialManager_Obj;
    // DIMER SCRIPT CODE BEGIN
    // Scripts

    private TrialInitialize trialManager;

    //Level Flags (To be set via BT)
    public bool level0Dimer_State;
    public bool level1Dimer_State;
    public bool level2Dimer_State;

    //Condition Flags (To be set via Sense)
    public bool bond1Dimer_Gamma_Sense;
    public bool bond1Dimer_Dimer_Sense;
    public bool bond2Dimer_Dimer_Sense;
    public bool bond3Dimer_Dimer_Sense;
    public bool bond4Dimer_Dimer_Sense;
    public bool bondBDimer_GTP_Sense;

    // Business Side Flags
    public bool bond2Dimer_Status;
    public bool bond1Dimer_Status;
    public bool bond3Dimer_Status;
    public bool bond4Dimer_Status;
    public bool bond1Gamma_Status;

    //Data Params
    public float brownian_Force_Magnitude;
    public float b1_prob;
    public float b2_prob;
    public float b3_prob;
    public float b4_prob;
    public bool brownian_Motionf;
    public bool stop_Motionf;
    public bool drop2Level_0f;
    public bool deHydrolyzef;
    public string gamma_Level;
    public int vertical_Level;
    public int detectedVertical_Level;
    public int max_Level;
    // Bonds
    public FixedJoint bond1_Joint;
	public FixedJoint bond2_Joint;
	public FixedJoint bond3_Joint;
	public FixedJoint bond4_Joint;

    // Elasticity Conditions
    public int break_Iter;
    public int maxBreak_Iter;
    public int levelFlagReset_Iter;
    public int maxLevelFlagReset_Iter;

    // Hydrolysis and Miscellaneous Conditions
    public int deHydrolyze_Iter;
    public int maxDeHydrolyze_Iter;
    public int rangeMaxDeHydrolyze_Iter;
	public int rangeMinDeHydrolyze_Iter;
    public int prob_Factor;

    // Initialization
    void Start ()
	{
		trialManager_Obj = GameObject.FindGameObjectWithTag("Environment");
		trialManager = trialManager_Obj.GetComponent<TrialInitialize>();
		max_Level = trialManager.mtLength;
		brownian_Force_Magnitude = trialManager.brownForceMax;
		maxBreak_Iter = trialManager.maxBreakIter;
		// Fixed at 100 physics steps, unlike the other limits, which come from the trial manager.
		maxLevelFlagReset_Iter = 100;
		rangeMinDeHydrolyze_Iter = trialManager.deHydMin;
		rangeMaxDeHydrolyze_Iter = trialManager.deHydMax;
		b1_prob = trialManager.b1_Prob;
		b2_prob = trialManager.b2_Prob;
		b3_prob = trialManager.b3_Prob;
		b4_prob = trialManager.b4_Prob;
		prob_Factor = 0;
		ResetStates();
		// Drawn after ResetStates; integer Random.Range excludes the max, so 50 and 80 give a
		// value from 50 to 79.
		maxDeHydrolyze_Iter = Random.Range(rangeMinDeHydrolyze_Iter, rangeMaxDeHydrolyze_Iter);
	}

    void FixedUpdate()
	{
		// Hold timer: once drop2Level_0f is set, it stays set for 100 physics steps. It then
		// clears, and both levelFlagReset_Iter and break_Iter return to 0.
		if (drop2Level_0f)
		{
			levelFlagReset_Iter += 1;
			if (levelFlagReset_Iter >= maxLevelFlagReset_Iter)
			{
				drop2Level_0f = false;
				levelFlagReset_Iter = 0;
				break_Iter = 0;
			}
		}

		RedundancyCheck();
	}

    public void RedundancyCheck()
	{
		// The status flags are rebuilt from the partner references only at level 2; at other
		// levels they keep whatever was last set.
		if (level2Dimer_State)
		{
			if (bond1Dimer_Obj.tag == "DummyGO")
			{
				bond1Dimer_Status = false;
			}
			else
			{
				bond1Dimer_Status = true;
			}
			if (bond2Dimer_Obj.tag == "DummyGO")
			{
				bond2Dimer_Status = false;
			}
			else
			{
				bond2Dimer_Status = true;
			}
		}
	}
	public void RequestBond1Reset()
	{
		Debug.Log("Bond1 destroy request received");
		bond1Dimer_Dimer_Sense = false;
		bond1Dimer_Status = false;
		bond1Dimer_Obj = dummyGO_Obj;
		// Destroy removes the joint component at the end of the frame, after the flags here have
		// already been cleared.
		Destroy(bond1_Joint);
		bond1_Obj.SetActive(true);
	}
	public void RequestBond2Reset()
	{
		// Bond 2's reset turns bond2_Obj off and back on and destroys no joint, so bond2_Joint is
		// left as it is.
		bond2_Obj.SetActive(false);
		Debug.Log("Bond2 destroy request received");
		bond2Dimer_Status = false;
		bond2Dimer_Dimer_Sense = false;
		bond2Dimer_Obj = dummyGO_Obj;
		bond2_Obj.SetActive(true);
	}
	public void RequestBond3Reset()
	{
		bond3Dimer_Status = false;
		bond3Dimer_Dimer_Sense = false;
		bond3Dimer_Obj = dummyGO_Obj;
		Debug.Log("Bond3 destroy request received");
		Destroy(bond3_Joint);
		bond3_Obj.SetActive(true);
	}
	public void RequestBond4Reset()
	{
		bond4Dimer_Obj = dummyGO_Obj;
		Debug.Log("Bond4 destroy request received");
		Destroy(bond4_Joint);
		bond4Dimer_Status = false;
		bond4Dimer_Dimer_Sense = false;
		bond4_Obj.SetActive(true);
	}

	public void ResetStates()
	{
		// Called from Start before the dehydrolysis limit is drawn. Unlike the RequestBond
		// methods, it leaves all four bond objects inactive and does not touch the joints.
		bond1_Obj.SetActive(false);
		bond2_Obj.SetActive(false);
		bond3_Obj.SetActive(false);
		bond4_Obj.SetActive(false);
		bond1Dimer_Status = false;
		bond2Dimer_Status = false;
		bond3Dimer_Status = false;
		bond4Dimer_Status = false;
		bond1Dimer_Dimer_Sense = false;
		bond2Dimer_Dimer_Sense = false;
		bond3Dimer_Dimer_Sense = false;
		bond4Dimer_Dimer_Sense = false;
		bond1Dimer_Gamma_Sense = false;
		bondBDimer_GTP_Sense = false;
		level0Dimer_State = true;
		level1Dimer_State = false;
		level2Dimer_State = false;
		vertical_Level = 0;
		gamma_Level = "";
		brownian_Motionf = true;
		stop_Motionf = false;
		deHydrolyzef = false;
	}
}
