// Stand-in for UnityEngine.UI and UnityEngine.Events: Text, Image, Button, Toggle/ToggleGroup, Slider,
// Scrollbar, InputField and UnityEvent. Not Unity: no drawing, only the state and events scripts use.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void Invoke(T0 arg0) { foreach (var call in calls.ToArray()) call(arg0); }
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        private readonly List<UnityAction<T0, T1, T2>> calls = new List<UnityAction<T0, T1, T2>>();
        public void AddListener(UnityAction<T0, T1, T2> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { calls.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var call in calls.ToArray()) call(arg0, arg1, arg2); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        private string value = "";
        public string text { get { return value; } set { this.value = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : MonoBehaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }
        private bool on;
        private ToggleGroup toggleGroup;
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        /// <summary>In a group, turning one toggle on turns the others off.</summary>
        public ToggleGroup group
        {
            get { return toggleGroup; }
            set { toggleGroup?.toggles.Remove(this); toggleGroup = value; value?.toggles.Add(this); }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                // Unity's Toggle in a group that does not allow switch-off, which is the default,
                // keeps the last toggle on; this stub lets any toggle turn off and leave the group
                // with none on.
                if (on == value) return;
                on = value;
                if (value && toggleGroup != null)
                {
                    foreach (var other in toggleGroup.toggles.ToArray()) if (other != this) other.isOn = false;
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>What Slider and Scrollbar share: a value from 0 to 1 whose setter fires onValueChanged only on change.</summary>
    public abstract class ValueControl : MonoBehaviour
    {
        private float current;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get { return current; }
            set
            {
                // Unity's Slider clamps to its minValue and maxValue, 0 and 1 by default, and can
                // round to whole numbers; this stub has neither setting and always clamps to 0..1.
                value = Mathf.Clamp(value, 0, 1);
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : ValueControl { }

    public class Scrollbar : ValueControl { }

    public class InputField : MonoBehaviour
    {
        public class SubmitEvent : UnityEvent<string> { }
        private string value = "";
        public string text { get { return value; } set { this.value = value ?? ""; } }
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
    }
}
