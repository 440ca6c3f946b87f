/*
 * Lets the user drag a FormMagnifier by holding the left button inside its view. A press records
 * the offset between the cursor and the window's top-left in screen coordinates. Each move with
 * the button held places the window at the cursor minus that offset, through MoveWindowTo, which
 * also refreshes the magnified content.
 */
using System.Drawing;
using System.Windows.Forms;

using DXFEditor.Forms;

namespace DXFEditor.Tools
{
  public class ToolMagnifyGlass:
    Tool
  {
    #region Fields
    
    /// <summary>
    /// True only between a left press and the next release.
    /// </summary>
    protected bool moveActive;
    protected Size clickOffset;
    protected FormMagnifier magnifierForm;

    #endregion


    #region Constructors

    public ToolMagnifyGlass(ViewArea view,
                            FormMagnifier form):
      base(view)
    {      
      this.moveActive=false;
      this.cursor=Cursors.SizeAll;  
      SetCursor();
      this.magnifierForm=form;
    }

    #endregion

    #region Methods

    public override void OnMouseDown(MouseEventArgs e)
    {
      if(e.Button==MouseButtons.Left)
      {        
        this.moveActive=true;
        
        // Both points are in screen coordinates. For example, window location (300,200) and click
        // (340,230) give an offset of (40,30).
        Point current=this.magnifierForm.Location;
        Point clicked=this.viewArea.PointToScreen(new Point(e.X,e.Y));
        this.clickOffset=new Size(clicked.X-current.X,clicked.Y-current.Y);        
      }
    }

    public override void OnMouseMove(MouseEventArgs e)
    {        
      if(this.moveActive && e.Button==MouseButtons.Left)
      {                  
        Point moveTo=this.viewArea.PointToScreen(new Point(e.X,e.Y));
        // Continuing the example above: a cursor at (360,250) with offset (40,30) moves the window
        // to (320,220), so the grabbed spot stays under the cursor.
        this.magnifierForm.MoveWindowTo(new Point(moveTo.X-clickOffset.Width,
                                                   moveTo.Y-clickOffset.Height));
      }
    }

    public override void OnMouseUp(MouseEventArgs e)
    {      
      // Any button release ends the drag.
      this.moveActive=false;
    }

    #endregion
  }
}
