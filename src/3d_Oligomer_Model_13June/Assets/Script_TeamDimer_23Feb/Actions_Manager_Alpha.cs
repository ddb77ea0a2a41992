using UnityEngine;

public class Actions_Manager_Alpha : MonoBehaviour
{
    

}
