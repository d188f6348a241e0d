/*
 * Runs an object through an ordered list of states, each with a StateTransition whose progress
 * goes from 0 to 1. When a transition finishes it calls NextState. That moves to the next state
 * or, past the end, back to the cycle index; if the cycle index is -1, it raises
 * OnAllStatesFinished instead. Awake must build the transitions before anything uses them. Start
 * can then fast-forward to a configured state and announce the current state if it autostarts.
 * Each transition raises start, progress, pause and finish events and calls the state's
 * interaction start and end hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    public class StateController : MonoBehaviour
    {
        [SerializeField] 
        private List<StateData> states = new List<StateData>();
        [SerializeField]
        private int _cycleIndex = -1;
        
        /// <summary>
        /// Start fast-forwards to this index only when it is above 0.
        /// </summary>
        public int OnStartForwardToState = 0;
        
        private int _currentStateIndex = 0;

        public List<StateData> GetStates
        {
            get => states;
        }

        private int CycleIndex { get; set; }
        public int StatesCount => states?.Count ?? 0;

        public StateData CurrentStateData
        {
            get
            {
                // An index out of range, including -1 after the sequence has ended, yields null
                // instead of throwing.
                if (_currentStateIndex >= 0 && _currentStateIndex < states.Count)
                {
                    return states[_currentStateIndex];
                }

                return null;
            }
        }
        public StateTransitionEvent OnStateTransitionStarted { get; } = new StateTransitionEvent();

        public StateEvent OnNewCurrentState { get; } = new StateEvent();

        public UnityEngine.Events.UnityEvent OnAllStatesFinished { get; } = new UnityEngine.Events.UnityEvent();

        #region MonoBehaviour
        private void Awake()
        {
            CycleIndex = _cycleIndex;

            // Index and Transition are assigned here, so states set up in the inspector only
            // become usable after Awake. AddState does the same for states added later.
            for (var i = 0; i < states.Count; i++)
            {
                states[i].Index = i;
                states[i].Transition = new StateTransition(states[i], this);
            }
        }

        private void Start()
        {
            if (OnStartForwardToState > 0)
            {
                // Fast-forwarding runs the transition of every skipped state, firing their hooks.
                // A child AddBookBuffState, if there is one, is initialized before that.
                GetComponentInChildren<game.AddBookBuffState>()?.Init();
                
                ForwardToState(OnStartForwardToState);
            }
            
            if (CurrentStateData != null && CurrentStateData.IsAutostart())
            {
                OnNewCurrentState.Invoke(BuildStateEventInfo());
            }
        }

        #endregion

        public void ResetMe()
        {
            // Resetting each transition clears its progress, finished flag and listeners.
            // Rerunning Start repeats the fast-forward and the autostart announcement.
            _currentStateIndex = 0;

            foreach (var state in states)
            {
                state.Transition.Reset();
            }

            Start();
        }

        public void ResetWithOnNewCurrentStateInvoke()
        {
            // The interaction is cancelled while the current state is still the one being worked,
            // before the reset moves the index back to 0.
            if (GetComponent<WorkerController>().IsWorkInProgress)
            {
                GetComponent<InteractableObject>().CancelInteraction();
            }
            
            ResetMe();
            // ResetMe's Start has already announced an autostart state.
            if (CurrentStateData == null || !CurrentStateData.IsAutostart())
            {
                OnNewCurrentState.Invoke(BuildStateEventInfo());
            }
        }

        public void SetCycleIndex(int index)
        {
            // Only the upper bound is checked, so -1 is still accepted and turns cycling off.
            if (index >= states.Count)
            {
                Debug.LogError($"StateController->SetCycleIndex passed index is incorrect. Index: {index}. States count: {states.Count}.");
                return;
            }

            CycleIndex = index;
        }

        public void AddState(StateData stateData)
        {
            states.Add(stateData);
            stateData.Index = states.Count - 1;
            stateData.Transition = new StateTransition(stateData, this);
        }

        public void SetStateByName(string stateName)
        {
            var index = states.FindIndex(s => s.StateName == stateName);

            if (index == -1)
            {
                Debug.LogError($"StateController::ForwardToState - state {stateName} not found in object {gameObject.name}");
                return;
            }
            
            // Unlike ForwardToState, a jump by name doesn't run the transitions in between, so no
            // start, end or finish hooks fire for them.
            foreach (var state in states)
            {
                state.Transition.Reset();
            }

            _currentStateIndex = index;

            OnNewCurrentState.Invoke(BuildStateEventInfo());
        }

        public StateData GetStateByName(string stateName)
        {
            return states.Find(s => s.StateName == stateName);
        }

        public void ChangeStateDuration(string stateName, float delta)
        {
            var state = states.Find(s => s.StateName == stateName);

            if (state == null)
            {
                Debug.LogError($"StateController::ChangeStateDuration - Failed to find state with name {stateName} for object {gameObject.name}");
                return;
            }
            
            // Clamped at zero: WorkTime 3 with delta -5 gives 0, and a WorkTime of zero makes the
            // next AddProgress finish at once.
            state.WorkTime = Mathf.Max(state.WorkTime + delta, 0f);
        }

        public void ForwardToState(int index)
        {
            // Only forward moves are made; a target at or behind the current index is ignored.
            if (index <= _currentStateIndex)
            {
                return;
            }

            // Each AddNormalizedProgress(1) finishes the current transition, and its
            // FinishTransition calls NextState. Going from 0 to 2: state 0 finishes and the index
            // becomes 1, state 1 finishes and it becomes 2, and the loop stops. The loop also
            // stops at -1 when the sequence ends without a cycle.
            while (_currentStateIndex != index && _currentStateIndex != -1)
            {
                CurrentStateData.Transition.AddNormalizedProgress(1f);
            }
        }

        public void ForwardToState(string stateName)
        {
            var index = states.FindIndex(s => s.StateName == stateName);

            if (index == -1)
            {
                Debug.LogError($"StateController::ForwardToState - state {stateName} not found in object {gameObject.name}");
                return;
            }

            ForwardToState(index);
        }

        public void NextState()
        {
            // The state being left has its paid flag cleared, so a later visit, such as through a
            // cycle, has to be paid again.
            CurrentStateData.PricePayed = false;
            _currentStateIndex++;

            if (_currentStateIndex < states.Count)
            {
                // The new state's transition is reset, so progress and listeners from an earlier
                // pass don't carry over.
                CurrentStateData.Transition.Reset();
                OnNewCurrentState.Invoke(BuildStateEventInfo());
                return;
            }

            // returning to cycle state
            _currentStateIndex = CycleIndex;

            // Example: three states with CycleIndex 1 run 0, 1, 2, then go back to 1 and repeat.
            // With -1 the index stays -1, and CurrentStateData returns null.
            if (_currentStateIndex == -1)
            {
                OnAllStatesFinished.Invoke();
                return;
            }

            CurrentStateData.Transition.Reset();
            OnNewCurrentState.Invoke(BuildStateEventInfo());
        }

        public void AddCurrentTransitionProgress(float time)
        {
            if (CurrentStateData == null)
            {
                return;
            }

            CurrentStateData.Transition.AddProgress(time);
        }

        private StateInfo BuildStateEventInfo()
        {
            return new StateInfo()
            {
                State = CurrentStateData,
                StateIndex = _currentStateIndex
            };
        }
    }

    [Serializable]
    public class StateEvent : UnityEngine.Events.UnityEvent<StateInfo>
    {
    }

    public class StateTransitionEvent : UnityEngine.Events.UnityEvent<StateTransition>
    {
    }

    /// <summary>
    /// Tracks one state's progress from 0 to 1 and raises events as it moves. StateController
    /// creates it, and it belongs to a single StateData.
    /// </summary>
    public class StateTransition
    {
        /// <summary>
        /// Tolerance for float drift, so a progress such as 0.999995 after many small steps still
        /// counts as finished.
        /// </summary>
        private const float Epsilon = 0.00001f;

        public bool Finished;

        private StateController _controller;
        private bool _progressReseted;

        public StateTransitionEvent OnTransitionProgress { get; } = new StateTransitionEvent();

        public StateTransitionEvent OnTransitionFinished { get; } = new StateTransitionEvent();

        public StateTransitionEvent OnTransitionPaused { get; } = new StateTransitionEvent();

        public UnityEngine.Events.UnityEvent OnAnimationSync { get; } = new UnityEngine.Events.UnityEvent();

        public StateTransition(StateData state, StateController controller)
        {
            State = state;
            _controller = controller;
        }

        public StateData State { get; private set; }

        public float Progress { get; private set; }

        /// <summary>
        /// True once some progress has been made and until the transition finishes.
        /// </summary>
        public bool InProgress => Progress > 0f && Finished == false;

        public void Pause()
        {
            if (Progress > 0f)
            {
                Debug.Log("OnTransitionPaused");
                
                OnTransitionPaused.Invoke(this);
            }
        }

        public void Reset()
        {
            // OnTransitionPaused listeners are kept; only the other three events are cleared.
            ResetListeners();
            Progress = 0f;
            Finished = false;
            _progressReseted = false;
        }

        private void ResetListeners()
        {
            OnTransitionProgress.RemoveAllListeners();
            OnTransitionFinished.RemoveAllListeners();
            OnAnimationSync.RemoveAllListeners();
        }

        public bool AddProgress(float timeSpent)
        {
            // The start event and StartInteraction fire only on the first step away from zero.
            // After ResetProgress the flag blocks them, so a restarted transition isn't announced
            // again.
            if (Progress.Equals(0f) && _progressReseted == false)
            {
                _controller.OnStateTransitionStarted.Invoke(this);
                State.Interaction.StartInteraction.Invoke();
            }

            // A zero WorkTime finishes at once, without raising a progress event.
            if (State.WorkTime.Equals(0f))
            {
                Progress = 1f;
            }
            else
            {
                // Time is turned into a fraction of WorkTime: with WorkTime 4, a timeSpent of 1
                // adds 0.25 per call.
                Progress = Mathf.Clamp(Progress + timeSpent / State.WorkTime, 0f, 1f);
                OnTransitionProgress.Invoke(this);
            }

            if (Progress >= 1f - Epsilon)
            {
                FinishTransition();
                // Returning true tells the caller the state is done; WorkerController uses it to
                // end its work loop.
                return true;
            }

            return false;
        }

        public void AddNormalizedProgress(float progress)
        {
            if (Progress.Equals(0f) && _progressReseted == false)
            {
                _controller.OnStateTransitionStarted.Invoke(this);
                State.Interaction.StartInteraction?.Invoke();
            }

            Progress = Mathf.Clamp(Progress + progress, 0f, 1f);
            OnTransitionProgress.Invoke(this);

            if (Progress >= (1f - Epsilon))
            {
                FinishTransition();
            }
        }

        public void ResetProgress()
        {
            _progressReseted = true;
            Progress = 0f;
            OnTransitionProgress.Invoke(this);
        }

        private void FinishTransition()
        {
            // Finish listeners run before this transition's listeners are cleared. NextState comes
            // last, so this transition is fully closed before the next state is reset and
            // announced.
            Progress = 1f;
            Finished = true;
            State.Interaction.EndInteraction?.Invoke();
            OnTransitionFinished.Invoke(this);
            ResetListeners();
            _controller.NextState();
        }
    }
}
