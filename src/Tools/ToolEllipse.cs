/*
 * An interactive tool that builds an ellipse from three left clicks. The first click fixes one end
 * of an axis, the second fixes the other end and creates the ellipse centred on the axis midpoint,
 * and the third finishes the ratio and adds the entity to the drawing. The state field drives both
 * mouse handlers and Draw. In every view that shows inserting, Draw restores the stored background
 * and then previews either a rubber-band axis line or the ellipse being shaped.
 */
using System;
using DXFEditor.Entities;
using System.Windows.Forms;
using System.Drawing;

namespace DXFEditor.Tools
{
    public class ToolEllipse : ToolEntity
    {
        /// <summary>
        /// Created ellipse entity
        /// </summary>
        private EntityEllipse ellipse;

        /// <summary>
        /// Start point of the inserting axis
        /// </summary>
        private PointF startPoint;

        /// <summary>
        /// Last mouse position in the end prompt, for the visual effect
        /// </summary>
        private Point lastMousePoint;

        /// <summary>
        /// Insert state
        /// </summary>
        private InsertState state;

        /// <summary>
        /// Each left click advances Start to End to Ratio, and the click made in Ratio finishes the
        /// tool.
        /// </summary>
        private enum InsertState
        {
            Start,
            End,
            Ratio
        }

        public ToolEllipse(ViewArea view)
            : base(view)
        {
            ellipse = null;
            state = InsertState.Start;
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF prompt;

                // get the prompt position
                if (snapPointCaptured)
                {
                    // A captured snap point takes precedence over the raw cursor position for the
                    // clicked point.
                    prompt = lastSnapPoint;
                }
                else
                {
                    prompt = viewArea.ViewToModel(new Point(e.X, e.Y));
                }

                if (state == InsertState.Start)
                {
                    startPoint = prompt;
                    state = InsertState.End;
                    // The view is stored here so that Draw can restore it before each preview,
                    // which erases the previous rubber-band line.
                    viewArea.BackBuffer.StoreView(viewArea.BackColor);
                }
                else if (state == InsertState.End)
                {
                    PointF endPoint = prompt;
                    // This is the midpoint of the axis: a start of (0,0) and an end of (4,2) give
                    // a centre of (2,1).
                    PointF center = new PointF(startPoint.X + (endPoint.X - startPoint.X) / 2.0f,
                        startPoint.Y + (endPoint.Y - startPoint.Y) / 2.0f);
                    ellipse = new EntityEllipse(center,endPoint,1.0f);
                    ellipse.Color = viewArea.CurrentDrawing.CurrentColor;
                    ellipse.LineType = viewArea.CurrentDrawing.CurrentLineType;
                    ellipse.Layer = viewArea.CurrentDrawing.ActiveLayer;
                    ellipse.State = EntityState.Inserted;
                    // This handle is the one that MoveEditedHandle drags during the Ratio state,
                    // starting from a ratio of 1.0.
                    ellipse.EditedHandleNumber = 2;
                    state = InsertState.Ratio;
                }else if (state == InsertState.Ratio)
                {
                    // The snap data is passed on so the final ratio can use a snapped point
                    // instead of the last preview position.
                    ellipse.FinishInserting(snapPointCaptured, lastSnapPoint);
                    AddNewEntity(ellipse);
                    DoToolFinishedEvent(true);
                }
            }
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            if (state == InsertState.Ratio)
            {
                // mouse position
                ellipse.MoveEditedHandle(viewArea.ViewToModel(new Point(e.X, e.Y)));

                Draw();
                // show it to the user
                viewArea.PaintBackBuffer();
            }else
                if( state == InsertState.End)
                {
                    // The position is kept because Draw takes no arguments.
                    lastMousePoint = new Point(e.X, e.Y);
                    Draw();
                    viewArea.PaintBackBuffer();
                }
            // object snapping
            base.OnMouseMove(e);
        }

        public override void Draw()
        {
            // Restoring first wipes the previous preview frame.
            viewArea.BackBuffer.RestoreView();

            if (state == InsertState.Ratio)
            {
                foreach (ViewArea view in viewArea.CurrentDrawing.GetAllViews())
                {
                    if (view.ShowInserting && view.ActiveTool != null)
                    {
                        ellipse.Draw(view);
                        // Other views are painted immediately, and OnMouseMove paints viewArea
                        // itself after Draw returns.
                        if (view.Type != ViewAreaType.Main)
                        {
                            view.PaintBackBuffer();
                        }
                    }

                }
            }else if( state == InsertState.End)
            {
                // The mouse point is in this view's coordinates, so it is converted to model space
                // once and then mapped into each view.
                PointF mousePoint = viewArea.ViewToModel(lastMousePoint);
                // draw the first axis in all views
                foreach (ViewArea view in viewArea.CurrentDrawing.GetAllViews())
                {
                    if (view.ShowInserting && view.ActiveTool != null)
                    {
                        view.BackBuffer.DrawLine(Settings.EditLinePen, view.ModelToView(startPoint),
                            view.ModelToView(mousePoint));
                        if (view.Type != ViewAreaType.Main)
                        {
                            view.PaintBackBuffer();
                        }
                    }
                }
            }
        }
    }
}
