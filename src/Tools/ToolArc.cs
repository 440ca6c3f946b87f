/*
 * Interactive tool that inserts an arc in three left clicks: the center, then a point that fixes
 * the radius and start angle, then the end. The state field tracks which click comes next. The
 * first click stores the view, and every mouse move after that restores it and draws a preview: a
 * rubber line from the center in the start-angle step, and the arc itself in the end-angle step.
 * The last click finishes the arc, adds it to the drawing and raises the tool-finished event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DXFEditor.Entities;

namespace DXFEditor.Tools
{
    public class ToolArc : ToolEntity
	{
		private EntityArc arc;
		private PointF centerPoint;			// Stores center of the arc

        private Point lastMousePoint;

		private enum InsertState
		{
			Center,
			StartAngle,
			EndAngle
		};

		private InsertState state;	// Tells us whether we want to set center
									// start angle or end angle

		public ToolArc(ViewArea view) : base(view)
		{
			arc = null;
			state = InsertState.Center;
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
            if (e.Button == MouseButtons.Left)
            {
                PointF point;
                if (snapPointCaptured)
                    point = lastSnapPoint;
                else
                    point = viewArea.ViewToModel(new Point(e.X, e.Y));

                if (state == InsertState.Center)
                {
                    centerPoint = point;
                    state = InsertState.StartAngle;
                    viewArea.BackBuffer.StoreView(viewArea.BackColor);
                }
                else if (state == InsertState.StartAngle)
                {
                    PointF endPoint = point;
                    float radius = Utils.GetDistance(centerPoint, endPoint);
                    // GetAngle uses acos, so it yields 0 to 180 degrees measured from the +X
                    // direction, and points with a smaller Y are turned into 360 minus that.
                    // Example: center (0,0) and point (0,-5) give 90, which becomes 270, while
                    // (0,5) stays 90.
                    float startAngle = Utils.Rad2Deg(Utils.GetAngle(new PointF(centerPoint.X + 1, centerPoint.Y), centerPoint, endPoint));
                    if (endPoint.Y < centerPoint.Y)
                        startAngle = 360 - startAngle;
                    // Start and end angle are equal, so the arc begins with zero sweep.
                    // EditedHandleNumber below selects the handle that MoveEditedHandle drags on
                    // later moves.
                    arc = new EntityArc(centerPoint, radius, startAngle, startAngle);

                    arc.Color = viewArea.CurrentDrawing.CurrentColor;
                    arc.LineType = viewArea.CurrentDrawing.CurrentLineType;
                    arc.Layer = viewArea.CurrentDrawing.ActiveLayer;
                    arc.State = EntityState.Inserted;

                    arc.EditedHandleNumber = 2;
                    state = InsertState.EndAngle;

                }
                else if (state == InsertState.EndAngle)
                {
                    arc.FinishInserting(snapPointCaptured, lastSnapPoint);
                    AddNewEntity(arc);
                    DoToolFinishedEvent(true);
                }
            }
        }

		public override void OnMouseMove(MouseEventArgs e)
		{
			if (state == InsertState.EndAngle)
			{
                arc.MoveEditedHandle(viewArea.ViewToModel(new Point(e.X, e.Y)));
				Draw();
				viewArea.PaintBackBuffer();
			}
            else if (state == InsertState.StartAngle)
            {
                // Only the raw cursor is kept here; Draw converts it to model space for the rubber
                // line.
                lastMousePoint = new Point(e.X, e.Y);
                Draw();
                viewArea.PaintBackBuffer();
            }

			base.OnMouseMove (e);
		}

		public override void Draw()
		{
			// Restoring the stored view first erases the previous preview, so previews do not pile
			// up.
			viewArea.BackBuffer.RestoreView();
            if (state == InsertState.EndAngle)
            {

                foreach (ViewArea view in viewArea.CurrentDrawing.GetAllViews())
                {
                    if (view.ShowInserting && view.ActiveTool != null)
                    {
                        arc.Draw(view);
                        // Views other than Main are painted here at once. OnMouseMove paints this
                        // tool's own view after Draw returns.
                        if (view.Type != ViewAreaType.Main)
                        {
                            view.PaintBackBuffer();
                        }
                    }
                }
            }
            else
                if (state == InsertState.StartAngle)
                {
                    PointF ep = viewArea.ViewToModel(lastMousePoint);
                    foreach (ViewArea view in viewArea.CurrentDrawing.GetAllViews())
                    {
                        if (view.ShowInserting && view.ActiveTool != null)
                        {
                            view.BackBuffer.DrawLine(Settings.EditLinePen, view.ModelToView(centerPoint), view.ModelToView(ep));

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
