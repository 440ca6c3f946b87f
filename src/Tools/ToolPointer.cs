/*
 * Turns left-button mouse input into pointer modes. Pressing on an entity selects or deselects it,
 * or starts dragging the selection. Pressing on a grip handle starts editing that handle, and
 * pressing on empty space starts a rubber-band selection window. OnMouseDown picks the mode from
 * the drawing's hit test, OnMouseMove updates the views for that mode, and a release, a second
 * click or Cancel ends it. When a window or handle edit starts, the back buffer is stored, so each
 * move can restore that frame before drawing the rectangle or the edited entity.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using DXFEditor.Entities;
using System.Collections;


namespace DXFEditor.Tools
{
	/// <summary>
	/// Tool for selecting, moving and resizing entities with mouse.
	/// </summary>
	public class ToolPointer : Tool
	{
		/// <summary>
		/// Current mode of pointer editing.
		/// </summary>
		private enum PointerMode
		{
			None,
			SelectWindow,
			SelectPolyLine,
			SelectPolyLineCrossing,
			Move,
			Size
		};

		/// <summary>
		/// Possible modes of entity selection.
		/// </summary>
		public enum SelectionModeEnum
		{
			Window,
			PolyLine,
			PolyLineCrossing
		}

		#region members

		/// <summary>
		/// Drives every mouse handler; set in OnMouseDown and reset to None when the operation ends
		/// or Cancel runs.
		/// </summary>
		private PointerMode				pointerMode;
		private SelectionModeEnum		selectionMode;

		private Bitmap					selectWindowImage;
		/// <summary>
		/// Kept normalized to non-negative width and height, recomputed from selectWindowStart and
		/// the cursor on every move.
		/// </summary>
		private Rectangle				selectWindowRect;
		/// <summary>
		/// Anchor corner of the window drag; a cursor left of it gives the dashed rectangle and a
		/// true third argument to PerformSelection.
		/// </summary>
		private Point					selectWindowStart;
		/// <summary>
		/// Press position in view coordinates, used for the hit test and to skip handle updates
		/// until the cursor leaves it.
		/// </summary>
		private Point					startPoint;

		/// <summary>
		/// Shift state captured at press, so the window selection uses it regardless of the keys
		/// held at release.
		/// </summary>
		private bool					shiftPressedAtStart;

	
		/// <summary>
		/// Previous cursor position while dragging; each move applies only the delta since this
		/// point.
		/// </summary>
		private Point					lastPoint;

		/// <summary>
		/// Entity whose grip is painted highlighted; meaningful only while lastHighlightedIndex is
		/// above -1.
		/// </summary>
		private Entity					lastHighlightedEntity;
		private int						lastHighlightedIndex;

		private Entity					editedEntity;
		private int						editedEntityHandle;

		/// <summary>
		/// Holds the GetEntityData result for each selected entity, captured when a drag starts and
		/// handed to the EditAction when it ends.
		/// </summary>
		private ArrayList				movedEntitiesData;

		#endregion

		#region c-tor

		public ToolPointer(ViewArea view) : base(view)
		{
			cursor = Settings.Cursors.CrossPointer;
			SetCursor();

			// -1 marks that no grip is currently highlighted.
			lastHighlightedIndex = -1;
			pointerMode = PointerMode.None;
			selectionMode = SelectionModeEnum.Window;

			// Snapping is switched on only while a handle is being edited.
			snapActive = false;

			movedEntitiesData = new ArrayList();
		}

		#endregion

		#region Mouse events

		public override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (pointerMode == PointerMode.SelectWindow)
				{
					// In ClickAndDrag style the window is finished by this second click, not by
					// releasing the button.
					if (selectionMode == SelectionModeEnum.Window && Settings.selectWindowStyle == Settings.SelectWindowStyle.ClickAndDrag)
					{
						viewArea.PerformSelection(selectWindowRect, shiftPressedAtStart, e.X < selectWindowStart.X);
						viewArea.Cursor = Settings.Cursors.CrossPointer;
						pointerMode = PointerMode.None;
						snapActive = false;
					}
					else if (selectionMode == SelectionModeEnum.PolyLine)
					{
					}
				}
				else if (pointerMode == PointerMode.Size)
				{
					// A second click ends the handle edit; FinishEditing receives the last snap
					// point and whether one was captured.
					pointerMode = PointerMode.None;
					snapActive = false;
					viewArea.Cursor = Settings.Cursors.CrossPointer;
					editedEntity.FinishEditing(snapPointCaptured, lastSnapPoint);

					editedEntity = null;
					
					viewArea.CurrentDrawing.RepaintAttachedViews();
				}
				else if (pointerMode == PointerMode.None)
				{
					startPoint = new Point(e.X, e.Y);

					Entity entity;
					// Result 0 means an entity body was hit, a positive value is the handle number
					// that was hit, and -1 means nothing was hit; other values do nothing here.
					int hitResult = viewArea.CurrentDrawing.HitTest(startPoint, viewArea, out entity);

					if (hitResult == 0)
					{
						if (entity.Selected)
						{
							// Exact equality, so Shift combined with another modifier does not
							// count as Shift.
							if (Control.ModifierKeys == Keys.Shift)
							{
								entity.Selected = false;
								viewArea.DoPainting();
								viewArea.DoSelectionChangeEvent(null);
								return;
							}

							pointerMode = PointerMode.Move;
							viewArea.Cursor = System.Windows.Forms.Cursors.SizeAll;

							lastPoint = new Point(e.X, e.Y);

							// Snapshot taken before any movement so the recorded action holds the
							// pre-drag data.
							movedEntitiesData.Clear();
							foreach (Entity ent in viewArea.CurrentDrawing.GetSelectedList())
							{
								movedEntitiesData.Add(ent.GetEntityData());
							}
						}
						else
						{
							// In Remove usage a plain click adds the entity without clearing
							// others, and a Shift click on an unselected entity does nothing;
							// otherwise a plain click replaces the selection and Shift adds to it.
							if (Settings.selectShiftUsage == Settings.SelectShiftUsage.Remove)
							{
								if (Control.ModifierKeys != Keys.Shift)
								{
									entity.Selected = true;
									viewArea.DoPainting();
									viewArea.DoSelectionChangeEvent(null);
									return;
								}
							}
							else
							{
								if (Control.ModifierKeys != Keys.Shift)
									viewArea.CurrentDrawing.UnSelectAll();

								entity.Selected = true;
								viewArea.DoPainting();
								viewArea.DoSelectionChangeEvent(null);
								return;
							}
						}

					}
					else if (hitResult > 0)
					{
						pointerMode = PointerMode.Size;
						snapActive = true;
						viewArea.Cursor = Settings.Cursors.CrossPointerEdit;

						editedEntity = entity;
						editedEntityHandle = hitResult;
						entity.EditedHandleNumber = hitResult;
						entity.State = EntityState.Edited;
						
						// The handle is set to its current position to start the edit, and the
						// grip is drawn before the view is stored, so later restores include it.
						entity.MoveEditedHandle(viewArea.ViewToModel(entity.GetHandle(viewArea, hitResult)));
						editedEntity.DrawGrip(viewArea);
						viewArea.BackBuffer.StoreView(viewArea.BackColor);
					}
					else if (hitResult == -1)
					{
						pointerMode = PointerMode.SelectWindow;
						viewArea.BackBuffer.StoreView(viewArea.BackColor);
						
						// Zero-size window at the press point until the cursor moves.
						selectWindowRect =  new Rectangle(e.X, e.Y, 0, 0);
						selectWindowStart.X = e.X;
						selectWindowStart.Y = e.Y;
						selectWindowImage = null;

						shiftPressedAtStart = Control.ModifierKeys == Keys.Shift;

						viewArea.Cursor = Settings.Cursors.Empty;
					}
				}
			}
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			// Focus lets keyboard input reach this view during hover.
			viewArea.Focus();

			if (pointerMode == PointerMode.Move)
			{
				// E.g. from (100,50) to (104,47): difX is 4, difY is -3, and Y is negated, so the
				// model move is ViewToModel(4), ViewToModel(3).
				int difX = e.X - lastPoint.X;
				int difY = e.Y - lastPoint.Y;

				lastPoint.X = e.X;
				lastPoint.Y = e.Y;

				foreach (Layer layer in viewArea.CurrentDrawing.Layers)
				{
					foreach (Entity entity in layer.GetSelectedList())
					{
						entity.Move(viewArea.ViewToModel(difX), viewArea.ViewToModel(-difY));
						// Each moved entity is handed back to its layer after its position
						// changes.
						layer.Relocate(entity);
					}
				}

				viewArea.DoPainting();
			}
			else if (pointerMode == PointerMode.SelectWindow)
			{
				if (e.X != selectWindowStart.X || e.Y != selectWindowStart.Y)
				{
					// E.g. start (200,100) and cursor (150,140) give X 150, Y 100, width 50,
					// height 40.
					int minX = Math.Min(e.X, selectWindowStart.X);
					int minY = Math.Min(e.Y, selectWindowStart.Y);
					int maxX = Math.Max(e.X, selectWindowStart.X);
					int maxY = Math.Max(e.Y, selectWindowStart.Y);

					selectWindowRect.X = minX;
					selectWindowRect.Y = minY;
					selectWindowRect.Width = maxX - minX;
					selectWindowRect.Height = maxY - minY;

					if (selectWindowRect.Width > 0 && selectWindowRect.Height > 0 && viewArea.BackBuffer.StoredBitmap != null)
					{
						
						viewArea.BackBuffer.RestoreView();
						Pen pen = new Pen(Color.White,1);
						if (e.X < selectWindowStart.X)
						{
							pen.DashStyle = DashStyle.Dash;
						}
						// The rectangle is inset by one pixel on each side of the window.
						viewArea.BackBuffer.DrawRectangle(pen, new Rectangle(selectWindowRect.Left + 1, selectWindowRect.Top + 1, selectWindowRect.Width - 2, selectWindowRect.Height - 2));
						pen.Dispose();
						viewArea.PaintBackBuffer();
					}
				}
			}
			else if (pointerMode == PointerMode.Size)
			{
				// Restore the stored frame, move the handle to the cursor's model point and redraw
				// only the edited entity.
				if ((e.X != startPoint.X || e.Y != startPoint.Y) && editedEntity != null)
				{
					viewArea.BackBuffer.RestoreView();

					editedEntity.MoveEditedHandle(viewArea.ViewToModel(new Point(e.X, e.Y)));
					editedEntity.Draw(viewArea);
					viewArea.PaintBackBuffer();
				}

			}
			else if (pointerMode == PointerMode.None && viewArea.CurrentDrawing != null)
			{
				bool noHighlight = true;

				foreach (Layer layer in viewArea.CurrentDrawing.Layers)
				{
					int gripHit;
					Entity entity;
					// While the magnify window has an active tool, grips are tested at that
					// window's center instead of the cursor.
					ViewArea activeView = viewArea.CurrentDrawing.MagnifyWindow;
					if (activeView != null && activeView.ActiveTool != null)
					{
						gripHit = layer.GetHighlightedGrip(activeView.GetCenter(), activeView, out entity);
					}
					else
					{
						gripHit = layer.GetHighlightedGrip(new Point(e.X, e.Y), viewArea, out entity);
					}
					if (gripHit > -1)
					{
						if (lastHighlightedIndex > -1)
						{
							// Switching entity redraws both entities' grips into each grip-showing
							// view's back buffer; on the same entity only the previous grip is
							// repainted blue, without a flush.
							if (entity != lastHighlightedEntity)
							{
								foreach (ViewArea zw in viewArea.CurrentDrawing.GetAllViews())
								{
									if (zw.ShowGrip)
									{
										lastHighlightedEntity.DrawGrip(zw, zw.BackBuffer);
										entity.DrawGrip(zw, zw.BackBuffer);
									}
								}
							}
							else
							{
								if (gripHit != lastHighlightedIndex)
								{
									foreach (ViewArea zw in viewArea.CurrentDrawing.GetAllViews())
									{
										if (zw.ShowGrip)
										{
											PaintGrip(Color.Blue, entity.GetGripRectangle(zw, lastHighlightedIndex), zw, false);
										}
									}
								}
							}
						}

						lastHighlightedEntity = entity;
						lastHighlightedIndex = gripHit;

						noHighlight = false;


						// The new grip is painted lime and flushed, and the break keeps the first
						// layer with a hit.
						foreach (ViewArea zw in viewArea.CurrentDrawing.GetAllViews())
						{
							if (zw.ShowGrip)
							{
								PaintGrip(Color.Lime, entity.GetGripRectangle(zw, gripHit), zw, true);
							}
						}

						break;
					}
				}

				if (noHighlight)
				{
					// Cursor left every grip: repaint the last one blue and clear the index.
					if (lastHighlightedIndex > -1)
					{
						foreach (ViewArea zw in viewArea.CurrentDrawing.GetAllViews())
						{
							if (zw.ShowGrip)
							{
								PaintGrip(Color.Blue, lastHighlightedEntity.GetGripRectangle(zw, lastHighlightedIndex), zw, true);
							}
						}

						lastHighlightedIndex = -1;
					}
				}
			}

			base.OnMouseMove(e);
		}
	
		/// <summary>
		/// Draw grip of entity with specified properties on view.
		/// </summary>
		/// <param name="color">Color of grip.</param>
		/// <param name="rect">Rectangle specifiing grip location.</param>
		/// <param name="view">View to paint on.</param>
		/// <param name="onScreen">Indicator if should be painted on screen also (not only in BackBuffer).</param>
		private void PaintGrip(Color color, Rectangle rect, ViewArea view, bool onScreen)
		{
			// Only views with an active tool are painted: light blue fill, then a 2-pixel outline
			// in the given color.
			if (view.ActiveTool != null)
			{
				Pen pen = new Pen(color, 2);
				SolidBrush brush = new SolidBrush(Color.LightBlue);

				view.BackBuffer.FillRectangle(brush, rect);

				view.BackBuffer.DrawRectangle(pen, rect);

				// With onScreen false the grip stays in the back buffer until some later flush.
				if (onScreen)
				{
					view.BackBuffer.Flush();
					view.PaintBackBuffer();
				}
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (pointerMode == PointerMode.SelectWindow)
				{
					// In HoldAndDrag style the release finishes the window; in ClickAndDrag style
					// a release leaves the window open.
					if (selectionMode == SelectionModeEnum.Window && Settings.selectWindowStyle == Settings.SelectWindowStyle.HoldAndDrag)
					{
						// Size is empty only when width and height are both zero, so a drag along
						// one axis still performs a selection.
						if (!selectWindowRect.Size.IsEmpty)
						{
							viewArea.BackBuffer.RestoreView();
							viewArea.PerformSelection(selectWindowRect, shiftPressedAtStart, e.X < selectWindowStart.X);
						}
						else
						{
							// A click without dragging clears the selection only in Remove usage.
							if (Settings.selectShiftUsage == Settings.SelectShiftUsage.Remove)
							{
								viewArea.CurrentDrawing.UnSelectAll();
								viewArea.DoPainting();
								viewArea.DoSelectionChangeEvent(null);
							}
						}

						pointerMode = PointerMode.None;
						viewArea.Cursor = Settings.Cursors.CrossPointer;

						if (selectWindowImage != null)
							selectWindowImage.Dispose();
					}
				}
				else if (pointerMode == PointerMode.Move)
				{
					pointerMode = PointerMode.None;

					viewArea.Cursor = Settings.Cursors.CrossPointer;

					// After the drag, all attached views are repainted, and the selected entities
					// with their pre-drag data are added to the drawing as a user action.
					viewArea.CurrentDrawing.RepaintAttachedViews();

					ArrayList entities = new ArrayList(viewArea.CurrentDrawing.GetSelectedList());
					viewArea.CurrentDrawing.AddUserAction(new EditAction(entities, movedEntitiesData, string.Format(Settings.GetString("EntitiesMoved"), entities.Count)));
				}

			}
		}
		
		public override void OnMouseWheel(MouseEventArgs e)
		{
			// The wheel is ignored while a handle is being edited.
			if (IsEditMode)
				return;

			base.OnMouseWheel(e);
		}

		#endregion

		#region Keyboard events

		public override void OnKeyPress(int key)
		{
			switch (key)
			{
				case (int)Settings.ViGlobalKeys.Cancel:
					Cancel();
					break;
				case (int)Settings.ViGlobalKeys.PanLeft:
					// Arrow-style keys pan by a fixed step of 5 in the matching direction.
					viewArea.PanMove(new Size(-5, 0));
					break;
				case (int)Settings.ViGlobalKeys.PanRight:
					viewArea.PanMove(new Size(5,0));
					break;
				case (int)Settings.ViGlobalKeys.PanUp:
					viewArea.PanMove(new Size(0, -5));
					break;
				case (int)Settings.ViGlobalKeys.PanDown:
					viewArea.PanMove(new Size(0, 5));
					break;
				case (int)Settings.ViGlobalKeys.ZoomInAdd:
				case (int)Settings.ViGlobalKeys.ZoomInPlus:
					viewArea.ZoomIn();
					break;
				case (int)Settings.ViGlobalKeys.ZoomOutSubtract:
				case (int)Settings.ViGlobalKeys.ZoomOutMinus:
					viewArea.ZoomOut();
					break;
				default:
					break;
			}
		}

		#endregion

		#region Other methods

		/// <summary>
		/// Escape pressed or right mouse click. Tool should abort current operation and return to initial state.
		/// </summary>
		public override void Cancel()
		{
			// Idle delegates to the base class; a Move drag is not affected by Cancel.
			if (pointerMode == PointerMode.None)
			{
				base.Cancel();
			}
			else if (pointerMode == PointerMode.SelectWindow)
			{
				pointerMode = PointerMode.None;
				viewArea.Cursor = Settings.Cursors.CrossPointer;

				// Repainting erases the rectangle drawn over the back buffer.
				viewArea.DoPainting();
			}
			else if (pointerMode == PointerMode.Size)
			{
				// The edit is dropped without FinishEditing; the entity only returns to its normal
				// state.
				editedEntity.State = EntityState.Normal;
				editedEntity = null;
				pointerMode = PointerMode.None;
				snapActive = false;
				viewArea.Cursor = Settings.Cursors.CrossPointer;
				viewArea.DoPainting();
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Selection mode (window selection, polyline selection etc.)
		/// </summary>
		public SelectionModeEnum SelectionMode
		{
			get
			{
				return selectionMode;
			}
			set
			{
				selectionMode = value;
			}
		}

		public bool IsEditMode
		{
			get
			{
				// True only while a grip handle is being edited.
				return pointerMode == PointerMode.Size;
			}
		}

		#endregion
	}

}
