// Part of the Unity engine stand-in: Component, Behaviour, MonoBehaviour, Transform, RectTransform, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name => go.name;

        public T GetComponent<T>() => go.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
    }

    public class Behaviour : Component
    {
        internal bool on = true, live;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                on = value;
                if (value && awoken && go.activeInHierarchy)
                    StandIn.Wake(this);
                else if (!value && live)
                    StandIn.Disable(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // As in Unity, an Invoke keeps running while the component is disabled or its object inactive; only Destroy ends it.
        public void Invoke(string methodName, float time)
        {
            if (StandIn.Method(GetType(), methodName, 0) is null)
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
            else
                StandIn.invokes.Add(new StandIn.Pending(this, methodName, Time.now + Math.Max(0, time)));
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StandIn.Begin(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            // Finds only a method with no parameters, while Unity's StartCoroutine(string) also
            // takes an optional argument for a one-parameter method.
            if (StandIn.Method(GetType(), methodName, 0) is { } m)
                return StandIn.Begin(this, StandIn.Call(this, m) as IEnumerator);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
    }

    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        // Positions ignore rotation and scale: world = parent's world + local.
        public Vector3 position
        {
            get => p is null ? localPosition : p.position + localPosition;
            set => localPosition = p is null ? value : value - p.position;
        }

        // There is no rotation.
        public Vector3 forward => new Vector3(0, 0, 1);

        public Transform parent => p;

        public int childCount => kids.Count;

        public Transform GetChild(int index) => kids[index];

        public int GetSiblingIndex() => Siblings().IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            var s = Siblings();
            s.Remove(this);
            s.Insert(Math.Clamp(index, 0, s.Count), this);
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(parent, p))
                return;
            var world = position;
            var was = gameObject.activeInHierarchy;
            Siblings().Remove(this);
            p = parent;
            if (parent is not null)
                gameObject.SetScene(parent.gameObject.inScene);
            if (parent is not null || gameObject.inScene)
                Siblings().Add(this);

            if (worldPositionStays)
                position = world;
            if (was && !gameObject.activeInHierarchy)
                StandIn.Deactivate(gameObject);
            else if (!was)
                StandIn.Activate(gameObject);
        }

        private List<Transform> Siblings() => p?.kids ?? (gameObject.inScene ? StandIn.roots : new List<Transform>());
    }

    /// <summary>
    /// Empty here: none of Unity's RectTransform members, such as anchors, pivot or size, exist.
    /// </summary>
    public class RectTransform : Transform
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var s = (ScriptableObject)Activator.CreateInstance(type, true);
            s.name = "";
            return s;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
