// Stand-in for Master Audio (DarkTonic.MasterAudio): no audio; each sound or bus stop is printed as
// one "[Sound] ..." line. A MasterAudio component in the scene (the MasterAudio_Nurie prefab) makes it ready.
using System;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        static MasterAudio s_instance;

        void Awake()
        {
            s_instance = this;
        }

        void OnDestroy()
        {
            if (ReferenceEquals(s_instance, this))
            {
                s_instance = null;
            }
        }

        /// <summary>
        /// Plays the sound group named sType. Returns null while no MasterAudio object is alive
        /// (Master Audio is not ready yet), as the real one does.
        /// </summary>
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSoundGroupPlay = false)
        {
            if (s_instance == null)
            {
                return null;
            }
            Console.WriteLine("[Sound] play " + sType);
            return new PlaySoundResult();
        }

        public static void StopBus(string busName)
        {
            if (s_instance == null)
            {
                return;
            }
            Console.WriteLine("[Sound] stop bus " + busName);
        }
    }

    public class PlaySoundResult
    {
    }
}
