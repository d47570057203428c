// Stand-in for the Unity engine (no renderer, no sound device): a small PNG codec for Texture2D — encodes RGBA8,
// decodes non-interlaced PNGs of every colour type (grey, RGB, palette, grey+alpha, RGBA) with all five filters.
// Pixels are Unity's order: rows bottom-up.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class Png
    {
        static readonly byte[] Signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        static readonly uint[] CrcTable = MakeCrcTable();

        static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        static uint Crc(byte[] type, byte[] data)
        {
            uint c = 0xFFFFFFFFu;
            foreach (var b in type) c = CrcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            foreach (var b in data) c = CrcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var t = Encoding.ASCII.GetBytes(type);
            WriteBE(s, (uint)data.Length);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            WriteBE(s, Crc(t, data));
        }

        static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);

        internal static byte[] Encode(int w, int h, Color[] px)
        {
            int stride = w * 4 + 1;
            var raw = new byte[stride * h];
            for (int y = 0; y < h; y++)
            {
                int row = (h - 1 - y) * w, o = y * stride + 1;   // PNG rows go top-down
                for (int x = 0; x < w; x++)
                {
                    var c = px[row + x];
                    raw[o++] = ToByte(c.r); raw[o++] = ToByte(c.g); raw[o++] = ToByte(c.b); raw[o++] = ToByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);

            var ihdr = new byte[13];
            ihdr[0] = (byte)(w >> 24); ihdr[1] = (byte)(w >> 16); ihdr[2] = (byte)(w >> 8); ihdr[3] = (byte)w;
            ihdr[4] = (byte)(h >> 24); ihdr[5] = (byte)(h >> 16); ihdr[6] = (byte)(h >> 8); ihdr[7] = (byte)h;
            ihdr[8] = 8; ihdr[9] = 6;   // 8-bit RGBA; compression, filter, interlace 0

            var o2 = new MemoryStream();
            o2.Write(Signature, 0, 8);
            Chunk(o2, "IHDR", ihdr);
            Chunk(o2, "IDAT", z.ToArray());
            Chunk(o2, "IEND", Array.Empty<byte>());
            return o2.ToArray();
        }

        static int BE(byte[] b, int o) => b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3];

        internal static bool TryDecode(byte[] data, out int w, out int h, out Color[] px)
        {
            w = h = 0; px = null;
            try { return Decode(data, ref w, ref h, ref px); }
            catch (Exception) { w = h = 0; px = null; return false; }
        }

        static bool Decode(byte[] d, ref int w, ref int h, ref Color[] px)
        {
            if (d.Length < 8) return false;
            for (int i = 0; i < 8; i++) if (d[i] != Signature[i]) return false;

            int depth = 0, type = -1;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            int p = 8;
            bool end = false;
            while (!end && p + 12 <= d.Length)
            {
                int len = BE(d, p);
                if (len < 0 || p + 12 + len > d.Length) return false;
                string t = Encoding.ASCII.GetString(d, p + 4, 4);
                int o = p + 8;
                switch (t)
                {
                    case "IHDR":
                        if (len < 13) return false;
                        w = BE(d, o); h = BE(d, o + 4); depth = d[o + 8]; type = d[o + 9];
                        if (d[o + 10] != 0 || d[o + 11] != 0 || d[o + 12] != 0) return false;   // interlaced: not supported
                        break;
                    case "PLTE": palette = new byte[len]; Array.Copy(d, o, palette, 0, len); break;
                    case "tRNS": trns = new byte[len]; Array.Copy(d, o, trns, 0, len); break;
                    case "IDAT": idat.Write(d, o, len); break;
                    case "IEND": end = true; break;
                }
                p += 12 + len;
            }
            if (w <= 0 || h <= 0 || (long)w * h > 1L << 28) return false;
            int channels;
            switch (type)
            {
                case 0: channels = 1; if (depth != 1 && depth != 2 && depth != 4 && depth != 8 && depth != 16) return false; break;
                case 2: channels = 3; if (depth != 8 && depth != 16) return false; break;
                case 3: channels = 1; if ((depth != 1 && depth != 2 && depth != 4 && depth != 8) || palette is null) return false; break;
                case 4: channels = 2; if (depth != 8 && depth != 16) return false; break;
                case 6: channels = 4; if (depth != 8 && depth != 16) return false; break;
                default: return false;
            }
            int bitsPerPixel = channels * depth;
            int bpp = Math.Max(1, bitsPerPixel / 8);
            int stride = (int)(((long)w * bitsPerPixel + 7) / 8);
            var raw = new byte[(long)(stride + 1) * h];
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int got = 0, n;
                while (got < raw.Length && (n = z.Read(raw, got, raw.Length - got)) > 0) got += n;
                if (got < raw.Length) return false;
            }

            var prev = new byte[stride];
            var cur = new byte[stride];
            px = new Color[w * h];
            int maxv = (1 << depth) - 1;
            for (int y = 0; y < h; y++)
            {
                int ro = y * (stride + 1);
                byte filter = raw[ro];
                Array.Copy(raw, ro + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    switch (filter)
                    {
                        case 0: break;
                        case 1: cur[i] = (byte)(cur[i] + a); break;
                        case 2: cur[i] = (byte)(cur[i] + b); break;
                        case 3: cur[i] = (byte)(cur[i] + ((a + b) >> 1)); break;
                        case 4:
                            int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
                            cur[i] = (byte)(cur[i] + (pa <= pb && pa <= pc ? a : pb <= pc ? b : c));
                            break;
                        default: return false;
                    }
                }

                int dst = (h - 1 - y) * w;
                for (int x = 0; x < w; x++)
                {
                    int Sample(int ch)
                    {
                        int idx = x * channels + ch;
                        if (depth == 8) return cur[idx];
                        if (depth == 16) return cur[idx * 2] << 8 | cur[idx * 2 + 1];
                        int bit = idx * depth;
                        return (cur[bit >> 3] >> (8 - depth - (bit & 7))) & maxv;
                    }
                    float F(int v) => (float)v / maxv;
                    Color col;
                    switch (type)
                    {
                        case 0:
                        {
                            int g = Sample(0);
                            bool clear = trns is not null && trns.Length >= 2 && g == (trns[0] << 8 | trns[1]);
                            col = new Color(F(g), F(g), F(g), clear ? 0f : 1f);
                            break;
                        }
                        case 2:
                        {
                            int r = Sample(0), g = Sample(1), b = Sample(2);
                            bool clear = trns is not null && trns.Length >= 6 && r == (trns[0] << 8 | trns[1]) && g == (trns[2] << 8 | trns[3]) && b == (trns[4] << 8 | trns[5]);
                            col = new Color(F(r), F(g), F(b), clear ? 0f : 1f);
                            break;
                        }
                        case 3:
                        {
                            int i = Sample(0);
                            if (i * 3 + 2 >= palette.Length) return false;
                            float alpha = trns is not null && i < trns.Length ? trns[i] / 255f : 1f;
                            col = new Color(palette[i * 3] / 255f, palette[i * 3 + 1] / 255f, palette[i * 3 + 2] / 255f, alpha);
                            break;
                        }
                        case 4: col = new Color(F(Sample(0)), F(Sample(0)), F(Sample(0)), F(Sample(1))); break;
                        default: col = new Color(F(Sample(0)), F(Sample(1)), F(Sample(2)), F(Sample(3))); break;
                    }
                    px[dst + x] = col;
                }
                (prev, cur) = (cur, prev);
            }
            return true;
        }
    }
}
