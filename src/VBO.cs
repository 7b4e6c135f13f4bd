/*
 * Defines VBO, a fixed-size pair of parallel position and colour arrays, and DataPrep, a delegate
 * type taking such a buffer and a uint ID.
 */
using System.Drawing.Imaging;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace ScopeGLTools
{
    public delegate void DataPrep(VBO VertObj, uint ID);
}

namespace ScopeGLTools
{
    /// <summary>
    /// A buffer of Size points: positions and colours, written in place by newVP and newVC.
    /// </summary>
    public class VBO
    {
        public struct Position
        {
            public float x, y, z;

            /// <summary>
            /// As a struct method it changes the array entry only when called on the slot itself,
            /// as PosData[i].newVP(...); called on a copied local, it changes only the copy.
            /// </summary>
            public void newVP(float x, float y, float z)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }
        }

        public struct Colour
        {
            public float r, g, b;

            public void newVC(float r, float g, float b)
            {
                this.r = r;
                this.g = g;
                this.b = b;
            }
        }

        public int Size;
        public Position[] PosData;
        public Colour[] ColData;

        public VBO(int size)
        {
            Size = size;
            PosData = new Position[size];
            ColData = new Colour[size];
        }
    }
}
