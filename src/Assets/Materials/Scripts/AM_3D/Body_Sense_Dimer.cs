using UnityEngine;

/// <summary>
/// Trigger on the dimer body. It records a touching GTP whose GTP_State is true so the tree can
/// activate this dimer.
/// </summary>
public class Body_Sense_Dimer : MonoBehaviour
{
    // Public globals
    public GameObject state_manager_Obj;

    // ========================== Global Definitions Above ==========================

    // Private global variables
    States_Manager_Dimer state_Manager;

    // Awake is called before start
    private void Awake()
    {
        state_Manager = state_manager_Obj.GetComponent<States_Manager_Dimer>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // If GTP is detected
        if (other.tag == "GTP")
        {
            // Any collider tagged "GTP" must carry State_Manager_GTP, or this throws.
            if (other.gameObject.GetComponent<State_Manager_GTP>().GTP_State)
            {
                // Pass the signals to Brain
                state_Manager.bondBDimer_GTP_Sense = true;
                state_Manager.bondBodyGTP_Obj = other.gameObject;
            }
        }
    }
}
