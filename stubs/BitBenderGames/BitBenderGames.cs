// Stand-in for Bit Bender Games' Mobile Touch Camera (BitBenderGames): plain components the game
// only switches on and off; the camera does not pan or zoom here.
using UnityEngine;

namespace BitBenderGames
{
    public class TouchInputController : MonoBehaviour
    {
    }

    public class MobileTouchCamera : MonoBehaviour
    {
    }
}
