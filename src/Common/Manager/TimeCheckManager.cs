using System;
using System.Collections;
using System.Collections.Generic;
using Common.Manager;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Common.Manager
{
    /// <summary>
    /// Reads the current time from a server for time-gated rules: the daily limit on reward videos,
    /// day-count checks, repeating timers and the treasure-box slots at 06:00 and 18:00.
    /// GetNowTimeFunc is the basic request. Most other coroutines yield on it and take
    /// DateTime.MinValue as failure, while the treasure-box check runs its own copy of the request.
    /// Results come through callbacks, so callers run these as coroutines and act inside the
    /// callback.
    /// </summary>
    public class TimeCheckManager : MonoBehaviour
    {
        public static TimeCheckManager Instance;
        private string _serverTimeUrl;
        private float _deltaTime = 0f;


        private void Awake()
        {
            if (FindObjectsOfType(typeof(TimeCheckManager)).Length > 1)
            {
                DestroyImmediate(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }


        /// <summary>
        /// 現在時間を取得する
        /// DateTimeとして返す
        /// 取得に失敗した場合は、DateTime.MinValue（0001/1/1 00:00:00）を返す
        /// チェック時間（秒）非同期
        /// </summary>
        /// <param name="action">取得でき次第行う処理</param>
        /// <returns></returns>
        public IEnumerator GetNowTimeFunc(Action<DateTime> action)
        {
            // Chooses the release or dev endpoint; dev is used when the debug flag is on or an
            // object named DEBUG_ROOTGO exists. It then polls the request each frame. After a
            // timeout of over ten seconds, or on a request error, it ends without calling action,
            // so callers must preset their value to DateTime.MinValue. The response must be whole
            // seconds since the Unix epoch; non-numeric text makes Convert.ToInt32 throw.
            Debug.Log("GetNowTimeFunc");

            var nowTime = DateTime.MinValue;
            _deltaTime = 0f;
            _serverTimeUrl = "https://api.example/appli/api/release/time.php";

            var tmDebug = GameObject.Find("DEBUG_ROOTGO");
            if (StatusManager.IsDebug || tmDebug)
            {
                _serverTimeUrl = "https://api.example/appli/api/dev/time.php";
            }

            var www = new WWW(_serverTimeUrl);
            while (www.isDone == false)
            {
                _deltaTime += Time.deltaTime;
                //一定時間接続できなかったら、タイムアウトとして終了
                if (_deltaTime > 10f)
                {
                    yield break;
                }

                yield return null;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                yield break;
            }

            //サーバーのUNIXTIMEを日本時間のDateTimeに変換
            int zone = 9; // +0900 時間補正
            // Starting the epoch at 09:00 shifts the result to UTC+9 wall-clock time, though its
            // Kind says Utc; a response of 3600 gives 10:00 on the epoch day.
            var dateTimeBase = new DateTime(1970, 1, 1, zone, 0, 0, 0, DateTimeKind.Utc);
            nowTime = dateTimeBase.AddSeconds(Convert.ToInt32(www.text));
            Debug.Log("GetNowTimeFunc nowTime : " + nowTime);
            action(nowTime);
        }

        /// <summary>
        /// 動画リワードが一日に所得できる権利を満たしているか
        /// </summary>
        public IEnumerator CanShowRewordAdMovieOfDayFunc(AdMovieManager.AdMovieType adMovieType, Action<bool> action)
        {
            // Both managers are found by exact object name. The limit is one view a day: a stored
            // count of 0 gives true at once, and otherwise calendar days are compared. A last view
            // at 23:00 with now at 00:30 the next day is a one-day difference, so the count is
            // reset and the result is true. A view earlier the same day gives 0 days and false.
            var dataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
            var adMovieManager = GameObject.Find("AdMovieManager").GetComponent<AdMovieManager>();
            DateTime nowTime = DateTime.MinValue;
            yield return GetNowTimeFunc(r =>
            {
                nowTime = r;
            });
            
            
            Debug.Log("CanShowRewordAdMovieOfDayFunc nowTime : " + nowTime);

            if (nowTime == DateTime.MinValue)
            {
                action(false);
                yield break;
            }


            string key = adMovieManager.ConvertAdMovieTypeToStrFunc(adMovieType);
            int maxAdMovieCntOfDay = 1;
            
            int cntShowAdMovieType = adMovieManager.GetCntShowedRewordAdMovieFunc(adMovieType);

            Debug.Log("CanShowRewordAdMovieOfDayFunc cntShowAdMovieType : " + cntShowAdMovieType);
            if (cntShowAdMovieType < maxAdMovieCntOfDay)
            {
                action(true);
                yield break;
            }
            
            DateTime lastShowRewordAdMovieDateTime = dataManager.GetLastShowRewordAdMovieDateFunc(key);
            Debug.LogWarning("1 CanAdMovieElapseTimeFunc : " + lastShowRewordAdMovieDateTime);

            var lastShowDate = new DateTime(lastShowRewordAdMovieDateTime.Year, lastShowRewordAdMovieDateTime.Month, lastShowRewordAdMovieDateTime.Day, 0, 0, 0);
            var nowTimeDate = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 0, 0, 0);
            TimeSpan timeSpan = nowTimeDate - lastShowDate;
            
                    Debug.LogWarning("1 lastShowRewordAdMovie : " + lastShowRewordAdMovieDateTime);
                    Debug.LogWarning("1 today : " + nowTimeDate);
                    Debug.LogWarning("1 timeSpan : " + timeSpan);
                    Debug.LogWarning("1 timeSpanTotalDays : " + timeSpan.TotalDays);
            if (timeSpan.TotalDays < 1)
            {
                action(false);
                yield break;
            }

            // 1日以上経っていた場合

            adMovieManager.SetCntShowedRewordAdMovieFunc(adMovieType, 0);

            action(true);
        }

        /// <summary>
        /// Reports true when at least targetDayNum whole days have passed since targetDateTime.
        /// TimeSpan.Days truncates, so 1 day 23 hours counts as 1. A failed fetch reports false
        /// with DateTime.MinValue.
        /// </summary>
        public IEnumerator CheckDateDayOverFunc(DateTime targetDateTime, int targetDayNum, Action<bool, DateTime> action)
        {
            _deltaTime = 0f;
            _serverTimeUrl = "https://api.example/appli/api/release/time.php";
            var tmDebug = GameObject.Find("DEBUG_ROOTGO");
            if (StatusManager.IsDebug || tmDebug)
            {
                _serverTimeUrl = "https://api.example/appli/api/dev/time.php";
            }

            DateTime nowTime = DateTime.MinValue;
            yield return GetNowTimeFunc(r =>
            {
                nowTime = r;
            });

            if (nowTime == DateTime.MinValue)
            {
                action(false, nowTime);
                yield break;
            }


            if (nowTime.Subtract(targetDateTime).Days < targetDayNum)
            {
                action(false, nowTime);
                yield break;
            }

            // 1日以上経っていた場合
            action(true, nowTime);
        }


        /// <summary>
        /// Counts the full targetSec periods since targetDateTime, taking checktDateTime as now
        /// unless it is DateTime.MinValue, in which case the server time is fetched. A failed fetch
        /// gives 0, MinValue and 0.
        /// </summary>
        public IEnumerator CheckElapseTimeCntUpFunc(DateTime checktDateTime, DateTime targetDateTime,
            int targetSec,
            Action<int, DateTime, int> action)
        {
            var nowTime = DateTime.MinValue;

            if (checktDateTime == DateTime.MinValue)
            {
                _deltaTime = 0f;
                _serverTimeUrl = "https://api.example/appli/api/release/time.php";

                var tmDebug = GameObject.Find("DEBUG_Root");
                if (StatusManager.IsDebug || tmDebug)
                {
                    _serverTimeUrl = "https://api.example/appli/api/dev/time.php";
                }

                yield return GetNowTimeFunc(r =>
                {
                    nowTime = r;
                });

                if (nowTime == DateTime.MinValue)
                {
                    action(0, DateTime.MinValue, 0);

                    yield break;
                }
            }
            else
            {
                nowTime = checktDateTime;
            }

            var timeSec = (int) (nowTime - targetDateTime).TotalSeconds;
            if (timeSec < targetSec)
            {
                action(0, nowTime, timeSec);
                yield break;
            }

            // E.g. 250 seconds elapsed with targetSec 60 gives 4; less than one period takes the
            // early return above, which reports 0 with the real elapsed seconds.
            var cntNum = (int) Mathf.Floor((int) ((nowTime - targetDateTime).TotalSeconds / targetSec));
            if (cntNum < 0)
            {
                cntNum = 0;
            }

            action(cntNum, nowTime, timeSec);
        }


        /// <summary>
        /// Finds the next 06:00 or 18:00 after the last check and reports how many twelve-hour
        /// slots have passed. A given time other than MinValue is used as now; otherwise the server
        /// is asked directly, and a timeout or error reports 0 with both times MinValue. The
        /// seconds passed to the callback are the time left until the boundary, negative once it
        /// has passed.
        /// </summary>
        public IEnumerator GetTreasureRemainTimeFunc(DateTime checktNowDateTime, DateTime lastTreasureBoxCheckTime,
            Action<int, DateTime, DateTime, int> action)
        {
            DateTime nowTime;
            if (checktNowDateTime == DateTime.MinValue)
            {
                _serverTimeUrl = "https://api.example/appli/api/release/time.php";

                var tmDebug = GameObject.Find("DEBUG_Root");
                if (StatusManager.IsDebug || tmDebug)
                {
                    _serverTimeUrl = "https://api.example/appli/api/dev/time.php";
                }

                _deltaTime = 0f;
                var www = new WWW(_serverTimeUrl);
                while (www.isDone == false)
                {
                    _deltaTime += Time.deltaTime;
                    //一定時間接続できなかったら、タイムアウトとして終了
                    if (_deltaTime > 10f)
                    {
                        action(0, DateTime.MinValue, DateTime.MinValue, 0);

                        yield break;
                    }

                    yield return null;
                }

                if (!string.IsNullOrEmpty(www.error))
                {
                    action(0, DateTime.MinValue, DateTime.MinValue, 0);

                    yield break;
                }

                //サーバーのUNIXTIMEを日本時間のDateTimeに変換
                int zone = 9; // +0900 時間補正
                var dateTimeBase = new DateTime(1970, 1, 1, zone, 0, 0, 0, DateTimeKind.Utc);
                nowTime = dateTimeBase.AddSeconds(Convert.ToDouble(www.text));
            }
            else
            {
                nowTime = checktNowDateTime;
            }


            // A missing last check counts as a check made now, and since the next boundary then
            // always lies ahead, this call reports 0.
            if (lastTreasureBoxCheckTime == DateTime.MinValue)
            {
                Debug.Log("lastTreasureBoxCheckTime DateTime.MinValue");
                lastTreasureBoxCheckTime = nowTime;
                
            }

            
            
            var day = 0;
            

            // Before 06:00 the boundary is 06:00 the same day, from 06:00 to 17:59 it is 18:00 the
            // same day, and from 18:00 on it is 06:00 the next day.
            var hour = 6;
            if (lastTreasureBoxCheckTime.Hour >= 18)
            {
                hour = 6;
                day = 1;
            }
            else if (lastTreasureBoxCheckTime.Hour >= 6)
            {
                hour = 18;
            }


            
            var nextDateTime = new DateTime(lastTreasureBoxCheckTime.Year, lastTreasureBoxCheckTime.Month, lastTreasureBoxCheckTime.Day, hour, 0, 0);
            nextDateTime = nextDateTime.AddDays(day);
            var cntNum = 0;
            var timeSec = (int) (nextDateTime - nowTime).TotalSeconds;
            if (timeSec < 0)
            {
                // 43200 is twelve hours in seconds, and the floor of a negative value rounds away
                // from zero, so the first passed boundary already counts. Passed by 1 hour gives
                // -0.08, floor -1, count 1; passed by 13 hours gives -1.08, floor -2, count 2.
                var minus = (timeSec / 43200f);
                cntNum = (int) Mathf.Floor(minus);

                cntNum = Mathf.Abs(cntNum);
            }


            action(cntNum, nowTime, nextDateTime, timeSec);
        }
    }
}
