/*
 * Counts DecCounter calls down from the configured number and fires onComplete once it reaches
 * zero; every later call fires it again, and Complete fires it directly.
 */
using UnityEngine;
using UnityEngine.Events;

public class MultipleManualEventTrigger : MonoBehaviour
{
    [SerializeField] private int countToDone;
    [SerializeField] private UnityEvent onComplete = new UnityEvent();

    public void DecCounter()
    {
        countToDone--;

        if (countToDone <= 0)
        {
            Complete();
        }
    }

    public void Complete()
    {
        onComplete.Invoke();
    }
}
