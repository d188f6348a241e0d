// Stand-in for UnityEngine.EventSystems' pointer events, written from the game's callers: the event data and
// the handler interfaces. The host names the UI object that the pointer's raycast finds (EngineHost); while
// the scene has an enabled EventSystem, each event goes to the first object up the hierarchy from it that
// handles it, enter and exit to each object that the pointer comes onto or leaves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public class PointerEventData
    {
        // The object that is dragged: the handler that took OnBeginDrag.
        public GameObject pointerDrag { get; internal set; }

        // How far the pointer moved since the last event, in screen pixels.
        public Vector2 delta { get; internal set; }
    }

    internal static class PointerInput
    {
        private static GameObject _hovered;

        private static bool Live => Object.FindObjectsOfType<EventSystem>().Any(system => system.enabled);

        internal static void Hover(GameObject target)
        {
            if (!Live)
            {
                return;
            }
            List<GameObject> before = Chain(_hovered), after = Chain(target);
            before.Except(after).ToList().ForEach(go => Execute<IPointerExitHandler>(go, h => h.OnPointerExit(new PointerEventData())));
            _hovered = target;
            after.Except(before).ToList().ForEach(go => Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(new PointerEventData())));
        }

        internal static void Click(GameObject target)
        {
            Hover(target);
            if (Live)
            {
                Execute<IPointerClickHandler>(Handler<IPointerClickHandler>(target), h => h.OnPointerClick(new PointerEventData()));
            }
        }

        // The pointer presses the item, moves by move with it and lets it go over dropOn.
        internal static void Drag(GameObject item, Vector2 move, GameObject dropOn)
        {
            Hover(item);
            if (!Live)
            {
                return;
            }
            var data = new PointerEventData { pointerDrag = Handler<IDragHandler>(item) };
            Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
            data.delta = move;
            Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            Hover(dropOn);
            Execute<IDropHandler>(Handler<IDropHandler>(dropOn), h => h.OnDrop(data));
            Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go && go.activeInHierarchy ? go.transform : null; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            return chain;
        }

        private static IEnumerable<T> Handlers<T>(GameObject go) =>
            go && go.activeInHierarchy ? go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled) : Enumerable.Empty<T>();

        private static GameObject Handler<T>(GameObject target) => Chain(target).FirstOrDefault(go => Handlers<T>(go).Any());

        private static void Execute<T>(GameObject go, Action<T> call)
        {
            foreach (var handler in Handlers<T>(go).ToList())
            {
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
