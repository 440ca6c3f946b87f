/*
 * Tool that inserts a circle with two left clicks. The first click places the center as a
 * zero-radius circle with the drawing's current color, line type and layer. The second click
 * finishes the circle and adds it to the drawing. Between the two clicks, each mouse move drags
 * the circle's edited handle and redraws a preview over the view stored at the first click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DXFEditor.Entities;

namespace DXFEditor.Tools
{
    /// <summary>
    /// Represents tool for inserting new Circle entity to drawing
    /// </summary>
    public class ToolCircle : ToolEntity
    {
        private EntityCircle circle;

        public ToolCircle(ViewArea view) : base(view)
        {
            circle = null;
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A non-null circle means the center is already placed, so this click ends the
                // tool.
                if (circle != null)
                {
                    circle.FinishEditing(snapPointCaptured, lastSnapPoint);
                    AddNewEntity(circle);
                    DoToolFinishedEvent(true);
                }
                else
                {
                    PointF p;
                    // A captured snap point is used in place of the cursor position.
                    if (snapPointCaptured)
                        p = lastSnapPoint;
                    else
                        p = viewArea.ViewToModel(new Point(e.X, e.Y));

                    circle = new EntityCircle(p, 0);
                    circle.Color = viewArea.CurrentDrawing.CurrentColor;
                    circle.LineType = viewArea.CurrentDrawing.CurrentLineType;
                    circle.Layer = viewArea.CurrentDrawing.ActiveLayer;
                    circle.State = EntityState.Inserted;
                    circle.EditedHandleNumber = 2;
                    viewArea.BackBuffer.StoreView(viewArea.BackColor);
                }
            }
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            if (circle != null)
            {
                // The preview follows the raw cursor; snap data is handed over only at
                // FinishEditing on the second click.
                circle.MoveEditedHandle(viewArea.ViewToModel(new Point(e.X, e.Y)));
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
                if (view.ShowInserting && view.ActiveTool != null && circle != null)
                {
                    circle.Draw(view);

                    if (view.Type != ViewAreaType.Main)
                    {
                        view.PaintBackBuffer();
                    }
                }
            }
        }
    }
}
