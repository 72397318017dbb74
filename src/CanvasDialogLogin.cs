/*
 * Holds Inspector references to ID and password fields and to decide and close buttons; Start
 * wires none of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDialogLogin : DornelorDialog
{
    [SerializeField] private InputField _inputFieldLoginId;
    [SerializeField] private InputField _inputFieldLoginPw;
    [SerializeField] private Button _btnDecide;
    [SerializeField] private Button _btnClose;
    // Use this for initialization
    void Start () {
        
    }
}
