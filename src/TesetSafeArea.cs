/*
 * Fits this object's RectTransform to the device safe area once on Start. It converts
 * Screen.safeArea from pixels into 0 to 1 anchor fractions.
 */
using UnityEngine;
using UnityEngine.UI;

public class TesetSafeArea : MonoBehaviour
{
    [SerializeField]
    private RectTransform _panel;

    void Start()
    {
        // Replaces any serialized value with this object's own RectTransform.
        _panel = gameObject.GetComponent<RectTransform>();
        ApplySafeArea();
    }

    void Update()
    {

    }

    void ApplySafeArea()
    {
        var safeArea = Screen.safeArea;
        // safeArea は描画解像度のピクセルなので、同じ解像度の Screen の大きさで割る
        Vector2Int screenSize = new Vector2Int(Screen.width, Screen.height);

        // 正規化
        var anchorMin = safeArea.position;
        var anchorMax = safeArea.position + safeArea.size;
        // Example: a 1080x2340 screen with safe area (0, 102, 1080, 2136) gives anchorMin (0,
        // 0.0436) and anchorMax (1, 0.9564).
        anchorMin.x /= (float)screenSize.x;
        anchorMin.y /= (float)screenSize.y;
        anchorMax.x /= (float)screenSize.x;
        anchorMax.y /= (float)screenSize.y;

        // アンカー設定
        _panel.anchorMin = anchorMin;
        _panel.anchorMax = anchorMax;

        Debug.Log("screenSize : " + screenSize);
        Debug.Log("_panel.anchorMin : " + _panel.anchorMin);
        Debug.Log("_panel.anchorMax : " + _panel.anchorMax);
    }



}
