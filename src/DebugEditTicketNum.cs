/*
 * Sets the stored ticket total from a text field when the decide button is pressed, then refreshes
 * every TicketManager in the scene. An empty field is ignored, and unlike the ink editor, no click
 * sound plays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugEditTicketNum : MonoBehaviour
{
    /// <summary>
    ///[デバッグ用] 決定ボタン
    /// </summary>
    [SerializeField]
    Button _btnDecide;

    [SerializeField]
    InputField _inputField;
    // Start is called before the first frame update
    void Start()
    {
        _btnDecide.onClick.AddListener(() =>
        {
            string txt = _inputField.text;

            if (string.IsNullOrEmpty(txt) == true)
            {

            }
            else
            {
                // Text that is not a whole number makes Convert.ToInt32 throw.
                int ticketNum = Convert.ToInt32(txt);
                DataManager.Instance.SetTotalTicketNumFunc(ticketNum);

                TicketManager[] ticketManagers = FindObjectsOfType<TicketManager>();
                foreach (TicketManager manager in ticketManagers)
                {
                    manager.UpdateTicketNumFunc();
                }
            }
        });
    }
}
