/*
 * Shows the stored ink total as zero-padded text and keeps the labels of active InkManagers in
 * step. On start and on each enable, a coroutine shows 000, waits for DataManager.Instance, shows
 * the real total, then waits for a PurchaseManager and binds the attached button to open its item
 * store. Adding or consuming ink changes DataManager's total first, then refreshes every
 * InkManager found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.Manager;

public class InkManager : MonoBehaviour
{
    [SerializeField]
    Text _textInkNum;

    void Start()
    {
        _textInkNum = transform.Find("textInkNum").GetComponent<Text>();
        StartCoroutine(InitFunc());
    }

    void OnEnable()
    {
        StartCoroutine(InitFunc());
    }

    IEnumerator InitFunc()
    {
        _textInkNum = transform.Find("textInkNum").GetComponent<Text>();
        // D3 pads to at least three digits: 7 becomes 007, while 1234 stays 1234.
        _textInkNum.text = string.Format("{0:D3}", 0);

        while (!DataManager.Instance)
        {
            yield return null;
        }

        int inkNum = DataManager.Instance.GetTotalInkNumFunc();
        _textInkNum.text = string.Format("{0:D3}", inkNum);

        PurchaseManager _purchaseManager = FindObjectOfType<PurchaseManager>();
        // Polls once per frame until a PurchaseManager exists, with no time limit.
        while (!_purchaseManager)
        {
            _purchaseManager = FindObjectOfType<PurchaseManager>();
            yield return null;
        }

        Button _inkButton = this.GetComponent<Button>();
        if (_inkButton)
        {
            // Clearing first stops repeated enables from stacking listeners, so one click opens
            // the store once.
            _inkButton.onClick.RemoveAllListeners();
            _inkButton.onClick.AddListener(() =>
            {
                //購入処理
                _purchaseManager.OpenItemstore();
            }
  );
        }
    }


    public int GetInkNumFunc()
    {
        return DataManager.Instance.GetTotalInkNumFunc();
    }

    public void ConsumeInkFunc(int consumeInkNum)
    {
        DataManager.Instance.ConsumeInkNumFunc(consumeInkNum);

        // Refreshing all found instances lets other ink labels show the new total too.
        InkManager[] _ims = FindObjectsOfType<InkManager>();
        foreach (var item in _ims)
        {
            item.UpdateInkNumFunc();
        }
    }

    public void UpdateInkNumFunc()
    {
        int inkNum = DataManager.Instance.GetTotalInkNumFunc();
        _textInkNum.text = string.Format("{0:D3}", inkNum);
    }

    public void AddInkFunc(int addNum)
    {
        DataManager.Instance.AddTotalInkNumFunc(addNum);
        InkManager[] _ims = FindObjectsOfType<InkManager>();
        foreach (var item in _ims)
        {
            item.UpdateInkNumFunc();
        }
    }
}
