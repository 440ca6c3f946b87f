/*
 * Implements a two-click line tool. The first left click creates an inserted line at the snap or
 * cursor point and takes a snapshot of the view. Each mouse move drags the line's edited handle,
 * restores the snapshot to erase the previous preview, and redraws the line in every view that
 * shows insertion. The second left click finishes the line, adds it to the drawing and signals
 * that the tool has finished.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using static DXFEditor.DXFspec;
using DXFEditor.Entities;

namespace DXFEditor.Tools
{
	/// <summary>
	/// Summary description for ToolLine.
	/// </summary>
	public class ToolLine : ToolEntity
	{
		/// <summary>
		/// Stays null until the first click; its presence decides whether the next click starts or
		/// finishes the line.
		/// </summary>
		EntityLine line;

		public ToolLine(ViewArea view) : base(view)
		{
			line = null;
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				if (line != null)
				{
					// The end point snaps if a snap point is captured; otherwise the last dragged
					// position is kept.
					line.FinishEditing(snapPointCaptured, lastSnapPoint);
					AddNewEntity(line);
					DoToolFinishedEvent(true);
				}
				else
				{
					PointF pointModel;
					if (snapPointCaptured)
					{
						pointModel = lastSnapPoint;
					}
					else
					{
						pointModel = viewArea.ViewToModel(new Point(e.X, e.Y));
					}
					// Both ends start at the same point, so the line has zero length until the
					// mouse moves.
					line = new EntityLine(pointModel, pointModel);
					line.Color = viewArea.CurrentDrawing.CurrentColor;
					line.LineType = viewArea.CurrentDrawing.CurrentLineType;
					line.Layer = viewArea.CurrentDrawing.ActiveLayer;
					line.State = EntityState.Inserted;
					// Marks handle 3 as the one MoveEditedHandle drags.
					line.EditedHandleNumber = 3;
					// The snapshot must be taken before any preview is drawn, because Draw
					// restores it to erase earlier previews.
					viewArea.BackBuffer.StoreView(viewArea.BackColor);
				}
			}
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			if (line != null)
			{
				// The preview follows the raw cursor position, not the snap point.
				line.MoveEditedHandle(viewArea.ViewToModel(new Point(e.X, e.Y)));
				Draw();
				viewArea.PaintBackBuffer();
			}
			base.OnMouseMove(e);
		}

		public override void Draw()
		{
			// Restoring the snapshot first removes the line drawn on the previous move.
			viewArea.BackBuffer.RestoreView();
			foreach(ViewArea view in viewArea.CurrentDrawing.GetAllViews())
			{
				if (view.ShowInserting && view.ActiveTool != null && line != null)
				{
					line.Draw(view);
					// Secondary views are painted immediately. The main view is painted by
					// OnMouseMove after Draw returns.
					if(view.Type != ViewAreaType.Main){
						view.PaintBackBuffer();
					}
				}
			}
		}
	}
}
