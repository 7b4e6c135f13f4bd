/*
 * Builds a luma histogram on top of Scope_WFM's picture reading: PlotPixel counts each pixel it is
 * handed into one of 256 bins instead of plotting it. HT_DataPrep empties the bins, reads the
 * picture, scales every bin against the fullest one and publishes the points under this scope's
 * id.
 */
using System;
using System.Linq;

namespace ScopeGLTools
{
    /// <summary>
    /// Histogram of the sampled pixels' luma in 256 bins: one point per bin across the window, as
    /// high as its count against the largest bin.
    /// </summary>
    public class Scope_HST : Scope_WFM
    {
        private readonly int[] bins = new int[256];

        public Scope_HST(ref OpenTK.GLControl GL_Display)
            : base(ref GL_Display)
        {
            ScopeFunctionName = ScopeBase.ScopeMode.HST;
        }

        public Scope_HST(ref OpenTK.GLControl GL_Display, ref PreData_Publisher HT_Data_Pub)
            : base(ref GL_Display, ref HT_Data_Pub)
        {
            ScopeFunctionName = ScopeBase.ScopeMode.HST;
        }

        protected override void VBO_setup()
        {
            vBuffer2[0] = new VBO(bins.Length);
            HT_Byte = null;
            HT_Memstr = null;
        }

        protected override void PlotPixel(int x, ref int point)
        {
            // Luma of 255 or more lands in the last bin.
            bins[Math.Min(255, (int)Luma())]++;
        }

        public override void HT_DataPrep()
        {
            Array.Clear(bins, 0, bins.Length);
            // On a failed read nothing is published, and the bins stay cleared.
            if (!ReadPicture()) { return; }
            float largest = bins.Max();
            for (int bin = 0; bin < bins.Length; bin++)
            {
                vBuffer2[0].ColData[bin].newVC(0.1f, 0.75f, 0.1f);
                // x is bin / 256 of the width, so bin 128 in a 640-wide window sits at 320; the
                // fullest bin reaches the full height.
                vBuffer2[0].PosData[bin].newVP((float)bin / bins.Length * m_windowWidth, bins[bin] / largest * m_windowHeight, 0f);
            }
            DataPrep_Pub.SendtoMain(vBuffer2, _HT_id);
        }
    }
}
