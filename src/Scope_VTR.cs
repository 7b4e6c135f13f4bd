/*
 * Draws a vectorscope with OpenGL: each image pixel becomes one vertex whose position comes from
 * its colour-difference values (U on x, V on y) and whose colour is either the pixel's own or a
 * fixed green. Init checks the image size, allocates the vertex buffer and compiles display lists
 * for the colour targets, axes and graticule circles, so it must run before any render call
 * replays them. HT_DataPrep reads pixels from a byte array, a memory stream or a bitmap file,
 * fills vBuffer2 and passes it to DataPrep_Pub. The HT_Render overloads then draw that buffer and
 * the lists that m_Config selects. SelectConfig sets sat_mode, which scales both the pixel data
 * and the targets.
 */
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
    /// Scope base for Setting up and rendering Vector data in OpenGL
    /// </summary>
    public class Scope_VTR : ScopeGLTools.ScopeBase
    {
        #region Declarations

        /// <summary>
        /// Display list id for the axes, the gapped rotated crosshair and the solid colour targets
        /// placed with BT.601 luma; 0 means no list has been generated yet, which Init checks
        /// before deleting.
        /// </summary>
        protected int GridListTargets = 0;
        /// <summary>
        /// Display list id for the variant whose targets use BT.709 luma and whose rotated
        /// crosshair is stippled; the no-argument HT_Render replays it when the low two bits of
        /// m_Config equal 2.
        /// </summary>
        protected int GridListTargets2 = 0;

        /// <summary>
        /// Applied to every R, G and B byte before conversion and to the target positions in
        /// YUVTargets; SelectConfig sets it to 0.75 when GL_LUM_VTR_75 is set and to 1 otherwise.
        /// Example: a byte of 255 times 0.75 is 191.25, which the byte cast truncates to 191.
        /// </summary>
        protected float sat_mode = 1; // used to use only a certain amount of saturation
        #endregion

        #region Constructors

        /// <summary>
        /// Builds a scope that owns a new PreData_Publisher and subscribes
        /// DataPrep_Pub_PrepResult_Event to its result event, so buffers this scope sends come back
        /// through that handler.
        /// </summary>
        public Scope_VTR(ref OpenTK.GLControl GL_Display)
        {
            GlControl = GL_Display;
            DataPrep_Pub = new PreData_Publisher();
            DataPrep_Pub.PrepResult_Event += DataPrep_Pub_PrepResult_Event;

            // Default config: GL_DRM_BMP makes HT_DataPrep read bitmap layout and GL_LAC_IRE makes
            // HT_Render replay the IRE circle list, combined with the GL_LOD_MED and GL_LUM_YUV
            // flags.
            m_Config = GL_DRM_BMP | GL_LAC_IRE | GL_LOD_MED | GL_LUM_YUV;
            // A list id of 0 marks a list as not yet generated, so Init's first run skips deleting
            // it.
            GridListPer = 0;
            GridListIRE = 0;
            GridListRGB = 0;
            LockScale = 0;
            m_ScaleFactor = 1;
            count = 0f;
            m_fontListBase = 0;

            ScopeFunctionName = ScopeBase.ScopeMode.VTR;
            // Starts as VBO(0); HT_DataPrep writes into its ColData and PosData arrays by index,
            // so Init, which calls VBO_setup, must run before any data is prepared.
            vBuffer2 = new VBO[1]; // we really only need one buffer per image.
            vBuffer2[0] = new VBO(0);
            ScopeSet = ScopeBase.ScopeType.Video;

            bCam_Move = true;
        }

        /// <summary>
        /// Same setup as the first constructor, but the caller supplies the publisher, so prepared
        /// buffers go to a shared publisher and no result handler is attached here.
        /// </summary>
        public Scope_VTR(ref OpenTK.GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
        {
            GlControl = GL_Display;
            DataPrep_Pub = HT_Data_Pub;

            m_Config = GL_DRM_BMP | GL_LAC_IRE | GL_LOD_MED | GL_LUM_YUV;
            GridListPer = 0;
            GridListIRE = 0;
            GridListRGB = 0;
            LockScale = 0;
            m_ScaleFactor = 1;
            count = 0f;
            m_fontListBase = 0;

            ScopeFunctionName = ScopeBase.ScopeMode.VTR;
            vBuffer2 = new VBO[1]; // we really only need one buffer per image.
            vBuffer2[0] = new VBO(0);
            ScopeSet = ScopeBase.ScopeType.Video;

            bCam_Move = true;
        }
        #endregion

        #region Initializing Function
        /// <summary>
        /// Function to Initialize rendering settings and generate rendering display Lists
        /// </summary>
        /// <param name="ImgSizeX">X Axis resolution of the data to be displayed.</param>
        /// <param name="ImgSizeY">Y Axis resolution of the data to be displayed.</param>
        /// <returns></returns>
        public override bool Init(uint ImgSizeX, uint ImgSizeY)
        {
            // Gray used for the axes and graticule circles; the colour targets set their own
            // colour inside YUVTargets.
            Color DataCol = Color.FromArgb(96, 96, 96);
            float radius = 0f;

            // Polygon mode is set to Line and then back to Fill, and the clear colour is set
            // twice, so the net state is Fill mode, a black clear colour and a point size of 1.5.
            GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line);
            GL.ClearColor(0f, 0f, 0f, 0f);
            GL.PointSize(1.5f);
            GL.ClearColor(0f, 0f, 0f, 0f);
            GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);

            // Both dimensions must be even: 640 passes, while 641 shows the error box and returns
            // false before m_ImgX, m_ImgY or any display list is changed.
            if (ImgSizeX % 2 != 0)
            {
                MessageBox.Show("Invalid Input", "Data Error");
                return false;
            }
            if (ImgSizeY % 2 != 0)
            {
                MessageBox.Show("Invalid Input", "Data Error");
                return false;
            }

            // The sizes are stored before Setup and VBO_setup, which run next and may depend on
            // them.
            m_ImgX = ImgSizeX;
            m_ImgY = ImgSizeY;

            // Setup and VBO_setup run before any list is compiled, because the lists bake the
            // current m_windowHeight into their vertices; a later change of window height shows
            // only after Init runs again.
            Setup();    // General Setting for rendering settings.
            VBO_setup();// allocating the buffers.

            //-------- preparing the diferent background graphics
            if (GridListTargets != 0) { GL.DeleteLists(GridListTargets, 1); }
            // Each old list is freed before a new id is generated, so a repeated Init replaces the
            // lists instead of leaving the earlier ids allocated.
            if (GridListTargets2 != 0) { GL.DeleteLists(GridListTargets2, 1); }
            if (GridListPer != 0) { GL.DeleteLists(GridListPer, 1); }
            if (GridListIRE != 0) { GL.DeleteLists(GridListIRE, 1); }
            if (GridListRGB != 0) { GL.DeleteLists(GridListRGB, 1); }

            // Angle in degrees by which the second crosshair pair is turned about the z axis in
            // both target lists.
            float TargetAngle = 33f;
            // Commands between NewList and EndList are recorded, not drawn; HT_Render replays them
            // with CallList.
            GridListTargets = GL.GenLists(1);
            GL.NewList(GridListTargets, ListMode.Compile);
            // One target per primary and secondary colour; with bHD left false each is placed
            // using BT.601 luma weights.
            YUVTargets(255, 0, 0, "R");
            YUVTargets(0, 255, 0, "G");
            YUVTargets(0, 0, 255, "B");
            YUVTargets(255, 255, 0, "Y");
            YUVTargets(0, 255, 255, "C");
            YUVTargets(255, 0, 255, "M");

            // Line width is recorded into the list, so it stays in effect for whatever is drawn
            // after the list is replayed.
            GL.LineWidth(1.0f);
            GL.Color3(DataCol);
            GL.Begin(PrimitiveType.Lines);
            // Vertical and horizontal axes through the origin, each spanning minus to plus
            // m_windowHeight/2; the horizontal axis also uses the height, so both axes have the
            // same length.
            GL.Vertex3(0, m_windowHeight / 2 * -1, 0);
            GL.Vertex3(0, m_windowHeight / 2 * 1, 0);

            GL.Vertex3(m_windowHeight / 2 * -1, 0, 0);
            GL.Vertex3(m_windowHeight / 2 * 1, 0, 0);
            GL.End();

            GL.PushMatrix();
            // The rotated pair of lines has a central gap: each segment runs from half to full
            // radius, so with m_windowHeight 480 they cover 120 to 240 on each side of the origin.
            GL.Rotate(TargetAngle, 0f, 0f, 1f);

            // Smoothing is enabled only around the rotated lines and disabled again before the
            // list ends.
            GL.Enable(EnableCap.LineSmooth);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(m_windowHeight / 2 * 1, 0, 0);
            GL.Vertex3(m_windowHeight / 2 * 0.5f, 0, 0);

            GL.Vertex3(m_windowHeight / 2 * -0.5f, 0, 0);
            GL.Vertex3(m_windowHeight / 2 * -1, 0, 0);

            GL.Vertex3(0, m_windowHeight / 2 * 1, 0);
            GL.Vertex3(0, m_windowHeight / 2 * 0.5f, 0);

            GL.Vertex3(0, m_windowHeight / 2 * -0.5f, 0);
            GL.Vertex3(0, m_windowHeight / 2 * -1, 0);
            GL.End();
            GL.Disable(EnableCap.LineSmooth);

            // Undoes the rotation before PopMatrix restores the matrix saved by PushMatrix.
            GL.Rotate(TargetAngle * -1, 0f, 0f, 1f);
            GL.PopMatrix();
            GL.EndList();
            //---------- END

            //-------- preparing the TARGET graphics
            GridListTargets2 = GL.GenLists(1);
            GL.NewList(GridListTargets2, ListMode.Compile);
            // The same six targets with bHD true, so their positions come from BT.709 luma
            // weights.
            YUVTargets(255, 0, 0, "R", true);
            YUVTargets(0, 255, 0, "G", true);
            YUVTargets(0, 0, 255, "B", true);
            YUVTargets(255, 255, 0, "Y", true);
            YUVTargets(0, 255, 255, "C", true);
            YUVTargets(255, 0, 255, "M", true);

            GL.Color3(DataCol);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(0, m_windowHeight / 2 * -1, 0);
            GL.Vertex3(0, m_windowHeight / 2 * 1, 0);

            GL.Vertex3(m_windowHeight / 2 * -1, 0, 0);
            GL.Vertex3(m_windowHeight / 2 * 1, 0, 0);
            GL.End();

            // A darker gray than DataCol for the rotated stippled crosshair in this variant.
            GL.Color3(64f / 255f, 64f / 255f, 64f / 255f);
            GL.PushMatrix();
            GL.Rotate(TargetAngle, 0f, 0f, 1f);

            GL.Enable(EnableCap.LineStipple);
            GL.Enable(EnableCap.LineSmooth);
            // Factor 2 stretches each bit of the 16-bit pattern over two pixels; stipple is
            // disabled again before EndList so it does not carry over to what follows the
            // CallList.
            GL.LineStipple(2, 0xCCCC);

            // Unlike the first list, these rotated lines run unbroken across the full span from
            // minus to plus m_windowHeight/2.
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(m_windowHeight / 2 * 1, 0, 0);
            GL.Vertex3(m_windowHeight / 2 * -1, 0, 0);
            GL.End();

            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(0, m_windowHeight / 2 * 1, 0);
            GL.Vertex3(0, m_windowHeight / 2 * -1, 0);
            GL.End();

            GL.Disable(EnableCap.LineStipple);
            GL.Disable(EnableCap.LineSmooth);
            GL.Rotate(TargetAngle * -1, 0f, 0f, 1f);
            GL.PopMatrix();

            GL.EndList();
            //---------- END

            //-------- preparing the Per% Circle graphics
            GridListPer = GL.GenLists(1);

            GL.NewList(GridListPer, ListMode.Compile);
            GL.Color3(DataCol);

            // Outer circle at m_windowHeight/2 and inner circle at half that: a height of 480
            // gives radii 240 and 120. The helper receives 72 for the outer circle and 36 for the
            // inner one.
            radius = 1.0f * m_windowHeight / 2;
            radius = Math.Abs(radius);
            gluDisk(radius, 72, 0f);
            radius = 0.5f * m_windowHeight / 2;
            radius = Math.Abs(radius);
            gluDisk(radius, 36, 0f);

            GL.EndList();
            //---------- END

            //-------- preparing the IRE Circle graphics
            GridListIRE = GL.GenLists(1);

            // The same two circles as GridListPer, compiled into the list HT_Render picks when
            // GL_LAC_IRE is selected.
            GL.NewList(GridListIRE, ListMode.Compile);
            GL.Color3(DataCol);

            radius = 1.0f * m_windowHeight / 2;
            radius = Math.Abs(radius);
            gluDisk(radius, 72, 0f);
            radius = 0.5f * m_windowHeight / 2;
            radius = Math.Abs(radius);
            gluDisk(radius, 36, 0f);

            GL.EndList();
            //---------- END

            //-------- preparing the RGB Circle graphics
            GridListRGB = GL.GenLists(1);

            // The same circles again, used when GL_LAC_RGB is selected.
            GL.NewList(GridListRGB, ListMode.Compile);
            GL.Color3(DataCol);

            radius = 1.0f * m_windowHeight / 2;
            radius = Math.Abs(radius);
            gluDisk(radius, 72, 0f);
            radius = 0.5f * m_windowHeight / 2;
            radius = Math.Abs(radius);
            gluDisk(radius, 36, 0f);

            GL.EndList();

            //---------- END

            qf = new QFont(font);

            // Returns true once all five lists are rebuilt; false comes only from the odd-size
            // checks above.
            return true;
        }

        /// <summary>
        /// Stores the whole selection in m_Config, derives sat_mode from it and then passes it to
        /// the base class.
        /// </summary>
        public override void SelectConfig(uint selection)
        {
            m_Config = selection;

            // Reset to 1 first, so a selection without GL_LUM_VTR_75 restores full saturation.
            sat_mode = 1f;
            if ((m_Config & GL_LUM_VTR_75) == GL_LUM_VTR_75)
            {
                sat_mode = 0.75f;
            }
            // The targets inside the display lists used the sat_mode current when Init compiled
            // them, so a new value moves them only after Init rebuilds the lists.
            base.SelectConfig(m_Config);
        }

        /// <summary>
        /// Function to Perform data preparation, Converting the idividual bytes of data one by one 
        /// to a OpenGL vertex defined by its position and colour.
        /// </summary>
        public override void HT_DataPrep()
        {
            // Index of the next vertex written to vBuffer2[0], one per processed pixel: with ImgX
            // 4, ImgY 4 and m_ScaleFactor 2, rows 0 and 2 are read and eight vertices are written.
            int ScratchInt = 0;
            long ByteProg = BMP_OFFSET;
            uint flag_buff;
            float Xdeflection, Ydeflection;

            // Sources are tried in order: byte array, then memory stream, then file path; only the
            // first one present is used, and each ends by sending vBuffer2 to the publisher unless
            // the file path returns early.
            if (HT_Byte != null)
            {
                // GL_DRM_FLAG masks the input-format bits, which choose the byte layout and
                // channel order of the pixel data.
                flag_buff = m_Config & GL_DRM_FLAG;
                Xdeflection = 0; Ydeflection = 0;
                switch (flag_buff)
                {
                    case GL_DRM_RGB_PNT: // RGB Data
                        {
                            // Rows advance by m_ScaleFactor and columns by one, so each chosen row
                            // contributes a vertex for every one of its columns.
                            for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                            {
                                for (int x = 0; x <= m_ImgX - 1; x++)
                                {
                                    // Three bytes per pixel with rows packed without padding: x 2,
                                    // y 1 and width 4 give an offset of 3 * (2 + 4) = 18.
                                    ByteProg = 3 * (x + (y * m_ImgX));
                                    Xdeflection = (float)x / m_ImgX * m_windowWidth;

                                    m_Red = HT_Byte[ByteProg]; //red
                                    m_Grn = HT_Byte[ByteProg + 1]; //green
                                    m_Blu = HT_Byte[ByteProg + 2]; // Blue
                                    // Channels are scaled by sat_mode before luma is taken, so the
                                    // 75% mode shortens every vector by the same factor.
                                    m_Blu = (byte)(m_Blu * sat_mode);
                                    m_Grn = (byte)(m_Grn * sat_mode);
                                    m_Red = (byte)(m_Red * sat_mode);

                                    // Luma uses the configured weights and offset; U and V are
                                    // then the blue and red differences from it, scaled by VTR_U
                                    // and VTR_V.
                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    // Position depends only on the colour: V becomes y and U
                                    // becomes x, each divided by VTR_VISUAL_ADJ and scaled by half
                                    // the window height and VTR_Saturation.
                                    Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                    Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                    // With GL_LAC_VTR_GRN set every point gets the same green;
                                    // otherwise the point takes the pixel's scaled colour mapped
                                    // to 0..1, so 191 becomes about 0.75.
                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    // Colour and position share the index ScratchInt, which is how
                                    // HT_Render pairs them.
                                    vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                    ScratchInt++;
                                }
                            }
                        }
                        break;
                    // Same conversion as the RGB case, with the first and third bytes read as blue
                    // and red.
                    case GL_DRM_BGR_PNT: // BGR Data
                        {
                            for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                            {
                                for (int x = 0; x <= m_ImgX - 1; x++)
                                {
                                    ByteProg = 3 * (x + (y * m_ImgX));
                                    Xdeflection = (float)x / m_ImgX * m_windowWidth;

                                    m_Blu = HT_Byte[ByteProg]; // Blue
                                    m_Grn = HT_Byte[ByteProg + 1]; //green
                                    m_Red = HT_Byte[ByteProg + 2]; //red
                                    m_Blu = (byte)(m_Blu * sat_mode);
                                    m_Grn = (byte)(m_Grn * sat_mode);
                                    m_Red = (byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                    Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                    ScratchInt++;
                                }
                            }
                        }
                        break;
                    // Four bytes per pixel, read as red, green and blue; the fourth byte of each
                    // pixel is not read.
                    case GL_DRM_RGBA_PNT: // ABGR Data
                        {
                            for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                            {
                                for (int x = 0; x <= m_ImgX - 1; x++)
                                {
                                    // Stride of four: x 2, y 1 and width 4 give 4 * (2 + 4) = 24.
                                    ByteProg = 4 * (x + (y * m_ImgX));
                                    Xdeflection = (float)x / m_ImgX * m_windowWidth;

                                    m_Red = HT_Byte[ByteProg]; //red
                                    m_Grn = HT_Byte[ByteProg + 1]; //green
                                    m_Blu = HT_Byte[ByteProg + 2]; // Blue
                                    m_Blu = (byte)(m_Blu * sat_mode);
                                    m_Grn = (byte)(m_Grn * sat_mode);
                                    m_Red = (byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                    Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                    ScratchInt++;
                                }
                            }
                        }
                        break;
                    // Four-byte pixels read as blue, green and red, again leaving the fourth byte
                    // unread.
                    case GL_DRM_BGRA_PNT: // BGRA Data
                        {
                            for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                            {
                                for (int x = 0; x <= m_ImgX - 1; x++)
                                {
                                    ByteProg = 4 * (x + (y * m_ImgX));
                                    Xdeflection = (float)x / m_ImgX * m_windowWidth;

                                    m_Blu = HT_Byte[ByteProg]; // Blue
                                    m_Grn = HT_Byte[ByteProg + 1]; //green
                                    m_Red = HT_Byte[ByteProg + 2]; //red
                                    m_Blu = (byte)(m_Blu * sat_mode);
                                    m_Grn = (byte)(m_Grn * sat_mode);
                                    m_Red = (byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                    Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                    ScratchInt++;
                                }
                            }
                        }
                        break;
                    // Same byte order as BGRA, but every offset is shifted by BMP_OFFSET so the
                    // header bytes are never read as pixels.
                    case GL_DRM_BMP: // BMP with out ABGR
                        {
                            for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                            {
                                for (int x = 0; x <= m_ImgX - 1; x++)
                                {
                                    // Example: x 0, y 1 and width 4 give BMP_OFFSET + 16.
                                    ByteProg = 4 * (x + (y * m_ImgX)) + BMP_OFFSET;
                                    Xdeflection = (float)x / m_ImgX * m_windowWidth;

                                    m_Blu = HT_Byte[ByteProg]; // Blue
                                    m_Grn = HT_Byte[ByteProg + 1]; //green
                                    m_Red = HT_Byte[ByteProg + 2]; //red
                                    m_Blu = (byte)(m_Blu * sat_mode);
                                    m_Grn = (byte)(m_Grn * sat_mode);
                                    m_Red = (byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                    Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                    ScratchInt++;
                                }
                            }
                        }
                        break;
                    // For any other format a message box appears, no vertex is written and the
                    // buffer is still sent below as it stands.
                    default:
                        MessageBox.Show("Wrong Method selected", "Wrong Method selected");
                        break;
                }
                // Passes the buffer and _HT_id to the publisher; with the first constructor the
                // publisher's result event is wired back to this class.
                DataPrep_Pub.SendtoMain(vBuffer2, _HT_id);
            }
            else if (HT_Memstr != null)
            {
                // The stream paths repeat the same conversion, but read sequentially and seek once
                // per row.
                flag_buff = m_Config & GL_DRM_FLAG;
                Xdeflection = 0; Ydeflection = 0;
                switch (flag_buff)
                {
                    case GL_DRM_RGB_PNT: // RGB Data
                        {
                            for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                            {
                                // Seeks to each chosen row's start, since rows skipped by
                                // m_ScaleFactor would otherwise be read in order; within a row
                                // each ReadByte advances one byte.
                                ByteProg = 3 * (y * m_ImgX);
                                HT_Memstr.Position = ByteProg;
                                for (int x = 0; x <= m_ImgX - 1; x++)
                                {
                                    // ReadByte returns -1 at the end of the stream, which the byte
                                    // cast turns into 255.
                                    m_Red = (byte)HT_Memstr.ReadByte(); //red
                                    m_Grn = (byte)HT_Memstr.ReadByte(); //green
                                    m_Blu = (byte)HT_Memstr.ReadByte(); // Blue
                                    m_Blu = (byte)(m_Blu * sat_mode);
                                    m_Grn = (byte)(m_Grn * sat_mode);
                                    m_Red = (byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                    Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                    ScratchInt++;
                                }
                            }
                        }
                        break;
                    case GL_DRM_BGR_PNT: // BGR Data
                        {
                            for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                            {
                                ByteProg = 3 * (y * m_ImgX);
                                HT_Memstr.Position = ByteProg;
                                for (int x = 0; x <= m_ImgX - 1; x++)
                                {
                                    m_Blu = (byte)HT_Memstr.ReadByte(); // Blue
                                    m_Grn = (byte)HT_Memstr.ReadByte(); //green
                                    m_Red = (byte)HT_Memstr.ReadByte(); //red
                                    m_Blu = (byte)(m_Blu * sat_mode);
                                    m_Grn = (byte)(m_Grn * sat_mode);
                                    m_Red = (byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                    Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                    ScratchInt++;
                                }
                            }
                        }
                        break;
                    // Bytes are read as red, green and blue, then a fourth ReadByte moves past the
                    // last byte of the pixel.
                    case GL_DRM_RGBA_PNT: // ABGR Data
                        {
                            for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                            {
                                ByteProg = 4 * (y * m_ImgX);
                                HT_Memstr.Position = ByteProg;
                                for (int x = 0; x <= m_ImgX - 1; x++)
                                {
                                    Xdeflection = (float)x / m_ImgX * m_windowWidth;

                                    m_Red = (byte)HT_Memstr.ReadByte(); //red
                                    m_Grn = (byte)HT_Memstr.ReadByte(); //green
                                    m_Blu = (byte)HT_Memstr.ReadByte(); // Blue
                                    // Consumes the fourth byte so the next read starts at the next
                                    // pixel's first byte.
                                    HT_Memstr.ReadByte();
                                    m_Blu = (byte)(m_Blu * sat_mode);
                                    m_Grn = (byte)(m_Grn * sat_mode);
                                    m_Red = (byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                    Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                    ScratchInt++;
                                }
                            }
                        }
                        break;
                    case GL_DRM_BGRA_PNT: // BGRA Data
                        {
                            for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                            {
                                ByteProg = 4 * (y * m_ImgX);
                                HT_Memstr.Position = ByteProg;
                                for (int x = 0; x <= m_ImgX - 1; x++)
                                {
                                    Xdeflection = (float)x / m_ImgX * m_windowWidth;

                                    m_Blu = (byte)HT_Memstr.ReadByte(); // Blue
                                    m_Grn = (byte)HT_Memstr.ReadByte(); //green
                                    m_Red = (byte)HT_Memstr.ReadByte(); //red
                                    // Consumes the unused fourth byte to keep reads aligned on
                                    // four-byte pixels.
                                    HT_Memstr.ReadByte();
                                    m_Blu = (byte)(m_Blu * sat_mode);
                                    m_Grn = (byte)(m_Grn * sat_mode);
                                    m_Red = (byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                    Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                    ScratchInt++;
                                }
                            }
                        }
                        break;
                    case GL_DRM_BMP: // BMP with out ABGR
                        {
                            for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                            {
                                // The row start includes BMP_OFFSET, so the header is skipped on
                                // every row seek, not only the first.
                                ByteProg = BMP_OFFSET + 4 * (y * m_ImgX);
                                HT_Memstr.Position = ByteProg;
                                for (int x = 0; x <= m_ImgX - 1; x++)
                                {
                                    Xdeflection = (float)x / m_ImgX * m_windowWidth;

                                    m_Blu = (byte)HT_Memstr.ReadByte(); // Blue
                                    m_Grn = (byte)HT_Memstr.ReadByte(); //green
                                    m_Red = (byte)HT_Memstr.ReadByte(); //red
                                    HT_Memstr.ReadByte();
                                    m_Blu = (byte)(m_Blu * sat_mode);
                                    m_Grn = (byte)(m_Grn * sat_mode);
                                    m_Red = (byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                    Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                    ScratchInt++;
                                }
                            }
                        }
                        break;
                    default:
                        MessageBox.Show("Wrong Method selected", "Wrong Method selected");
                        break;
                }
                DataPrep_Pub.SendtoMain(vBuffer2, _HT_id);
            }
            else if (HT_File != string.Empty)
            {
                // The bitmap header is read from the path before the existence and format checks
                // below.
                if (HT_File == string.Empty) { return; }
                Windows3XHeader FileHeader = new Windows3XHeader(HT_File);

                // The header's bits per pixel choose between the padded 24-bit row loop and the
                // unpadded 32-bit one.
                bool checkBPP24 = FileHeader.BitsPerPixel == 24;
                bool checkBPP32 = FileHeader.BitsPerPixel == 32;
                bool invalidBitmap = !FileHeader.IsBitmapValid(true);

                // Returns without sending anything if the file is missing, is not 24 or 32 bits
                // a pixel, or the header is not valid.
                if (!System.IO.File.Exists(HT_File) || (!checkBPP32 && !checkBPP24) || invalidBitmap == true)
                {
                    return;
                }

                // The file is opened only after the checks pass; the reader and the file are
                // closed in both branches below.
                System.IO.FileStream file = new System.IO.FileStream(HT_File, System.IO.FileMode.Open);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(file);
                ByteProg = BMP_OFFSET; // The first 54 bytes are contain the header.

                flag_buff = m_Config & GL_DRM_FLAG;
                Xdeflection = 0; Ydeflection = 0;

                reader.BaseStream.Position = BMP_OFFSET;   // skip header.

                // File data is converted only when the config format is GL_DRM_BMP; any other
                // format shows a message and sends the buffer without new vertices.
                if (flag_buff == GL_DRM_BMP) // A BitMap
                {
                    if (checkBPP24) // BPP 
                    {
                        // Row order in the file does not change the picture, because every vertex
                        // position comes from colour alone.
                        for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                        {
                            // Rows start right after the 54-byte header and are m_ImgX * 3
                            // bytes padded to a multiple of 4.
                            ByteProg = BMP_OFFSET + y * ((3 * m_ImgX + 3) & ~3u);
                            // Seeking per row skips both the padding and the rows left out by
                            // m_ScaleFactor: width 5 gives 15 data bytes and a 16-byte stride, so
                            // row 2 starts at BMP_OFFSET + 32.
                            reader.BaseStream.Position = ByteProg;
                            for (int x = 0; x <= m_ImgX - 1; x++)
                            {
                                Xdeflection = (float)x / m_ImgX * m_windowWidth;
                                m_Blu = reader.ReadByte(); // Blue
                                m_Grn = reader.ReadByte(); //green
                                m_Red = reader.ReadByte(); //red
                                m_Blu = (byte)(m_Blu * sat_mode);
                                m_Grn = (byte)(m_Grn * sat_mode);
                                m_Red = (byte)(m_Red * sat_mode);

                                m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                m_U = VTR_U * (m_Blu - m_Lum);
                                m_V = VTR_V * (m_Red - m_Lum);

                                Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                {
                                    vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                }
                                else
                                {
                                    vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                }
                                vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                ScratchInt++;
                            }
                        }
                    }
                    else if (checkBPP32)
                    {
                        for (int y = 0; y <= m_ImgY - 1; y = y + (int)m_ScaleFactor)
                        {
                            // A 32-bit pixel is four bytes, so each row is already a multiple of
                            // four and needs no padding term.
                            ByteProg = BMP_OFFSET + 4 * (y * m_ImgX);
                            reader.BaseStream.Position = ByteProg;
                            for (int x = 0; x <= m_ImgX - 1; x++)
                            {
                                Xdeflection = (float)x / m_ImgX * m_windowWidth;
                                m_Blu = reader.ReadByte(); // Blue
                                m_Grn = reader.ReadByte(); //green
                                m_Red = reader.ReadByte(); //red
                                // Skips the fourth byte of the pixel.
                                reader.ReadByte();
                                m_Blu = (byte)(m_Blu * sat_mode);
                                m_Grn = (byte)(m_Grn * sat_mode);
                                m_Red = (byte)(m_Red * sat_mode);

                                m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;

                                m_U = VTR_U * (m_Blu - m_Lum);
                                m_V = VTR_V * (m_Red - m_Lum);

                                Ydeflection = m_V / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;
                                Xdeflection = m_U / VTR_VISUAL_ADJ * (m_windowHeight / 2) * VTR_Saturation;

                                if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                {
                                    vBuffer2[0].ColData[ScratchInt].newVC(0.1f, 0.75f, 0.1f);
                                }
                                else
                                {
                                    vBuffer2[0].ColData[ScratchInt].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                }
                                vBuffer2[0].PosData[ScratchInt].newVP(Xdeflection, Ydeflection, 0f);
                                ScratchInt++;
                            }
                        }
                    }
                    reader.Close();
                    file.Close();
                }
                else
                {
                    MessageBox.Show("Wrong Input selected", "Using Bitmap, With Non-Bitmap Config selected");
                    reader.Close();
                    file.Close();
                }
                // Sent after either branch, so subscribers receive the buffer even when the config
                // did not match the file.
                DataPrep_Pub.SendtoMain(vBuffer2, _HT_id);
                // Clearing the path makes later calls skip this branch until a new path is set;
                // the early return above leaves the path in place, so a failing file is checked
                // again on the next call.
                HT_File = string.Empty;
            }
        }

        /// <summary>
        /// Function to do the OpenGL drawing, no data conversion is done here it purely draws!
        /// Renders the data passed from pre to OpenGL vertex.
        /// </summary>
        /// <returns>True or false is returned</returns>
        public override bool HT_Render()
        {
            // Makes this control's GL context current before any GL call, since the display lists
            // and state belong to it.
            GlControl.MakeCurrent();
            // Flags that new data is wanted on every call, whether or not a frame gets drawn.
            _HTRequestNewData = true;
            // When the ready flag is false nothing is drawn, the flag stays false and the method
            // still returns true.
            if (_HTisRendReady)
            {
                GL.PointSize(1.0f);
                GL.Disable(EnableCap.Texture2D);
                GL.ClearColor(Color.Black);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                // setting the camera
                Matrix4 lookat = Matrix4.LookAt(Cam_X, Cam_Y, m_Zdelta * (2.7f - Cam_Z), Cam_X, Cam_Y, 0, 0, 1, 0);
                GL.MatrixMode(MatrixMode.Modelview);
                // Loads the look-at matrix as the modelview; the camera looks down z at (Cam_X,
                // Cam_Y) from m_Zdelta * (2.7 - Cam_Z), so a larger Cam_Z brings it closer when
                // m_Zdelta is positive.
                GL.LoadMatrix(ref lookat);

                // Without GL_LAC_VTR_LIN each vertex is drawn as a point; with it each vertex
                // becomes a line to the origin, so Size vertices give Size segments.
                if ((m_Config & GL_LAC_VTR_LIN) == 0)
                {
                    GL.Begin(PrimitiveType.Points);
                    for (int i = 0; i < vBuffer2[0].Size; i++)
                    {
                        // The colour is set before each vertex, so each point keeps the colour
                        // stored at its index.
                        GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                        GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                    }
                    GL.End();
                }
                else
                {
                    GL.Begin(PrimitiveType.Lines);
                    for (int i = 0; i < vBuffer2[0].Size; i++)
                    {
                        GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                        GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                        // The origin closes each line pair, drawing a spoke from the centre out to
                        // the colour's position.
                        GL.Vertex3(0f, 0f, 0f);
                    }
                    GL.End();
                }

                // When the low two bits of m_Config equal 2 the stippled BT.709 target list is
                // replayed; any other value uses the solid BT.601 list.
                if ((m_Config & 3u) == 2u)
                {
                    // GL_LAC_BASE_FLAGS picks the graticule; if none of the three values matches,
                    // neither the graticule nor the targets are drawn.
                    switch (m_Config & GL_LAC_BASE_FLAGS)
                    {
                        case GL_LAC_PER:
                            GL.CallList(GridListTargets2);
                            GL.CallList(GridListPer);
                            break;
                        case GL_LAC_IRE:
                            GL.CallList(GridListTargets2);
                            GL.CallList(GridListIRE);
                            break;
                        case GL_LAC_RGB:
                            GL.CallList(GridListTargets2);
                            GL.CallList(GridListRGB);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (m_Config & GL_LAC_BASE_FLAGS)
                    {
                        case GL_LAC_PER:
                            GL.CallList(GridListTargets);
                            GL.CallList(GridListPer);
                            break;
                        case GL_LAC_IRE:
                            GL.CallList(GridListTargets);
                            GL.CallList(GridListIRE);
                            break;
                        case GL_LAC_RGB:
                            GL.CallList(GridListTargets);
                            GL.CallList(GridListRGB);
                            break;
                        default:
                            break;
                    }
                }
                // Leaves the current colour light gray after the frame.
                GL.Color3(0.8f, 0.8f, 0.8f);
                // Presents the finished frame by swapping the control's buffers.
                GlControl.SwapBuffers();
                return true;
            }
            else
            {
                _HTisRendReady = false;
                return true;
            }
        }

        /// <summary>
        /// Draws a supplied buffer instead of the prepared one; the array reference is stored in
        /// vBuffer2, so later HT_DataPrep calls write into that same array, and no context is made
        /// current here.
        /// </summary>
        public override bool HT_Render(ref VBO[] RenderData)
        {
            vBuffer2 = RenderData;
            GL.PointSize(1.0f);
            GL.Disable(EnableCap.Texture2D);
            GL.ClearColor(Color.Black);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            // setting the camera
            Matrix4 lookat = Matrix4.LookAt(Cam_X, Cam_Y, m_Zdelta * (2.7f - Cam_Z), Cam_X, Cam_Y, 0, 0, 1, 0);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref lookat);

            if ((m_Config & GL_LAC_VTR_LIN) == 0)
            {
                GL.Begin(PrimitiveType.Points);
                for (int i = 0; i < vBuffer2[0].Size; i++)
                {
                    GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                    GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                }
                GL.End();
            }
            else
            {
                GL.Begin(PrimitiveType.Lines);
                for (int i = 0; i < vBuffer2[0].Size; i++)
                {
                    GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                    GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                    GL.Vertex3(0f, 0f, 0f);
                }
                GL.End();
            }

            // This overload uses GridListTargets whatever the low two bits of m_Config hold.
            switch (m_Config & GL_LAC_BASE_FLAGS)
            {
                case GL_LAC_PER:
                    GL.CallList(GridListTargets);
                    GL.CallList(GridListPer);
                    break;
                case GL_LAC_IRE:
                    GL.CallList(GridListTargets);
                    GL.CallList(GridListIRE);
                    break;
                case GL_LAC_RGB:
                    GL.CallList(GridListTargets);
                    GL.CallList(GridListRGB);
                    break;
                default:
                    break;
            }
            GL.Color3(0.8f, 0.8f, 0.8f);
            GlControl.SwapBuffers();

            return true;
        }
        /// <summary>
        /// Internal function to plc the colour target boxes. 
        /// </summary>
        /// <param name="Red">A colour value between 0-255</param>
        /// <param name="Green">A colour value between 0-255</param>
        /// <param name="Blue">A colour value between 0-255</param>
        /// <param name="Char">Strings to find out colour, R, G, B, Y, C, M</param>
        /// <param name="bHD">Pass true to use the high defininition constistant, or false for normal defined colour matrix.</param>
        protected void YUVTargets(float Red, float Green, float Blue, string Char, bool bHD = false)
        {
            // Dividing by 382.5 dims each target: a component of 255 maps to about 0.67.
            GL.Color3(Red / 382.5f, Green / 382.5f, Blue / 382.5f);

            float barExtent = VTR_MINI_TAR;
            barExtent = 2.3675675f * barExtent - 1.7567568f; // converting degrees to the HEX value display
            // Half-length of the bar across the target and of the gap in the side lines, scaled
            // into window units by VTR_VISUAL_ADJ and the window height.
            barExtent = barExtent / VTR_VISUAL_ADJ * m_windowHeight;
            float Lum; // yy
            // bHD chooses BT.709 luma weights; otherwise BT.601 weights are used.
            if (bHD)
            {
                // Luma and channels are scaled by sat_mode so the targets follow the 75% setting.
                Lum = ((0.2126f) * Red * sat_mode) + ((0.7152f) * Green * sat_mode) + ((0.0722f) * Blue * sat_mode); // high def
            }
            else
            {
                Lum = ((0.299f) * Red * sat_mode) + ((0.587f) * Green * sat_mode) + ((0.114f) * Blue * sat_mode); // standard def
            }
            // Uses the same VTR_U and VTR_V scaling as HT_DataPrep, but with the luma chosen above
            // and no offset, and with channels scaled by sat_mode.
            m_U = VTR_U * (Blue * sat_mode - Lum);
            m_V = VTR_V * (Red * sat_mode - Lum);

            // Length of the (U, V) vector, scaled the same way as the data positions, so the
            // target sits at the distance that colour's points reach.
            float rad = (float)Math.Sqrt(m_U * m_U + m_V * m_V);
            rad = rad / VTR_VISUAL_ADJ * (m_windowHeight / 2);

            // Atan2 gives radians from -π to π measured from the +U axis; they are turned into
            // degrees for GL.Rotate and the disk helper calls.
            float angle = (float)Math.Atan2(m_V, m_U);
            angle = (angle * 180) / (float)PI;

            // main circle target
            gluPartialDisk(rad - 0.5f, 4, -1 * ((angle - 88) + VTR_MINI_TAR), 5, 0f);

            // bar in circle
            GL.PushMatrix();
            // Rotating by angle lines the +x axis up with the target direction, so the bar drawn
            // along x straddles rad by barExtent plus 0.5 on each side.
            GL.Rotate(angle, 0f, 0f, 1f);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(rad - 0.5f - barExtent, 0f, 0f);
            GL.Vertex3(rad + 0.5f + barExtent, 0f, 0f);
            GL.End();
            GL.PopMatrix();

            // out side lines
            float MinX = 0.25f;
            float MinY = 1;
            gluPartialDisk((rad) * 1.2f - 0.5f, 4, -1 * ((angle - 90) - VTR_MINI_TAR * MinX), 10 - VTR_MINI_TAR * MinY, 0f);
            gluPartialDisk((rad) * 1.2f - 0.5f, 4, -1 * ((angle - 90) + VTR_MINI_TAR * MinX), (10 - VTR_MINI_TAR * MinY) * -1, 0f);

            gluPartialDisk((rad) * 0.8f - 0.5f, 4, -1 * ((angle - 90) - VTR_MINI_TAR * MinX), 10 - VTR_MINI_TAR * MinY, 0f);
            gluPartialDisk((rad) * 0.8f - 0.5f, 4, -1 * ((angle - 90) + VTR_MINI_TAR * MinX), (10 - VTR_MINI_TAR * MinY) * -1, 0f);

            GL.PushMatrix();
            // Radial side lines at angle - 10 degrees. The rotation by 20 below puts the second set
            // at angle + 10. Each line leaves a gap of barExtent around the target radius.
            GL.Rotate(angle - (10), 0f, 0f, 1f);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3((rad) * 1.2f + 0.5f, 0f, 0f);
            GL.Vertex3((rad) * 1.0f + 0.5f + barExtent, 0f, 0f);

            GL.Vertex3((rad) * 1.0f + 0.5f - barExtent, 0f, 0f);
            GL.Vertex3((rad) * 0.8f - 0.5f, 0f, 0f);
            GL.End();

            // Rotates a further 20 degrees from angle - 10, landing at angle + 10, and draws the
            // same two segments there.
            GL.Rotate((20), 0f, 0f, 1f);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3((rad) * 1.2f + 0.5f, 0f, 0f);
            GL.Vertex3((rad) * 1.0f + 0.5f + barExtent, 0f, 0f);

            GL.Vertex3((rad) * 1.0f + 0.5f - barExtent, 0f, 0f);
            GL.Vertex3((rad) * 0.8f - 0.5f, 0f, 0f);
            GL.End();

            // Restores the matrix, so the next target starts from the unrotated frame.
            GL.PopMatrix();
        }

        #endregion
        /// <summary>
        /// Shutdowns the scope.
        /// </summary>
        /// <returns>true</returns>
        public override bool Shutdown()
        {
            // Base cleanup runs first, then the two list ids declared in this class are freed.
            base.Shutdown();
            GL.DeleteLists(GridListTargets, 1);
            GL.DeleteLists(GridListTargets2, 1);
            // any more needed extras can be put here.
            return true;
        }

        /// <summary>
        /// Draws a white X between the window corners, prints a text string with QuickFont, then
        /// swaps buffers; it uses none of the vertex data.
        /// </summary>
        protected override void DrawX()
        {
            GL.ClearColor(Color.Black);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            // The camera is centred over the middle of the window rectangle at a distance of
            // m_Zdelta * 2.7, looking down z.
            Matrix4 lookat = Matrix4.LookAt(m_windowWidth / 2, m_windowHeight / 2, m_Zdelta * 2.7f,
                m_windowWidth / 2, m_windowHeight / 2, 0, 0, 1, 0);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref lookat);

            GL.Begin(PrimitiveType.Lines);
            GL.Color3(Color.White);
            // Two lines join opposite corners of the rectangle from (0, 0) to (m_windowWidth,
            // m_windowHeight).
            GL.Vertex3(0, 0, 0);
            GL.Vertex3(m_windowWidth, m_windowHeight, 0);
            GL.Vertex3(0, m_windowHeight, 0);
            GL.Vertex3(m_windowWidth, 0, 0);
            GL.End();

            // The font is built on each call and disposed after the string is printed.
            Font DrawFont = new Font("Times New Roman", 12);
            QFontRenderOptions OP = new QFontRenderOptions();
            QFont test = new QFont(DrawFont);
            test.Print("test");
            DrawFont.Dispose();


            GlControl.SwapBuffers();

        }
    }
}
