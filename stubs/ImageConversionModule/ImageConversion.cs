// Stand-in for the engine's image module. It reads a PNG's own size from its header and decodes
// no pixels, since nothing is rendered here.
using System.Linq;

namespace UnityEngine
{
    public static class ImageConversion
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            // A PNG opens with its signature and then the IHDR chunk, whose first fields are the
            // width and height as big-endian integers at bytes 16 and 20.
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(PngSignature)) return false;
            tex.Reinitialize(ReadBigEndian(data, 16), ReadBigEndian(data, 20));
            return true;
        }

        private static int ReadBigEndian(byte[] data, int offset)
        {
            return data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
        }
    }
}
