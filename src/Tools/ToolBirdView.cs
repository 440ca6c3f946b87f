/*
 * Shows a translucent, hatched-framed rectangle over an overview view and lets the user steer the
 * view it marks. UpdateZoomWindow converts a model rectangle to pixels and paints it at once. A
 * left press inside the rectangle starts a drag that reports pixel deltas to ZoomWindowMove. A
 * press outside it calls ZoomWindowPlace. The wheel forwards its delta to ZoomWindowZoom, and
 * release ends the drag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DXFEditor.Tools
{
  public class ToolBirdView:
    ToolPan
  {
    #region Fields

    /// <summary>
    /// The marked rectangle in this view's pixels; it is both drawn and used for hit testing the
    /// mouse press.
    /// </summary>
    private Rectangle zoomWindow;

    #endregion
  
    #region Constructors

    public ToolBirdView(ViewArea view):
      base(view)
    {
      this.cursor=Cursors.Default;
      SetCursor();
    }   

    #endregion
         
    #region Methods

    public void UpdateZoomWindow(RectangleF rectangle)
    {
      this.zoomWindow=this.viewArea.ModelToView(rectangle);            
      RepaintZoomWindow();                  
    }

    protected void RepaintZoomWindow()
    {
      // Nothing is drawn before the view has a back buffer.
      if(this.viewArea.BackBuffer!=null)
      {
        // The rectangle is drawn onto the bitmap from GetViewBitmap, which is then copied to the
        // view's surface and disposed.
        Bitmap viewBitmap=this.viewArea.BackBuffer.GetViewBitmap(); 
        Graphics graphics=Graphics.FromImage(viewBitmap);
        HatchBrush b=new HatchBrush(HatchStyle.Percent50,Color.Black,Color.White);
        Pen p=new Pen(b,3);
        // Alpha 168 of 255 keeps the fill about two-thirds opaque so the drawing shows through.
        SolidBrush s=new SolidBrush(Color.FromArgb(168,Color.LightBlue));
        graphics.FillRectangle(s,this.zoomWindow);
        graphics.DrawRectangle(p,this.zoomWindow);
        graphics.Flush();
        graphics.Dispose();
        p.Dispose();
        b.Dispose();
        s.Dispose();
        Graphics g=this.viewArea.CreateGraphics();
        g.DrawImage(viewBitmap,0,0);            
        g.Dispose();
        viewBitmap.Dispose();
      }      
    }

    public override void OnMouseDown(MouseEventArgs e)
    {      
      if(e.Button==MouseButtons.Left)
      {
        if(this.zoomWindow.Contains(e.X,e.Y))
        {
          this.panActive=true;
          // Start point of the drag; each move sends the difference from it and then replaces it.
          this.lastPoint=new Point(e.X,e.Y);
        }
        else
        {
          this.viewArea.ZoomWindowPlace(new Point(e.X-(this.zoomWindow.Width/2),e.Y+(this.zoomWindow.Height/2)));                    
          this.lastPoint=new Point(e.X,e.Y);

        }
      }
    }

    public override void OnMouseMove(MouseEventArgs e)
    {        
      // Focus is taken on every move so that the view receives the wheel events.
      this.viewArea.Focus();
      if(this.panActive && e.Button==MouseButtons.Left)
      {        
        // Example: lastPoint (100,80) and cursor (104,77) send a delta of (4,-3).
        this.viewArea.ZoomWindowMove(new Size(e.X-this.lastPoint.X,
                                              e.Y-this.lastPoint.Y));                                              
        this.lastPoint=new Point(e.X,e.Y);
      }
    }

    public override void OnMouseUp(MouseEventArgs e)
    {
      // Any button release ends the drag.
      this.panActive=false;
    }

    public override void OnMouseWheel(MouseEventArgs e)
    {      
      this.viewArea.ZoomWindowZoom(e.Delta);
    }
    #endregion
  }
}
