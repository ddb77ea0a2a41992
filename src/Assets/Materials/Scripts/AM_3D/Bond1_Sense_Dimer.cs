using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Bond-1 trigger zone. While bond 1 is free, it claims either a free gamma site or the free bond-2
/// slot of a level-2 dimer.
/// </summary>
public class Bond1_Sense_Dimer : MonoBehaviour
{
    // Public globals
    public GameObject stateManager_Obj;

    // ========================== Global Definitions Above ==========================

    // Private global variables
    States_Manager_Dimer state_Manager;

    // Awake is called before start
    private void Awake()
    {
        state_Manager = stateManager_Obj.GetComponent<States_Manager_Dimer>();
    }

    private void OnTriggerStay(Collider other)
    {
        // If there is no BOND1, Make Bond1_Dimer
        if (!state_Manager.bond1Dimer_Status)
        {
            // If bond1_Dimer is not made, this dimer has access to gamma
            // Gamma Sense and establish bond - Assuming Gamma as immovable
            if (other.tag.Contains("Gamma-Bond1"))
            {
                // If Gamma_Active is true, and bond1f is true, this B1 can not make a bond. 
                if (!other.gameObject.GetComponent<Bond1_State_Manager_Gamma>().Bond1f)
                {
                    // Bond1f is set at sense time, before the tree forms the joint, so another
                    // dimer touching the same site sees it taken.
                    other.gameObject.GetComponent<Bond1_State_Manager_Gamma>().Bond1f = true;
                    // Pass this signal to ActionsManager
                    state_Manager.bond1Dimer_Gamma_Sense = true;
                    state_Manager.bond1Gamma_Status = true;
                    state_Manager.gammaBond_Obj = other.gameObject;

                    string[] separate_str = other.tag.Split('-');
                    // The tag must split on '-' into at least three parts, or indexing throws. The
                    // third part becomes gamma_Level, e.g. "Gamma-Bond1-A" gives "A".
                    state_Manager.gamma_Level = separate_str[2];
                    
                    // Returning here skips the dimer check, so only one partner is claimed per
                    // call.
                    return;
                }
                
            }
            // If bond1_Dimer is not made, this dimer has access to Dimer-Bond2
            // Dimer Sense and establish bond - Assume that if the dimer is active, its bond1 is permanent with gamma
            if (other.tag == "Dimer-Bond2")
            {
                Bond2_State_Manager_Dimer adjDimerState_Pointer = other.gameObject.GetComponent<Bond2_State_Manager_Dimer>();

                // The non-short-circuit & evaluates all four terms. A claim needs the lower dimer
                // at level 2 with a free bond 2 and below max_Level, and this dimer at level 1.
                if ((adjDimerState_Pointer.state_Manager.level2Dimer_State) & (state_Manager.level1Dimer_State) & 
                    !(adjDimerState_Pointer.state_Manager.bond2Dimer_Status) & (adjDimerState_Pointer.state_Manager.vertical_Level < state_Manager.max_Level))
                {
                    // Claimed at sense time so other dimers in the same trigger stop qualifying.
                    adjDimerState_Pointer.state_Manager.bond2Dimer_Status = true;
                    state_Manager.bond1Dimer_Dimer_Sense = true;
                    state_Manager.bond1Dimer_Obj = adjDimerState_Pointer.stateManager_Obj;
                    state_Manager.gamma_Level = adjDimerState_Pointer.state_Manager.gamma_Level;
                    state_Manager.detectedVertical_Level = adjDimerState_Pointer.state_Manager.vertical_Level;
                }
            }
        }
    }
}
