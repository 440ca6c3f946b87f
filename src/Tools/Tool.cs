/*
 * Provides the base for mouse-driven drawing tools on a ViewArea: shared snap markers, wheel
 * panning and zooming, and Escape to cancel. On each mouse move, the base Tool asks the drawing
 * for a snap point near the pointer, or near the magnify window's center. It draws a marker into
 * each view's back buffer and, in Main-type views, saves the pixels under the marker so the next
 * move can restore them. ToolEntity adds the edit cursor and entity insertion.
 * ToolTextRefCircleDiag places a label in two clicks: the first asks for the text and builds a
 * circle, the text and two leader lines, mouse moves reposition them, and the second click commits
 * them to the labels layer and fires ToolFinishedEvent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DXFEditor.Entities;

namespace DXFEditor.Tools
{
	/// <summary>
	/// Tells ToolFinishedEvent listeners whether the view needs repainting after the tool ends;
	/// Cancel sends false and a committed label sends true.
	/// </summary>
	public class ToolFinishedEventArgs : EventArgs
	{
		public bool Repaint;
		public ToolFinishedEventArgs(bool repaint)
		{
			Repaint = repaint;
		}
	}
		
	public abstract class Tool
	{
		public event ToolFinishedEventHandler ToolFinishedEvent;
		
		protected ViewArea viewArea;
		/// <summary>
		/// Pixels saved from the Main view's back buffer under the last marker, taken from
		/// copyRectangle; CopySnapPointBackground writes them back and disposes them.
		/// </summary>
		protected Bitmap snapPointBackground;
		protected PointF lastSnapPoint;
		protected Entity lastSnapEntity;
		/// <summary>
		/// The view's LastPaint value at the time the marker was drawn. If the view has repainted
		/// since then, the back buffer no longer holds the marker, so the saved pixels are not
		/// copied back.
		/// </summary>
		protected DateTime lastPaint;
		protected Rectangle copyRectangle;
		/// <summary>
		/// True while a marker is shown, and lastSnapPoint and lastSnapEntity then describe it;
		/// subclasses use lastSnapPoint in place of the raw mouse position.
		/// </summary>
		protected bool snapPointCaptured;
		protected Cursor cursor;
		protected bool snapActive;
		
		public Tool(ViewArea view)
		{
			viewArea = view;
			lastSnapPoint = new PointF(0, 0);
			snapPointCaptured = false;
			lastSnapEntity = null;
			snapActive = true;
		}
		
		public virtual void OnMouseDown(MouseEventArgs e)
		{
		}
		
		public virtual void OnMouseMove(MouseEventArgs e)
		{
			if (snapActive && viewArea.CurrentDrawing != null)
			{
				PointF p;
				SnapPointType snapPointType;
				Entity entity;
				bool isSnapPointFound;
				
				ViewArea magnifyWindow = viewArea.CurrentDrawing.MagnifyWindow;
				// With an active magnify window, the snap search uses that window's center and
				// scale instead of the pointer, so snapping follows what the magnifier shows.
				if (magnifyWindow != null && magnifyWindow.ActiveTool != null)
				{
					PointF pModel = magnifyWindow.ViewToModel(magnifyWindow.GetCenter());
					isSnapPointFound = viewArea.CurrentDrawing.GetSnapPoint(magnifyWindow, pModel, 
						magnifyWindow.ViewToModel(Settings.snapDistance), out p, out snapPointType, out entity);							
				}
				else
				{		
					// Settings.snapDistance goes through the same view's ViewToModel, so the
					// search radius scales with that view's zoom.
					PointF pModel = viewArea.ViewToModel(new Point(e.X, e.Y));
					isSnapPointFound = viewArea.CurrentDrawing.GetSnapPoint(viewArea, pModel, 
						viewArea.ViewToModel(Settings.snapDistance), out p, out snapPointType, out entity);						
				}
								
				if (isSnapPointFound)
				{
					if (snapPointCaptured)
					{
						foreach (ViewArea currentView in viewArea.CurrentDrawing.GetAllViews())
						{
							if (currentView.ShowSnap && currentView.ActiveTool != null)
							{
								// Before the new marker is drawn, the old one is erased from the
								// Main view by copying back its saved background, but only if no
								// repaint has happened since it was drawn.
								if (lastPaint == viewArea.LastPaint && currentView.Type == ViewAreaType.Main)
								{
									CopySnapPointBackground(currentView, lastSnapEntity);
								}
								// In a Main view, DrawSnapMarker also saves the pixels under the
								// new marker for the next erase.
								DrawSnapMarker(currentView, p, snapPointType);
								currentView.PaintBackBuffer();
							}
						}
						
						lastPaint = viewArea.LastPaint;
						lastSnapPoint = p;
						lastSnapEntity = entity;
					}
					else
					{
						foreach (ViewArea currentView in viewArea.CurrentDrawing.GetAllViews())
						{
							if (currentView.ShowSnap && currentView.ActiveTool != null)
							{
								DrawSnapMarker(currentView, p, snapPointType);
								currentView.PaintBackBuffer();
							}
						}

						lastPaint = viewArea.LastPaint;
						lastSnapPoint = p;
						lastSnapEntity = entity;
						snapPointCaptured = true;
					}
				}
				else
				{
					// When the snap is lost, the old marker is erased in Main views only, and only
					// those views are repainted.
					if (snapPointCaptured)
					{
						foreach (ViewArea currentView in viewArea.CurrentDrawing.GetAllViews())
						{
							if (currentView.ShowSnap && currentView.ActiveTool != null && currentView.Type == ViewAreaType.Main)
							{
								if (lastPaint == viewArea.LastPaint)
								{
									CopySnapPointBackground(currentView, lastSnapEntity);
								}
								
								currentView.PaintBackBuffer();
							}
						}
					}
						
					snapPointCaptured = false;
				}				
			}
		}

		void CopySnapPointBackground(ViewArea view, Entity entity)
		{
			view.BackBuffer.DrawImage(snapPointBackground, 
			                          copyRectangle,
			                          new Rectangle(new Point(0, 0), copyRectangle.Size));
			// The saved bitmap is used once; DrawSnapMarker captures a fresh one for the next
			// marker.
			snapPointBackground.Dispose();
			
			// hack
			if (entity.Selected)
				entity.DrawGrip(view, view.BackBuffer);			
		}
		
		public void DrawSnapMarker(ViewArea view, PointF p, SnapPointType type)
		{
			Point c = view.ModelToView(p);
			int s = Settings.snapRectWidth / 2;
			
			if (view.Type == ViewAreaType.Main)
			{
				// copyRectangle reaches one pixel past the marker on each side to cover the
				// 2-pixel pen. With snapRectWidth 10, s is 5, and a marker at (100, 50) saves the
				// 12 by 12 block starting at (94, 44).
				copyRectangle = new Rectangle(c.X - s - 1, c.Y - s - 1,
				                              Settings.snapRectWidth + 2, Settings.snapRectWidth + 2);
	
				// A repaint skips the copy back that disposes the old background, so it is let go
				// here; disposing it a second time does no harm.
				if (snapPointBackground != null)
					snapPointBackground.Dispose();
				snapPointBackground = view.BackBuffer.GetClipBitmap(copyRectangle);					
			}
			
			// Endpoints get a square, midpoints an upward triangle whose base lies s pixels below
			// the point, and centers a circle inset two pixels. Any other snap type draws nothing,
			// although the background is still saved.
			Pen pen = new Pen(Settings.snapRectColor, 2.0f);
				
			if (type == SnapPointType.Endpoint)
				view.BackBuffer.DrawRectangle(pen, new Rectangle(c.X - s, c.Y - s,
				                                        Settings.snapRectWidth, Settings.snapRectWidth));
			else if (type == SnapPointType.Midpoint)
			{
				Point p1 = new Point(c.X - s, c.Y + s);
				Point p2 = new Point(c.X + s, c.Y + s);
				Point p3 = new Point(c.X, c.Y - s);
					
				view.BackBuffer.DrawLine(pen, p1, p2);
				view.BackBuffer.DrawLine(pen, p2, p3);
				view.BackBuffer.DrawLine(pen, p3, p1);
			}
			else if (type == SnapPointType.Center)
				view.BackBuffer.DrawEllipse(pen, new Rectangle(c.X - s + 2, c.Y - s + 2,
				                                              Settings.snapRectWidth - 3, Settings.snapRectWidth - 3));
			pen.Dispose();
		}
		
		public virtual void OnMouseUp(MouseEventArgs e)
		{
		}
		
		public virtual void OnMouseLeave(EventArgs e)
		{

		}
		
		public virtual void OnMouseWheel(MouseEventArgs e)
		{
			// ModifierKeys is compared for equality, so only a lone Shift, Control or Alt selects
			// a pan or magnify branch, and any combination zooms. The pan step is -Delta / 20, so
			// a notch of 120 pans by -6.
			if (Control.ModifierKeys == Keys.Shift)
				viewArea.PanMove(new Size(0, -e.Delta / 20));
			else if (Control.ModifierKeys == Keys.Control)
				viewArea.PanMove(new Size(-e.Delta / 20, 0));
			else if (Control.ModifierKeys == Keys.Alt)
			{
				// Let's see if the magnify window is active and if it is zoom it.
				ViewArea magnifyWindow = viewArea.CurrentDrawing.GetAttachedView(ViewAreaType.MagnifyWindow);
				if (magnifyWindow != null && magnifyWindow.ActiveTool != null)
				{
					magnifyWindow.SetZoomLevel(e.Delta);
					magnifyWindow.DoPainting();
				}
			}
			else
			{
				// A plain wheel zooms the tool's own view and also refreshes its scroll bars,
				// which the magnify branch does not do.
				viewArea.SetZoomLevel(e.Delta);
				viewArea.DoPainting();
				viewArea.UpdateScrollBars();
			}
		}
		
		public virtual void SetCursor()
		{
			viewArea.Cursor = cursor;
		}
		
		/// <summary>
		/// Clears the selection, repaints and reports an empty selection; ToolEntity first reports
		/// the tool as finished without a repaint.
		/// </summary>
		public virtual void Cancel()
		{
			viewArea.CurrentDrawing.UnSelectAll();
			viewArea.DoPainting();
			viewArea.DoSelectionChangeEvent(null);
		}
		
		public virtual void Draw()
		{
		}
		
		/// <summary>
		/// key is cast to Keys, so it must be a key code; only Escape is acted on.
		/// </summary>
		public virtual void OnKeyPress(int key)
		{
			Keys keyPressed = (Keys)key;
	       	switch(keyPressed)
	        {
	            case Keys.Escape:	// ESC
	            	Cancel();
	                break;
	        }
		}
		
		protected void DoToolFinishedEvent(bool repaint)
		{
			if (ToolFinishedEvent != null)
			{
				ToolFinishedEvent(this, new ToolFinishedEventArgs(repaint));
			}
		}		
	}
	
	/// <summary>
	/// Constructing any entity tool clears the selection and repaints, so a new tool starts with
	/// nothing selected.
	/// </summary>
	public class ToolEntity : Tool
	{
		public ToolEntity(ViewArea view) : base(view)
		{
			cursor = Settings.Cursors.CrossPointerEdit;
			SetCursor();
			
			view.CurrentDrawing.UnSelectAll();
			view.DoPainting();	
		}
		
		public override void OnMouseDown(MouseEventArgs e)
		{
		}
		
		public override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
		}
		
		public override void OnMouseUp(MouseEventArgs e)
		{
		}
		
		/// <summary>
		/// New entities always go to the drawing's active layer, after the selection is cleared.
		/// </summary>
		protected void AddNewEntity(Entity entity)
		{
			viewArea.CurrentDrawing.UnSelectAll();
			viewArea.CurrentDrawing.ActiveLayer.AddEntity(entity);
		}
		
		public override void Cancel()
		{
			// Listeners hear of the finish before the selection is cleared and the view repainted.
			DoToolFinishedEvent(false);
			base.Cancel();
		}
	}

	public class ToolTextRefCircleDiag : ToolEntity
	{
		/// <summary>
		/// circle, text, line and line2 stay null until the first click's dialog is confirmed; a
		/// non-null line tells OnMouseDown that the click should commit.
		/// </summary>
		private EntityCircle circle;
		private EntityText text;
		private EntityLine line;
		private EntityLine line2;
		private float circleRadius;
		private RectangleF textBounds;
		private EntityText legendText;
		
		/// <summary>
		/// Looked up by the localized names in Settings when the first click is confirmed;
		/// layerLegend is looked up only when a tag is used.
		/// </summary>
		Layer layerLabels;
		Layer layerLegend;
		
		public ToolTextRefCircleDiag(ViewArea view) : base(view)
		{
			line = null;
			line2 = null;
			text = null;
			circle = null;
			legendText = null;
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				PointF p;
				
				// A captured snap point takes precedence over the raw pointer position for both
				// clicks.
				if (snapPointCaptured)
					p = lastSnapPoint;					
				else
					p = viewArea.ViewToModel(new Point(e.X, e.Y));
				
				if (line != null)
				{
					PointF circleCenter, line1EndPoint, line2StartPoint;
					// Second click: the geometry is fixed at the final point, editing is ended on
					// each piece, and the pieces are added to the labels layer.
					calculatePoints(line.StartPoint, p, circleRadius, out circleCenter, out line1EndPoint, out line2StartPoint);
						
					line.MoveHandleTo(line1EndPoint, 3);
					line.EditingFinished();
					circle.MoveHandleTo(circleCenter, 1);
					circle.EditingFinished();
					text.MoveHandleTo(circleCenter, 2);
					text.EditingFinished();
					line2.MoveHandleTo(line2StartPoint, 1);
					line2.MoveEditedHandle(p);
					// Unlike the other pieces, line2 finishes through FinishEditing and is given
					// the snap state along with the last snap point.
					line2.FinishEditing(snapPointCaptured, lastSnapPoint);
					
					viewArea.CurrentDrawing.UnSelectAll();
					layerLabels.AddEntity(line);
					layerLabels.AddEntity(text);
					layerLabels.AddEntity(circle);
					layerLabels.AddEntity(line2);
					
					if (legendText != null)
					{
						legendText.EditingFinished();
						layerLegend.AddEntity(legendText);
						// The legend entry goes both into the legend layer and into the drawing's
						// Legend list.
						viewArea.CurrentDrawing.Legend.Add(legendText);
					}
					
					DoToolFinishedEvent(true);
				}
				else
				{
					// First click: the dialog is offered the entities under the point. Cancelling
					// leaves line null, so the next click opens the dialog again.
					Forms.FormTextRef formTextRef = new DXFEditor.Forms.FormTextRef(viewArea.CurrentDrawing.GetEntitiesContainingPoint(p));
					if (formTextRef.ShowDialog() == DialogResult.OK)
					{
						layerLabels = viewArea.CurrentDrawing.GetLayerByName(Settings.GetString("LayerLabels"));
						
						string value;
						// With a tag, the label shows the tag and the legend pairs the tag with
						// the text; otherwise the label shows the text and no legend entry is
						// made.
						if (formTextRef.UseTag)
							value = formTextRef.TagValue;
						else
							value = formTextRef.TextValue;
						
						float textHeight = formTextRef.TextHeight;
						
						text = new EntityText(new PointF(0, 0), 
						                      new PointF(p.X, p.Y), 
						                      value, 
						                      DXFspec.Justification.MiddleCenter, 
						                      textHeight, 
						                      0f);
						text.Color = viewArea.CurrentDrawing.CurrentColor;
						text.Layer = layerLabels;
						text.State = EntityState.InsertedPassive;
						text.UpdateEntityPath();
						textBounds = text.GetBoundingRectangle();
						// The radius is the half diagonal of the text bounds times
						// circleTextRadiusCoef; a 6 by 8 box gives sqrt(3² + 4²) = 5 before the
						// coefficient is applied.
						circleRadius =  (float)Math.Sqrt(Math.Pow(textBounds.Width / 2.0, 2) + Math.Pow(textBounds.Height / 2.0, 2)) * Settings.circleTextRadiusCoef;
						
						// Both leaders start as zero-length lines at the clicked point; line keeps
						// that start as the anchor that calculatePoints measures from.
						line = new EntityLine(p, p);
						line.Color = viewArea.CurrentDrawing.CurrentColor;
						line.LineType = viewArea.CurrentDrawing.CurrentLineType;
						line.Layer = layerLabels;
						line.State = EntityState.InsertedPassive;
						
						line2 = new EntityLine(p, p);
						line2.Color = viewArea.CurrentDrawing.CurrentColor;
						line2.LineType = viewArea.CurrentDrawing.CurrentLineType;
						line2.Layer = layerLabels;
						// Only line2 is Inserted, with handle 3 as its edited handle, so
						// MoveEditedHandle drags that handle to the pointer.
						line2.State = EntityState.Inserted;
						line2.EditedHandleNumber = 3;
						
						circle = new EntityCircle(p, circleRadius);
						circle.Color = viewArea.CurrentDrawing.CurrentColor;
						circle.LineType = viewArea.CurrentDrawing.CurrentLineType;
						circle.Layer = layerLabels;
						circle.State = EntityState.InsertedPassive;
						
						if (formTextRef.UseTag)
						{
							layerLegend = viewArea.CurrentDrawing.GetLayerByName(Settings.GetString("LayerLegend"));
							value = String.Format("{0} - {1}", formTextRef.TagValue, formTextRef.TextValue);
							
							// The legend line is placed at the drawing's legend position,
							// left-justified, at the fixed legend text height.
							legendText = new EntityText(viewArea.CurrentDrawing.GetLegendPosition(), 
						                      new PointF(0, 0), 
						                      value, 
						                      DXFspec.Justification.Left, 
						                      Settings.legendTextHeight, 
						                      0f);
							legendText.State = EntityState.Inserted;
							legendText.Layer = layerLegend;
						}
						
						// The back buffer is stored here so each Draw can restore it and redraw
						// the preview without leftovers from the previous position.
						viewArea.BackBuffer.StoreView(viewArea.BackColor);							
					}
					formTextRef.Dispose();
				}
			}
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			// Until the first click is confirmed, only the base snap handling runs.
			if (line != null && text != null && circle != null)
			{
				PointF p = viewArea.ViewToModel(new Point(e.X, e.Y));
				
				PointF circleCenter, line1EndPoint, line2StartPoint;
				calculatePoints(line.StartPoint, p, circleRadius, out circleCenter, out line1EndPoint, out line2StartPoint);

				line.MoveHandleTo(line1EndPoint, 3);
				
				circle.MoveHandleTo(circleCenter, 1);
				
				text.MoveHandleTo(circleCenter, 2);
				
				line2.MoveHandleTo(line2StartPoint, 1);
				line2.MoveEditedHandle(p);

				// The preview is drawn before base.OnMouseMove, so the snap marker and its saved
				// background lie on top of the updated preview.
				Draw();
				viewArea.PaintBackBuffer();
			}

			base.OnMouseMove(e);
		}
		
		public override void Draw()
		{
			// Restoring the stored view first erases the previous preview.
			viewArea.BackBuffer.RestoreView();
	
			foreach (ViewArea currentView in viewArea.CurrentDrawing.GetAllViews())
			{
				if (currentView.ShowInserting && currentView.ActiveTool != null)
				{
					if (line != null)
					{
						text.Draw(currentView);
						line.Draw(currentView);
						circle.Draw(currentView);
						line2.Draw(currentView);
						
						// Views other than the Main type are painted here; Main-type views are
						// left to the caller, which paints the tool's own view after Draw.
						if (currentView.Type != ViewAreaType.Main)
							currentView.PaintBackBuffer();
					}
				}
			}			
		}
		
		/// <summary>
		/// Puts the circle at the midpoint between start and end and cuts both leaders at the
		/// circle's edge along that direction. Start (0, 0), end (10, 0) and radius 2 give center
		/// (5, 0), direction (1, 0), line1 end (3, 0) and line2 start (7, 0).
		/// </summary>
		public static void calculatePoints(PointF startPoint, PointF endPoint, float circleRadius,
		                                   out PointF circleCenter, out PointF line1EndPoint, out PointF line2StartPoint)
		{
			SizeF s = new SizeF(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y);
			float length = (float)Math.Sqrt(Math.Pow(s.Width, 2) + Math.Pow(s.Height, 2));
			
			// Coincident points have no direction, so all three outputs become (0, 0) instead of
			// dividing by zero.
			if (length != 0)
			{
				circleCenter = new PointF(startPoint.X + s.Width / 2.0f, startPoint.Y + s.Height / 2.0f);
							
				// The offset becomes a unit vector, so multiplying it by circleRadius steps
				// exactly one radius from the center.
				s.Width = s.Width / length;
				s.Height = s.Height / length;
				
				line1EndPoint = new PointF(circleCenter.X - s.Width * circleRadius, circleCenter.Y - s.Height * circleRadius);
				line2StartPoint = new PointF(circleCenter.X + s.Width * circleRadius, circleCenter.Y + s.Height * circleRadius);							
			}
			else
			{
				circleCenter = new PointF(0, 0);
				line1EndPoint = new PointF(0, 0);
				line2StartPoint = new PointF(0, 0);
			}
		}
	}	
}
