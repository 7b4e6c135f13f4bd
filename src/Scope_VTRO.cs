/*
 * Plots each sampled pixel of an image as a point whose position is its pair of color-difference
 * values, so the image forms a vectorscope trace over a circular graticule with color targets.
 * Init checks the image size and compiles the OpenGL display lists for targets and graticules.
 * SelectConfig sets the configuration bits and the saturation multiplier that the other methods
 * read. HT_DataPrep converts pixels from a byte array, a memory stream or a bitmap file into the
 * shared vBuffer2 and passes it to the publisher, and the HT_Render overloads draw that buffer and
 * then the compiled lists. Render converts and draws straight from a byte array in one pass, and
 * it, HT_DataPrep and YUVTargets all use the inherited m_U and m_V fields as scratch values.
 */
using System;

using System.Drawing; //Required for Color structures
using System.Windows.Forms; // Required to bring the Message Box class into scope

//Required OpenGL Toolkit references
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.IO;
using OpenTK.Input;
using QuickFont;


namespace ScopeGLTools
{
    /// <summary>
    /// The render paths call display lists that Init compiles, and OpenGL calls need a current
    /// context, so Init has to run with the GL control's context current before any frame is drawn.
    /// Image size, configuration and the converted buffer are instance state that all the methods
    /// share.
    /// </summary>
    public class Scope_VTRO : ScopeBase
    {
        //Memory for the scope scale
        protected int GridListTargets;
        /// <summary>
        /// Holds the id of the target list that Init compiles with bHD set; GridListTargets holds
        /// the list built with the other luma weights. Both keep the int default of 0 until Init
        /// allocates them, and Init reads a nonzero id as a list to delete before it compiles a new
        /// one.
        /// </summary>
        protected int GridListTargets2;


        /// <summary>
        /// Multiplier applied to every R, G and B byte before conversion, and to the target colors
        /// when Init compiles them. SelectConfig sets it to 1, or to 0.75 when GL_LUM_VTR_75 is
        /// set.
        /// </summary>
        protected float sat_mode = 1f;

        //Constructors
        public Scope_VTRO(ref GLControl GL_Display)
        {
            // This overload creates its own publisher and attaches the inherited
            // DataPrep_Pub_PrepResult_Event handler to it. Results sent through SendtoMain
            // therefore come back to this same object.
            GlControl = GL_Display;
            DataPrep_Pub = new PreData_Publisher();
            DataPrep_Pub.PrepResult_Event += DataPrep_Pub_PrepResult_Event;

            //Initialize all local variables
            m_Config = GL_DRM_BMP | GL_LAC_IRE | GL_LOD_MED | GL_LUM_YUV;
            GridListPer = 0;
            GridListIRE = 0;
            GridListRGB = 0;

            LockScale = 0;
            m_ScaleFactor = 1;
            count = 0.0f;
            m_fontListBase = 0;
            ScopeFunctionName = ScopeMode.VTR;
            // vBuffer2 holds one VBO, and every read and write in this class goes through index 0.
            vBuffer2 = new VBO[1];
            vBuffer2[0] = new VBO(0);

            ScopeSet = ScopeType.Video;
            bCam_Move = true;
        }
        /// <summary>
        /// Shares the publisher that the caller passes in and attaches no handler, so results go to
        /// whatever already listens on it. The rest of the setup matches the first constructor.
        /// </summary>
        public Scope_VTRO(ref GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
        {
            GlControl = GL_Display;

            DataPrep_Pub = HT_Data_Pub;

            //Initialize all local variables
            m_Config = GL_DRM_BMP | GL_LAC_IRE | GL_LOD_MED | GL_LUM_YUV;
            GridListPer = 0;
            GridListIRE = 0;
            GridListRGB = 0;

            LockScale = 0;
            m_ScaleFactor = 1;
            count = 0.0f;
            m_fontListBase = 0;
            ScopeFunctionName = ScopeMode.VTR;
            vBuffer2 = new VBO[1];
            vBuffer2[0] = new VBO(0);

            ScopeSet = ScopeType.Video;
            bCam_Move = true;
        }
     
        /// <summary>
        /// Sets GL state, checks the sizes, stores them, runs Setup and VBO_setup, and then
        /// rebuilds five display lists: two target sets and three graticules. It returns false for
        /// an odd width or height and true after the lists are compiled.
        /// </summary>
        public override bool Init(uint ImgSizeX, uint ImgSizeY)
        {
            //Set Color Array for various colors used in the rendering
            Color robot_grey = System.Drawing.Color.FromArgb(96, 96, 96);

            float radius = 0.0f;

            //Init Enviroments and OpenGL
            GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);
            GL.ClearColor(0.0f, 0.0f, 0.0f, 0.0f);

            GL.PointSize(1.5f);
            GL.ClearColor(0.0f, 0.0f, 0.0f, 0.0f);

            GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);

            //Check for error in the input data
            if (ImgSizeX % 2 != 0)
            {
                // An odd width or height is rejected only after the GL state above has been set,
                // so a failed call still changes point size, polygon mode and clear color. For
                // example, 641 x 480 returns false here and leaves m_ImgX and m_ImgY unchanged.
                System.Windows.Forms.MessageBox.Show("Invalid Input", "Data Error");
                return false;
            }
            if (ImgSizeY % 2 != 0)
            {
                System.Windows.Forms.MessageBox.Show("Invalid Input", "Data Error");
                return false;
            }
            // The sizes are stored before Setup and VBO_setup run. Every loop in HT_DataPrep and
            // Render iterates over these two values.
            m_ImgX = ImgSizeX;
            m_ImgY = ImgSizeY;

            Setup();


            VBO_setup();

            // A nonzero id means an earlier Init compiled that list. Deleting it first means a
            // second Init does not leave the old list allocated next to the new one.
            if (GridListTargets != 0) { GL.DeleteLists(GridListTargets, 1); } //Check for overwriting list;
            if (GridListTargets2 != 0) { GL.DeleteLists(GridListTargets2, 1); } //Check for overwriting list;
            if (GridListPer != 0) { GL.DeleteLists(GridListPer, 1); }; //Check for overwriting list;
            if (GridListIRE != 0) { GL.DeleteLists(GridListIRE, 1); }; //Check for overwriting list;
            if (GridListRGB != 0) { GL.DeleteLists(GridListRGB, 1); }; //Check for overwriting list;
            Single degrees;

            degrees = 33;

            // Calls between NewList and EndList are recorded, not drawn at once, and the values of
            // m_windowHeight and sat_mode are frozen at this moment. A later change to either
            // shows up in the lists only when they are compiled again.
            GridListTargets = GL.GenLists(1);
            GL.NewList(GridListTargets, ListMode.Compile);
            // The first target set is built with bHD left false, so each target's luma uses the
            // 0.299/0.587/0.114 weights.
            YUVTargets(255, 0, 0, "R");
            YUVTargets(0, 255, 0, "G");
            YUVTargets(0, 0, 255, "B");
            YUVTargets(255, 255, 0, "Y");
            YUVTargets(0, 255, 255, "C");
            YUVTargets(255, 0, 255, "M");
            // The line width is set inside the list, so each call of the list resets it to 1
            // before the axes are drawn.
            GL.LineWidth(1);
            //Draw (I).
            //
            GL.Color3(robot_grey);
            GL.Begin(PrimitiveType.Lines);
            // The axes run from minus to plus half the window height through the origin. With
            // m_windowHeight 400 they span -200 to 200, the same half-height scale HT_DataPrep
            // uses for pixel offsets, so the axis ends meet the outer graticule ring.
            GL.Vertex3(0, (m_windowHeight / 2f) * -1, 0);
            GL.Vertex3(0, (m_windowHeight / 2f) * 1, 0);
            GL.Vertex3((m_windowHeight / 2f) * -1, 0, 0);
            GL.Vertex3((m_windowHeight / 2f) * 1, 0, 0);
            GL.End();

            //Cross hatch
            GL.PushMatrix();
            // The cross hatch is drawn in a frame rotated by degrees, and the rotation is undone
            // before PopMatrix. Each axis keeps a gap between -0.5 and +0.5 of the radius.
            GL.Rotate(degrees, 0, 0, 1);
            // Line smoothing is turned on only for the hatch and turned off again before the list
            // ends, so the following lists start with it disabled.
            GL.Enable(EnableCap.LineSmooth);

            GL.Begin(PrimitiveType.Lines);
            // Each hatch axis is made of two segments, from full to half radius and from minus
            // half to minus full, which leaves the center open. With a half-height of 200, x runs
            // 200 to 100 and -100 to -200, and the same spans are drawn on y.
            GL.Vertex3((m_windowHeight / 2f) * 1, 0, 0);
            GL.Vertex3((m_windowHeight / 2f) * .5f, 0, 0);
            GL.Vertex3((m_windowHeight / 2f) * -.5f, 0, 0);
            GL.Vertex3((m_windowHeight / 2f) * -1, 0, 0);

            GL.Vertex3(0, (m_windowHeight / 2f) * 1, 0);
            GL.Vertex3(0, (m_windowHeight / 2f) * .5f, 0);
            GL.Vertex3(0, (m_windowHeight / 2f) * -.5f, 0);
            GL.Vertex3(0, (m_windowHeight / 2f) * -1, 0);
            GL.End();

            GL.Disable(EnableCap.LineSmooth);
            GL.Rotate(-degrees, 0, 0, 1);

            GL.PopMatrix();
            GL.EndList();

            //Display list 2
            GridListTargets2 = GL.GenLists(1);
            GL.NewList(GridListTargets2, ListMode.Compile);
            YUVTargets(255, 0, 0, "R", true);
            YUVTargets(0, 255, 0, "G", true);
            YUVTargets(0, 0, 255, "B", true);
            YUVTargets(255, 255, 0, "Y", true);
            YUVTargets(0, 255, 255, "C", true);
            YUVTargets(255, 0, 255, "M", true);

            GL.Color3(robot_grey);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(0, (m_windowHeight / 2f) * -1, 0);
            GL.Vertex3(0, (m_windowHeight / 2f) * 1, 0);
            GL.Vertex3((m_windowHeight / 2f) * -1, 0, 0);
            GL.Vertex3((m_windowHeight / 2f) * 1, 0, 0);
            GL.End();

            // A darker grey than robot_grey, so the stippled hatch stands back from the solid
            // axes.
            GL.Color3(0.25098040f, 0.25098040f, 0.25098040f);
            GL.PushMatrix();
            GL.Rotate(degrees, 0, 0, 1);
            GL.Enable(EnableCap.LineStipple);
            GL.Enable(EnableCap.LineSmooth);
            // A stipple factor of 2 stretches each bit of the pattern over two pixels. Stippling
            // and smoothing are both disabled before EndList, so running this list does not leave
            // them enabled for drawing that follows it.
            GL.LineStipple(2, 52428);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3((m_windowHeight / 2f) * 1, 0, 0);
            GL.Vertex3((m_windowHeight / 2f) * -1, 0, 0);
            GL.End();

            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(0, (m_windowHeight / 2f) * 1, 0);
            GL.Vertex3(0, (m_windowHeight / 2f) * -1, 0);
            GL.End();


            GL.Disable(EnableCap.LineStipple);
            GL.Disable(EnableCap.LineSmooth);
            GL.Rotate(-degrees, 0, 0, 1);
            GL.PopMatrix();
            GL.EndList();

            //Vector Graticule
            GridListPer = GL.GenLists(1);
            // The graticule is two gluDisk calls in robot_grey. The first is at the full
            // half-height, where the axis ends lie, and the second is at half of that.
            GL.NewList(GridListPer, ListMode.Compile);
            GL.Color3(robot_grey);
            radius = 1.00f * (m_windowHeight / 2f);
            // Abs keeps the radius from going negative if m_windowHeight is negative.
            radius = Math.Abs(radius);
            gluDisk(radius, 72, 0.00f);
            radius = 0.5f * (m_windowHeight / 2f);
            radius = Math.Abs(radius);
            gluDisk(radius, 36, 0.00f);
            GL.EndList();

            //IRE Graticule
            GridListIRE = GL.GenLists(1);
            // This list and the RGB list below are compiled with the same calls as GridListPer.
            // Choosing among the three in the render switches therefore draws the same two rings.
            GL.NewList(GridListIRE, ListMode.Compile);
            GL.Color3(robot_grey);
            radius = 1.00f * (m_windowHeight / 2f);
            radius = Math.Abs(radius);
            gluDisk(radius, 72, 0.00f);
            radius = 0.5f * (m_windowHeight / 2f);
            radius = Math.Abs(radius);
            gluDisk(radius, 36, 0.00f);
            GL.EndList();

            //RGB Graticule
            GridListRGB = GL.GenLists(1);
            GL.NewList(GridListRGB, ListMode.Compile);
            GL.Color3(robot_grey);
            radius = 1.00f * (m_windowHeight / 2f);
            radius = Math.Abs(radius);
            gluDisk(radius, 72, 0.00f);
            radius = 0.5f * (m_windowHeight / 2f);
            radius = Math.Abs(radius);
            gluDisk(radius, 36, 0.00f);
            GL.EndList();
         
            return true;
        }

        public override void SelectConfig(uint selection)
        {
           
            // The stored bits drive the layout switch, the mono-color test and the point or line
            // choice in the other methods.
            m_Config = selection;
            // sat_mode is reset before the flag test, so clearing GL_LUM_VTR_75 brings it back to
            // 1. Display lists compiled earlier keep the old value, because nothing here rebuilds
            // them.
            sat_mode = 1f;
          
            if ((m_Config & GL_LUM_VTR_75) == GL_LUM_VTR_75)
            {
                sat_mode = 0.75f;
            }

            // The base class receives the same bits after sat_mode is settled.
            base.SelectConfig(m_Config);
      
        }
        /// <summary>
        /// Sources are tried in a fixed order: HT_Byte, then HT_Memstr, then HT_File, and a call
        /// uses only the first one that is present. Each sampled pixel becomes one entry at index
        /// iii of vBuffer2[0], with rows stepped by m_ScaleFactor and every column read. For m_ImgX
        /// 640, m_ImgY 480 and m_ScaleFactor 2 that is 240 rows and 153600 entries, so the buffer
        /// needs at least that many slots.
        /// </summary>
        public override void HT_DataPrep()
        {
            // iii counts written entries across all rows and is not reset between rows, so the
            // entries follow row-major sampling order.
            int iii = 0;
            long len = BMP_OFFSET;  //54 bytes long
            uint opt;
            float YUVRatioV, YUVRatioH;

            // Deal with Var input
            if (HT_Byte != null)
            {
                // Only the GL_DRM_FLAG bits choose the pixel layout; the GL_LAC_VTR_GRN bit is
                // tested again for each pixel.
                opt = m_Config & GL_DRM_FLAG;
                YUVRatioH = 0;
                YUVRatioV = 0;
                switch (opt){
                    // Packed 3-byte pixels in red, green, blue order, with no row padding and no
                    // header.
                    case GL_DRM_RGB_PNT:
                        {
                            for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                            {
                                for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                                {
                                    // For column 2 of row 1 in a 640-wide image the offset is (2 +
                                    // 640) * 3 = 1926, which holds red, with green at 1927 and
                                    // blue at 1928.
                                    len = (ii + (ij * m_ImgX)) * 3;
                                    YUVRatioH = (((float)ii) / (m_ImgX) * m_windowWidth);
                                   
                                   
                                    m_Red = HT_Byte[len + 0];
                                    m_Grn = HT_Byte[len + 1];
                                    m_Blu = HT_Byte[len + 2];
                                   
                                    // Scaling truncates back to a byte: at sat_mode 0.75, 255
                                    // becomes 191 and 200 becomes 150, and at 1 the value is
                                    // unchanged. The point color written below uses these scaled
                                    // values as well.
                                    m_Blu = (Byte)(m_Blu * sat_mode);
                                    m_Grn = (Byte)(m_Grn * sat_mode);
                                    m_Red = (Byte)(m_Red * sat_mode);

                                    // Luma is a weighted sum of the scaled channels plus an
                                    // offset, all from inherited coefficients. U and V are the
                                    // blue and red differences from that luma, each multiplied by
                                    // its own gain.
                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn  + m_Lum_B * m_Blu + m_Lum_Offset ;
                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);
                                    // Both offsets share one scale, value / VTR_VISUAL_ADJ times
                                    // half the window height times VTR_Saturation. With
                                    // m_windowHeight 400, a pixel whose m_V / VTR_VISUAL_ADJ *
                                    // VTR_Saturation is 0.5 lands at y = 100, halfway to the outer
                                    // ring; U sets x the same way.
                                    YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f)* VTR_Saturation;

                                    // With GL_LAC_VTR_GRN set, every point gets the same fixed
                                    // green. Otherwise each point keeps its own scaled color,
                                    // divided by 255 into the 0..1 range.
                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {  //White.
                                        vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[iii].newVC( (float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    // Position depends only on the pixel's color, so two pixels of
                                    // equal color plot on the same spot wherever they are in the
                                    // image.
                                    vBuffer2[0].PosData[iii].newVP( YUVRatioH, YUVRatioV, 0f);
                                    
                                    iii++;
                                }
                            }
                        }
                        break;

                    // The same conversion as the RGB case, with blue first in each triple.
                    case GL_DRM_BGR_PNT:
                        {
                            for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                            {
                                for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                                {
                                    len = (ii + (ij * m_ImgX)) * 3;
                                    YUVRatioH = (((float)ii) / (m_ImgX) * m_windowWidth);
                                  

                                    m_Blu = HT_Byte[len + 0];
                                    m_Grn = HT_Byte[len + 1];
                                    m_Red = HT_Byte[len + 2];
                                    m_Blu = (Byte)(m_Blu * sat_mode);
                                    m_Grn = (Byte)(m_Grn * sat_mode);
                                    m_Red = (Byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);
                                    YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {  //White.
                                        vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[iii].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                    iii++;
                                }
                            }
                        }
                        break;
                    // Four bytes per pixel with red first. The offset steps past the fourth byte,
                    // which is never read.
                    case GL_DRM_RGBA_PNT:
                        {
                            for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                            {
                                for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                                {
                                    len = (ii + (ij * m_ImgX)) * 4;
                                    YUVRatioH = (((float)ii) / (m_ImgX) * m_windowWidth);
                                  

                                    m_Red = HT_Byte[len + 0];
                                    m_Grn = HT_Byte[len + 1];
                                    m_Blu = HT_Byte[len + 2];
                                    m_Blu = (Byte)(m_Blu * sat_mode);
                                    m_Grn = (Byte)(m_Grn * sat_mode);
                                    m_Red = (Byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);
                                    YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {  //White.                                                                           
                                        vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[iii].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                    iii++;
                                }
                            }
                        }
                        break;
                    // Four bytes per pixel with blue first. As in the RGBA case, the fourth byte
                    // only adds to the stride.
                    case GL_DRM_BGRA_PNT:
                        {
                            for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                            {
                                for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                                {
                                    len = (ii + (ij * m_ImgX)) * 4;
                                    YUVRatioH = (((float)ii) / (m_ImgX) * m_windowWidth);
                                 

                                    m_Blu = HT_Byte[len + 0];
                                    m_Grn = HT_Byte[len + 1];
                                    m_Red = HT_Byte[len + 2];
                                    m_Blu = (Byte)(m_Blu * sat_mode);
                                    m_Grn = (Byte)(m_Grn * sat_mode);
                                    m_Red = (Byte)(m_Red * sat_mode);


                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);
                                    YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {  //White.
                                        vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[iii].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                    iii++;
                                }
                            }
                        }
                        break;
                    // A byte array holding a whole 32-bit bitmap: pixel data starts BMP_OFFSET
                    // bytes in, with four bytes per pixel in blue, green, red order. This source
                    // has no 24-bit variant.
                    case GL_DRM_BMP:
                        {
                            for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                            {
                                for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                                {
                                    len = (ii + (ij * m_ImgX)) * 4 + BMP_OFFSET;
                                    YUVRatioH = (((float)ii) / (m_ImgX) * m_windowWidth);
                                    m_Blu = HT_Byte[len + 0];
                                    m_Grn = HT_Byte[len + 1];
                                    m_Red = HT_Byte[len + 2];
                                    m_Blu = (Byte)(m_Blu * sat_mode);
                                    m_Grn = (Byte)(m_Grn * sat_mode);
                                    m_Red = (Byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);
                                    YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {  //White.
                                        vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[iii].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                    iii++;
                                }
                            }
                        }
                        break;
                    // Any other layout value shows a message and writes no entries, but the
                    // publish below still runs with whatever vBuffer2 already held.
                    default:
                        MessageBox.Show("Wrong Method selected", "Wrong Method selected");
                        break;
                }
                // vBuffer2 is handed over with _HT_id whatever the switch did. It is the same
                // array that later calls keep writing into.
                DataPrep_Pub.SendtoMain(vBuffer2, _HT_id);
            }
            else if (HT_Memstr != null)
            { //Check for byte array
                // The stream holds the same layouts as the byte-array branch. Reads here are
                // positional and sequential, not indexed.
                opt = m_Config & GL_DRM_FLAG;
                YUVRatioH = 0;
                YUVRatioV = 0;
                switch (opt)
                {
                    case GL_DRM_RGB_PNT:
                        {
                            for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                            {
                                // The stream is placed at the start of each sampled row, which
                                // jumps over the rows that m_ScaleFactor skips. Within a row the
                                // bytes are read in sequence.
                                len = ij * m_ImgX * 3;
                                HT_Memstr.Position = len;
                                for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                                {
                                    // ReadByte returns -1 at the end of the stream, and the cast
                                    // turns that into 255, so a short stream yields points instead
                                    // of an exception.
                                    m_Red = (Byte)(HT_Memstr.ReadByte());
                                    m_Grn = (Byte)(HT_Memstr.ReadByte());
                                    m_Blu = (Byte)(HT_Memstr.ReadByte());
                                    m_Blu = (Byte)(m_Blu * sat_mode);
                                    m_Grn = (Byte)(m_Grn * sat_mode);
                                    m_Red = (Byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                             YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {  //White.
                                        vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[iii].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                    iii++;
                                }
                            }
                        }
                        break;

                    // Blue is read first here; the rest of the conversion matches the RGB stream
                    // case.
                    case GL_DRM_BGR_PNT:
                        {
                            for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                            {
                                len = ij * m_ImgX * 3;
                                HT_Memstr.Position = len;
                                for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                                {
                                    m_Blu = (Byte)(HT_Memstr.ReadByte());
                                    m_Grn = (Byte)(HT_Memstr.ReadByte());
                                    m_Red = (Byte)(HT_Memstr.ReadByte());
                                    m_Blu = (Byte)(m_Blu * sat_mode);
                                    m_Grn = (Byte)(m_Grn * sat_mode);
                                    m_Red = (Byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    
                                   YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {  //White.
                                        vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[iii].newVC( (float)m_Red/255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                    iii++;
                                }
                            }
                        }
                        break;
                    case GL_DRM_RGBA_PNT:
                        {
                            for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                            {
                                len = ij * m_ImgX * 4;
                                HT_Memstr.Position = len;
                                for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                                {
                                    YUVRatioH = (((float)ii) / (m_ImgX) * m_windowWidth);

                                    m_Red = (Byte)HT_Memstr.ReadByte();
                                    m_Grn = (Byte)HT_Memstr.ReadByte();
                                    m_Blu = (Byte)HT_Memstr.ReadByte();
                                    // The fourth byte is read and dropped, so the next pixel
                                    // starts on its own first byte.
                                    HT_Memstr.ReadByte();
                                    m_Blu = (Byte)(m_Blu * sat_mode);
                                    m_Grn = (Byte)(m_Grn * sat_mode);
                                    m_Red = (Byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {  //White.
                                        vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[iii].newVC( (float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                    iii++;
                                }
                            }
                        }
                        break;
                    case GL_DRM_BGRA_PNT:
                        {
                            for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                            {
                                len = ij * m_ImgX * 4;
                                HT_Memstr.Position = len;
                                for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                                {
                                    YUVRatioH = (((float)ii) / (m_ImgX) * m_windowWidth);


                                    m_Blu = (Byte)HT_Memstr.ReadByte();
                                    m_Grn = (Byte)HT_Memstr.ReadByte();
                                    m_Red = (Byte)HT_Memstr.ReadByte();
                                    HT_Memstr.ReadByte();
                                    m_Blu = (Byte)(m_Blu * sat_mode);
                                    m_Grn = (Byte)(m_Grn * sat_mode);
                                    m_Red = (Byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {  //White.
                                        vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[iii].newVC( (float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                    iii++;
                                }
                            }
                        }
                        break;
                    case GL_DRM_BMP:
                        {
                            for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                            {
                                // Rows start at BMP_OFFSET plus 4 * m_ImgX bytes per row, so row 3
                                // of a 100-wide image begins at BMP_OFFSET + 1200.
                                len = BMP_OFFSET + ij * m_ImgX * 4;
                                HT_Memstr.Position = len;
                                for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                                {
                                    YUVRatioH = (((float)ii) / (m_ImgX) * m_windowWidth);
                                    m_Blu = (Byte)HT_Memstr.ReadByte();
                                    m_Grn = (Byte)HT_Memstr.ReadByte();
                                    m_Red = (Byte)HT_Memstr.ReadByte();
                                    HT_Memstr.ReadByte();
                                    m_Blu = (Byte)(m_Blu * sat_mode);
                                    m_Grn = (Byte)(m_Grn * sat_mode);
                                    m_Red = (Byte)(m_Red * sat_mode);

                                    m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                    m_U = VTR_U * (m_Blu - m_Lum);
                                    m_V = VTR_V * (m_Red - m_Lum);

                                    YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                    YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;

                                    if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                    {  //White.
                                        vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                    }
                                    else
                                    {
                                        vBuffer2[0].ColData[iii].newVC( (float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                    }
                                    vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                    iii++;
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
            else if (HT_File != String.Empty)
            {
                if (HT_File == String.Empty) return;
                // The header is read from the file path before the checks below, and only its bit
                // depth and validity decide whether pixels are read.
                BitmapHeader.Windows3XHeader hed = new BitmapHeader.Windows3XHeader(HT_File);
                bool Exists, c24b, c32b, InvalidBitmap;


                Exists = File.Exists(HT_File);
                c24b = (hed.BitsPerPixel == 24);
                c32b = (hed.BitsPerPixel == 32);
                InvalidBitmap = !hed.IsBitmapValid(true);
                // The method returns without reading when the file is missing, the header is not
                // a valid bitmap, or its depth is not the 24 or 32 bits handled further down.
                if (Exists != true || (c32b != true && c24b != true) || InvalidBitmap) { return; }


                // The stream and the reader are closed after the format branches below, including
                // after the wrong-config message.
                FileStream fs = new FileStream(HT_File, FileMode.Open);
                BinaryReader br = new BinaryReader(fs);

                len = BMP_OFFSET;  //54 Bytes long
                opt = m_Config & GL_DRM_FLAG;
                YUVRatioH = 0;
                YUVRatioV = 0;

                // Pixel data is taken to start at BMP_OFFSET; each row below sets its own position
                // again.
                br.BaseStream.Position = BMP_OFFSET;
                //Deal with var opts

                if (opt == GL_DRM_BMP)
                {
                    // Row and column counts come from m_ImgX and m_ImgY as set in Init, not from
                    // the header. BitsPerPixel picks only the 24-bit or 32-bit loop. Rows are
                    // taken in stored order, which changes which rows are sampled but not where a
                    // given color lands.
                    if (c24b == true)
                    {  //BMP 3 BYTE Version
                        for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                        {
                            // 24-bit rows are 3 * m_ImgX bytes padded to a multiple of 4.
                            // For example, with 638 columns, row 2 starts at 54 + 3832 = 3886.
                            len = BMP_OFFSET + (uint)(ij * ((m_ImgX * 3 + 3) & ~3u));
                            br.BaseStream.Position = len;
                            for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                            {
                                YUVRatioH = (((float)ii) / (m_ImgX) * m_windowWidth);

                                m_Blu = br.ReadByte();
                                m_Grn = br.ReadByte();
                                m_Red = br.ReadByte();
                                m_Blu = (Byte)(m_Blu * sat_mode);
                                m_Grn = (Byte)(m_Grn * sat_mode);
                                m_Red = (Byte)(m_Red * sat_mode);

                                m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                m_U = VTR_U * (m_Blu - m_Lum);
                                m_V = VTR_V * (m_Red - m_Lum);


                                YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;

                                if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                {  //White.
                                    vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                }
                                else
                                {
                                    vBuffer2[0].ColData[iii].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                }
                                vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                iii++;
                            }
                        }
                    }

                    else if (c32b == true)//32 BIT BMP version
                    {
                        for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                        {
                            // 32-bit rows are 4 * m_ImgX bytes, always a multiple of 4, so they
                            // need no padding term like the one in the 24-bit loop.
                            len = BMP_OFFSET + (uint)((ij * m_ImgX) * 4);
                            br.BaseStream.Position = len;
                            
                            for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                            {
                                YUVRatioH = (((float)ii) / (m_ImgX) * m_windowWidth);

                                m_Blu = br.ReadByte();
                                m_Grn = br.ReadByte();
                                m_Red = br.ReadByte();
                                // The fourth byte is read and dropped to keep each pixel aligned
                                // to its own first byte.
                                br.ReadByte(); //Skip final Byte
                                m_Blu = (Byte)(m_Blu * sat_mode);
                                m_Grn = (Byte)(m_Grn * sat_mode);
                                m_Red = (Byte)(m_Red * sat_mode);

                                m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                m_U = VTR_U * (m_Blu - m_Lum);
                                m_V = VTR_V * (m_Red - m_Lum);

                                YUVRatioV = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;
                                YUVRatioH = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f) * VTR_Saturation;

                                if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                {  //White.
                                    vBuffer2[0].ColData[iii].newVC( 0.1f, 0.75f, 0.1f);
                                }
                                else
                                {
                                    vBuffer2[0].ColData[iii].newVC((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                }
                                vBuffer2[0].PosData[iii].newVP(YUVRatioH, YUVRatioV, 0f);

                                iii++;
                            }
                        }
                    }
                }
                else
                {
                    // With a non-bitmap layout selected, nothing is read, but the file is still
                    // closed and the unchanged vBuffer2 is published.
                    MessageBox.Show("Wrong Input selected", "Using Bitmap, With Non-Bitmap Config selected");
                }




                br.Close();
                fs.Close();
                DataPrep_Pub.SendtoMain(vBuffer2, _HT_id);
                // Clearing the path makes the file a one-time source; a later call reads a file
                // again only after HT_File is set again.
                HT_File = String.Empty;
            }

        }

        /// <summary>
        /// This draws directly from aData with one Begin/End per pixel. Only four layouts are
        /// handled, and any other config value draws just the graticule.
        /// </summary>
        public override bool Render(ref Byte[] aData)
        {
            // Texturing is turned off so the points and lists draw in plain color.
            GL.Disable(EnableCap.Texture2D);
            GL.ClearColor(Color.Black);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            // This camera sits on the z axis at m_Zdelta * 2.7 and ignores Cam_X, Cam_Y and Cam_Z,
            // unlike the camera in the HT_Render overloads.
            Matrix4 Look = Matrix4.LookAt(0, 0, m_Zdelta * 2.7f, 0, 0, 0, 0, 1, 0);

            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref Look);


            uint opt;
            opt = m_Config & GL_DRM_FLAG;
            // This green is replaced by the per-pixel color before the first point is drawn.
            GL.Color3(0.1f, 0.8f, 0.1f);
            switch (opt)
            {
                case GL_DRM_RGB_PNT:
                    {
                        // The loops step rows by m_ScaleFactor and read every column, like
                        // HT_DataPrep, but they do not fill vBuffer2.
                        for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                        {
                            for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                            {
                                long len = (ii + (ij * m_ImgX)) * 3;
                                float Y = (((ii / m_ImgX) * m_windowWidth));


                                m_Red = aData[len + 0];
                                m_Grn = aData[len + 1];
                                m_Blu = aData[len + 2];
                                m_Blu = (Byte)(m_Blu * sat_mode);
                                m_Grn = (Byte)(m_Grn * sat_mode);
                                m_Red = (Byte)(m_Red * sat_mode);

                                m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                m_U = VTR_U * (m_Blu - m_Lum);
                                m_V = VTR_V * (m_Red - m_Lum);
                                // These offsets lack the VTR_Saturation factor that HT_DataPrep
                                // applies, so the same pixel plots at a different radius here
                                // whenever VTR_Saturation is not 1.
                                float V = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f);
                                float U = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f);



                                if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                {  //White.
                                    GL.Color3(0.1f, 0.75f, 0.1f);
                                }
                                else
                                {
                                    GL.Color3((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                }

                                GL.Begin(PrimitiveType.Points);
                                GL.Vertex3(U, V, 0);
                                GL.End();
                            }
                        }
                    }
                    break;
                case GL_DRM_RGBA_PNT:
                    {
                        for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                        {
                            for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                            {
                                long len = (ii + (ij * m_ImgX)) * 4;
                                float Y = (((ii / m_ImgX) * m_windowWidth));

                                m_Red = aData[len + 0];
                                m_Grn = aData[len + 1];
                                m_Blu = aData[len + 2];
                                m_Blu = (Byte)(m_Blu * sat_mode);
                                m_Grn = (Byte)(m_Grn * sat_mode);
                                m_Red = (Byte)(m_Red * sat_mode);

                                m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                m_U = VTR_U * (m_Blu - m_Lum);
                                m_V = VTR_V * (m_Red - m_Lum);

                                float V = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f);
                                float U = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f);


                                if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                {  //White.                                                      
                                    GL.Color3(0.1f, 0.75f, 0.1f);
                                }
                                else
                                {
                                    GL.Color3((float)m_Red / 255f, (float)m_Grn / 255f, (float)m_Blu / 255f);
                                }
                                GL.Begin(PrimitiveType.Points);
                                GL.Vertex3(U, V, 0);
                                GL.End();
                            }
                        }
                    }
                    break;
                case GL_DRM_BGR_PNT:
                    {
                        for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                        {
                            for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                            {
                                long len = (ii + (ij * m_ImgX)) * 3;
                                float Y = (((ii / m_ImgX) * m_windowWidth));


                                // For the BGR layouts, red is read from the third byte and blue
                                // from the first; the rest matches the RGB case.
                                m_Red = aData[len + 2];
                                m_Grn = aData[len + 1];
                                m_Blu = aData[len + 0];
                                m_Blu = (Byte)(m_Blu * sat_mode);
                                m_Grn = (Byte)(m_Grn * sat_mode);
                                m_Red = (Byte)(m_Red * sat_mode);

                                m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                m_U = VTR_U * (m_Blu - m_Lum);
                                m_V = VTR_V * (m_Red - m_Lum);

                                float V = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f);
                                float U = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f);


                                if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                {  //White.                                                                           
                                    GL.Color3(0.1f, 0.75f, 0.1f);
                                }
                                else
                                {
                                    GL.Color3((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                }
                                GL.Begin(PrimitiveType.Points);
                                GL.Vertex3(U, V, 0);
                                GL.End();
                            }
                        }
                    }
                    break;
                case GL_DRM_BGRA_PNT:
                    {
                        for (uint ij = 0; ij <= (m_ImgY - 1); ij = ij + m_ScaleFactor)
                        {
                            for (uint ii = 0; ii <= (m_ImgX - 1); ii++)
                            {
                                long len = (ii + (ij * m_ImgX)) * 4;
                                float Y = (((ii / m_ImgX) * m_windowWidth));


                                m_Red = aData[len + 2];
                                m_Grn = aData[len + 1];
                                m_Blu = aData[len + 0];
                                m_Blu = (Byte)(m_Blu * sat_mode);
                                m_Grn = (Byte)(m_Grn * sat_mode);
                                m_Red = (Byte)(m_Red * sat_mode);

                                m_Lum = m_Lum_R * m_Red + m_Lum_G * m_Grn + m_Lum_B * m_Blu + m_Lum_Offset;
                                m_U = VTR_U * (m_Blu - m_Lum);
                                m_V = VTR_V * (m_Red - m_Lum);


                                float V = (m_V / VTR_VISUAL_ADJ) * (m_windowHeight / 2f);
                                float U = (m_U / VTR_VISUAL_ADJ) * (m_windowHeight / 2f);
                                if ((m_Config & GL_LAC_VTR_GRN) == GL_LAC_VTR_GRN)
                                {  //White.
                                    GL.Color3(0.1f, 0.75f, 0.1f);
                                }
                                else
                                {
                                    GL.Color3((float)m_Red / 255, (float)m_Grn / 255, (float)m_Blu / 255);
                                }
                                GL.Begin(PrimitiveType.Points);
                                GL.Vertex3(U, V, 0);
                                GL.End();
                            }
                        }
                    }
                    break;
            }
            bool bRes = true;

            // After the points, the list built without bHD and GridListPer are drawn whatever the
            // config bits say, so this path never shows the bHD targets or the IRE and RGB lists.
            GL.CallList(this.GridListTargets);

            //Draw the Graticule
            GL.CallList(this.GridListPer);
            // This color is left current after the lists, for whatever draws next.
            GL.Color3(0.8f, 0.8f, 0.8f);


            GlControl.SwapBuffers();

            return bRes;

        }

        /// <summary>
        /// Renders from vBuffer2 with a handshake: every call asks for new data, but a frame is
        /// drawn only while _HTisRendReady is true. It returns true in both cases.
        /// </summary>
        public override bool HT_Render()
        {

            // The control's context is made current here because this overload may be called
            // without Init or another draw having just run on it.
            GlControl.MakeCurrent();

            // When _HTisRendReady is false, the else branch at the end stores false and returns
            // without clearing or swapping, so the previous frame stays on screen.
            _HTRequestNewData = true;
            if (_HTisRendReady == true)
            {

            GL.PointSize(1f);
            GL.Disable(EnableCap.Texture2D);
            GL.ClearColor(Color.Black);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            // The eye and its target both shift by Cam_X and Cam_Y, which pans the view, and Cam_Z
            // brings the eye closer to the plane as it grows.
            Matrix4 Look = Matrix4.LookAt(Cam_X, Cam_Y, m_Zdelta * (2.7f - Cam_Z), Cam_X, Cam_Y, 0f, 0, 1, 0);

            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref Look);

            int i;
            // When the GL_LAC_VTR_LIN bit is clear, each entry is one point in its stored color.
            if ((m_Config & GL_LAC_VTR_LIN) == 0)
            {
                GL.Begin(PrimitiveType.Points);
                for (i = 0; i < vBuffer2[0].Size; i++)
                {
                    GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                    GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                }
                GL.End();

            }
            else
            {
                // In line mode each point is paired with the origin, so every pixel becomes a
                // spoke from the center. Two vertices per entry keep the count even, as line
                // primitives need.
                GL.Begin(PrimitiveType.Lines);
                for (i = 0; i < vBuffer2[0].Size; i++)
                {
                    GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                    GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                    GL.Vertex3(0f, 0f, 0f);
                }
                GL.End();
               

            }



            // When the two lowest config bits equal 2, the targets built with bHD true
            // (GridListTargets2) are shown, and otherwise the other set. For example, low bits 10
            // in binary pick GridListTargets2, while 01 or 11 pick GridListTargets.
            if ((m_Config & 3) == 2)
            {
                // Only the three base graticule flags are handled; any other value of these bits
                // leaves the trace with neither targets nor graticule.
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
                }
            }
            GL.Color3(0.8f, 0.8f, 0.8f);

            // Swapping shows the finished frame.
            GlControl.SwapBuffers();

            return true;
            }
            else { _HTisRendReady = false;
                return true;
            }
        }

        /// <summary>
        /// Takes the caller's array as vBuffer2 itself, so later HT_DataPrep calls write into that
        /// same array. It draws at once, without checking the ready flag or calling MakeCurrent, so
        /// the context must already be current. It always uses GridListTargets, whatever the low
        /// config bits are.
        /// </summary>
        public override bool HT_Render(ref VBO[] RenderData)
        {
            vBuffer2 = RenderData;
            GL.PointSize(1f);
            GL.Disable(EnableCap.Texture2D);
            GL.ClearColor(Color.Black);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            Matrix4 Look = Matrix4.LookAt(Cam_X, Cam_Y, m_Zdelta * (2.7f - Cam_Z), Cam_X, Cam_Y, 0f, 0, 1, 0);

            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref Look);

            int i;
            // Point and line modes work as in the other HT_Render overload.
            if ((m_Config & GL_LAC_VTR_LIN) == 0)
            {
                GL.Begin(PrimitiveType.Points);
                for (i = 0; i < vBuffer2[0].Size; i++)
                {
                    GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                    GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                }
                GL.End();

            }
            else
            {
                GL.Begin(PrimitiveType.Lines);

                for (i = 0; i < vBuffer2[0].Size; i++)
                {
                    GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                    GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                    GL.Vertex3(0f, 0f, 0f);
                }
                GL.End();
                

            }

            // As in the other overload, only the three base flags draw a graticule; any other
            // value draws none.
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
            }
            GL.Color3(0.8f, 0.8f, 0.8f);

            GlControl.SwapBuffers();

            return true;

        }
        /// <summary>
        /// Draws one color target at the point where the given color plots: a central mark, a
        /// radial bar through it, and two pairs of side marks at 1.2 and 0.8 times that radius with
        /// their own bars. Init calls it between NewList and EndList, so its GL calls are recorded
        /// into the list being compiled, and m_U and m_V are overwritten along the way.
        /// </summary>
        protected void YUVTargets(float Red, float Green, float Blue, String Char, bool bHD = false)
        {
            float radius, angle;
            float barExtent;
            float Luma;
            //Colors.
            GL.Color3(Red / (255 * 1.5f), Green / (255 * 1.5f), Blue / (255 * 1.5f));

            // barExtent is a linear function of VTR_MINI_TAR. It is then scaled by VTR_VISUAL_ADJ
            // and the full window height, not the half-height used for radii.
            barExtent = VTR_MINI_TAR;


            barExtent = 2.3675675f * barExtent - 1.7567568f;
            barExtent = (barExtent / VTR_VISUAL_ADJ) * (m_windowHeight);


            if (bHD == true)
            {  // Identify appropriately Luma based on HD_SD
                // Rec. 709 luma weights are used when bHD is set. sat_mode scales each channel in
                // the same way HT_DataPrep scales pixel bytes, but without truncating to a byte.
                Luma = 0.2126f * Red * sat_mode + 0.7152f * Green * sat_mode + 0.0722f * Blue * sat_mode;
            }
            else
            {
                // SD targets use 0.299/0.587/0.114. sat_mode scales the luma and the channels here
                // in the same way it scales pixel channels, so targets follow the saturation
                // setting in force when Init compiled the lists.
                Luma = 0.299f * Red * sat_mode + 0.587f * Green * sat_mode + 0.114f * Blue * sat_mode;
            }
            // For red (255, 0, 0) with the SD weights and sat_mode 1, Luma is 76.245, so m_U is
            // VTR_U times -76.245 and m_V is VTR_V times 178.755. The gains match the pixel path,
            // but no m_Lum_Offset is added here.
            m_U = VTR_U * (Blue * sat_mode - Luma);
            m_V = VTR_V * (Red * sat_mode - Luma);

            // The radius uses the same division by VTR_VISUAL_ADJ and the same half-height as the
            // pixel offsets, but without VTR_Saturation. Atan2 takes V first, so the angle is
            // measured from the +U (x) axis toward +V and then converted to degrees.
            radius = (float)Math.Sqrt(m_U * m_U + m_V * m_V);
            radius = (radius / VTR_VISUAL_ADJ) * (m_windowHeight / 2f);
            angle = (float)Math.Atan2(m_V, m_U);
            angle = angle * 180f / (float)PI;
            //Color Disk at Center
            gluPartialDisk(radius - 0.5f, 4, -(angle - 88 + VTR_MINI_TAR), 5, 0f);

            //Color Bar through Center.
            GL.PushMatrix();
            // Rotating by the target angle lets the bar be drawn along x. It spans radius minus
            // 0.5 minus barExtent to radius plus 0.5 plus barExtent, crossing the target along its
            // radial line.
            GL.Rotate(angle, 0, 0, 1);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(radius - 0.5f - barExtent, 0, 0);
            GL.Vertex3(radius + 0.5f + barExtent, 0, 0);
            GL.End();
            GL.PopMatrix();

            //Outer Color targets
            Single offset = 0.25f;
            // The four partial disks are the side marks, two at 1.2 times the radius and two at
            // 0.8. Their start angles are shifted by VTR_MINI_TAR * offset to either side, and
            // their sweeps have opposite signs.
            Single spread = 1f;
            gluPartialDisk(radius * 1.2f - 0.5f, 4, -(angle - 90 - (VTR_MINI_TAR) * offset), 10 - (VTR_MINI_TAR * spread), 0f);
            gluPartialDisk(radius * 1.2f - 0.5f, 4, -(angle - 90 + (VTR_MINI_TAR) * offset), -(10 - (VTR_MINI_TAR * spread)), 0f);
            gluPartialDisk(radius * .8f - 0.5f, 4, -(angle - 90 - (VTR_MINI_TAR) * offset), 10 - (VTR_MINI_TAR * spread), 0f);
            gluPartialDisk(radius * .8f - 0.5f, 4, -(angle - 90 + (VTR_MINI_TAR) * offset), -(10 - (VTR_MINI_TAR * spread)), 0f);

            //Color Bars for the Outer Targets.
            GL.PushMatrix();
            // The second rotation adds to the first inside the same push, so the two bar pairs sit
            // at angle - 10 and angle + 10 degrees. Each pair runs from the outer mark inward and
            // from the inner mark outward, leaving a gap of 2 * barExtent around radius + 0.5.
            GL.Rotate(angle - 10, 0, 0, 1);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(radius * 1.2f + 0.5f, 0, 0);
            GL.Vertex3(radius * 1.0f + 0.5f + barExtent, 0, 0);
            GL.Vertex3(radius * 1.0f + 0.5f - barExtent, 0, 0);
            GL.Vertex3(radius * .8f - 0.5f, 0, 0);
            GL.End();
            GL.Rotate(20, 0, 0, 1);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(radius * 1.2f + 0.5f, 0, 0);
            GL.Vertex3(radius * 1.0f + 0.5f + barExtent, 0, 0);
            GL.Vertex3(radius * 1.0f + 0.5f - barExtent, 0, 0);
            GL.Vertex3(radius * .8f - 0.5f, 0, 0);
            GL.End();
            GL.PopMatrix();
        }
        /// <summary>
        /// The base shutdown runs first, and then the two target lists compiled in Init are
        /// released. Deleting GL lists needs the control's context to be current.
        /// </summary>
        public override bool Shutdown()
        {
            base.Shutdown();
            GL.DeleteLists(GridListTargets, 1);
            GL.DeleteLists(GridListTargets2, 1);
            return true;
        }

        /// <summary>
        /// Draws a white X from corner to corner over the window, then a line of sample text, and
        /// swaps buffers. Centering the eye at half the width and height puts window coordinates 0
        /// to width and 0 to height around the middle of the view.
        /// </summary>
        protected override void DrawX()
        {
            GL.ClearColor(Color.Black);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            Matrix4 Look = Matrix4.LookAt(m_windowWidth / 2f, m_windowHeight / 2f, m_Zdelta * 2.7f,
                m_windowWidth / 2f, m_windowHeight / 2f, 0, 0, 1, 0);

            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref Look);
            GL.Begin(PrimitiveType.Lines);
            GL.Color3(System.Drawing.Color.White);
            GL.Vertex3(0, 0, 0);
            GL.Vertex3(m_windowWidth, m_windowHeight, 0);
            GL.Vertex3(0, m_windowHeight, 0);
            GL.Vertex3(m_windowWidth, 0, 0);
            GL.End();
            // A new font and QFont are created on every call, and the font is released after it.
            Font fon = new Font("Times New Roman",12.0F);

            QFontRenderOptions quickFontRenderOptions = new QFontRenderOptions();
            QFont quickFont = new QFont(fon);
            // The text is printed after the lines, with whatever transform and color the line
            // drawing left in place.
            quickFont.Print("test");
            fon.Dispose();

            // Swapping here shows the X and the text in a single frame.
            GlControl.SwapBuffers();

        }
    }
}
