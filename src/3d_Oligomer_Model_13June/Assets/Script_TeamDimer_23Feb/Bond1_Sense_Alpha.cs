using UnityEngine;

public class Bond1_Sense_Alpha : MonoBehaviour
{

}
