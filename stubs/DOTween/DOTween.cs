// Stand-in for DOTween (DG.Tweening): no time passes in a tween. A tween reaches its end value and runs
// its callbacks at once: a DO* tween when it is created, a sequence's steps as they are added, an
// OnComplete callback when the tween is already complete (or when it completes). Pausing a tween and
// playing it again runs it again, unless it auto-killed on completion. Not Daniele
// Giardini's code.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four of DOTween's Ease values exist here.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad }

    public abstract class Tween
    {
        internal bool playing = true;
        internal bool complete;
        internal bool completeNotified;
        internal bool autoKill = true;
        internal Sequence owner;
        internal TweenCallback onComplete;

        internal abstract void RunToEnd();

        internal virtual void ResetToStart()
        {
            complete = false;
            completeNotified = false;
        }

        internal void Rewind()
        {
            ResetToStart();
            RunToEnd();
        }

        internal void NotifyComplete()
        {
            if (!complete || completeNotified || owner != null && !owner.running) return;
            completeNotified = true;
            if (onComplete != null) onComplete();
        }
    }

    public class Tweener : Tween
    {
        private readonly System.Action _applyEnd;

        internal Tweener(System.Action applyEnd)
        {
            _applyEnd = applyEnd;
            RunToEnd();
        }

        internal override void RunToEnd()
        {
            if (!playing && owner == null) return;
            if (!complete) _applyEnd();
            complete = true;
            NotifyComplete();
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<object> _steps = new List<object>();
        private int _ran;
        internal bool running;

        internal Sequence() { }

        internal void AddStep(object step)
        {
            if (step is Tween t) t.owner = this;
            _steps.Add(step);
            complete = false;
            RunToEnd();
        }

        internal override void RunToEnd()
        {
            if (running || !playing && owner == null) return;
            running = true;
            try
            {
                while (_ran < _steps.Count)
                {
                    var step = _steps[_ran++];
                    if (step is Tween t) t.RunToEnd();
                    else if (step is TweenCallback callback) callback();
                }
            }
            finally { running = false; }
            complete = _steps.Count > 0;
            NotifyComplete();
        }

        internal override void ResetToStart()
        {
            base.ResetToStart();
            _ran = 0;
            foreach (var step in _steps)
                if (step is Tween t) t.ResetToStart();
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Ignores the ease, which in DOTween sets the curve the tween follows.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        /// <summary>
        /// Ignores the loop count, so a tween plays once, whereas DOTween repeats it that many
        /// times, or endlessly for -1.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            t.completeNotified = false;
            t.NotifyComplete();
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { s.AddStep(t); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.AddStep(callback); return s; }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.playing) return t;
            t.playing = true;
            if (!t.complete) t.RunToEnd();
            else if (!t.autoKill) t.Rewind();
            return t;
        }

        public static void Restart(this Tween t)
        {
            t.playing = true;
            t.Rewind();
        }
    }

    public static class ShortcutExtensions
    {
        // Kills the target's running tweens and tells how many: none here, as each reached its end when made.
        public static int DOKill(this Component target, bool complete = false) { return 0; }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(() =>
            {
                if (target == null) return;
                var p = target.localPosition;
                target.localPosition = new Vector3(snapping ? Mathf.Round(endValue) : endValue, p.y, p.z);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(() => { if (target != null) target.position = endValue; });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(() => { if (target != null) target.localScale = new Vector3(endValue, endValue, endValue); });
        }

        public static Tweener DOColor(this UnityEngine.UI.Graphic target, Color endValue, float duration)
        {
            return new Tweener(() => { if (target != null) target.color = endValue; });
        }
    }
}
