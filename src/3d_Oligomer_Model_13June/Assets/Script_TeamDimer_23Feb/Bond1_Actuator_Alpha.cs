/*
 * While site 1 senses an attracting partner and has not bonded, pushes this site's Rigidbody
 * toward the nearest sensed partner position each physics step, with a force of constant size.
 */
using UnityEngine;

public class Bond1_Actuator_Alpha : MonoBehaviour
{
    public GameObject state_Manager_Obj;
    private States_Manager_Alpha state_Manager;
    private Rigidbody bondRigidBody;
    private float bondForceMagnitude;
    private Vector3 relativePosition;
    private void Awake()
    {
        state_Manager = state_Manager_Obj.GetComponent<States_Manager_Alpha>();
        bondRigidBody = GetComponentInParent<Rigidbody>();
        bondForceMagnitude = state_Manager.bondForce;
    }
    void FixedUpdate()
    {
        if (state_Manager.bond1_Attraction_Sense && !state_Manager.bonding1f)
        {
            relativePosition = state_Manager.bond1_closestBond - bondRigidBody.position;
            // Normalising fixes the size of the pull: a gap of (3, 4, 0) with bondForce 600 gives
            // (360, 480, 0), whatever the distance.
            relativePosition = Vector3.Normalize(relativePosition) * bondForceMagnitude;
            bondRigidBody.AddForce(relativePosition);
        }
    }
}
