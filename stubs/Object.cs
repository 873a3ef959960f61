// Stand-in for Unity's UnityEngine.Object (null semantics of destroyed objects, Instantiate, Destroy,
// DontDestroyOnLoad), the serialization attributes, Debug and Application.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
        public override int GetHashCode() => id;

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

        /// <summary>Destroyed after the current frame's updates (or t seconds of game time later).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            if (obj is GameObject g && g.kind == Kind.Asset || obj is Component c && c.gameObject != null && c.gameObject.kind == Kind.Asset)
            {
                Debug.LogError("Destroying assets is not permitted: " + obj.name);
                return;
            }
            Engine.pendingDestroy.Add((obj, Time.timeD + t));
        }

        /// <summary>
        /// No asset check is made here, unlike Unity, where DestroyImmediate refuses to destroy an
        /// asset unless allowDestroyingAssets is passed as true.
        /// </summary>
        public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null || go.destroyed) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects: " + go.name); return; }
            if (go.kind == Kind.Scene) go.SetKind(Kind.Keep);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    public enum LogType { Error, Warning, Log, Exception }

    /// <summary>Log: only Application.logMessageReceived hears it (nothing on a screen); warnings, errors and
    /// exceptions are also written to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Application.Emit(message?.ToString(), "", LogType.Log);
        public static void LogWarning(object message) => Application.Emit(message?.ToString(), "", LogType.Warning);
        public static void LogError(object message) => Application.Emit(message?.ToString(), "", LogType.Error);
        public static void LogException(Exception e) => Application.Emit(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>The game runs as on an Android phone.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        internal static void Emit(string message, string stack, LogType type)
        {
            logMessageReceived?.Invoke(message, stack, type);
            if (type != LogType.Log) Console.Error.WriteLine(type + ": " + message + (string.IsNullOrEmpty(stack) ? "" : "\n" + stack));
        }
    }
}
