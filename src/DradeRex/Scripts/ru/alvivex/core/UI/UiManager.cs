/*
 * Opens windows under the active scene's WindowsContainer and tracks them in a list.
 * BaseWindow.Close calls RemoveWindow, and FindWindow also drops windows that are closed or were
 * destroyed with their scene. After each open or removal, UpdateShield shows the Shield object
 * right under the topmost window that asks for it, and hides it when none does.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ru.alvivex.core.Managers;
using ru.alvivex.core.UI.Windows;
using ru.alvivex.core.Utils;
using UnityEngine;

namespace ru.alvivex.core.UI
{
    /// <summary>
    /// Opens windows under the scene's WindowsContainer and keeps its Shield right under the
    /// topmost open window that asks for it.
    /// </summary>
    public class UiManager : MonoBehaviour, IBaseManager
    {
        private const string ContainerName = "WindowsContainer";
        private const string ShieldName = "Shield";

        private readonly List<BaseWindow> _windows = new List<BaseWindow>();

        /// <summary>
        /// index: the window's sibling index in the container; -1 puts it on top.
        /// </summary>
        public BaseWindow OpenWindow(Type type, int index = -1)
        {
            // Finds a static, parameterless GetPrefab on the window type, or one that is public or
            // protected on a base type. A type without one throws here.
            var prefab = (GameObject) type.GetMethod("GetPrefab",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Invoke(null, null);
            // Looked up on every call, breadth-first by name, so the first object named
            // WindowsContainer is used.
            var container = GameObjectUtils.FindDescendentTransformByPathOnRootTransform(ContainerName);
            var windowObject = Instantiate(prefab, container);
            if (index >= 0)
            {
                // A window opened with an index is placed there among the container's children, so
                // it may not be topmost.
                windowObject.transform.SetSiblingIndex(index);
            }

            var window = windowObject.GetComponent<BaseWindow>();
            _windows.Add(window);
            window.Open();
            UpdateShield();
            return window;
        }

        public void CloseWindow(Type type)
        {
            var window = FindWindow(type);
            if (window != null)
            {
                window.Close();
            }
        }

        public bool HasWindow(Type type)
        {
            return FindWindow(type) != null;
        }

        internal void RemoveWindow(BaseWindow window)
        {
            if (_windows.Remove(window))
            {
                UpdateShield();
            }
        }

        private BaseWindow FindWindow(Type type)
        {
            // IsOpen is false for windows that are closed or already destroyed, for example with
            // their scene, so these are pruned before searching.
            _windows.RemoveAll(window => !window.IsOpen);
            // FindLast returns the most recently opened window of this type or a subtype.
            return _windows.FindLast(type.IsInstanceOfType);
        }

        private void UpdateShield()
        {
            var container = GameObjectUtils.FindDescendentTransformByPathOnRootTransform(ContainerName);
            var shield = container != null ? container.FindDescendentTransform(ShieldName) : null;
            if (shield == null)
            {
                return;
            }

            Transform top = null;
            foreach (var window in _windows)
            {
                // Only direct children of the container count, because sibling indices compare
                // only among siblings.
                if (window.IsOpen && window.GetNeedUpdateShield() && window.transform.parent == container &&
                    (top == null || window.transform.GetSiblingIndex() > top.GetSiblingIndex()))
                {
                    top = window.transform;
                }
            }

            shield.gameObject.SetActive(top != null);
            if (top != null)
            {
                var shieldIndex = shield.GetSiblingIndex();
                var topIndex = top.GetSiblingIndex();
                // Removing the shield shifts later siblings down by one. Shield at 1 and top at 4
                // gives SetSiblingIndex(3): the top moves to 4, and the shield sits just below it.
                // Shield at 5 and top at 2 gives 2, and the top moves to 3.
                shield.SetSiblingIndex(shieldIndex < topIndex ? topIndex - 1 : topIndex);
            }
        }
    }
}
