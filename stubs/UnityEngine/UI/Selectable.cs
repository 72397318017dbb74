// Stand-in for UnityEngine.UI.Selectable and Button: the click event the host fires for a tap on
// the button.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public virtual bool IsInteractable()
        {
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick;

        public ButtonClickedEvent onClick
        {
            get
            {
                if (_onClick == null)
                {
                    _onClick = new ButtonClickedEvent();
                }
                return _onClick;
            }
        }
    }
}
