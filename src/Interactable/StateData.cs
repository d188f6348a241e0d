using System;
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    // One state of an object: its work time, price, income and who works it. A state that E_TIME works runs
    // by itself: at once when it comes (autostart), or when started (ManualStart).
    [Serializable]
    public class StateData
    {
        public string StateName;
        public float WorkTime;
        public StatePrice Price = new StatePrice();
        public StateIncome Income = new StateIncome();
        public StateInteraction Interaction = new StateInteraction();
        public List<RequiredWorker> RequiredWorkers = new List<RequiredWorker>();
        public List<Sprite> RequiredResSprites = new List<Sprite>();
        public bool ManualStart;

        public int Index { get; set; }

        public StateTransition Transition { get; set; }

        public bool PricePayed { get; set; }

        public bool IsTimeState() => RequiredWorkers.First().WorkerType == E_PEOPLE_TYPE.E_TIME;

        public bool IsAutostart() => IsTimeState() && !ManualStart;
    }

    [Serializable]
    public class StatePrice
    {
        public ResourceList Resources = new ResourceList();
    }

    // What a finished state gives: at once, or in the worker's bag when it is home.
    [Serializable]
    public class StateIncome
    {
        public ResourceList Resources = new ResourceList();
        public bool AddImmediately;
    }

    [Serializable]
    public class StateInteraction
    {
        public UnityEvent StartInteraction = new UnityEvent();
        public UnityEvent EndInteraction = new UnityEvent();
    }

    [Serializable]
    public class RequiredWorker
    {
        public E_PEOPLE_TYPE WorkerType;
    }
}
