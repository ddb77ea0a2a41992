/*
 * Tracks objects tagged Alpha-Bond2 inside site 1's trigger and mirrors them into the state
 * manager. An entry sets bond1_Sense, which is cleared only once the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bond1_Sense_Alpha : MonoBehaviour
{
    public GameObject state_Manager_Obj;
    private States_Manager_Alpha state_Manager;
    public List<GameObject> bondsDetectedList;
    void Awake()
    {
        state_Manager = state_Manager_Obj.GetComponent<States_Manager_Alpha>();
        bondsDetectedList = new List<GameObject>();
    }

    void OnTriggerEnter(Collider other)
    {

        if(other.tag == "Alpha-Bond2")
        {
            bondsDetectedList.Add(other.gameObject);
            state_Manager.bond1_Sense = true;
            // This assigns the list itself, so the state manager's bondsDetectedAt1List is the
            // same object and sees every later addition and removal.
            state_Manager.bondsDetectedAt1List = bondsDetectedList;
        }
    }

    void OnTriggerExit(Collider other)
    {
		if (other.tag == "Alpha-Bond2")
		{
			bondsDetectedList.Remove(other.gameObject);
			if(bondsDetectedList.Count == 0)
			{
                state_Manager.bond1_Sense = false;
            }
            state_Manager.bondsDetectedAt1List = bondsDetectedList;
		}
	}
}
