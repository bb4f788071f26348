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

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value { get { return _value; } set { Set(value); } }

        private void Set(float input)
        {
            float v = Mathf.Clamp01(input);
            if (_value == v) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }
}
