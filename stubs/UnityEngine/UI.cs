// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Text, Image, Button, Toggle, Slider) and its
// events (UnityEngine.Events). Nothing is drawn; the values and the listeners are real.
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
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) { call(); } }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) { call(arg0); } }
    }
}

namespace UnityEngine.UI
{
    public class CanvasRenderer : Component
    {
        public float alpha = 1f;
        public void SetAlpha(float alpha) { this.alpha = alpha; }
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        // No screen to fade on: the alpha takes its final value.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [NonSerialized] public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        [NonSerialized] public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        // A change fires the listeners.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) { return; }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        [SerializeField] float m_Value;
        [NonSerialized] public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // Kept within min and max; a change fires the listeners.
        public float value
        {
            // There is no getter here, so reading value does not compile, unlike Unity, where
            // Slider.value can be read; there is also no whole-number rounding, which Unity
            // applies when wholeNumbers is set.
            set
            {
                float v = Math.Min(Math.Max(value, minValue), maxValue);
                if (m_Value == v) { return; }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Set-only here too, unlike Unity, whose normalizedValue can also be read.
        /// </summary>
        public float normalizedValue
        {
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
    }
}
