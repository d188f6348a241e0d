/*
 * Small components that turn the state activity of an InteractableObject into UnityEvents, plus
 * StateInfo, the payload of OnNewCurrentState. InteractionFailureTrigger relays failed
 * interactions. StateFinishedTrigger fires when a transition finishes, either for any state or for
 * one named state. StateProgressTrigger fires as a named state's progress passes set marks. Both
 * state triggers hook each transition as it starts, because transitions drop their progress and
 * finish listeners when they are reset or finished.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class StateInfo
    {
        public StateData State;
        public int StateIndex;
    }

    public class InteractionFailureTrigger : MonoBehaviour
    {
        public InteractableObject TargetObject;
        public UnityEvent OnTriggered = new UnityEvent();
        
        private void Start()
        {
            TargetObject.FailedInteractionDelegates.Add(OnInteractionFailure);
        }

        private void OnInteractionFailure()
        {
            OnTriggered.Invoke();
        }
    }
    
    public class StateFinishedTrigger : MonoBehaviour
    {
        public InteractableObject TargetObject;

        [Tooltip("If empty, will be triggered on any finished state")]
        public string TargetStateName;
        public UnityEvent OnTriggered = new UnityEvent();

        public void ApplyGremlinEnlargedState()
        {
            Debug.Log("ApplyGremlinEnlargeState");
            // The gremlin lookup and state change are put off until the end of the frame, and
            // nothing happens if no gremlin worker exists.
            this.ExecAtTheEndOfFrame(() =>
            {
                var gremlin = game.CLevelController.Instance.GetUnitController().GetWorkerByType(game.E_PEOPLE_TYPE.E_GREMLIN);
                if (gremlin != null)
                {
                    gremlin.StateMachine.SetState(new game.EnlargeTransitionState(gremlin));
                }
            });
                
            
        }
        
        private void Start()
        {
            TargetObject.StatesApi.OnStateTransitionStarted.AddListener(OnTransition);
        }

        private void OnTransition(StateTransition transition)
        {
            // An empty TargetStateName matches every state.
            if (string.IsNullOrEmpty(TargetStateName) == false && transition.State.StateName != TargetStateName)
            {
                return;
            }
            
            // A new listener is attached for each run, and FinishTransition clears it afterwards,
            // so it fires once per finish.
            transition.OnTransitionFinished.AddListener((t) =>
            {
                OnTriggered.Invoke();
            });
        }
    }

    public class StateProgressTrigger : MonoBehaviour
    {
        public InteractableObject TargetObject;
        public string TargetStateName;
        public List<float> NormalizedStepMarks = new List<float>();
        public UnityEvent OnTriggered = new UnityEvent();

        private float _lastProgress = -1f;

        private void Start()
        {
            TargetObject.StatesApi.OnStateTransitionStarted.AddListener(OnTransition);
        }

        private void OnTransition(StateTransition transition)
        {
            // Unlike StateFinishedTrigger, an empty name here matches no state.
            if (string.IsNullOrEmpty(TargetStateName) || transition.State.StateName != TargetStateName)
            {
                return;
            }

            _lastProgress = -1f;
            transition.OnTransitionProgress.AddListener(OnTransitionProgress);
        }

        private void OnTransitionProgress(StateTransition transition)
        {
            var progress = transition.Progress;

            // Fires once when any mark lies above the last trigger point and at or below the
            // current progress. With marks 0.5 and 1: progress 0.3 fires nothing, 0.6 fires and is
            // stored, and 1 fires again. A single step past several marks fires only once.
            if (NormalizedStepMarks.Count(mark => mark > _lastProgress && mark <= progress) > 0)
            {
                _lastProgress = progress;
                OnTriggered.Invoke();
            }
        }
    }
}
