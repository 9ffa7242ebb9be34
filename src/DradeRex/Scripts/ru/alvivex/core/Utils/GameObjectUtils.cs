/*
 * Finds transforms by GameObject name with a breadth-first search. The shallowest match wins, and
 * among matches at the same depth, the earlier sibling wins. childCount and GetChild include
 * inactive children. Paths split on '.', so a name that contains a dot cannot be found by a path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ru.alvivex.core.Utils
{
    /// <summary>
    /// Breadth-first searches by name; inactive objects are included.
    /// </summary>
    public static class GameObjectUtils
    {
        public static Transform FindDescendentTransform(this Transform root, string name)
        {
            var queue = new Queue<Transform>();
            // Only the children are queued, so root itself never matches.
            EnqueueChildren(queue, root);
            return Find(queue, name);
        }

        /// <summary>
        /// "A.B": B is a descendant of A, which is a descendant of root.
        /// </summary>
        public static Transform FindDescendentTransformByPath(this Transform root, string path)
        {
            var result = root;
            foreach (var name in path.Split('.'))
            {
                // A null root, or any step that finds nothing, returns null.
                if (result == null)
                {
                    return null;
                }

                // Each name is searched in the whole subtree under the previous match, not only
                // among its direct children.
                result = result.FindDescendentTransform(name);
            }

            return result;
        }

        /// <summary>
        /// Like FindDescendentTransformByPath, with the first name searched among the active scene's
        /// root objects and their descendants.
        /// </summary>
        public static Transform FindDescendentTransformByPathOnRootTransform(string path)
        {
            var names = path.Split('.');
            var queue = new Queue<Transform>();
            foreach (var rootObject in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                // Here the root objects themselves are queued, so a root object can match the
                // first name.
                queue.Enqueue(rootObject.transform);
            }

            var result = Find(queue, names[0]);
            // Stops early once a step finds nothing.
            for (var i = 1; i < names.Length && result != null; i++)
            {
                result = result.FindDescendentTransform(names[i]);
            }

            return result;
        }

        private static Transform Find(Queue<Transform> queue, string name)
        {
            while (queue.Count > 0)
            {
                var transform = queue.Dequeue();
                if (transform.gameObject.name == name)
                {
                    return transform;
                }

                // Children are queued after the current level, which is what makes the search
                // breadth-first.
                EnqueueChildren(queue, transform);
            }

            return null;
        }

        private static void EnqueueChildren(Queue<Transform> queue, Transform parent)
        {
            for (var i = 0; i < parent.childCount; i++)
            {
                queue.Enqueue(parent.GetChild(i));
            }
        }
    }
}
