/*
 * Tool that inserts a rectangle, built as a polyline, with two left clicks. The first click fixes
 * one corner and the second finishes the shape and adds it to the drawing. Mouse moves in between
 * drag the polyline's edited handle and redraw a preview over the view stored at the first click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DXFEditor.Entities;
using System.Drawing.Drawing2D;

namespace DXFEditor.Tools
{
    /// <summary>
    /// Represents tool for inserting new Rectangle entity to drawing
    /// </summary>
    public class ToolRectangle : ToolEntity
    {
        private EntityPolyLine polyLine;
        public ToolRectangle(ViewArea view)
            : base(view)
        {
            polyLine = null;
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Non-null means the first corner already exists, so this click completes the
                // rectangle.
                if (polyLine != null)
                {
                    polyLine.FinishInserting(false, snapPointCaptured, lastSnapPoint);
                    AddNewEntity(polyLine);
                    DoToolFinishedEvent(true);
                }
                else
                {
                    // The cursor point is computed first and then replaced when a snap point is
                    // captured.
                    PointF point = viewArea.ViewToModel(new Point(e.X, e.Y));
                    if (snapPointCaptured)
                        point = lastSnapPoint;

                    // A zero-size rectangle at the click point, which MoveEditedHandle then
                    // reshapes as the mouse moves.
                    polyLine = new EntityPolyLine(new RectangleF(point, new SizeF(0, 0)));
                    polyLine.Color = viewArea.CurrentDrawing.CurrentColor;
                    polyLine.LineType = viewArea.CurrentDrawing.CurrentLineType;
                    polyLine.Layer = viewArea.CurrentDrawing.ActiveLayer;
                    polyLine.State = EntityState.Inserted;
                    viewArea.BackBuffer.StoreView(viewArea.BackColor);
                }
            }
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            if (polyLine != null)
            {
                polyLine.MoveEditedHandle(viewArea.ViewToModel(new Point(e.X, e.Y)));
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
                if (view.ShowInserting && view.ActiveTool != null && polyLine != null)
                {
                    polyLine.Draw(view);

                    if (view.Type != ViewAreaType.Main)
                    {
                        view.PaintBackBuffer();
                    }
                }
            }
        }

        /// <summary>
        /// Only delegates to the base class and adds nothing for a half-drawn rectangle.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
        }
    }
}
