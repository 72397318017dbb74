/*
 * Shows and changes the player's ticket count, which is held in DataManager. Each instance writes
 * the count as at least three digits into its child text object. The add and consume methods write
 * the new total back to DataManager, then refresh every TicketManager in the scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TicketManager : MonoBehaviour
{
  [SerializeField] private Text _textTicketNum = null;

  private void Start()
  {
    _textTicketNum = transform.Find("textTicketNum").GetComponent<Text>();

    StartCoroutine(InitFunc());
  }

  private void OnEnable()
  {
    StartCoroutine(InitFunc());
  }

  private System.Collections.IEnumerator InitFunc()
  {
    // Looked up again here because OnEnable can run this before Start has assigned the field.
    _textTicketNum = transform.Find("textTicketNum").GetComponent<Text>();

    // Shows 000 until DataManager exists, and the count then replaces it. D3 pads to three digits,
    // so 7 becomes "007" and 1234 stays "1234".
    _textTicketNum.text = string.Format("{0:D3}",0);

    while (!DataManager.Instance)
    {
      yield return null;
    }
    int nOwnTicket = DataManager.Instance.GetTotalTicketNumFunc();
    _textTicketNum.text = string.Format("{0:D3}",nOwnTicket);

  }

  /// <summary>
  /// チケットの枚数　取得
  /// </summary>
  /// <returns></returns>
  public int GetTicketNumFunc()
  {
    return DataManager.Instance.GetTotalTicketNumFunc();
  }

  /// <summary>
  /// チケット　消費　処理
  /// </summary>
  /// <param name="consumeTicketNum"></param>
  public void ConsumeTicketFunc(int consumeTicketNum)
  {
    int nOwnTicket = DataManager.Instance.GetTotalTicketNumFunc();

    // Subtracts from the stored total with no lower bound applied here.
    nOwnTicket-=consumeTicketNum;

    DataManager.Instance.SetTotalTicketNumFunc(nOwnTicket);

    // Every ticket display in the loaded scenes is refreshed, not just this one.
    TicketManager[] allTicketScript = FindObjectsOfType<TicketManager>();

    foreach(TicketManager script in allTicketScript)
    {
      script.UpdateTicketNumFunc();
    }
  }

  /// <summary>
  /// チケット　画面上に表示している枚数表示を更新
  /// ストアからチケットを購入するダイアログ内では、リアルタイムでチケット枚数を変化されている
  /// </summary>
  public void UpdateTicketNumFunc()
  {
    // 所持しているチケットの枚数表示を更新
    int nOwnTicket = DataManager.Instance.GetTotalTicketNumFunc();
    _textTicketNum.text = string.Format("{0:D3}",nOwnTicket);

  }

  /// <summary>
  /// チケットを追加
  /// </summary>
  public void AddTicketFunc(int addNum)
  {
    int nOwnTicket = DataManager.Instance.GetTotalTicketNumFunc();

    nOwnTicket+=addNum;

    DataManager.Instance.SetTotalTicketNumFunc(nOwnTicket);

    TicketManager[] allTicketScript = FindObjectsOfType<TicketManager>();

    foreach(TicketManager script in allTicketScript)
    {
      script.UpdateTicketNumFunc();
    }
  }
}
