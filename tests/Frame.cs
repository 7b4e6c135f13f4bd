using System;
using System.Drawing;
using System.IO;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScopeGLTools.Tests
{
    /// <summary>
    /// A GL window and a scope set up as a host does it, and the frame drawn, read back.
    /// </summary>
    static class Frame
    {
        public const uint RGB = ScopeBase.GL_DRM_RGB_PNT | ScopeBase.GL_LOD_PERF | ScopeBase.GL_LUM_YUV;

        public static GLControl Control(int width = 640, int height = 480)
        {
            GLControl control = new GLControl();
            control.Size = new Size(width, height);
            control.MakeCurrent();
            return control;
        }

        public static T Ready<T>(T scope, uint width, uint height, uint config) where T : ScopeBase
        {
            scope.GlControl.MakeCurrent();
            scope.SetupProjection(scope.GlControl.Width, scope.GlControl.Height);
            scope.Init(width, height);
            scope.SelectConfig(config);
            return scope;
        }

        public static T ReadyAudio<T>(T scope, byte channels, byte bits, uint frames) where T : ScopeBase
        {
            scope.GlControl.MakeCurrent();
            scope.SetupProjection(scope.GlControl.Width, scope.GlControl.Height);
            scope.Init(44100, channels, bits, frames);
            return scope;
        }

        /// <summary>The points a scope publishes for its picture, or null.</summary>
        public static VBO[] Prepared(ScopeBase scope)
        {
            VBO[] result = null;
            EventHandler<PrepdataEventArgs> take = (sender, e) => result = e.VertexObject;
            scope.DataPrep_Pub.PrepResult_Event += take;
            scope.HT_DataPrep();
            scope.DataPrep_Pub.PrepResult_Event -= take;
            return result;
        }

        public static void Clear(GLControl control, Color colour)
        {
            control.MakeCurrent();
            GL.ClearColor(colour);
            GL.Clear(ClearBufferMask.ColorBufferBit);
        }

        /// <summary>The frame as BGRA bytes, bottom row first.</summary>
        public static byte[] Pixels(GLControl control)
        {
            control.MakeCurrent();
            byte[] pixels = new byte[control.Width * control.Height * 4];
            GL.ReadPixels(0, 0, control.Width, control.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, pixels);
            return pixels;
        }

        /// <summary>Lit pixels (a channel over 60) in a box given from the bottom left.</summary>
        public static int Lit(GLControl control, int x, int y, int width, int height, int channel = -1)
        {
            byte[] pixels = Pixels(control);
            int lit = 0;
            for (int row = Math.Max(0, y); row < Math.Min(control.Height, y + height); row++)
            {
                for (int col = Math.Max(0, x); col < Math.Min(control.Width, x + width); col++)
                {
                    int at = (row * control.Width + col) * 4;
                    bool on = channel < 0 ? pixels[at] > 60 || pixels[at + 1] > 60 || pixels[at + 2] > 60 : pixels[at + channel] > 60;
                    if (on) { lit++; }
                }
            }
            return lit;
        }

        public static int Lit(GLControl control)
        {
            return Lit(control, 0, 0, control.Width, control.Height);
        }

        /// <summary>
        /// Where a point of the z = 0 plane shows, for a camera looking at (eyeX, eyeY) from the
        /// scopes' usual distance: SetupProjection's perspective at 2.7 times its Z delta.
        /// </summary>
        public static Point Screen(GLControl control, float x, float y, float eyeX, float eyeY)
        {
            int height = control.Height;
            double distance = 2.7 * (float)(height / 2 / Math.Tan(26d));
            double scale = height / 2.0 / (distance * Math.Tan(0.9075705 / 2));
            return new Point((int)Math.Round(control.Width / 2.0 + (x - eyeX) * scale), (int)Math.Round(height / 2.0 + (y - eyeY) * scale));
        }

        public static int LitAround(GLControl control, Point at, int radius = 2, int channel = -1)
        {
            return Lit(control, at.X - radius, at.Y - radius, 2 * radius + 1, 2 * radius + 1, channel);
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

        /// <summary>The same pixel, count times.</summary>
        public static byte[] Repeat(int count, params byte[] pixel)
        {
            byte[] bytes = new byte[count * pixel.Length];
            for (int i = 0; i < bytes.Length; i++) { bytes[i] = pixel[i % pixel.Length]; }
            return bytes;
        }
    }
}
