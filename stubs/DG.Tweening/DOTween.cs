// Stand-in for the DOTween package, written from the game's callers: tweens of a UI object's anchored position and
// of a group's alpha, and sequences of tweens, callbacks and intervals, looped. A tween runs on scaled time each
// frame (a hidden object's Update), or ahead by ManualUpdate; it stops once its loops are done or its target is
// destroyed. It takes its start value when it first plays.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear
    }

    public enum LoopType
    {
        Restart,
        Yoyo        // every second loop plays backwards
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float Duration;        // of one loop
        internal int Loops = 1;         // -1: for ever
        internal LoopType LoopType;
        internal bool Killed;
        private int _loop;
        private float _position;        // in the current loop

        internal abstract bool TargetAlive { get; }

        // Plays from one moment of a loop to another, backwards when to < from; fresh: the loop has just begun.
        internal abstract void Goto(float from, float to, bool fresh);

        internal void Advance(float time)
        {
            if (!TargetAlive)
            {
                Killed = true;
            }
            while (time > 0f && !Killed)
            {
                var from = _position;
                bool loopEnds = time >= Duration - from;
                _position = loopEnds ? Duration : from + time;
                time = loopEnds ? time - (Duration - from) : 0f;
                bool back = LoopType == LoopType.Yoyo && _loop % 2 == 1;
                Goto(back ? Duration - from : from, back ? Duration - _position : _position, from == 0f);
                if (_position >= Duration)
                {
                    _position = 0f;
                    _loop++;
                    Killed = Loops >= 0 && _loop >= Loops || Duration <= 0f;
                }
            }
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly UnityEngine.Object _target;
        private readonly Func<Action<float>> _start;   // takes the start value, gives the setter of a fraction of the way
        private Action<float> _set;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> start)
        {
            (_target, Duration, _start) = (target, duration, start);
            DOTween.Run(this);
        }

        internal override bool TargetAlive => _target;

        // Linear, the one ease that the game uses: the value keeps pace with the time.
        internal override void Goto(float from, float to, bool fresh) => (_set ??= _start())(Duration > 0f ? to / Duration : 1f);
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float Start, Tween Tween, TweenCallback Callback)> _items = new List<(float, Tween, TweenCallback)>();

        internal override bool TargetAlive => _items.All(item => item.Tween == null || item.Tween.TargetAlive);

        internal Sequence Add(Tween tween, TweenCallback callback, float duration)
        {
            if (tween != null)
            {
                DOTween.Running.Remove(tween);
            }
            _items.Add((Duration, tween, callback));
            Duration += duration;
            return this;
        }

        // A callback fires, and a tween plays, when the time passes its moment; the items go in order, or in
        // reverse when it plays backwards.
        internal override void Goto(float from, float to, bool fresh)
        {
            bool forward = to >= from;
            foreach (var (start, tween, callback) in forward ? _items : Enumerable.Reverse(_items))
            {
                float end = start + (tween?.Duration ?? 0f);
                bool reached = forward ? (fresh ? start >= from : start > from) && start <= to : (fresh ? end <= from : end < from) && end >= to;
                bool playing = forward ? from < end && to >= start : from > start && to <= end;
                if (callback != null && reached)
                {
                    callback();
                }
                else if (tween != null && (playing || reached))
                {
                    tween.Goto(Mathf.Clamp(from - start, 0f, tween.Duration), Mathf.Clamp(to - start, 0f, tween.Duration), fresh);
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Running = new List<Tween>();
        private static GameObject _runner;

        public static Sequence Sequence() => Run(new Sequence());

        internal static T Run<T>(T tween) where T : Tween
        {
            if (!_runner)
            {
                Running.Clear();
                _runner = new GameObject("[DOTween]");
                _runner.AddComponent<Runner>();
                UnityEngine.Object.DontDestroyOnLoad(_runner);
            }
            Running.Add(tween);
            return tween;
        }

        private sealed class Runner : MonoBehaviour
        {
            private void Update()
            {
                foreach (var tween in Running.ToList())
                {
                    tween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
                Running.RemoveAll(tween => tween.Killed);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        // int.MaxValue or -1 loops: for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.Loops = loops == int.MaxValue ? -1 : loops;
            t.LoopType = loopType;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) => s.Add(t, null, t.Duration);

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(null, callback, 0f);

        public static Sequence AppendInterval(this Sequence s, float interval) => s.Add(null, null, interval);
    }

    public static class TweenExtensions
    {
        // Moves the tween on by the time given, as a frame of that length would.
        public static void ManualUpdate(this Tween t, float deltaTime, float unscaledDeltaTime) => t.Advance(deltaTime);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) => new Tweener(target, duration, () =>
        {
            Vector3 from = target.anchoredPosition;
            return k => target.anchoredPosition = from + ((Vector3)endValue - from) * k;
        });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) => new Tweener(target, duration, () =>
        {
            var from = target.alpha;
            return k => target.alpha = from + (endValue - from) * k;
        });
    }
}
