// Stand-in for UnityEngine.UI.Toggle: an on/off value; setting isOn to a new value fires
// onValueChanged with it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn = true;

        private ToggleEvent _onValueChanged;

        public ToggleEvent onValueChanged
        {
            get
            {
                if (_onValueChanged == null)
                {
                    _onValueChanged = new ToggleEvent();
                }
                return _onValueChanged;
            }
        }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                // Unlike Unity, no toggle group or checkmark is updated; only onValueChanged
                // fires.
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
