/*
 * Sets up a trial. In Start it copies the run's configuration from GameManager, spawns the dimer
 * and GTP agents, and sets the bond force that each agent's state manager reads every physics
 * step. FixedUpdate then counts physics steps and quits the application when the configured
 * iteration count is reached. In test mode only one agent of each kind is placed, at fixed
 * positions.
 */
using UnityEngine;

public class TrialInitialize : MonoBehaviour
{

    public GameObject agent_Dimer_PF;
    public GameObject agent_GTP_PF;
    public GameObject gameManager_Obj;
    private GameManager gameManager;

    //TestMode true for bond testing env
    public bool testMode;
    public float bondForce;

    public int currentIter;

    public int mtLength;
    public int dimerCount;
    public int dimerAffinityLevel;
    public int deHydMin;
    public int deHydMax;
    public int gtpCount;
    public int gtpTransMin;
    public int gtpTransMax;
    
    public int trialsCounts;
    public int startTrials;
    public int assignedTrial;
    public int currentTrials;
    public int instanceIntervals;
    public int threadCntr;
    public int iterDura;
    public int maxBreakIter;

    //Force Probabilities
    public float b2_Prob;
    public float brownForceMax;

    //Undeveloped
    public float b4_Prob;
    public float b3_Prob;
    public float b1_Prob;

    // Start is called before the first frame update
    void Start()
    {
        currentIter = 0;
        // Start runs after every Awake in the scene, so GameManager has already read its
        // configuration from the pipe when these copies are taken.
        gameManager = gameManager_Obj.GetComponent<GameManager>();
        mtLength = gameManager.mtLength;
        dimerCount = gameManager.dimerCount;
        dimerAffinityLevel = gameManager.dimerAffinityLevel;
        deHydMin = gameManager.deHydMin;
        deHydMax = gameManager.deHydMax;     
        brownForceMax = gameManager.brownForceMax;
        gtpCount = gameManager.gtpCount;
        gtpTransMin = gameManager.gtpTransMin;
        gtpTransMax = gameManager.gtpTransMax;
        
        trialsCounts = gameManager.trialsCounts;
        startTrials = gameManager.startTrials;
        assignedTrial = gameManager.assignedTrial;        

        b2_Prob = gameManager.b2_Prob;
        b4_Prob = gameManager.b4_Prob;
        b3_Prob = gameManager.b3_Prob;
        b1_Prob = gameManager.b1_Prob;
        maxBreakIter = gameManager.maxBreakIter;

        if (!testMode){
            // Each agent gets a random position and a random rotation of 0 to 360 degrees on each
            // axis. The integer Random.Range excludes its maximum, so x and z run from -500 to 499
            // and y from 50 to 1399.
            int dimers = dimerCount;
            int gtps = gtpCount;
            for (int i=0;i<dimers;i++){
                GameObject dimer = Instantiate(agent_Dimer_PF,
                            new Vector3(UnityEngine.Random.Range(-500, 500),
                                        UnityEngine.Random.Range(50, 1400),
                                        UnityEngine.Random.Range(-500, 500)),
                            Quaternion.Euler(UnityEngine.Random.Range(0f, 360f),
                                            UnityEngine.Random.Range(0f, 360f),
                                            UnityEngine.Random.Range(0f, 360f)));
            }
            for (int i = 0; i < gtps; i++)
            {
                GameObject gtp = Instantiate(agent_GTP_PF,
                            new Vector3(UnityEngine.Random.Range(-500, 500),
                                        UnityEngine.Random.Range(50, 1400),
                                        UnityEngine.Random.Range(-500, 500)),
                            Quaternion.Euler(UnityEngine.Random.Range(0f, 360f),
                                            UnityEngine.Random.Range(0f, 360f),
                                            UnityEngine.Random.Range(0f, 360f)));
            }
        }
        else{
            // Test mode ignores the configured counts. It places one dimer, flipped 180 degrees
            // about X, at (10,10,10) and one unrotated GTP at (20,20,20).
            GameObject dimer = Instantiate(agent_Dimer_PF,
                            new Vector3(10f,10f,10f),
                            Quaternion.Euler(180f, 0f, 0f));
            GameObject gtp = Instantiate(agent_GTP_PF,
                            new Vector3(20f, 20f, 20f),
                            Quaternion.Euler(0f, 0f, 0f));
        }
        
        // Set after spawning. Each agent's state manager overwrites its own bondForce with this
        // value on every physics step.
        bondForce = 1000f;
    }

    private void FixedUpdate()
    {
        currentIter += 1;
        // Counts physics steps from zero, so with iterDura set to 5000 the quit is requested on
        // the 5000th FixedUpdate. Application.Quit has no effect in the editor, where steps keep
        // running past the limit.
        if (currentIter >= gameManager.iterDura)
        {
            Application.Quit();
        }
    }
}
