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
            // Unity throws for a null routine as well; an inactive object below logs an error and
            // returns null, as in Unity.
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

        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }

        public void StopAllCoroutines()
        {
            foreach (var co in coroutines.ToArray()) co.Stop();
        }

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
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _waitFor;
        internal int frame;
        /// <summary>
        /// Unity's Coroutine exposes no public members, so this done flag exists only in the stub.
        /// </summary>
        public bool done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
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
                case WaitForSeconds w: return !endOfFrame && Time.time >= w.until;
                case Coroutine c: return !endOfFrame && c.done;
                case AsyncOperation a: return !endOfFrame && a.isDone;
                // Any other yielded value resumes on the next frame's update phase, including
                // yield instructions that Unity treats otherwise.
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
                if (current is WaitForSeconds w) w.until = Time.time + w.seconds;
                return;
            }
        }
    }

    public partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public partial class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// The setter is public in this stub, whereas Unity's AsyncOperation.isDone is read-only.
        /// </summary>
        public bool isDone { get; set; }
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
