// Stand-in for UnityEngine.Texture2D: a texture whose pixels live in memory as Color32 (row 0 at
// the bottom); new pixels are opaque white, the engine's blank placeholder. PNG in and out is real
// (StbImageWriteSharp encodes, StbImageSharp decodes).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private int _width;
        private int _height;
        private Color32[] _pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }
        public override int width { get { return _width; } }
        public override int height { get { return _height; } }

        private static readonly Color32 Blank = new Color32(255, 255, 255, 255);

        private void Allocate(int width, int height)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture2D size must not be negative: " + width + "x" + height);
            }
            _width = width;
            _height = height;
            _pixels = new Color32[width * height];
            Array.Fill(_pixels, Blank);
        }

        // A format without an alpha channel keeps every pixel opaque.
        private Color32 Store(Color32 c)
        {
            if (format == TextureFormat.RGB24)
            {
                c.a = 255;
            }
            return c;
        }

        private static int Wrap(int v, int size)
        {
            int m = v % size;
            return m < 0 ? m + size : m;
        }

        // Coordinates outside the texture wrap around (wrapMode is always Repeat here).
        public Color GetPixel(int x, int y)
        {
            if (_width == 0 || _height == 0)
            {
                return Color.clear;
            }
            x = Wrap(x, _width);
            y = Wrap(y, _height);
            return _pixels[y * _width + x];
        }

        public Color[] GetPixels()
        {
            Color[] colors = new Color[_pixels.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = _pixels[i];
            }
            return colors;
        }

        // Writes outside the texture are ignored.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= _width || y >= _height)
            {
                return;
            }
            _pixels[y * _width + x] = Store(color);
        }

        public void SetPixels(Color[] colors)
        {
            CheckLength(colors == null ? -1 : colors.Length);
            for (int i = 0; i < _pixels.Length; i++)
            {
                _pixels[i] = Store(colors[i]);
            }
        }

        private void CheckLength(int length)
        {
            if (length < _pixels.Length)
            {
                throw new ArgumentException("Texture2D.SetPixels: array size must be at least width*height (" + _pixels.Length + "), got " + length);
            }
        }

        // Pixels are used straight from memory, so there is nothing to upload.
        public void Apply()
        {
        }

        // Changes the size; the new pixels are blank (opaque white).
        public bool Reinitialize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            return Reinitialize(width, height);
        }

        private int BytesPerPixel
        {
            get { return format == TextureFormat.RGB24 ? 3 : 4; }
        }

        // The pixels as bytes, bottom row first: R,G,B,A for RGBA32, A,R,G,B for ARGB32, R,G,B for RGB24.
        public byte[] GetRawTextureData()
        {
            int bpp = BytesPerPixel;
            byte[] data = new byte[_pixels.Length * bpp];
            for (int i = 0; i < _pixels.Length; i++)
            {
                Color32 c = _pixels[i];
                int o = i * bpp;
                if (format == TextureFormat.ARGB32)
                {
                    data[o] = c.a;
                    data[o + 1] = c.r;
                    data[o + 2] = c.g;
                    data[o + 3] = c.b;
                }
                else
                {
                    data[o] = c.r;
                    data[o + 1] = c.g;
                    data[o + 2] = c.b;
                    if (bpp == 4)
                    {
                        data[o + 3] = c.a;
                    }
                }
            }
            return data;
        }

        public void LoadRawTextureData(byte[] data)
        {
            int bpp = BytesPerPixel;
            int expected = _width * _height * bpp;
            if (data == null || data.Length != expected)
            {
                throw new UnityException("LoadRawTextureData: " + (data == null ? 0 : data.Length) + " bytes given, a "
                    + _width + "x" + _height + " " + format + " texture needs " + expected + ".");
            }
            for (int i = 0; i < _pixels.Length; i++)
            {
                int o = i * bpp;
                if (format == TextureFormat.ARGB32)
                {
                    _pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]);
                }
                else
                {
                    _pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], bpp == 4 ? data[o + 3] : (byte)255);
                }
            }
        }

        // Nothing is rendered here, so what would be read from the screen is blank: the covered
        // block of pixels, starting at (destX, destY), becomes opaque white.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, _height); y++)
            {
                for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, _width); x++)
                {
                    _pixels[y * _width + x] = Blank;
                }
            }
        }

        // An 8-bit PNG: RGB for RGB24 textures, RGBA otherwise. A PNG stores the top row first.
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3;
            byte[] data = new byte[_pixels.Length * bpp];
            for (int y = 0; y < _height; y++)
            {
                for (int x = 0; x < _width; x++)
                {
                    Color32 c = _pixels[(_height - 1 - y) * _width + x];
                    int o = (y * _width + x) * bpp;
                    data[o] = c.r;
                    data[o + 1] = c.g;
                    data[o + 2] = c.b;
                    if (alpha)
                    {
                        data[o + 3] = c.a;
                    }
                }
            }
            MemoryStream png = new MemoryStream();
            new ImageWriter().WritePng(data, _width, _height,
                alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, png);
            return png.ToArray();
        }

        // Reads a PNG (or another image StbImageSharp reads) into this texture, taking its size;
        // the format becomes ARGB32. Returns false, leaving the texture as it was, for data it
        // cannot read.
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            Color32[] pixels = new Color32[image.Width * image.Height];
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int o = ((image.Height - 1 - y) * image.Width + x) * 4;
                    pixels[y * image.Width + x] = new Color32(image.Data[o], image.Data[o + 1], image.Data[o + 2], image.Data[o + 3]);
                }
            }
            format = TextureFormat.ARGB32;
            _width = image.Width;
            _height = image.Height;
            _pixels = pixels;
            return true;
        }
    }
}
