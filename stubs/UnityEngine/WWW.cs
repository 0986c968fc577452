// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads a "file://" url at once (reading is synchronous here, so isDone is true from the start); it can
    /// be yielded. Images give textures of the size read from their PNG or JPEG header.
    /// </summary>
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        readonly byte[] _bytes;

        public WWW(string url)
        {
            _bytes = File.ReadAllBytes(url.Substring("file://".Length));
        }

        public bool isDone { get { return true; } }

        /// <summary>Nothing is held open here: the file was read whole at once.</summary>
        public void Dispose() { }

        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>A new texture of the image's size (8x8, the engine's stand-in picture, when the data is no PNG or JPEG).</summary>
        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(8, 8);
                LoadImageIntoTexture(texture);
                return texture;
            }
        }

        /// <summary>Resizes tex to the image (8x8 when the data is no PNG or JPEG).</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex == null) return;
            if (!TryReadImageSize(_bytes, out int width, out int height))
            {
                width = 8;
                height = 8;
            }
            tex.width = width;
            tex.height = height;
        }

        /// <summary>Width and height from a PNG IHDR chunk or a JPEG start-of-frame segment.</summary>
        internal static bool TryReadImageSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            // PNG: 8-byte signature, then the IHDR chunk (length, "IHDR", width, height as big-endian ints).
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G'
                && data[12] == (byte)'I' && data[13] == (byte)'H' && data[14] == (byte)'D' && data[15] == (byte)'R')
            {
                width = BigEndian32(data, 16);
                height = BigEndian32(data, 20);
                return width > 0 && height > 0;
            }
            // JPEG: walk the segments after the SOI marker up to a start-of-frame (SOF0..SOF15 but DHT, JPG, DAC).
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 3 < data.Length)
                {
                    if (data[i] != 0xFF) return false;
                    byte marker = data[i + 1];
                    if (marker == 0xFF) { i++; continue; }                       // fill byte
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                    if (marker == 0xD9 || marker == 0xDA) return false;          // end of image, or scan data before any frame
                    int length = (data[i + 2] << 8) | data[i + 3];
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        if (i + 8 >= data.Length) return false;
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return width > 0 && height > 0;
                    }
                    if (length < 2) return false;
                    i += 2 + length;
                }
            }
            return false;
        }

        static int BigEndian32(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }
}
