// Part of the Unity engine stand-in: GameObject (activation, components, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, inScene, keep;

        public GameObject(string name) : this(name, false, true)
        {
            StandIn.roots.Add(transform);
        }

        internal GameObject(string name, bool rect, bool scene)
        {
            this.name = name;
            inScene = scene;
            transform = rect ? new RectTransform() : new Transform();
            transform.go = this;
            components.Add(transform);
        }

        public Transform transform { get; }

        public int layer { get; set; }

        public bool activeSelf => self;

        public bool activeInHierarchy => self && inScene && !destroyed && (transform.p is null || transform.p.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value)
                return;
            var was = activeInHierarchy;
            self = value;
            if (was)
                StandIn.Deactivate(this);
            else
                StandIn.Activate(this);
        }

        public T GetComponent<T>() => components.Find(c => c is T) is T t ? t : default;

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = Attach(type);
            if (activeInHierarchy)
                StandIn.Wake(c);
            return c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        internal void SetScene(bool scene)
        {
            inScene = scene;
            foreach (var k in transform.kids)
                k.gameObject.SetScene(scene);
        }

        /// <summary>
        /// Matches the whole name only, while Unity's GameObject.Find also accepts a path with '/'
        /// separators.
        /// </summary>
        public static GameObject Find(string name) => StandIn.Objects().Find(g => g.name == name);

        // Calls the one-parameter method with the value on every MonoBehaviour of the object, private ones too.
        public void SendMessage(string methodName, object value = null)
        {
            var any = false;
            foreach (var c in components.ToArray())
            {
                // Only methods with exactly one parameter are found, whereas Unity's SendMessage
                // also reaches a method with no parameters.
                var m = c is MonoBehaviour ? StandIn.Method(c.GetType(), methodName, 1) : null;
                if (m is null)
                    continue;
                any = true;
                StandIn.Call(c, m, new[] { value });
            }

            if (!any)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
