/*
 * Keeps the listed train colliders off until ActivateTrains enables them all. It counts
 * CheckAchievement calls and applies the award once the count reaches the number of trains, and
 * again on every later call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TrainActivatorController : MonoBehaviour
{
    [SerializeField] private List<Collider2D> _trains = new List<Collider2D>();
    [SerializeField] private game.AwardsInterface _awardsInterface;
    /// <summary>
    /// The counter is serialized, so counting starts from the value set in the inspector.
    /// </summary>
    [SerializeField] private int counter;
    private void Awake()
    {
        _trains.ForEach((train) =>
        {
            train.enabled = false;
        });
       
        Debug.Log(_trains.Count);
    }

    public void ActivateTrains()
    {
        _trains.ForEach((train) =>
        {
            train.enabled = true;
        });
    }
    public void CheckAchievement()
    {
        counter++;
        if (counter >= _trains.Count)
        {
           
            _awardsInterface.Apply();
        }
        
    }

}
