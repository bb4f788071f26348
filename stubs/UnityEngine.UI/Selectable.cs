// Stand-in for Unity UI's controls (UnityEngine.UI Selectable, Button, Slider): plain data on
// components; Button.onClick and Slider.onValueChanged call their listeners. Not Unity's code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour { }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        private float _value;
        private float _minValue;
        private float _maxValue = 1f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get { return _minValue; } set { _minValue = value; Set(_value); } }
        public float maxValue { get { return _maxValue; } set { _maxValue = value; Set(_value); } }

        /// <summary>Clamped to [minValue, maxValue]; a change calls onValueChanged.</summary>
        public float value { get { return _value; } set { Set(value); } }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(_minValue, _maxValue), Mathf.Max(_minValue, _maxValue));
            if (_value == v) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }
}
