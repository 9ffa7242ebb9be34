// Part of the Unity engine stand-in: the UI widgets (state and events only; no layout or drawing).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        // As in Unity: in a group, turning one on turns the others off first, and the one on cannot be turned off
        // (the group does not allow switching off).
        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        private void Set(bool value, bool viaGroup)
        {
            if (m_IsOn == value)
            {
                return;
            }

            if (viaGroup && group != null && group.enabled && group.gameObject.activeInHierarchy)
            {
                if (!value)
                {
                    return;
                }

                foreach (var t in new List<Toggle>(StandIn.Active<Toggle>()))
                {
                    if (t != this && t.group == group)
                    {
                        t.Set(false, false);
                    }
                }
            }

            m_IsOn = value;
            onValueChanged.Invoke(value);
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp01(value);
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition;
    }
}
