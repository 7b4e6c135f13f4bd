/*
 * Checks where each scope plots known pixels: vectorscope U/V points, waveform luma per column,
 * RGB and YUV parade panels, the luma histogram, bitmap reading, and how config bits pick detail
 * and luma weights. Most tests ready a scope with a size and config, give it a picture as bytes, a
 * stream or a file path, and read coordinates from the first prepared VBO. A few render instead
 * and probe lit pixels. Expected values are worked from the luma and colour-difference formulas on
 * a 640×480 window, so changes to the scopes' scaling or coefficients move them. One scope is
 * often reused across configs and is readied again on each pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OpenTK;
using Xunit;

namespace ScopeGLTools.Tests
{
    public class VideoScopeTests
    {
        // A pure red pixel under the Rec.601 coefficients, on a 480-high window.
        const float RedU = -46.683f, RedV = 195.092f;

        [Fact]
        public void VectorscopePutsRedOnOnePointInEveryLayoutAndSource()
        {
            GLControl control = Frame.Control();
            Scope_VTR scope = new Scope_VTR(ref control);
            // Each entry holds a 2×2 red picture in its own byte order. The 32-bit layouts pad
            // with an alpha of 9 that must be ignored, and the BMP case puts 54 header bytes in
            // front that the scope must skip.
            var layouts = new (uint layout, byte[] picture)[]
            {
                (ScopeBase.GL_DRM_RGB_PNT, Frame.Repeat(4, 255, 0, 0)),
                (ScopeBase.GL_DRM_BGR_PNT, Frame.Repeat(4, 0, 0, 255)),
                (ScopeBase.GL_DRM_RGBA_PNT, Frame.Repeat(4, 255, 0, 0, 9)),
                (ScopeBase.GL_DRM_BGRA_PNT, Frame.Repeat(4, 0, 0, 255, 9)),
                (ScopeBase.GL_DRM_BMP, new byte[54].Concat(Frame.Repeat(4, 0, 0, 255, 9)).ToArray()),
            };
            foreach (var (layout, picture) in layouts)
            {
                // Clears the layout bits from the base config and sets this pass's layout.
                Frame.Ready(scope, 2, 2, Frame.RGB & ~ScopeBase.GL_DRM_FLAG | layout);
                scope.HT_Byte = picture;
                VBO.Position fromBytes = Frame.Prepared(scope)[0].PosData[3];
                // The same bytes given as a stream must plot to the same spot as the byte array;
                // point 3 is the last of the four pixels.
                scope.HT_Memstr = new MemoryStream(picture);
                VBO.Position fromStream = Frame.Prepared(scope)[0].PosData[3];
                foreach (VBO.Position point in new[] { fromBytes, fromStream })
                {
                    Assert.Equal(RedU, point.x, 2);
                    Assert.Equal(RedV, point.y, 2);
                }
            }
        }

        [Fact]
        public void VectorscopeGreenAndLineBits()
        {
            GLControl control = Frame.Control();
            Scope_VTR scope = new Scope_VTR(ref control);
            int[] lit = new int[2];
            // The first pass sets no extra bits; the second sets the green and line bits.
            foreach (uint bits in new[] { 0u, ScopeBase.GL_LAC_VTR_GRN | ScopeBase.GL_LAC_VTR_LIN })
            {
                // No graticule bits, so only the data is drawn.
                Frame.Ready(scope, 2, 2, Frame.RGB | bits);
                scope.HT_Byte = Frame.Repeat(4, 255, 0, 0);
                VBO.Colour colour = Frame.Prepared(scope)[0].ColData[0];
                // The green bit paints the data a fixed green instead of the pixel's own red.
                Assert.Equal(bits == 0 ? new[] { 1f, 0f, 0f } : new[] { 0.1f, 0.75f, 0.1f }, new[] { colour.r, colour.g, colour.b });
                scope.HT_Render();
                // Halfway from the centre to the point: on the line only.
                lit[bits == 0 ? 0 : 1] = Frame.LitAround(control, Frame.Screen(control, RedU / 2, RedV / 2, 0, 0), 3);
            }
            // Without the line bit nothing lies halfway out, so the lit pixels there in the second
            // pass come from a line drawn out to the point.
            Assert.Equal(0, lit[0]);
            Assert.True(lit[1] > 0);
        }

        [Fact]
        public void OlderVectorscopeReadsBlueFromABgraStreamAndRendersGivenBytes()
        {
            GLControl control = Frame.Control();
            uint config = Frame.RGB & ~ScopeBase.GL_DRM_FLAG | ScopeBase.GL_DRM_BGRA_PNT;
            // The stream is BGRA, so a leading 255 is pure blue.
            byte[] blue = Frame.Repeat(4, 255, 0, 0, 0);
            Scope_VTR vtr = Frame.Ready(new Scope_VTR(ref control), 2, 2, config);
            Scope_VTRO vtro = Frame.Ready(new Scope_VTRO(ref control), 2, 2, config);
            vtr.HT_Memstr = new MemoryStream(blue);
            vtro.HT_Memstr = new MemoryStream(blue);
            // Both vectorscopes must place blue at the same spot to 3 decimals, and blue's U must
            // be large and positive.
            VBO.Position expected = Frame.Prepared(vtr)[0].PosData[0];
            VBO.Position actual = Frame.Prepared(vtro)[0].PosData[0];
            Assert.Equal(expected.x, actual.x, 3);
            Assert.Equal(expected.y, actual.y, 3);
            Assert.True(expected.x > 100);

            // An orange pixel, away from the targets, drawn straight from the bytes handed in.
            vtro.SelectConfig(Frame.RGB);
            byte[] orange = Frame.Repeat(4, 250, 120, 0);
            Frame.Clear(control, System.Drawing.Color.Black);
            vtro.Render(ref orange);
            float lum = 0.299f * 250 + 0.587f * 120;
            // Y = 74.75 + 70.44 = 145.19, so U ≈ 0.492 × −145.19 / 192.85487 × 240 ≈ −88.9 and V ≈
            // 0.877 × 104.81 / 192.85487 × 240 ≈ 114.4.
            float u = 0.492f * (0 - lum) / 192.85487f * 240, v = 0.877f * (250 - lum) / 192.85487f * 240;
            Assert.True(Frame.LitAround(control, Frame.Screen(control, u, v, 0, 0), 1, 2) > 0);

            // With the 75 % bit the red target's bar crosses where 75 % red plots.
            foreach (ScopeBase scope in new ScopeBase[] { vtr, vtro })
            {
                // Reselects the config and reruns Init with the 75 % and PER bits. The black
                // picture has U and V of 0, so the lit spot at 75 % of red's position must come
                // from the graticule.
                scope.SelectConfig(Frame.RGB | ScopeBase.GL_LUM_VTR_75 | ScopeBase.GL_LAC_PER);
                scope.Init(2, 2);
                scope.HT_Byte = new byte[12];
                scope.HT_DataPrep();
                scope.HT_Render();
                Assert.True(Frame.LitAround(control, Frame.Screen(control, 0.75f * RedU, 0.75f * RedV, 0, 0), 1, 2) > 0);
            }
        }

        [Fact]
        public void WaveformPlotsLumaAtEachColumnFromABitmapFile()
        {
            GLControl control = Frame.Control();
            Scope_WFM scope = new Scope_WFM(ref control);
            Frame.Ready(scope, 2, 2, Frame.RGB & ~ScopeBase.GL_DRM_FLAG | ScopeBase.GL_DRM_BMP | ScopeBase.GL_LAC_IRE);
            // Columns white, black in both rows, each row padded to 8 bytes.
            scope.HT_File = Frame.Bitmap(2, 2, 3, Frame.Repeat(2, 255, 255, 255, 0, 0, 0, 0, 0));
            // The two columns sit at x 0 and 320, one half of 640 each. They alternate white at
            // 480 and black at 0, and y is rounded to 3 places to absorb float error in the luma
            // sum.
            VBO points = Frame.Prepared(scope)[0];
            Assert.Equal(new[] { 0f, 320f, 0f, 320f }, points.PosData.Take(4).Select(p => p.x));
            Assert.Equal(new[] { 480f, 0f, 480f, 0f }, points.PosData.Take(4).Select(p => (float)Math.Round(p.y, 3)));
            // Reading the file is expected to clear HT_File to an empty string.
            Assert.Equal(string.Empty, scope.HT_File);
        }

        [Fact]
        public void RgbParadePanelsAndLevels()
        {
            GLControl control = Frame.Control();
            Scope_RGB scope = new Scope_RGB(ref control);
            // The known pixel is the third of four columns.
            byte[] picture = Frame.Repeat(2, 0, 0, 0, 0, 0, 0, 200, 100, 50, 0, 0, 0);
            // Each 0–255 level is scaled to the 480-high window; Y uses the Rec.601 weights.
            float R = 200 / 255f * 480, G = 100 / 255f * 480, B = 50 / 255f * 480, Y = (0.299f * 200 + 0.587f * 100 + 0.114f * 50) / 255 * 480;
            // The third of four columns lands halfway across each panel. Tri panels are thirds
            // (640 / 6 is half of the first), quad panels are quarters of 160 with luma first, and
            // blend overlays all channels on one full-width panel.
            var layouts = new (uint bits, float[] x, float[] y)[]
            {
                (ScopeBase.GL_LAC_RGB_TRI, new[] { 640 / 6f, 640 / 2f, 640 * 5 / 6f }, new[] { R, G, B }),
                (ScopeBase.GL_LAC_RGB_QUAD, new[] { 80f, 240f, 400f, 560f }, new[] { Y, R, G, B }),
                (ScopeBase.GL_LAC_RGB_BLEND, new[] { 320f, 320f, 320f }, new[] { R, G, B }),
            };
            foreach (var (bits, x, y) in layouts)
            {
                Frame.Ready(scope, 4, 2, Frame.RGB | bits);
                scope.HT_Byte = picture;
                VBO points = Frame.Prepared(scope)[0];
                Assert.Equal(12 * x.Length, points.Size);
                for (int i = 0; i < x.Length; i++)
                {
                    // Index 2 × panels + i picks the third pixel's entry in panel i, so the points
                    // are laid out pixel by pixel, one entry per panel.
                    Assert.Equal(x[i], points.PosData[2 * x.Length + i].x, 2);
                    Assert.Equal(y[i], points.PosData[2 * x.Length + i].y, 2);
                }
            }
        }

        [Fact]
        public void YuvParadeThirdsAndClamping()
        {
            GLControl control = Frame.Control();
            Scope_YUV scope = new Scope_YUV(ref control);
            Frame.Ready(scope, 2, 2, Frame.RGB & ~ScopeBase.GL_DRM_FLAG | ScopeBase.GL_DRM_BGR_PNT);
            // BGR rows: an orange-brown pixel and pure green (U and V below 0), then pure blue (U
            // past full scale).
            scope.HT_Memstr = new MemoryStream(new byte[] { 50, 100, 200, 0, 255, 0, 255, 0, 0, 255, 0, 0 });
            VBO points = Frame.Prepared(scope)[0];
            // Points 0–2 are the first pixel's Y, U and V. With Y = 59.8 + 58.7 + 5.7 = 124.2, U =
            // 128 + (50 − 124.2) = 53.8 and V = 128 + (200 − 124.2) = 203.8. For green, 128 −
            // 149.7 clamps to 0, and blue's U of 128 + 225.9 clamps to 255.
            var expected = new (int point, float x, float level)[]
            {
                (0, 0f, 124.2f), (1, 640 / 3f, 53.8f), (2, 1280 / 3f, 203.8f),
                (3, 640 / 6f, 0.587f * 255), (4, 640 / 2f, 0f), (5, 640 * 5 / 6f, 0f),
                (7, 640 / 3f, 255f),
            };
            foreach (var (point, x, level) in expected)
            {
                Assert.Equal(x, points.PosData[point].x, 2);
                // Levels are scaled from 0–255 to the 480-high window.
                Assert.Equal(level / 255 * 480, points.PosData[point].y, 2);
            }
        }

        [Fact]
        public void HistogramBinsLumaAgainstTheLargestBin()
        {
            GLControl control = Frame.Control();
            Scope_HST scope = new Scope_HST(ref control);
            Frame.Ready(scope, 4, 2, Frame.RGB & ~ScopeBase.GL_DRM_FLAG | ScopeBase.GL_DRM_BGRA_PNT);
            // Six pixels at level 200, two at 60.
            scope.HT_Byte = Frame.Repeat(2, 200, 200, 200, 0, 200, 200, 200, 0, 200, 200, 200, 0, 60, 60, 60, 0);
            VBO points = Frame.Prepared(scope)[0];
            // One point per level, 256 bins.
            Assert.Equal(256, points.Size);
            var filled = Enumerable.Range(0, 256).Where(bin => points.PosData[bin].y != 0).ToArray();
            Assert.Equal(2, filled.Length);
            // Each bin may land one below its grey level to allow rounding in the luma sum.
            Assert.InRange(filled[0], 59, 60);
            Assert.InRange(filled[1], 199, 200);
            // Heights are relative to the largest bin: 2 pixels against 6 give 2 / 6 × 480 = 160,
            // and the full bin gives 480.
            Assert.Equal(160f, points.PosData[filled[0]].y, 2);
            Assert.Equal(480f, points.PosData[filled[1]].y, 2);
            // x = bin / 256 × 640.
            Assert.Equal(filled[1] / 256f * 640, points.PosData[filled[1]].x, 2);
        }

        [Fact]
        public void BitmapFilesOf24And32BitsAreReadAndOthersGiveNothing()
        {
            GLControl control = Frame.Control();
            Scope_VTR scope = new Scope_VTR(ref control);
            uint config = Frame.RGB & ~ScopeBase.GL_DRM_FLAG | ScopeBase.GL_DRM_BMP;
            // 24-bit rows of two pixels are padded to 8 bytes.
            foreach (ScopeBase reader in new ScopeBase[] { scope, new Scope_VTRO(ref control) })
            {
                foreach (int bytes in new[] { 3, 4 })
                {
                    Frame.Ready(reader, 2, 2, config);
                    // The 24-bit case gives each row two BGR red pixels plus two pad bytes; the
                    // 32-bit case repeats one BGRA red pixel four times.
                    reader.HT_File = Frame.Bitmap(2, 2, bytes, Frame.Repeat(bytes == 3 ? 2 : 4, bytes == 3 ? new byte[] { 0, 0, 255, 0, 0, 255, 0, 0 } : new byte[] { 0, 0, 255, 0 }));
                    VBO.Position point = Frame.Prepared(reader)[0].PosData[3];
                    Assert.Equal(RedU, point.x, 2);
                    Assert.Equal(RedV, point.y, 2);
                }
            }
            // A 100-byte text file and a path that does not exist must both make preparation
            // return null.
            string text = Path.GetTempFileName();
            File.WriteAllText(text, new string('x', 100));
            foreach (string file in new[] { text, Path.Combine(Path.GetTempPath(), "no such picture.bmp") })
            {
                scope.HT_File = file;
                Assert.Null(Frame.Prepared(scope));
            }
        }

        [Fact]
        public void SetupPicksDetailAndLumaByConfigBits()
        {
            GLControl control = Frame.Control();
            Scope_WFM scope = new Scope_WFM(ref control);
            // On a 1024-high picture, performance detail samples every row, medium 16 (1024 / 64),
            // very low 1, and the value 0xF0 none. Each column also gets one extra point, so the
            // size is 2 × (rows + 1).
            var details = new (uint bits, int rows)[]
            {
                (ScopeBase.GL_LOD_PERF, 1024), (ScopeBase.GL_LOD_MED, 16), (ScopeBase.GL_LOD_VLOW, 1), (0xF0, 0),
            };
            foreach (var (bits, rows) in details)
            {
                Frame.Ready(scope, 2, 1024, Frame.RGB & ~ScopeBase.GL_LOD_FLAG | bits);
                scope.HT_Byte = new byte[2 * 1024 * 3];
                Assert.Equal(2 * (rows + 1), Frame.Prepared(scope)[0].Size);
            }
            // Red's luma weight for each luma setting: the 75 % bit leaves the YUV weight
            // unchanged, and OFF uses the same weight as HID.
            var lumas = new (uint bits, float red)[]
            {
                (ScopeBase.GL_LUM_YUV, 0.299f), (ScopeBase.GL_LUM_VTR_75 | ScopeBase.GL_LUM_YUV, 0.299f),
                (ScopeBase.GL_LUM_HID, 0.2126f), (ScopeBase.GL_LUM_STD, 0.3008f), (ScopeBase.GL_LUM_OFF, 0.2126f),
            };
            foreach (var (bits, red) in lumas)
            {
                Frame.Ready(scope, 2, 2, Frame.RGB & ~ScopeBase.GL_LUM_FLAG | bits);
                scope.HT_Byte = Frame.Repeat(4, 255, 0, 0);
                // A pure red pixel plots at red's weight × 480, since its level 255 scales to the
                // full window height.
                Assert.Equal(red * 480, Frame.Prepared(scope)[0].PosData[0].y, 2);
            }
        }
    }
}
