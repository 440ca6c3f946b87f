/*
 * Zooms a view to a rectangle dragged with the left button. The press anchors one corner and
 * stores the back buffer. Each move restores it and draws a translucent fill with a hatched
 * border. Release zooms to the rectangle when it has a size, then repaints and updates the scroll
 * bars. Every release, and Cancel, raises the finished event with false.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DXFEditor.Tools
{
  public class ToolZoomWindow:
    Tool
  {
    #region Fields

    /// <summary>
    /// Set by a left press and cleared only by a release with a non-empty rectangle.
    /// </summary>
    private bool zoomWindowActive;
    private Bitmap zoomWindowImage;
    private Rectangle zoomWindowRect;
    private Point zoomWindowStart;

    #endregion

    #region Constructors

    public ToolZoomWindow(ViewArea view):
      base(view)
    {
      this.cursor = Settings.Cursors.ZoomWindow;
      SetCursor();
      this.zoomWindowActive = false;
    }

    #endregion

    #region Methods

    public override void OnMouseDown(MouseEventArgs e)
    {
      if(e.Button==MouseButtons.Left)
      {
        this.zoomWindowActive=true;
        this.zoomWindowRect=new Rectangle(e.X,
                                          e.Y,
                                          0,0);                                          
        this.zoomWindowStart=new Point(e.X,e.Y);
        // zoomWindowImage is only ever set to null in the shown code, so the dispose on release
        // never runs.
        this.zoomWindowImage=null;
        this.viewArea.BackBuffer.StoreView(this.viewArea.BackColor);       
      }
    }

    public override void OnMouseMove(MouseEventArgs e)
    {
      if(this.zoomWindowActive)
      {     
        // Both coordinates must differ from the start, so a move level with or plumb to the start
        // leaves the last rectangle unchanged.
        if(e.X!=this.zoomWindowStart.X &&
           e.Y!=this.zoomWindowStart.Y)
        {
          // Normalises the corners. Example: start (200,150) and cursor (120,180) give rectangle
          // (120,150,80,30).
          int x1=Math.Min(e.X,this.zoomWindowStart.X);
          int y1=Math.Min(e.Y,this.zoomWindowStart.Y);
          int x2=Math.Max(e.X,this.zoomWindowStart.X);
          int y2=Math.Max(e.Y,this.zoomWindowStart.Y);
          
          this.zoomWindowRect.X=x1;
          this.zoomWindowRect.Y=y1;
          this.zoomWindowRect.Width=x2-x1;
          this.zoomWindowRect.Height=y2-y1;         

          HatchBrush b=new HatchBrush(HatchStyle.Percent50,Color.Black,Color.FromArgb(168,Color.White));
          Pen p=new Pen(b,5);
          SolidBrush s=new SolidBrush(Color.FromArgb(168,Color.LightBlue));
          
          // Restoring the stored view erases the previous frame before the new one is drawn.
          this.viewArea.BackBuffer.RestoreView();
          this.viewArea.BackBuffer.FillRectangle(s,new Rectangle(this.zoomWindowRect.Left+5,this.zoomWindowRect.Top+5,this.zoomWindowRect.Width-8,this.zoomWindowRect.Height-8));
          // Example: for rectangle (120,150,80,30) the fill is (125,155,72,22) and the 5-pixel
          // border is drawn on (123,153,74,24).
          this.viewArea.BackBuffer.DrawRectangle(p,new Rectangle(this.zoomWindowRect.Left+3,this.zoomWindowRect.Top+3,this.zoomWindowRect.Width-6,this.zoomWindowRect.Height-6));
          p.Dispose();
          b.Dispose();
          s.Dispose();
          this.viewArea.PaintBackBuffer();
        }                   
      }
    }

    public override void OnMouseUp(MouseEventArgs e)
    {
      if(this.zoomWindowActive)
      {
        // A click without a drag leaves the size at zero, so there is no zoom and zoomWindowActive
        // stays true.
        if(!this.zoomWindowRect.Size.IsEmpty)
        {
          this.zoomWindowActive=false;            
          this.viewArea.ZoomToWindow(this.zoomWindowRect);
          this.viewArea.DoPainting();
          this.viewArea.UpdateScrollBars();
        }                   
      }      
      if(this.zoomWindowImage!=null)
        this.zoomWindowImage.Dispose();

      // Raised on every release, whether or not a zoom took place.
      DoToolFinishedEvent(false);
    }

    public override void OnMouseWheel(MouseEventArgs e)
    {
      
    }

    public override void Cancel()
    {      
      DoToolFinishedEvent(false);
    }   

    #endregion
  }
}
