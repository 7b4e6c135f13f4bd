// Stand-in for QuickFont (not served here): prints text drawn by System.Drawing as a texture in
// white, whatever the current GL colour, in a pixel projection with the origin at the top left.
using System.Drawing;
using System.Drawing.Imaging;
using OpenTK.Graphics.OpenGL;

namespace QuickFont
{
    /// <summary>
    /// Empty here, while QuickFont's QFontRenderOptions carries settings such as colour and drop
    /// shadow.
    /// </summary>
    public class QFontRenderOptions
    {
    }

    public class QFont
    {
        readonly Font font;

        public QFont(Font font)
        {
            this.font = font;
        }

        public static void Begin()
        {
            int[] viewport = new int[4];
            GL.GetInteger(GetPName.Viewport, viewport);
            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();
            GL.LoadIdentity();
            GL.Ortho(0, viewport[2], viewport[3], 0, -1, 1);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();
        }

        public static void End()
        {
            GL.MatrixMode(MatrixMode.Projection);
            GL.PopMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PopMatrix();
        }

        /// <summary>
        /// QuickFont builds its glyph textures once when the font is made; here every call measures
        /// the text, uploads a new texture and deletes it again.
        /// </summary>
        public void Print(string text)
        {
            Size size;
            using (Bitmap measure = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(measure))
            {
                size = Size.Ceiling(g.MeasureString(text, font));
            }
            using (Bitmap glyphs = new Bitmap(System.Math.Max(1, size.Width + size.Height / 2), System.Math.Max(1, size.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(glyphs))
                {
                    g.Clear(Color.Transparent);
                    g.DrawString(text, font, Brushes.White, 0, 0);
                }
                BitmapData data = glyphs.LockBits(new Rectangle(Point.Empty, glyphs.Size), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                GL.PushAttrib(AttribMask.EnableBit | AttribMask.ColorBufferBit | AttribMask.TextureBit | AttribMask.CurrentBit);
                GL.Color3(1f, 1f, 1f);
                int texture = GL.GenTexture();
                GL.BindTexture(TextureTarget.Texture2D, texture);
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, data.Width, data.Height, 0,
                    OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
                glyphs.UnlockBits(data);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Nearest);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Nearest);
                GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Modulate);
                GL.Enable(EnableCap.Texture2D);
                GL.Enable(EnableCap.Blend);
                GL.Disable(EnableCap.DepthTest);
                GL.Disable(EnableCap.CullFace);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                GL.Begin(PrimitiveType.Quads);
                GL.TexCoord2(0, 0); GL.Vertex2(0, 0);
                GL.TexCoord2(1, 0); GL.Vertex2(data.Width, 0);
                GL.TexCoord2(1, 1); GL.Vertex2(data.Width, data.Height);
                GL.TexCoord2(0, 1); GL.Vertex2(0, data.Height);
                GL.End();
                GL.DeleteTexture(texture);
                GL.PopAttrib();
            }
        }
    }
}
