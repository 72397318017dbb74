// Stand-in for Stan's Assets native dialogs (SA.CrossPlatform.UI): Show prints the dialog as one
// "[Dialog] ..." line and presses its first button on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace SA.CrossPlatform.UI
{
    public interface UM_iUIDialog
    {
        void Show();
        void Hide();
    }

    public class UM_NativeDialogBuilder
    {
        readonly string _title;
        readonly string _message;
        readonly List<KeyValuePair<string, Action>> _buttons = new List<KeyValuePair<string, Action>>();

        public UM_NativeDialogBuilder(string title, string message)
        {
            _title = title;
            _message = message;
        }

        public void SetNegativeButton(string title, Action callback)
        {
            _buttons.Add(new KeyValuePair<string, Action>(title, callback));
        }

        public UM_iUIDialog Build()
        {
            return new ConsoleDialog(_title, _message, _buttons);
        }

        sealed class ConsoleDialog : UM_iUIDialog
        {
            readonly string _title;
            readonly string _message;
            readonly List<KeyValuePair<string, Action>> _buttons;
            bool _open;

            internal ConsoleDialog(string title, string message, List<KeyValuePair<string, Action>> buttons)
            {
                _title = title;
                _message = message;
                _buttons = new List<KeyValuePair<string, Action>>(buttons);
            }

            public void Show()
            {
                _open = true;
                // Later buttons are never pressed here, unlike a real native dialog, which waits
                // for the user to choose any of its buttons.
                string pressed = _buttons.Count > 0 ? " [" + _buttons[0].Key + "]" : "";
                Console.WriteLine("[Dialog] " + _title + ": " + _message + pressed);
                MainThread.Post(() =>
                {
                    // A dialog hidden before the player "taps" gets no button press.
                    if (!_open)
                    {
                        return;
                    }
                    _open = false;
                    if (_buttons.Count > 0 && _buttons[0].Value != null)
                    {
                        _buttons[0].Value();
                    }
                });
            }

            public void Hide()
            {
                _open = false;
            }
        }
    }
}
