// Stand-in for UnityEngine.Rect: an axis-aligned rectangle (x, y is the minimum corner).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public Rect(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public float x { get { return _x; } }
        public float y { get { return _y; } }
        public float width { get { return _width; } }
        public float height { get { return _height; } }

        public Vector2 position
        {
            get { return new Vector2(_x, _y); }
        }

        public Vector2 size
        {
            get { return new Vector2(_width, _height); }
        }

        /// <summary>
        /// With a negative width this gives the smaller edge, while Unity's xMin is x itself. For
        /// example, Rect(10,0,-4,0) gives 6 here and 10 in Unity.
        /// </summary>
        public float xMin { get { return Math.Min(_x, _x + _width); } }
        public float xMax { get { return Math.Max(_x, _x + _width); } }
        public float yMin { get { return Math.Min(_y, _y + _height); } }
        public float yMax { get { return Math.Max(_y, _y + _height); } }

        // The minimum edges are inside, the maximum edges are not.
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Equals(Rect other)
        {
            return _x.Equals(other._x) && _y.Equals(other._y) && _width.Equals(other._width) && _height.Equals(other._height);
        }

        public override bool Equals(object other)
        {
            return other is Rect && Equals((Rect)other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(_x, _y, _width, _height);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height);
        }
    }
}
