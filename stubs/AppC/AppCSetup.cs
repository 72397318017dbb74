// Stand-in for the AppC SDK's set-up component: put it on the GameObject the game switches on to
// start AppC (PurchaseManager._appCgo). It answers the game by SendMessage on its own GameObject
// and every parent, on the next frame.
using UnityEngine;
using UnityEngine.StandIn;

public class AppCSetup : MonoBehaviour
{
    private static AppCSetup _current;

    private void OnEnable()
    {
        _current = this;
        AppC.GetInquiryKey();
        bool reset = AppC.ResetIfKeyTaken();
        SendToGame("FinishedSetupAppC", true);
        if (reset)
        {
            SendToGame("RecoverReset");
        }
    }

    // Queued for the next frame; sent to the most recently set-up AppCSetup still alive.
    internal static void SendToGame(string method, object arg = null)
    {
        MainThread.Post(() =>
        {
            if (_current == null)
            {
                return;
            }
            for (Transform t = _current.transform; t != null; t = t.parent)
            {
                if (arg == null)
                {
                    t.gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    t.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
                }
            }
        });
    }
}
