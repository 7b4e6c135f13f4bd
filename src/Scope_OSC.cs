/*
 * Draws an oscilloscope view of multichannel audio with OpenGL, one trace per channel plotted
 * against sample index. Init stores the sample format, sizes the per-channel VBOs and the sample
 * matrix through VBO_setup, compiles the axis markings into a display list and creates the label
 * font. It must therefore run first, with the GL context current. HT_DataPrep then turns the
 * samples held in HT_Aud_Buffer into positions and colours in vBuffer2. HT_Render draws the grid,
 * then the traces as line strips or points depending on the GL_LAC_OSC_LIN bit of m_Config, then
 * the format labels, and swaps buffers. The second HT_Render overload instead draws a
 * caller-supplied array that holds all channels interleaved in its first VBO.
 */
using System;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using QuickFont;


namespace ScopeGLTools
{
    public class Scope_OSC : ScopeBase
    {
        #region "Variables"
        const uint Comp_Cycles = 1;
        /// <summary>
        /// Sample frames per buffer, written by VBO_setup and read back for the Time and Buffer
        /// labels.
        /// </summary>
        protected uint buffersize;
        /// <summary>
        /// Display list id for the axis markings; 0 means no list has been compiled yet, which Init
        /// tests before deleting the old one.
        /// </summary>
        protected int GridList;
        #endregion

        #region "Construction/Destruction/etc"
        /// <summary>
        /// Creates a private publisher and subscribes DataPrep_Pub_PrepResult_Event to it. The
        /// one-element VBO array is only a placeholder until VBO_setup replaces the whole array.
        /// </summary>
        public Scope_OSC(ref OpenTK.GLControl GL_Display)
        {
            GlControl = GL_Display;

            DataPrep_Pub = new PreData_Publisher();
            DataPrep_Pub.PrepResult_Event += DataPrep_Pub_PrepResult_Event;

            m_Config = GL_DRM_BMP | GL_LAC_IRE | GL_LOD_MED | GL_LUM_YUV;

            GridListPer = 0;
            GridListIRE = 0;
            GridListRGB = 0;

            LockScale = 0;
            m_ScaleFactor = 1;
            count = 0.0f;
            m_fontListBase = 0;

            ScopeFunctionName = ScopeMode.OSC;

            vBuffer2 = new VBO[1];
            vBuffer2[0] = new VBO(1);

            ScopeSet = ScopeType.Audio;
        }

        /// <summary>
        /// Uses the caller's publisher and, unlike the other constructor, does not subscribe
        /// DataPrep_Pub_PrepResult_Event to it.
        /// </summary>
        public Scope_OSC(ref OpenTK.GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
        {
            GlControl = GL_Display;

            DataPrep_Pub = HT_Data_Pub;

            m_Config = GL_DRM_BMP | GL_LAC_IRE | GL_LOD_MED | GL_LUM_YUV;

            GridListPer = 0;
            GridListIRE = 0;
            GridListRGB = 0;

            LockScale = 0;
            m_ScaleFactor = 1;
            count = 0.0f;
            m_fontListBase = 0;

            ScopeFunctionName = ScopeMode.OSC;

            vBuffer2 = new VBO[1];
            vBuffer2[0] = new VBO(1);

            ScopeSet = ScopeType.Audio;
        }

        ~Scope_OSC()
        {
            HT_Aud_Buffer = null;
        }
        #endregion

        #region "System Module Functions"
      

        /// <summary>
        /// Ensure to call this function before doing anything else.
        /// </summary>
        public override bool Init(uint SampleRate_Hz, byte Channels, byte bitsPerSample, uint buffersize)
        {
            this.SampleRate_Hz = SampleRate_Hz;
            this.Channels = Channels;
            this.bitsPerSample = bitsPerSample;

            Setup();

            VBO_setup(SampleRate_Hz, Channels, bitsPerSample, buffersize);

            // When Init runs again, deleting the previous list before generating a new one keeps
            // display lists from piling up.
            if (GridList != 0)
            {
                GL.DeleteLists(GridList, 1);
            }

            GridList = GL.GenLists(1);

            // The vertex coordinates are multiplied by Win_Width and Win_Height at compile time,
            // so the markings keep the size they had when Init ran until Init is called again. The
            // vertices pair up into lines: a vertical axis just left of x = 0 spanning ±0.5 of the
            // height, ticks at its top and bottom ends, and a short marker just past the right
            // edge at 1.01 of the width.
            GL.NewList(GridList, ListMode.Compile);
            GL.Color3(0.8f, 0.5f, 0.1f);
            GL.LineWidth(0.5f);
            GL.Begin(BeginMode.Lines);

            GL.Vertex3(-0.01f * Win_Width, -0.5f * Win_Height, 0.0f);
            GL.Vertex3(-0.01f * Win_Width, 0.5f * Win_Height, 0.0f);
            GL.Vertex3(0.01f * Win_Width, 0.5f * Win_Height, 0.0f);
            GL.Vertex3(-0.03f * Win_Width, 0.5f * Win_Height, 0.0f);
            GL.Vertex3(-0.03f * Win_Width, -0.5f * Win_Height, 0.0f);
            GL.Vertex3(0.01f * Win_Width, -0.5f * Win_Height, 0.0f);

            GL.Vertex3(1.01f * Win_Width, -0.1f * Win_Height, 0.0f);
            GL.Vertex3(1.01f * Win_Width, 0.1f * Win_Height, 0.0f);
            GL.End();

            GL.EndList();

            qf = new QFont(font);

            return true;
        }

        /// <summary>
        /// Virtual function, we don't need to call this.
        /// </summary>
        protected override void VBO_setup()
        {

        }

        /// <summary>
        /// Replaces the whole VBO array with one VBO per channel, each sized to buffersize, plus a
        /// fresh [buffersize, Channels] sample matrix, so earlier samples and prepared vertices are
        /// dropped. Channels must be at least 1, because HT_DataPrep and HT_Render index
        /// vBuffer2[0].
        /// </summary>
        public override void VBO_setup(uint SampleRate_Hz, byte Channels, byte bitsPerSample, uint buffersize)
        {
            this.Channels = Channels;

            vBuffer2 = new VBO[Channels];
            for (int i = 0; i < Channels; i++)
            {
                vBuffer2[i] = new VBO((int)buffersize);
            }


            HT_Byte = null;
            HT_Memstr = null;

            HT_Aud_Buffer = new Int32[buffersize, Channels];

            this.buffersize = buffersize;
        }

        public override void HT_DataPrep()
        {
            int i = 0;

            float buf_x = 0f, buf_yG = 0f;

            // Dividing by 2^bitsPerSample puts a full-scale signed sample at half the window
            // height. With 16 bits, bit_Comp is 65536 and a sample of 32767 gives y ≈ 0.5 *
            // Win_Height, exactly where the axis drawn by the grid list ends.
            float bit_Comp = (float)Math.Pow(2.0, bitsPerSample);
            // Every channel VBO is taken to be as large as vBuffer2[0], which VBO_setup provides.
            // The loop index also selects the row of HT_Aud_Buffer.
            for (uint Cycles_Count = 0; Cycles_Count < vBuffer2[0].Size; Cycles_Count++)
            {
                // Spreads the samples evenly over the width. With 1024 samples, index 512 lands at
                // x = 0.5 * Win_Width, and the last sample lands just short of Win_Width.
                buf_x = (float)(Cycles_Count) / (float)vBuffer2[0].Size * Win_Width;

                for (uint chan_Count = 0; chan_Count < Channels; chan_Count++)
                {
                    buf_yG = HT_Aud_Buffer[Cycles_Count, chan_Count] / bit_Comp * Win_Height;

                    vBuffer2[chan_Count].PosData[i].newVP(buf_x, buf_yG, 0);
                    // Fixed colours per channel: green, red, blue and teal for the first four
                    // channels, grey for every channel after that.
                    if (chan_Count == 0)
                    {
                        vBuffer2[chan_Count].ColData[i].newVC(0.2f, 0.8f, 0.2f);
                    }
                    else if (chan_Count == 1)
                    {
                        vBuffer2[chan_Count].ColData[i].newVC(0.9f, 0.2f, 0.2f);
                    }
                    else if (chan_Count == 2)
                    {
                        vBuffer2[chan_Count].ColData[i].newVC(0.2f, 0.2f, 0.8f);
                    }
                    else if (chan_Count == 3)
                    {
                        vBuffer2[chan_Count].ColData[i].newVC(0.2f, 0.5f, 0.5f);
                    }
                    else
                    {
                        vBuffer2[chan_Count].ColData[i].newVC(0.2f, 0.2f, 0.2f);
                    }
                }

                // i stays equal to Cycles_Count and is the vertex slot written in each channel's
                // VBO.
                i++;
            }

            // Only channel 0 is dumped, one line per sample with four decimals. The string is
            // rebuilt from empty on each call.
            if (bVBO_Debug)
            {
                VBO_Debug = string.Empty;
                for (uint r = 0; r < vBuffer2[0].Size; r++)
                {
                    VBO_Debug += "X: " + vBuffer2[0].PosData[r].x.ToString("F4") + " ";
                    VBO_Debug += "Y: " + vBuffer2[0].PosData[r].y.ToString("F4") + " \n";
                }
            }
        }

        /// <summary>
        /// Draws whatever HT_DataPrep last wrote into vBuffer2, so the data must be prepared first
        /// or the previous frame is drawn again.
        /// </summary>
        public override bool HT_Render()
        {
            GlControl.MakeCurrent();

            _HTisRendReady = true;
            _HTRequestNewData = true;

            if (_HTisRendReady == true)
            {
                GL.Disable(EnableCap.Blend);
                GL.Disable(EnableCap.Texture2D);
                GL.PointSize(2);
                GL.Enable(EnableCap.LineSmooth);
                GL.LineWidth(1);
                GL.ClearColor(Color.Black);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);		// Clear The Screen And The Depth Buffer

                // The camera sits on the z axis at m_Zdelta * 2.7, above the middle of the window
                // width, and looks straight down. This centres the x range that HT_DataPrep fills
                // (0 to Win_Width) horizontally, with y = 0 as the vertical centre.
                Matrix4 lookat = Matrix4.LookAt(m_windowWidth / 2, 0.0f, m_Zdelta * 2.7f,
                                                m_windowWidth / 2, 0.0f, 0.0f,
                                                0.0f, 1.0f, 0.0f);

                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadMatrix(ref lookat);

                // The grid goes down first, so the traces are drawn over it.
                GL.CallList(GridList);

                GL.Enable(EnableCap.Blend);
                // With GL_LAC_OSC_LIN set, each channel becomes one connected line strip;
                // otherwise every sample is drawn as a separate 2-pixel point.
                if ((m_Config & GL_LAC_OSC_LIN) == GL_LAC_OSC_LIN)
                {
                    for (int i = 0; i < Channels; i++)
                    {
                        // One connected trace per channel.
                        GL.Begin(BeginMode.LineStrip);
                        for (int c = 0; c < vBuffer2[0].Size; c++)
                        {
                            GL.Color3(vBuffer2[i].ColData[c].r,
                            vBuffer2[i].ColData[c].g,
                            vBuffer2[i].ColData[c].b);

                            GL.Vertex3(vBuffer2[i].PosData[c].x,
                            vBuffer2[i].PosData[c].y,
                            vBuffer2[i].PosData[c].z);
                        }

                        GL.End();
                    }
                }
                else
                {
                    for (int c = 0; c < Channels; c++)
                    {
                        GL.Begin(BeginMode.Points);
                        for (int i = 0; i < vBuffer2[0].Size; i++)
                        {
                            GL.Color3(vBuffer2[c].ColData[i].r,
                            vBuffer2[c].ColData[i].g,
                            vBuffer2[c].ColData[i].b);

                            GL.Vertex3(vBuffer2[c].PosData[i].x,
                            vBuffer2[c].PosData[i].y,
                            vBuffer2[c].PosData[i].z);
                        }

                        GL.End();
                    }
                }

                // Render Text
                RenderText();

                GL.Disable(EnableCap.LineSmooth);
                // Swapping only after the text is drawn presents grid, traces and labels together
                // in one frame.
                GlControl.SwapBuffers();

                _HTisRendReady = false;
                return true;
            }

            _HTisRendReady = false;
            return true;
        }

        /// <summary>
        /// Stores the caller's array itself in vBuffer2, so the field refers to that array from now
        /// on. Only element 0 is read here; it holds all channels interleaved frame by frame.
        /// </summary>
        public override bool HT_Render(ref VBO[] RenderData)
        {
            vBuffer2 = RenderData;

            GlControl.MakeCurrent();
            _HTisRendReady = true;

            GL.Disable(EnableCap.Blend);
            GL.PointSize(2);
            GL.Enable(EnableCap.LineSmooth);
            GL.LineWidth(1);
            GL.Disable(EnableCap.Texture2D);

            _HTRequestNewData = true;

            if (_HTisRendReady == true)
            {
                GL.PointSize(2);
                GL.ClearColor(Color.Black);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);		// Clear The Screen And The Depth Buffer

                Matrix4 lookat = Matrix4.LookAt(m_windowWidth / 2, 0.0f, m_Zdelta * 2.7f,
                                                m_windowWidth / 2, 0.0f, 0.0f,
                                                0.0f, 1.0f, 0.0f);

                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadMatrix(ref lookat);

                GL.CallList(GridList);

                GL.Enable(EnableCap.Blend);
                if ((m_Config & GL_LAC_OSC_LIN) == GL_LAC_OSC_LIN)
                {
                    for (int i = 0; i < Channels; i++)
                    {
                        GL.Begin(BeginMode.LineStrip);

                        // Starting at the channel's offset and stepping by Channels walks a single
                        // channel. With 2 channels and 8 vertices, channel 0 takes vertices 0, 2,
                        // 4, 6 and channel 1 takes 1, 3, 5, 7.
                        for (int c = i; c < vBuffer2[0].Size; c += (int)Channels)
                        {
                            GL.Color3(vBuffer2[0].ColData[c].r,
                            vBuffer2[0].ColData[c].g,
                            vBuffer2[0].ColData[c].b);

                            GL.Vertex3(vBuffer2[0].PosData[c].x,
                            vBuffer2[0].PosData[c].y,
                            vBuffer2[0].PosData[c].z);

                        }

                        GL.End();
                    }
                }
                else
                {
                    // Points need no separating per channel, so the whole interleaved VBO goes out
                    // in one batch.
                    GL.Begin(BeginMode.Points);

                    for (int i = 0; i < vBuffer2[0].Size; i++)
                    {

                        GL.Color3(vBuffer2[0].ColData[i].r,
                        vBuffer2[0].ColData[i].g,
                        vBuffer2[0].ColData[i].b);

                        GL.Vertex3(vBuffer2[0].PosData[i].x,
                        vBuffer2[0].PosData[i].y,
                        vBuffer2[0].PosData[i].z);
                    }

                    GL.End();
                }

                // Render Text
                RenderText();

                GlControl.SwapBuffers();

                _HTisRendReady = false;
                return true;
            }

            _HTisRendReady = false;
            return true;
        }

        /// <summary>
        /// The translations add up, because nothing restores the matrix between them. The four
        /// labels therefore start at 0.10, 0.55, 0.85 and 1.05 of m_windowHeight along x, measured
        /// from the origin QFont.Begin leaves, so their spacing follows the height rather than the
        /// width.
        /// </summary>
        protected override void RenderText()
        {
            QFont.Begin();
            GL.Translate(m_windowHeight * 0.1f, m_windowHeight * 0.00f, 0.0f);
            qf.Print("Sample Rate: " + SampleRate_Hz);
            GL.Translate(m_windowHeight * 0.45f, m_windowHeight * 0.00f, 0.0f);
            // Duration of one buffer in seconds: 1024 frames at 48000 Hz print as 0.0213.
            qf.Print("Time: " + ((float)buffersize / (float)SampleRate_Hz).ToString("F4"));
            GL.Translate(m_windowHeight * 0.30f, m_windowHeight * 0.00f, 0.0f);
            qf.Print("Bits: " + bitsPerSample);
            GL.Translate(m_windowHeight * 0.20f, m_windowHeight * 0.00f, 0.0f);
            qf.Print("Buffer: " + buffersize);
            QFont.End();
            GL.Disable(EnableCap.Texture2D);
        }

        #endregion
    }
}
