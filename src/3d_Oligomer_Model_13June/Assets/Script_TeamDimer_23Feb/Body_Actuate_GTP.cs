/*
 * Applies a stored force every physics step to the Rigidbody on the assigned thisBody_Obj, without
 * searching parents. Callers can replace the force, zero it, or stop the body outright.
 */
using UnityEngine;

public class Body_Actuate_GTP : MonoBehaviour
{
    public GameObject thisBody_Obj;
    private Rigidbody thisBody;

    private Vector3 currentForce;
    void Start()
    {
        thisBody = thisBody_Obj.GetComponent<Rigidbody>();
        currentForce = new Vector3(0, 0, 0);
    }

    public void ZeroForce()
    {
        currentForce = new Vector3(0, 0, 0);
    }

    public void StopMotion()
    {
        ZeroForce();
        thisBody.velocity = new Vector3(0, 0, 0);
    }

    public void SetForce(Vector3 newForce)
    {
        currentForce = newForce;
    }
    void FixedUpdate()
    {
        thisBody.AddForce(currentForce);
    }
}
