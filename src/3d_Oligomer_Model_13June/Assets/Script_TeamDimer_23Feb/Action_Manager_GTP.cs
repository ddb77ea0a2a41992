/*
 * Carries out what the GTP behaviour tree decides: a random push or a full stop through the body
 * actuator, and a one-way switch from GDP to GTP. The switch flips the shared state flags and
 * gives the structure the GTP material. The force range is read once in Start, so later changes to
 * the state manager's forceMagnitude are not seen here.
 */
using UnityEngine;

public class Action_Manager_GTP : MonoBehaviour
{
    public GameObject body_Actuate_Obj;
    public GameObject state_Manager_Obj;
    public GameObject gtp_Body_Obj;
    public GameObject gtp_Structure_Obj;
    public Material GTP_Material;
    public Material GDP_Material;

    //Allotting Class Components
    private Body_Actuate_GTP body_Actuate;
    private State_Manager_GTP state_Manager;

    //Allotting Rigidbodies
    private Rigidbody GTP_Rigid;

    // Params
    private float forceMagnitude;
    void Start()
    {
        body_Actuate = body_Actuate_Obj.GetComponent<Body_Actuate_GTP>();
        state_Manager = state_Manager_Obj.GetComponent<State_Manager_GTP>();
        GTP_Rigid = gtp_Body_Obj.GetComponent<Rigidbody>();
        forceMagnitude = state_Manager.forceMagnitude;
    }

    public void StopMotion()
    {
        body_Actuate.StopMotion();
    }

    public void RandomMotion()
    {
        // Each axis is drawn on its own from the inclusive float range [-forceMagnitude,
        // forceMagnitude]; with 200 one draw could be (150, -30, 200).
        body_Actuate.SetForce(new Vector3(Random.Range(-forceMagnitude, forceMagnitude), Random.Range(-forceMagnitude, forceMagnitude), Random.Range(-forceMagnitude, forceMagnitude)));
    }
    
    public void ChangeState()
    {
        state_Manager.GDP_State = false;
        state_Manager.GTP_State = true;
        Renderer meshRenderer = gtp_Structure_Obj.GetComponent<Renderer>();
        meshRenderer.material = GTP_Material;
    }
}
