using UnityEngine;

/// <summary>
/// Has no behaviour, but Sense_Manager_Alpha looks it up by type.
/// </summary>
public class Body_Sense_Alpha : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
