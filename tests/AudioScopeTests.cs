/*
 * Checks the audio scopes by filling HT_Aud_Buffer by hand, running HT_DataPrep, and then reading
 * either the vertices from VBO_Dump or the pixels drawn into the control through the Frame
 * helpers. The peak meter and phase tests hand the scope their own VBO arrays through
 * HT_Render(ref …) before preparing data, so each prepare writes into arrays the test can inspect.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using OpenTK;
using Xunit;

namespace ScopeGLTools.Tests
{
    public class AudioScopeTests
    {
        /// <summary>
        /// VBO_Dump writes numbers in the current culture, so they are parsed in it; the
        /// oscilloscope test instead turns decimal commas into points before comparing text.
        /// </summary>
        static float[] Dumped(ScopeBase scope, string axis)
        {
            return Regex.Matches(scope.VBO_Dump(), axis + @": (\S+)").Cast<Match>()
                .Select(m => float.Parse(m.Groups[1].Value, CultureInfo.CurrentCulture)).ToArray();
        }

        [Fact]
        public void OscilloscopePlacesEachChannelByItsSamples()
        {
            GLControl control = Frame.Control();
            Scope_OSC scope = Frame.ReadyAudio(new Scope_OSC(ref control), 2, 16, 4);
            for (int i = 0; i < 4; i++)
            {
                scope.HT_Aud_Buffer[i, 0] = 16384;
                scope.HT_Aud_Buffer[i, 1] = -16384;
            }
            scope.HT_DataPrep();
            // Four frames across 640 pixels put one vertex every 160, and a half-scale 16-bit
            // sample of 16384 sits at y 120, half of the 240 above the middle.
            Assert.Equal("X: 0.0000 Y: 120.0000 \nX: 160.0000 Y: 120.0000 \nX: 320.0000 Y: 120.0000 \nX: 480.0000 Y: 120.0000 \n",
                scope.VBO_Dump().Replace(",", "."));
            scope.HT_Render();
            // Channel 0 is green above the middle, channel 1 red below it.
            Assert.True(Frame.LitAround(control, Frame.Screen(control, 160, 120, 320, 0), 1, 1) > 0);
            Assert.True(Frame.LitAround(control, Frame.Screen(control, 160, -120, 320, 0), 1, 2) > 0);
            Assert.Equal(0, Frame.LitAround(control, Frame.Screen(control, 160, -120, 320, 0), 1, 1));
        }

        [Fact]
        public void OscilloscopeLineModeJoinsTheTraceAndTakes32BitSamples()
        {
            GLControl control = Frame.Control();
            Scope_OSC scope = Frame.ReadyAudio(new Scope_OSC(ref control), 1, 16, 64);
            // Pairs of samples flip between high and low, so only joined segments cross the
            // middle; the check counts lit pixels in a 500 by 3 strip just above it, starting 40
            // pixels to the right.
            scope.SelectConfig(ScopeBase.GL_LAC_OSC_LIN);
            // Pairs of samples high, then pairs low: only a joined trace crosses the middle.
            for (int i = 0; i < 64; i++) { scope.HT_Aud_Buffer[i, 0] = i / 2 % 2 == 0 ? 16384 : -16384; }
            scope.HT_DataPrep();
            scope.HT_Render();
            Point middle = Frame.Screen(control, 0, 0, 320, 0);
            Assert.True(Frame.Lit(control, middle.X + 40, middle.Y - 1, 500, 3) > 10);

            scope = Frame.ReadyAudio(new Scope_OSC(ref control), 1, 32, 4);
            for (int i = 0; i < 4; i++) { scope.HT_Aud_Buffer[i, 0] = int.MaxValue; }
            scope.HT_DataPrep();
            // int.MaxValue is full scale for 32-bit samples and lands at 240, the top of a
            // 480-high window.
            Assert.All(Dumped(scope, "Y"), y => Assert.Equal(240f, y, 1));
        }

        static float Level(VBO bar)
        {
            // The fifth vertex of a bar marks its level, per the comment in the stereo test.
            return bar.PosData[4].y;
        }

        [Fact]
        public void PeakMeterRestsAtTheFloorInSilence()
        {
            GLControl control = Frame.Control();
            foreach (byte channels in new byte[] { 1, 2 })
            {
                foreach (byte bits in new byte[] { 8, 16 })
                {
                    Scope_PPM scope = Frame.ReadyAudio(new Scope_PPM(ref control), channels, bits, 256);
                    VBO[] bars = Enumerable.Range(0, channels).Select(c => new VBO(14)).ToArray();
                    // The bars are handed over before preparing, and preparing twice checks a
                    // settled state rather than the first pass.
                    scope.HT_Render(ref bars);
                    scope.HT_DataPrep();
                    scope.HT_DataPrep();
                    foreach (VBO bar in bars)
                    {
                        // A silent buffer must give finite heights for every vertex, resting
                        // within 1% of 480 and equal on all channels.
                        Assert.All(bar.PosData, p => Assert.False(float.IsNaN(p.y) || float.IsInfinity(p.y)));
                        Assert.InRange(Level(bar), 0f, 480 * 0.01f);
                        Assert.Equal(Level(bars[0]), Level(bar));
                    }
                }
            }
        }

        [Fact]
        public void PeakMeterHoldsAndDecaysBothStereoPeaks()
        {
            GLControl control = Frame.Control();
            Scope_PPM scope = Frame.ReadyAudio(new Scope_PPM(ref control), 2, 16, 256);
            VBO[] bars = { new VBO(14), new VBO(14) };
            scope.HT_Render(ref bars);
            // About -24 dB, in the green band, where the fifth vertex marks the level.
            scope.HT_Aud_Buffer[10, 0] = 2000;
            scope.HT_Aud_Buffer[20, 1] = -2000;
            scope.HT_DataPrep();
            Array.Clear(scope.HT_Aud_Buffer, 0, scope.HT_Aud_Buffer.Length);
            float[] last = { Level(bars[0]), Level(bars[1]) };
            Assert.True(last[0] > 480 * 0.45f);
            // With the buffer cleared, each prepare must lower the held level while keeping it
            // above 0.4 · 480 = 192, and both channels fall alike because their peaks had equal
            // size.
            for (int step = 0; step < 3; step++)
            {
                scope.HT_DataPrep();
                Assert.True(Level(bars[0]) < last[0] && Level(bars[0]) > 480 * 0.4f);
                Assert.Equal(Level(bars[0]), Level(bars[1]));
                last = new[] { Level(bars[0]), Level(bars[1]) };
            }
        }

        [Fact]
        public void PeakMeterDrawsHandedBarsAsItsOwn()
        {
            GLControl control = Frame.Control();
            Scope_PPM scope = Frame.ReadyAudio(new Scope_PPM(ref control), 2, 16, 256);
            VBO[] bars = { new VBO(14), new VBO(14) };
            scope.HT_Render(ref bars);
            scope.HT_Aud_Buffer[0, 0] = 8000;
            scope.HT_Aud_Buffer[0, 1] = 20000;
            scope.HT_DataPrep();
            scope.HT_Render();
            byte[] own = Frame.Pixels(control);
            Frame.Clear(control, System.Drawing.Color.Black);
            scope.HT_Render(ref bars);
            // Drawing the handed bars must give the same pixels as the scope's own render.
            Assert.Equal(own, Frame.Pixels(control));
            Assert.True(Frame.Lit(control) > 1000);
        }

        [Fact]
        public void PhaseScopeScalesFullScaleToTheWindowAndTurnsMonoUpright()
        {
            float[] extent = new float[3];
            int n = 0;
            foreach (var (height, bits) in new[] { (480, (byte)8), (480, (byte)16), (240, (byte)16) })
            {
                GLControl control = Frame.Control(640, height);
                Scope_PHA scope = Frame.ReadyAudio(new Scope_PHA(ref control), 1, bits, 64);
                VBO[] points = { new VBO(64) };
                scope.HT_Render(ref points);
                // Full scale alternates in sign: ±127 at 8 bits and ±32767 at 16, and mono input
                // gives equal X and Y for every vertex.
                for (int i = 0; i < 64; i++) { scope.HT_Aud_Buffer[i, 0] = (int)((1 << (bits - 1)) - 1) * (i % 2 == 0 ? 1 : -1); }
                scope.HT_DataPrep();
                Assert.Equal(Dumped(scope, "X"), Dumped(scope, "Y"));
                extent[n++] = Dumped(scope, "Y").Max();

                // Both render paths turn the plot the same way.
                scope.HT_Render();
                byte[] own = Frame.Pixels(control);
                scope.HT_Render(ref points);
                Assert.Equal(own, Frame.Pixels(control));
            }
            // 8 and 16 bits reach the same extent, halving the height halves it, and at 480 it
            // spans 30% to 40% of the height.
            Assert.InRange(extent[0] / extent[1], 0.98f, 1.01f);
            Assert.Equal(extent[1] / 2, extent[2], 1);
            Assert.InRange(extent[1], 480 * 0.3f, 480 * 0.4f);
        }
    }
}
