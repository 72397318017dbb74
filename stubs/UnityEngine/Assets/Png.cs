// Part of the Texture2D stand-in (not Unity API): writes and reads 8-bit RGB/RGBA, non-interlaced
// PNG files, the zlib data going through System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // pixels are bottom row first (Unity's order); a PNG stores the top row first.
        public static byte[] Encode(int width, int height, Color32[] pixels, bool alpha)
        {
            int bpp = alpha ? 4 : 3;
            int stride = width * bpp;
            byte[] raw = new byte[(stride + 1) * height];
            for (int row = 0; row < height; row++)
            {
                int o = row * (stride + 1);
                raw[o++] = 0; // filter type None
                int src = (height - 1 - row) * width;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[src + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    if (alpha)
                    {
                        raw[o++] = c.a;
                    }
                }
            }

            MemoryStream zipped = new MemoryStream();
            using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }

            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;                      // bit depth
            header[9] = (byte)(alpha ? 6 : 2);  // colour type: RGBA or RGB
            header[10] = 0;                     // compression
            header[11] = 0;                     // filter method
            header[12] = 0;                     // no interlace

            MemoryStream png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", zipped.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static bool Decode(byte[] data, out int width, out int height, out Color32[] pixels)
        {
            width = 0;
            height = 0;
            pixels = null;
            if (data == null || data.Length < Signature.Length)
            {
                return false;
            }
            for (int i = 0; i < Signature.Length; i++)
            {
                if (data[i] != Signature[i])
                {
                    return false;
                }
            }

            int w = 0;
            int h = 0;
            int colourType = -1;
            MemoryStream zipped = new MemoryStream();
            int pos = Signature.Length;
            while (pos + 8 <= data.Length)
            {
                int length = ReadInt(data, pos);
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                int body = pos + 8;
                if (length < 0 || body + length > data.Length)
                {
                    return false;
                }
                if (type == "IHDR")
                {
                    if (length < 13)
                    {
                        return false;
                    }
                    w = ReadInt(data, body);
                    h = ReadInt(data, body + 4);
                    int depth = data[body + 8];
                    colourType = data[body + 9];
                    int interlace = data[body + 12];
                    if (depth != 8 || (colourType != 2 && colourType != 6) || interlace != 0 || w <= 0 || h <= 0)
                    {
                        return false;
                    }
                }
                else if (type == "IDAT")
                {
                    zipped.Write(data, body, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos = body + length + 4; // skip the CRC
            }
            if (colourType < 0)
            {
                return false;
            }

            int bpp = colourType == 6 ? 4 : 3;
            int stride = w * bpp;
            byte[] raw = new byte[(stride + 1) * h];
            try
            {
                zipped.Position = 0;
                using (ZLibStream z = new ZLibStream(zipped, CompressionMode.Decompress))
                {
                    z.ReadExactly(raw, 0, raw.Length);
                }
            }
            catch (Exception)
            {
                return false;
            }

            byte[] previous = new byte[stride];
            byte[] current = new byte[stride];
            Color32[] result = new Color32[w * h];
            for (int row = 0; row < h; row++)
            {
                int o = row * (stride + 1);
                int filter = raw[o];
                Array.Copy(raw, o + 1, current, 0, stride);
                if (!Unfilter(filter, current, previous, bpp))
                {
                    return false;
                }
                int dst = (h - 1 - row) * w;
                for (int x = 0; x < w; x++)
                {
                    int p = x * bpp;
                    result[dst + x] = new Color32(current[p], current[p + 1], current[p + 2], bpp == 4 ? current[p + 3] : (byte)255);
                }
                byte[] swap = previous;
                previous = current;
                current = swap;
            }

            width = w;
            height = h;
            pixels = result;
            return true;
        }

        private static bool Unfilter(int filter, byte[] line, byte[] above, int bpp)
        {
            for (int i = 0; i < line.Length; i++)
            {
                int left = i >= bpp ? line[i - bpp] : 0;
                int up = above[i];
                int upLeft = i >= bpp ? above[i - bpp] : 0;
                int add;
                switch (filter)
                {
                    case 0: add = 0; break;
                    case 1: add = left; break;
                    case 2: add = up; break;
                    case 3: add = (left + up) / 2; break;
                    case 4: add = Paeth(left, up, upLeft); break;
                    default: return false;
                }
                line[i] = (byte)(line[i] + add);
            }
            return true;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a);
            int pb = Math.Abs(p - b);
            int pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc)
            {
                return a;
            }
            return pb <= pc ? b : c;
        }

        private static void WriteChunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            WriteInt(head, 0, body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
            crc = Crc(crc, body, 0, body.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        private static uint[] _crcTable;

        private static uint Crc(uint crc, byte[] buffer, int offset, int count)
        {
            if (_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            for (int i = offset; i < offset + count; i++)
            {
                crc = _crcTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        private static void WriteInt(byte[] b, int o, int v)
        {
            b[o] = (byte)(v >> 24);
            b[o + 1] = (byte)(v >> 16);
            b[o + 2] = (byte)(v >> 8);
            b[o + 3] = (byte)v;
        }

        private static int ReadInt(byte[] b, int o)
        {
            return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];
        }
    }
}
