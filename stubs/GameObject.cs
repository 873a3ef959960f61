// Stand-in for Unity's GameObject: name, tag, layer, activation (with the messages it causes),
// components, static Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Where an object lives: the loaded scene, kept across loads (DontDestroyOnLoad), an asset
    /// (prefab: no messages, never found), or hidden (the host's camera).</summary>
    internal enum Kind { Scene, Keep, Asset, Hidden }

    public sealed class GameObject : Object
    {
        internal Kind kind;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name) : this(name, Kind.Scene) { }
        internal GameObject(string name, Kind kind)
        {
            this.name = name;
            this.kind = kind;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Live => !destroyed && (kind == Kind.Scene || kind == Kind.Keep);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActivationChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.Register(c);
        }

        internal void SetKind(Kind k)
        {
            kind = k;
            foreach (var child in transform.children) child.gameObject.SetKind(k);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) throw new ArgumentException("A GameObject already has a Transform");
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b && Live && Engine.Running && activeInHierarchy) Engine.Awaken(new List<MonoBehaviour> { b });
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }

        /// <summary>The first active object of that name in the loaded scene or kept across loads (never assets).</summary>
        public static GameObject Find(string name)
        {
            foreach (var g in Engine.objects) if (g.Live && g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }
}
