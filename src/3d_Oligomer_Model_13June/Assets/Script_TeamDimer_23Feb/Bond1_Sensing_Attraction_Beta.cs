/*
 * Beta version of the site 1 attraction sensor. Objects tagged Alpha-Bond2 that enter, other than
 * this monomer's bond2_Obj, are listed and set bond1_Attraction_Sense, which clears once the list
 * empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bond1_Sensing_Attraction_Beta : MonoBehaviour
{
    public GameObject state_Manager_Obj;
    private States_Manager_Beta state_Manager;
    public List<GameObject> bondsDetectedList;
    private void Awake()
    {
        state_Manager = state_Manager_Obj.GetComponent<States_Manager_Beta>();
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Alpha-Bond2" && other.gameObject != state_Manager.bond2_Obj)
        {
            bondsDetectedList.Add(other.gameObject);
            state_Manager.bond1_Attraction_Sense = true;
        }

    }

    void OnTriggerStay(Collider other)
    {
		// Each stay event from a matching collider rescans the whole list, so the stored target is
		// the nearest partner, not necessarily the collider that raised the event.
		if (other.tag == "Alpha-Bond2" && other.gameObject != state_Manager.bond2_Obj)
		{
			float tempDist;
			float minDist = 1e9f;
			GameObject closestBond = null;
			foreach (GameObject testBond in bondsDetectedList)
			{
				tempDist = Vector3.Distance(gameObject.transform.position, testBond.gameObject.transform.position);
				if (tempDist < minDist)
				{
					minDist = tempDist;
					closestBond = testBond;
				}
			}
			// Only a position is stored, so the actuator pulls toward where that partner was at
			// the last stay event.
			state_Manager.bond1_closestBond = closestBond.transform.position;
		}
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Alpha-Bond2" && other.gameObject != state_Manager.bond2_Obj)
        {
            bondsDetectedList.Remove(other.gameObject);
            if (bondsDetectedList.Count == 0)
            {
                state_Manager.bond1_Attraction_Sense = false;
            }
        }
    }
}
