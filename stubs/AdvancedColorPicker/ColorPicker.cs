// Stand-in for Advanced Color Picker (AdvancedColorPicker): ColorPicker holds the current colour
// and reports changes; a press on its rectangle picks the colour there (hue across, brightness up,
// full saturation). PreviewGraphic, while enabled, paints its Graphic in the picker's colour.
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

        void Update()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || !Input.GetMouseButton(0))
            {
                return;
            }
            Canvas canvas = GetComponentInParent<Canvas>();
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, Input.mousePosition, canvas != null ? canvas.worldCamera : null, out local);
            Rect r = rt.rect;
            if (r.Contains(local))
            {
                CurrentColor = Hsv((local.x - r.xMin) / r.width, (local.y - r.yMin) / r.height);
            }
        }

        static Color Hsv(float h, float v)
        {
            float k(float n) { float x = (n + h * 6f) % 6f; return v - v * Math.Max(0f, Math.Min(Math.Min(x, 4f - x), 1f)); }
            return new Color(k(5f), k(3f), k(1f), 1f);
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
