using System;

namespace ScopeGLTools
{
    /// <summary>
    /// Prepared points and the ID of the scope they belong to.
    /// </summary>
    public class PrepdataEventArgs : EventArgs
    {
        public VBO[] VertexObject;
        public uint IDnum;

        public PrepdataEventArgs(VBO[] VertexObject, uint IDnum)
        {
            this.VertexObject = VertexObject;
            this.IDnum = IDnum;
        }
    }

    /// <summary>
    /// Hands prepared points to the scopes that listen; a host can make one and pass it to all its
    /// scopes, each of which takes only the results carrying its own ID.
    /// </summary>
    public class PreData_Publisher
    {
        public event EventHandler<PrepdataEventArgs> PrepResult_Event;

        public void SendtoMain(VBO[] VertexObject, uint IDnum)
        {
            EventHandler<PrepdataEventArgs> handler = PrepResult_Event;
            if (handler != null)
            {
                handler(this, new PrepdataEventArgs(VertexObject, IDnum));
            }
        }
    }
}
