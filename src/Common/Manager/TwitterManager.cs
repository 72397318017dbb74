using System.Collections;
using SA.CrossPlatform.Social;
using UnityEngine;

namespace Common.Manager
{
    /// <summary>
    /// Shares a finished picture to Twitter and grants the one-time ink reward per picture for a
    /// tweet and for an Instagram share. Only one instance survives scene loads.
    /// </summary>
    public class TwitterManager : MonoBehaviour
    {
        public static TwitterManager Instance;

        /// <summary>ツイートした時にもらえるインクの数</summary>
        public int RewardTweetNum = 1;
        /// <summary>Instagramでシェアした時にもらえるインクの数</summary>
        public int RewardInstagramNum = 1;

        private void Awake()
        {
            if (FindObjectsOfType(typeof(TwitterManager)).Length > 1)
            {
                DestroyImmediate(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Shares the text and image to Twitter; once the share succeeds, the tweet reward is
        /// granted if this picture has not earned it yet.
        /// </summary>
        public IEnumerator TweetFunc(string text, Texture2D tex)
        {
            bool isDone = false;
            bool isSucceeded = false;

            UM_ShareDialogBuilder builder = new UM_ShareDialogBuilder();
            builder.SetText(text);
            builder.AddImage(tex);
            UM_SocialService.SharingClient.ShareToTwitter(builder, result =>
            {
                isSucceeded = result.IsSucceeded;
                if (result.IsFailed)
                {
                    Debug.Log("Failed to tweet: " + result.Error.FullMessage);
                }
                isDone = true;
            });

            while (!isDone)
            {
                yield return null;
            }

            if (!isSucceeded)
            {
                yield break;
            }

            int nurieNum = StatusManager.SelectNurieAssetNum1St;
            if (DataManager.Instance.GetIsTweetCompleteQuestionFunc(nurieNum))
            {
                yield break;
            }
            DataManager.Instance.SetIsTweetCompleteQuestionFunc(nurieNum, true);
            RewardFunc(RewardTweetNum);
        }

        /// <summary>
        /// Called after an Instagram share succeeds: grants the Instagram reward once per picture.
        /// </summary>
        public void InstagramCompleteFunc()
        {
            int nurieNum = StatusManager.SelectNurieAssetNum1St;
            if (DataManager.Instance.GetIsInstagramCompleteQuestionFunc(nurieNum))
            {
                return;
            }
            DataManager.Instance.SetIsInstagramCompleteQuestionFunc(nurieNum, true);
            RewardFunc(RewardInstagramNum);
        }

        /// <summary>
        /// Adds the ink (straight to DataManager when no ink counter is on screen) and shows the
        /// reward dialog as AdMovieManager does, then lets the clear screen hide its reward badge.
        /// </summary>
        private void RewardFunc(int addNum)
        {
            InkManager inkManager = FindObjectOfType<InkManager>();
            if (inkManager)
            {
                inkManager.AddInkFunc(addNum);
            }
            else
            {
                DataManager.Instance.AddTotalInkNumFunc(addNum);
            }

            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogResultReward"));
            go.name = "CanvasDialogResultReward";
            go.transform.localPosition = Vector3.zero;
            go.SetActive(true);
            go.GetComponent<Common.Dialog.CanvasDialogGetRewardItem>().InitFunc("ink", addNum);

            FindObjectOfType<GameClearManager>().CompleteTweetRewardFunc();
        }
    }
}
