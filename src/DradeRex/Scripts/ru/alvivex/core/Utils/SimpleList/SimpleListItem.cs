using UnityEngine;

namespace ru.alvivex.core.Utils.SimpleList
{
    public class SimpleListItem : MonoBehaviour
    {
        public object Data { get; set; }

        /// <summary>
        /// Shows Data; SimpleList calls it after setting Data.
        /// </summary>
        protected virtual void UpdateInternal()
        {
        }

        internal void Refresh()
        {
            UpdateInternal();
        }
    }
}
