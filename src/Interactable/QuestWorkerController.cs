using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    /// <summary>
    /// The worker controller of a quest object: it tells when work on the object starts and when it stops.
    /// </summary>
    public class QuestWorkerController : WorkerController
    {
        private bool _isWorking;

        public UnityEvent OnWorkStarted { get; } = new UnityEvent();

        public UnityEvent OnWorkStopped { get; } = new UnityEvent();

        private void Update()
        {
            if (IsWorkInProgress != _isWorking)
            {
                _isWorking = IsWorkInProgress;
                (_isWorking ? OnWorkStarted : OnWorkStopped).Invoke();
            }
        }
    }
}
