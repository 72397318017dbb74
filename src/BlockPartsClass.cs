using UnityEngine;

/// <summary>
/// Holds one paintable region; ColorNum -1 means unpainted.
/// </summary>
public class BlockPartsClass : MonoBehaviour
{
  public int ColorNum;
  public Color Color ;
  public int BlockPartsNum;
  public UnityEngine.UI.Image Image;
  public RectTransform Rt;
  public Rect MyRect;

  // Start is called before the first frame update
  void Start()
  {
    Rt = GetComponent<RectTransform>();
    // Local rect centred on the pivot, matching the local point used for hit tests.
    MyRect = new Rect(-Rt.sizeDelta.x / 2f, -Rt.sizeDelta.y / 2f, Rt.sizeDelta.x, Rt.sizeDelta.y);
  }
}
