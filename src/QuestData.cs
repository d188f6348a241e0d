/*
 * A serializable quest: giver sprite, required and reward resources, and whether it goes back in
 * the queue. GetCopy returns a new QuestData holding the same four field values.
 */
using game;
using System;
using UnityEngine;

[Serializable]
public class QuestData
{                                           
    public Sprite questGiverSprite;
    public ResourceList requiredResources;
    public ResourceList rewardResources;
    public bool IsRepeatable;                  

    public QuestData GetCopy()
    {
        return new QuestData
        {
            questGiverSprite = questGiverSprite,
            requiredResources = requiredResources,
            rewardResources = rewardResources,
            IsRepeatable = IsRepeatable
        };
    }
}
