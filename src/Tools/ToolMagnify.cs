/*
 * Makes mouse movement over one view steer a second view. On each move, the model point under the
 * cursor is put at the centre of the destination view by shifting that view's origin, and the view
 * is redrawn. Presses, releases, the wheel and leaving the view do nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DXFEditor.Tools
{
  public class ToolMagnify:
    Tool
  {
    #region Fields

    private ViewArea viewAreaMagnify;
    
    #endregion

    #region Constructors

    public ToolMagnify(ViewArea source,ViewArea dest):
      base(source)
    {
      this.viewAreaMagnify=dest;
      this.cursor=Settings.Cursors.CrossPointer;
      SetCursor();
    }

    #endregion

    #region Methods

    public override void OnMouseDown(MouseEventArgs e)
    {
    }

    public override void OnMouseMove(MouseEventArgs e)
    {      
      // Half of the destination's size in pixels, converted below to model lengths at the
      // destination's own zoom.
      int hw=(int)Math.Round(this.viewAreaMagnify.Width/2f);
      int hh=(int)Math.Round(this.viewAreaMagnify.Height/2f);

      Point pointTopLeft=new Point(e.X,e.Y);      
      PointF pointModelTopLeft=this.viewArea.ViewToModel(pointTopLeft);
      float tlx=this.viewAreaMagnify.ViewToModel(hw);
      float tly=this.viewAreaMagnify.ViewToModel(hh);
      // The new origin is the cursor's model point minus half the destination's extent, so that
      // point lands at the centre.
      float newOriginX=pointModelTopLeft.X-tlx;
      float newOriginY=pointModelTopLeft.Y-tly;
      
      this.viewAreaMagnify.SetOrigin(newOriginX,newOriginY);   
      this.viewAreaMagnify.DoPainting();      
    }

    public override void OnMouseUp(MouseEventArgs e)
    {
    }

    public override void OnMouseWheel(MouseEventArgs e)
    {
    }

    public override void OnMouseLeave(EventArgs e)
    {
    }

    #endregion
  }
}
