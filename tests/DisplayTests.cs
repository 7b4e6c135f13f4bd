/*
 * Exercises ModularScopeDisplay and the scopes it builds: construction for every mode with a
 * thread id and an optional shared PreData_Publisher, what ChangeScopeAdv carries to the next
 * scope, delivery through a shared publisher by id, collection of a scope built without a
 * publisher, and the pictures drawn by Off, Trial and blanking. Each test renders into a fresh
 * control and reads the result back as pixels.
 */
using System;
using System.Drawing;
using System.Threading;
using OpenTK;
using Xunit;

namespace ScopeGLTools.Tests
{
    public class DisplayTests
    {
        static readonly ScopeBase.ScopeMode[] Modes =
        {
            ScopeBase.ScopeMode.WFM, ScopeBase.ScopeMode.VTR, ScopeBase.ScopeMode.RGB, ScopeBase.ScopeMode.YUV,
            ScopeBase.ScopeMode.HST, ScopeBase.ScopeMode.OFF, ScopeBase.ScopeMode.OSC, ScopeBase.ScopeMode.PPM,
            ScopeBase.ScopeMode.PHA, ScopeBase.ScopeMode.Trial,
        };

        [Fact]
        public void DisplayBuildsEveryModeWithItsThreadId()
        {
            GLControl control = Frame.Control();
            PreData_Publisher shared = new PreData_Publisher();
            foreach (ScopeBase.ScopeMode mode in Modes)
            {
                // The last argument becomes the scope's _HT_ID, and ChangeScope must keep it on
                // the new scope.
                ModularScopeDisplay own = new ModularScopeDisplay(ref control, mode, 3);
                ModularScopeDisplay sharing = new ModularScopeDisplay(ref control, ref shared, mode, 3);
                Assert.Equal(mode, own.scope.ScopeOperationName);
                Assert.Same(shared, sharing.scope.DataPrep_Pub);
                Assert.Equal(3u, own.scope._HT_ID);
                Assert.Equal(3u, sharing.scope._HT_ID);
                own.ChangeScope(ref control, ScopeBase.ScopeMode.VTR);
                Assert.Equal(ScopeBase.ScopeMode.VTR, own.scope.ScopeOperationName);
                Assert.Equal(3u, own.scope._HT_ID);
            }
        }

        [Fact]
        public void ChangeScopeAdvCarriesSizesAudioAndConfigs()
        {
            GLControl control = Frame.Control();
            ModularScopeDisplay display = new ModularScopeDisplay(ref control, ScopeBase.ScopeMode.VTR);
            display.SetupProjection(640, 480);
            display.Init(8, 6);
            // The WFM configuration is stored while VTR is shown and must reach the WFM scope when
            // ChangeScopeAdv switches to it.
            display.Config_WFM = Frame.RGB | ScopeBase.GL_LAC_WFM_CHROM;
            display.ChangeScopeAdv(ref control, ScopeBase.ScopeMode.WFM);
            Assert.Equal(ScopeBase.ScopeMode.WFM, display.scope.ScopeOperationName);
            Assert.Equal(Frame.RGB | ScopeBase.GL_LAC_WFM_CHROM, display.scope.ReturnConfig());
            Assert.Equal(new[] { 8u, 6u }, new[] { display.scope.Img_Width, display.scope.Img_Hieght });
            Assert.Equal(640f, display.scope.Win_Width);
            // Passing through OFF must not lose the 8 by 6 image size.
            display.ChangeScopeAdv(ref control, ScopeBase.ScopeMode.OFF);
            display.ChangeScopeAdv(ref control, ScopeBase.ScopeMode.VTR);
            Assert.Equal(new[] { 8u, 6u }, new[] { display.scope.Img_Width, display.scope.Img_Hieght });

            display = new ModularScopeDisplay(ref control, ScopeBase.ScopeMode.OSC);
            display.SetupProjection(640, 480);
            // Sample rate, channels, bit depth and the 256-frame buffer length must all pass from
            // OSC to PHA.
            display.Init(48000, 2, 16, 256);
            display.ChangeScopeAdv(ref control, ScopeBase.ScopeMode.PHA);
            Assert.Equal(ScopeBase.ScopeMode.PHA, display.scope.ScopeOperationName);
            Assert.Equal(48000u, display.scope.Aud_Sample);
            Assert.Equal(2, display.scope.Aud_Channels);
            Assert.Equal(16, display.scope.Aud_BitDepth);
            Assert.Equal(256, display.scope.HT_Aud_Buffer.GetLength(0));

            // A derived display starts with no scope, and ChangeScopeAdv gives it one.
            PreData_Publisher shared = new PreData_Publisher();
            display = new DerivedDisplay();
            // A derived display made without arguments has no scope until ChangeScopeAdv supplies
            // one.
            display.ChangeScopeAdv(ref control, ScopeBase.ScopeMode.OFF);
            Assert.Equal(ScopeBase.ScopeMode.OFF, display.scope.ScopeOperationName);
            display = new DerivedDisplay();
            display.ChangeScopeAdv(ref control, ref shared, ScopeBase.ScopeMode.OFF);
            Assert.Same(shared, display.scope.DataPrep_Pub);
        }

        class DerivedDisplay : ModularScopeDisplay
        {
        }

        [Fact]
        public void ChangeScopeAdvBuildsTheGraticuleAtWindowSize()
        {
            GLControl control = Frame.Control();
            ModularScopeDisplay display = new ModularScopeDisplay(ref control, ScopeBase.ScopeMode.OFF);
            display.Init(4, 2);
            display.Config_VTR = Frame.RGB | ScopeBase.GL_LAC_IRE;
            display.ChangeScopeAdv(ref control, ScopeBase.ScopeMode.VTR);
            // Four by two pixels of three bytes each gives 24 bytes.
            display.scope.HT_Byte = new byte[4 * 2 * 3];
            display.scope.HT_DataPrep();
            display.scope.HT_Render();
            // The vertical axis runs to the circle, half the window height above the centre.
            Assert.True(Frame.LitAround(control, Frame.Screen(control, 0, 230, 0, 0), 2) > 0);
        }

        [Fact]
        public void SharedPublisherDeliversOnlyToTheMatchingId()
        {
            PreData_Publisher shared = new PreData_Publisher();
            GLControl[] controls = { Frame.Control(), Frame.Control(), Frame.Control() };
            Scope_VTR[] scopes =
            {
                new Scope_VTR(ref controls[0], ref shared), new Scope_VTR(ref controls[1], ref shared), new Scope_VTR(ref controls[2]),
            };
            // Ids 1 to 3; the first two scopes share one publisher and the third has its own.
            for (uint i = 0; i < 3; i++)
            {
                scopes[i]._HT_ID = i + 1;
                Frame.Ready(scopes[i], 2, 2, Frame.RGB | ScopeBase.GL_LAC_IRE);
                Frame.Clear(controls[i], Color.Black);
            }
            // Only scope 0 prepares on the shared publisher, so scope 1, with id 2, must stay
            // dark, while scope 2 shows its own data.
            scopes[0]._HT_External_Event = true;
            scopes[1]._HT_External_Event = true;
            scopes[0].HT_Byte = new byte[12];
            scopes[0].HT_DataPrep();
            scopes[2].HT_Byte = new byte[12];
            scopes[2].HT_DataPrep();
            for (int i = 0; i < 3; i++) { scopes[i].HT_Render(); }
            Assert.True(Frame.Lit(controls[0]) > 0);
            Assert.Equal(0, Frame.Lit(controls[1]));
            Assert.True(Frame.Lit(controls[2]) > 0);
        }

        [Fact]
        public void AScopeWithoutAPublisherIsCollectedQuietly()
        {
            // Built on another thread, so that nothing here keeps it alive.
            Thread build = new Thread(() => { GLControl none = null; PreData_Publisher nothing = null; new Scope_VTR(ref none, ref nothing); });
            build.Start();
            build.Join();
            GC.Collect();
            // Any failure while the orphaned scope is collected and finalised would surface here;
            // otherwise the test passes.
            GC.WaitForPendingFinalizers();
        }

        [Fact]
        public void OffShowsBlackAndTrialAWhiteCross()
        {
            GLControl control = Frame.Control();
            // The display built without a mode shows Off, which must turn a white window fully
            // black.
            ModularScopeDisplay display = new ModularScopeDisplay(ref control);
            display.SetupProjection(640, 480);
            Frame.Clear(control, Color.White);
            display.scope.HT_DataPrep();
            display.scope.HT_Render();
            Assert.Equal(0, Frame.Lit(control));

            display.ChangeScopeAdv(ref control, ScopeBase.ScopeMode.Trial);
            display.scope.HT_DataPrep();
            display.scope.HT_Render();
            // On a 640 by 480 window, the main diagonal runs y = 0.75x, through (160, 120) and
            // (600, 450); the other runs y = 480 - 0.75x, through (160, 360); both meet at (320,
            // 240).
            foreach (PointF on in new[] { new PointF(320, 240), new PointF(160, 120), new PointF(160, 360), new PointF(600, 450) })
            {
                Assert.True(Frame.LitAround(control, Frame.Screen(control, on.X, on.Y, 320, 240), 1, 0) > 0);
            }
            // (320, 120) lies on neither diagonal, so a radius of 3 there must find nothing lit.
            Assert.Equal(0, Frame.LitAround(control, Frame.Screen(control, 320, 120, 320, 240), 3));
        }

        [Fact]
        public void BlankingClearsWhatAScopeShowed()
        {
            GLControl control = Frame.Control();
            Scope_VTR scope = Frame.Ready(new Scope_VTR(ref control), 2, 2, Frame.RGB | ScopeBase.GL_LAC_IRE);
            scope.HT_Byte = new byte[12];
            scope.HT_DataPrep();
            scope.HT_Render();
            Assert.True(Frame.Lit(control) > 0);
            scope.Render_Blanking();
            Assert.Equal(0, Frame.Lit(control));
            scope.HT_DataPrep();
            scope.HT_Render();
            string unused = string.Empty;
            // After blanking, preparing again and calling Render with an empty string must still
            // leave the window dark.
            scope.Render(ref unused);
            Assert.Equal(0, Frame.Lit(control));
        }
    }
}
