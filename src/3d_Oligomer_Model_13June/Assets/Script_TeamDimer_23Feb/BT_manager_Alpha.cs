using UnityEngine;

public class BT_Manager_Alpha : MonoBehaviour
{
    
}
