/*
 * Shows a floating, always-on-top tool window with its own view of the drawing at 1.5 times the
 * source view's zoom. The view stays centred on the model point under the window's centre. The
 * constructor centres the window over the source view and calls UpdateView. Later moves reach
 * UpdateView through the Move event or through MoveWindowTo, which the drag tool calls. UpdateView
 * keeps the window's centre inside the source client area, maps that centre into model space, and
 * shifts the inner view's origin so the point sits at its middle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DXFEditor.Tools;

namespace DXFEditor.Forms
{
	public class FormMagnifier : System.Windows.Forms.Form
	{
    #region Fields

		private System.ComponentModel.Container components = null;
    
    private Panel panelView;    
    private ViewArea viewArea;
    private ViewArea viewAreaSource;
    
    /// <summary>
    /// Minimum movement in pixels on either axis before UpdateView recomputes; with 1, any change
    /// of position counts.
    /// </summary>
    private int minStep;
    /// <summary>
    /// Window position at the last recomputation. It starts at (0,0), so a window first placed
    /// exactly at (0,0) is not drawn by the constructor's UpdateView.
    /// </summary>
    private Point lastPoint;

    #endregion

    #region Constructors
    
    public FormMagnifier(ViewArea source,Drawing drawing)
		{            
      this.InitializeComponent();
      // The tool gets this form so that dragging inside the inner view moves the window through
      // MoveWindowTo.
      this.viewArea.ActiveTool=new ToolMagnifyGlass(this.viewArea,this);      
      this.viewAreaSource=source;
      this.viewArea.CurrentDrawing=drawing;
      // For example, a source zoom of 2 gives the magnifier a zoom of 3.
      this.viewArea.Zoom=this.viewAreaSource.Zoom*1.5f;
      this.minStep=1;
      this.lastPoint=new Point(0,0);

      // Centres the window over the source client area: with a client width of 800 and a window
      // width of 200, Left becomes the screen X plus 300.
      Point startLocation=this.viewAreaSource.PointToScreen(new Point(0,0));      
      this.Left=startLocation.X+((this.viewAreaSource.ClientSize.Width-this.Width)/2);
      this.Top=startLocation.Y+((this.viewAreaSource.ClientSize.Height-this.Height)/2);

      UpdateView();
    }

    #endregion
   
    #region Methods

    protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

    #region Designer Generated Code

		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMagnifier));
      this.panelView = new System.Windows.Forms.Panel();
      this.viewArea = new DXFEditor.ViewArea();
      this.panelView.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelView
      // 
      this.panelView.AccessibleDescription = null;
      this.panelView.AccessibleName = null;
      resources.ApplyResources(this.panelView, "panelView");
      this.panelView.BackgroundImage = null;
      this.panelView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelView.Controls.Add(this.viewArea);
      this.panelView.Font = null;
      this.panelView.Name = "panelView";
      // 
      // viewArea
      // 
      this.viewArea.AccessibleDescription = null;
      this.viewArea.AccessibleName = null;
      this.viewArea.ActiveTool = null;
      resources.ApplyResources(this.viewArea, "viewArea");
      this.viewArea.BackColor = System.Drawing.Color.Black;
      this.viewArea.BackgroundImage = null;
      this.viewArea.CurrentDrawing = null;
      this.viewArea.Font = null;
      this.viewArea.Name = "viewArea";
      this.viewArea.Origin = ((System.Drawing.PointF)(resources.GetObject("viewArea.Origin")));
      this.viewArea.PropertiesGrid = null;
      this.viewArea.SecondTool = null;
      this.viewArea.Type = DXFEditor.ViewAreaType.MagnifyGlass;
      this.viewArea.Zoom = 1F;
      // 
      // MagnifierForm
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.SystemColors.Control;
      this.BackgroundImage = null;
      this.Controls.Add(this.panelView);
      this.Font = null;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.Icon = null;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "MagnifierForm";
      this.ShowInTaskbar = false;
      this.TopMost = true;
      this.Move += new System.EventHandler(this.MagnifierForm_Move);
      this.panelView.ResumeLayout(false);
      this.ResumeLayout(false);

    }     

    #endregion

    private void MagnifierForm_Move(object sender,EventArgs e)
    {
      UpdateView();
    }

    public void UpdateView()
    {
      // Skips all work unless Left or Top differs from lastPoint by at least minStep.
      if(Math.Abs(this.Top-this.lastPoint.Y)>=this.minStep ||
         Math.Abs(this.Left-this.lastPoint.X)>=this.minStep)
      {
        // lastPoint records the position before clamping, so a clamped window is compared later
        // against where it was asked to go.
        this.lastPoint=new Point(this.Left,this.Top);

        //Half of the width and height variables:            
        int hw=(int)Math.Round(this.Width/2f);
        int hh=(int)Math.Round(this.Height/2f);

        //Get the window's position relative to the source viewport:
        Point screenPoint=this.viewAreaSource.PointToScreen(new Point(0,0));
        // Window corner relative to the source view's client origin, in pixels.
        int actualTop=this.Top-screenPoint.Y;
        int actualLeft=this.Left-screenPoint.X;

        //Check out of top and left boundaries:
        if(actualTop<-hh)
          this.Top=screenPoint.Y-hh;

        // Together with the top check, this lets at most half the window hang past the left or top
        // edge. For example, with hw 100 and actualLeft -150, Left is set so that actualLeft is
        // -100 and the centre sits on the edge.
        if(actualLeft<-hw)
          this.Left=screenPoint.X-hw;

        //Check out of right boundary:        
        int actualMidLeft=actualLeft+(this.Width/2);
        // Example: client width 800 and window width 200 (hw 100) with actualLeft 750 give a
        // centre of 850. Left is then moved to screen X plus 700, putting the centre at 800.
        if(actualMidLeft>this.viewAreaSource.ClientSize.Width)
          this.Left=screenPoint.X+this.viewAreaSource.ClientSize.Width-hw;

        //Check out of bottom boundary:        
        int actualMidTop=actualTop+(this.Height/2);
        if(actualMidTop>this.viewAreaSource.ClientSize.Height)
          this.Top=screenPoint.Y+this.viewAreaSource.ClientSize.Height-hh;

        //A clamp above moved the window: project from where it stands now.
        actualTop=this.Top-screenPoint.Y;
        actualLeft=this.Left-screenPoint.X;

        //Compute the window's center point and project it:
        Point pointTopLeft=new Point(actualLeft+hw,actualTop+hh);        
        // Window centre in the source's client pixels, converted to model coordinates by the
        // source view.
        PointF pointModelTopLeft=this.viewAreaSource.ViewToModel(pointTopLeft);
        // Half sizes come from the view and are converted at the magnifier zoom, so the projected
        // point lands at the view's centre.
        float tlx=this.viewArea.ViewToModel(this.viewArea.ClientSize.Width/2f);
        float tly=this.viewArea.ViewToModel(this.viewArea.ClientSize.Height/2f);
        // Origin equals the target point minus half the inner view's extent in model units.
        float newOriginX=pointModelTopLeft.X-tlx;
        float newOriginY=pointModelTopLeft.Y-tly;
        
        //and move origin:
        this.viewArea.SetOrigin(newOriginX,newOriginY);
        // Redraws the inner view at its new origin; the console line that follows logs the centre
        // and origin on every recomputation.
        this.viewArea.DoPainting();
        System.Console.WriteLine("Repainting at ["+pointModelTopLeft.X.ToString("f1")+
                                                ", "+pointModelTopLeft.Y.ToString("f1")+
                                                "], origin at ["+newOriginX.ToString("f3")+
                                                ", "+newOriginY.ToString("f3")+"]");
      }
    }

    /// <summary>
    /// Moves the window and refreshes only when the requested location differs from the current
    /// one.
    /// </summary>
    public void MoveWindowTo(Point location)
    {
      if(location!=this.Location)
      {
        this.Left=location.X;
        this.Top=location.Y;      
        UpdateView();
      }
    }
    #endregion   
  }
}
