/*
 * Lets the arrow keys orbit the camera around the simulation frame's position, and lets the space
 * bar restore the view captured in Start. Rotation runs at 20 degrees per second, scaled by
 * Time.deltaTime so the speed does not depend on frame rate.
 */
using UnityEngine;

public class CameraGUIControl : MonoBehaviour
{
    public Camera viewPoint1;
    public GameObject simulationFrame_Obj;
    private Vector3 initialPosition; // Initial position for the camera(facing the simulation frame)
    private Quaternion initialOrientation;
    public float initialFOV;

    void Start()
    {        
        // Captured once, so the space bar returns to the pose and field of view the camera had
        // when Start ran.
        initialPosition = viewPoint1.transform.position;
        initialOrientation = viewPoint1.transform.rotation;
        initialFOV = viewPoint1.fieldOfView;
    }

    void Update()
    {
        if (Input.GetKey("left"))
        {            // Rotate anticlockwise around the Y-axis
            // At 60 frames per second each held frame turns by about 0.33 degrees. Keys held
            // together combine their turns within the same frame.
            viewPoint1.transform.RotateAround(simulationFrame_Obj.transform.position, Vector3.up, -20 * Time.deltaTime);
        }

        if (Input.GetKey("right"))
        {            // Rotate clockwise around the Y-axis
            viewPoint1.transform.RotateAround(simulationFrame_Obj.transform.position, Vector3.up, 20 * Time.deltaTime);
        }

        if (Input.GetKey("up"))
        {            // Rotate up around the X-axis
            // Tilting uses the world X axis rather than the camera's own, so after a sideways
            // orbit the tilt direction changes relative to the view.
            viewPoint1.transform.RotateAround(simulationFrame_Obj.transform.position, Vector3.right, 20 * Time.deltaTime);
        }

        if (Input.GetKey("down"))
        {            // Rotate down around the X-axis
            viewPoint1.transform.RotateAround(simulationFrame_Obj.transform.position, Vector3.right, -20 * Time.deltaTime);
        }
        if (Input.GetKey("space")){
            viewPoint1.transform.position = initialPosition;
            viewPoint1.transform.rotation = initialOrientation;
            viewPoint1.fieldOfView = initialFOV;
        }
    }
}
