/*
 * Inserts a dimension with three left clicks: start point, end point, then the dimension line
 * position. The first click stores the view in the back buffer. Each mouse move then restores the
 * view and draws either a rubber-band line or the dimension preview into every inserting view. The
 * dimension's handle 3 follows the mouse until the third click finishes it and adds it to the
 * dimensions layer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Flobbster.Windows.Forms;
using System.Drawing.Printing;
using DXFEditor.Entities;

namespace DXFEditor.Tools
{	public class ToolDimension: ToolEntity
	{	private EntityDimension dimension;
		private PointF startPoint;
		private Point lastMousePoint;
		private enum InsertState{Start, End, LineDef};
		/// <summary>
		/// Start waits for the first point, End for the second, and LineDef for the dimension line.
		/// </summary>
		private InsertState state;
		private Layer layerDimensions;

		public ToolDimension( ViewArea view ): base( view )
		{	dimension = null;
			state = InsertState.Start;
		}

		public override void OnMouseDown(MouseEventArgs e)
		{	if( e.Button == MouseButtons.Left )
			{	PointF p;
				// Clicks use the captured snap point when there is one; mouse moves use the raw
				// position.
				if( snapPointCaptured )
					p = lastSnapPoint;
				else
					p = viewArea.ViewToModel( new Point( e.X, e.Y ) );

				if( state == InsertState.Start )
				{	startPoint = p;
					state = InsertState.End;
					// Snapshot that Draw restores before every preview, so previews do not pile
					// up.
					viewArea.BackBuffer.StoreView( viewArea.BackColor );
				}
				else if( state == InsertState.End )
				{	layerDimensions = viewArea.CurrentDrawing.GetLayerByName( Settings.GetString( "LayerDimensions" ) );

					PointF endPoint = p;
					PointF dimLinePoint;
					// The dimension line starts 0.05 off the end point, across the larger of the
					// two extents: start (0,0) and end (3,1) give (3,1.05).
					if( Math.Abs(endPoint.X - startPoint.X) > Math.Abs(endPoint.Y - startPoint.Y) )
						dimLinePoint = new PointF( endPoint.X, endPoint.Y + 0.05f );
					else
						dimLinePoint = new PointF( endPoint.X + 0.05f, endPoint.Y );

					dimension = new EntityDimension( startPoint, endPoint, dimLinePoint );
					dimension.Color = viewArea.CurrentDrawing.CurrentColor;
					dimension.LineType = viewArea.CurrentDrawing.CurrentLineType;
					dimension.Layer = layerDimensions;
					dimension.State = EntityState.Inserted;
					// Handle 3 is the one MoveEditedHandle drags on later mouse moves.
					dimension.EditedHandleNumber = 3;

					state = InsertState.LineDef;
				}
				else if( state == InsertState.LineDef )
				{	dimension.FinishEditing( snapPointCaptured, lastSnapPoint );

					viewArea.CurrentDrawing.UnSelectAll();
					layerDimensions.AddEntity( dimension );
					DoToolFinishedEvent( true );
				}
			}
		}

		public override void OnMouseMove(MouseEventArgs e)
		{	if( state == InsertState.LineDef )
			{	dimension.MoveEditedHandle( viewArea.ViewToModel( new Point( e.X, e.Y ) ) );
				Draw();
				viewArea.PaintBackBuffer();
			}
			else if( state == InsertState.End )
			{	lastMousePoint = new Point( e.X, e.Y );
				Draw();
				viewArea.PaintBackBuffer();
			}
			base.OnMouseMove(e);
		}

		public override void Draw()
		{	viewArea.BackBuffer.RestoreView();

			if( state == InsertState.LineDef )
			{	foreach( ViewArea view in viewArea.CurrentDrawing.GetAllViews() )
				{	if( view.ShowInserting && view.ActiveTool != null )
					{	dimension.Draw(view);
						// Secondary views are painted here; the main view is painted by
						// OnMouseMove after Draw returns.
						if( view.Type != ViewAreaType.Main )
							view.PaintBackBuffer();
					}
				}
			}
			else if( state == InsertState.End )
			{	PointF p = viewArea.ViewToModel( lastMousePoint );
				foreach( ViewArea view in viewArea.CurrentDrawing.GetAllViews() )
				{	if( view.ShowInserting && view.ActiveTool != null )
					{	view.BackBuffer.DrawLine( Settings.EditLinePen, view.ModelToView( startPoint ),
							view.ModelToView( p ) );
						if( view.Type != ViewAreaType.Main )
							view.PaintBackBuffer();
					}
				}
			}
		}
	}
}
