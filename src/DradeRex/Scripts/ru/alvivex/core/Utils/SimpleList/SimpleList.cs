using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ru.alvivex.core.Utils.SimpleList
{
    /// <summary>
    /// Shows one item per Data entry, cloned from its first child, which stays as the inactive
    /// template; the clones follow it in Data's order.
    /// </summary>
    public class SimpleList : MonoBehaviour
    {
        private readonly List<SimpleListItem> _items = new List<SimpleListItem>();
        public IList Data
        {
            set
            {
                foreach (var item in _items)
                {
                    if (item != null)
                    {
                        item.gameObject.SetActive(false);
                        Destroy(item.gameObject);
                    }
                }

                _items.Clear();

                var template = transform.GetChild(0);
                for (var i = 0; i < value.Count; i++)
                {
                    var item = Instantiate(template.gameObject, transform).GetComponent<SimpleListItem>();
                    item.transform.SetSiblingIndex(template.GetSiblingIndex() + 1 + i);
                    item.Data = value[i];
                    item.gameObject.SetActive(true);
                    item.Refresh();
                    _items.Add(item);
                }
            }
        }
    }
}
