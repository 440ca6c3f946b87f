/*
 * Marks the centre of a view with a crosshair and a small square drawn into its back buffer, while
 * the cursor is set to the empty cursor. Only mouse movement is handled, and it gives the view
 * focus.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DXFEditor.Tools
{
  public class ToolMagnifyWindow:
    Tool
  {   
    #region Constructors

    public ToolMagnifyWindow(ViewArea view):
      base(view)
    {
      this.cursor=Settings.Cursors.Empty;
      SetCursor();
    }

    #endregion

    #region Methods

    public override void Draw()
    {
      Point center=this.viewArea.GetCenter();
      Pen pen=new Pen(Color.White);
      // Example: a centre of (200,150) gives a horizontal arm from x 184 to 216 and a vertical arm
      // from y 134 to 166. The square is Rectangle(197,147,6,6).
      this.viewArea.BackBuffer.DrawLine(pen,new Point(center.X-16,center.Y),new Point(center.X+16,center.Y));
      this.viewArea.BackBuffer.DrawLine(pen,new Point(center.X,center.Y-16),new Point(center.X,center.Y+16));
      this.viewArea.BackBuffer.DrawRectangle(pen,new Rectangle(center.X-3,center.Y-3,6,6));
      pen.Dispose();
    }

    public override void OnMouseDown(MouseEventArgs e)
    {
    }

    public override void OnMouseMove(MouseEventArgs e)
    {
      this.viewArea.Focus();
    }

    public override void OnMouseUp(MouseEventArgs e)
    {
    }

    #endregion
  }
}
