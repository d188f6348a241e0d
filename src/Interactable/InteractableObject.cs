/*
 * Turns clicks on a level object into calls to delegate lists that other code fills in. Awake
 * hooks Interact to the left click from MouseEvents, and workers report arrival or cancellation
 * through OnWorkerArrived and CancelInteraction. The disabled flag here belongs to the object
 * itself and is separate from the InteractionController flag that MouseEvents checks before it
 * raises the click. MainImage gives the visual feedback, and the last two methods hand out the
 * level and unit singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    // An object of the level that the player clicks: a building, a tree, an altar, a trap. A left click
    // passes if all InteractionAllowedChecks do, and runs HandleInteractionDelegates, or else
    // FailedInteractionDelegates. Its states are its StateController's.
    public class InteractableObject : MonoBehaviour
    {
        public string Tag;
        public string NameTitle;
        public float DangerWeight;
        public Point RoadPoint;

        private bool _isInteractionDisabled;

        public StateController StatesApi => GetComponent<StateController>();

        public StateData CurrentStateData => StatesApi.CurrentStateData;

        public MouseEvents MouseEvents => GetComponent<MouseEvents>();

        public MainImage MainImage => GetComponentInChildren<MainImage>(true);

        public UnityEvent OnResetObject { get; } = new UnityEvent();

        public List<Func<bool>> InteractionAllowedChecks { get; } = new List<Func<bool>>();

        public List<Func<bool>> BubbleAllowedChecks { get; } = new List<Func<bool>>();

        public List<Action> HandleInteractionDelegates { get; } = new List<Action>();

        public List<Action> FailedInteractionDelegates { get; } = new List<Action>();

        public List<Action> CancelInteractionDelegates { get; } = new List<Action>();

        public List<Action<IWorker>> WorkerArrivedDelegates { get; } = new List<Action<IWorker>>();

        public List<Action<BubbleInfo>> CollectBubbleInfoDelegates { get; } = new List<Action<BubbleInfo>>();

        private void Awake()
        {
            // MouseEvents must be on the same object, or this lookup gives null and Awake throws.
            MouseEvents.OnMouseLeftDownInteraction.AddListener(Interact);
        }

        private void Interact()
        {
            // While disabled, the click is dropped: neither the handle nor the failure delegates
            // run.
            if (_isInteractionDisabled)
            {
                return;
            }
            // All is true for an empty list, so an object with no checks runs its handle delegates
            // on every click.
            if (InteractionAllowedChecks.All(check => check()))
            {
                HandleInteractionDelegates.ForEach(handle => handle());
            }
            else
            {
                FailedInteractionDelegates.ForEach(fail => fail());
            }
        }

        public void OnWorkerArrived(IWorker worker)
        {
            WorkerArrivedDelegates.ForEach(arrived => arrived(worker));
        }

        public void CancelInteraction()
        {
            CancelInteractionDelegates.ForEach(cancel => cancel());
        }

        public void DisableInteracation()
        {
            _isInteractionDisabled = true;
        }

        public void EnableInteracation()
        {
            _isInteractionDisabled = false;
        }

        public void ActivateManualTimeState()
        {
            // Needs a WorkerController on the same object.
            GetComponent<WorkerController>().StartWorking();
        }

        public void StartAlarm()
        {
            Debug.Log($"Alarm: {NameTitle} blocks the road");
            // Plays the refused-click shrink, to 0.9 of the rest scale.
            MainImage.OnClickAnimation(false);
        }

        public IPlayerResourcesInterface GetPlayerResourcesInterface()
        {
            return CLevelController.Instance;
        }

        public CUnitController GetGameWorkersInterface()
        {
            return CUnitController.Instance;
        }
    }

    // The picture of an object: it swells a little at a good click and shrinks at a refused one.
    public class MainImage : MonoBehaviour
    {
        private Vector3 _scale;

        private void Awake()
        {
            // The rest scale is taken once here, so each Click resets to it rather than to the
            // current scale, and overlapping clicks do not compound: two quick allowed clicks each
            // set 1.1 times the rest scale, not 1.21.
            _scale = transform.localScale;
        }

        public void OnClickAnimation(bool isAllowed = true)
        {
            StartCoroutine(Click(isAllowed ? 1.1f : 0.9f));
        }

        private IEnumerator Click(float scale)
        {
            transform.localScale = _scale * scale;
            yield return new WaitForSeconds(0.2f);
            transform.localScale = _scale;
        }
    }

    public interface IWorkerController
    {
    }

    // Switches the mouse off for its object (MouseEvents).
    public class InteractionController : MonoBehaviour
    {
        public bool IsInteractionDisabled { get; set; }
    }
}
