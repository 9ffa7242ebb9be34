/*
 * The stored profile: a name and a list of item amounts keyed by resource Ident. Every real
 * change, a new name or a different amount, raises UserDataChangedEvent, which
 * DynamicDataContainer listens to in order to save. A setter or add that leaves the value as it
 * was raises nothing.
 */
using System;
using System.Collections.Generic;
using ru.alvivex.core.Data.Static;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.core.Data.Dynamic.User
{
    [Serializable]
    public class UserItemData
    {
        public string Ident;
        public int Amount;
    }

    [Serializable]
    public class UserData
    {
        public event Action<string> UserNameChangedEvent;
        /// <summary>
        /// NonSerialized, so the JSON holds only _name and _items, and the listeners survive
        /// FromJsonOverwrite.
        /// </summary>
        [NonSerialized] public readonly UnityEvent UserDataChangedEvent = new UnityEvent();

        [SerializeField] private string _name;
        [SerializeField] private List<UserItemData> _items = new List<UserItemData>();

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                UserNameChangedEvent?.Invoke(value);
                UserDataChangedEvent.Invoke();
            }
        }

        public bool HasItem(ResourceStaticData resource, uint amount)
        {
            // A null resource counts as not owned. The int amount and the uint are both widened to
            // long before comparing, so nothing wraps.
            return resource != null && GetResourceAmount(resource.Ident) >= amount;
        }

        public int GetResourceAmount(string ident)
        {
            // This is a linear search that takes the first entry with a matching Ident. An Ident
            // with no entry counts as 0.
            var item = _items.Find(data => data.Ident == ident);
            return item != null ? item.Amount : 0;
        }

        /// <summary>
        /// Adds a negative amount to spend; an amount never goes below zero.
        /// </summary>
        public void AddItemAmount(ResourceStaticData resource, int amount)
        {
            // Throws if resource is null, because its Ident is read here.
            var item = _items.Find(data => data.Ident == resource.Ident);
            if (item == null)
            {
                item = new UserItemData { Ident = resource.Ident };
                _items.Add(item);
            }

            // For example, with 3 owned, adding -5 gives Max(0, -2) = 0.
            var newAmount = Mathf.Max(0, item.Amount + amount);
            // Spending from 0 ends here without an event. An entry just created with amount 0
            // stays in the list but is saved only with the next change.
            if (newAmount == item.Amount)
            {
                return;
            }

            item.Amount = newAmount;
            UserDataChangedEvent.Invoke();
        }
    }
}
