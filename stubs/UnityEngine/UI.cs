// Stand-in for Unity's UI types (UnityEngine.UI) and events (UnityEngine.Events).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        /// <summary>A clone's listeners on objects inside the prefab point at their clones.</summary>
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            // Every listener is copied, including those added with AddListener, and a listener
            // whose target is in the map is rebuilt on that clone; Unity's Instantiate copies only
            // the persistent listeners set up in the Inspector, not those added at run time.
            foreach (var call in calls)
                copy.calls.Add(call.Target is Object o && map.TryGetValue(o, out var clone)
                    ? Delegate.CreateDelegate(call.GetType(), clone, call.Method)
                    : call);
            return copy;
        }

        protected void InvokeAll(params object[] args)
        {
            foreach (var call in calls.ToArray())
            {
                try
                {
                    call.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { InvokeAll(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : Events.UnityEvent { }
    }

    public class InputField : Behaviour
    {
        [SerializeField]
        string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>Setting a new text fires onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value)
                    return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        public class OnChangeEvent : Events.UnityEvent<string> { }
    }
}
