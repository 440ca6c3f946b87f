using System.Windows.Forms;
using DXFEditor;
using DXFEditor.Data;

namespace DXFEditor.Controls
{
    public delegate void ColorIndexChangeEventHandler(object sender, ColorIndexChangeEventArgs e);
    /// <summary>
    /// Which colour table a colour index refers to.
    /// </summary>
    public enum ColorTableType
    {
        Main = 0,
        Basic = 1,
    }
}
