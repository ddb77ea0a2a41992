using UnityEngine;

public class Bond2_Sense_Attraction_Alpha : MonoBehaviour
{

}
