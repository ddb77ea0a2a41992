/*
 * In Awake, looks up and holds the Alpha monomer's two bond sensors, its body sensor and its state
 * manager, each taken from an assigned object; it adds no behaviour of its own.
 */
using UnityEngine;

public class Sense_Manager_Alpha : MonoBehaviour
{
    // Objects
    public GameObject Bond1_Sense_Obj;
    public GameObject Bond2_Sense_Obj;
    public GameObject Body_Sense_Obj;
    public GameObject State_Manager_Obj;

    // Scripts
    public Bond1_Sense_Alpha Bond1_Sense;
    public Bond2_Sense_Alpha Bond2_Sense;
    public Body_Sense_Alpha Body_Sense;
    public States_Manager_Alpha State_Manager;

    private void Awake()
    {
        Bond1_Sense = Bond1_Sense_Obj.GetComponent<Bond1_Sense_Alpha>();
        Bond2_Sense = Bond2_Sense_Obj.GetComponent<Bond2_Sense_Alpha>();
        Body_Sense = Body_Sense_Obj.GetComponent<Body_Sense_Alpha>();

        State_Manager = State_Manager_Obj.GetComponent<States_Manager_Alpha>();
    }
}
