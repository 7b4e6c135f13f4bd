/*
 * Turns blocks of integer audio samples into a peak meter of one or two vertical bars, drawn with
 * OpenGL through OpenTK. Init must run first, with the GL context current: it sizes the sample
 * buffer, the bins and the per-channel vertex buffers, fixes the dB scale and compiles the grid
 * display lists. After that, each HT_DataPrep call reads HT_Aud_Buffer and keeps a decaying held
 * peak per channel. It converts that peak to dB and then to a 0..100 level, and rewrites 14
 * coloured vertices per channel in vBuffer2. HT_Render then clears the frame, draws the compiled
 * grid and each channel's vertices as a triangle strip, and adds the dB labels through RenderText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using OpenTK;
using OpenTK.Audio;
using OpenTK.Audio.OpenAL;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

using QuickFont;

namespace ScopeGLTools
{
    /// <summary>
    /// Peak programme meter scope for audio levels
    /// </summary>
    public class Scope_PPM : ScopeBase
    {
        #region local members

        protected const uint Comp_Cycles = 1;
        /// <summary>
        /// Raw sample units taken off each held peak at the start of every HT_DataPrep call. A peak
        /// that is not renewed therefore sinks by 80 per buffer. Example: with a held peak of 1000
        /// and a new buffer whose loudest sample is 500, the held value becomes 920, not 500.
        /// </summary>
        protected const int DECAY_RAW = 80;
        /// <summary>
        /// Meter levels on the 0..100 scale. ChanVal0 drives the left bar, or the only bar in mono,
        /// and ChanVal1 the right bar. Init also uses ChanVal0 as scratch while it computes tick
        /// heights; HT_DataPrep overwrites it on its next call.
        /// </summary>
        protected float ChanVal0, ChanVal1, ChanVal2, ChanVal3;
        /// <summary>
        /// After Init these hold 100 and 50: the full height of the meter scale and its midpoint.
        /// Vertex heights are Win_Height * level / MaxValue. The lowest lit colour band scales its
        /// top colour by level / HalfMax.
        /// </summary>
        protected float MaxValue, HalfMax;
        /// <summary>
        /// Held peaks in raw sample units, one per channel. They persist between HT_DataPrep calls
        /// and are only lowered by DECAY_RAW, so after a long silence they keep falling below zero.
        /// </summary>
        protected int bin0_Max, bin1_Max;
        /// <summary>
        /// Held peaks converted to dB against REFER_DB. They are 0 dB when the held peak equals
        /// REFER_DB and negative below it.
        /// </summary>
        protected float bin0_MaxdB, bin1_MaxdB, bin0_OlddB, bin1_OlddB;
        /// <summary>
        /// 20*log10(1/256) is about -48.16, the same value Init gives MIN_DB. HT_DataPrep offsets
        /// the meter level by it to fill bin0_OlddB and bin1_OlddB.
        /// </summary>
        protected float DECAY_DB = 20 * (float)Math.Log10(1.0 / 256.0); //-48dB... about 16 bits

        /// <summary>
        /// Per-call scratch arrays of absolute sample values, one element per sampled frame. They
        /// are rewritten completely on each HT_DataPrep call. bin1 exists only when Init saw two or
        /// more channels.
        /// </summary>
        protected int[] bin0, bin1;

        /// <summary>
        /// Bottom of the dB scale, set in Init to about -48.16 dB. A dB value equal to MIN_DB maps
        /// to level 0, and anything lower maps to a negative level.
        /// </summary>
        protected float MIN_DB;
        /// <summary>
        /// Top of the dB scale, which maps to level 100. The span MAX_DB - MIN_DB, about 48.16, is
        /// the divisor in every dB-to-level conversion here and in Init's tick heights.
        /// </summary>
        protected float MAX_DB = 0;
        /// <summary>
        /// Sample magnitude treated as 0 dB: half of 2^bitsPerSample, so 32768 for 16-bit input. A
        /// held peak of 16384 then reads 20*log10(0.5), about -6.02 dB.
        /// </summary>
        protected float REFER_DB;

        /// <summary>
        /// Display list names from GL.GenLists. A value of 0 means no list is held, and Init checks
        /// for that before deleting. HT_Render calls only GridList2.
        /// </summary>
        protected int GridList1, GridList2, GridList4;
        /// <summary>
        /// Sampling stride through HT_Aud_Buffer: HT_DataPrep reads frame i * miniBuf into bin
        /// element i, and Init sizes the bins as buffersize / miniBuf. With the value 1 every frame
        /// is read. It must stay nonzero, because Init divides by it.
        /// </summary>
        protected uint miniBuf = 1;
        #endregion

        #region constructors

        /// <summary>
        /// Create new object with its own data publisher
        /// </summary>
        /// <param name="GL_Display"></param>
        public Scope_PPM(ref OpenTK.GLControl GL_Display)
        {
            // Keeps the caller's GL control. HT_Render makes its context current and swaps its
            // buffers on every frame.
            this.GlControl = GL_Display;
            // This overload owns a new publisher and attaches this scope's PrepResult_Event
            // handler to it, so results published there reach this instance.
            this.DataPrep_Pub = new PreData_Publisher();
            DataPrep_Pub.PrepResult_Event += this.DataPrep_Pub_PrepResult_Event;
            // Same starting configuration flags as the other constructor. RenderText later
            // overwrites m_Config with GL_LAC_PER before it reads the label mode.
            base.m_Config = GL_DRM_BMP | GL_LAC_IRE | GL_LOD_MED | GL_LUM_YUV;
            base.GridListPer = 0;
            base.GridListIRE = 0;
            base.GridListRGB = 0;
            base.LockScale = 0;
            base.m_ScaleFactor = 1;
            base.count = 0;
            base.m_fontListBase = 0;
            // Sets the inherited mode and scope-group identifiers for this meter.
            this.ScopeFunctionName = ScopeMode.PPM;
            ScopeSet = ScopeType.Audio;
            // A one-entry vertex array, so vBuffer2 is not null before Init runs. VBO_setup later
            // replaces it with one 14-vertex buffer per channel.
            base.vBuffer2 = new VBO[1];
            base.vBuffer2[0] = new VBO(1);

            //Force EVT handling of UC initilization
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Create new object, set local vars pass reference to OpenGL frame and Data Publisher for HiTime. 
        /// </summary>
        /// <param name="GL_Display">GFX container for OpenGL and embedded thread to run as the rendering engine</param>
        /// <param name="HT_Data_Pub">Shared data publisher, initialized in main and passed to all scopes.</param>
        public Scope_PPM(ref OpenTK.GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
        {
            // The GL control arrives by reference, so this scope and the caller share the same
            // control object.
            this.GlControl = GL_Display;
            // Shares the publisher the caller created and passes to every scope. Unlike the
            // one-argument constructor, this one attaches no handler to PrepResult_Event.
            this.DataPrep_Pub = HT_Data_Pub;
            base.m_Config = GL_DRM_BMP | GL_LAC_IRE | GL_LOD_MED | GL_LUM_YUV;
            base.GridListPer = 0;
            base.GridListIRE = 0;
            base.GridListRGB = 0;
            base.LockScale = 0;
            base.m_ScaleFactor = 1;
            base.count = 0;
            base.m_fontListBase = 0;
            this.ScopeFunctionName = ScopeMode.PPM;
            ScopeSet = ScopeType.Audio;
            // Same one-entry array as in the other constructor; Init replaces it once Channels is
            // known.
            base.vBuffer2 = new VBO[1];
            base.vBuffer2[0] = new VBO(1);

            //Force EVT handling of UC initilization
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Finalizer: it only drops the reference to the sample buffer. The grid display lists
        /// built by Init are not released here.
        /// </summary>
        ~Scope_PPM()
        {
            HT_Aud_Buffer = null;
        }

        /// <summary>
        /// Init local vars and OpenGL constant vars
        /// </summary>
        /// <param name="SampleRate_Hz">Sample rate of the incoming audio</param>
        /// <param name="Channels">Number of audio channels</param>
        /// <param name="bitsPerSample">Bits per audio sample</param>
        /// <param name="buffersize">Size of the incoming buffer</param>
        /// <returns></returns>
        public override bool Init(uint SampleRate_Hz, byte Channels, byte bitsPerSample, uint buffersize)
        {
            // Stores the stream format. bitsPerSample later fixes REFER_DB. Channels decides how
            // many bins, vertex buffers and meter bars exist, and which branch HT_DataPrep takes.
            this.SampleRate_Hz = SampleRate_Hz;
            this.Channels = Channels;
            this.bitsPerSample = bitsPerSample;

            // The host fills this buffer, frames by channels, as for the other audio scopes.
            HT_Aud_Buffer = new Int32[buffersize, Channels];
            // Array sizes use integer division. With miniBuf greater than 1, any leftover frames
            // at the end of the buffer are never read; with 1, the bins match the buffer length
            // exactly.
            bin0 = new int[buffersize / miniBuf];
            // Only a second channel gets a bin. HT_DataPrep acts only when Channels is exactly 1
            // or 2. A third or later channel is stored in HT_Aud_Buffer but never metered, and
            // with any other count the levels and vertices stay as they were.
            if (Channels >= 2)
            {
                bin1 = new int[buffersize / miniBuf];
            }
            this.Setup();

            // Replaces the constructor's one-entry array with one buffer per channel, sized for
            // the 14 vertices each colour band writes.
            VBO_setup();

            // MaxValue briefly holds the full code range (65536 for 16-bit samples) only so that
            // HalfMax, and from it REFER_DB, can be derived: 65536 / 2 = 32768.
            MaxValue = (float)Math.Pow(2, this.bitsPerSample);
            HalfMax = MaxValue / 2;
            REFER_DB = HalfMax;
            // A held peak of exactly REFER_DB / 256 lands on this floor at level 0. For 16-bit
            // input that peak is 128.
            MIN_DB = 20 * (float)Math.Log10(1.0 / 256.0); //-48dB... about 16 bits
            MAX_DB = 0;

            // MaxValue and HalfMax now switch to the 0..100 meter scale that every level and
            // vertex height below uses. REFER_DB keeps the sample-range value derived above.
            MaxValue = 100;
            HalfMax = MaxValue / 2;

            // Deleting any lists held from an earlier Init call first means a repeated Init does
            // not leave the earlier lists allocated in the GL context.
            if (GridList1 != 0)
                GL.DeleteLists(GridList1, 1);
            if (GridList2 != 0)
                GL.DeleteLists(GridList2, 1);
            if (GridList4 != 0)
                GL.DeleteLists(GridList4, 1);

            // GenLists and the list commands act on the current GL context, so Init has to be
            // called with GlControl's context current. GridList1 holds full-width horizontal
            // lines, from x = 0 to m_windowWidth at z = 0, one for each 6 dB step from -48 to 0.
            GridList1 = GL.GenLists(1);
            GL.NewList(GridList1, ListMode.Compile);
            GL.Color3(0.8f, 0.5f, 0.1f);
            GL.LineWidth(0.5f);
            GL.Begin(PrimitiveType.Lines);
            //-48
            ChanVal0 = ((-48) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            // Height is Win_Height * level / MaxValue, with MaxValue now 100. With a Win_Height of
            // 450, the -48 dB line lies at y ≈ 1.5.
            GL.Vertex3(0f, Win_Height * (ChanVal0 / MaxValue), 0f);
            GL.Vertex3(m_windowWidth, Win_Height * (ChanVal0 / MaxValue), 0f);

            //-42
            ChanVal0 = ((-42) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(0f, Win_Height * (ChanVal0 / MaxValue), 0f);
            GL.Vertex3(m_windowWidth, Win_Height * (ChanVal0 / MaxValue), 0f);

            //-36
            ChanVal0 = ((-36) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(0f, Win_Height * (ChanVal0 / MaxValue), 0f);
            GL.Vertex3(m_windowWidth, Win_Height * (ChanVal0 / MaxValue), 0f);

            //-30
            ChanVal0 = ((-30) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(0f, Win_Height * (ChanVal0 / MaxValue), 0f);
            GL.Vertex3(m_windowWidth, Win_Height * (ChanVal0 / MaxValue), 0f);

            //-24
            ChanVal0 = ((-24) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(0f, Win_Height * (ChanVal0 / MaxValue), 0f);
            GL.Vertex3(m_windowWidth, Win_Height * (ChanVal0 / MaxValue), 0f);

            //-18
            ChanVal0 = ((-18) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(0f, Win_Height * (ChanVal0 / MaxValue), 0f);
            GL.Vertex3(m_windowWidth, Win_Height * (ChanVal0 / MaxValue), 0f);

            //-12
            ChanVal0 = ((-12) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(0f, Win_Height * (ChanVal0 / MaxValue), 0f);
            GL.Vertex3(m_windowWidth, Win_Height * (ChanVal0 / MaxValue), 0f);

            //-6
            ChanVal0 = ((-6) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(0f, Win_Height * (ChanVal0 / MaxValue), 0f);
            GL.Vertex3(m_windowWidth, Win_Height * (ChanVal0 / MaxValue), 0f);

            //0
            ChanVal0 = ((0) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(0f, Win_Height * (ChanVal0 / MaxValue), 0f);
            GL.Vertex3(m_windowWidth, Win_Height * (ChanVal0 / MaxValue), 0f);

            GL.End();
            GL.EndList();

            // GridList2 is the grid HT_Render draws. It has the same nine dB ticks, limited to x
            // from 0.25 to 0.75 of Win_Width and placed at z = -0.1, just behind the bars drawn at
            // z = 0.
            GridList2 = GL.GenLists(1);
            GL.NewList(GridList2, ListMode.Compile);
            GL.Color3(0.8f, 0.5f, 0.1f);
            GL.LineWidth(1.0f);
            GL.Begin(PrimitiveType.Lines);

            //-48
            ChanVal0 = ((-48) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            // The -48 dB tick again, about 0.33 % of Win_Height above the bottom. These lines take
            // their ends from Win_Width, while GridList1 used m_windowWidth.
            GL.Vertex3(Win_Width * 0.25f, Win_Height * (ChanVal0 / MaxValue), -0.1f);
            GL.Vertex3(Win_Width * 0.75f, Win_Height * (ChanVal0 / MaxValue), -0.1f);

            //-42
            ChanVal0 = ((-42) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(Win_Width * 0.25f, Win_Height * (ChanVal0 / MaxValue), -0.1f);
            GL.Vertex3(Win_Width * 0.75f, Win_Height * (ChanVal0 / MaxValue), -0.1f);

            //-36
            ChanVal0 = ((-36) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(Win_Width * 0.25f, Win_Height * (ChanVal0 / MaxValue), -0.1f);
            GL.Vertex3(Win_Width * 0.75f, Win_Height * (ChanVal0 / MaxValue), -0.1f);

            //-30
            ChanVal0 = ((-30) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(Win_Width * 0.25f, Win_Height * (ChanVal0 / MaxValue), -0.1f);
            GL.Vertex3(Win_Width * 0.75f, Win_Height * (ChanVal0 / MaxValue), -0.1f);

            //-24
            ChanVal0 = ((-24) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(Win_Width * 0.25f, Win_Height * (ChanVal0 / MaxValue), -0.1f);
            GL.Vertex3(Win_Width * 0.75f, Win_Height * (ChanVal0 / MaxValue), -0.1f);

            //-18
            ChanVal0 = ((-18) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(Win_Width * 0.25f, Win_Height * (ChanVal0 / MaxValue), -0.1f);
            GL.Vertex3(Win_Width * 0.75f, Win_Height * (ChanVal0 / MaxValue), -0.1f);

            //-12
            ChanVal0 = ((-12) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(Win_Width * 0.25f, Win_Height * (ChanVal0 / MaxValue), -0.1f);
            GL.Vertex3(Win_Width * 0.75f, Win_Height * (ChanVal0 / MaxValue), -0.1f);

            //-6
            ChanVal0 = ((-6) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(Win_Width * 0.25f, Win_Height * (ChanVal0 / MaxValue), -0.1f);
            GL.Vertex3(Win_Width * 0.75f, Win_Height * (ChanVal0 / MaxValue), -0.1f);

            //0
            ChanVal0 = ((0) - MIN_DB) * 100 / (MAX_DB - MIN_DB);
            GL.Vertex3(Win_Width * 0.25f, Win_Height * (ChanVal0 / MaxValue), -0.1f);
            GL.Vertex3(Win_Width * 0.75f, Win_Height * (ChanVal0 / MaxValue), -0.1f);

            GL.End();
            // Thicker full-height vertical rules. One sits at the centre, 0.5 of the width,
            // between the two bars. The others at 0.275 and 0.725 lie just outside the left bar
            // (0.30–0.45) and the right bar (0.55–0.70) that HT_DataPrep builds.
            GL.LineWidth(2.0f);
            GL.Begin(PrimitiveType.Lines);

            // Centre rule, from y = 0 up to Win_Height.
            GL.Vertex3(Win_Width * 0.50f, Win_Height * 0f, -0.1f);
            GL.Vertex3(Win_Width * 0.50f, Win_Height * 1f, -0.1f);

            // Rule 0.025 of the width to the left of the left bar's outer edge at 0.30.
            GL.Vertex3(Win_Width * 0.275f, Win_Height * 0f, -0.1f);
            GL.Vertex3(Win_Width * 0.275f, Win_Height * 1f, -0.1f);

            GL.Vertex3(Win_Width * 0.725f, Win_Height * 0f, -0.1f);
            GL.Vertex3(Win_Width * 0.725f, Win_Height * 1f, -0.1f);

            GL.End();

            GL.EndList();

            // Creates the QuickFont object from the inherited font. RenderText prints every label
            // through qf, so HT_Render before Init has no font to print with.
            qf = new QFont(font);

            // The only return in Init; no step above reports failure through the return value.
            return true;
        }

        #endregion

        /// <summary>
        /// Allocates one vertex buffer per channel, each built with 14. Every colour band in
        /// HT_DataPrep writes exactly 14 vertices, as 7 left/right pairs, so each call rewrites a
        /// channel's whole strip.
        /// </summary>
        protected override void VBO_setup()
        {
            byte co = this.Channels;
            // The array length follows Channels. With 0 channels it is empty and HT_Render's loop
            // draws no bars; with 1 only the left bar exists.
            this.vBuffer2 = new VBO[Channels];
            for (int i = 0; i < Channels; i++)
            {
                this.vBuffer2[i] = new VBO(14);
            }
        }

        /// <summary>
        /// Runs once per incoming buffer. For each channel it turns the samples in HT_Aud_Buffer
        /// into a held peak, a dB value and a 0..100 level, then rebuilds that channel's bar
        /// vertices. It needs Init to have allocated the bins and vertex buffers, and acts only for
        /// 1 or 2 channels.
        /// </summary>
        public override void HT_DataPrep()
        {
            // Mono path: column 0 of HT_Aud_Buffer feeds bin0, bin0_Max and ChanVal0.
            if (Channels == 1)
            {
                // The decay is applied before the new maximum is taken. A fresh peak inside this
                // buffer is therefore shown at full value, while an older peak sinks by 80 raw
                // units per call until a louder sample replaces it.
                bin0_Max -= DECAY_RAW;
                // First pass: copy the magnitude of every miniBuf-th frame of channel 0 into bin0.
                for (uint i = 0; i < bin0.Length; i++)
                {
                    // Math.Abs on an Int32 throws OverflowException for Int32.MinValue, so a
                    // sample of -2^31 ends this call with an exception. For 16-bit input the
                    // stored magnitudes range from 0 to 32768.
                    bin0[i] = Math.Abs((int)HT_Aud_Buffer[i * miniBuf, 0]);
                }
                // Second pass: the largest magnitude replaces the held peak only if it is higher
                // than the decayed value.
                for (uint i = 0; i < bin0.Length; i++)
                {
                    if (bin0[i] > bin0_Max)
                        bin0_Max = (int)bin0[i];
                }

                // A peak of 0 or less has no level in dB and takes the floor.
                if (bin0_Max > 0)
                    bin0_MaxdB = 20 * (float)Math.Log10(bin0_Max / REFER_DB);
                else bin0_MaxdB = -48;

                // Maps dB to the meter scale. With REFER_DB = 32768, a peak of 2048 (-24.08 dB)
                // gives level 50, 8192 (-12.04 dB) gives 75, 16384 (-6.02 dB) gives 87.5, and
                // about 23170 (-3 dB) gives 93.75. Each halving of the peak lowers the level by
                // 12.5. The -48 dB floor gives 0.33, and peaks above REFER_DB give levels above
                // 100.
                ChanVal0 = (bin0_MaxdB - MIN_DB) * 100 / (MAX_DB - MIN_DB);
                bin0_OlddB = ChanVal0 - DECAY_DB;
            }
            else if (Channels == 2)
            {
                // Peak hold on both channels, as in mono.
                bin0_Max -= DECAY_RAW;
                bin1_Max -= DECAY_RAW;

                // One pass reads both channels at the same frame indices: column 0 into bin0 for
                // the left bar, column 1 into bin1 for the right bar. bin1 must exist, which Init
                // ensures for two or more channels.
                for (uint i = 0; i < bin0.Length; i++)
                {
                    bin0[i] = Math.Abs((int)HT_Aud_Buffer[i * miniBuf, 0]);
                    // Same Math.Abs rule as channel 0: a sample equal to Int32.MinValue throws
                    // here.
                    bin1[i] = Math.Abs((int)HT_Aud_Buffer[i * miniBuf, 1]);
                }

                // Each channel keeps its own held peak, so a loud left channel never raises the
                // right bar.
                for (uint i = 0; i < bin0.Length; i++)
                {
                    if (bin0[i] > bin0_Max)
                        bin0_Max = (int)bin0[i];
                    if (bin1[i] > bin1_Max)
                        bin1_Max = (int)bin1[i];
                }

                // Each channel is converted on its own. A channel whose held peak has decayed to 0
                // or below takes the -48 dB floor, which maps to level ≈ 0.33, not 0.
                if (bin0_Max > 0)
                    bin0_MaxdB = 20 * (float)Math.Log10(bin0_Max / REFER_DB);
                else bin0_MaxdB = -48;

                if (bin1_Max > 0)
                    bin1_MaxdB = 20 * (float)Math.Log10(bin1_Max / REFER_DB);
                else bin1_MaxdB = -48;

                // The two levels feed separate bars: ChanVal0 the left bar in vBuffer2[0], and
                // ChanVal1 the right bar in vBuffer2[1].
                ChanVal0 = (bin0_MaxdB - MIN_DB) * 100 / (MAX_DB - MIN_DB);
                ChanVal1 = (bin1_MaxdB - MIN_DB) * 100 / (MAX_DB - MIN_DB);

                bin0_OlddB = ChanVal0 + DECAY_DB;
                bin1_OlddB = ChanVal1 + (float)DECAY_DB;
            }
#region "Drawing
            // Every band shares one vertex layout. Vertices come in pairs at the bar's two x
            // edges, outer edge first, and each pair is one step up the bar, so the triangle strip
            // fills a vertical bar whose colour blends between pairs. The lit part rises from y =
            // 0 to the level, a dark part may continue to Win_Height, and the remaining pairs are
            // placed at the top.
            if (Channels == 1) //One Channel RMS
            {
                // minCoord is 10 % of the width, so the bar spans from 0.5 - 0.2 = 0.30 to 0.5 -
                // 0.05 = 0.45 of Win_Width. With Win_Width 800 that is x = 240 to 360.
                float minCoord = Win_Width * 0.1f;
                // Write index into vBuffer2[0]. It restarts at 0 on each call, so this call's 14
                // vertices replace the previous call's.
                uint m_vcount = 0;
                // A level at or below 0 occurs only when the dB value is at or below MIN_DB, that
                // is, a positive held peak no larger than REFER_DB / 256 (128 for 16-bit input).
                // The -48 dB floor used for non-positive peaks maps to 0.33 and takes the next
                // band instead.
                if (ChanVal0 <= MaxValue * (0f))//0/6
                {

                    // Ground pair at y = 0, in the base green (0.1, 0.4, 0.1) that every band uses
                    // at the bottom.
                    vBuffer2[0].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                    // The lit part here is only a sliver, 0.01 / 100 of Win_Height: 0.045 units at
                    // height 450.
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * ((0.01f) / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * ((0.01f) / MaxValue), 0f);
                    m_vcount++;

                    // Dark pair at the level, then a dark pair at Win_Height. Here the level is 0
                    // or below, so this lower pair can sit at or under the ground pair.
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0f);
                    m_vcount++;


                    // The last three pairs repeat the top corners at Win_Height in black, stepping
                    // back only in z to -0.2, -0.3 and -0.4. That brings this band to its 14
                    // vertices: 4 lit, 4 dark and 6 black.
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.2f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.2f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.3f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.3f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.4f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.4f);
                    m_vcount++;

                }
                else if (ChanVal0 <= MaxValue * 0.5f)//0/6
                {

                    // Levels above 0 up to 50, that is, peaks up to about -24 dB. The lit part is
                    // one gradient from the base green at the bottom to a top colour that grows
                    // with the level.
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                    m_vcount++;



                    // Top colour = (0.3 * L / 50, 0.8 * L / 50, 0.3 * L / 100). At L = 25 that is
                    // (0.15, 0.4, 0.075); at L = 50 it is (0.3, 0.8, 0.15), the fixed colour later
                    // bands use at half height.
                    vBuffer2[0].ColData[m_vcount].newVC((0.3f) * (ChanVal0 / HalfMax), (0.8f) * (ChanVal0 / HalfMax), (0.3f) * (ChanVal0 / (float)MaxValue));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                    m_vcount++;

                    vBuffer2[0].ColData[m_vcount].newVC((0.3f) * (ChanVal0 / HalfMax), (0.8f) * (ChanVal0 / HalfMax), (0.3f) * (ChanVal0 / (float)MaxValue));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                    m_vcount++;


                    // Dark segment from the level to Win_Height, in the same dark colour every
                    // band uses above the lit part.
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0f);
                    m_vcount++;


                    // Three black pairs follow. The count is 2 ground + 2 level + 4 dark + 6 black
                    // = 14.
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.2f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.2f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.3f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.3f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.4f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.4f);
                    m_vcount++;
                }
                else if (ChanVal0 <= MaxValue * 0.75f)//0/6
                {

                    // Levels 50 to 75 (about -24 to -12 dB). A fixed gradient runs up to half
                    // height, then a second section rises to the level.
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                    m_vcount++;
                    // Fixed pair at 0.5 of the height in (0.3, 0.8, 0.3). This pair starts every
                    // band from here up, so the lower half always looks the same once the level
                    // passes 50.
                    vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.5f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.5f), 0f);
                    m_vcount++;

                    // Top of the second section. Its colour scales with L / MaxValue; on the outer
                    // vertex it is also multiplied by 1 / 0.75.
                    vBuffer2[0].ColData[m_vcount].newVC(0.6f * (ChanVal0 / MaxValue) * (1.0f / (0.75f)), 0.7f * (ChanVal0 / MaxValue) * (1.0f / (0.75f)), 0.4f * (ChanVal0 / MaxValue) * (1.0f / (0.75f)));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.6f) * (ChanVal0 / MaxValue), (0.7f) * (ChanVal0 / MaxValue), (0.4f) * (ChanVal0 / MaxValue));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                    m_vcount++;

                    // Dark segment above the level. Two black pairs follow, making 6 lit + 4 dark
                    // + 4 black = 14.
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0f);
                    m_vcount++;


                    // Black pairs at Win_Height, z = -0.2 and -0.3.
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.2f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.2f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.3f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.3f);
                    m_vcount++;
                }
                else if (ChanVal0 <= MaxValue * 0.875f)//0/6
                {

                    // Levels 75 to 87.5 (about -12 to -6 dB). Fixed section boundaries sit at 0.5
                    // and 0.75 of the height, and the third section rises to the level.
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.5f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.5f), 0f);
                    m_vcount++;
                    // Fixed pair at 0.75 of the height in (0.6, 0.7, 0.4), reused by every higher
                    // band.
                    vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.75f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.75f), 0f);
                    m_vcount++;
                    // Top colour of the third section = (0.8, 0.6, 0.4) * L / 100. At L = 80 that
                    // is (0.64, 0.48, 0.32).
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.6f) * (ChanVal0 / MaxValue), (0.4f) * (ChanVal0 / MaxValue));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.6f) * (ChanVal0 / MaxValue), (0.4f) * (ChanVal0 / MaxValue));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                    m_vcount++;


                    // Dark segment to Win_Height. Only one black pair follows: 8 lit + 4 dark + 2
                    // black = 14.
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0f);
                    m_vcount++;


                    // Single black pair at Win_Height, z = -0.2.
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.2f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.2f);
                    m_vcount++;
                }
                else if (ChanVal0 <= MaxValue * 0.9375f)//(5/6)+((1/6)*1/2)
                {

                    // Levels 87.5 to 93.75 (about -6 to -3 dB). A further fixed boundary sits at
                    // 0.875 of the height.
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.5f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.5f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.75f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.75f), 0f);
                    m_vcount++;

                    // Fixed pair at 0.875 of the height in (0.8, 0.6, 0.4).
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.875f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.875f), 0f);
                    m_vcount++;
                    // Top colour of the fourth section = (0.8, 0.4, 0.3) * L / 100. At L = 90 that
                    // is (0.72, 0.36, 0.27).
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.4f) * (ChanVal0 / MaxValue), (0.3f) * (ChanVal0 / MaxValue));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.4f) * (ChanVal0 / MaxValue), (0.3f) * (ChanVal0 / MaxValue));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                    m_vcount++;

                    // Dark pair at the level. There is no dark pair at Win_Height here, so the
                    // strip runs straight from this pair to the black pair at the top: 10 lit + 2
                    // dark + 2 black = 14.
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                    m_vcount++;
                    // Black pair at Win_Height, z = -0.2.
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.2f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.2f);
                    m_vcount++;
                }
                else if (ChanVal0 > MaxValue * 0.9375f)
                {
                    // Fixed boundaries at 0.5, 0.75, 0.875 and 0.9375 of the height, then a
                    // red-tinted top at the level.
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.5f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.5f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.75f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.75f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.875f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.875f), 0f);
                    m_vcount++;
                    // Fixed pair at 0.9375 of the height in (0.8, 0.4, 0.3).
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.4f), (0.3f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.9375f), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.4f), (0.3f));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.9375f), 0f);
                    m_vcount++;
                    // Top colour = (0.8, 0.1, 0.1) * L / 100. At L = 95 that is (0.76, 0.095,
                    // 0.095), and at L = 100 the full (0.8, 0.1, 0.1).
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.1f) * (ChanVal0 / MaxValue), (0.1f) * (ChanVal0 / MaxValue));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.1f) * (ChanVal0 / MaxValue), (0.1f) * (ChanVal0 / MaxValue));
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                    m_vcount++;

                    // The final pair stays at the level, in black at z = -0.2, so no dark segment
                    // is drawn above a bar in this band. The count is 12 lit + 2 black = 14.
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), -0.2f);
                    m_vcount++;
                    vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                    vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), -0.2f);
                    m_vcount++;

                }
            }
            else if (Channels == 2) //2ch stereo peak
            {
                {
                    // Left bar of the stereo pair. It uses the same bands, x positions (0.30–0.45
                    // of the width) and colours as the mono bar, written to vBuffer2[0] from
                    // ChanVal0, so it looks like a mono meter at the same level.
                    float minCoord = Win_Width * 0.1f;
                    // Each channel block has its own index, and each buffer is filled from 0.
                    uint m_vcount = 0;
                    // Same thresholds as mono: 0, 50, 75, 87.5 and 93.75 on the 0..100 scale,
                    // which is about -48.16, -24, -12, -6 and -3 dB.
                    if (ChanVal0 <= MaxValue * (0f))//0/6
                    {

                        // Sliver band, as in mono: 4 lit + 4 dark + 6 black vertices.
                        vBuffer2[0].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * ((0.01f) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * ((0.01f) / MaxValue), 0f);
                        m_vcount++;

                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0f);
                        m_vcount++;


                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.3f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.3f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.4f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.4f);
                        m_vcount++;

                    }
                    else if (ChanVal0 <= MaxValue * 0.5f)//0/6
                    {

                        // Up to level 50: a single gradient from the base green to a top colour
                        // scaled by L / 50, then dark and three black pairs.
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                        m_vcount++;



                        // Same top colour rule as mono. At L = 40 this gives (0.24, 0.64, 0.12).
                        vBuffer2[0].ColData[m_vcount].newVC((0.3f) * (ChanVal0 / HalfMax), (0.8f) * (ChanVal0 / HalfMax), (0.3f) * (ChanVal0 / (float)MaxValue));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                        m_vcount++;

                        vBuffer2[0].ColData[m_vcount].newVC((0.3f) * (ChanVal0 / HalfMax), (0.8f) * (ChanVal0 / HalfMax), (0.3f) * (ChanVal0 / (float)MaxValue));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                        m_vcount++;


                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0f);
                        m_vcount++;


                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.3f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.3f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.4f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.4f);
                        m_vcount++;
                    }
                    else if (ChanVal0 <= MaxValue * 0.75f)//0/6
                    {

                        // Levels 50 to 75: a fixed half-height pair, the level pair, dark to
                        // Win_Height and two black pairs.
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;

                        // The outer vertex's top colour carries the extra 1 / 0.75 factor, as on
                        // the mono bar.
                        vBuffer2[0].ColData[m_vcount].newVC(0.6f * (ChanVal0 / MaxValue) * (1.0f / (0.75f)), 0.7f * (ChanVal0 / MaxValue) * (1.0f / (0.75f)), 0.4f * (ChanVal0 / MaxValue) * (1.0f / (0.75f)));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.6f) * (ChanVal0 / MaxValue), (0.7f) * (ChanVal0 / MaxValue), (0.4f) * (ChanVal0 / MaxValue));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                        m_vcount++;

                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0f);
                        m_vcount++;


                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.3f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.3f);
                        m_vcount++;
                    }
                    else if (ChanVal0 <= MaxValue * 0.875f)//0/6
                    {

                        // Levels 75 to 87.5: fixed pairs at 0.5 and 0.75 of the height, then the
                        // level pair, dark to Win_Height and one black pair.
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;
                        // At L = 85 the top colour is (0.68, 0.51, 0.34).
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.6f) * (ChanVal0 / MaxValue), (0.4f) * (ChanVal0 / MaxValue));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.6f) * (ChanVal0 / MaxValue), (0.4f) * (ChanVal0 / MaxValue));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                        m_vcount++;


                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0f);
                        m_vcount++;


                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.2f);
                        m_vcount++;
                    }
                    else if (ChanVal0 <= MaxValue * 0.9375f)//(5/6)+((1/6)*1/2)
                    {

                        // Levels 87.5 to 93.75: fixed pairs up to 0.875, the level pair, one dark
                        // pair at the level and the black top pair.
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;

                        vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.875f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.875f), 0f);
                        m_vcount++;
                        // At L = 92 the top colour is (0.736, 0.368, 0.276).
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.4f) * (ChanVal0 / MaxValue), (0.3f) * (ChanVal0 / MaxValue));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.4f) * (ChanVal0 / MaxValue), (0.3f) * (ChanVal0 / MaxValue));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                        m_vcount++;

                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height * ((ChanVal0) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, Win_Height, -0.2f);
                        m_vcount++;
                    }
                    else if (ChanVal0 > MaxValue * 0.9375f)
                    {
                        // Above 93.75: fixed pairs up to 0.9375, a red-tinted level pair, and a
                        // black pair kept at the level instead of Win_Height.
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.875f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.875f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.4f), (0.3f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (0.9375f), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f), (0.4f), (0.3f));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (0.9375f), 0f);
                        m_vcount++;
                        // At L = 100 this is the full (0.8, 0.1, 0.1). Levels above 100 make the
                        // colour components exceed these values.
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.1f) * (ChanVal0 / MaxValue), (0.1f) * (ChanVal0 / MaxValue));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC((0.8f) * (ChanVal0 / MaxValue), (0.1f) * (ChanVal0 / MaxValue), (0.1f) * (ChanVal0 / MaxValue));
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), 0f);
                        m_vcount++;

                        // Black pair at the level, z = -0.2, ending the strip at the top of the
                        // bar.
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord * 2, (Win_Height) * (ChanVal0 / MaxValue), -0.2f);
                        m_vcount++;
                        vBuffer2[0].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[0].PosData[m_vcount].newVP(Win_Width * 0.5f - minCoord / 2, (Win_Height) * (ChanVal0 / MaxValue), -0.2f);
                        m_vcount++;

                    }
                }
                {
                    // Right bar, mirrored about the centre by adding the offsets. It spans 0.5 +
                    // 0.05 = 0.55 to 0.5 + 0.2 = 0.70 of Win_Width (x = 440 to 560 at width 800).
                    // It reads ChanVal1 and writes vBuffer2[1], which VBO_setup creates only when
                    // Channels is at least 2.
                    float minCoord = Win_Width * 0.1f;
                    uint m_vcount = 0;
                    // Same five thresholds and the same 14-vertex layout per band as the left bar,
                    // with ChanVal1 in place of ChanVal0.
                    if (ChanVal1 <= MaxValue * (0f))//0/6
                    {

                        // The first vertex of each pair is the outer edge at 0.70 and the second
                        // the inner edge at 0.55, mirroring the left bar's outer-then-inner order.
                        vBuffer2[1].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f +  minCoord / 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, (Win_Height) * ((0.01f) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.10f * 1, 0.40f * 1, 0.10f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord / 2, (Win_Height) * ((0.01f) / MaxValue), 0f);
                        m_vcount++;

                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        // Dark pair at the right channel's level. In this band it lies at or below
                        // the ground, as on the left.
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height * ((ChanVal1) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height * ((ChanVal1) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, Win_Height, -0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f +  minCoord / 2, Win_Height, -0f);
                        m_vcount++;


                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height, -0.3f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0.3f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, Win_Height, -0.4f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord / 2, Win_Height, -0.4f);
                        m_vcount++;

                    }
                    else if (ChanVal1 <= MaxValue * 0.5f)//0/6
                    {
                        // Right bar up to level 50: ground pair, the level pair coloured by
                        // ChanVal1 / 50, dark to Win_Height and three black pairs.
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord / 2, 0f, 0f);
                        m_vcount++;



                        // Top colour follows the same rule as the left bar, using the right
                        // channel's level.
                        vBuffer2[1].ColData[m_vcount].newVC((0.3f) * (ChanVal1 / HalfMax), (0.8f) * (ChanVal1 / HalfMax), (0.3f) * (ChanVal1 / (float)MaxValue));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, (Win_Height) * (ChanVal1 / MaxValue), 0f);
                        m_vcount++;

                        vBuffer2[1].ColData[m_vcount].newVC((0.3f) * (ChanVal1 / HalfMax), (0.8f) * (ChanVal1 / HalfMax), (0.3f) * (ChanVal1 / (float)MaxValue));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord / 2, (Win_Height) * (ChanVal1 / MaxValue), 0f);
                        m_vcount++;


                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height * ((ChanVal1) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height * ((ChanVal1) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height, -0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0f);
                        m_vcount++;


                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height, -0.3f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0.3f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height, -0.4f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0.4f);
                        m_vcount++;
                    }
                    else if (ChanVal1 <= MaxValue * 0.75f)//0/6
                    {
                        // Right bar, levels 50 to 75. The half-height pair is fixed, so both bars
                        // share the same colours below 0.5 of the height.
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord / 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;

                        // Outer right vertex, with the same 1 / 0.75 colour factor as on the left
                        // outer vertex.
                        vBuffer2[1].ColData[m_vcount].newVC(0.6f * (ChanVal1 / MaxValue) * (1.0f / (0.75f)), 0.7f * (ChanVal1 / MaxValue) * (1.0f / (0.75f)), 0.4f * (ChanVal1 / MaxValue) * (1.0f / (0.75f)));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (ChanVal1 / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.6f) * (ChanVal1 / MaxValue), (0.7f) * (ChanVal1 / MaxValue), (0.4f) * (ChanVal1 / MaxValue));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (ChanVal1 / MaxValue), 0f);
                        m_vcount++;

                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height * ((ChanVal1) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height * ((ChanVal1) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, Win_Height, -0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0f);
                        m_vcount++;


                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f  + minCoord * 2, Win_Height, -0.3f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0.3f);
                        m_vcount++;
                    }
                    else if (ChanVal1 <= MaxValue * 0.875f)//0/6
                    {

                        // Right bar, levels 75 to 87.5: fixed pairs at 0.5 and 0.75, the level
                        // pair, dark to Win_Height and one black pair.
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f) * (ChanVal1 / MaxValue), (0.6f) * (ChanVal1 / MaxValue), (0.4f) * (ChanVal1 / MaxValue));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (ChanVal1 / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f) * (ChanVal1 / MaxValue), (0.6f) * (ChanVal1 / MaxValue), (0.4f) * (ChanVal1 / MaxValue));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (ChanVal1 / MaxValue), 0f);
                        m_vcount++;


                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height * ((ChanVal1) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height * ((ChanVal1) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height, -0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0f);
                        m_vcount++;


                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0.2f);
                        m_vcount++;
                    }
                    else if (ChanVal1 <= MaxValue * 0.9375f)//(5/6)+((1/6)*1/2)
                    {

                        // Right bar, levels 87.5 to 93.75: fixed pairs up to 0.875, then the level
                        // pair, a dark pair at the level and a black pair at Win_Height.
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;

                        vBuffer2[1].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (0.875f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (0.875f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f) * (ChanVal1 / MaxValue), (0.4f) * (ChanVal1 / MaxValue), (0.3f) * (ChanVal1 / MaxValue));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (ChanVal1 / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f) * (ChanVal1 / MaxValue), (0.4f) * (ChanVal1 / MaxValue), (0.3f) * (ChanVal1 / MaxValue));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (ChanVal1 / MaxValue), 0f);
                        m_vcount++;

                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height * ((ChanVal1) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.05f * 1, 0.005f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height * ((ChanVal1) / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, Win_Height, -0.2f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, Win_Height, -0.2f);
                        m_vcount++;
                    }
                    else if (ChanVal1 > MaxValue * 0.9375f)
                    {
                        // Right bar above 93.75: all four fixed boundaries, then the red-tinted
                        // level pair.
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.1f * 1, 0.4f * 1, 0.1f * 1);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, 0f, 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.3f), (0.8f), (0.3f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (0.5f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.6f), (0.7f), (0.4f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (0.75f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (0.875f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f), (0.6f), (0.4f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (0.875f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f), (0.4f), (0.3f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (0.9375f), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f), (0.4f), (0.3f));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (0.9375f), 0f);
                        m_vcount++;
                        // Top colour (0.8, 0.1, 0.1) * ChanVal1 / 100.
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f) * (ChanVal1 / MaxValue), (0.1f) * (ChanVal1 / MaxValue), (0.1f) * (ChanVal1 / MaxValue));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (ChanVal1 / MaxValue), 0f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC((0.8f) * (ChanVal1 / MaxValue), (0.1f) * (ChanVal1 / MaxValue), (0.1f) * (ChanVal1 / MaxValue));
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (ChanVal1 / MaxValue), 0f);
                        m_vcount++;

                        // Black pair kept at the right channel's level, z = -0.2, so this bar also
                        // ends with no dark segment above it.
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord * 2, (Win_Height) * (ChanVal1 / MaxValue), -0.2f);
                        m_vcount++;
                        vBuffer2[1].ColData[m_vcount].newVC(0.0f, 0.0f, 0.0f);
                        vBuffer2[1].PosData[m_vcount].newVP(Win_Width * 0.5f + minCoord / 2, (Win_Height) * (ChanVal1 / MaxValue), -0.2f);
                        m_vcount++;

                    }
                }

            }
#endregion

        }

        /// <summary>
        /// Draws one frame from the vertices HT_DataPrep last wrote. It does not read audio itself,
        /// so a frame shows whatever the last preparation left, and both exits return true.
        /// </summary>
        public override bool HT_Render()
        {
            // Binds GlControl's context to the calling thread. Every GL call below, including the
            // display list and the text, goes to that context.
            this.GlControl.MakeCurrent();
            // Sets the inherited ready and request-new-data flags; the ready flag is cleared again
            // before the method returns.
            this._HTisRendReady = true;
            this._HTRequestNewData = true;
            if (_HTisRendReady == true)
            {

                // Blending and 2D textures are off while the grid is drawn. Blending is switched
                // on again just before the bars, and RenderText turns Texture2D off after
                // printing.
                GL.Disable(EnableCap.Blend);
                GL.Disable(EnableCap.Texture2D);
                GL.PointSize(2.0f);
                GL.Disable(EnableCap.LineSmooth);

                // Clears colour and depth every frame. The grid, the bars and the labels are all
                // drawn again, so nothing from the previous frame remains.
                GL.ClearColor(Color.Black);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);


                // The camera looks straight down -z at the window centre from a distance of 2.7 *
                // m_Zdelta, with +y up. Vertex x and y are in window-sized units, and z only sets
                // depth: grid at -0.1, bars at 0, the black top pairs at -0.2 to -0.4. The
                // projection matrix is not changed here.
                OpenTK.Matrix4 cameraMatrix = Matrix4.LookAt(m_windowWidth / 2f, m_windowHeight / 2f, m_Zdelta * 2.7f, m_windowWidth / 2f, m_windowHeight / 2f, 0f, 0f, 1f, 0f);
                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadMatrix(ref cameraMatrix);
                // The grid goes first so that the bars are drawn over it.
                GL.CallList(GridList2);
                // Blending is enabled only for the bars.
                GL.Enable(EnableCap.Blend);
                // One triangle strip per channel. The vertex count comes from vBuffer2[0].Size for
                // every channel, so each channel's buffer must hold at least as many entries as
                // the first; VBO_setup gives them all the same size.
                for (uint i = 0; i < Channels; i++)
                {

                    GL.Begin(PrimitiveType.TriangleStrip);
                    // The vertices are sent one by one between GL.Begin and GL.End, reading the
                    // colour and position arrays directly.
                    for (int f = 0; f < this.vBuffer2[0].Size; f++)
                    {
                        // Colour is set before each vertex, so GL blends colours across each
                        // triangle; this produces the gradients between the pairs HT_DataPrep
                        // placed.
                        GL.Color3(vBuffer2[i].ColData[f].r, vBuffer2[i].ColData[f].g, vBuffer2[i].ColData[f].b);
                        GL.Vertex3(vBuffer2[i].PosData[f].x, vBuffer2[i].PosData[f].y, vBuffer2[i].PosData[f].z);

                    }
                    GL.End();
                }
                // Labels are drawn last, over the grid and bars, before the frame is shown.
                this.RenderText();
                // Shows the finished back buffer; until this call nothing drawn above is visible
                // on the double-buffered control.
                GlControl.SwapBuffers();
                _HTisRendReady = false;
                return true;
            }
            _HTisRendReady = false;
            return true;
        }

        /// <summary>
        /// Render call for externally supplied vertex data
        /// </summary>
        /// <returns></returns>
        public override bool HT_Render(ref VBO[] RenderData)
        {
            // Takes the caller's array as this scope's vertex storage. The reference is kept, so
            // later HT_DataPrep calls write into the caller's array, and later changes by the
            // caller are drawn too. It needs at least Channels entries, each with a Size no
            // smaller than entry 0's.
            this.vBuffer2 = RenderData;
            // Drawn as HT_Render() draws its own bars.
            return HT_Render();
        }

        /// <summary>
        /// Prints the dB scale with QuickFont. Each GL.Translate moves relative to the previous
        /// one, so the labels are placed by accumulated offsets rather than absolute positions.
        /// </summary>
        protected override void RenderText()
        {
            {
                // Label spacing is one ninth of the window height, with nine labels per column. At
                // height 450 that is 50 units between labels.
                float divider = 9.0f;
                // Sets the label mode to GL_LAC_PER, so the masked value below equals GL_LAC_PER
                // and the dB columns are the ones printed.
                this.m_Config = GL_LAC_PER;
                {
                    // Only the bits inside GL_LAC_BASE_FLAGS select the label set.
                    uint num = base.m_Config & GL_LAC_BASE_FLAGS;
                    if (num != GL_LAC_PER)
                    {
                        if (num == GL_LAC_IRE)
                        {
                            QFont.Begin();
                            GL.Translate(0.0, m_windowHeight * 0.1, 0.0);
                            this.qf.Print("100");
                            GL.Translate(0f, this.m_windowHeight / 6f, 0f);
                            this.qf.Print(" 80");
                            GL.Translate(0f, this.m_windowHeight / 6f, 0f);
                            this.qf.Print(" 60");
                            GL.Translate(0f, this.m_windowHeight / 6f, 0f);
                            this.qf.Print(" 40");
                            GL.Translate(0f, this.m_windowHeight / 6f, 0f);
                            this.qf.Print(" 20");
                            GL.Translate(0f, this.m_windowHeight / 6f, 0f);
                            this.qf.Print("  0");
                            QFont.End();
                            GL.Disable(EnableCap.Texture2D);
                        }
                        else if (num == GL_LAC_RGB)
                        {

                            QFont.Begin();
                            GL.Translate(0.0, m_windowHeight * 0.025, 0.0);
                            this.qf.Print("256");
                            GL.Translate(0f, this.m_windowHeight / 8.9f, 0f);
                            this.qf.Print("224");
                            GL.Translate(0f, this.m_windowHeight / 8.9f, 0f);
                            this.qf.Print("192");
                            GL.Translate(0f, this.m_windowHeight / 8.9f, 0f);
                            this.qf.Print("160");
                            GL.Translate(0f, this.m_windowHeight / 8.9f, 0f);
                            this.qf.Print("128");
                            GL.Translate(0f, this.m_windowHeight / 8.9f, 0f);
                            this.qf.Print(" 96");
                            GL.Translate(0f, this.m_windowHeight / 8.9f, 0f);
                            this.qf.Print(" 64");
                            GL.Translate(0f, this.m_windowHeight / 8.9f, 0f);
                            this.qf.Print(" 32");
                            GL.Translate(0f, this.m_windowHeight / 8.9f, 0f);
                            this.qf.Print("  0");
                            QFont.End();
                            GL.Disable(EnableCap.Texture2D);
                        }
                    }
                    else
                    {
                        //left column, +0 down to -48
                        QFont.Begin();
                        // The left column starts 0.025 of the height in and steps by height / 9
                        // per label, from +0 dB to -48 dB. After the ninth label the accumulated
                        // offset is 0.025 + 8/9 ≈ 0.914 of the height.
                        GL.Translate(m_windowHeight * 0.25, m_windowHeight * 0.025, 0.0);
                        this.qf.Print(" +0 dB");
                        // Each step adds m_windowHeight / 9 to the running offset rather than
                        // setting a fresh position.
                        GL.Translate(0f, m_windowHeight * 1 / divider, 0f);
                        this.qf.Print(" -6 dB");
                        GL.Translate(0f, m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-12 dB");
                        GL.Translate(0f, m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-18 dB");
                        GL.Translate(0f, m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-24 dB");
                        GL.Translate(0f, m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-30 dB");
                        GL.Translate(0f, m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-36 dB");
                        GL.Translate(0f, m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-42 dB");
                        GL.Translate(0f, m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-48 dB");

                        //right column, -48 up to +0
                        GL.Translate(m_windowHeight * 0.725, 0.0, 0.0);
                        // The right column starts from the -48 dB label's position, shifted
                        // sideways by 0.725 * m_windowHeight. It then climbs with negative steps,
                        // so its labels sit beside the left column's in reverse order, and its +0
                        // dB label ends level with the left +0 dB label.
                        this.qf.Print("-48 dB");
                        // Negative steps undo the left column's descent one label at a time; after
                        // eight of them the vertical offset is back to 0.025 of the height.
                        GL.Translate(0f, -m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-42 dB");
                        GL.Translate(0f, -m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-36 dB");
                        GL.Translate(0f, -m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-30 dB");
                        GL.Translate(0f, -m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-24 dB");
                        GL.Translate(0f, -m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-18 dB");
                        GL.Translate(0f, -m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-12 dB");
                        GL.Translate(0f, -m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("-6 dB");
                        GL.Translate(0f, -m_windowHeight * 1 / divider, 0f);
                        this.qf.Print("+0 dB");
                        // Closes the QuickFont block opened for both columns and leaves Texture2D
                        // off once the text is done.
                        QFont.End();
                        GL.Disable(EnableCap.Texture2D);

                    }
                }
            }
        }
    }
}
