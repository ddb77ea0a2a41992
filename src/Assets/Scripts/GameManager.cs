/*
 * Connects to an external controller over a named pipe, receives the simulation's configuration,
 * then listens for pause, unpause and quit commands for the rest of the run. Awake performs a
 * fixed handshake: it sends SimReady, reads seventeen lines in a set order, sends ConfigComplete,
 * starts a reader thread and sends PauseThreadReady. The reader thread only sets flags, and Update
 * applies them on the main thread by changing Time.timeScale or quitting. Other components read
 * the public configuration fields, which are filled before Awake returns.
 */
using System.IO;
using System.IO.Pipes;
using System.Threading;
using UnityEngine;

public class GameManager : MonoBehaviour
{

    public static GameManager instance;
    public string receivedStringTest;
    private NamedPipeClientStream pipeClient;
    private NamedPipeClientStream pipeClientPause;
    private NamedPipeClientStream pipeGenClient;
    private StreamReader sr;
    private StreamReader srPause;
    private StreamReader srGen;
    private StreamWriter sw;
    private StreamWriter swPause;
    private StreamWriter swGen;
    public string temp;
    public string currentState;
    private Thread readThread;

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
    public string trialThis;
    public string saveFilePath;
    public string saveFileName;
    public string saveFileNamePath;

    //Force paramters
    public float b2_Prob;
    public float brownForceMax;

    //Undeveloped Vars
    public float b4_Prob;
    public float b3_Prob;
    public float b1_Prob;

    //Program execution flags
    public bool pauseF;
    public bool prevStateF;
    public bool timesStateSetF;
    public bool appQuitF;

    //Threads
    private Thread pauseHandleThread;

    //Commandline vars
    public string[] commandArgs;
    public GameObject cmdArgsTxt;

    //Simulation Control
    public float defaultTimeScale;

    private void Awake()
    {

        commandArgs = System.Environment.GetCommandLineArgs();

        // The trial identifier is the first argument after the executable path and picks the pipe
        // name. For example, an argument of 3 connects to GameManagerPipe3 on the local machine.
        trialThis = commandArgs[1];

        pipeClient = new NamedPipeClientStream(".", "GameManagerPipe" + trialThis, PipeDirection.InOut);
        sr = new StreamReader(pipeClient);
        sw = new StreamWriter(pipeClient);
        // Connect with no timeout waits until the controller's server end is available, so Awake
        // blocks here until then.
        pipeClient.Connect();
        sw.AutoFlush = true;
        sw.WriteLine("SimReady");

        // The controller must send the values one per line in exactly this order. A non-numeric
        // line makes Parse throw a FormatException, and a closed pipe yields null, which also
        // makes Parse throw. Floats are parsed with the process's current culture.
        mtLength = int.Parse(sr.ReadLine());
        dimerCount = int.Parse(sr.ReadLine());
        dimerAffinityLevel = int.Parse(sr.ReadLine());
        deHydMin = int.Parse(sr.ReadLine());
        deHydMax = int.Parse(sr.ReadLine());
        brownForceMax = float.Parse(sr.ReadLine());
        gtpCount = int.Parse(sr.ReadLine());
        gtpTransMin = int.Parse(sr.ReadLine());
        gtpTransMax = int.Parse(sr.ReadLine());
        b2_Prob = float.Parse(sr.ReadLine());
        b4_Prob = float.Parse(sr.ReadLine());
        b3_Prob = float.Parse(sr.ReadLine());
        b1_Prob = float.Parse(sr.ReadLine());

        iterDura = int.Parse(sr.ReadLine());
        maxBreakIter = int.Parse(sr.ReadLine());

        saveFilePath = sr.ReadLine();
        saveFileName = sr.ReadLine();
        saveFileNamePath = Path.Combine(saveFilePath, saveFileName);

        sw.WriteLine("ConfigComplete");

        // Reading moves to its own thread, so waiting for the next command never blocks the main
        // loop.
        pauseHandleThread = new Thread(() => {PauseHandler();});
        pauseHandleThread.Start();
        sw.WriteLine("PauseThreadReady");

        timesStateSetF = false;
        pauseF = false;
        prevStateF = false;
        appQuitF = false;

        defaultTimeScale = Time.timeScale;
        MakeSingleton();
    }
    private void PauseHandler(){
        prevStateF = false;        
        while (true){
            
            currentState = sr.ReadLine();
            if (currentState == null){  // the controller has closed the pipe
                break;
                }

            if (currentState == "Pause"){
                pauseF = true;
                prevStateF = true;
                timesStateSetF = true;
                }
            else if(currentState == "UnPause"){
                pauseF = false;
                prevStateF = false;
                timesStateSetF = true;
                }
            else if (currentState == "Quit"){
                timesStateSetF = true;
                appQuitF = true;     
                break;
                }
            else{
                // Any unrecognised line leaves the pause state as it was, resetting pauseF to the
                // last Pause or UnPause received.
                pauseF = prevStateF;
            }
        }
        // The pipe is closed on the reader thread once the loop ends, after Quit or the end of the
        // stream.
        pipeClient.Close();        
    }

    private void Update(){

        // timesStateSetF is a one-shot signal from the reader thread, and clearing it means the
        // time scale changes once per command rather than every frame. A time scale of 0 also
        // stops FixedUpdate, which pauses the physics-driven simulation.
        if (timesStateSetF){
            if (prevStateF){
                Time.timeScale = 0;
            }
            else{
                Time.timeScale = defaultTimeScale;
            }
            timesStateSetF = false;
        }


        if (appQuitF){
            Application.Quit();
        }
    }

    /// <summary>
    /// The first instance is kept across scene loads. Any later instance destroys its own
    /// GameObject and leaves instance unchanged.
    /// </summary>
    private void MakeSingleton()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    }
