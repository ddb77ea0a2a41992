/*
 * Holds the GTP body's flags and counts physics steps, raising changef once a randomly chosen
 * limit is passed. The limit's range comes from the TrialInitialize object tagged Environment.
 */
using UnityEngine;
public class State_Manager_GTP : MonoBehaviour
{
	// Game Objects
	public GameObject trialManager_Obj;
	private TrialInitialize trialManager;
	public bool GTP_State;
	public bool GDP_State;
	public bool changef;
	public bool randomMotionf;
	public bool stopMotionf;
	public int gtp2gdpFrameLimit;
	public int minTime;
	public int maxTime;
    private int currentFrameCount;
    public float forceMagnitude;
	void Start ()
	{
		trialManager_Obj = GameObject.FindGameObjectWithTag("Environment");
		trialManager = trialManager_Obj.GetComponent<TrialInitialize>();
		randomMotionf = true;
		GDP_State = true;
		GTP_State = false;
		minTime = trialManager.gtpTransMin;
		maxTime = trialManager.gtpTransMax;
        // Integer Random.Range excludes the max: with 100 and 200 the limit falls between 100 and
        // 199, and changef rises at step limit+1.
        gtp2gdpFrameLimit = Random.Range(minTime, maxTime);
        currentFrameCount = 0;
        forceMagnitude = 200f;
	}
	void FixedUpdate()
	{
        currentFrameCount += 1;
        if(currentFrameCount > gtp2gdpFrameLimit)
        {
            changef = true;
        }
	}
}
