using System;
using UnityEngine;
using CleverCrow.Fluid.BTs.Trees;
using CleverCrow.Fluid.BTs.Tasks;

/// <summary>
/// Each physics step, Bond1f follows the tag of bond1_Obj. "DummyGO" clears it, "Dimer" sets it,
/// and any other tag leaves it unchanged. bond1_Obj must be assigned before the first step.
/// </summary>
public class Bond1_State_Manager_Gamma : MonoBehaviour
{
    // Public globals
    public Boolean Bond1f = false;

    // Other globals
    public GameObject bond1_Obj;
    
    // ========================== Global Definitions Above ==========================

    // FixedUpdate is called every physics step
    void FixedUpdate()
    {
        // If the bond detected is the dummy one
        if (bond1_Obj.tag == "DummyGO")
        {
            Bond1f = false; return;
        }

        // If the dimer is detected on the B1 of the gamma
        if (bond1_Obj.tag == "Dimer")
        {
            Bond1f = true;
        }
    }
}
