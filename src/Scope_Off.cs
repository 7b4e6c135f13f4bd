using System;

namespace ScopeGLTools
{
    /// <summary>
    /// Shows nothing: the blanking frame. It keeps the image size it is given, so a display
    /// carries it on to the next scope.
    /// </summary>
    public class Scope_Off : ScopeBase
    {
        public Scope_Off(ref OpenTK.GLControl GL_Display)
            : this(GL_Display, new PreData_Publisher())
        {
            DataPrep_Pub.PrepResult_Event += DataPrep_Pub_PrepResult_Event;
        }

        public Scope_Off(ref OpenTK.GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
            : this(GL_Display, HT_Data_Pub)
        {
        }

        private Scope_Off(OpenTK.GLControl GL_Display, PreData_Publisher HT_Data_Pub)
        {
            GlControl = GL_Display;
            DataPrep_Pub = HT_Data_Pub;
            ScopeFunctionName = ScopeBase.ScopeMode.OFF;
            vBuffer2 = new VBO[1];
            vBuffer2[0] = new VBO(4);
        }

        public override bool Init(uint ImgSizeX, uint ImgSizeY)
        {
            m_ImgX = ImgSizeX;
            m_ImgY = ImgSizeY;
            return true;
        }

        /// <summary>
        /// The buffer stays at the four blanking points.
        /// </summary>
        protected override void VBO_setup()
        {
            HT_Byte = null;
            HT_Memstr = null;
        }

        public override void HT_DataPrep()
        {
            BlankPrep();
        }

        public override bool HT_Render()
        {
            return BlankRender();
        }
    }
}
