// Part of the Unity engine stand-in: UnityEngine.Object (Instantiate, Destroy, DontDestroyOnLoad, Unity's null check).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// This compares references only, so a destroyed object's Equals(null) is false here, while
        /// in Unity it is true, as it is for ==.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);

        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        // Takes effect at the end of the frame (or t seconds later).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj && t > 0)
                StandIn.timedDestroys.Add((obj, Time.now + t));
            else if (obj && !StandIn.doomed.Contains(obj))
                StandIn.doomed.Add(obj);
        }

        /// <summary>
        /// This sets the flag on any GameObject, root or child, and a null target throws here,
        /// whereas Unity keeps only root GameObjects and only warns for the others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            g.keep = true;
        }

        // New instances (field initializers run), then the serialized fields copied, references inside the clone remapped.
        private static Object Clone(Object original, Transform parent)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var src = original as GameObject ?? ((Component)original).gameObject;
            var g = Copy(src, map);
            foreach (var (o, n) in map)
                if (o is Component c && o is not Transform)
                    CopyFields(c, n, map, 0);
            if (parent is null)
            {
                g.transform.localPosition = src.transform.position;
                StandIn.roots.Add(g.transform);
            }
            else
            {
                g.transform.p = parent;
                parent.kids.Add(g.transform);
            }

            g.SetScene(parent is null || parent.gameObject.inScene);
            StandIn.Activate(g);
            return map[original];
        }

        private static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform, false) { layer = src.layer, self = src.self };
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform)
                    continue;
                var n = map[c] = g.Attach(c.GetType());
                if (n is Behaviour b)
                    b.on = ((Behaviour)c).on;
            }

            foreach (var k in src.transform.kids)
            {
                var child = Copy(k.gameObject, map).transform;
                child.p = g.transform;
                g.transform.kids.Add(child);
            }

            return g;
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (JsonUtility.Serialized(f))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            var t = v?.GetType();
            if (v is null || t.IsPrimitive || t.IsEnum || v is string || depth > 10)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out var n) ? n : o;
            if (v is IList)
            {
                var list = t.IsArray ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(t, v);
                for (var i = 0; i < list.Count; i++)
                    list[i] = CopyValue(list[i], map, depth + 1);
                return list;
            }

            var r = Activator.CreateInstance(t, true);
            CopyFields(v, r, map, depth + 1);
            return r;
        }
    }
}
