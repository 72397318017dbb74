// Stand-in for UnityEngine.Renderer, LineRenderer, Gradient and their setting enums: plain holders
// of the values the ES2 LineRenderer type saves and loads; nothing is drawn.
using System;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        On = 1
    }

    public enum LightProbeUsage
    {
        BlendProbes = 1
    }

    public enum ReflectionProbeUsage
    {
        BlendProbes = 1
    }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public enum MotionVectorGenerationMode
    {
        Object = 1
    }

    public enum LineTextureMode
    {
        Stretch
    }

    public enum LineAlignment
    {
        View
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    // Colour and alpha keys along 0..1; a new gradient is opaque white throughout.
    public class Gradient
    {
        /// <summary>
        /// This Gradient only holds keys; Unity's Evaluate, SetKeys and mode are absent.
        /// </summary>
        public Gradient()
        {
        }

        internal Gradient(Gradient source)
        {
            _colorKeys = source._colorKeys;
            _alphaKeys = source._alphaKeys;
        }

        private GradientColorKey[] _colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])_colorKeys.Clone(); }
            set { _colorKeys = (GradientColorKey[])value.Clone(); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])_alphaKeys.Clone(); }
            set { _alphaKeys = (GradientAlphaKey[])value.Clone(); }
        }
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] _materials = new Material[0];
        private GameObject _lightProbeProxyVolumeOverride;
        private Transform _probeAnchor;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        // One list of materials; the "shared" and per-renderer views are the same here.
        public Material material
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { SetFirstMaterial(value); }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { SetFirstMaterial(value); }
        }

        public Material[] materials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material[] sharedMaterials
        {
            get { return materials; }
            set { materials = value; }
        }

        public int lightmapIndex { get; set; } = -1;
        public int realtimeLightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public Vector4 realtimeLightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; } = MotionVectorGenerationMode.Object;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

        public GameObject lightProbeProxyVolumeOverride
        {
            get { return _lightProbeProxyVolumeOverride; }
            set { _lightProbeProxyVolumeOverride = value; }
        }

        public Transform probeAnchor
        {
            get { return _probeAnchor; }
            set { _probeAnchor = value; }
        }

        /// <summary>
        /// The name and ID are kept apart here, so setting one leaves the other unchanged; in Unity
        /// both name the same sorting layer.
        /// </summary>
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }

        private void SetFirstMaterial(Material value)
        {
            if (_materials.Length == 0)
            {
                _materials = new Material[1];
            }
            _materials[0] = value;
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
        private Gradient _colorGradient = new Gradient();

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        /// <summary>
        /// These are kept apart from colorGradient here; in Unity startColor and endColor read and
        /// write the gradient's first and last keys.
        /// </summary>
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        // Handed out and taken in as copies, as in Unity: changing one afterwards leaves the line alone.
        public Gradient colorGradient
        {
            get { return new Gradient(_colorGradient); }
            set { _colorGradient = value == null ? new Gradient() : new Gradient(value); }
        }

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
        public LineTextureMode textureMode { get; set; } = LineTextureMode.Stretch;
        public LineAlignment alignment { get; set; } = LineAlignment.View;

        // Growing keeps the existing points and adds points at the origin; shrinking drops the last.
        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, Math.Max(0, value)); }
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }

        // Sets the first points from the array; the count stays positionCount.
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }

        // Fills as many points as both the array and the line hold; returns how many.
        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, n);
            return n;
        }
    }
}
