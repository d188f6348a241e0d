/*
 * Hands out quick quests from a queue and settles them. StartNewQuest takes a copy of the front
 * quest, puts another copy at the back if it is repeatable, and gives it to the weather indicator
 * and the bubble. QuestButtonActivate pays the price and grants the reward only when a quest is
 * active and affordable. Both an empty queue and a completed quest skip the current weather.
 */
using game;
using System.Collections.Generic;
using UI.LevelUI;
using UnityEngine;

public class QuickQuestController : MonoBehaviour
{
    [HideInInspector]
    public bool isQuestActive;
    [HideInInspector]
    public QuestData CurrentQuest;

    [SerializeField]
    private List<QuestData> quests;

    [SerializeField]
    private WeatherIndicator weatherIndicator;
    [SerializeField]
    private QuickQuestBubble quickQuestBubble;

    public void StartNewQuest()
    {
        if (quests.Count == 0)
        {
            isQuestActive = false;
            CLevelController.Instance.WeatherController.SkipCurrentWeather();
            return;
        }

        CurrentQuest = quests[0].GetCopy();
        // Repeatables cycle through the queue: with [A (repeatable), B], A starts and the queue
        // becomes [B, A], then B leaves [A].
        quests.RemoveAt(0);

        if (CurrentQuest.IsRepeatable)
        {
            quests.Add(CurrentQuest.GetCopy());
        }

        weatherIndicator.ChangeQuestSprite(CurrentQuest.questGiverSprite);
        quickQuestBubble.SetQuestToShow(CurrentQuest);
        isQuestActive = true;
    }

    public void QuestButtonActivate()
    {
        if (isQuestActive && IsQuestCanBeMade())                    
        {
            CLevelController.Instance.PayPrice(CurrentQuest.requiredResources);            
            // Rewards are added at the bubble's position.
            CLevelController.Instance.AddResources(CurrentQuest.rewardResources, quickQuestBubble.transform.position);                           
            isQuestActive = false;
            CLevelController.Instance.WeatherController.SkipCurrentWeather();
        }
    }

    public bool IsQuestCanBeMade()
    {
        return CLevelController.Instance.EnoughResources(CurrentQuest.requiredResources) ? true : false;
    }
}
