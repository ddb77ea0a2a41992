/*
 * Attraction sensor for site 2. Objects tagged Alpha-Bond1, except this monomer's own bond1_Obj,
 * are listed on entry. On each stay event the nearest one's position goes to bond2_closestBond for
 * Bond2_Actuator_Alpha, and bond2_Attraction_Sense stays true until the list empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bond2_Sense_Attraction_Alpha : MonoBehaviour
{

    public GameObject state_Manager_Obj;
    /// <summary>
    /// Public, so it shows in the Inspector, but Awake overwrites it from state_Manager_Obj.
    /// </summary>
    public States_Manager_Alpha state_Manager;

    public List<GameObject> bondsDetectedList;

    private void Awake()
    {
        state_Manager = state_Manager_Obj.GetComponent<States_Manager_Alpha>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Alpha-Bond1" && other.gameObject != state_Manager.bond1_Obj)
        {
            bondsDetectedList.Add(other.gameObject);
            state_Manager.bond2_Attraction_Sense = true;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Alpha-Bond1" && other.gameObject != state_Manager.bond1_Obj)
        {
            float distance;
            // Starts at 1e9; a partner at 1.5 units replaces it, then one at 0.8 units replaces
            // that.
            float closestDistanceBond = 1000000000f;
            GameObject closestBondObj = null;

            foreach (var obj in bondsDetectedList){
                distance = Vector3.Distance(this.gameObject.transform.position, obj.gameObject.transform.position);
                if (distance < closestDistanceBond){
                    closestDistanceBond = distance;
                    closestBondObj = obj;
                }
            }

            state_Manager.bond2_closestBond = closestBondObj.transform.position;

        }
    }


    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Alpha-Bond1" && other.gameObject != state_Manager.bond1_Obj)
        {
            bondsDetectedList.Remove(other.gameObject);
            if (bondsDetectedList.Count == 0)
            {
                state_Manager.bond2_Attraction_Sense = false;
            }

        }
    }
}
