/*
 * Draws an RGB parade over Scope_WFM's picture reading, choosing the layout from m_Config on every
 * call. VBO_setup sizes the vertex buffer for three or four points per pixel. PlotPixel places
 * each pixel's channels in their panels, and HT_Render wraps the base render in additive blending
 * for the overlaid layout.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace ScopeGLTools
{
    /// <summary>
    /// RGB parade: the red, green and blue level of every sampled pixel, side by side in thirds
    /// (GL_LAC_RGB_TRI), in four panels led by luma (GL_LAC_RGB_QUAD), or overlaid across the whole
    /// width with additive blending (GL_LAC_RGB_BLEND).
    /// </summary>
    public class Scope_RGB : Scope_WFM
    {
        public Scope_RGB(ref OpenTK.GLControl GL_Display)
            : base(ref GL_Display)
        {
            ScopeFunctionName = ScopeBase.ScopeMode.RGB;
        }

        public Scope_RGB(ref OpenTK.GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
            : base(ref GL_Display, ref HT_Data_Pub)
        {
            ScopeFunctionName = ScopeBase.ScopeMode.RGB;
        }

        private bool Quad
        {
            get { return (m_Config & GL_LAC_RGB_QUAD) == GL_LAC_RGB_QUAD; }
        }

        private bool Blend
        {
            // QUAD wins when both bits are set, so blending needs QUAD clear.
            get { return !Quad && (m_Config & GL_LAC_RGB_BLEND) == GL_LAC_RGB_BLEND; }
        }

        protected override void VBO_setup()
        {
            base.VBO_setup();
            // The base buffer holds one vertex per pixel; blending still gets three per pixel,
            // since Quad is false then.
            vBuffer2[0] = new VBO(vBuffer2[0].Size * (Quad ? 4 : 3));
        }

        protected override void PlotPixel(int x, ref int point)
        {
            float panels = Quad ? 4 : Blend ? 1 : 3;
            float step = Blend ? 0 : 1 / panels;
            // With x = 320, m_ImgX = 640 and three panels, red lands at 0.1667, green at 0.5 and
            // blue at 0.8333 of the width; in blend mode step is 0, so all three share x / width.
            float across = (float)x / m_ImgX / panels;
            if (Quad)
            {
                Plot(ref point, across, Luma(), 0.6f, 0.6f, 0.6f);
                across += step;
            }
            Plot(ref point, across, m_Red, 1f, 0f, 0f);
            Plot(ref point, across + step, m_Grn, 0f, 1f, 0f);
            Plot(ref point, across + 2 * step, m_Blu, 0f, 0f, 1f);
        }

        public override bool HT_Render()
        {
            if (!Blend)
            {
                return base.HT_Render();
            }
            GlControl.MakeCurrent();
            GL.Enable(EnableCap.Blend);
            // One + One adds the colours, so equal red, green and blue at one spot sum toward
            // white.
            GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.One);
            base.HT_Render();
            // Blending is switched off again so later drawing is unaffected; this path returns
            // true whatever the base render returned.
            GL.Disable(EnableCap.Blend);
            return true;
        }
    }
}
