/*
 * Draws a polyline one click at a time. The first left click creates the entity with the drawing's
 * current colour, line type and active layer, and stores the back buffer. Each later left click
 * adds a vertex. Mouse moves drag the edited handle and redraw a preview from the stored view. A
 * right click closes the polyline and calls Cancel, which finishes it, adds it and raises the
 * finished event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DXFEditor.Entities;

namespace DXFEditor.Tools
{
  public class ToolPolyLine:
    ToolEntity
  {
    #region Fields

    /// <summary>
    /// Null until the first left click; Cancel acts only when it is set.
    /// </summary>
    EntityPolyLine polyLine;
    
    #endregion
   
    #region Constructors

    public ToolPolyLine(ViewArea view):
      base(view)
    {      
      polyLine=null;
    }

    #endregion

    #region Methods

    public override void OnMouseDown(MouseEventArgs e)
    {      
      if(e.Button==MouseButtons.Left)
      {                       
        
        PointF mp;
        // A captured snap point takes precedence over the raw cursor position.
        if(this.snapPointCaptured)        
          mp=this.lastSnapPoint;        
        else
          mp=this.viewArea.ViewToModel(new Point(e.X,e.Y));
        
        if(this.polyLine!=null)
          this.polyLine.AddPoint(mp);
        else
        {          
          this.polyLine=new EntityPolyLine();
          this.polyLine.AddPoint(mp);          
          this.polyLine.Color=this.viewArea.CurrentDrawing.CurrentColor;
          this.polyLine.LineType=this.viewArea.CurrentDrawing.CurrentLineType;
          this.polyLine.Layer=this.viewArea.CurrentDrawing.ActiveLayer;
          this.polyLine.State=Entities.EntityState.Inserted;          
          // The stored view is what Draw restores before each preview, so earlier previews are
          // erased.
          this.viewArea.BackBuffer.StoreView(this.viewArea.BackColor);
        }      
      }
      else if(e.Button==MouseButtons.Right)
      {
        // A right click before the first vertex does nothing.
        if(this.polyLine!=null)
        {
          this.polyLine.Closed=true;
          Cancel();
        }
      }
      
    }

    public override void OnMouseMove(MouseEventArgs e)
    {            
      if(this.polyLine!=null)
      {
        // The preview follows the raw cursor, not the snap point.
        this.polyLine.MoveEditedHandle(this.viewArea.ViewToModel(new Point(e.X,e.Y)));        
        Draw();        
        this.viewArea.PaintBackBuffer();
      }
      base.OnMouseMove(e);
    }
   
    public override void Draw()
    {
      this.viewArea.BackBuffer.RestoreView();      
      // The preview is drawn into every view of the drawing that shows inserting and has an active
      // tool.
      foreach(ViewArea v in this.viewArea.CurrentDrawing.GetAllViews())
        if(v.ShowInserting && v.ActiveTool!=null && this.polyLine!=null)
        {
          this.polyLine.Draw(v);
          // Magnify glass views are drawn into but not painted here.
          if(v.Type!=ViewAreaType.MagnifyGlass)
            v.PaintBackBuffer();
        }        
    }

    public override void Cancel()
    {
      // The polyline is finished before it is added, and the finished event is raised before the
      // base cancel runs. Before the first vertex there is no polyline to finish.
      if(this.polyLine!=null)
      {
        this.polyLine.FinishInserting(false,this.snapPointCaptured,this.lastSnapPoint);      
        AddNewEntity(this.polyLine);      
        DoToolFinishedEvent(true);      
      }
      base.Cancel();
    }
    #endregion
  }
}
