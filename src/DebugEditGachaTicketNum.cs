using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグ時のガチャチケットエディタ
/// </summary>
public class DebugEditGachaTicketNum : MonoBehaviour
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

            // An empty field is ignored; text that isn't a number throws from Convert.ToInt32.
            if (string.IsNullOrEmpty(txt) == true)
            {
            }
            else
            {
                SoundManager.Instance.PlayClickSeFunc();
                int gachaTicketNum = Convert.ToInt32(txt);
                // The gacha ticket is the ticket TicketManager shows: this sets its total, then
                // refreshes every TicketManager.
                DataManager.Instance.SetTotalTicketNumFunc(gachaTicketNum);

                TicketManager[] ticketManagers = FindObjectsOfType<TicketManager>();
                foreach (TicketManager manager in ticketManagers)
                {
                    manager.UpdateTicketNumFunc();
                }
            }
        });
    }
}
