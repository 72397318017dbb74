// Stand-in for UnityEngine.UI.Selectable and Button: the interactable flag and the click event
// the host fires for a tap on the button.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return _interactable;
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
            set { _onClick = value; }
        }
    }
}
