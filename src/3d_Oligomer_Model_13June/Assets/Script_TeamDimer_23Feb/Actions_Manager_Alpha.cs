/*
 * Carries out what the Alpha behaviour tree decides: a random push, a stop, or locking a sensed
 * partner to bond site 1 or 2 with a FixedJoint. It reads and writes the flags and partner lists
 * held by States_Manager_Alpha, which the sense scripts fill. Awake caches the force range, so
 * forceMagnitude must already be set on that state manager.
 */
using UnityEngine;

public class Actions_Manager_Alpha : MonoBehaviour
{
    public GameObject Bond1_Obj;
    public GameObject Bond2_Obj;
    public GameObject Body_Actuate_Obj;
    public GameObject State_Manager_Obj;


    private States_Manager_Alpha state_Manager;
    private Body_Actuate_Alpha Body_Actuate;
    private float forceMagnitude;

    void Awake()
    {
        Body_Actuate = Body_Actuate_Obj.GetComponent<Body_Actuate_Alpha>();
        state_Manager = State_Manager_Obj.GetComponent<States_Manager_Alpha>();
        forceMagnitude = state_Manager.forceMagnitude;
    }

    public void RandomMotion()
    {
        // In test mode the stored push is zeroed, but velocity the body already has is not
        // cleared.
        if (!state_Manager.testModef)
        {
            Body_Actuate.SetForce(new Vector3(Random.Range(-forceMagnitude, forceMagnitude), Random.Range(-forceMagnitude, forceMagnitude), Random.Range(-forceMagnitude, forceMagnitude)));
        }
        else
        {
            Body_Actuate.ZeroForce();
        }

    }

    public void StopMotion()
    {
        Body_Actuate.StopMotion();
    }

    public void CreateBond(int bondID) //Takes the Bond ID
    {
        GameObject otherMonomer = null;
        GameObject thisBond = null;
        if (bondID == 1)
        {
            otherMonomer = state_Manager.bondsDetectedAt1List[0];
            thisBond = Bond1_Obj;
            state_Manager.bonding1f = true;
        }
        else if (bondID == 2)
        {
            otherMonomer = state_Manager.bondsDetectedAt2List[0];
            thisBond = Bond2_Obj;
            state_Manager.bonding2f = true;
        }
        // The joint is added to the partner object, not to this one, and links to this site's
        // Rigidbody.
        FixedJoint bondJoint = otherMonomer.AddComponent<FixedJoint>();
        bondJoint.connectedBody = thisBond.GetComponent<Rigidbody>();
        bondJoint.enablePreprocessing = false;
        Debug.Log("Bond Formed");
    }
}
