/*
 * Drives the work cycle of an InteractableObject, and Awake registers its checks and handlers in
 * the object's delegate lists. A player interaction that passes the price and availability checks
 * pays the price and marks the object as a worker target with a check marker. When a worker
 * arrives, or an autostarting time state begins, a coroutine feeds frame time into the current
 * state's transition. When that transition finishes, the income goes to the player or to the first
 * worker's bag, and the workers are released. Cancel and reset stop the coroutine, release the
 * workers, and cancel may refund a price whose work hasn't started.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;

namespace Interactable
{
    public class WorkerController : MonoBehaviour, IWorkerController
    {
        protected readonly List<IWorker> Workers = new List<IWorker>(); //in some cases (GremlinEndHell) there are two of them
        protected InteractableObject Self;
        protected GameObject CheckMarker;

        private Coroutine _workCoroutine;

        /// <summary>
        /// By default, work counts as in progress while a coroutine is stored.
        /// </summary>
        public virtual bool IsWorkInProgress => WorkCoroutine != null;

        protected virtual bool IsWorkTarget
        {
            get => CheckMarker != null && CheckMarker.activeSelf;
            set => CheckMarker?.SetActive(value);
        }

        protected Coroutine WorkCoroutine
        {
            get => _workCoroutine;
            // Assigning stops any coroutine already stored, so setting null cancels running work,
            // and starting a new loop never leaves two loops advancing the same transition.
            set
            {
                if (_workCoroutine != null)
                {
                    StopCoroutine(_workCoroutine);
                }

                _workCoroutine = value;
            }
        }

        public void StartWorking()
        {
            // Time states run without a worker and start here. Worker-driven states go through
            // OnWorkerArrived instead, which rejects time states.
            if (!Self.CurrentStateData.IsTimeState())
            {
                Debug.LogError($"{gameObject.name}: WorkerController::StartWorking called, but current state is not a TIME state.");
                return;
            }

            WorkCoroutine = StartCoroutine(WorkInProgress());
        }

        protected virtual void CancelInteraction()
        {
            // The price is refunded only while the transition hasn't started; once progress
            // exists, the payment is kept.
            if (Self.CurrentStateData != null && Self.CurrentStateData.PricePayed && !Self.CurrentStateData.Transition.InProgress)
            {
                Self.GetPlayerResourcesInterface().AddResources(Self.CurrentStateData.Price.Resources);
                Self.CurrentStateData.PricePayed = false;
            }
            
            Self.GetGameWorkersInterface().RemoveWorkerTarget(Self);
            OnReset();
        }

        protected virtual void OnWorkerArrived(IWorker worker)
        {
            IsWorkTarget = false;

            // An arrival on a missing state or a time state sends the worker back to its default
            // state and starts nothing.
            if (Self.CurrentStateData == null || Self.CurrentStateData.IsTimeState())
            {
                Debug.LogError($"{worker.CharacterController.gameObject.name} arrived but current state is invalid in {gameObject.name}. FallBack to Idle.");
                worker.ToDefaultState();
                return;
            }

            Workers.Add(worker);
            // Each arrival starts a new loop, and the setter stops the previous one. Progress
            // survives because the transition itself isn't reset.
            worker.StateMachine.SetState(new WorkingState(worker, Self));

            WorkCoroutine = StartCoroutine(WorkInProgress());
        }

        protected virtual bool IsInteractionAllowed()
        {
            // Requires no pending target, no running work, and a worker of the needed type that
            // exists and can reach the object.
            return IsWorkTarget == false && IsWorkInProgress == false && WorkerCanCame();
        }

        protected virtual bool IsBubbleAllowed()
        {
            return IsWorkTarget == false && IsWorkInProgress == false;
        }

        protected virtual void InitListeners()
        {
            Self.InteractionAllowedChecks.Add(CheckPrice);
            Self.HandleInteractionDelegates.Add(PayPrice);
            Self.HandleInteractionDelegates.Add(AddWorkerTarget);
            // A right-click cancels only while the object is waiting for a worker.
            Self.MouseEvents.OnMouseRightDownInteraction.AddListener(() =>
            {
                if (this.IsWorkTarget)
                {
                    Self.CancelInteraction();
                }
            });

            InitCheckMarker();
        }

        protected virtual void AddBubbleInfo(BubbleInfo bubbleInfo)
        {
        }

        /// <summary>
        /// Registered on OnResetObject and also called from CancelInteraction. It doesn't touch the
        /// paid price.
        /// </summary>
        private void OnReset()
        {
            Workers.Clear();
            WorkCoroutine = null;
            IsWorkTarget = false;

            if (Self.CurrentStateData != null)
            {
                Self.CurrentStateData.Transition.OnTransitionFinished.RemoveListener(OnStateTransitionFinished);   
            }
        }

        private void OnStateTransitionFinished(StateTransition transition)
        {
            // Empty income is skipped. Otherwise, with AddImmediately the player is paid at this
            // object's position; without it, a copy goes into the first worker's bag.
            if (!transition.State.Income.Resources.IsEmpty())
            {
                if (transition.State.Income.AddImmediately)
                {
                    Self.GetPlayerResourcesInterface().AddResources(transition.State.Income.Resources, transform.position);
                }
                else
                {
                    Workers.First().Bag = transition.State.Income.Resources.Copy();
                }
            }

            // When the finish comes from the work loop, this runs inside that loop's AddProgress
            // call, before its own yield break.
            WorkCoroutine = null;
            ResetArrivedWorkers();
        }

        protected void ResetArrivedWorkers()
        {
            Workers.ForEach(w => w.StopWorking());
            Workers.Clear();
        }

        public List<IWorker> GetCurrentWorkers()
        {
            return Workers;
        }

        protected virtual bool WorkerCanCame()
        {
            // Only the first required worker type is considered.
            var workerType = Self.CurrentStateData.RequiredWorkers.First().WorkerType;
            var typedWorkerExists = Self.GetGameWorkersInterface().GetWorkerByType(workerType) != null;
            
            // This type skips the path check, while every other type also needs the road point to
            // be reachable; the & evaluates both sides.
            if (workerType == E_PEOPLE_TYPE.E_RAVEN)
            {
                return typedWorkerExists;
            }

            return Self.GetGameWorkersInterface().IsPointReachable(Self.RoadPoint) & typedWorkerExists;
        }

        protected void InitCheckMarker()
        {
            // An existing child named CheckMarker is reused. Otherwise a default marker is placed
            // one unit along negative z from the main image.
            CheckMarker = transform.Find("CheckMarker")?.gameObject;
            if (CheckMarker == null)
            {
                CheckMarker = Instantiate(CLevelController.Instance.DefaultCheckMark, Self.transform);
                CheckMarker.transform.position = Self.MainImage.transform.position + Vector3.back;
            }

            var markerScale = CheckMarker.transform.localScale;
            // Multiplying local x by the sign of the world x scale cancels out a mirrored parent:
            // local 1 under world -1 becomes -1, so the marker shows unmirrored.
            markerScale.Scale(new Vector3(Mathf.Sign(CheckMarker.transform.lossyScale.x), 1f, 1f));
            CheckMarker.transform.localScale = markerScale;
            // The marker stays hidden until AddWorkerTarget shows it.
            CheckMarker.SetActive(false);
        }

        private void AddWorkerTarget()
        {
            Self.GetGameWorkersInterface().AddWorkerTarget(Self);
            IsWorkTarget = true;
        }

        private void Awake()
        {
            Self = GetComponent<InteractableObject>();
            Self.OnResetObject.AddListener(OnReset);

            Self.InteractionAllowedChecks.Add(IsInteractionAllowed);
            Self.BubbleAllowedChecks.Add(IsBubbleAllowed);
            Self.WorkerArrivedDelegates.Add(OnWorkerArrived);
            Self.CollectBubbleInfoDelegates.Add(AddBubbleInfo);
            Self.CancelInteractionDelegates.Add(CancelInteraction);
            Self.FailedInteractionDelegates.Add(OnFailedInteraction);

            Self.HandleInteractionDelegates.Add(() => { Self.MainImage.OnClickAnimation(); });

            // For autostart states, work starts at the end of the frame, not inside the event
            // call.
            Self.StatesApi.OnNewCurrentState.AddListener((stateInfo =>
            {
                if (stateInfo.State.IsAutostart())
                {
                    this.ExecAtTheEndOfFrame(() => { StartWorking(); });
                }
            }));

            InitListeners();
        }

        protected virtual void OnFailedInteraction()
        {
            if (IsWorkInProgress == false)
            {
                Self.MainImage.OnClickAnimation(false);
            }

            var doorPoint = Self.GetGameWorkersInterface().DoorPoint;
            // If the road from the door to this object has a dangerous point, that point is
            // highlighted.
            var wrongWayPoint = CWaypoints.Instance.GetRoadDangerousPoint(doorPoint, Self.RoadPoint);

            if (wrongWayPoint != null)
            {
                CLevelController.Instance.ShowDanger(wrongWayPoint);
            }
        }

        protected IEnumerator WorkInProgress()
        {
            var transition = Self.CurrentStateData.Transition;
            // A second worker's arrival restarts the loop; the finish handler is kept once.
            transition.OnTransitionFinished.RemoveListener(OnStateTransitionFinished);
            transition.OnTransitionFinished.AddListener(OnStateTransitionFinished);

            do
            {
                // The first tick comes one frame after the start and uses that frame's deltaTime.
                yield return null;
                var delta = Time.deltaTime;
                if (Workers.Count > 0 && Workers[0].CharacterController.SpeedPercentBuff > 0)
                {
                    // SpeedPercentBuff is a percentage taken from the first worker: a buff of 50
                    // with deltaTime 0.02 gives 0.03.
                    delta += delta * Workers[0].CharacterController.SpeedPercentBuff / 100;
                }
                
                if (transition.AddProgress(delta))
                {
                    //time is over, but WorkerController stops only when state machine fall to default state
                    yield break;
                }
            } while (true);
        }

        private bool CheckPrice()
        {
            var stateData = Self.CurrentStateData;

            // The player can't start time states; they run only through StartWorking.
            if (stateData == null || stateData.IsTimeState())
            {
                return false;
            }

            // A price already paid for this state passes without checking resources again.
            if (stateData.PricePayed)
            {
                return true;
            }

            // Every required resource sprite must be present among the player's resources before
            // any amounts are compared.
            foreach (var resSprite in stateData.RequiredResSprites)
            {
                if (!Self.GetPlayerResourcesInterface().Resources.ContainsKey(resSprite))
                {
                    return false;
                }
            }

            if (!Self.GetPlayerResourcesInterface().EnoughResources(stateData.Price.Resources))
            {
                return false;
            }

            return true;
        }

        private void PayPrice()
        {
            if (!Self.CurrentStateData.PricePayed)
            {
                // PricePayed records whether the payment succeeded. It stays set until NextState
                // or a refund clears it.
                Self.CurrentStateData.PricePayed = Self.GetPlayerResourcesInterface().PayPrice(Self.CurrentStateData.Price.Resources);
            }
        }
    }
}
