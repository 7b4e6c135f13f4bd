using System.Drawing;
using System.IO;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScopeGLTools.Tests
{
    /// <summary>
    /// A GL window as a host makes one, and the frame it last drew, read back.
    /// </summary>
    static class Frame
    {
        public static GLControl Control(int width = 640, int height = 480)
        {
            GLControl control = new GLControl();
            control.Size = new Size(width, height);
            control.MakeCurrent();
            return control;
        }

        /// <summary>Lit pixels (any channel over 40) in a box given from the bottom-left.</summary>
        public static int Lit(GLControl control, int x, int y, int width, int height)
        {
            control.MakeCurrent();
            byte[] pixels = new byte[width * height * 4];
            GL.ReadPixels(x, y, width, height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, pixels);
            int lit = 0;
            for (int i = 0; i < pixels.Length; i += 4)
            {
                if (pixels[i] > 40 || pixels[i + 1] > 40 || pixels[i + 2] > 40) { lit++; }
            }
            return lit;
        }

        public static int Lit(GLControl control)
        {
            return Lit(control, 0, 0, control.Width, control.Height);
        }

        /// <summary>A 24- or 32-bit Windows 3.x .bmp of the given BGR(A) rows, bottom row first.</summary>
        public static string Bitmap(int width, int height, int bytesPerPixel, byte[] pixels)
        {
            string path = Path.GetTempFileName();
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write((ushort)0x4D42); w.Write(54 + pixels.Length); w.Write(0); w.Write(54);
                w.Write(40); w.Write(width); w.Write(height); w.Write((ushort)1); w.Write((ushort)(bytesPerPixel * 8));
                w.Write(0); w.Write(pixels.Length); w.Write(2835); w.Write(2835); w.Write(0); w.Write(0);
                w.Write(pixels);
            }
            return path;
        }
    }
}
