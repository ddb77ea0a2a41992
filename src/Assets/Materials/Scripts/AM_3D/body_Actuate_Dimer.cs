using UnityEngine;

/// <summary>
/// Holds one force and applies it to the rigidbody every physics step until it is replaced or
/// zeroed.
/// </summary>
public class body_Actuate_Dimer : MonoBehaviour
{
    // Other globals
    public GameObject thisBody_Obj;
    
    // ========================== Global Definitions Above ==========================

    // Private global variables
    Rigidbody thisBody;
    Vector3 currentForce;

    // Start is called before the first frame update
    void Start()
    {
        thisBody = thisBody_Obj.GetComponent<Rigidbody>();
        currentForce = new Vector3(0, 0, 0);
    }

    public void ZeroForce()
    {
        currentForce = new Vector3(0, 0, 0);
    }

    public void StopMotion()  // Stops the agent completely in free floating
    {
        ZeroForce();
        // Clearing velocity as well as force makes the stop immediate. Angular velocity is left
        // unchanged.
        thisBody.velocity = new Vector3(0, 0, 0);
    }

    public void SetForce(Vector3 newForce)
    {
        currentForce = newForce;
    }

    // FixedUpdate is called every physics step
    void FixedUpdate()
    {
        // Uses the default ForceMode.Force, so the effect depends on the body's mass and the
        // physics time step.
        thisBody.AddForce(currentForce);  // Assumed to be in global frame of reference
    }    
}
