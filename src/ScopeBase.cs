/*
 * Holds the shared configuration, camera and colour-conversion state for OpenGL scope views in an
 * OpenTK GLControl, and draws one vertex buffer as coloured points over a grid display list and
 * scale labels. Setup decodes the packed m_Config word into a scale factor and luma/chroma
 * coefficients, and VBO_setup then sizes the first point buffer from the image size divided by
 * that factor. Point data reaches vBuffer2 either from the caller through HT_Render(ref VBO[]) or
 * from the publisher's event, filtered by _HT_ID. AutoLOD retunes the scale factor from a
 * frame-rate string, and BlankPrep with BlankRender draw a dark pyramid instead of data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Platform;
using QuickFont;

namespace ScopeGLTools
{
    public abstract class ScopeBase
    {
        /// <summary>
        /// PI is held to five decimals, so TWO_PI is 6.28318 and angles built from it, as in
        /// gluDisk, come out that many radians around rather than a full exact turn.
        /// </summary>
        protected const double PI = 3.14159;
        protected const double TWO_PI = 2.0 * PI;
        protected const double HALF_PI = PI / 2.0;

        /// <summary>
        /// SetupProjection passes the same 52-degree field of view as the literal 0.9075705 radians
        /// instead of reading this constant.
        /// </summary>
        protected const float FovY = 52F;

        #region Config Flags

        /// <summary>
        /// The configuration word m_Config packs four fields into its low 16 bits: draw mode in
        /// 0xF000, layout and appearance in 0xF00, level of detail in 0xF0 and luma mode in 0xF.
        /// Values from different groups are combined with bitwise OR, as the constructor does;
        /// GL_UNI_TEST sets every bit of all four fields.
        /// </summary>
        public const uint GL_UNI_OFF = 0x0;
        public const uint GL_UNI_TEST = 0xFFFF;

        /// <summary>
        /// Draw-mode values occupy only the top nibble, so masking m_Config with GL_DRM_FLAG yields
        /// one of these without disturbing the other fields.
        /// </summary>
        public const uint GL_DRM_FLAG = 0xF000;
        public const uint GL_DRM_WAV = 0x1000;
        public const uint GL_DRM_BMP = 0x2000;
        public const uint GL_DRM_RGB_PNT = 0x3000;
        public const uint GL_DRM_BGR_PNT = 0x4000;
        public const uint GL_DRM_RGBA_PNT = 0x5000;
        public const uint GL_DRM_BGRA_PNT = 0x6000;//reserved

        /// <summary>
        /// The layout nibble splits in two: bits 0x300 pick the grid and labels (PER, IRE or RGB)
        /// that HT_Render and RenderText select, and bits 0xC00 hold a per-scope variant. A base
        /// value of 0 matches no case in those switches, so neither grid nor labels are drawn.
        /// </summary>
        public const uint GL_LAC_FLAG = 0xF00;
        public const uint GL_LAC_ALT_FLAGS = 0xC00;
        public const uint GL_LAC_BASE_FLAGS = 0x300;
        public const uint GL_LAC_PER = 0x100;
        public const uint GL_LAC_IRE = 0x200;
        public const uint GL_LAC_RGB = 0x300;

        /// <summary>
        /// The variant constants below reuse the same 0x400 and 0x800 bits with a different meaning
        /// for each scope mode, so such a value only has meaning together with the scope that reads
        /// it; several names share 0x0 as their default.
        /// </summary>
        public const uint GL_LAC_VTR_PNT = 0x0;
        public const uint GL_LAC_VTR_LIN = 0x400;
        public const uint GL_LAC_VTR_GRN = 0x800;
        public const uint GL_LAC_VTR_CLR = 0x0;

        public const uint GL_LAC_RGB_TRI = 0x0;
        public const uint GL_LAC_RGB_QUAD = 0x800;
        public const uint GL_LAC_RGB_BLEND = 0x400;

        public const uint GL_LAC_WFM_REG = 0x0;
        public const uint GL_LAC_WFM_CHROM = 0x800;

        public const uint GL_LAC_RGBC_PNT = 0x0;
        public const uint GL_LAC_RGBC_LIN = 0x400;
        public const uint GL_LAC_RGBC_GRN = 0x800;
        public const uint GL_LAC_RGBC_CLR = 0x0;

        public const uint GL_LAC_YUVC_PNT = 0x0;
        public const uint GL_LAC_YUVC_LIN = 0x400;

        public const uint GL_LAC_HVTR_PNT = 0x0;    
        public const uint GL_LAC_HVTR_LIN = 0x400;
        public const uint GL_LAC_HVTR_TERRAIN = 0x800;

        public const uint GL_LAC_HWFM_PNT = 0x0;
        public const uint GL_LAC_HWFM_LIN = 0x400;
        public const uint GL_LAC_HWFM_TERRAIN = 0x800;

        public const uint GL_LAC_HRGB_PNT = 0x0;
        public const uint GL_LAC_HRGB_LIN = 0x400;
        public const uint GL_LAC_HRGB_TERRAIN = 0x800;

        public const uint GL_LAC_HYUV_PNT = 0x0;
        public const uint GL_LAC_HYUV_LIN = 0x400;
        public const uint GL_LAC_HYUV_TERRAIN = 0x800;

        /// <summary>
        /// GL_LAC_DB has the same value as GL_LAC_IRE, so in the base-class switches it selects the
        /// IRE grid and labels.
        /// </summary>
        public const uint GL_LAC_DB = 0x200;

        public const uint GL_LAC_OSC_LIN = 0x800;
        public const uint GL_LAC_OSC_DOT = 0x0;

        public const uint GL_LAC_PHA_LIN = 0x800;
        public const uint GL_LAC_PHA_DOT = 0x0;

        // sets the LOD level for the drawing and generating of the vertex object
        public const uint GL_LOD_FLAG = 0xF0;
        /// <summary>
        /// Setup turns each LOD step into m_ScaleFactor, doubling per step: PERF 0x0 gives 1, MED
        /// 0x60 gives 64, VLOW 0xA0 gives 1024, and any other nibble from 0xB0 to 0xF0 falls to
        /// 2048.
        /// </summary>
        public const uint GL_LOD_PERF = 0x0;
        public const uint GL_LOD_NPERF = 0x10;
        public const uint GL_LOD_VHIGH = 0x20;
        public const uint GL_LOD_HIGH = 0x30;
        public const uint GL_LOD_NHIGH = 0x40;
        public const uint GL_LOD_MEDH = 0x50;
        public const uint GL_LOD_MED = 0x60;
        public const uint GL_LOD_MEDL = 0x70;
        public const uint GL_LOD_NLOW = 0x80;
        public const uint GL_LOD_LOW = 0x90;
        public const uint GL_LOD_VLOW = 0xA0;
        
        // sets the luma gen mode
        public const uint GL_LUM_FLAG = 0xF;
        /// <summary>
        /// Setup masks the word with 0x7 only, so GL_LUM_VTR_75 (0x8) does not change the
        /// coefficients it picks and 0x9 is treated as YUV. GL_LUM_OFF and the values 0x4 to 0x7
        /// take the default Rec. 709 set.
        /// </summary>
        public const uint GL_LUM_OFF = 0x0;
        public const uint GL_LUM_YUV = 0x1;
        public const uint GL_LUM_HID = 0x2;
        public const uint GL_LUM_STD = 0x3;
        public const uint GL_LUM_VTR_75 = 0x8; // same a YUV, but for VTR scopes only, yuv with 7.5 IRE

        // control the framerate scalling when auto-lod is used
        public const uint GL_FPS_ZERO = 0x0;    // ignore the FPS instructions and use LOD as set.
        /// <summary>
        /// TuneLOD treats an FPS from GL_FPS_MIN to GL_FPS_MAX inclusive as on target, raises the
        /// scale factor below that band, lowers it one step above it, and lowers it two steps at
        /// once above GL_FPS_LOOP_LIMIT.
        /// </summary>
        public const uint GL_FPS_MIN = 15;      // Min desired framerate.
        public const uint GL_FPS_MAX = 30;      // Max desired framerate.
        public const uint GL_FPS_LOOP_LIMIT = 80; // Worst frame rate alloud, this is if your scope is USING all your CPU.

        #endregion

        public enum LayoutFormat
        {
            Unkn = -1,
            Special = 0,
            IRE = 1,
            RGB = 2,
            PER = 3
        }

        public enum LumaMode
        {
            Unkn = -1,
            YUV = 1,
            HD = 2,
            SD = 3
        }

        /// <summary>
        /// Negative values are non-scope states; the numbering jumps from 5 to 11 between the two
        /// groups of scope modes.
        /// </summary>
        public enum ScopeMode
        {
            Addon = -3,
            Trial = -1,
            OFF = -2,
            // 10-bit or 16bit operation modes
            RGBC = 0,
            YUVC = 1,
            HVTR = 2,
            HWFM = 3,
            HRGB = 4,
            HYUV = 5,
            // 8-bit or 16bit operation modes
            WFM = 11,
            VTR = 12,
            // specialty scopes & modes..
            HST = 13,
            RGB = 14,
            YUV = 15,
            OSC = 16,
            PPM = 17,
            PHA = 18
        }

        public enum ScopeType
        {
            NotSet = 0,
            Video = 1,
            Audio = 2,
            AV = 3
        }

        /// <summary>
        /// Publisher of prepared vertex buffers; _HT_External_Event subscribes to and unsubscribes
        /// from its PrepResult_Event, so it must be assigned before that property is set to true.
        /// </summary>
        public PreData_Publisher DataPrep_Pub;

        //Output Buffer

        protected VBO[] vBuffer2;

            #region Audio data
        // input file parameters
        protected uint SampleRate_Hz;
        /// <summary>
        /// Audio format reported by the Aud_ properties; AudBufferLength is also written by
        /// Buffer_setup.
        /// </summary>
        protected byte Channels;
        protected byte bitsPerSample;
        protected uint AudBufferLength;
            #endregion

        #region Rendering flags, Helpers.

        /// <summary>
        /// Camera offsets fed into the LookAt of HT_Render: X and Y shift both eye and target
        /// across the view, and Z shortens or lengthens the eye distance. Cam_XY and Cam_Zoom only
        /// keep them nonzero while bCam_Move is true and reset them to 0 otherwise.
        /// </summary>
        protected float Cam_X = 0f;
        protected float Cam_Y = 0f;
        protected float Cam_Z = 0f;
        protected bool bCam_Move = false;

        /// <summary>
        /// Rotation angles held between -360 and 360 by the ScopeRotation methods, which only
        /// change them when b_Is3DScope is true.
        /// </summary>
        protected bool b_Is3DScope = false;
        protected float f_3DRotX = 0f;
        protected float f_3DRotY = 0f;
        protected float f_3DRotZ = 0f;

        public bool UseGraybkgnd = false;
        public bool bVBO_Debug = true;

        /// <summary>
        /// Backing field of _HT_External_Event; true means this instance is subscribed to
        /// DataPrep_Pub.PrepResult_Event.
        /// </summary>
        protected bool HT_External_event;

        /// <summary>
        /// Set by SetupProjection; the drawing code centres the camera on half of each, and
        /// IsOKtoRun rejects 0 or 1 for either.
        /// </summary>
        protected float m_windowWidth = 0;
        protected float m_windowHeight = 0;
        /// <summary>
        /// Eye distance unit for the modelview: HT_Render places the eye at m_Zdelta * (2.7 -
        /// Cam_Z) on Z.
        /// </summary>
        protected float m_Zdelta = 0;

        protected Vector3 Graybkgnd = new Vector3(0.0f, 0.0f, 0.0f);

        // colors
        protected byte m_Red = 0;
        protected byte m_Grn = 0;
        protected byte m_Blu = 0;
        protected float m_Lum = 0;
        protected float m_U = 0;
        protected float m_V = 0;

        // colorspace rations, scale and offset
        protected float m_Lum_R = 0;
        /// <summary>
        /// Rows of the RGB-to-Y/U/V matrix chosen by Setup from the luma mode, plus the offsets
        /// added to luma and to the chroma pair, which are 0 and 128 in every case Setup handles.
        /// </summary>
        protected float m_Lum_G = 0;
        protected float m_Lum_B = 0;
        protected float m_U_R = 0;
        protected float m_U_G = 0;
        protected float m_U_B = 0;
        protected float m_V_R = 0;
        protected float m_V_G = 0;
        protected float m_V_B = 0;
        protected float m_Lum_Offset = 0;
        protected float m_UV_Offset = 0;

        // data & synce
        protected string wsFPS = string.Empty;
        protected string VBO_Debug = string.Empty;

        // Configuration
        protected uint m_Config = 0;
        /// <summary>
        /// m_ScaleFactor divides the image height in VBO_setup and is rewritten by Setup and by
        /// TuneLOD; LockScale is the factor TuneLOD remembers as on target, with 0 meaning none,
        /// and count is the number of TuneLOD calls since its last decision.
        /// </summary>
        protected uint m_fontListBase = 0;
        protected uint m_ScaleFactor = 1;
        protected uint LockScale = 0;
        /// <summary>
        /// Kept between 0.01 and 4.0 by the VTR_Saturation setter.
        /// </summary>
        protected float VTR_Sat = 1.0f;
        protected float count = 0;

        // images & scopes
        protected uint m_ImgX = 0;
        /// <summary>
        /// Image size in pixels; VBO_setup uses it to size the point buffer and IsOKtoRun rejects a
        /// zero in either side.
        /// </summary>
        protected uint m_ImgY = 0;
        
        protected ScopeMode ScopeFunctionName;

        // VTR
        protected const float VTR_U = 0.492f; //0.493111
        protected const float VTR_V = 0.877f; //0.877283
        protected const float VTR_VISUAL_ADJ = 192.85487f; // for VTR
        /// <summary>
        /// Cam_Zoom clamps Cam_Z to plus or minus this value, so the eye-distance factor 2.7 -
        /// Cam_Z in HT_Render stays between 0.2 and 5.2.
        /// </summary>
        protected const float VTR_MINI_TAR = 2.5f;  // when using cam Z as a 0->10 zoom factor, for vtr scopes, keep the target in bounds
        protected const float VTR_LARG_TAR = 10f;   // RGB scopes, target range is double the VTR value.

        // scope data exchange
        public byte[] HT_Byte;
        /// <summary>
        /// Input handed over by the host; VBO_setup sets HT_Byte and HT_Memstr to null, while
        /// AutoLOD puts them back after its own VBO_setup call.
        /// </summary>
        public MemoryStream HT_Memstr;
        public int[,] HT_Aud_Buffer;
        /// <summary>
        /// Identifier compared with PrepdataEventArgs.IDnum, so only results addressed to this
        /// scope replace vBuffer2.
        /// </summary>
        protected uint _HT_id;
        /// <summary>
        /// Set true by the event handler when new data is accepted; HT_Render and BlankRender also
        /// set it and clear it around their own drawing.
        /// </summary>
        protected bool _HTisRendReady = false;
        /// <summary>
        /// Raised by HT_Render and BlankRender and lowered when the event handler accepts a new
        /// buffer.
        /// </summary>
        protected bool _HTRequestNewData;
        public string HT_File = string.Empty;

        /// <summary>
        /// Each concrete scope implements its own data preparation here; the note on
        /// Render_Blanking expects it to have run before blanking.
        /// </summary>
        public abstract void HT_DataPrep();

        public bool Is3DScope
        {
            get
            {
                return b_Is3DScope;
            }
        }

        public bool _HT_External_Event
        {
            get
            {
                return HT_External_event;
            }
            set
            {
                // Only a change of value touches the event, so setting the same value twice never
                // adds a second handler; the old state decides whether to unsubscribe or
                // subscribe.
                if (value != HT_External_event)
                {
                    if (HT_External_event == true)
                    {
                        this.DataPrep_Pub.PrepResult_Event -= this.DataPrep_Pub_PrepResult_Event;
                    }
                    else
                    {
                        this.DataPrep_Pub.PrepResult_Event += this.DataPrep_Pub_PrepResult_Event;
                    }
                    HT_External_event = value;
                }
            }
        }

        public bool _HT_RequestNewData
        {
            get { return _HTRequestNewData; }
            set { _HTRequestNewData = value; }
        }

        // controller id
        public uint _HT_ID
        {
            get { return _HT_id; }
            set { _HT_id = value; }
        }

        #endregion

        //misc rendering stuff
        protected GLControl Display;
        protected System.Drawing.Font font;
        protected QFontRenderOptions rendOpt;
        protected QFont qf;

        protected int GridListPer = 0;
        protected int GridListIRE = 0;
        protected int GridListRGB = 0;

        protected ScopeType ScopeSet = ScopeType.NotSet;

        /// <summary>
        /// The default word 0x2000 | 0x200 | 0x60 | 0x1 = 0x2261 selects bitmap drawing, the IRE
        /// grid, LOD step MED and YUV luma. Setup has not run yet, so m_ScaleFactor stays 1 and the
        /// colour matrix stays zero until Setup or SelectConfig decodes the word.
        /// </summary>
        public ScopeBase()
        {
            m_Config = GL_DRM_BMP |
                        GL_LAC_IRE |
                        GL_LOD_MED |
                        GL_LUM_YUV;
            GridListPer = 0;
            GridListIRE = 0;
            GridListRGB = 0;
            LockScale = 0;
            m_ScaleFactor = 1;
            count = 0;
            m_fontListBase = 0;
            // This font is created here, but RenderText prints through qf, which this class never
            // assigns.
            font = new System.Drawing.Font("Times New Roman", 8);
            ScopeSet = ScopeType.NotSet;
        }

        /// <summary>
        /// Finalizer unsubscribes only when the flag is true, which is the state in which
        /// _HT_External_Event subscribed to DataPrep_Pub.
        /// </summary>
        ~ScopeBase()
        {
            if (HT_External_event)
            {
                this.DataPrep_Pub.PrepResult_Event -= this.DataPrep_Pub_PrepResult_Event;
            }
        }

        #region Update Stuff. HT, OP setters
        /// <summary>
        /// HT_Render and BlankRender call MakeCurrent and SwapBuffers on this control, so it must
        /// be set before either of them runs.
        /// </summary>
        public OpenTK.GLControl GlControl
        {
            get { return Display; }
            set { Display = value; }
        }

        public ScopeMode ScopeOperationName
        {
            get { return ScopeFunctionName; }
        }
        #endregion

        #region Read only Param Returns
        public float Win_Width
        {   
            get { return m_windowWidth; }
        }

        public float Win_Height
        {
            get { return m_windowHeight; }
        }

        public uint Img_Width
        {
            get { return m_ImgX; }
        }

        public uint Img_Hieght
        {
            get { return m_ImgY; }
        }

        public ScopeType Scope_Type
        {
            get { return ScopeSet; }
        }

        public uint Aud_Sample
        {
            get { return SampleRate_Hz; }
        }

        public byte Aud_Channels
        {
            get { return Channels; }
        }

        public byte Aud_BitDepth
        {
            get { return bitsPerSample; }
        }

        public uint Aud_BufferLength
        {
            get { return AudBufferLength; }
        }

        #endregion

        #region VTR Stuff

        public float VTR_Saturation
        {
            get { return VTR_Sat; }
            // Out-of-range values are ignored without error and the previous saturation stays.
            set { if (0.01f <= value && value <= 4.0f) VTR_Sat = value; }
        }

        #endregion

        public string VBO_Dump()
        {
            return VBO_Debug;
        }

        #region Init/Shutdown and Setup functions

        public delegate void DataPrep(VBO VertObj);

        /// <summary>
        /// Reaching this base version shows a message box naming the current mode and returns
        /// false, so a scope that does not override it reports failure for image input.
        /// </summary>
        public virtual bool Init(uint ImgSizeX, uint ImgSizeY)  // Image scopes only
        {
            MessageBox.Show("Wrong Init Called for Scope: " + ScopeFunctionName);
            return false;
        }

        /// <summary>
        /// The parameters here shadow the fields of the same names and are not stored; the base
        /// version only shows its message and returns false.
        /// </summary>
        public virtual bool Init(uint SampleRate_Hz, byte Channels, byte bitsPerSample, uint buffersize)
        {
            MessageBox.Show("Wrong Init Called for Scope: " + ScopeFunctionName);
            return false;
        }

        public void Cam_XY(float x, float y)
        {
           
            // With movement disabled the offsets are forced to zero rather than left at their
            // previous values.
            if (bCam_Move)
            {
                Cam_X = x;
                Cam_Y = y;
            }
            else
            {
                Cam_X = 0.0f;
                Cam_Y = 0.0f;
            }
        }
        /// <summary>
        /// Returns the clamped z when movement is on; when it is off Cam_Z becomes 0 but the
        /// argument comes back unchanged. Example: z = 4 with movement on gives Cam_Z = 2.5 and
        /// returns 2.5.
        /// </summary>
        public float Cam_Zoom(float z)
        {
            if (bCam_Move)
            {
                if (z > VTR_MINI_TAR)
                {
                    z = VTR_MINI_TAR;
                }
                else if (z < -VTR_MINI_TAR)
                {
                    z = -VTR_MINI_TAR;
                }
                Cam_Z = z;
            }
            else
            {
                Cam_Z = 0.0f;
            }
            return z;
        }

        /// <summary>
        /// For a 3D scope the angle is moved by steps of 360 until it lies within -360 to 360, then
        /// stored and returned: 750 becomes 390 and then 30, while exactly 360 or -360 is kept. A
        /// non-3D scope shows a message box and returns 0 without touching f_3DRotX.
        /// </summary>
        public virtual float ScopeRotationX(float X_Rot)
        {
            if (b_Is3DScope == false)
            {
                MessageBox.Show("Function Not Supported By this scope.");
                X_Rot = 0.0f;
                return 0;
            }
            else
            {
                
                do 
                {
                    if (X_Rot > 360.0f)
                        X_Rot -= 360.0f;
                    else if (X_Rot < -360.0f)
                        X_Rot += 360.0f;
                    f_3DRotX = X_Rot;
                }
                while (-360 > X_Rot || X_Rot > 360);
                return f_3DRotX;
            }
        }
        /// <summary>
        /// Same wrapping as ScopeRotationX, applied to f_3DRotY.
        /// </summary>
        public virtual float ScopeRotationY(float Y_Rot)
        {
            if (b_Is3DScope == false)
            {
                MessageBox.Show("Function Not Supported By this scope.");
                Y_Rot = 0.0f;
                return 0;
            }
            else
            {
                do
                {
                    if (Y_Rot > 360.0f)
                        Y_Rot -= 360.0f;
                    else if (Y_Rot < -360.0f)
                        Y_Rot += 360.0f;
                    f_3DRotY = Y_Rot;
                }
                while (-360 > Y_Rot || Y_Rot > 360);
                return f_3DRotY;
            }
        }
        /// <summary>
        /// Same wrapping as ScopeRotationX, applied to f_3DRotZ.
        /// </summary>
        public virtual float ScopeRotationZ(float Z_Rot)
        {
            if (b_Is3DScope == false)
            {
                MessageBox.Show("Function Not Supported By this scope.");
                Z_Rot = 0.0f;
                return 0;
            }
            else
            {
                do
                {
                    if (Z_Rot > 360.0f)
                        Z_Rot -= 360.0f;
                    else if (Z_Rot < -360.0f)
                        Z_Rot += 360.0f;
                    f_3DRotZ = Z_Rot;
                }
                while (-360 > Z_Rot || Z_Rot > 360.0f);
                return f_3DRotZ;
            }
        }

        /// <summary>
        /// Applies a camera and rotation request and writes the effective values back through both
        /// ref arguments, so the caller sees the clamping, wrapping or zeroing. On a non-3D scope
        /// each of the three rotation calls shows its message box and the rotation comes back as
        /// zeros.
        /// </summary>
        public void CompleteCamRotUpdate(ref Vector3 Camera, ref Vector3 Rotation)
        {
            Cam_XY(Camera.X, Camera.Y);
            Cam_Zoom(Camera.Z);
            f_3DRotX = ScopeRotationX(Rotation.X);
            f_3DRotY = ScopeRotationY(Rotation.Y);
            f_3DRotZ = ScopeRotationZ(Rotation.Z);
            Camera.X = Cam_X;
            Camera.Y = Cam_Y;
            Camera.Z = Cam_Z;
            Rotation.X = f_3DRotX;
            Rotation.Y = f_3DRotY;
            Rotation.Z = f_3DRotZ;
        }

        /// <summary>
        /// Frees the three grid display lists by name; the base class leaves these names at 0, so
        /// only lists whose names were stored in GridListPer, GridListIRE and GridListRGB are freed
        /// here.
        /// </summary>
        public virtual bool Shutdown()
        {
            GL.DeleteLists(GridListPer, 1);
            GL.DeleteLists(GridListIRE, 1);
            GL.DeleteLists(GridListRGB, 1);
            return true;
        }

        public virtual bool SetupProjection(int width, int height)
        {
            // A zero height is raised to 1 so the aspect ratio computed below does not divide by
            // zero.
            if (height == 0)
                height = 1;
            // height / 2 is integer division, so an odd height of 601 gives 300 before the
            // division by the tangent; the result is the eye distance unit HT_Render multiplies.
            m_Zdelta = (float)(height / 2 / System.Math.Tan(26d));
            GL.Viewport(0, 0, width, height);
            GL.MatrixMode(MatrixMode.Projection);
            // 0.9075705 radians is 52 degrees, the same as FovY.
            float FoV = 0.9075705F;//52 deg.
            m_windowWidth = width;
            m_windowHeight = height;
            // Depth is clipped to 20 through 2000 units from the eye, so points outside that range
            // along the view direction are not drawn.
            Matrix4 perspective = Matrix4.CreatePerspectiveFieldOfView(FoV, m_windowWidth / m_windowHeight, 20.0f, 2000.0f);
            GL.LoadMatrix(ref perspective);

            GL.ClearColor(System.Drawing.Color.Black);
            return true;
        }

        public virtual void SetFPS(string sFPS)
        {
            wsFPS = sFPS;
        }

        /// <summary>
        /// All three obsolete overloads ignore their argument and draw the blanking pyramid from
        /// BlankPrep and BlankRender.
        /// </summary>
        [Obsolete("Use HT_DataPrep and HT_Render functions with the correct HT_DataType setter,  Used for Blanking.", false)]
        public virtual bool Render(ref string filename)
        {
            BlankPrep();
            this.BlankRender();
            return true;
        }
        [Obsolete("Use HT_DataPrep and HT_Render functions with the correct HT_DataType setter,  Used for Blanking.", false)]
        public virtual bool Render(ref byte[] aData)
        {
            BlankPrep();
            this.BlankRender();
            return true;
        }

        [Obsolete("Use HT_DataPrep and HT_Render functions with the correct HT_DataType setter,  Used for Blanking.", false)]
        public virtual bool Render(ref MemoryStream DataStream)
        {
            BlankPrep();
            this.BlankRender();
            return true;
        }

        /// <summary>
        /// HT_DataPrep must still be called before this, call this if Blanking is needed due to a system event.
        /// </summary>
        /// <returns></returns>
        public bool Render_Blanking()
        {
            BlankPrep();
            this.BlankRender();
            return true;
        }
        
        /// <summary>
        /// Draws the current vBuffer2[0] as points, then the grid and labels for the layout bits.
        /// vBuffer2 must already hold a buffer, from VBO_setup, the prep event or the ref overload.
        /// </summary>
        public virtual bool HT_Render()
        {
            GlControl.MakeCurrent();

            _HTisRendReady = true;
            // no other options at this time.
            GL.Disable(EnableCap.Texture2D);
            // The request flag is raised here and lowered by the event handler when a new buffer
            // is accepted.
            _HTRequestNewData = true;

            if (_HTisRendReady == true)
            {
                GL.PointSize(1.0f);
                GL.ClearColor(System.Drawing.Color.Black);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

                // Eye and target share X and Y (window centre plus camera offset), so the view
                // looks straight down -Z with +Y up; with Cam_Z at 0 the eye sits at 2.7 *
                // m_Zdelta.
                Matrix4 modelview = Matrix4.LookAt((m_windowWidth / 2) + Cam_X, (m_windowHeight / 2) + Cam_Y, m_Zdelta * (2.7f - Cam_Z), (m_windowWidth / 2) + Cam_X, (m_windowHeight / 2) + Cam_Y, 0, 0, 1, 0);
                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadMatrix(ref modelview);

                GL.Begin(PrimitiveType.Points);
                // Only the first VBO is drawn, and only its first Size entries; the colour is set
                // before each vertex because immediate mode applies the current colour to the next
                // vertex.
                for (int i = 0; i < (vBuffer2[0].Size); i++)
                {
                    GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                    GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                }
                GL.End();
                // Only the base layout bits choose the grid, and the list must already be compiled
                // under the matching GridList name.
                switch (m_Config & GL_LAC_BASE_FLAGS)
                {
                    case GL_LAC_PER:
                        GL.CallList(GridListPer);
                        break;
                    case GL_LAC_IRE:
                        GL.CallList(GridListIRE);
                        break;
                    case GL_LAC_RGB:
                        GL.CallList(GridListRGB);
                        break;
                }

                RenderText();

                // Resets the current colour after the labels, before the buffers are swapped.
                GL.Color3(0.8f, 0.8f, 0.8f);
                GlControl.SwapBuffers();
                _HTisRendReady = false;
                return true;
            }
            else
            {
                _HTisRendReady = false;
                return true;
            }
        }

        /// <summary>
        /// Same drawing as HT_Render, but with the buffer supplied by the caller; it neither calls
        /// MakeCurrent nor changes the ready and request flags, so this context must already be
        /// current. The array reference is kept in vBuffer2, so later writes such as BlankPrep land
        /// in the caller's array.
        /// </summary>
        public virtual bool HT_Render(ref VBO[] RenderData)
        {
            
            vBuffer2 = RenderData;
            GL.PointSize(1.0f);
            // no other options at this time.
            GL.Disable(EnableCap.Texture2D);
            GL.ClearColor(System.Drawing.Color.Black);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            Matrix4 modelview = Matrix4.LookAt((m_windowWidth / 2) + Cam_X, (m_windowHeight / 2) + Cam_Y, m_Zdelta * (2.7f - Cam_Z), (m_windowWidth / 2) + Cam_X, (m_windowHeight / 2) + Cam_Y, 0, 0, 1, 0);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref modelview);

            GL.Begin(PrimitiveType.Points);
            for (int i = 0; i < (vBuffer2[0].Size); i++)
            {
                GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
            }
            GL.End();
            switch (m_Config & GL_LAC_BASE_FLAGS)
            {
                case GL_LAC_PER:
                    GL.CallList(GridListPer);
                    break;
                case GL_LAC_IRE:
                    GL.CallList(GridListIRE);
                    break;
                case GL_LAC_RGB:
                    GL.CallList(GridListRGB);
                    break;
            }

            RenderText();

            GL.Color3(0.8f, 0.8f, 0.8f);
            GlControl.SwapBuffers();
            return true;
        }

        /// <summary>
        /// Ignores results carrying another ID. An accepted result replaces the whole vBuffer2
        /// array reference and marks the scope ready with no request pending.
        /// </summary>
        protected void DataPrep_Pub_PrepResult_Event(object sender, PrepdataEventArgs e)
        {
            if (e.IDnum == _HT_id)
            {
                vBuffer2 = e.VertexObject;
                _HTisRendReady = true;
                _HTRequestNewData = false;
            }
        }

        /// <summary>
        /// Order matters: Setup must recompute m_ScaleFactor from the new word before VBO_setup
        /// divides by it to size the buffer.
        /// </summary>
        public virtual void SelectConfig(uint selection)
        {
            m_Config = selection;
            this.Setup();
            VBO_setup();
        }

        /// <summary>
        /// Allocates room for every column of every scale-th row plus one: for 1920 x 1080 at
        /// factor 64, 1080 / 64 = 16 in integer division, so 1920 * 17 = 32640 points. vBuffer2
        /// must already be an array with at least one slot and m_ScaleFactor must be nonzero; the
        /// pending input is dropped.
        /// </summary>
        protected virtual void VBO_setup()
        {
            int x = (int)(m_ImgX * ((m_ImgY / m_ScaleFactor) + 1));
            vBuffer2[0] = new VBO(x);
            HT_Byte = null;
            HT_Memstr = null;
        }

        /// <summary>
        /// This audio overload only clears the pending input; its parameters are not stored.
        /// </summary>
        public virtual void VBO_setup(uint SampleRate_Hz, byte Channels, byte bitsPerSample, uint buffersize)
        {
            HT_Byte = null;
            HT_Memstr = null;
        }

        /// <summary>
        /// Only records the length; no point buffer is resized here.
        /// </summary>
        public virtual void Buffer_setup(uint BufferLength)
        {
            AudBufferLength = BufferLength;
        }

        public uint ReturnConfig()
        { return m_Config; }

        /// <summary>
        /// Emits slices + 1 points on a circle of the given radius around the origin at height z.
        /// angle starts one step below zero so the first increment lands on 0; with 4 slices the
        /// points are at 0, PI/2, PI, 3PI/2 and 2PI, the last falling on the first. slices must be
        /// positive, since 0 makes the step infinite.
        /// </summary>
        public void gluDisk(double radius, uint slices, float z = 0)
        {
            double x = 0;
            double y = 0;
            double angle = 0;
            double sliceAngle = (2.0 * PI) / slices;
            angle = -sliceAngle;
            GL.Begin(PrimitiveType.Points);
            for (double i = 0; i <= slices; i++)
            {
                angle += sliceAngle;
                x = radius * System.Math.Cos(angle);
                y = radius * System.Math.Sin(angle);
                GL.Vertex3(x, y, z);
            }
            GL.End();
        }

        /// <summary>
        /// Angles are in degrees and measured from +Y toward +X, since x uses the sine and y the
        /// cosine. The angle advances before each vertex, so the first of the slices + 1 vertices
        /// is one step past start_ang, and LineLoop joins the last vertex back to the first.
        /// </summary>
        protected void gluPartialDisk(float radius, uint slices, double start_ang, double sweep_angle, float z = 0)
        {
            double x = 0;
            double y = 0;
            double angle = (start_ang * PI / 180);
            double sliceAngle = (sweep_angle * PI / 180) / slices;
            GL.Begin(PrimitiveType.LineLoop);
            for (double i = 0; i <= slices; i++)
            {
                angle += sliceAngle;
                x = radius * System.Math.Sin(angle);
                y = radius * System.Math.Cos(angle);
                GL.Vertex3(x, y, z);
            }
            GL.End();
        }

        /// <summary>
        /// Draws the two window diagonals, from (0,0) to (width,height) and from (0,height) to
        /// (width,0).
        /// </summary>
        protected virtual void DrawX()
        {
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex3(0, 0, 0);
            GL.Vertex3(m_windowWidth, m_windowHeight, 0);
            GL.Vertex3(0, m_windowHeight, 0);
            GL.Vertex3(m_windowWidth, 0, 0);
            GL.End();
        }

        /// <summary>
        /// Writes four vertices into vBuffer2[0], reallocating it when it holds fewer than 4 so
        /// indices 0 to 3 are valid; vBuffer2 itself must already exist. Vertex 0 is the apex,
        /// centred in X, at 0.4 of the height and raised to height/8 on Z; vertices 1 to 3 form the
        /// base at (width,0), the origin and (width/2,height). Colours are nearly black, and
        /// entries past index 3 are left as they were.
        /// </summary>
        public void BlankPrep()
        {
            int k = 0;
            if (vBuffer2[0].Size < 4)
            { vBuffer2[0] = new VBO(4); }

            vBuffer2[0].ColData[k].newVC(0.01f, 0.01f, 0.01f);
            // Example: an 800 x 600 window puts the apex at (400, 240, 75).
            vBuffer2[0].PosData[k].newVP(m_windowWidth / 2, m_windowHeight / 2 * 0.8f, m_windowHeight/8);
            k++;
            vBuffer2[0].ColData[k].newVC(0f, 0f, 0.01f);
            vBuffer2[0].PosData[k].newVP(m_windowWidth, 0f, 0f);
            k++;
            vBuffer2[0].ColData[k].newVC(0f, 0f, 0f);
            vBuffer2[0].PosData[k].newVP(0f, 0f, 0f);
            k++;
            vBuffer2[0].ColData[k].newVC(0f, 0.01f, 0f);
            vBuffer2[0].PosData[k].newVP(m_windowWidth / 2, m_windowHeight, 0f);
            k++;
        }

        /// <summary>
        /// Draws vertices 0 to 3 of vBuffer2[0] as three triangles, (0,2,1), (0,3,2) and (0,1,3),
        /// the sides of a pyramid whose apex is vertex 0, so BlankPrep must have filled them first.
        /// This camera ignores Cam_X, Cam_Y and Cam_Z.
        /// </summary>
        public bool BlankRender()
        {
            GlControl.MakeCurrent();
            _HTisRendReady = true;
            _HTRequestNewData = true;
            if (_HTisRendReady == true)
            {
                GL.PointSize(1.0f);
                GL.Disable(EnableCap.Texture2D);
                GL.Enable(EnableCap.PolygonSmooth);
                GL.Enable(EnableCap.Blend);
                // Back-face culling drops the faces that wind the other way as seen from the
                // camera, and polygon smoothing with blending softens the edges; all three are
                // switched off again after End.
                GL.Enable(EnableCap.CullFace);

                GL.ClearColor(System.Drawing.Color.Black);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

                Matrix4 modelview = Matrix4.LookAt((m_windowWidth / 2), (m_windowHeight / 2), m_Zdelta * 2.7f, (m_windowWidth / 2), (m_windowHeight / 2), 0, 0, 1, 0);
                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadMatrix(ref modelview);

                GL.Begin(PrimitiveType.Triangles);

                // Big Pyramid:
                int i = 0;
                GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                i = 2;
                GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                i = 1;
                GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                i = 0;
                GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);

                i = 3;
                GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                i = 2;
                GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                i = 0;
                GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                i = 1;
                GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);
                i = 3;
                GL.Color3(vBuffer2[0].ColData[i].r, vBuffer2[0].ColData[i].g, vBuffer2[0].ColData[i].b);
                GL.Vertex3(vBuffer2[0].PosData[i].x, vBuffer2[0].PosData[i].y, vBuffer2[0].PosData[i].z);

                GL.End();
                GL.Disable(EnableCap.PolygonSmooth);
                GL.Disable(EnableCap.Blend);
                GL.Disable(EnableCap.CullFace);
                GlControl.SwapBuffers();
                _HTisRendReady = false;
                return true;
            }
            else
            {
                _HTisRendReady = false;
                return true;
            }
        }

        /// <summary>
        /// Decodes m_Config into m_ScaleFactor and the colour matrix and returns true on every
        /// path.
        /// </summary>
        public virtual bool Setup()
        {
            switch (m_Config & GL_LOD_FLAG)
            {
                case GL_LOD_PERF:
                    m_ScaleFactor = 1;
                    break;
                case GL_LOD_NPERF:
                    m_ScaleFactor = 2;
                    break;
                case GL_LOD_VHIGH:
                    m_ScaleFactor = 4;
                    break;
                case GL_LOD_HIGH:
                    m_ScaleFactor = 8;
                    break;
                case GL_LOD_NHIGH:
                    m_ScaleFactor = 16;
                    break;
                case GL_LOD_MEDH:
                    m_ScaleFactor = 32;
                    break;
                case GL_LOD_MED:
                    m_ScaleFactor = 64;
                    break;
                case GL_LOD_MEDL:
                    m_ScaleFactor = 128;
                    break;
                case GL_LOD_NLOW:
                    m_ScaleFactor = 256;
                    break;
                case GL_LOD_LOW:
                    m_ScaleFactor = 512;
                    break;
                case GL_LOD_VLOW:
                    m_ScaleFactor = 1024;
                    break;
                default:
                    m_ScaleFactor = 2048;
                    break;
            }
            
            // The case labels are the luma constants, compared against the low three bits only.
            switch (m_Config & 0x7)
            {
                case GL_LUM_YUV:
                    // REC.6xx
                    // Y = 0.299 	* R  +  0.587 	* G  +  0.114 	* B
                    // U = -0.299 	* R  -  0.587 	* G  +  0.886 	* B
                    // V = 0.701 	* R  -  0.587 	* G  -  0.114 	* B
                    m_Lum_R = 0.299f;
                    m_Lum_G = 0.587f;
                    m_Lum_B = 0.114f;
                    m_U_R = -0.299f;
                    m_U_G = -0.587f;
                    m_U_B = 0.886f;
                    m_V_R = 0.701f;
                    m_V_G = -0.587f;
                    m_V_B = -0.114f;
                    m_Lum_Offset = 0;
                    m_UV_Offset = 128;
                    break;
                case GL_LUM_HID:
                    // REC.709
                    // Y = 0.2126 	* R  +  0.7152 	* G  +  0.0722 	* B
                    // U = -0.1172 	* R  -  0.3942 	* G  +  0.5114 	* B
                    // V = 0.5114 	* R  -  0.4645 	* G  -  0.0469 	* B
                    m_Lum_R = 0.2126f;
                    m_Lum_G = 0.7152f;
                    m_Lum_B = 0.0722f;
                    m_U_R = -0.1172f;
                    m_U_G = -0.3942f;
                    m_U_B = 0.5114f;
                    m_V_R = 0.5114f;
                    m_V_G = -0.4645f;
                    m_V_B = -0.0469f;
                    m_Lum_Offset = 0;
                    m_UV_Offset = 128;
                    break;
                case GL_LUM_STD:
                    //  REC.709 modified to 75% 
                    // Y = 0.3008 	* R + 0.5859 * G + 0.1133 * B
                    // U = -0.1719 	* R -0.3398 * G + 0.5117 * B
                    // V = 0.5117 	* R -0.4297 * G -0.0820 * B
                    m_Lum_R = 0.3008f;
                    m_Lum_G = 0.5859f;
                    m_Lum_B = 0.1133f;
                    m_U_R = -0.1719f;
                    m_U_G = -0.3398f;
                    m_U_B = 0.5117f;
                    m_V_R = 0.5117f;
                    m_V_G = -0.4297f;
                    m_V_B = -0.0820f;
                    m_Lum_Offset = 0;
                    m_UV_Offset = 128;
                    break;
                default:
                    m_Lum_R = 0.2126f;
                    m_Lum_G = 0.7152f;
                    m_Lum_B = 0.0722f;
                    m_U_R = -0.1172f;
                    m_U_G = -0.3942f;
                    m_U_B = 0.5114f;
                    m_V_R = 0.5114f;
                    m_V_G = -0.4645f;
                    m_V_B = -0.0469f;
                    m_Lum_Offset = 0;
                    m_UV_Offset = 128;
                    break;
            }
            return true;
        }

        /// <summary>
        /// A factor change shows only in the rebuilt buffer, because TuneLOD returns true on each
        /// of its return paths.
        /// </summary>
        public virtual bool AutoLOD(string sFPS)
        {
            uint scale = m_ScaleFactor;
            bool result = TuneLOD(sFPS);
            // The point buffers are sized for the scale factor, so they follow it; a factor of 0
            // is left for IsOKtoRun to reject. The host's pending picture is kept.
            if (m_ScaleFactor != scale && m_ScaleFactor != 0)
            {
                byte[] picture = HT_Byte;
                MemoryStream stream = HT_Memstr;
                VBO_setup();
                HT_Byte = picture;
                HT_Memstr = stream;
            }
            return result;
        }

        /// <summary>
        /// Each call counts one frame report. An FPS from GL_FPS_MIN to GL_FPS_MAX locks the
        /// current factor and resets the count. Otherwise the locked factor, if any, is reapplied,
        /// and the lock is dropped once count exceeds twice the FPS; no further decision is taken
        /// until count reaches the FPS value, so the wait between decisions grows with the frame
        /// rate.
        /// </summary>
        private bool TuneLOD(string sFPS)
        {
            // Convert.ToInt32 returns 0 for a null string and throws FormatException for text that
            // is not an integer.
            int FPS = Convert.ToInt32(sFPS);
            // filter out bouncing changes
            this.count++;
            if ((FPS >= (int)GL_FPS_MIN) && (FPS <= (int)GL_FPS_MAX))
            {
                // remember this LOD and don't change it again.
                LockScale = m_ScaleFactor;
                
                count = 0;
                return true;
            }
            else
            {
                //set LOD to lock point
                if (LockScale != 0)
                { m_ScaleFactor = LockScale; }

                if (count > (float)(FPS * 2))
                {
                    // its been a while since the frame rate has been checked, so reset the lockpoint since something must 
                    // have gone wrong with the last two attempts
                    LockScale = 0;
                }
            }
            
            // only change every so often
            if (count < (FPS * 1))
            { return true; }
            
            // Example: at a steady 10 FPS with factor 64, calls 1 to 9 return early and the tenth
            // doubles the factor to 128.
            count = 0;
            // do LOD
            if ((FPS > 0) && (FPS <= (int)GL_FPS_MIN))
            {
                // use a bigger scale.
                switch (m_ScaleFactor)
                {
                    // x1/x0 scaling increase the LOD by 2 (decrease resolution)
                    case 0:
                    // FPS 15 itself is caught by the on-target branch, so this branch sees 1 to
                    // 14; a factor of 0 or 1 jumps straight to 2.
                    case 1:
                        m_ScaleFactor = 2;
                        break;
                    // double current LOD scaling.
                    default:
                        m_ScaleFactor = m_ScaleFactor << 1;
                        break;
                }
                // The lock is cleared so the coarser scale is not undone on the next pass.
                LockScale = 0;
                return true;
            }
            // FPS 30 is also on target, so this branch sees 31 to 80. It sleeps for FPS
            // milliseconds and halves both the factor and the lock: 64 becomes 32, and a factor of
            // 1 becomes 0, which AutoLOD leaves alone and IsOKtoRun rejects.
            if ((FPS >= (int)GL_FPS_MAX) && (FPS <= (int)GL_FPS_LOOP_LIMIT))
            {
                // this should be moving down the qauntized LOD's at a 1/time_loop_limit rate, more stable rate decrease fps settup
                System.Threading.Thread.Sleep(FPS);
                m_ScaleFactor = m_ScaleFactor >> 1;
                LockScale = LockScale >> 1;
            }
            if (FPS > (int)GL_FPS_LOOP_LIMIT)
            {
                // these two are bad, like it just went from 30, to 2FPS!! LOD needs to be saccaled down quickly, but way to slow the framerate down.
                System.Threading.Thread.Sleep(FPS);
                // Above 80 FPS the factor drops two steps at once, 64 to 16, and the lock is
                // cleared. An FPS of 0 or below passes neither test and leaves the factor
                // unchanged.
                m_ScaleFactor = m_ScaleFactor >> 2;
                LockScale = 0;//reset lock to force LOD redo after failure to maintain frame rate
            }
            return true;
        }

        /// <summary>
        /// Returns false for a window with either side 0 or 1, an image with a zero side, a zero
        /// scale factor or a configuration word of 0, each of which breaks the sizing or projection
        /// above.
        /// </summary>
        public bool IsOKtoRun()
        {// checks critical settings to ensure safe operation
            // window/scope size
            if (m_windowHeight == 0 || m_windowWidth == 1 || m_windowHeight == 1 || m_windowWidth == 0)
            { return false; }

            // image size/array size
            if (m_ImgX == 0 || m_ImgY == 0)
            { return false; }

            // LOD
            if (m_ScaleFactor == 0)
            { return false; }

            // Setup
            if (m_Config == 0)
            { return false; }

            return true;
        }

        /// <summary>
        /// Prints the scale labels for the base layout bits with qf, which must be assigned before
        /// this runs. Each GL.Translate adds to the current modelview matrix, so every label is
        /// offset from the previous one rather than from the origin: in IRE layout with a height of
        /// 600 the first label sits 60 units in and each next one 100 further.
        /// </summary>
        protected virtual void RenderText()
        {
            switch (m_Config & GL_LAC_BASE_FLAGS)
            {
                case GL_LAC_PER:
                    QuickFont.QFont.Begin();
                    // Ten steps of height / 11.1 follow a first offset of 0.025 * height; at a
                    // height of 555 that is 13.875 and then 50 per label.
                    GL.Translate(0d, m_windowHeight * 0.025, 0d);
                    qf.Print("100");
                    GL.Translate(0, m_windowHeight * 1f / 11.1f, 0);
                    qf.Print(" 90");
                    GL.Translate(0, m_windowHeight * 1.0f / 11.1f, 0);
                    qf.Print(" 80");
                    GL.Translate(0, m_windowHeight * 1.0f / 11.1f, 0);
                    qf.Print(" 70");
                    GL.Translate(0, m_windowHeight * 1.0f / 11.1f, 0);
                    qf.Print(" 60");
                    GL.Translate(0, m_windowHeight * 1.0f / 11.1f, 0);
                    qf.Print(" 50");
                    GL.Translate(0, m_windowHeight * 1.0f / 11.1f, 0);
                    qf.Print(" 40");
                    GL.Translate(0, m_windowHeight * 1.0f / 11.1f, 0);
                    qf.Print(" 30");
                    GL.Translate(0, m_windowHeight * 1.0f / 11.1f, 0);
                    qf.Print(" 20");
                    GL.Translate(0, m_windowHeight * 1.0f / 11.1f, 0);
                    qf.Print(" 10");
                    GL.Translate(0, m_windowHeight * 1.0f / 11.1f, 0);
                    qf.Print("  0");
                    QuickFont.QFont.End();
                    // 2D texturing is switched off after the font pass, leaving the state as
                    // HT_Render set it.
                    GL.Disable(EnableCap.Texture2D);
                    break;
                case GL_LAC_IRE:
                    QuickFont.QFont.Begin();
                    GL.Translate(0d, m_windowHeight * 0.1, 0d);
                    qf.Print("100");
                    GL.Translate(0, m_windowHeight * 1f / 6, 0);
                    qf.Print(" 80");
                    GL.Translate(0, m_windowHeight * 1f / 6, 0);
                    qf.Print(" 60");
                    GL.Translate(0, m_windowHeight * 1f / 6, 0);
                    qf.Print(" 40");
                    GL.Translate(0, m_windowHeight * 1f / 6, 0);
                    qf.Print(" 20");
                    GL.Translate(0, m_windowHeight * 1f / 6, 0);
                    qf.Print("  0");
                    QuickFont.QFont.End();
                    GL.Disable(EnableCap.Texture2D);
                    break;
                case GL_LAC_RGB:
                    QuickFont.QFont.Begin();
                    // Eight steps of height / 8.9 separate the nine labels from 256 down to 0,
                    // after a first offset of 0.025 * height.
                    GL.Translate(0d, m_windowHeight * 0.025, 0d);
                    qf.Print("256");
                    GL.Translate(0, m_windowHeight * 1f / 8.9f, 0);
                    qf.Print("224");
                    GL.Translate(0, m_windowHeight * 1.0f / 8.9f, 0);
                    qf.Print("192");
                    GL.Translate(0, m_windowHeight * 1.0f / 8.9f, 0);
                    qf.Print("160");
                    GL.Translate(0, m_windowHeight * 1.0f / 8.9f, 0);
                    qf.Print("128");
                    GL.Translate(0, m_windowHeight * 1.0f / 8.9f, 0);
                    qf.Print(" 96");
                    GL.Translate(0, m_windowHeight * 1.0f / 8.9f, 0);
                    qf.Print(" 64");
                    GL.Translate(0, m_windowHeight * 1.0f / 8.9f, 0);
                    qf.Print(" 32");
                    GL.Translate(0, m_windowHeight * 1.0f / 8.9f, 0);
                    qf.Print("  0");
                    QuickFont.QFont.End();
                    GL.Disable(EnableCap.Texture2D);
                    break;
            }
        }

        /// <summary>
        /// Uploads an image file as an RGBA texture and returns its GL name, leaving it bound to
        /// Texture2D; a null or empty name throws ArgumentException before any GL call.
        /// </summary>
        protected virtual int LoadTexture(string filename)
        {
            if (String.IsNullOrEmpty(filename))
                throw new ArgumentException(filename);
            int textureID = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture2D, textureID);
            // A missing or unreadable file throws here after the texture name is already
            // generated.
            Bitmap file = new Bitmap(filename);
            // Format32bppArgb is laid out in memory as blue, green, red and alpha bytes per pixel,
            // which is why the upload below declares PixelFormat.Bgra.
            System.Drawing.Imaging.BitmapData bmp_data = file.LockBits(new Rectangle(0, 0, file.Width, file.Height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bmp_data.Width, bmp_data.Height, 0,
                PixelFormat.Bgra, PixelType.UnsignedByte, bmp_data.Scan0);
            file.UnlockBits(bmp_data);
            file.Dispose();
            // Linear minification is set because no mipmaps are generated; with the default
            // mipmapping filter the texture would be incomplete.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)All.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)All.Linear);

            return textureID;
        }

        protected virtual void UnloadTextures()
        {
        }
        #endregion

        public const uint BMP_OFFSET = 54;
    }
}
