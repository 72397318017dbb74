// Stand-in for cakeslice's Outline effect (cakeslice.Outline): a plain holder, no outline is drawn.
using UnityEngine;

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
    }
}
