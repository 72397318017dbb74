// Stand-in for UnityEngine.Canvas, UnityEngine.CanvasRenderer and UnityEngine.UI.CanvasScaler:
// holders of the camera and scaling settings the code sets; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        private Camera _worldCamera;
        private float _planeDistance = 100f;

        public Camera worldCamera
        {
            get { return _worldCamera; }
            set { _worldCamera = value; }
        }

        public float planeDistance
        {
            get { return _planeDistance; }
            set { _planeDistance = value; }
        }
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
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        private ScaleMode _uiScaleMode = ScaleMode.ConstantPixelSize;
        private float _matchWidthOrHeight;

        public ScaleMode uiScaleMode
        {
            get { return _uiScaleMode; }
            set { _uiScaleMode = value; }
        }

        // 0 scales by width, 1 by height.
        public float matchWidthOrHeight
        {
            get { return _matchWidthOrHeight; }
            set { _matchWidthOrHeight = value; }
        }
    }
}
