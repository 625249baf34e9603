// Stand-in for the Unity engine: the UI components the scripts use. Nothing is drawn; the host clicks
// buttons, focuses and types into input fields and moves sliders, and prints the texts.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        static InputField focused;
        public string text = "";
        public bool isFocused => focused == this && gameObject.activeInHierarchy;
        public void Select() => focused = this;
        /// <summary>
        /// Focus takes effect at once in this stub, whereas Unity's ActivateInputField activates
        /// the field on its next update.
        /// </summary>
        public void ActivateInputField() => focused = this;
    }

    public class Button : Behaviour
    {
        [NonSerialized] public readonly UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        [NonSerialized] public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float m_Value;
        public float value
        {
            get => m_Value;
            set
            {
                // Clamps to a fixed 0 to 1 here; Unity clamps to the slider's minValue and
                // maxValue, which only default to 0 and 1.
                float v = Mathf.Clamp01(value);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
