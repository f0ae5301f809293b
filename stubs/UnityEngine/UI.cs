// Stand-in for the Unity engine's UI: texts, images, buttons with their click event and keyboard
// neighbours, and the event system's selection. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
        public TextAnchor alignment;
    }

    public class RawImage : Graphic
    {
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Selectable : Behaviour
    {
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };

        public Selectable FindSelectableOnUp() { return Nearest(1); }
        public Selectable FindSelectableOnDown() { return Nearest(-1); }

        /// <summary>
        /// The nearest active selectable above (1) or below (-1) this one.
        /// </summary>
        Selectable Nearest(float direction)
        {
            Vector3 here = transform.position;
            return FindObjectsOfType<Selectable>()
                .Where(s => s != this && s.enabled && (s.transform.position.y - here.y) * direction > 0)
                .OrderBy(s => (s.transform.position - here).magnitude)
                .FirstOrDefault();
        }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void Invoke() { m_calls.ToList().ForEach(c => c()); }

        /// <summary>
        /// For Instantiate: calls on objects of the copied hierarchy go to their copies.
        /// </summary>
        internal UnityEvent Copy(Dictionary<Object, Object> map)
        {
            UnityEvent copy = (UnityEvent)MemberwiseClone();
            // Listeners added with AddListener are carried into the copy and retargeted here.
            // Unity's Instantiate copies only listeners saved with the object, not ones added at
            // run time.
            copy.m_calls = m_calls.Select(c => c.Target is Object o && map.ContainsKey(o)
                ? (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), map[o], c.Method)
                : c).ToList();
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public GameObject firstSelectedGameObject;
        GameObject m_selected;

        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }
        /// <summary>
        /// Falls back to firstSelectedGameObject whenever no selection is stored, even after
        /// SetSelectedGameObject(null), where Unity gives null.
        /// </summary>
        public GameObject currentSelectedGameObject { get { return m_selected ?? firstSelectedGameObject; } }

        public void SetSelectedGameObject(GameObject selected) { m_selected = selected; }
    }
}
