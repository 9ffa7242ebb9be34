using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.core.UI.Windows
{
    /// <summary>
    /// A window opened by UiManager from its class's static GetPrefab(). A descendant named
    /// CloseButton closes it.
    /// </summary>
    public abstract class BaseWindow : MonoBehaviour
    {
        private bool _closed;

        protected static GameObject GetLinkFromPrefabName(string prefabName)
        {
            return Resources.Load<GameObject>(prefabName);
        }

        protected abstract void Init();

        /// <summary>
        /// Runs when the window's object is destroyed, by Close or with its scene.
        /// </summary>
        protected virtual void Destroy()
        {
        }

        public virtual void Close()
        {
            if (_closed)
            {
                return;
            }

            _closed = true;
            SingletonBehaviour<GameManager>.instance.GetManager<UiManager>().RemoveWindow(this);
            UnityEngine.Object.Destroy(gameObject);
        }

        /// <summary>
        /// Whether the shield covers what lies under this window.
        /// </summary>
        public virtual bool GetNeedUpdateShield()
        {
            return true;
        }

        internal void Open()
        {
            var closeButton = transform.FindDescendentTransform("CloseButton");
            if (closeButton != null && closeButton.TryGetComponent<Button>(out var button))
            {
                button.onClick.AddListener(Close);
            }

            Init();
        }

        internal bool IsOpen
        {
            get { return !_closed && this != null; }
        }

        protected virtual void OnDestroy()
        {
            _closed = true;
            if (SingletonBehaviour<GameManager>.instance != null)
            {
                Destroy();
            }
        }
    }
}
