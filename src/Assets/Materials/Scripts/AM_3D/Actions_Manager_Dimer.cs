using System;
using UnityEngine;
using CleverCrow.Fluid.BTs.Trees;
using CleverCrow.Fluid.BTs.Tasks;

/// <summary>
/// Carries out the actions the behaviour tree picks for one dimer: motion, bonding, activation by
/// GTP, reset, and the per-tick break and dehydrolysis estimates. All state is read from and
/// written to States_Manager_Dimer.
/// </summary>
public class Actions_Manager_Dimer : MonoBehaviour
{

    // Other globals
    public GameObject bodyActuator_Obj;
    public GameObject stateManager_Obj;
    public GameObject dimerThisBody_Obj;

    public GameObject alpha_Obj;
    public GameObject beta_Obj;
    public GameObject GTP_Obj;

    public Material alpha_Level1_Material;
    public Material beta_Level1_Material;

    public Material alpha_Level2_Material;
    public Material beta_Level2_Material;

    public Material alpha_Level0_Material;
    public Material beta_Level0_Material;

    public Material alpha_Level2_DH_Material;
    public Material beta_Level2_DH_Material;
    
    // ========================== Global Definitions Above ==========================

    // Private global variables
    body_Actuate_Dimer body_Actuator;
    States_Manager_Dimer state_Manager;
    Rigidbody dimerThis_RigidBody;
    float brownian_Force_Magnitude;

    // Start is called before the first frame update
    void Start()
    {
        body_Actuator = bodyActuator_Obj.GetComponent<body_Actuate_Dimer>();
        state_Manager = stateManager_Obj.GetComponent<States_Manager_Dimer>();
        dimerThis_RigidBody = dimerThisBody_Obj.GetComponent<Rigidbody>();

        // The magnitude is copied once at start, so later changes to the state manager's value do
        // not reach RandomMotion.
        brownian_Force_Magnitude = state_Manager.brownian_Force_Magnitude;
    }

    public void StopMotion()
    {
        body_Actuator.StopMotion();
    }

    public void RandomMotion()
    {
        // Each axis is drawn on its own in [-m, m], so the force lies inside a cube of half-width
        // m. For example, m = 2 gives every component between -2 and 2. The actuator keeps
        // applying it every physics step until it is replaced.
        body_Actuator.SetForce(new Vector3(UnityEngine.Random.Range(-brownian_Force_Magnitude, brownian_Force_Magnitude), UnityEngine.Random.Range(-brownian_Force_Magnitude, brownian_Force_Magnitude), UnityEngine.Random.Range(-brownian_Force_Magnitude, brownian_Force_Magnitude)));
    }

    /// <summary>
    /// Snaps this dimer on top of the sensed gamma site and joins them with a fixed joint. The
    /// dimer becomes level 2 at vertical level 1.
    /// </summary>
    public void BondWithGamma()
    {
        GameObject gammaBond_GM = state_Manager.gammaBond_Obj;
        
        // Translation Offset
        Vector3 thisOffset_Vector = new Vector3(0f, 75f, 0);

        // Pointing the gamma site at this dimer makes its FixedUpdate keep Bond1f true while the
        // link stands.
        gammaBond_GM.GetComponent<Bond1_State_Manager_Gamma>().bond1_Obj = dimerThisBody_Obj;

        // Lock both agents positionss
        dimerThis_RigidBody.isKinematic = true;
        // The pose is set while kinematic and before the joint is added, so the move is a teleport
        // and the joint holds the pair in this pose. The dimer is flipped upside down and takes
        // the gamma's yaw.
        dimerThis_RigidBody.transform.eulerAngles = new Vector3(180, gammaBond_GM.transform.eulerAngles.y, 0);
        // The target is 75 units above the gamma's origin in world space. For example, a gamma at
        // (10, 0, 5) puts the dimer at (10, 75, 5).
        thisOffset_Vector = thisOffset_Vector + gammaBond_GM.transform.position;
        dimerThis_RigidBody.transform.position = thisOffset_Vector;
        FixedJoint bondJoint = dimerThis_RigidBody.gameObject.AddComponent<FixedJoint>();
        bondJoint.connectedBody = gammaBond_GM.GetComponent<Rigidbody>();
        bondJoint.anchor = new Vector3(0, 10.3f, 0);  // Connected Anchor (which lines up relative to target body of thisRigidBody)
        bondJoint.connectedAnchor = gammaBond_GM.transform.position;  // Anchor that attaches to central point of the object

        // Store the bond1_joint in state_Manager for future break event
        state_Manager.bond1_Joint = bondJoint;

        // Free Motion of the body
        dimerThis_RigidBody.isKinematic = false;

        // Update Bond1f Status to True
        state_Manager.gammaBond_Obj.GetComponent<Bond1_State_Manager_Gamma>().Bond1f = true;
        // Clearing the sense flag stops the tree from trying this bond again on the next tick.
        state_Manager.bond1Dimer_Gamma_Sense = false;

        // Update Material to Level - 2
        alpha_Obj.GetComponent<Renderer>().material = alpha_Level2_Material;
        beta_Obj.GetComponent<Renderer>().material = beta_Level2_Material;

        // Update States
        state_Manager.level0Dimer_State = false;
        state_Manager.level1Dimer_State = false;
        // The three level flags are kept exclusive, so exactly one is true after every transition.
        state_Manager.level2Dimer_State = true;
        
        // Update Active Components
        state_Manager.bond1_Obj.SetActive(false);
        // Zone 1 is hidden now that it is filled. Zones 2 to 4 are shown so a dimer above and
        // lateral neighbours can attach.
        state_Manager.bond2_Obj.SetActive(true);
        state_Manager.bond3_Obj.SetActive(true);
        state_Manager.bond4_Obj.SetActive(true);

        // Update the Vertical Position of the dimer
        state_Manager.vertical_Level = 1;    // We are only appending units on top of the shaft, only 1 possible operation. Two independent protofilaments not considered.
    }

    /// <summary>
    /// Joins this dimer to bond1Dimer_Obj without moving it first, and marks it level 1 with only
    /// zones 1 and 2 active.
    /// </summary>
    public void BondWithL1Dimer()
    {
        GameObject gammaBond_GM = state_Manager.bond1Dimer_Obj;

        // Attempt to init bond1Dimer
        FixedJoint bondJoint = dimerThis_RigidBody.gameObject.AddComponent<FixedJoint>();
        bondJoint.connectedBody = gammaBond_GM.GetComponent<Rigidbody>();
        bondJoint.anchor = new Vector3(0, 10.3f, 0);  // Connected Anchor (which lines up relative to target body of thisRigidBody)
        bondJoint.connectedAnchor = gammaBond_GM.transform.position;  // Anchor that attaches to central point of the object
        // Joint preprocessing is turned off for dimer-to-dimer joints, unlike the gamma joint.
        bondJoint.enablePreprocessing = false;

        // Store the bond1_joint in state_Manager for future break event
        state_Manager.bond1_Joint = bondJoint;

        // Update the bond1Dimer with status to True
        state_Manager.bond1Dimer_Status = true;
        state_Manager.bond1Dimer_Dimer_Sense = false;

        // Update Material to Level - 2
        alpha_Obj.GetComponent<Renderer>().material = alpha_Level2_Material;
        beta_Obj.GetComponent<Renderer>().material = beta_Level2_Material;

        // Update States
        state_Manager.level0Dimer_State = false;
        state_Manager.level1Dimer_State = true;
        state_Manager.level2Dimer_State = false;
        
        // Update Active Components
        state_Manager.bond1_Obj.SetActive(true);
        state_Manager.bond2_Obj.SetActive(true);
        state_Manager.bond3_Obj.SetActive(false);
        state_Manager.bond4_Obj.SetActive(false);
    }

    /// <summary>
    /// Stacks this dimer 98 units above the level-2 dimer it sensed, turned 180 degrees in yaw from
    /// it. It also records itself in that dimer's bond-2 slot.
    /// </summary>
    public void BondWithL2Dimer()
    {
        GameObject bondL2Dimer_Obj = state_Manager.bond1Dimer_Obj;

        // Translation Offset
        Vector3 thisOffset_Vector = new Vector3(0f, 98f, 0);

        // Update the detected dimer properties
        bondL2Dimer_Obj.GetComponent<States_Manager_Dimer>().bond2Dimer_Obj = dimerThisBody_Obj;
        // Bond1_Sense_Dimer already set this flag at sense time. Setting it again keeps the slot
        // claimed even if something cleared it in between.
        bondL2Dimer_Obj.GetComponent<States_Manager_Dimer>().bond2Dimer_Status = true;

        // Attempt to bond with the bond1Dimer_Obj
        // Lock both agents positionss
        dimerThis_RigidBody.isKinematic = true;
        // The yaw is offset by 180 from the lower dimer. For example, a lower dimer at 30 degrees
        // gives 210.
        dimerThis_RigidBody.transform.eulerAngles = new Vector3(180, 180 + bondL2Dimer_Obj.transform.eulerAngles.y, 0);
        thisOffset_Vector = thisOffset_Vector + bondL2Dimer_Obj.transform.position;
        // For example, a lower dimer at (0, 98, 0) puts this one at (0, 196, 0).
        dimerThis_RigidBody.transform.position = thisOffset_Vector;
        FixedJoint bondJoint = dimerThis_RigidBody.gameObject.AddComponent<FixedJoint>();
        bondJoint.connectedBody = bondL2Dimer_Obj.GetComponent<Rigidbody>();
        bondJoint.anchor = new Vector3(0, 10.3f, 0);  // Connected Anchor (which lines up relative to target body of thisRigidBody)
        bondJoint.connectedAnchor = bondL2Dimer_Obj.transform.position;  // Anchor that attaches to central point of the object
                            bondJoint.enablePreprocessing = false;


        // Store the bond1_joint in state_Manager for future break event
        state_Manager.bond1_Joint = bondJoint;
        
        // Free Motion
        dimerThis_RigidBody.isKinematic = false;

        // Update the bond1Dimer with status to True
        state_Manager.bond1Dimer_Status = true;
        state_Manager.bond1Dimer_Dimer_Sense = false;

        // Update Material to Level - 2
        alpha_Obj.GetComponent<Renderer>().material = alpha_Level2_Material;
        beta_Obj.GetComponent<Renderer>().material = beta_Level2_Material;

        // Update States
        state_Manager.level0Dimer_State = false;
        state_Manager.level1Dimer_State = false;
        // Level 2 lets this dimer take a dimer above it and lateral bonds. Its vertical level is
        // one more than the dimer it landed on, e.g. 3 on top of 2.
        state_Manager.level2Dimer_State = true;

        // Update the Vertical Position of the dimer
        state_Manager.vertical_Level = (state_Manager.detectedVertical_Level + 1);  // We are only appending units on top of the shaft, only 1 possible operation. Two independent protofilaments not considered.
        
        // Update Active Components
        state_Manager.bond1_Obj.SetActive(false);
        // Same zone layout as after BondWithGamma: bond 1 is filled, and zones 2 to 4 are open.
        state_Manager.bond2_Obj.SetActive(true);
        state_Manager.bond3_Obj.SetActive(true);
        state_Manager.bond4_Obj.SetActive(true);
    }
    
    /// <summary>
    /// Lateral bond to the neighbour sensed by zone 3. The body is not moved first, so the joint
    /// keeps whatever offset the two bodies have when it is made.
    /// </summary>
    public void BondWithAdjDimer3()     // Function to form an adjacent lateral bond
    {
        GameObject bond3Dimer_Obj = state_Manager.bond3Dimer_Obj;

        // Lock both agents positionss
        dimerThis_RigidBody.isKinematic = true;
        FixedJoint bondJoint = dimerThis_RigidBody.gameObject.AddComponent<FixedJoint>();
        bondJoint.connectedBody = bond3Dimer_Obj.GetComponent<Rigidbody>();
        bondJoint.anchor = gameObject.transform.position;  // Connected Anchor (which lines up relative to target body of thisRigidBody)
        bondJoint.connectedAnchor = bond3Dimer_Obj.transform.position;  // Anchor that attaches to central point of the object

        // Store the bond3_joint in state_Manager for future break event
        state_Manager.bond3_Joint = bondJoint;
        
        // Free Motion of the body
        dimerThis_RigidBody.isKinematic = false;

        // Update bond3Dimer Status to True
        state_Manager.bond3Dimer_Status = true;
        // Only zone 3 is hidden. Level, material and the other zones stay as they are.
        state_Manager.bond3Dimer_Dimer_Sense = false;

        // Make it Invisible
        state_Manager.bond3_Obj.SetActive(false);
    }

    /// <summary>
    /// Mirror of BondWithAdjDimer3 for zone 4 and bond4_Joint.
    /// </summary>
    public void BondWithAdjDimer4()     // Function to form an adjacent lateral bond
    {
        GameObject bond4Dimer_Obj = state_Manager.bond4Dimer_Obj;

        // Lock both agents positionss
        dimerThis_RigidBody.isKinematic = true;
        FixedJoint bondJoint = dimerThis_RigidBody.gameObject.AddComponent<FixedJoint>();
        bondJoint.connectedBody = bond4Dimer_Obj.GetComponent<Rigidbody>();
        bondJoint.anchor = gameObject.transform.position;  // Connected Anchor (which lines up relative to target body of thisRigidBody)
        bondJoint.connectedAnchor = bond4Dimer_Obj.transform.position;  // Anchor that attaches to central point of the object

        // Store the bond4_joint in state_Manager for future break event
        state_Manager.bond4_Joint = bondJoint;
        
        // Free Motion of the body
        dimerThis_RigidBody.isKinematic = false;

        // Update bond4Dimer Status to True
        state_Manager.bond4Dimer_Status = true;
        state_Manager.bond4Dimer_Dimer_Sense = false;

        // Make it Invisible
        state_Manager.bond4_Obj.SetActive(false);
    }

    /// <summary>
    /// Moves the dimer from level 0 to level 1 by using up the sensed GTP. The GTP object is
    /// destroyed, and zones 1 and 2 are turned on so a gamma site or a lower dimer can be sensed.
    /// </summary>
    public void ActivateDimerFromGTP()
    {
        GameObject obj_bondBodyGTP = state_Manager.bondBodyGTP_Obj;

        // Update Level 
        state_Manager.level0Dimer_State = false;
        state_Manager.level1Dimer_State = true;
        state_Manager.level2Dimer_State = false;
        // Destroy The GTP Agent
        Destroy(obj_bondBodyGTP);
        // Update Logic State
        state_Manager.bondBDimer_GTP_Sense = false;
        // Activate Bond Zone 1 and 2
        state_Manager.bond1_Obj.SetActive(true);
        state_Manager.bond2_Obj.SetActive(true);

        // Update Material to Level - 1
        alpha_Obj.GetComponent<Renderer>().material = alpha_Level1_Material;
        beta_Obj.GetComponent<Renderer>().material = beta_Level1_Material;
    }

    /// <summary>
    /// Only a level-2 dimer has bonds to tear down and puts a GTP back in the scene. A level-0 or
    /// level-1 dimer only has its states and materials reset.
    /// </summary>
    public void Reset2Level0()  // Reset whole dimer to its virgin type
    {
        // If it is a Level 2 Dimer, break other bonds before Resetting the dimer
        if (state_Manager.level2Dimer_State)  // If atleast 1+ bonds has been made
        {
            // For Bond 1
            if (state_Manager.bond1Dimer_Status)
            {
                try 
                {
                    // The partner clears its side first. If anything in the call throws, the catch
                    // still destroys the joint and points the slot at the dummy object.
                    state_Manager.bond1Dimer_Obj.GetComponent<States_Manager_Dimer>().RequestBond2Reset();
                    Destroy(state_Manager.bond1_Joint);
                    // Broken slots point at dummyGO_Obj rather than null.
                    state_Manager.bond1Dimer_Obj = state_Manager.dummyGO_Obj;
                } catch 
                {
                    Destroy(state_Manager.bond1_Joint);
                    state_Manager.bond1Dimer_Status = false;
                    state_Manager.bond1Dimer_Obj = state_Manager.dummyGO_Obj;
                }
            }
            // For Bond 2
            if (state_Manager.bond2Dimer_Status)
            {
                try 
                {
                    // No joint is destroyed here, because the bond-2 joint is owned by the dimer
                    // above, which made it in BondWithL2Dimer. Only that dimer's bond-1 reset is
                    // requested.
                    state_Manager.bond2Dimer_Obj.GetComponent<States_Manager_Dimer>().RequestBond1Reset();
                    state_Manager.bond2Dimer_Obj = state_Manager.dummyGO_Obj;
                } catch 
                {
                    state_Manager.bond1Dimer_Status = false;
                    state_Manager.bond1Dimer_Obj = state_Manager.dummyGO_Obj;
                }
            }
            // For Bond 3
            if (state_Manager.bond3Dimer_Status)
            {
                try 
                {
                    // Lateral partners clear their opposite side: bond 3 here pairs with bond 4
                    // there, and the reverse.
                    state_Manager.bond3Dimer_Obj.GetComponent<States_Manager_Dimer>().RequestBond4Reset();
                    Destroy(state_Manager.bond3_Joint);
                    state_Manager.bond3Dimer_Obj = state_Manager.dummyGO_Obj;
                } catch 
                {
                    Destroy(state_Manager.bond3_Joint);
                    state_Manager.bond1Dimer_Status = false;
                    state_Manager.bond4Dimer_Obj = state_Manager.dummyGO_Obj;
                }
            }
            // For Bond 4
            if (state_Manager.bond4Dimer_Status)
            {
                try 
                {
                    state_Manager.bond4Dimer_Obj.GetComponent<States_Manager_Dimer>().RequestBond3Reset();
                    Destroy(state_Manager.bond4_Joint);
                    state_Manager.bond4Dimer_Obj = state_Manager.dummyGO_Obj;
                } catch 
                {
                    Destroy(state_Manager.bond4_Joint);
                    state_Manager.bond1Dimer_Status = false;
                    state_Manager.bond4Dimer_Obj = state_Manager.dummyGO_Obj;
                }
            }

            // At the end, bring a new GTP agent at the current dimer position
            TrialInitialize Experiment_GO = GameObject.FindGameObjectWithTag("Environment").GetComponent<TrialInitialize>();
            // A GameObject tagged "Environment" carrying TrialInitialize must exist, or the line
            // above throws. The GTP spawns 5 units along x and 10.5 up from the dimer, e.g. (0,
            // 98, 0) gives (5, 108.5, 0).
            Vector3 spawn_Position = dimerThisBody_Obj.transform.position + new Vector3(5f, 10.5f, 0f);

            Instantiate(Experiment_GO.agent_GTP_PF, spawn_Position, Quaternion.identity);
        }
     
        // Reset the dimer process
        state_Manager.ResetStates();

        // Update Material to Level - 0
        alpha_Obj.GetComponent<Renderer>().material = alpha_Level0_Material;
        beta_Obj.GetComponent<Renderer>().material = beta_Level0_Material;
    }

    /// <summary>
    /// Nothing happens while bond1Gamma_Status is true. Otherwise it sums the probabilities of the
    /// bonds still held, mapped as bond 1 to b1, bond 3 to b2, bond 4 to b4 and bond 2 to b3. The
    /// chance to drop on a draw is 1 minus that sum.
    /// </summary>
    public void Depolymerization_ProbEstimate()   // Sequential bond break estimate
    {
        state_Manager.prob_Factor = 0;     // We Reinitialize and Estimate prob on every test

        // Worked example: bonds 1 and 3 held with b1 = 0.4 and b2 = 0.3 give 0.7, so each draw
        // drops with chance 0.3. A sum of 1 or more never drops.
        float thisProbEstimate = 0;
        // If gamma is removed, don't break the other bonds
        if (!state_Manager.bond1Gamma_Status)
        {
            if (state_Manager.bond1Dimer_Status)
            {
                thisProbEstimate = thisProbEstimate + state_Manager.b1_prob;
            }
            if (state_Manager.bond3Dimer_Status)
            {
                thisProbEstimate = thisProbEstimate + state_Manager.b2_prob;
            }
            if (state_Manager.bond4Dimer_Status)
            {
                thisProbEstimate = thisProbEstimate + state_Manager.b4_prob;
            }
            if (state_Manager.bond2Dimer_Status)
            {
                thisProbEstimate = thisProbEstimate + state_Manager.b3_prob;
            }

            // break_Iter only advances on ticks where at least one bond is counted.
            if (thisProbEstimate > 0)
            {
                state_Manager.break_Iter++;
            }

            // Release the gamma, if there is no bond1Dimer_Bond
            bool isBreakPermissible = !(state_Manager.bond1Dimer_Status);
            // A draw happens every maxBreak_Iter counted ticks, or on every tick once bond 1 is
            // gone. Here | gives the same result as || because both sides are plain bool reads.
            if ( ( state_Manager.break_Iter >= state_Manager.maxBreak_Iter ) | isBreakPermissible ) {

                if (UnityEngine.Random.Range(0f, 1f) < (1 - thisProbEstimate))
                {
                    state_Manager.drop2Level_0f = true;
                }
                // The counter restarts after every draw, whether or not the dimer drops.
                state_Manager.break_Iter = 0;
            }
        }
    }

    /// <summary>
    /// Counts ticks and dehydrolyses when the count reaches maxDeHydrolyze_Iter, or at once when
    /// bond 1 is gone. The next threshold is then drawn from the configured range.
    /// </summary>
    public void HydrolyzeDimer_ProbEstimate()       // Estimate of the DeHydrolyze event
    {
        state_Manager.deHydrolyze_Iter++;

        // If bond1_Dimer has fallen, DeHydrolyze Immediately
        bool isBreakPermissible = !(state_Manager.bond1Dimer_Status);
        // Once deHydrolyzef is set, the tree stops calling this and starts the break estimate
        // instead.
        if ((state_Manager.deHydrolyze_Iter >= state_Manager.maxDeHydrolyze_Iter) | isBreakPermissible) {
            state_Manager.deHydrolyze_Iter = 0;
            state_Manager.deHydrolyzef = true;

            // Estimate the Max iterations for next event
            state_Manager.maxDeHydrolyze_Iter = UnityEngine.Random.Range(state_Manager.rangeMinDeHydrolyze_Iter, state_Manager.rangeMaxDeHydrolyze_Iter);
            
            // Update Material to Level - 2
            alpha_Obj.GetComponent<Renderer>().material = alpha_Level2_DH_Material;
            beta_Obj.GetComponent<Renderer>().material = beta_Level2_DH_Material;
        }
    }
}
