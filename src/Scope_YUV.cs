using System;

namespace ScopeGLTools
{
    /// <summary>
    /// YUV parade: Y, U and V of every sampled pixel side by side in thirds, by the coefficients
    /// that the GL_LUM bits select, each clamped to 0..255.
    /// </summary>
    public class Scope_YUV : Scope_WFM
    {
        public Scope_YUV(ref OpenTK.GLControl GL_Display)
            : base(ref GL_Display)
        {
            ScopeFunctionName = ScopeBase.ScopeMode.YUV;
        }

        public Scope_YUV(ref OpenTK.GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
            : base(ref GL_Display, ref HT_Data_Pub)
        {
            ScopeFunctionName = ScopeBase.ScopeMode.YUV;
        }

        protected override void VBO_setup()
        {
            base.VBO_setup();
            vBuffer2[0] = new VBO(vBuffer2[0].Size * 3);
        }

        protected override void PlotPixel(int x, ref int point)
        {
            float across = (float)x / m_ImgX / 3;
            m_U = m_U_R * m_Red + m_U_G * m_Grn + m_U_B * m_Blu + m_UV_Offset;
            m_V = m_V_R * m_Red + m_V_G * m_Grn + m_V_B * m_Blu + m_UV_Offset;
            Plot(ref point, across, Clamp(Luma()), 0.75f, 0.75f, 0.75f);
            Plot(ref point, across + 1f / 3, Clamp(m_U), 0.3f, 0.3f, 1f);
            Plot(ref point, across + 2f / 3, Clamp(m_V), 1f, 0.3f, 0.3f);
        }

        private static float Clamp(float level)
        {
            return Math.Max(0f, Math.Min(255f, level));
        }
    }
}
