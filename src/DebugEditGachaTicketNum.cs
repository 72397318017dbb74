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
                // This stores the value as the ink total, then refreshes every InkManager.
                DataManager.Instance.SetTotalInkNumFunc(gachaTicketNum);

                InkManager[] inkManagers = FindObjectsOfType<InkManager>();
                foreach (InkManager manager in inkManagers)
                {
                    manager.UpdateInkNumFunc();
                }
            }
        });
    }
}
