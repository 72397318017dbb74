// Stand-in for UnityEngine.Canvas, UnityEngine.CanvasRenderer and UnityEngine.UI.CanvasScaler:
// holders of the camera and scaling settings the code sets; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100f;
    }

    // Draws nothing here; it only carries the Object members (hideFlags) the ES2 type saves.
    public class CanvasRenderer : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize
        }

        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;

        // 0 scales by width, 1 by height.
        public float matchWidthOrHeight { get; set; }
    }
}
