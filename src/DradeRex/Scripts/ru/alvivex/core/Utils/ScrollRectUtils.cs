using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.core.Utils
{
    public static class ScrollRectUtils
    {
        /// <summary>
        /// The normalized position that shows the item: its index among the content's active
        /// children over (count - 1); 0 when there is one, or when the item is not among them.
        /// </summary>
        public static float GetNormalizedPosition(this ScrollRect scrollRect, RectTransform item)
        {
            var content = scrollRect.content;
            var count = 0;
            var index = -1;
            for (var i = 0; i < content.childCount; i++)
            {
                var child = content.GetChild(i);
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                if (child == item)
                {
                    index = count;
                }

                count++;
            }

            return count > 1 && index >= 0 ? (float) index / (count - 1) : 0f;
        }
    }
}
