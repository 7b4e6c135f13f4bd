/*
 * Draws a phase (X-Y) scope for stereo audio with OpenGL. Each sample frame becomes one point,
 * with the right channel on x and the left on y, and the picture is turned 45 degrees at render
 * time. Init stores the format, sizes one VBO and the sample matrix, derives the scaling from the
 * bit depth and compiles the circle and axes into a display list, so it must run first with the GL
 * context current. HT_DataPrep converts HT_Aud_Buffer into positions and colours. HT_Render draws
 * the rotated grid and trace, as a closed line loop or as points depending on the GL_LAC_PHA_LIN
 * bit, then the labels unrotated. GenerateThetaRad and GenerateCoorindates are standalone angle
 * and coordinate helpers.
 */
using System;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using QuickFont;


namespace ScopeGLTools
{
    public class Scope_PHA : ScopeBase
    {
        #region "Variables"
        const byte ChanLeft = 0;
        const byte ChanRight = 1;
        const uint Comp_Cycles = 1;
        protected uint buffersize;
        protected int GridList;
        /// <summary>
        /// Length of the vector with both channels at 2^bitsPerSample, the corner of the full-scale
        /// square; Init derives it.
        /// </summary>
        protected float MaxMag;
        /// <summary>
        /// Window units per sample unit, m_windowHeight / MaxMag.
        /// </summary>
        protected float WinMaxMag;
        protected float Correlation;
        #endregion

        #region "Construction/Destruction/etc"
        /// <summary>
        /// Creates a private publisher with the result handler subscribed. Unlike the oscilloscope,
        /// the placeholder is an empty VBO, and VBO_setup later replaces only this element.
        /// </summary>
        public Scope_PHA(ref OpenTK.GLControl GL_Display)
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

            ScopeFunctionName = ScopeMode.PHA;

            vBuffer2 = new VBO[1];
            vBuffer2[0] = new VBO(0);

            ScopeSet = ScopeType.Audio;
        }

        /// <summary>
        /// Uses the caller's publisher and does not subscribe DataPrep_Pub_PrepResult_Event to it.
        /// </summary>
        public Scope_PHA(ref OpenTK.GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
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

            ScopeFunctionName = ScopeMode.PHA;

            vBuffer2 = new VBO[1];
            vBuffer2[0] = new VBO(0);

            ScopeSet = ScopeType.Audio;
        }

        ~Scope_PHA()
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

            // Worked example with 16 bits: comp is 65536 and MaxMag is 65536 * √2 ≈ 92682. With a
            // 600-unit-high window, WinMaxMag ≈ 0.00647, so a full-scale sample of 32767 lands
            // about 212 units from the centre.
            float comp = (float)Math.Pow(2,bitsPerSample);
            MaxMag = (float)Math.Sqrt(comp * comp + comp * comp);
            WinMaxMag = m_windowHeight / MaxMag;

            // Deleting the previous list when Init runs again keeps display lists from piling up.
            if (GridList != 0)
            {
                GL.DeleteLists(GridList, 1);
            }

            // 0.707 is about 1/√2, so the diagonal ends at ±0.525 * radius lie 0.525 of the height
            // from the centre, as far out as the ends of the straight axes.
            float radius = Win_Height * 0.707f;

            GridList = GL.GenLists(1);

            // Coordinates are fixed from Win_Height at compile time, so the grid keeps this size
            // until Init runs again. Under the 45-degree turn at render time, the diagonals become
            // the vertical and horizontal lines and the straight axes become diagonals.
            GL.NewList(GridList, ListMode.Compile);

            GL.Color3(0.4f, 0.35f, 0.3f);
            GL.LineWidth(0.5f);
            gluDisk(Win_Height * 0.73f / 2, 64, 0f);

            GL.Begin(BeginMode.Lines);
            GL.Color3(0.8f, 0.5f, 0.1f);

            GL.Vertex3(-0.525f * radius, -0.525f * radius, 0f);
            GL.Vertex3(0.525f * radius, 0.525f * radius, 0f);
            GL.Vertex3(0.525f * radius, -0.525f * radius, 0f);
            GL.Vertex3(-0.525f * radius, 0.525f * radius, 0f);

            GL.Vertex3(0f * Win_Height, -0.525f * Win_Height, 0f);
            GL.Vertex3(0f * Win_Height, 0.525f * Win_Height, 0f);

            GL.Vertex3(-0.525f * Win_Height, -0f * Win_Height, 0f);
            GL.Vertex3(0.525f * Win_Height, 0f * Win_Height, 0f);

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

        public override void VBO_setup(uint SampleRate_Hz, byte Channels, byte bitsPerSample, uint buffersize)
        {
            this.Channels = Channels;

            // Only element 0 is replaced, because the X-Y view needs a single VBO with one vertex
            // per sample frame whatever the channel count. The sample matrix still keeps one
            // column per channel, and Channels must be at least 1 since HT_DataPrep reads column
            // 0.
            vBuffer2[0] = new VBO((int)buffersize);

            HT_Byte = null;
            HT_Memstr = null;

            HT_Aud_Buffer = new Int32[buffersize, Channels];

            this.buffersize = buffersize;
        }

        /// <summary>
        /// Angle of the point (Right, Left) measured from the Right axis: atan(Left / Right), plus
        /// π when Right is negative to reach the left half-plane, so results lie between -π/2 and
        /// 3π/2. Example: Left 1, Right -1 gives atan(-1) = -π/4, plus π, which is 3π/4. A Right of
        /// 0 makes the float division infinite, giving ±π/2, or NaN when Left is also 0. Math.Abs
        /// throws OverflowException for int.MinValue.
        /// </summary>
        public float GenerateThetaRad(int Left, int Right)
        {
            float thetaRad = (float)Math.Atan((float)Left / (float)Right);

            if (Math.Abs(Right) != Right)
            {
                thetaRad += (float)Math.PI;
            }

            return thetaRad;
        }

        /// <summary>
        /// Polar to Cartesian conversion, with Left = Mag·cos and Right = Mag·sin, written only to
        /// the console and not returned. A phase of π/2 with Mag 1 prints Left near 0 and Right 1.
        /// </summary>
        public void GenerateCoorindates(double radPhase, double Mag = 1)
        {
            double Left = Mag * Math.Cos(radPhase);
            double Right = Mag * Math.Sin(radPhase);

            Console.WriteLine("X: " + Left + "Y:" + Right + "\n");
        }

        public override void HT_DataPrep()
        {
            // Recomputed on every call from m_windowHeight, so a changed height rescales the trace
            // without another Init.
            WinMaxMag = m_windowHeight / MaxMag;

            int i = 0;

            float buf_x = 0f, buf_y = 0f;

            int audLeft = 0, audRight = 0;
            float rad = 0f;
            float radL = 0f, radR = 0f;
            float radBlue = 0f;

            for (i = 0; i < vBuffer2[0].Size; i++)
            {
                audLeft = HT_Aud_Buffer[i, 0];

                // With a single channel the sample is copied onto both axes, so mono content falls
                // on the x = y diagonal. Columns beyond the second are never read.
                if (Channels >= 2)
                {
                    audRight = HT_Aud_Buffer[i, 1];
                }
                else
                {
                    audRight = audLeft;
                }

                // Right is x and left is y, scaled so that full scale spans the window whatever
                // the bit depth.
                buf_x = audRight * WinMaxMag;
                buf_y = audLeft * WinMaxMag;

                // Magnitude from the raw, unscaled samples. Squaring in double keeps 32-bit
                // samples from overflowing int arithmetic.
                rad = (float)Math.Sqrt((double)audLeft * audLeft + (double)audRight * audRight);

                vBuffer2[0].PosData[i].newVP(buf_x, buf_y, 0);

                // Red grows with the difference between the scaled channels and green with their
                // sum, so opposite-polarity content shows red and identical content green. For L =
                // -R, radR is 0 and radL is 4|x|; for L = R, radL is 0. Values above 1 are passed
                // to GL.Color3 unchanged.
                radL = Math.Abs(2 * (buf_x - buf_y));
                radR = Math.Abs(buf_x + buf_y);

                // Blue is 1 at silence, 0 at MaxMag / 3.3 (about 28085 for 16 bits) and negative
                // beyond. Example: L = R = 1000 in a 600-unit window gives x = y ≈ 6.47, so red is
                // 0, green ≈ 12.9 and blue ≈ 1 - 1414/28085 ≈ 0.95.
                radBlue = 1 - rad / (MaxMag / 3.3f);

                vBuffer2[0].ColData[i].newVC(radL, radR, radBlue);
            }

            // Dumps every point's position with four decimals, rebuilding the string from empty on
            // each call.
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

                // The camera is on the z axis above the origin, so silence, at (0, 0), sits in the
                // middle of the window.
                Matrix4 lookat = Matrix4.LookAt(0.0f, 0.0f, m_Zdelta * 2.7f,
                                                0.0f, 0.0f, 0.0f,
                                                0.0f, 1.0f, 0.0f);

                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadMatrix(ref lookat);

                // The push/pop pair confines the counter-clockwise 45-degree turn about z to the
                // grid and trace. Under it, points on x = y (identical channels) run vertically
                // and points on x = -y (opposite polarity) run horizontally.
                GL.PushMatrix();
                GL.Rotate(45, 0.0, 0.0, 1.0);
                GL.CallList(GridList);

                GL.Enable(EnableCap.Blend);
                if ((m_Config & GL_LAC_PHA_LIN) == GL_LAC_PHA_LIN)
                {
                    // LineLoop also joins the last frame back to the first, closing the figure.
                    GL.Begin(BeginMode.LineLoop);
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
                else
                {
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
                
                // Popping before RenderText keeps the labels upright and unrotated.
                GL.PopMatrix();
                // Render Text
                RenderText();

                GL.Disable(EnableCap.LineSmooth);
                GlControl.SwapBuffers();

                _HTisRendReady = false;
                return true;
            }

            _HTisRendReady = false;
            return true;
        }

        /// <summary>
        /// Stores the caller's array in vBuffer2 and draws only its element 0, one vertex per frame
        /// in the layout HT_DataPrep produces.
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

                Matrix4 lookat = Matrix4.LookAt(0.0f, 0.0f, m_Zdelta * 2.7f,
                                                0.0f, 0.0f, 0.0f,
                                                0.0f, 1.0f, 0.0f);

                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadMatrix(ref lookat);

                // Turned 45 degrees as in the other render path, so mono runs vertically.
                GL.PushMatrix();
                GL.Rotate(45, 0.0, 0.0, 1.0);
                GL.CallList(GridList);

                GL.Enable(EnableCap.Blend);
                if ((m_Config & GL_LAC_PHA_LIN) == GL_LAC_PHA_LIN)
                {
                    GL.Begin(BeginMode.LineLoop);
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
                else
                {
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

                GL.PopMatrix();
                RenderText();

                GlControl.SwapBuffers();

                _HTisRendReady = false;
                return true;
            }

            _HTisRendReady = false;
            return true;
        }

        protected override void RenderText()
        {
            QFont.Begin();
            // Inside this push/pop, the translations accumulate, placing the four labels at 0.10,
            // 0.55, 0.85 and 1.05 of m_windowHeight along x.
            GL.PushMatrix();
            GL.Translate(m_windowHeight * 0.10f, m_windowHeight * 0.00f, 0.0f);
            qf.Print("Sample Rate: " + SampleRate_Hz);
            GL.Translate(m_windowHeight * 0.45f, m_windowHeight * 0.00f, 0.0f);
            qf.Print("Time: " + ((float)buffersize / (float)SampleRate_Hz).ToString("F4"));
            GL.Translate(m_windowHeight * 0.30f, m_windowHeight * 0.00f, 0.0f);
            qf.Print("Bits: " + bitsPerSample);
            GL.Translate(m_windowHeight * 0.20f, m_windowHeight * 0.00f, 0.0f);
            qf.Print("Buffer: " + buffersize);
            GL.PopMatrix();

            // Restoring the matrix first lets this group start from the same origin. Left is
            // placed at (0.25, 0.125) of the height and Right at (1.0, 0.125), because the second
            // translation adds to the first.
            GL.PushMatrix();
            GL.Translate(m_windowHeight * 0.25f, m_windowHeight * 0.125f, 0.0f);
            qf.Print("Left");
            GL.Translate(m_windowHeight * 0.75f, m_windowHeight * 0.00f, 0.0f);
            qf.Print("Right");
            GL.PopMatrix();
            QFont.End();
            GL.Disable(EnableCap.Texture2D);
        }

        #endregion
    }
}
