/*
 * Two color table kinds with fixed numbers: Main is 0 and Basic is 1.
 */
using System.Windows.Forms;
using DXFEditor;

namespace DXFEditor.Controls
{
    public enum ColorTableType
    {
        Main = 0,
        Basic = 1,
    }
}
