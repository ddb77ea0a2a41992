using UnityEngine;

/// <summary>
/// Has no behaviour, because its Start and Update hooks are empty.
/// </summary>
public class Bond1_Attraction_Actuation_Alpha : MonoBehaviour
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
