// Stand-in for Advanced Color Picker (AdvancedColorPicker): ColorPicker holds the current colour
// and reports changes; PreviewGraphic, while enabled, paints its Graphic in the picker's colour.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AdvancedColorPicker
{
    public class ColorPicker : MonoBehaviour
    {
        Color _currentColor = Color.white;

        /// <summary>Raised with the new colour whenever CurrentColor changes.</summary>
        public event Action<Color> onValueChanged;

        public Color CurrentColor
        {
            get { return _currentColor; }
            set
            {
                if (_currentColor == value)
                {
                    return;
                }
                _currentColor = value;
                if (onValueChanged != null)
                {
                    onValueChanged(value);
                }
            }
        }
    }

    public class PreviewGraphic : MonoBehaviour
    {
        ColorPicker _picker;

        public ColorPicker Picker
        {
            get { return _picker; }
            set
            {
                // Unsubscribe first even from the same picker, so a listener is never added twice.
                bool changed = !ReferenceEquals(_picker, value);
                if (!ReferenceEquals(_picker, null))
                {
                    _picker.onValueChanged -= OnPickerChanged;
                }
                _picker = value;
                if (!ReferenceEquals(_picker, null))
                {
                    _picker.onValueChanged += OnPickerChanged;
                    if (changed && enabled)
                    {
                        Paint(_picker.CurrentColor);
                    }
                }
            }
        }

        void OnEnable()
        {
            if (_picker != null)
            {
                Paint(_picker.CurrentColor);
            }
        }

        void OnDestroy()
        {
            Picker = null;
        }

        void OnPickerChanged(Color color)
        {
            if (enabled)
            {
                Paint(color);
            }
        }

        void Paint(Color color)
        {
            Graphic graphic = GetComponent<Graphic>();
            if (graphic != null)
            {
                graphic.color = color;
            }
        }
    }
}
