/*
 * Draws a fixed test pattern on Scope_Off: HT_DataPrep does nothing, and HT_Render clears to
 * black, looks straight down the Z axis at the window centre, draws the cross with DrawX and
 * presents the frame. The display tests check points on both diagonals of a 640 by 480 window.
 */
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace ScopeGLTools
{
    /// <summary>
    /// Test pattern: a white cross from corner to corner of the window.
    /// </summary>
    public class Scope_Trial : Scope_Off
    {
        public Scope_Trial(ref OpenTK.GLControl GL_Display)
            : base(ref GL_Display)
        {
            ScopeFunctionName = ScopeBase.ScopeMode.Trial;
        }

        public Scope_Trial(ref OpenTK.GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
            : base(ref GL_Display, ref HT_Data_Pub)
        {
            ScopeFunctionName = ScopeBase.ScopeMode.Trial;
        }

        /// <summary>
        /// There is no picture to read.
        /// </summary>
        public override void HT_DataPrep()
        {
        }

        public override bool HT_Render()
        {
            GlControl.MakeCurrent();
            GL.ClearColor(Color.Black);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            // The eye sits above the window centre at m_Zdelta * 2.7 on Z, facing the centre at Z
            // 0 with Y up.
            Matrix4 lookat = Matrix4.LookAt(m_windowWidth / 2, m_windowHeight / 2, m_Zdelta * 2.7f,
                m_windowWidth / 2, m_windowHeight / 2, 0, 0, 1, 0);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref lookat);
            GL.Color3(Color.White);
            DrawX();
            GlControl.SwapBuffers();
            return true;
        }
    }
}
