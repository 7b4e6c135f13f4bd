/*
 * Exercises the scopes' level-of-detail rules, run checks, camera moves and vector text by driving
 * each scope through Frame's helpers. It then asserts on prepared point counts or on lit pixels
 * read back from the GLControl. Each test builds its own control and scope, so tests share no
 * state. Inside a test the order matters: a scope is readied with a size and config before image
 * bytes are set, data is prepared before rendering, and pixel checks read whatever the last render
 * drew. The last test checks TargaHeader's equality operators, including null on either side.
 */
using System;
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using TargaReader;
using Xunit;

namespace ScopeGLTools.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Config shared by the detail tests; at the starting scale it is expected to sample height
        /// / 64 + 1 rows in every column.
        /// </summary>
        const uint Medium = ScopeBase.GL_DRM_RGB_PNT | ScopeBase.GL_LOD_MED | ScopeBase.GL_LUM_YUV;

        /// <summary>
        /// Sets a black RGB picture at 3 bytes per pixel and returns the first prepared buffer's
        /// size, which the tests compare with width × rows sampled.
        /// </summary>
        static int Points(Scope_VTR scope, uint width, uint height)
        {
            scope.HT_Byte = new byte[width * height * 3];
            return Frame.Prepared(scope)[0].Size;
        }

        [Fact]
        public void AutoLodResizesThePointBuffersWhenTheScaleHalves()
        {
            GLControl control = Frame.Control();
            Scope_VTR scope = Frame.Ready(new Scope_VTR(ref control), 1920, 1080, Medium);
            // 1080 / 64 + 1 = 17 rows per column at the starting scale.
            Assert.Equal(1920 * (1080 / 64 + 1), Points(scope, 1920, 1080));
            // Forty-five calls at rate 45 halve the scale, so rows grow to 1080 / 32 + 1 = 34 and
            // the point buffers must be resized before HT_Render can succeed.
            for (int call = 0; call < 45; call++) { scope.AutoLOD("45"); }
            Assert.Equal(1920 * (1080 / 32 + 1), Points(scope, 1920, 1080));
            Assert.True(scope.HT_Render());
        }

        [Fact]
        public void AutoLodKeepsCoarseningAtALowRateOnceLocked()
        {
            GLControl control = Frame.Control();
            Scope_VTR scope = Frame.Ready(new Scope_VTR(ref control), 2, 1024, Medium);
            // After one call at rate 20 the expected rows go 17, then 9 after ten calls at rate
            // 10, still 9 after one more, then 5 after nine more. Coarsening therefore recurs
            // every ten low-rate calls, counted across steps.
            scope.AutoLOD("20");
            int[] expected = { 1024 / 64 + 1, 1024 / 128 + 1, 1024 / 128 + 1, 1024 / 256 + 1 };
            int[] calls = { 0, 10, 1, 9 };
            for (int step = 0; step < calls.Length; step++)
            {
                for (int call = 0; call < calls[step]; call++) { scope.AutoLOD("10"); }
                // The picture is two columns wide, so the buffer holds two columns of sampled
                // rows.
                Assert.Equal(2 * expected[step], Points(scope, 2, 1024));
            }
        }

        [Fact]
        public void IsOkToRunNeedsWindowImageScaleAndConfig()
        {
            GLControl control = Frame.Control();
            Scope_VTR scope = new Scope_VTR(ref control);
            // A fresh scope has no size, picture or config yet, so it must refuse to run.
            Assert.False(scope.IsOKtoRun());
            Frame.Ready(scope, 2, 2, Frame.RGB);
            Assert.True(scope.IsOKtoRun());
            // At a scale of 1 a fast rate halves the factor to 0.
            for (int call = 0; call < 45; call++) { scope.AutoLOD("45"); }
            Assert.False(scope.IsOKtoRun());
            scope.SelectConfig(0);
            // Selecting config 0 must leave the scope still unable to run.
            Assert.False(scope.IsOKtoRun());
        }

        [Fact]
        public void CameraPansAndZoomsOnlyOnScopesThatMoveIt()
        {
            GLControl control = Frame.Control();
            Scope_VTR scope = Frame.Ready(new Scope_VTR(ref control), 2, 2, Frame.RGB | ScopeBase.GL_LAC_IRE);
            // The vectorscope holds zoom to ±2.5 here: asking for 10 gives 2.5 and asking for −7
            // gives −2.5.
            Assert.Equal(2.5f, scope.Cam_Zoom(10));
            Assert.Equal(-2.5f, scope.Cam_Zoom(-7));
            scope.Cam_Zoom(0);
            // Pans 100 pixels sideways; the 12 zero bytes fill a 2×2 RGB picture so prepare and
            // render have data.
            scope.Cam_XY(100, 0);
            scope.HT_Byte = new byte[12];
            scope.HT_DataPrep();
            scope.HT_Render();
            // The vertical axis moves left with the camera.
            Assert.True(Frame.LitAround(control, Frame.Screen(control, 0, 150, 100, 0), 1) > 0);
            // The unpanned spot must be dark, so the axis really moved rather than also being
            // drawn in its old place.
            Assert.Equal(0, Frame.LitAround(control, Frame.Screen(control, 0, 150, 0, 0), 1));

            Scope_WFM still = Frame.Ready(new Scope_WFM(ref control), 2, 2, Frame.RGB | ScopeBase.GL_LAC_IRE);
            // The waveform returns the full zoom of 10 without the vectorscope's limit, and its
            // pan must leave the graticule in place.
            Assert.Equal(10f, still.Cam_Zoom(10));
            still.Cam_XY(100, 0);
            still.HT_Byte = new byte[12];
            still.HT_DataPrep();
            still.HT_Render();
            // The graticule still starts at the window's left edge.
            Assert.True(Frame.LitAround(control, Frame.Screen(control, 1, 96, 320, 240), 1) > 0);
        }

        [Fact]
        public void VectorTextStrokesDigitsAwayFromTheAnchor()
        {
            GLControl control = Frame.Control();
            // A 640×480 orthographic projection with the origin at the bottom left, so text
            // coordinates map straight to window pixels.
            GL.Viewport(0, 0, 640, 480);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.Ortho(0, 640, 0, 480, -1, 1);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            VectorText text = new VectorText(640, 480);
            text.SetColor(1, 1, 1);
            // Right alignment is expected to put every stroke in the half left of the anchor at x
            // 320, and left alignment in the half from 320 on.
            foreach (var (just, lit) in new[] { (VectorText.renderAlignment.Right, 0), (VectorText.renderAlignment.Left, 320) })
            {
                Frame.Clear(control, System.Drawing.Color.Black);
                // −808 draws four glyphs: a minus and three digits.
                text.RenderIntValue(-808, 320, 240, just);
                // Four glyphs 7.5 wide, 9.375 apart: the strokes lie on one side of the anchor.
                Assert.True(Frame.Lit(control, lit, 220, 320, 40) > 40);
                // The opposite half, moved 10 pixels further from the anchor, must stay dark.
                Assert.True(Frame.Lit(control, 320 - lit + (lit == 0 ? 10 : -10), 220, 320, 40) == 0);
                // The minus, three advances left of the anchor on the right, is one stroke across
                // the middle.
                int minus = lit == 0 ? 292 : 320;
                // A 7-wide band through the minus's middle rows is lit while the 10 rows beyond it
                // stay dark, so the minus is a single stroke.
                Assert.True(Frame.Lit(control, minus - 3, 238, 7, 4) > 0);
                Assert.Equal(0, Frame.Lit(control, minus - 3, 243, 7, 10));
            }
        }

        [Fact]
        public void WaveformLabelsAreDrawnAsText()
        {
            GLControl control = Frame.Control();
            Scope_WFM scope = Frame.Ready(new Scope_WFM(ref control), 2, 2, Frame.RGB | ScopeBase.GL_LAC_IRE);
            scope.HT_Byte = new byte[12];
            scope.HT_DataPrep();
            scope.HT_Render();
            // Left of the graticule only the labels are drawn, the top one about a tenth down.
            Assert.True(Frame.Lit(control, 0, 480 - 70, 25, 40) > 5);
            // Without the IRE bit no labels are drawn, so the 25-pixel strip left of the graticule
            // must be fully dark.
            scope.SelectConfig(Frame.RGB);
            scope.HT_Render();
            Assert.Equal(0, Frame.Lit(control, 0, 0, 25, 480));
        }

        [Fact]
        public void TargaHeadersCompareByContents()
        {
            // The two headers hold separate but equal colour-map arrays, so equality must compare
            // array contents.
            TargaHeader a = new TargaHeader { width = 64, height = 32, bpp = 24, colorMapSpec = new byte[] { 1, 2, 3, 4, 5 } };
            TargaHeader b = new TargaHeader { width = 64, height = 32, bpp = 24, colorMapSpec = new byte[] { 1, 2, 3, 4, 5 } };
            Assert.True(a == b);
            Assert.False(a != b);
            // One differing colour-map byte must break equality; it is restored before the height
            // change so each field is tested on its own.
            b.colorMapSpec[4] = 6;
            Assert.False(a == b);
            Assert.True(a != b);
            b.colorMapSpec[4] = 5;
            b.height = 33;
            Assert.True(a != b);
            // Null on either side must not throw: a header never equals null, and null equals
            // null.
            TargaHeader none = null;
            Assert.False(a == none);
            Assert.True(a != none);
            Assert.True(none == null);
            Assert.False(none != null);
        }
    }
}
