using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ブロックのナンバー表示スイッチのボタン
/// </summary>
public class DebugBtnShowBlockPartsNum : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Needs an object named "NurieManager" that has a BlockPartsManager on it.
        BlockPartsManager blockPartsManager = GameObject.Find("NurieManager").GetComponent<BlockPartsManager>();

        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            blockPartsManager.DebugShowBlockPartsNum();
        });
    }
}
