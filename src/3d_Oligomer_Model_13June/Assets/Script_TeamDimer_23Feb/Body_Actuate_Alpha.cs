/*
 * Holds one force vector and applies it each physics step to the Rigidbody on this object or a
 * parent, until SetForce replaces it or it is zeroed.
 */
using UnityEngine;

public class Body_Actuate_Alpha : MonoBehaviour
{
    private Rigidbody thisBody;

    private Vector3 currentForce;
    void Start()
    {
        thisBody = GetComponentInParent<Rigidbody>();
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
