// Stand-in for the Unity engine's UI module (UnityEngine.UI) and its events (UnityEngine.Events).
// Not Unity: nothing is drawn; the components keep what the scripts write to them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        // The inspector's wiring (Engine.Wire): a method of an object, with its argument. A clone of
        // the object that holds the event calls the clone of that object.
        internal readonly List<(Object target, MethodInfo method, object[] arguments)> persistentCalls = new List<(Object, MethodInfo, object[])>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var call in persistentCalls.ToArray())
            {
                Engine.Call(call.target, call.method, call.arguments);
            }
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Sprite overrideSprite { get; set; }

        // Sizes the rectangle to the shown sprite, keeping its centre.
        public void SetNativeSize()
        {
            Sprite shown = overrideSprite ?? sprite;
            if (shown != null)
            {
                RectTransform rt = rectTransform;
                Vector2 centre = (rt.offsetMin + rt.offsetMax) / 2f;
                Vector2 half = new Vector2(shown.rect.width / 2f, shown.rect.height / 2f);
                rt.offsetMin = centre - half;
                rt.offsetMax = centre + half;
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField]
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
