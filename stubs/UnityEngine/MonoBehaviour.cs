// Stand-in for the Unity engine: MonoBehaviour (messages by reflection, coroutines). Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Host.Call(this, methodName)); }

        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine) { coroutines.Find(c => c.routine == routine)?.Stop(); }

        public void StopAllCoroutines()
        {
            foreach (var co in coroutines.ToArray()) co.Stop();
        }

        public void Invoke(string methodName, float time) { Host.InvokeLater(this, methodName, time); }
        public void CancelInvoke() { Host.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }

        internal override void Awaken()
        {
            if (awoken) return;
            base.Awaken();
            Host.Register(this);
            Host.Message(this, "Awake");
            if (enabled && !destroyed && gameObject.activeInHierarchy) Host.Message(this, "OnEnable");
        }

        internal override Component CloneComponent()
        {
            var copy = (MonoBehaviour)base.CloneComponent();
            copy.started = false;
            copy.coroutines = new List<Coroutine>();
            return copy;
        }

        internal override void EnabledChanged(bool value)
        {
            Host.Message(this, value ? "OnEnable" : "OnDisable");
        }

        internal override void OnRemoved()
        {
            if (!awoken) return;
            if (enabled && gameObject.activeInHierarchy) Host.Message(this, "OnDisable");
            StopAllCoroutines();
            Host.Message(this, "OnDestroy");
        }
    }

    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _waitFor;
        internal int frame;
        public bool done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        // whether the routine may go on now, in the update phase or at the end of the frame
        internal bool Ready(bool endOfFrame)
        {
            if (done || frame == Time.frameCount && !endOfFrame) return false;
            switch (_waitFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds w: return !endOfFrame && (w.realtime ? Time.unscaledTime : Time.time) >= w.until;
                case Coroutine c: return !endOfFrame && c.done;
                case AsyncOperation a: return !endOfFrame && a.isDone;
                default: return !endOfFrame;
            }
        }

        // runs the routine to its next yield
        internal void Step()
        {
            frame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitFor = current;
                if (current is WaitForSeconds w) w.until = (w.realtime ? Time.unscaledTime : Time.time) + w.seconds;
                return;
            }
        }
    }

    public partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        internal bool realtime;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { realtime = true; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; set; }
        public float progress { get; set; }
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
