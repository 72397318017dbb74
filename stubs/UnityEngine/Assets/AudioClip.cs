// Stand-in for UnityEngine.AudioClip: a named holder; nothing here plays sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }
}
