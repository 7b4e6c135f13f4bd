// Stand-in for OpenTK.GLControl (the OpenTK.GLControl package is not served here): a UserControl
// whose hidden NativeWindow carries the GL context; frames are drawn into a framebuffer object of
// the control's size and shown in the control by SwapBuffers.
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        static bool loaded;
        NativeWindow window;
        GraphicsContext context;
        int framebuffer, colour, depth;
        Size frameSize;

        /// <summary>
        /// Unlike OpenTK's GLControl, whose context draws to the control's own window, the context
        /// here belongs to a separate hidden window, and drawing goes to an offscreen framebuffer
        /// rebuilt on every size change.
        /// </summary>
        public void MakeCurrent()
        {
            if (context == null)
            {
                window = new NativeWindow();
                context = new GraphicsContext(GraphicsMode.Default, window.WindowInfo);
            }
            context.MakeCurrent(window.WindowInfo);
            if (!loaded)
            {
                context.LoadAll();
                loaded = true;
            }
            if (framebuffer == 0 || frameSize != ClientSize)
            {
                if (framebuffer != 0)
                {
                    GL.DeleteFramebuffer(framebuffer);
                    GL.DeleteRenderbuffer(colour);
                    GL.DeleteRenderbuffer(depth);
                }
                frameSize = ClientSize;
                colour = Renderbuffer(RenderbufferStorage.Rgba8);
                depth = Renderbuffer(RenderbufferStorage.DepthComponent24);
                framebuffer = GL.GenFramebuffer();
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, framebuffer);
                GL.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, RenderbufferTarget.Renderbuffer, colour);
                GL.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.DepthAttachment, RenderbufferTarget.Renderbuffer, depth);
            }
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, framebuffer);
        }

        int Renderbuffer(RenderbufferStorage storage)
        {
            int name = GL.GenRenderbuffer();
            GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, name);
            GL.RenderbufferStorage(RenderbufferTarget.Renderbuffer, storage, System.Math.Max(1, frameSize.Width), System.Math.Max(1, frameSize.Height));
            return name;
        }

        /// <summary>
        /// Where OpenTK swaps the context's buffers, this reads the framebuffer into a new Bitmap
        /// and makes it the control's BackgroundImage.
        /// </summary>
        public void SwapBuffers()
        {
            Bitmap frame = new Bitmap(System.Math.Max(1, frameSize.Width), System.Math.Max(1, frameSize.Height), System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            BitmapData data = frame.LockBits(new Rectangle(Point.Empty, frame.Size), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            GL.ReadPixels(0, 0, frame.Width, frame.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
            frame.UnlockBits(data);
            // GL rows run bottom-up.
            frame.RotateFlip(RotateFlipType.RotateNoneFlipY);
            Image shown = BackgroundImage;
            BackgroundImage = frame;
            if (shown != null)
            {
                shown.Dispose();
            }
        }
    }
}
