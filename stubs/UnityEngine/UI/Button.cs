// Stand-in for Unity's UnityEngine.UI Selectable, Button and ScrollRect: Button keeps its onClick event
// (the host or a test invokes it as a press would); ScrollRect keeps its position and velocity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        // Instantiate gives a copy its own event with the same listeners (as Unity keeps wired calls).
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition { get; set; }
        public Vector2 velocity { get; set; }

        public void StopMovement() { velocity = Vector2.zero; }
    }
}
