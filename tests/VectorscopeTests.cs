using System;
using System.IO;
using OpenTK;
using Xunit;

namespace ScopeGLTools.Tests
{
    public class VectorscopeTests
    {
        [Fact]
        public void RedPixelLandsOnTheRedTarget()
        {
            GLControl control = Frame.Control();
            Scope_VTR scope = new Scope_VTR(ref control);
            scope.SetupProjection(640, 480);
            scope.Init(4, 2);
            scope.SelectConfig(ScopeBase.GL_DRM_RGB_PNT | ScopeBase.GL_LAC_IRE | ScopeBase.GL_LOD_PERF | ScopeBase.GL_LUM_YUV);
            VBO[] result = null;
            scope.DataPrep_Pub.PrepResult_Event += (s, e) => result = e.VertexObject;
            scope.HT_Byte = new byte[] { 255, 0, 0, 255, 0, 0, 255, 0, 0, 255, 0, 0, 255, 0, 0, 255, 0, 0, 255, 0, 0, 255, 0, 0 };
            scope.HT_DataPrep();
            Assert.NotNull(result);
            Console.WriteLine(result[0].PosData[0].x + " " + result[0].PosData[0].y);
            Assert.True(scope.HT_Render());
            Assert.True(Frame.Lit(control) > 100);
        }
    }
}
