using System;

namespace DXFEditor
{
    /// <summary>
    /// Raised with plain EventArgs; the handler type carries no data.
    /// </summary>
    public delegate void DrawingModifiedEventHandler(object sender, EventArgs e);
}
