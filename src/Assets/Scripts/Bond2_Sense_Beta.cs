/*
 * Keeps a list of Alpha-Bond1 colliders that overlap this trigger and mirrors it into the state
 * manager. bond2_Sense stays set while at least one collider is inside.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bond2_Sense_Beta : MonoBehaviour
{

    public GameObject state_Manager_Obj;
    private States_Manager_Beta state_Manager;
    public List<GameObject> bondsDetectedList;

    private void Awake()
    {
        state_Manager = state_Manager_Obj.GetComponent<States_Manager_Beta>();
        bondsDetectedList = new List<GameObject>();
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Alpha-Bond1")
        {
            bondsDetectedList.Add(other.gameObject);
            state_Manager.bond2_Sense = true;
            // Assigns the list reference, so the state manager sees the same list object that this
            // component keeps changing.
            state_Manager.bondsDetectedAt2List = bondsDetectedList;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Alpha-Bond1")
        {
            bondsDetectedList.Remove(other.gameObject);
            // Remove drops one occurrence, so duplicate enters need matching exits before the flag
            // clears.
            if (bondsDetectedList.Count == 0){
                state_Manager.bond2_Sense = false;                
            }

            state_Manager.bondsDetectedAt2List = bondsDetectedList;
        }
    }
}
