/*
 * Places a text label with a leader. The first left click opens a dialog for the label; after
 * confirmation, mouse moves preview a leader from the click to the cursor ending in a horizontal
 * base with the text above it. The second click fixes the polyline's points and the text position
 * and adds both to the labels layer. When a tag was chosen, it also adds a legend entry pairing
 * tag and text. A null polyLine marks the first stage, and a cancelled dialog leaves it null so
 * the next click starts over.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Flobbster.Windows.Forms;
using DXFEditor.Entities;
using DXFEditor.Forms;

namespace DXFEditor.Tools
{
	public class ToolTextRef: ToolEntity
	{	private EntityPolyLine polyLine;
		private EntityText text;
		private EntityLine line;
		private float tagBaseWidth;
		private SizeF tagOffset;
		private EntityText legendText;
		private Layer layerLabels, layerLegend;

		public ToolTextRef( ViewArea view ): base( view )
		{	polyLine = null;
			text = null;
			legendText = null;
			line = null;
			tagBaseWidth = 0f;
			tagOffset = new SizeF( 0, 0 );
		}

		public override void OnMouseDown( System.Windows.Forms.MouseEventArgs e )
		{	if( e.Button == System.Windows.Forms.MouseButtons.Left )
			{	PointF p;
				if( snapPointCaptured )
					p = lastSnapPoint;
				else
					p = viewArea.ViewToModel( new Point( e.X, e.Y ) );

				// Second click: the leader gets the clicked point, then the end of the base. The
				// base extends right when the point is at or right of the anchor, and left
				// otherwise.
				if( polyLine != null )
				{	polyLine.AddPoint( p );
					if( p.X >= polyLine.GetPoint( 0 ).X )
					{	polyLine.AddPoint( new PointF( p.X + tagBaseWidth, p.Y ) );
						text.MoveHandleTo( new PointF( p.X + tagOffset.Width,
							p.Y + tagOffset.Height ), 2 );
					}
					else
					{	polyLine.AddPoint( new PointF( p.X - tagBaseWidth, p.Y ) );
						text.MoveHandleTo( new PointF( p.X - tagOffset.Width,
							p.Y + tagOffset.Height ), 2 );
					}
					polyLine.FinishInserting( false, snapPointCaptured, lastSnapPoint );
					text.EditingFinished();

					viewArea.CurrentDrawing.UnSelectAll();
					layerLabels.AddEntity( polyLine );
					layerLabels.AddEntity( text );

					// A legend entry exists only for tag labels, and it also joins the drawing's
					// Legend list.
					if( legendText != null )
					{	legendText.EditingFinished();
						layerLegend.AddEntity( legendText );
						viewArea.CurrentDrawing.Legend.Add( legendText );
					}

					DoToolFinishedEvent( true );
				}
				else
				{	FormTextRef form = new FormTextRef( viewArea.CurrentDrawing.GetEntitiesContainingPoint( p ) );
					if( form.ShowDialog() == DialogResult.OK )
					{	layerLabels = viewArea.CurrentDrawing.GetLayerByName( Settings.GetString( "LayerLabels" ) );

						polyLine = new EntityPolyLine();
						polyLine.AddPoint( p );
						polyLine.Color = viewArea.CurrentDrawing.CurrentColor;
						polyLine.LineType = viewArea.CurrentDrawing.CurrentLineType;
						polyLine.Layer = layerLabels;
						polyLine.State = EntityState.Inserted;

						// line is a preview only: mouse moves drag its handles to the cursor and
						// to the base end, and Draw shows it, but it is never added to a layer.
						line = new EntityLine( p, p );
						line.Color = viewArea.CurrentDrawing.CurrentColor;
						line.LineType = viewArea.CurrentDrawing.CurrentLineType;
						line.Layer = layerLabels;
						line.State = EntityState.InsertedPassive;

						string textLabel;
						if (form.UseTag)
							textLabel = form.TagValue;
						else
							textLabel = form.TextValue;

						float textHeight = form.TextHeight;
						text = new EntityText(new PointF(), new PointF(p.X, p.Y), textLabel, DXFspec.Justification.MiddleCenter, textHeight, 0);
						text.Color = viewArea.CurrentDrawing.CurrentColor;
						text.Layer = layerLabels;
						text.State = EntityState.InsertedPassive;
						text.EditedHandleNumber = 2;
						text.UpdateEntityPath();

						// In tag mode the label shows only the tag, while the legend text at the
						// drawing's legend position reads "tag - text".
						if ( form.UseTag )
						{	layerLegend = viewArea.CurrentDrawing.GetLayerByName( Settings.GetString( "LayerLegend" ) );
							textLabel = string.Format("{0} - {1}", form.TagValue, form.TextValue);
                            legendText = new EntityText(viewArea.CurrentDrawing.GetLegendPosition(), new PointF(), textLabel, DXFspec.Justification.Left,
							                            Settings.legendTextHeight, 0);
							legendText.Layer = layerLegend;
							legendText.State = EntityState.Inserted;
						}

						// The base is the text width plus half the text height, with the text
						// centred over it. Width 4 and heights of 2 give a base of 5 and an offset
						// of (2.5, about 1.053); a click at (10,0) with the anchor at (0,0) then
						// ends the base at (15,0), with text handle 2 at (12.5, 1.053).
						RectangleF rectangle = text.GetBoundingRectangle();
						tagBaseWidth = rectangle.Width + textHeight/2;
						tagOffset = new SizeF( tagBaseWidth/2, rectangle.Height/1.9f );

						// Snapshot that Draw restores before every preview.
						viewArea.BackBuffer.StoreView( viewArea.BackColor );
					}
					form.Dispose();
				}
			}
		}

		public override void OnMouseMove( System.Windows.Forms.MouseEventArgs e )
		{	if( polyLine != null && text != null )
			{	PointF p = viewArea.ViewToModel( new Point( e.X, e.Y ) );
				// The polyline's edited handle, the preview line and the text all follow the raw
				// cursor; snapping applies only on the click.
				polyLine.MoveEditedHandle( p );
				line.MoveHandleTo( p, 1 );
				if( p.X >= polyLine.GetPoint( 0 ).X )
				{	line.MoveHandleTo( new PointF( p.X + tagBaseWidth, p.Y), 3 );
					text.MoveHandleTo( new PointF( p.X + tagOffset.Width,
						p.Y + tagOffset.Height ), 2 );
				}
				else
				{	line.MoveHandleTo( new PointF( p.X - tagBaseWidth, p.Y), 3 );
					text.MoveHandleTo( new PointF( p.X - tagOffset.Width,
						p.Y + tagOffset.Height ), 2 );
				}
				Draw();
				viewArea.PaintBackBuffer();
			}
			base.OnMouseMove(e);
		}

		public override void Draw()
		{	viewArea.BackBuffer.RestoreView();

			foreach( ViewArea view in viewArea.CurrentDrawing.GetAllViews() )
			{	if( view.ShowInserting && view.ActiveTool != null && polyLine != null )
				{	polyLine.Draw(view);
					line.Draw(view);
					text.Draw(view);
					if( view.Type != ViewAreaType.Main )
						view.PaintBackBuffer();
				}
			}
		}
	}
}
