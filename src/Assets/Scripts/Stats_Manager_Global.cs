/*
 * Counts dimers and GTP agents every physics step, shows the totals on TextMeshPro labels and
 * appends a row to a CSV file every hundred steps. Awake shows the configuration received by
 * GameManager and creates the CSV with its header. FixedUpdate finds all objects tagged Dimer and
 * GTP, reads each one's state component, tallies the categories and the bonded dimers per layer,
 * then updates the labels. FileDataPrepare builds the row from the stored totals, so it must run
 * after they are assigned.
 */
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;

public class Stats_Manager_Global : MonoBehaviour
{

    public GameObject[] dimers_Obj;
    public GameObject[] GTP_Obj;
    public string path;
    public string fileName;
    public string dataWrite;


    //global properties
    public GameObject gameManager_Obj;
    private GameManager gameManager;
    public int[] dimer_Levels_Count;
    public int dimers_Count;
    public int GTPs_Count;
    public int GDPs_Count;
    public int activeDimers_Count;
    public int inactiveDimers_Count;
    public int bondedDimers_Count;
    public int activeGTPs_Count;
    public int inactiveGTPs_Count;
    public int longestProtofilament_Count;
    public int lengthOfMicrotubule_Count;
    public int dimersInMainStructure_Count;
    public int deHydrolyze_Count;
    public int currentIter;


    private States_Manager_Dimer loop_Dimer_Manager;
    private State_Manager_GTP loop_GTP_Manager;

    //Stats UI Elements
    public GameObject inactiveDimers_Obj;
    public GameObject activeDimers_Obj;
    public GameObject bondedDimers_Obj;
    public GameObject gdpCount_Obj;
    public GameObject gtpCount_Obj;
    public GameObject maxProtoLength_Obj;
    public GameObject microTubuleLength_Obj;
    public GameObject deHydroDimers_Obj;
    public GameObject activeTubuleDimers_Obj;

    public GameObject iterations_Obj;
    public GameObject maxMTLength_Obj;
    public GameObject dimerCount_Obj;
    public GameObject bondAffinity_Obj;
    public GameObject bondBreakProb_Obj;
    public GameObject dehydroDelay_Obj;
    public GameObject maxBreakIter_Obj;
    public GameObject gtpCountSet_Obj;
    public GameObject gdp2gtpDelay_Obj;
    public GameObject maxIters_Obj;
    public GameObject saveFileName_Obj;

    //Separate Threads    
    private Thread dataWriteThread;

    /// <summary>
    /// Reads fields that GameManager fills in its own Awake, so that Awake must run first. The
    /// dehydrolysis and GDP-to-GTP delays are shown as (min,max) pairs.
    /// </summary>
    void Awake()
    {
        currentIter = 0;
        gameManager = gameManager_Obj.GetComponent<GameManager>();
        maxMTLength_Obj.GetComponent<TextMeshProUGUI>().text = gameManager.mtLength.ToString();
        dimerCount_Obj.GetComponent<TextMeshProUGUI>().text = gameManager.dimerCount.ToString();
        bondAffinity_Obj.GetComponent<TextMeshProUGUI>().text = gameManager.dimerAffinityLevel.ToString();
        dehydroDelay_Obj.GetComponent<TextMeshProUGUI>().text = "(" + gameManager.deHydMin.ToString() + "," + gameManager.deHydMax.ToString() + ")";
        maxBreakIter_Obj.GetComponent<TextMeshProUGUI>().text = gameManager.maxBreakIter.ToString();

        gtpCountSet_Obj.GetComponent<TextMeshProUGUI>().text = gameManager.gtpCount.ToString();
        gdp2gtpDelay_Obj.GetComponent<TextMeshProUGUI>().text = "(" + gameManager.gtpTransMin.ToString() + "," + gameManager.gtpTransMax.ToString() + ")";

        maxIters_Obj.GetComponent<TextMeshProUGUI>().text = gameManager.iterDura.ToString();
        saveFileName_Obj.GetComponent<TextMeshProUGUI>().text = gameManager.saveFileNamePath;        

        // CreateText overwrites any existing file at this path, so each run starts a fresh CSV at
        // the save path with .csv appended.
        using (StreamWriter sw = File.CreateText(gameManager.saveFileNamePath + ".csv"))
        {
            sw.WriteLine("Iteration,Dimers_Count,GTPs_Count,GDPs-Count,Active Dimers - Count,Inactive Dimers - Count, Current GTPs, Current GDPs, Longest Protofilament Length,Micro Tubule length,Dimers in Main Structure,Dehydrolized Dimers Count");
        }
                
    }

    private void FixedUpdate()
    {
        currentIter += 1;
        // The scene is searched by tag on every step, so the counts reflect agents spawned or
        // destroyed since the last step.
        dimers_Obj = GameObject.FindGameObjectsWithTag("Dimer");
        GTP_Obj = GameObject.FindGameObjectsWithTag("GTP");
        dimers_Count = dimers_Obj.Length;
        GTPs_Count = GTP_Obj.Length;
        int maxLevel = 0;
        int inactiveDimer_Count = 0;
        int activeDimer_Count = 0;
        int bondedDimer_Count = 0;
        int dehydroD_Count = 0;
        int gtp_Count = 0;
        int gdp_Count = 0;

        // A new array each step gives thirteen per-layer counters, all starting at zero.
        dimer_Levels_Count = new int[13];

        foreach (GameObject loop in dimers_Obj)
        {
            loop_Dimer_Manager = loop.GetComponent<States_Manager_Dimer>();
            if (loop_Dimer_Manager.vertical_Level > maxLevel)
            {
                maxLevel = loop_Dimer_Manager.vertical_Level;
            }

            // The three states are checked in order, so a dimer lands in at most one of these
            // counts. Dehydrolysis is counted separately and can overlap with them.
            if (loop_Dimer_Manager.level0Dimer_State)
            {
                inactiveDimer_Count += 1;
            }
            else if (loop_Dimer_Manager.level1Dimer_State)
            {
                activeDimer_Count += 1;
            }
            else if (loop_Dimer_Manager.level2Dimer_State)
            {
                bondedDimer_Count += 1;
            }
            if (loop_Dimer_Manager.deHydrolyzef)
            {
                dehydroD_Count += 1;
            }
            string dimer_layer = loop_Dimer_Manager.gamma_Level;
            if (!string.IsNullOrEmpty(dimer_layer) && loop_Dimer_Manager.level2Dimer_State)
            {
                // Only bonded dimers with a layer label are counted. The label's first character
                // is dropped and the rest is parsed as a 1-based layer number, so a label whose
                // remaining characters are 5 increments index 4. The number must lie from 1 to 13
                // to fit the array.
                dimer_Levels_Count[int.Parse(dimer_layer.Substring(1)) - 1] += 1;
            }
        }

        foreach (GameObject loop in GTP_Obj)
        {
            loop_GTP_Manager = loop.GetComponent<State_Manager_GTP>();
            if (loop_GTP_Manager.GDP_State)
            {
                gdp_Count += 1;
            }
            else if (loop_GTP_Manager.GTP_State)
            {
                gtp_Count += 1;
            }
            
        }

        activeDimers_Count = activeDimer_Count;
        inactiveDimers_Count = inactiveDimer_Count;
        bondedDimers_Count = bondedDimer_Count;
        longestProtofilament_Count = maxLevel;
        // Microtubule length is the smallest layer count. With twelve layers at 4 bonded dimers
        // and one layer at 2, the length is 2, and any empty layer makes it 0.
        lengthOfMicrotubule_Count = dimer_Levels_Count.Min();
        deHydrolyze_Count = dehydroD_Count;
        // GTPs_Count held the number of GTP-tagged objects. Here it is replaced by only those in
        // the GTP state, and that is the value written to the CSV.
        GTPs_Count = gtp_Count;
        GDPs_Count = gdp_Count;

              

        activeDimers_Obj.GetComponent<TextMeshProUGUI>().text = activeDimer_Count.ToString();
        inactiveDimers_Obj.GetComponent<TextMeshProUGUI>().text = inactiveDimer_Count.ToString();
        bondedDimers_Obj.GetComponent<TextMeshProUGUI>().text = bondedDimer_Count.ToString();
        maxProtoLength_Obj.GetComponent<TextMeshProUGUI>().text = longestProtofilament_Count.ToString();
        microTubuleLength_Obj.GetComponent<TextMeshProUGUI>().text = lengthOfMicrotubule_Count.ToString();
        // Shown as bonded minus dehydrolyzed, so 30 bonded and 8 dehydrolyzed shows 22.
        activeTubuleDimers_Obj.GetComponent<TextMeshProUGUI>().text = (bondedDimer_Count - deHydrolyze_Count).ToString();
        deHydroDimers_Obj.GetComponent<TextMeshProUGUI>().text = deHydrolyze_Count.ToString();
        gdpCount_Obj.GetComponent<TextMeshProUGUI>().text = GDPs_Count.ToString();
        gtpCount_Obj.GetComponent<TextMeshProUGUI>().text = GTPs_Count.ToString();
        iterations_Obj.GetComponent<TextMeshProUGUI>().text = currentIter.ToString();

        // Rows are written at steps 100, 200 and so on. The file is opened, appended and closed
        // each time, and dataWrite is emptied so the next row does not carry the previous one.
        if (currentIter % 100 == 0){
            FileDataPrepare();            
            using (StreamWriter sw = File.AppendText(gameManager.saveFileNamePath + ".csv"))
            {                
                sw.WriteLine(dataWrite);
                dataWrite = "";
            }            
        }
   
    
    }

    void FileDataPrepare()
    {
        // Appends rather than assigns, so the text accumulates until the caller clears dataWrite.
        // The twelve values follow the header's column order.
        dataWrite += currentIter.ToString() + ","
                + dimers_Count.ToString() + ","
                + GTPs_Count.ToString() + ","
                + GDPs_Count.ToString() + ","
                + activeDimers_Count.ToString() + ","
                + inactiveDimers_Count.ToString() + ","
                + activeGTPs_Count.ToString() + ","
                + inactiveGTPs_Count.ToString() + ","
                + longestProtofilament_Count.ToString() + ","
                + lengthOfMicrotubule_Count.ToString() + ","
                + dimersInMainStructure_Count.ToString() + ","
                + deHydrolyze_Count.ToString();
    }


    //Thread functions
    void DataWriter()
    {
        using (StreamWriter sw = File.AppendText(gameManager.saveFileNamePath + ".csv"))
        {
            
            while (!gameManager.appQuitF)
            {
                Thread.Sleep(1000 );
                sw.WriteLine(dataWrite);
                dataWrite = "";
            }
        }
    }
}
