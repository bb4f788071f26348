// Stand-in for Unity's player loop: the host drives frames on a simulated clock; each frame runs
// Start, Update, delayed destroys, coroutines and LateUpdate for the live scripts. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        private class Scheduled { public float at; public Action action; }

        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Scheduled> _scheduled = new List<Scheduled>();

        public static float frameTime = 1f / 30f;
        public static int frameCount { get; private set; }

        internal static event Action resetting;

        public static void Reset()
        {
            DestroyScene();
            Object.live.Clear();
            _coroutines.Clear();
            _scheduled.Clear();
            Time.Reset();
            frameCount = 0;
            PlayerPrefs.DeleteAll();
            if (resetting != null) resetting();
        }

        internal static void DestroyScene()
        {
            foreach (var o in Object.live.OfType<GameObject>().Where(g => g.transform.parent == null).ToArray()) Object.Destroy(o);
        }

        private static List<Behaviour> _deferred;

        // As in Unity, the objects build makes awake only once all exist, in script execution order (a SceneContext injects them first).
        public static void LoadScene(Action build)
        {
            _deferred = new List<Behaviour>();
            try { build(); }
            finally
            {
                var deferred = _deferred;
                _deferred = null;
                foreach (var b in deferred.OrderBy(b => Messages.ExecutionOrder(b.GetType())).ToList())
                    if (!b._destroyed && b.gameObject.activeInHierarchy) Messages.Awaken(b);
            }
        }

        internal static bool Defer(Behaviour b)
        {
            if (_deferred == null) return false;
            if (!_deferred.Contains(b)) _deferred.Add(b);
            return true;
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

        public static void Pause(bool paused)
        {
            foreach (var b in Object.live.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled && !b.IsAsset).ToArray())
                Messages.Send(b, "OnApplicationPause", paused);
        }

        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            float end = Time.time + seconds;
            while (!condition())
            {
                if (Time.time >= end) return false;
                Frame();
            }
            return true;
        }

        public static void Frame()
        {
            Time.Advance(frameTime);
            frameCount++;
            var behaviours = Object.live.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled && !b.IsAsset)
                                   .OrderBy(b => Messages.ExecutionOrder(b.GetType())).ToArray();
            foreach (var b in behaviours)
                if (!b._started && b._awoken && b.isActiveAndEnabled) { b._started = true; Messages.Send(b, "Start"); }
            foreach (var b in behaviours)
                if (b._started && b.isActiveAndEnabled) Messages.Send(b, "Update");
            RunScheduled();
            StepCoroutines();
            foreach (var b in behaviours)
                if (b._started && b.isActiveAndEnabled) Messages.Send(b, "LateUpdate");
        }

        //---------------------------------------
        // Delayed calls

        internal static void Schedule(float delay, Action action)
        {
            _scheduled.Add(new Scheduled { at = Time.time + delay, action = action });
        }

        private static void RunScheduled()
        {
            foreach (var s in _scheduled.Where(s => s.at <= Time.time).ToArray())
            {
                _scheduled.Remove(s);
                s.action();
            }
        }

        //---------------------------------------
        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c) { c.done = true; _coroutines.Remove(c); }
        internal static void StopCoroutinesOf(MonoBehaviour owner)
        {
            foreach (var c in _coroutines.Where(c => c.owner == owner).ToArray()) StopCoroutine(c);
        }

        private static void StepCoroutines()
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { StopCoroutine(c); continue; }
                if (c.IsWaiting()) continue;
                Step(c);
            }
        }

        private static void Step(Coroutine c)
        {
            while (c.stack.Count > 0 && !c.done)
            {
                var top = c.stack.Peek();
                bool moved = top.MoveNext();
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.SetWait(current);
                return;
            }
            c.done = true;
            _coroutines.Remove(c);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private object _wait;
        private float _resumeAt;
        private int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void SetWait(object wait)
        {
            _wait = wait;
            _frame = Host.frameCount;
            if (wait is WaitForSeconds w) _resumeAt = Time.time + w.seconds;
        }

        internal bool IsWaiting()
        {
            switch (_wait)
            {
                case WaitForSeconds _: return Time.time < _resumeAt;
                case Coroutine other: return !other.done;
                case AsyncOperation op: return !op.isDone;
                default: return Host.frameCount == _frame;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            // deltaTime is always frameTime scaled by timeScale, so every frame has the same
            // length, unlike Unity, where it follows the real frame duration.
            deltaTime = dt * timeScale;
            time += deltaTime;
            // realtimeSinceStartup advances by the simulated frameTime on each Frame, not by
            // wall-clock time as in Unity.
            realtimeSinceStartup += dt;
        }

        internal static void Reset() { time = 0; deltaTime = 0; realtimeSinceStartup = 0; timeScale = 1f; }
    }
}
