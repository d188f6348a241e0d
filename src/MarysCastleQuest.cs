/*
 * Runs a repeating countdown on the castle quest. Each time the timer ends, Mary runs and casts,
 * and after animationTime one of two ability events fires, alternating between them. Then the next
 * cycle starts. The timer pauses while a quest worker is working and is hidden once all states are
 * finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class MarysCastleQuest : MonoBehaviour
{
    [SerializeField]
    private MaryRunAndCast mary;
    [SerializeField]
    private CountDownTimer timer;
    [SerializeField]
    private float timeToCycle;
    [SerializeField]
    private float animationTime;

    public UnityEvent OnFirstAblilityActivated = new();
    public UnityEvent OnSecondAblilityActivated = new();

    private Interactable.QuestWorkerController questWorkerController;
    private Interactable.StateController stateController;

    private bool latch = true;

    private void Start()
    {
        questWorkerController = GetComponent<Interactable.QuestWorkerController>();
        stateController = GetComponent<Interactable.StateController>();

        stateController.OnAllStatesFinished.AddListener(() => timer.gameObject.SetActive(false));
        questWorkerController.OnWorkStarted.AddListener(() => timer.Pause());
        questWorkerController.OnWorkStopped.AddListener(() => timer.Unpause());

        // The first cycle begins only when the level reports that it has started.
        game.CLevelController.Instance.OnLevelStarted.AddListener(StartNewQuestCycle);
    }

    public void DisableMary()
    {
        timer.gameObject.SetActive(false);
    }

    private void StartNewQuestCycle()
    {
        // Clearing old listeners keeps one completion handler per cycle, so each timer end starts
        // only one coroutine.
        timer.OnTimerComplete.RemoveAllListeners();
        timer.OnTimerComplete.AddListener(() =>
        {
            mary.RunAndCast();
            // The lambda reads latch when the timer fires, after the line below has flipped it,
            // so the first cycle passes false and fires the first ability.
            StartCoroutine(ActivateAblilty(latch));
        });

        // Flipping every cycle alternates the ability: false, true, false and so on across cycles.
        latch = !latch;

        timer.StartTimer(timeToCycle);
    }

    private IEnumerator ActivateAblilty(bool trigger)
    {
        yield return new WaitForSeconds(animationTime);

        if (!trigger)
        {
            OnFirstAblilityActivated.Invoke();
        }
        else
        {
            OnSecondAblilityActivated.Invoke();
        }

        // Each ability starts the next cycle, so the loop goes on until the timer object is
        // hidden.
        StartNewQuestCycle();

        yield return null;
    }
}
