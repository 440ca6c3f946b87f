/*
 * Handler signature with a sender and ToolFinishedEventArgs, used when a tool ends.
 */
using System.Windows.Forms;

namespace DXFEditor.Tools
{
    public delegate void ToolFinishedEventHandler(object sender, ToolFinishedEventArgs e);
}
