/*
 * Freezes tagged lakes for the altar's "cast_duration" work time.
 */
using Interactable;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FreezeWaterSpell : MonoBehaviour
{
    private const string ObjectsToFreezeTag = "FrozenLake";

    private readonly List<InteractableObject> _lakesToFreeze = new List<InteractableObject>();

    private InteractableObject _altar;

    private void Awake()
    {
        // Lakes are collected once, from the objects with the tag that are active when Awake runs.
        _lakesToFreeze.AddRange(GameObject.FindGameObjectsWithTag(ObjectsToFreezeTag)
            .Select(o => o.GetComponent<InteractableObject>()));

        _altar = GetComponent<InteractableObject>();
    }

    public void Activate()
    {
        float duration = _altar.StatesApi.GetStateByName("cast_duration").WorkTime;

        _lakesToFreeze.ForEach(lake =>
        {
            // Each lake's current state gets the cast duration as its work time before the branch
            // below.
            lake.CurrentStateData.WorkTime = duration;

            // A lake already mid-transition has its progress reset and is not started again; only
            // lakes not in a transition get the manual time state turned on.
            if (lake.CurrentStateData.Transition.InProgress)
            {
                lake.CurrentStateData.Transition.ResetProgress();
                return;
            }

            lake.ActivateManualTimeState();
        });
    }    
}
