/*
 * Sets the stored ink total from a text field when the decide button is pressed, then refreshes
 * every InkManager in the scene so each one shows the new value. An empty field does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグ用 インク番号を編集する
/// </summary>
public class DebugEditInkNum : MonoBehaviour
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
                SoundManager.Instance.PlayClickSeFunc();

                // Text that is not a whole number makes Convert.ToInt32 throw.
                int inkNum = Convert.ToInt32(txt);
                DataManager.Instance.SetTotalInkNumFunc(inkNum);

                InkManager[] inkManagers = FindObjectsOfType<InkManager>();
                foreach(InkManager manager in inkManagers)
                {
                    manager.UpdateInkNumFunc();
                }
            }
        });
    }
}
