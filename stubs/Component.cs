// Stand-in for Unity's Component, Behaviour and MonoBehaviour (messages found by name, coroutines)
// and the yield instructions (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame,
// CustomYieldInstruction, WaitUntil, Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only gameObject, transform, tag, name and GetComponent&lt;T&gt; exist here; Unity's
    /// Component also offers CompareTag, TryGetComponent, GetComponents and the InChildren and
    /// InParent lookups.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; EnabledChanged(); }
        }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.Live && go.activeInHierarchy;
        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, onEnabled, started;
        [NonSerialized] internal Action update;
        [NonSerialized] internal bool updateResolved;

        internal override void EnabledChanged()
        {
            if (go == null || !go.Live || !Engine.Running || !go.activeInHierarchy || !awoken) return;
            if (enabled && !onEnabled) Engine.SendEnable(this);
            else if (!enabled && onEnabled) { onEnabled = false; Engine.Send(this, "OnDisable"); }
        }

        public static void print(object message) => Debug.Log(message);

        /// <summary>Runs the routine at once up to its first yield; an inactive object starts none (as Unity).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (go == null || !go.Live || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        /// <summary>
        /// Only the IEnumerator overload exists here; Unity can also stop a coroutine by its
        /// Coroutine handle or by method name.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && c.root == routine) c.done = true;
        }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int mode;              // what it waits for: see Engine.Ready
        internal int frame, stamp;      // frame and phase in which it yielded
        internal double until;
        internal object waitOn;         // a Coroutine or AsyncOperation
        internal Coroutine(MonoBehaviour owner, IEnumerator root) { this.owner = owner; this.root = root; stack.Push(root); }
    }

    /// <summary>Scaled game time: nothing passes while Time.timeScale is 0.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A yield that waits while keepWaiting is true (checked once a frame, after Update).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) { until = Time.realTime + time; }
        public override bool keepWaiting => Time.realTime < until - 1e-6;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
}
