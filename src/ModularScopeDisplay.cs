using System;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;
using System.IO;

namespace ScopeGLTools
{
    /// <summary>
    /// A Class used to control different Displays
    /// </summary>
    public class ModularScopeDisplay
    {
        #region Members
        /// <summary>
        /// A pointer to the current active Scope in the Scope Display Class
        /// </summary>
        public ScopeBase sBase;

        /// <summary>
        /// The current threadID for this class Display Class
        /// </summary>
        protected uint Thread_id;

        /// <summary>
        /// The width of the OpenGL Window
        /// </summary>   
        protected int winWidth;
        /// <summary>
        /// The height of the OpenGL Window
        /// </summary>
        protected int winHeight;
        /// <summary>
        /// The width of the expected image to be read by the Scope
        /// </summary>
        protected uint ImgWidth;
        /// <summary>
        /// The height of the expected image to be read by the Scope
        /// </summary>
        protected uint ImgHeight;
        // Audio member and accessors start here!
        /// <summary>
        /// The Sample Rate of the Audio stream
        /// </summary>
        protected uint audSampleRate;
        /// <summary>
        /// The size of the Audio Buffer input (has to be power of 2, i.e. 2^n)
        /// </summary>
        protected uint audBuffer;
        /// <summary>
        /// The number of channels for the Audio Signal
        /// </summary>
        protected byte audChannels;
        /// <summary>
        /// The size (in bits) of each of the Audio samples expected to read
        /// </summary>
        protected byte audBitDepth;

        /// <summary>
        /// Parameterless constructor for derived displays. It creates no scope, so sBase stays null
        /// until ChangeScope or ChangeScopeAdv runs.
        /// </summary>
        protected ModularScopeDisplay()
        {
            
        }
        #endregion

        #region Initialization Variables
        /// <summary>
        /// Default Constructor for a Scope Display, which configures the display to a defined Scope, including its Operation and Model Data Publisher.
        /// </summary>
        /// <param name="GL_Display">A GLControl display window for which the TessScope is to be shown on</param>
        /// <param name="mode">(optional) The Scope Operation for which to initialize the TessScope to</param>
        /// <param name="HT_ID">(optional) The thread ID with which the PreData_Publisher for the scope is specified to be associated with</param>
        public ModularScopeDisplay(ref GLControl GL_Display, ScopeBase.ScopeMode mode = ScopeBase.ScopeMode.OFF, uint HT_ID = 0)
        {
            Thread_id = HT_ID;
            // Every branch copies Thread_id into the new scope, so that scope reports the same
            // thread ID as this display.
            if (mode == ScopeBase.ScopeMode.WFM)     // Select Waveform Monitor
            {
                sBase = new Scope_WFM(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.VTR)// Select VectorScope
            {
                sBase = new Scope_VTR(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.RGB)// Select RGB Imager
            {
                sBase = new Scope_RGB(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.YUV)// Select YUV Imager
            {
                sBase = new Scope_YUV(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.HST)// Select a Histogram
            {
                sBase = new Scope_HST(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.OFF)// Select nothing. show nothing
            {
                sBase = new Scope_Off(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.OSC)
            {
                sBase = new Scope_OSC(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.PPM)
            {
                sBase = new Scope_PPM(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.PHA)
            {
                sBase = new Scope_PHA(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.Trial)
            {
                sBase = new Scope_Trial(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else
            {
                // For an unknown mode no scope is created and sBase stays null. Members that
                // dereference sBase will then throw until ChangeScope or ChangeScopeAdv assigns
                // one.
                MessageBox.Show("Trying to configure to a non-Existant configuration", "Modular Scope Display Error \n modeID: " + mode);
            }
        }

        /// <summary>
        /// Constructor for a Scope Display, which configures the display to a defined Scope, including its Operation and Model Data Publisher.
        /// </summary>
        /// <param name="GL_Display">A reference to a GLControl display window for which the TessScope is to be shown on</param>
        /// <param name="HT_Data_Pub">A reference to a DataPublisher Object for which to pipe Scope Data through</param>
        /// <param name="mode">The Scope Operation for which to initialize the TessScope to</param>
        /// <param name="HT_ID">(optional) The Thread ID with which the PreData_Publisher for the scope is specified to be associated with</param>
        public ModularScopeDisplay(ref GLControl GL_Display, ref PreData_Publisher HT_Data_Pub, ScopeBase.ScopeMode mode = ScopeBase.ScopeMode.OFF, uint HT_ID = 0)
        {
            Thread_id = HT_ID;
            // Same selection as the constructor above, with the publisher handed to the scope so
            // its data is fed through HT_Data_Pub.
            if (mode == ScopeBase.ScopeMode.WFM)     // Select Waveform Monitor
            {
                sBase = new Scope_WFM(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.VTR)// Select VectorScope
            {
                sBase = new Scope_VTR(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.RGB)// Select RGB Imager
            {
                sBase = new Scope_RGB(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.YUV)// Select YUV Imager
            {
                sBase = new Scope_YUV(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.HST)// Select a Histogram
            {
                sBase = new Scope_HST(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.OFF)// Select nothing. show nothing
            {
                sBase = new Scope_Off(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.OSC)
            {
                sBase = new Scope_OSC(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.PPM)
            {
                sBase = new Scope_PPM(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.PHA)
            {
                sBase = new Scope_PHA(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.Trial)
            {
                sBase = new Scope_Trial(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else
            {
                // No scope is created for an unknown mode, so sBase stays null.
                MessageBox.Show("Trying to configure to a non-Existant configuration", "Modular Scope Display Error \n modeID: " + mode);
            }
        }
        #endregion
        #region Accessors

        /// <summary>
        /// The associated Scope for the Scope Display
        /// </summary>
        public ScopeBase scope
        {
            get { return sBase; }
            // The replacement scope is stored as given. Thread_id is not copied into it, and none
            // of the stored settings are applied to it.
            set { sBase = value; }
        }
        /// <summary>
        /// The associated thread_ID for the Scope Display
        /// </summary>
        public uint Thread_ID
        {
            get { return Thread_id; }
            set 
            {
                Thread_id = value;
                // The new ID is pushed into the active scope right away. Scopes built later copy
                // Thread_id when they are created. This line dereferences sBase, so a scope must
                // exist before the ID is set.
                sBase._HT_ID = Thread_id;
            }
        }

        #region Scope Operation Members
        /// <summary>
        /// Select the Configuration Number for the Waveform Monitor Operation, if such operation exists
        /// </summary>
        protected uint iConfig_WFM;
        /// <summary>
        /// Select the Configuration Number for the Waveform Monitor Operation, if such operation exists
        /// </summary>
        public uint Config_WFM
        {
            get { return iConfig_WFM; }
            set 
            {
                iConfig_WFM = value;
                // The value is always stored, but it reaches the scope only if the current scope
                // is a waveform monitor. Otherwise it waits until ChangeScopeAdv builds a WFM
                // scope and applies it.
                if(scope != null && scope.ScopeOperationName == ScopeBase.ScopeMode.WFM)
                {
                    scope.SelectConfig(iConfig_WFM);
                }
            }
        }

        /// <summary>
        /// Select the Configuration Number for the Vectorscope Operation, if such operation exists
        /// </summary>
        protected uint iConfig_VTR;
        /// <summary>
        /// Select the Configuration Number for the Vectorscope Operation, if such operation exists
        /// </summary>
        public uint Config_VTR
        {
            get { return iConfig_VTR; }
            set
            {
                iConfig_VTR = value;
                // Stored always, and applied at once only while a vectorscope is active.
                // ChangeScopeAdv applies it when a VTR scope is built.
                if (scope != null && scope.ScopeOperationName == ScopeBase.ScopeMode.VTR)
                {
                    scope.SelectConfig(iConfig_VTR);
                }
            }
        }


        /// <summary>
        /// Select the Configuration Number for the RGB Histogram Operation, if such operation exists
        /// </summary>
        protected uint iConfig_RGB;
        /// <summary>
        /// Select the Configuration Number for the RGB Histogram Operation, if such operation exists
        /// </summary>
        public uint Config_RGB
        {
            get { return iConfig_RGB; }
            set
            {
                iConfig_RGB = value;
                // Stored always, and applied at once only while an RGB scope is active.
                // ChangeScopeAdv applies it later otherwise.
                if (scope != null && scope.ScopeOperationName == ScopeBase.ScopeMode.RGB)
                {
                    scope.SelectConfig(iConfig_RGB);
                }
            }
        }

        /// <summary>
        /// Select the Configuration Number for the YUV Histogram Operation, if such operation exists
        /// </summary>
        protected uint iConfig_YUV;
        /// <summary>
        /// Select the Configuration Number for the YUV Histogram Operation, if such operation exists
        /// </summary>
        public uint Config_YUV
        {
            get { return iConfig_YUV; }
            set
            {
                iConfig_YUV = value;
                // Stored always, and applied at once only while a YUV scope is active.
                // ChangeScopeAdv applies it later otherwise.
                if (scope != null && scope.ScopeOperationName == ScopeBase.ScopeMode.YUV)
                {
                    scope.SelectConfig(iConfig_YUV);
                }
            }
        }

        /// <summary>
        /// Select the Configuration Number for the Generic Histogram Operation, if such operation exists
        /// </summary>
        protected uint iConfig_HST;
        /// <summary>
        /// Select the Configuration Number for the Generic Histogram Operation, if such operation exists
        /// </summary>
        public uint Config_HST
        {
            get { return iConfig_HST; }
            set
            {
                iConfig_HST = value;
                // Stored always, and applied at once only while a histogram scope is active.
                // ChangeScopeAdv applies it later otherwise.
                if (scope != null && scope.ScopeOperationName == ScopeBase.ScopeMode.HST)
                {
                    scope.SelectConfig(iConfig_HST);
                }
            }
        }
        #endregion

        #region Rendering Members

        /// <summary>
        /// The width of the OpenGL Window 
        /// </summary>
        public int WinWidth
        {
            get { return winWidth; }
            set { winWidth = value; }
        }
        /// <summary>
        /// The height of the OpenGL Window 
        /// </summary>
        public int WinHeight
        {
            get { return winHeight; }
            set { winHeight = value; }
        }
        /// <summary>
        /// Expected width of the video input image for the TessScope to be analyzying
        /// </summary>
        public uint ImageWidth
        {
            get { return ImgWidth; }
            set { ImgWidth = value; }
        }
        /// <summary>
        /// Expected height of the video input image for the TessScope to be analyzying
        /// </summary>
        public uint ImageHeight
        {
            get { return ImgHeight; }
            set { ImgHeight = value; }
        }

        #endregion
        #region Audio Members
        /// <summary>
        /// Expected Sample Rate, in Hertz (Hz) for the Scope Display Audio
        /// </summary>
        public uint AudSampleRate
        {
            get { return audSampleRate; }
            set { audSampleRate = value; }
        }
        /// <summary>
        /// Expected Audio buffer index size for the Scope Display Audio Scope
        /// </summary>
        public uint AudBuffer
        {
            get { return audBuffer; }
            set { audBuffer = value; }
        }
        /// <summary>
        /// Expected number of Audio Channels to be fetched by the model
        /// </summary>
        public byte AudChannels
        {
            get { return audChannels; }
            set { audChannels = value; }
        }
        /// <summary>
        /// Expected Audio Sample Depth per channel to be fetched by the data model
        /// </summary>
        public byte AudBitDepth
        {
            get { return audBitDepth; }
            set { audBitDepth = value; }
        }
        #endregion
        #endregion
        #region Mutators
        
        /// <summary>
        /// Used to Setup the Scope's projection window (OpenGL Display window)
        /// </summary>
        /// <param name="width">The number of pixels in the window's width</param>
        /// <param name="height">The number of pixels in the window's height</param>
        public void SetupProjection(int width, int height)
        {
            // The size is recorded so ChangeScopeAdv can give the same projection to the next
            // scope. Recording happens before the call, so the size is kept even if the scope call
            // throws.
            winWidth = width;
            winHeight = height;
            sBase.SetupProjection(width, height);
        }
        public const uint GL_UNI_OFF = 0;
        public const uint GL_UNI_TEST = 0xFFFF;
        /// <summary>
        /// Used to initialize a scope's image resolution, for the scope to process and analyze. This option is mainly for Video/Image Scope Modes
        /// </summary>
        /// <param name="ImgSizeX">The width (in pixels) of the video input</param>
        /// <param name="ImgSizeY">The height (in pixels) of the video input</param>
        public void Init(uint ImgSizeX, uint ImgSizeY)
        {
            // The image size is kept for ChangeScopeAdv, which passes it on to video scopes built
            // later.
            this.ImgWidth = ImgSizeX;
            this.ImgHeight = ImgSizeY;
            sBase.Init(ImgWidth, ImgHeight);
        }
        /// <summary>
        ///  Used to initialize a scope's audio specifications, for the scope to process and analyze. An example audio source would be the Phase Analyzer
        /// </summary>
        /// <param name="SampleRate_Hz">The expected input Sample Rate, in Hertz, for the audio stream</param>
        /// <param name="channels">The expected number of input channels from the Audio Stream</param>
        /// <param name="bitsPerSample">The expected sample precision (bit depth) for each incoming audio sample in the input stream</param>
        /// <param name="audioBuffer">The size (in power-of-two, expressed as 2^n - sample) of each frame of audio data coming in from the input data stream being analyzed</param>
        public void Init(uint SampleRate_Hz, byte channels, byte bitsPerSample, uint audioBuffer)
        {
            // The audio settings are kept for ChangeScopeAdv, which passes them on to audio scopes
            // built later.
            AudSampleRate = SampleRate_Hz;
            AudBuffer = audioBuffer;
            AudChannels = channels;
            AudBitDepth = bitsPerSample;
            // Before this call AudChannels was just set to channels, so both hold the same value.
            sBase.Init(SampleRate_Hz, AudChannels, bitsPerSample, audioBuffer);
        }

        /// <summary>
        /// Change the Scope Operation of the display, without configuring the new scope
        /// </summary>
        /// <param name="GL_Display">The OpenGL window the Scope uses for its rendering</param>
        /// <param name="mode">The Scope Operation to be constructed</param>
        public virtual void ChangeScope(ref GLControl GL_Display, ScopeBase.ScopeMode mode = ScopeBase.ScopeMode.OFF)
        {
            // Only the scope is replaced. Stored sizes, audio settings and configurations are not
            // applied, so the caller must call Init, SetupProjection and a Config setter again if
            // it needs them. ChangeScopeAdv does this automatically.
            if (mode == ScopeBase.ScopeMode.WFM)     // Select Waveform Monitor
            {
                sBase = new Scope_WFM(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.VTR)// Select VectorScope
            {
                sBase = new Scope_VTR(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.RGB)// Select RGB Imager
            {
                sBase = new Scope_RGB(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.YUV)// Select YUV Imager
            {
                sBase = new Scope_YUV(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.HST)// Select a Histogram
            {
                sBase = new Scope_HST(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.OFF)// Select nothing. show nothing
            {
                sBase = new Scope_Off(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.OSC)
            {
                sBase = new Scope_OSC(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.PPM)
            {
                sBase = new Scope_PPM(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.PHA)
            {
                sBase = new Scope_PHA(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.Trial)
            {
                sBase = new Scope_Trial(ref GL_Display);
                sBase._HT_ID = this.Thread_id;
            }
            else
            {
                MessageBox.Show("Trying to configure to a non-Existant configuration", "Modular Scope Display Error \n modeID: " + mode);
            }
        }

        /// <summary>
        /// Change the Scope Operation of the display, without configuring the new scope
        /// </summary>
        /// <param name="GL_Display">The OpenGL window the Scope uses for its rendering</param>
        /// <param name="HT_Data_Pub">A reference to a DataPublisher Object for which to pipe Scope Data through</param>
        /// <param name="mode">The Scope Operation to be constructed</param>
        public virtual void ChangeScope(ref GLControl GL_Display, ref PreData_Publisher HT_Data_Pub, ScopeBase.ScopeMode mode = ScopeBase.ScopeMode.OFF)
        {
            // Same as the overload above, but with the publisher passed to the new scope. No
            // stored settings are reapplied.
            if (mode == ScopeBase.ScopeMode.WFM)     // Select Waveform Monitor
            {
                sBase = new Scope_WFM(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.VTR)// Select VectorScope
            {
                sBase = new Scope_VTR(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.RGB)// Select RGB Imager
            {
                sBase = new Scope_RGB(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.YUV)// Select YUV Imager
            {
                sBase = new Scope_YUV(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.HST)// Select a Histogram
            {
                sBase = new Scope_HST(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.OFF)// Select nothing. show nothing
            {
                sBase = new Scope_Off(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.OSC)
            {
                sBase = new Scope_OSC(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.PPM)
            {
                sBase = new Scope_PPM(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.PHA)
            {
                sBase = new Scope_PHA(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else if (mode == ScopeBase.ScopeMode.Trial)
            {
                sBase = new Scope_Trial(ref GL_Display, ref HT_Data_Pub);
                sBase._HT_ID = this.Thread_id;
            }
            else
            {
                MessageBox.Show("Trying to configure to a non-Existant configuration", "Modular Scope Display Error \n modeID: " + mode);
            }
        }

        /// <summary>
        /// Change the Scope Operation of the display, by specifying its parameters to use from previous class arguments
        /// </summary>
        /// <param name="GL_Display">The OpenGL window the Scope uses for its rendering</param>
        /// <param name="mode">The Scope Operation to be constructed</param>
        public virtual void ChangeScopeAdv(ref GLControl GL_Display, ScopeBase.ScopeMode mode = ScopeBase.ScopeMode.OFF)
        {

            #region Ensure Parameters are loaded properly
            // The window size falls back to the control's current size. For example, with winWidth
            // 0 and a 640x360 GLControl, winWidth becomes 640. A size that was already set, even
            // one that no longer matches the control, is kept.
            if (winWidth == 0)
                winWidth = GL_Display.Size.Width;
            if (winHeight == 0)
                winHeight = GL_Display.Size.Height;
            // Zero in any stored setting means "not set yet". Such a setting is filled from the
            // scope being replaced, where there is one. This has to run before sBase is
            // reassigned below, because scope still returns the outgoing scope here. For example,
            // with ImgWidth 0 and an outgoing scope whose Img_Width is 1920, the new scope is
            // initialised with 1920.
            if (scope != null)
            {
                if (this.ImgWidth == 0)
                    this.ImgWidth = scope.Img_Width;
                if (this.ImgHeight == 0)
                    this.ImgHeight = scope.Img_Hieght;
                if (audSampleRate == 0)
                    audSampleRate = scope.Aud_Sample;
                if (audBuffer == 0)
                    audBuffer = scope.Aud_BufferLength;
                if (AudChannels == 0)
                    AudChannels = scope.Aud_Channels;
                if (AudBitDepth == 0)
                    AudBitDepth = scope.Aud_BitDepth;
            }
            #endregion

            // The new scope draws into GL_Display, and each branch gives it the projection before
            // Init, which builds the graticule from the window size.
            GL_Display.MakeCurrent();

            // Each branch builds the new scope, copies the stored thread ID into it, runs Init
            // only when every value it needs is nonzero, and then applies the stored
            // configuration. Init must come before SelectConfig so that the configuration is
            // applied to a scope that already knows its input size.
            if (mode == ScopeBase.ScopeMode.WFM)     // Select Waveform Monitor
            {
                this.sBase = new Scope_WFM(ref GL_Display);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(this.ImgWidth, this.ImgHeight); }
                this.sBase.SelectConfig(iConfig_WFM);

            }
            else if (mode == ScopeBase.ScopeMode.VTR)// Select VectorScope
            {
                this.sBase = new Scope_VTR(ref GL_Display);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(this.ImgWidth, this.ImgHeight); }
                this.sBase.SelectConfig(iConfig_VTR);
            }
            else if (mode == ScopeBase.ScopeMode.RGB)// Select RGB Imager
            {
                this.sBase = new Scope_RGB(ref GL_Display);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(this.ImgWidth, this.ImgHeight); }
                this.sBase.SelectConfig(iConfig_RGB);
            }
            else if (mode == ScopeBase.ScopeMode.YUV)// Select YUV Imager
            {
                this.sBase = new Scope_YUV(ref GL_Display);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(this.ImgWidth, this.ImgHeight); }
                this.sBase.SelectConfig(iConfig_YUV);
            }
            else if (mode == ScopeBase.ScopeMode.HST)// Select a Histogram
            {
                this.sBase = new Scope_HST(ref GL_Display);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(ImgWidth, ImgHeight); }
                this.sBase.SelectConfig(iConfig_HST);
            }
            else if (mode == ScopeBase.ScopeMode.OFF)// Select nothing. show nothing
            {
                this.sBase = new Scope_Off(ref GL_Display);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(ImgWidth, ImgHeight); }
                // The Off scope still receives the image size when one is known, so its stored
                // size stays in step for the next switch.
                this.sBase.SelectConfig(0);
            }
            else if (mode == ScopeBase.ScopeMode.OSC)
            {
                this.sBase = new Scope_OSC(ref GL_Display);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.audSampleRate != 0 && this.audChannels != 0 && this.audBitDepth != 0 && this.audBuffer != 0)   // Configure the Scope
                { this.sBase.Init(audSampleRate, audChannels, audBitDepth, audBuffer); }
                // Audio scopes are initialised only when sample rate, channels, bit depth and
                // buffer length are all nonzero. Otherwise the new scope keeps whatever defaults
                // its own constructor gave it. The configuration index is always 0 here.
                this.sBase.SelectConfig(0);
            }
            else if (mode == ScopeBase.ScopeMode.PPM)
            {
                this.sBase = new Scope_PPM(ref GL_Display);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.audSampleRate != 0 && this.audChannels != 0 && this.audBitDepth != 0 && this.audBuffer != 0)   // Configure the Scope
                { this.sBase.Init(audSampleRate, audChannels, audBitDepth, audBuffer); }
                this.sBase.SelectConfig(0);
            }
            else if (mode == ScopeBase.ScopeMode.PHA)
            {
                this.sBase = new Scope_PHA(ref GL_Display);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.audSampleRate != 0 && this.audChannels != 0 && this.audBitDepth != 0 && this.audBuffer != 0)   // Configure the Scope
                { this.sBase.Init(audSampleRate, audChannels, audBitDepth, audBuffer); }
                this.sBase.SelectConfig(0);
            }
            else if (mode == ScopeBase.ScopeMode.Trial)
            {
                this.sBase = new Scope_Trial(ref GL_Display);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(ImgWidth, ImgHeight); }
                this.sBase.SelectConfig(0);
            }
            else
            {
                // For an unknown mode, sBase still holds the previous scope. Returning here skips
                // the projection setup, so that scope is neither touched nor resized.
                MessageBox.Show("Trying to configure to a non-Existant configuration", "Modular Scope Display Error \n modeID: " + mode);
                return;
            }
            // Set up scope projection window
            this.sBase.GlControl.MakeCurrent();
            // MakeCurrent comes first so the projection calls act on this control's GL context and
            // not on whichever context was last current.
            this.sBase.SetupProjection(winWidth, winHeight);

        }
        /// <summary>
        /// Change the Scope Operation of the display, by specifying its parameters to use from previous class arguments
        /// </summary>
        /// <param name="GL_Display">The OpenGL window the TessScope uses for its rendering</param>
        /// <param name="HT_Data_Pub">A reference to a Aggregate PreData Publisher for which to pipe TessScope Data through</param>
        /// <param name="mode">The Scope Operation to be constructed</param>
        public virtual void ChangeScopeAdv(ref GLControl GL_Display, ref PreData_Publisher HT_Data_Pub, ScopeBase.ScopeMode mode = ScopeBase.ScopeMode.OFF)
        {
            #region Ensure Parameters are loaded properly
            // Same fallback as the overload without a publisher: zero settings are taken from the
            // outgoing scope before sBase is replaced.
            if (winWidth == 0)
                winWidth = GL_Display.Size.Width;
            if (winHeight == 0)
                winHeight = GL_Display.Size.Height;
            if (scope != null)
            {
                if (this.ImgWidth == 0)
                    this.ImgWidth = scope.Img_Width;
                if (this.ImgHeight == 0)
                    this.ImgHeight = scope.Img_Hieght;
                if (audSampleRate == 0)
                    audSampleRate = scope.Aud_Sample;
                if (audBuffer == 0)
                    audBuffer = scope.Aud_BufferLength;
                if (AudChannels == 0)
                    AudChannels = scope.Aud_Channels;
                if (AudBitDepth == 0)
                    AudBitDepth = scope.Aud_BitDepth;
            }
            #endregion

            GL_Display.MakeCurrent();

            // Same sequence as the overload without a publisher, except that each scope is built
            // with the publisher so its data comes through HT_Data_Pub.
            if (mode == ScopeBase.ScopeMode.WFM)     // Select Waveform Monitor
            {
                this.sBase = new Scope_WFM(ref GL_Display, ref HT_Data_Pub);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(this.ImgWidth, this.ImgHeight); }
                this.sBase.SelectConfig(iConfig_WFM);

            }
            else if (mode == ScopeBase.ScopeMode.VTR)// Select VectorScope
            {
                this.sBase = new Scope_VTR(ref GL_Display, ref HT_Data_Pub);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(this.ImgWidth, this.ImgHeight); }
                this.sBase.SelectConfig(iConfig_VTR);
            }
            else if (mode == ScopeBase.ScopeMode.RGB)// Select RGB Imager
            {
                this.sBase = new Scope_RGB(ref GL_Display, ref HT_Data_Pub);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(this.ImgWidth, this.ImgHeight); }

                this.sBase.SelectConfig(iConfig_RGB);
            }
            else if (mode == ScopeBase.ScopeMode.YUV)// Select YUV Imager
            {
                this.sBase = new Scope_YUV(ref GL_Display, ref HT_Data_Pub);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(this.ImgWidth, this.ImgHeight); }

                this.sBase.SelectConfig(iConfig_YUV);
            }
            else if (mode == ScopeBase.ScopeMode.HST)// Select a Histogram
            {
                this.sBase = new Scope_HST(ref GL_Display, ref HT_Data_Pub);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(ImgWidth, ImgHeight); }
                this.sBase.SelectConfig(iConfig_HST);
            }
            else if (mode == ScopeBase.ScopeMode.OFF)// Select nothing. show nothing
            {
                this.sBase = new Scope_Off(ref GL_Display, ref HT_Data_Pub);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(ImgWidth, ImgHeight); }
                this.sBase.SelectConfig(0);
            }
            else if (mode == ScopeBase.ScopeMode.OSC)
            {
                this.sBase = new Scope_OSC(ref GL_Display, ref HT_Data_Pub);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.audSampleRate != 0 && this.audChannels != 0 && this.audBitDepth != 0 && this.audBuffer != 0)   // Configure the Scope
                { this.sBase.Init(audSampleRate, audChannels, audBitDepth, audBuffer); }
                this.sBase.SelectConfig(0);
            }
            else if (mode == ScopeBase.ScopeMode.PPM)
            {
                this.sBase = new Scope_PPM(ref GL_Display, ref HT_Data_Pub);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.audSampleRate != 0 && this.audChannels != 0 && this.audBitDepth != 0 && this.audBuffer != 0)   // Configure the Scope
                { this.sBase.Init(audSampleRate, audChannels, audBitDepth, audBuffer); }
                this.sBase.SelectConfig(0);
            }
            else if (mode == ScopeBase.ScopeMode.PHA)
            {
                this.sBase = new Scope_PHA(ref GL_Display, ref HT_Data_Pub);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.audSampleRate != 0 && this.audChannels != 0 && this.audBitDepth != 0 && this.audBuffer != 0)   // Configure the Scope
                { this.sBase.Init(audSampleRate, audChannels, audBitDepth, audBuffer); }
                this.sBase.SelectConfig(0);
            }
            else if (mode == ScopeBase.ScopeMode.Trial)
            {
                this.sBase = new Scope_Trial(ref GL_Display, ref HT_Data_Pub);
                this.sBase._HT_ID = this.Thread_id;
                this.sBase.SetupProjection(winWidth, winHeight);
                // Configure the scope
                if (this.ImgWidth != 0 && this.ImgHeight != 0)
                { this.sBase.Init(ImgWidth, ImgHeight); }
                this.sBase.SelectConfig(0);
            }
            else
            {
                // On an unknown mode the previous scope stays active and no projection is set up.
                MessageBox.Show("Trying to configure to a non-Existant configuration", "Modular Scope Display Error \n modeID: " + mode);
                return;
            }
            // Set up scope projection window
            this.sBase.GlControl.MakeCurrent();
            // The window size stored by SetupProjection, or filled in above, is reapplied so the
            // new scope draws at the current window size.
            this.sBase.SetupProjection(winWidth, winHeight);
        }
        #endregion
    }
} // End of Scope Display Name Space
