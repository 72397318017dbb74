/*
 * Debug button that plays a click and sets the saved last-play date to two days before the current
 * local time.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugSetLastPlayDay1DayAgo : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            DataManager.Instance.SetLastPlayAppDateFunc(System.DateTime.Now.AddDays(-2));
        });
    }
}
