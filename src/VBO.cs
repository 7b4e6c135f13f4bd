using System.Drawing.Imaging;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace ScopeGLTools
{
    /// <summary>
    /// Callback signature given a VBO and an ID, to fill or prepare its data.
    /// </summary>
    public delegate void DataPrep(VBO VertObj, uint ID);
}
