using System;
using UnityEngine;

/// <summary>
/// Lateral zone-4 sensor that records any level-2 dimer it touches. This dimer's own bond-4 status
/// is checked by the tree, not here.
/// </summary>
public class Bond4_Sense_Dimer : MonoBehaviour
{
    // Public globals
    public GameObject stateManager_Obj;
    public States_Manager_Dimer state_Manager;

    // ========================== Global Definitions Above ==========================

    // Awake is called before start
    private void Awake()
    {
        state_Manager = stateManager_Obj.GetComponent<States_Manager_Dimer>();
    }

    /// <summary>
    /// Runs every physics step while overlapping, so the last qualifying dimer seen holds the slot.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        // If a dimer is detected on the lateral side
        if (other.tag == "Dimer")
        {
            // If the other is a State-Level 2 Dimer
            if (other.gameObject.GetComponent<States_Manager_Dimer>().level2Dimer_State)
            {
                // Sense pass on to Action Managers
                state_Manager.bond4Dimer_Dimer_Sense = true;
                state_Manager.bond4Dimer_Obj = other.gameObject;
            }
        }
    }
}
