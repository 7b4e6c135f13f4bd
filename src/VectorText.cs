/*
 * Draws integers as line-segment characters in OpenGL immediate mode, with one Begin/End batch of
 * Lines per character. The constructor derives a character size from the window height and
 * precomputes thirteen offsets on a small grid around a character centre. RenderIntValue turns the
 * number into per-character codes, sets colour and line width, then for each code calls
 * RenderNumber and moves the pen sideways by the character spacing. RenderNumber emits vertex
 * pairs through NumPoint, which adds the pen position in currentxPos and currentyPos to a grid
 * offset, so those fields must be set before any glyph is drawn.
 */
using System;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using QuickFont;

namespace ScopeGLTools
{
    /// <summary>
    /// One instance holds one character size, depth and colour; every drawing call goes straight to
    /// GL, so a current GL context is needed when drawing.
    /// </summary>
    public class VectorText
    {     

        /// <summary>
        /// With Right, the given x is the centre of the last character and the text extends
        /// leftwards; with Left, x is the centre of the first character and the text extends
        /// rightwards.
        /// </summary>
        public enum renderAlignment
        {
            Left = -1,
            Right = 1,
        }

        /// <summary>
        /// Names the 13 points of a glyph grid, five rows (top, high, centre, low, bottom) by up to
        /// three columns, where the high and low rows have no centre point; the values index vp
        /// directly, so they must stay 0 to 12.
        /// </summary>
        public enum vectorPos
        {
            TopLeft = 0,
            TopCen = 1,
            TopRight = 2,

            HighLeft = 3,
            HighRight = 4,
            CenLeft = 5,
            CenCen = 6,
            CenRight = 7,

            LowLeft = 8,
            LowRight = 9,

            BotLeft = 10,
            BotCen = 11,
            BotRight = 12,
        }

        /// <summary>
        /// Number of character heights that fit in the window height; the constructor divides
        /// winHeight by it to get charH.
        /// </summary>
        private float winDivision = 64.0f;
        public float WindowDivision
        {
            get { return winDivision; }
            set { winDivision = value; }
        }
        private float winWidth;
        private float winHeight;
        /// <summary>
        /// Half of charH; glyph points lie at plus or minus charW horizontally.
        /// </summary>
        private float charW;
        private float charH;
        /// <summary>
        /// Distance the pen moves between characters, 2.5 × charW; since a glyph is 2 × charW wide,
        /// neighbours are separated by a gap of 0.5 × charW.
        /// </summary>
        private float charS;


        /// <summary>
        /// Centre of the character being drawn. RenderIntValue resets it on each call and moves
        /// currentxPos after each character, and NumPoint reads both coordinates.
        /// </summary>
        private float currentxPos;
        private float currentyPos;

        /// <summary>
        /// Starts as (0, 0, 0), so text is drawn black until SetColor is called.
        /// </summary>
        private Vector3 color;
        public void SetColor(float red, float grn, float blu)
        {
            color = new Vector3(red, grn, blu);
        }

        /// <summary>
        /// Offsets from a character centre, indexed by vectorPos; the constructor fills the array
        /// once and NumPoint reuses it for every vertex.
        /// </summary>
        Vector3[] vp = new Vector3[13];

        /// <summary>
        /// The character size comes from the height alone, and z becomes the depth of every vertex
        /// drawn by this instance.
        /// </summary>
        public VectorText(float windowWidth, float windowHieght, float z = 0.0f)
        {

            winWidth = windowWidth;
            winHeight = windowHieght;

            // Example with a window 768 high and the default division of 64: charH = 12, charW =
            // 6, charS = 15, so each glyph is 12 wide by 24 tall and neighbours are 3 apart.
            charH = (winHeight / winDivision);
            charW = charH / 2.0f;
            charS = charW * 2.5f;

            // The top and bottom rows sit at plus or minus charH, so a glyph is 2 × charH tall;
            // the high and low rows sit halfway, at plus or minus charH/2.
            vp[(int)vectorPos.TopLeft] = new Vector3(-charW, +charH, z);
            vp[(int)vectorPos.TopCen] = new Vector3(0.0f, +charH, z);
            vp[(int)vectorPos.TopRight] = new Vector3(+charW, +charH, z);
            vp[(int)vectorPos.HighLeft] = new Vector3(-charW, +charH / 2.0f, z);
            vp[(int)vectorPos.HighRight] = new Vector3(+charW, +charH / 2.0f, z);
            vp[(int)vectorPos.CenLeft] = new Vector3(-charW, 0.0f, z);
            vp[(int)vectorPos.CenCen] = new Vector3(0.0f, 0.0f, z);
            vp[(int)vectorPos.CenRight] = new Vector3(+charW, 0.0f, z);
            vp[(int)vectorPos.LowLeft] = new Vector3(-charW, -charH / 2.0f, z);
            vp[(int)vectorPos.LowRight] = new Vector3(+charW, -charH / 2.0f, z);
            vp[(int)vectorPos.BotLeft] = new Vector3(-charW, -charH, z);
            vp[(int)vectorPos.BotCen] = new Vector3(0.0f, -charH, z);
            vp[(int)vectorPos.BotRight] = new Vector3(+charW, -charH, z);
        }

        /// <summary>
        /// Draws each character of number in turn, starting at (xPos, yPos). With Right, the
        /// characters are taken from last to first and the pen moves leftward, so the final digit
        /// stays anchored at xPos however many digits precede it.
        /// </summary>
        public void RenderIntValue(int number, float xPos, float yPos, renderAlignment just = renderAlignment.Right)
        {
            currentxPos = xPos;
            currentyPos = yPos;

            // A negative number puts a '-' in the string, which is kept as -1 and drawn as a minus.
            String numberStr = number.ToString();
            // num holds one code per character: 0 to 9 for a digit, or -1 for the sign.
            int len = numberStr.Length;
            int[] num = new int[numberStr.Length];

            int i = 0;
            if (just == renderAlignment.Left)
            {
                for (i = 0; i < len; i++)
                {
                    // Left keeps string order; for example -42 gives num = [-1, 4, 2].
                    num[i] = numberStr[i] == '-' ? -1 : Int16.Parse(numberStr.Substring(i, 1));
                }
            }

            if (just == renderAlignment.Right)
            {
                for (i = 0; i < len; i++)
                {
                    // Right reverses the order: -42 gives num = [2, 4, -1], so 2 is drawn at xPos,
                    // 4 at xPos - charS and the minus at xPos - 2 × charS.
                    num[i] = numberStr[len - 1 - i] == '-' ? -1 : Int16.Parse(numberStr.Substring((len - 1 - i), 1));
                }
            }

            // Colour and line width are set before any Begin, because GL rejects LineWidth between
            // Begin and End; both stay in effect for all characters and remain in the GL state
            // after the method returns.
            GL.Color3(color.X, color.Y, color.Z);
            GL.LineWidth(1.0f);

            for (i = 0; i < len; i++)
            {

                RenderNumber(num[i]);
                // The step direction follows the order of num, so each character lands on the side
                // away from the one already drawn.
                if (just == renderAlignment.Right)
                {
                    currentxPos -= charS;
                }
                else if (just == renderAlignment.Left)
                {
                    currentxPos += charS;
                }

            }

        }

        /// <summary>
        /// Draws one character centred at the current pen position. With PrimitiveType.Lines, each
        /// two consecutive vertices form a separate segment, so every shared corner is sent twice.
        /// </summary>
        private void RenderNumber(int number)
        {

            // RenderIntValue only passes -1 (a minus) and 0..9, so cases 10 to 15 are reached only
            // if another path supplies those values.
            switch (number)
            {
                // A minus sign: one horizontal stroke across the centre row, 2 × charW long.
                case -1:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.CenLeft));
                        GL.Vertex3(NumPoint(vectorPos.CenRight));

                        GL.End();
                    }
                    break;

                // Six strokes run from TopCen down both sides, through the high and low points, to
                // BotCen, giving a closed outline that is pointed at the top and bottom.
                case 0:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighRight));

                        GL.Vertex3(NumPoint(vectorPos.HighRight));
                        GL.Vertex3(NumPoint(vectorPos.LowRight));

                        GL.Vertex3(NumPoint(vectorPos.LowRight));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighLeft));

                        GL.Vertex3(NumPoint(vectorPos.HighLeft));
                        GL.Vertex3(NumPoint(vectorPos.LowLeft));

                        GL.Vertex3(NumPoint(vectorPos.LowLeft));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.End();
                    }
                    break;

                // A short diagonal from HighLeft up to the top, a full-height stem down the
                // centre, and a base from BotLeft to BotRight.
                case 1:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.HighLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.Vertex3(NumPoint(vectorPos.BotLeft));
                        GL.Vertex3(NumPoint(vectorPos.BotRight));

                        GL.End();
                    }
                    break;

                // A top arc from HighLeft over TopCen to HighRight, a diagonal down to BotLeft,
                // then the base line.
                case 2:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.HighLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighRight));

                        GL.Vertex3(NumPoint(vectorPos.HighRight));
                        GL.Vertex3(NumPoint(vectorPos.BotLeft));

                        GL.Vertex3(NumPoint(vectorPos.BotLeft));
                        GL.Vertex3(NumPoint(vectorPos.BotRight));

                        GL.End();
                    }
                    break;

                // The upper arc ends at CenRight with a short stroke back to CenCen; the lower arc
                // continues from CenRight through LowRight and BotCen to LowLeft.
                case 3:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.HighLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighRight));

                        GL.Vertex3(NumPoint(vectorPos.HighRight));
                        GL.Vertex3(NumPoint(vectorPos.CenRight));

                        GL.Vertex3(NumPoint(vectorPos.CenRight));
                        GL.Vertex3(NumPoint(vectorPos.CenCen));

                        GL.Vertex3(NumPoint(vectorPos.CenRight));
                        GL.Vertex3(NumPoint(vectorPos.LowRight));

                        GL.Vertex3(NumPoint(vectorPos.LowRight));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.Vertex3(NumPoint(vectorPos.BotCen));
                        GL.Vertex3(NumPoint(vectorPos.LowLeft));

                        GL.End();
                    }
                    break;

                // A left stroke from the top to the centre row, a bar across the centre row, and a
                // full-height right stroke.
                case 4:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.TopLeft));
                        GL.Vertex3(NumPoint(vectorPos.CenLeft));

                        GL.Vertex3(NumPoint(vectorPos.CenLeft));
                        GL.Vertex3(NumPoint(vectorPos.CenRight));

                        GL.Vertex3(NumPoint(vectorPos.TopRight));
                        GL.Vertex3(NumPoint(vectorPos.BotRight));

                        GL.End();
                    }
                    break;

                // A top bar drawn right to left, the left side down to the centre row, a half bar
                // to CenCen, then a diagonal to LowRight and a curve through BotCen to LowLeft.
                case 5:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.TopRight));
                        GL.Vertex3(NumPoint(vectorPos.TopLeft));

                        GL.Vertex3(NumPoint(vectorPos.TopLeft));
                        GL.Vertex3(NumPoint(vectorPos.CenLeft));

                        GL.Vertex3(NumPoint(vectorPos.CenLeft));
                        GL.Vertex3(NumPoint(vectorPos.CenCen));

                        GL.Vertex3(NumPoint(vectorPos.CenCen));
                        GL.Vertex3(NumPoint(vectorPos.LowRight));

                        GL.Vertex3(NumPoint(vectorPos.LowRight));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.Vertex3(NumPoint(vectorPos.BotCen));
                        GL.Vertex3(NumPoint(vectorPos.LowLeft));

                        GL.End();
                    }
                    break;

                // A curve from TopRight over TopCen and down the left side to BotCen, then up to
                // LowRight and back through CenCen to CenLeft, closing the lower loop.
                case 6:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.TopRight));
                        GL.Vertex3(NumPoint(vectorPos.TopCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighLeft));

                        GL.Vertex3(NumPoint(vectorPos.HighLeft));
                        GL.Vertex3(NumPoint(vectorPos.LowLeft));

                        GL.Vertex3(NumPoint(vectorPos.LowLeft));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.Vertex3(NumPoint(vectorPos.BotCen));
                        GL.Vertex3(NumPoint(vectorPos.LowRight));

                        GL.Vertex3(NumPoint(vectorPos.LowRight));
                        GL.Vertex3(NumPoint(vectorPos.CenCen));

                        GL.Vertex3(NumPoint(vectorPos.CenCen));
                        GL.Vertex3(NumPoint(vectorPos.CenLeft));

                        GL.End();
                    }
                    break;

                // A top bar plus one diagonal from TopRight down to BotLeft.
                case 7:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.TopLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopRight));

                        GL.Vertex3(NumPoint(vectorPos.TopRight));
                        GL.Vertex3(NumPoint(vectorPos.BotLeft));

                        GL.End();
                    }
                    break;

                // Two diagonals, HighRight to LowLeft and HighLeft to LowRight, cross at the
                // centre; short caps join their ends at TopCen and BotCen.
                case 8:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighRight));

                        GL.Vertex3(NumPoint(vectorPos.HighRight));
                        GL.Vertex3(NumPoint(vectorPos.LowLeft));

                        GL.Vertex3(NumPoint(vectorPos.LowRight));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighLeft));

                        GL.Vertex3(NumPoint(vectorPos.HighLeft));
                        GL.Vertex3(NumPoint(vectorPos.LowRight));

                        GL.Vertex3(NumPoint(vectorPos.LowLeft));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.End();
                    }
                    break;

                // An inner bar from CenRight to CenCen, up through HighLeft and TopCen, across to
                // TopRight, then a full-height right stroke down to BotRight.
                case 9:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.CenRight));
                        GL.Vertex3(NumPoint(vectorPos.CenCen));

                        GL.Vertex3(NumPoint(vectorPos.CenCen));
                        GL.Vertex3(NumPoint(vectorPos.HighLeft));

                        GL.Vertex3(NumPoint(vectorPos.HighLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.TopRight));

                        GL.Vertex3(NumPoint(vectorPos.TopRight));
                        GL.Vertex3(NumPoint(vectorPos.BotRight));

                        GL.End();
                    }
                    break;

                // An A shape: both sides rise to the high row and meet at TopCen, and a bar
                // crosses the centre row.
                case 10:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.BotLeft));
                        GL.Vertex3(NumPoint(vectorPos.HighLeft));

                        GL.Vertex3(NumPoint(vectorPos.HighLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighRight));

                        GL.Vertex3(NumPoint(vectorPos.HighRight));
                        GL.Vertex3(NumPoint(vectorPos.BotRight));

                        GL.Vertex3(NumPoint(vectorPos.CenLeft));
                        GL.Vertex3(NumPoint(vectorPos.CenRight));

                        GL.End();
                    }
                    break;

                // A B shape: a full-height left stroke with a top bar, an upper bow back to CenCen
                // with a short bar to CenLeft, and a lower bow through LowRight and BotCen back to
                // BotLeft.
                case 11:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.BotLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopLeft));

                        GL.Vertex3(NumPoint(vectorPos.TopLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighRight));

                        GL.Vertex3(NumPoint(vectorPos.HighRight));
                        GL.Vertex3(NumPoint(vectorPos.CenCen));

                        GL.Vertex3(NumPoint(vectorPos.CenCen));
                        GL.Vertex3(NumPoint(vectorPos.CenLeft));

                        GL.Vertex3(NumPoint(vectorPos.CenCen));
                        GL.Vertex3(NumPoint(vectorPos.LowRight));

                        GL.Vertex3(NumPoint(vectorPos.LowRight));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.Vertex3(NumPoint(vectorPos.BotCen));
                        GL.Vertex3(NumPoint(vectorPos.BotLeft));

                        GL.End();
                    }
                    break;

                // A C shape open on the right, running from HighRight round the left side to
                // LowRight.
                case 12:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.HighRight));
                        GL.Vertex3(NumPoint(vectorPos.TopCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighLeft));

                        GL.Vertex3(NumPoint(vectorPos.HighLeft));
                        GL.Vertex3(NumPoint(vectorPos.LowLeft));

                        GL.Vertex3(NumPoint(vectorPos.LowLeft));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.Vertex3(NumPoint(vectorPos.BotCen));
                        GL.Vertex3(NumPoint(vectorPos.LowRight));

                        GL.End();
                    }
                    break;

                // A full-height left stroke, with top and bottom bars that turn in toward the
                // right side.
                case 13:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.BotLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopLeft));

                        GL.Vertex3(NumPoint(vectorPos.TopLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopCen));

                        GL.Vertex3(NumPoint(vectorPos.TopCen));
                        GL.Vertex3(NumPoint(vectorPos.HighRight));

                        GL.Vertex3(NumPoint(vectorPos.LowRight));
                        GL.Vertex3(NumPoint(vectorPos.BotCen));

                        GL.Vertex3(NumPoint(vectorPos.BotCen));
                        GL.Vertex3(NumPoint(vectorPos.BotLeft));

                        GL.End();
                    }
                    break;

                // An E shape: bottom bar, left stroke, top bar, and a half-width middle bar ending
                // at CenCen.
                case 14:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.BotRight));
                        GL.Vertex3(NumPoint(vectorPos.BotLeft));

                        GL.Vertex3(NumPoint(vectorPos.BotLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopLeft));

                        GL.Vertex3(NumPoint(vectorPos.TopLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopRight));

                        GL.Vertex3(NumPoint(vectorPos.CenLeft));
                        GL.Vertex3(NumPoint(vectorPos.CenCen));

                        GL.End();
                    }
                    break;

                // An F shape: the same left stroke, top bar and half-width middle bar as 14,
                // without the bottom bar.
                case 15:
                    {
                        GL.Begin(PrimitiveType.Lines);

                        GL.Vertex3(NumPoint(vectorPos.BotLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopLeft));

                        GL.Vertex3(NumPoint(vectorPos.TopLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopRight));

                        GL.Vertex3(NumPoint(vectorPos.CenLeft));
                        GL.Vertex3(NumPoint(vectorPos.CenCen));

                        GL.End();
                    }
                    break;

                default:
                    {

                        GL.Vertex3(NumPoint(vectorPos.BotLeft));
                        GL.Vertex3(NumPoint(vectorPos.TopRight));


                        GL.Vertex3(NumPoint(vectorPos.BotRight));
                        GL.Vertex3(NumPoint(vectorPos.TopLeft));

                    }
                    break;

            }

        }

        /// <summary>
        /// Returns the absolute position of a grid point: pen x and y plus the offset, with z taken
        /// from the offset, which is the constructor's z. For example, pen (100, 50) with charW 6
        /// and charH 12 maps TopRight to (106, 62, z).
        /// </summary>
        Vector3 NumPoint(vectorPos piece)
        {

            Vector3 ret = Vector3.Zero;

            ret.X = currentxPos + vp[(int)piece].X;
            ret.Y = currentyPos + vp[(int)piece].Y;
            ret.Z = vp[(int)piece].Z;

            return ret;
        }
    }
}
