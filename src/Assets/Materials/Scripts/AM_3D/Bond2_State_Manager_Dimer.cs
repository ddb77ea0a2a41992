using UnityEngine;

/// <summary>
/// Exposes the dimer's state manager on its bond-2 object. Bond1_Sense_Dimer reads stateManager_Obj
/// and state_Manager from here.
/// </summary>
public class Bond2_State_Manager_Dimer : MonoBehaviour
{
    // Other globals
    public GameObject stateManager_Obj;
    public GameObject dimerBody_Obj;
    
    // ========================== Global Definitions Above ==========================

    // Public global variables
    public States_Manager_Dimer state_Manager;
    
    // Awake is called before start
    private void Awake()
    {
         state_Manager = stateManager_Obj.GetComponent<States_Manager_Dimer>();
    }
}
