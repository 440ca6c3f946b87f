/*
 * Interactive tool that places a label, made of a text centred in a circle and joined by a line to
 * a clicked point, plus an optional legend entry. The first left click opens FormTextRef for the
 * entities under the point. It then builds the text, line and circle on the labels layer, sizes
 * the circle from the text bounds and stores the current view. Mouse moves drag the line's end,
 * and getCircleCenter keeps the circle and text one radius beyond it along the line's direction,
 * redrawn over the stored view. The second click finalises the entities, adds them to their layers
 * and the legend, and raises the tool-finished event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DXFEditor.Entities;
using DXFEditor.Forms;
using static DXFEditor.DXFspec;

namespace DXFEditor.Tools
{
  public class ToolTextRefCircle : ToolEntity
  {
    EntityCircle circle;
    EntityText text;
    EntityLine line;
    /// <summary>
    /// Half the diagonal of the text bounds times Settings.circleTextRadiusCoef; bounds of 6 by 8
    /// give a half-diagonal of 5, so the radius is 5 times the coefficient.
    /// </summary>
    float circleRadius;
    RectangleF textBounds;
    /// <summary>
    /// Stays null unless the tag option was chosen, in which case it goes on the legend layer and
    /// into the drawing's legend.
    /// </summary>
    EntityText legendText;
    Layer layerLabels;
    Layer layerLegend;

    public ToolTextRefCircle(ViewArea view)
      : base(view)
    {
      // A null line means the first click has not happened yet; OnMouseDown and OnMouseMove test
      // it to tell the phases apart.
      this.line = null;
      this.text = null;
      this.circle = null;
      this.legendText = null;
    }

    public override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        PointF resultPoint;

        // A captured snap point takes precedence over the raw mouse position.
        if (snapPointCaptured)
          resultPoint = lastSnapPoint;
        else
          resultPoint = viewArea.ViewToModel(new Point(e.X, e.Y));

        if (line != null)  // not first click
        {
          PointF center  = getCircleCenter(resultPoint);

          // The circle and text are centred from the final click point, the same way as in the
          // last preview.
          line.FinishEditing(snapPointCaptured, lastSnapPoint);
          circle.MoveHandleTo(center, 1);
          circle.EditingFinished();
          text.MoveHandleTo(center, 2);
          text.EditingFinished();

          viewArea.CurrentDrawing.UnSelectAll();

          layerLabels.AddEntity(line);
          layerLabels.AddEntity(text);
          layerLabels.AddEntity(circle);

          if (legendText != null)
          {
            legendText.EditingFinished();

            layerLegend.AddEntity(legendText);
            viewArea.CurrentDrawing.Legend.Add(legendText);
          }

          DoToolFinishedEvent(true);
        }
        else // first click - Text value dialog appear
        {
          // The dialog is given the entities that contain the clicked point.
          FormTextRef formMask = new FormTextRef(viewArea.CurrentDrawing.GetEntitiesContainingPoint(resultPoint));

          if (formMask.ShowDialog() == DialogResult.OK)
          {
            layerLabels = viewArea.CurrentDrawing.GetLayerByName(
              Settings.GetString("LayerLabels"));

            string textValue;
            if (formMask.UseTag)
              textValue = formMask.TagValue;
            else
              textValue = formMask.TextValue;

            float textHeight = formMask.TextHeight;

            text = new EntityText(new PointF(),
              new PointF(resultPoint.X, resultPoint.Y), textValue,
              Justification.MiddleCenter, textHeight, 0);
            text.Color = viewArea.CurrentDrawing.CurrentColor;
            text.Layer = layerLabels;
            text.State = EntityState.InsertedPassive;
            text.UpdateEntityPath();

            textBounds = text.GetBoundingRectangle();

            // Using the half-diagonal lets the circle enclose the corners of the text's bounding
            // rectangle when the coefficient is at least 1.
            circleRadius = (float)Math.Sqrt(Math.Pow(textBounds.Width / 2, 2) +
              Math.Pow(textBounds.Height / 2, 2)) * Settings.circleTextRadiusCoef;

            line = new EntityLine(resultPoint, resultPoint);
            line.Color = viewArea.CurrentDrawing.CurrentColor;
            line.LineType = viewArea.CurrentDrawing.CurrentLineType;
            line.Layer = layerLabels;
            line.State = EntityState.Inserted;
            // OnMouseMove drags this handle through MoveEditedHandle.
            line.EditedHandleNumber = 3;

            // The circle starts at the click point and is moved off it by the first mouse move.
            circle = new EntityCircle(resultPoint, circleRadius);
            circle.Color = viewArea.CurrentDrawing.CurrentColor;
            circle.LineType = viewArea.CurrentDrawing.CurrentLineType;
            circle.Layer = layerLabels;
            circle.State = EntityState.InsertedPassive;

            if (formMask.UseTag)
            {
              layerLegend = viewArea.CurrentDrawing.GetLayerByName(
                Settings.GetString("LayerLegend"));

              textValue = formMask.TagValue + " - " + formMask.TextValue;

              legendText = new EntityText(viewArea.CurrentDrawing.GetLegendPosition(),
                new PointF(), textValue, Justification.Left,
                Settings.legendTextHeight, 0);
              legendText.Layer = layerLegend;
              legendText.State = EntityState.Inserted;
            }

            // Snapshot of the view that Draw restores before each preview frame, so earlier
            // previews do not pile up.
            viewArea.BackBuffer.StoreView(viewArea.BackColor);
          }
          formMask.Dispose();
        }
      }
    }

    public override void OnMouseMove(MouseEventArgs e)
    {
      if (line != null && text != null && circle != null)
      {
        // Preview positions use the raw mouse point; the snap point is applied only on the final
        // click.
        PointF resultPoint = viewArea.ViewToModel(new Point(e.X, e.Y));
        line.MoveEditedHandle(resultPoint);

        PointF center = getCircleCenter(resultPoint);
        circle.MoveHandleTo(center, 1);

        text.MoveHandleTo(center, 2);

        Draw();
        viewArea.PaintBackBuffer();
      }

      base.OnMouseMove(e);
    }

    public override void Draw()
    {
      viewArea.BackBuffer.RestoreView();

      foreach (ViewArea view in viewArea.CurrentDrawing.GetAllViews())
      {
        // text and circle are built together with line, so the line check covers all three.
        if (view.ShowInserting && view.ActiveTool != null && line != null)
        {
          text.Draw(view);
          line.Draw(view);
          circle.Draw(view);

          // Views other than the main one get their back buffer painted here.
          if (view.Type != ViewAreaType.Main)  // front and top views
            view.PaintBackBuffer();
        }
      }
    }

    private PointF getCircleCenter(PointF endPoint)
    {
      // vector between line start and end point
      SizeF vector = new SizeF(endPoint.X - line.StartPoint.X, endPoint.Y - line.StartPoint.Y);
      // Example: start (0,0), end (3,4) gives length 5 and unit vector (0.6,0.8); with radius 2
      // the centre is (4.2,5.6).
      float vectorSize = (float)Math.Sqrt(Math.Pow(vector.Width, 2) + Math.Pow(vector.Height, 2));
      // vector coordinates must be normalized because of transformation of model into view
      // line length we 'll keep on the end point
      if (vectorSize != 0)
      {
        // Normalising lets the circle sit exactly one radius past the end point, whatever the
        // line's length.
        vector.Width = vector.Width / vectorSize;
        vector.Height = vector.Height / vectorSize;
        // circle center coordinates
        return new PointF(endPoint.X + vector.Width * circleRadius,
          endPoint.Y + vector.Height * circleRadius);
      }
      else  // revert back
        return endPoint;
    }
  }
}
