// A stand-in for Unity's Texture2D (not Unity's code). No renderer draws here, so the screen it reads is all black;
// the PNG it encodes is a real one, written by the StbImageWriteSharp package.
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Texture2D : Object
    {
        readonly int width, height;
        byte[] pixels;

        /// <summary>RGB24, three bytes a pixel; a new texture starts white.</summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
            System.Array.Fill(pixels, (byte)255);
        }

        /// <summary>Copies the screen's source rectangle, black as nothing draws on it, to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int columns = System.Math.Min((int)source.width, width - destX);
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                System.Array.Clear(pixels, ((destY + y) * width + destX) * 3, columns * 3);
        }

        /// <summary>Unity uploads the pixels to the graphics card here; there is none.</summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream png = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, png);
                return png.ToArray();
            }
        }

        internal override void Release()
        {
            pixels = null;
        }
    }
}
