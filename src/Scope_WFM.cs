using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using QuickFont;
using BitmapHeader;

namespace ScopeGLTools
{
    /// <summary>
    /// Waveform monitor: the luma of every sampled pixel, plotted at its column across the window
    /// and at its level up the height. The picture reading here is shared by the parades and the
    /// histogram, which derive from this class and plot each pixel their own way.
    /// </summary>
    public class Scope_WFM : ScopeGLTools.ScopeBase
    {
        #region Constructors

        /// <summary>
        /// Creates its own publisher and subscribes to its results.
        /// </summary>
        public Scope_WFM(ref OpenTK.GLControl GL_Display)
            : this(GL_Display, new PreData_Publisher())
        {
            DataPrep_Pub.PrepResult_Event += DataPrep_Pub_PrepResult_Event;
        }

        /// <summary>
        /// Shares the caller's publisher and does not subscribe to it.
        /// </summary>
        public Scope_WFM(ref OpenTK.GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
            : this(GL_Display, HT_Data_Pub)
        {
        }

        private Scope_WFM(OpenTK.GLControl GL_Display, PreData_Publisher HT_Data_Pub)
        {
            GlControl = GL_Display;
            DataPrep_Pub = HT_Data_Pub;
            m_Config = GL_DRM_BMP | GL_LAC_IRE | GL_LOD_MED | GL_LUM_YUV;
            ScopeFunctionName = ScopeBase.ScopeMode.WFM;
            vBuffer2 = new VBO[1];
            vBuffer2[0] = new VBO(0);
            ScopeSet = ScopeBase.ScopeType.Video;
        }
        #endregion

        #region Initializing Function
        /// <summary>
        /// Sizes the buffers for the image and builds the PER, IRE and RGB graticules.
        /// </summary>
        public override bool Init(uint ImgSizeX, uint ImgSizeY)
        {
            m_ImgX = ImgSizeX;
            m_ImgY = ImgSizeY;

            Setup();
            VBO_setup();

            if (GridListPer != 0) { GL.DeleteLists(GridListPer, 1); }
            if (GridListIRE != 0) { GL.DeleteLists(GridListIRE, 1); }
            if (GridListRGB != 0) { GL.DeleteLists(GridListRGB, 1); }
            GridListPer = Graticule(10, 100);
            GridListIRE = Graticule(20, 100);
            GridListRGB = Graticule(32, 256);

            qf = new QFont(font);
            return true;
        }

        /// <summary>
        /// A display list of horizontal lines across the window, one every step from 0 to full
        /// scale, with 0 at the bottom and full scale at the window height.
        /// </summary>
        protected int Graticule(int step, int fullScale)
        {
            int list = GL.GenLists(1);
            GL.NewList(list, ListMode.Compile);
            GL.Color3(Color.FromArgb(96, 96, 96));
            GL.Begin(PrimitiveType.Lines);
            for (int level = 0; level <= fullScale; level += step)
            {
                GL.Vertex3(0f, level * m_windowHeight / fullScale, 0f);
                GL.Vertex3(m_windowWidth, level * m_windowHeight / fullScale, 0f);
            }
            GL.End();
            GL.EndList();
            return list;
        }
        #endregion

        #region Data preparation
        public override void HT_DataPrep()
        {
            if (ReadPicture())
            {
                DataPrep_Pub.SendtoMain(vBuffer2, _HT_id);
            }
        }

        /// <summary>
        /// Reads the picture from HT_Byte, HT_Memstr or HT_File, as Scope_VTR does, and hands each
        /// sampled pixel (every column of every m_ScaleFactor-th row) to PlotPixel with m_Red,
        /// m_Grn and m_Blu set. Returns false when there was nothing to read.
        /// </summary>
        protected bool ReadPicture()
        {
            int point = 0;
            uint layout = m_Config & GL_DRM_FLAG;
            if (HT_Byte != null || HT_Memstr != null)
            {
                Stream source = HT_Byte != null ? new MemoryStream(HT_Byte) : (Stream)HT_Memstr;
                switch (layout)
                {
                    case GL_DRM_RGB_PNT:
                        ReadRows(source, 0, 3, false, ref point);
                        break;
                    case GL_DRM_BGR_PNT:
                        ReadRows(source, 0, 3, true, ref point);
                        break;
                    case GL_DRM_RGBA_PNT:
                        ReadRows(source, 0, 4, false, ref point);
                        break;
                    case GL_DRM_BGRA_PNT:
                        ReadRows(source, 0, 4, true, ref point);
                        break;
                    case GL_DRM_BMP:
                        ReadRows(source, 54, 4, true, ref point);
                        break;
                    default:
                        MessageBox.Show("Wrong Method selected", "Wrong Method selected");
                        break;
                }
                return true;
            }
            if (HT_File == string.Empty) { return false; }

            Windows3XHeader FileHeader = new Windows3XHeader(HT_File);
            int bytesPerPixel = FileHeader.BitsPerPixel / 8;
            if (!File.Exists(HT_File) || !FileHeader.IsBitmapValid(true)) { return false; }

            if (layout != GL_DRM_BMP)
            {
                MessageBox.Show("Wrong Input selected", "Using Bitmap, With Non-Bitmap Config selected");
            }
            else if (bytesPerPixel == 3 || bytesPerPixel == 4)
            {
                using (FileStream file = File.OpenRead(HT_File))
                {
                    ReadRows(file, 54, bytesPerPixel, true, ref point);
                }
            }
            // Clears the path so the same file is not prepared again on the next call.
            HT_File = string.Empty;
            return true;
        }

        private void ReadRows(Stream source, long offset, int bytesPerPixel, bool blueFirst, ref int point)
        {
            byte[] row = new byte[m_ImgX * bytesPerPixel];
            for (int y = 0; y < m_ImgY; y += (int)m_ScaleFactor)
            {
                // Rows after a bitmap header are padded to a multiple of 4 bytes.
                source.Position = offset + (long)y * (offset == 0 ? row.Length : (row.Length + 3) & ~3);
                source.Read(row, 0, row.Length);
                for (int x = 0; x < m_ImgX; x++)
                {
                    int at = x * bytesPerPixel;
                    m_Red = row[blueFirst ? at + 2 : at];
                    m_Grn = row[at + 1];
                    m_Blu = row[blueFirst ? at : at + 2];
                    PlotPixel(x, ref point);
                }
            }
        }

        protected float Luma()
        {
            return m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
        }

        /// <summary>
        /// Writes one point at a share of the window width and a level of 0..255 up its height.
        /// </summary>
        protected void Plot(ref int point, float across, float level, float r, float g, float b)
        {
            vBuffer2[0].ColData[point].newVC(r, g, b);
            vBuffer2[0].PosData[point].newVP(across * m_windowWidth, level / 255f * m_windowHeight, 0f);
            point++;
        }

        /// <summary>
        /// Luma at the pixel's column, green, or in the pixel's own colour with GL_LAC_WFM_CHROM.
        /// </summary>
        protected virtual void PlotPixel(int x, ref int point)
        {
            if ((m_Config & GL_LAC_WFM_CHROM) == GL_LAC_WFM_CHROM)
            {
                Plot(ref point, (float)x / m_ImgX, Luma(), m_Red / 255f, m_Grn / 255f, m_Blu / 255f);
            }
            else
            {
                Plot(ref point, (float)x / m_ImgX, Luma(), 0.1f, 0.75f, 0.1f);
            }
        }
        #endregion
    }
}
