/*
 * A details-mode ListView showing one row per layer, with owner-drawn columns for name,
 * visibility, frozen state, color, line type, entity count and comment. AddLayers wraps each Layer
 * in a ListViewItemLayer, and the draw handlers read those items to paint check images, a color
 * swatch and a line sample. Single clicks toggle values or edit them through dialogs and set
 * ForceRepaint, while double clicks edit the name or comment. LineTypes must be assigned before
 * the list paints any row, because DrawLineType indexes that list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DXFEditor.Forms;

namespace DXFEditor
{
	public class ListViewLayers : ListView
	{		
		private ColumnHeader columnHeaderName;
		private ColumnHeader columnHeaderVisible;
		private ColumnHeader columnHeaderFrozen;
		private ColumnHeader columnHeaderColor;
		private ColumnHeader columnHeaderLineType;
		private ColumnHeader columnHeaderEntityCount;
		private ColumnHeader columnHeaderComment;
		/// <summary>
		/// Both check images are loaded once from embedded resources found through this type and
		/// shared by every check cell; DrawCheckBox only reads them.
		/// </summary>
		private Bitmap checkedImage;
		private Bitmap uncheckedImage;
		/// <summary>
		/// Supplied through LineTypes; DrawLineType and the line type dialog both use a layer's
		/// line type number against this list.
		/// </summary>
		private LineTypeList lineTypeList;
		/// <summary>
		/// Set by any click that changes visibility, frozen state, color or line type, and exposed
		/// read-only through ForceRepaint; nothing in this class sets it back to false.
		/// </summary>
		bool forceRepaint = false;		
		
		public ListViewLayers()
		{
			DoubleBuffered = true;
			
			InitializeComponent();
			
			// Bitmap(Type, string) reads a manifest resource, so the images must be embedded under
			// this type's namespace.
			checkedImage = new Bitmap(this.GetType(), "Checked.bmp");
			uncheckedImage = new Bitmap(this.GetType(), "Unchecked.bmp");
		}
		
		public void AddLayers(LayerList layerList)
		{
			ListViewItemLayer listViewItemLayer;
			
			// Items are appended rather than replaced, so calling this twice lists each layer
			// twice.
			foreach (Layer layer in layerList)
			{
				listViewItemLayer = new ListViewItemLayer(layer);
				
				// add the items
            	Items.Add(listViewItemLayer);
            }	
		}
		
		/// <summary>
		/// The column order added here fixes the indices that the draw and click handlers switch
		/// on: 0 name, 1 visible, 2 frozen, 3 color, 4 line type, 5 entity count, 6 comment.
		/// OwnerDraw is on, so the draw handlers paint every header and cell.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListViewLayers));
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderVisible = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderFrozen = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderColor = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderEntityCount = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderComment = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderLineType = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// columnHeaderName
			// 
			resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
			// 
			// columnHeaderVisible
			// 
			resources.ApplyResources(this.columnHeaderVisible, "columnHeaderVisible");
			// 
			// columnHeaderFrozen
			// 
			resources.ApplyResources(this.columnHeaderFrozen, "columnHeaderFrozen");
			// 
			// columnHeaderColor
			// 
			resources.ApplyResources(this.columnHeaderColor, "columnHeaderColor");
			// 
			// columnHeaderEntityCount
			// 
			resources.ApplyResources(this.columnHeaderEntityCount, "columnHeaderEntityCount");
			// 
			// columnHeaderComment
			// 
			resources.ApplyResources(this.columnHeaderComment, "columnHeaderComment");
			// 
			// columnHeaderLineType
			// 
			resources.ApplyResources(this.columnHeaderLineType, "columnHeaderLineType");
			// 
			// ListViewLayers
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BackgroundImage = null;
			this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
						this.columnHeaderName,
						this.columnHeaderVisible,
						this.columnHeaderFrozen,
						this.columnHeaderColor,
						this.columnHeaderLineType,
						this.columnHeaderEntityCount,
						this.columnHeaderComment});
			this.Font = null;
			this.FullRowSelect = true;
			this.MultiSelect = false;
			this.OwnerDraw = true;
			this.View = System.Windows.Forms.View.Details;
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ListViewLayers_MouseDoubleClick);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ListViewLayers_MouseClick);
			this.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.ListViewLayers_DrawItem);
			this.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.ListViewLayers_DrawSubItem);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListViewLayers_MouseMove);
			this.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.ListViewLayers_DrawColumnHeader);
			this.ResumeLayout(false);               
		}

		/// <summary>
		/// Paints the row background and the name text, limited to column 0's width; the other
		/// cells are left to DrawSubItem. The active layer gets a caption-colored fill, which the
		/// selection highlight paints over, so a selected active row looks like any other selected
		/// row.
		/// </summary>
		private void ListViewLayers_DrawItem(object sender, System.Windows.Forms.DrawListViewItemEventArgs e)
		{				
			StringFormat alignLeft = new StringFormat();
			alignLeft.Alignment = StringAlignment.Near;
			// Overlong names are shortened with an ellipsis in the middle, which keeps the end of
			// the text visible.
			alignLeft.Trimming = StringTrimming.EllipsisPath;
			Rectangle nameColRect;
			
			nameColRect = new Rectangle(e.Bounds.Left, e.Bounds.Top, Columns[0].Width, e.Bounds.Height);
			
			if (((ListViewItemLayer)e.Item).Active)
			{
				e.Graphics.FillRectangle(SystemBrushes.GradientActiveCaption, e.Bounds);
			}
			
			if ((e.State & ListViewItemStates.Selected) != 0)
			{
				e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
				e.DrawFocusRectangle();

				e.Graphics.DrawString(e.Item.Text, Font, Brushes.White, nameColRect, alignLeft);
			}
			else
			{
				e.Graphics.DrawString(e.Item.Text, Font, Brushes.Black, nameColRect, alignLeft);
			}
		}
		
		private void ListViewLayers_DrawColumnHeader(object sender, System.Windows.Forms.DrawListViewColumnHeaderEventArgs e)
		{
            e.DrawBackground();
            
            // Only vertical centering is requested, so header text is left-aligned whatever the
            // column's own alignment is.
            TextFormatFlags flags = TextFormatFlags.VerticalCenter;
            e.DrawText(flags);
		}		

		/// <summary>
		/// Column 0 matches no case in the switch because DrawItem has already drawn the name.
		/// </summary>
		private void ListViewLayers_DrawSubItem(object sender, System.Windows.Forms.DrawListViewSubItemEventArgs e)
		{
			StringFormat alignLeft = new StringFormat();
			alignLeft.Alignment = StringAlignment.Near;
			alignLeft.Trimming = StringTrimming.EllipsisPath;
			
			ListViewItemLayer lviLayer = (ListViewItemLayer)e.Item;
			
			switch (e.ColumnIndex)
			{
				case 1: // Visible
					DrawCheckBox(e, lviLayer.Visible);
					break;
				case 2:	// Frozen
					DrawCheckBox(e, lviLayer.Frozen);
					break;
				case 3:
					DrawColorBox(e, lviLayer.Color);
					break;
				case 4:
					DrawLineType(e, lviLayer.LineType);
					break;
				case 5:
					// White text on the selection highlight and black otherwise, the same rule
					// DrawItem uses.
					if ((e.ItemState & ListViewItemStates.Selected) != 0)
					{
						e.Graphics.DrawString(lviLayer.EntityCount.ToString(), Font, Brushes.White, e.Bounds, alignLeft);
					}
					else
					{
						e.Graphics.DrawString(lviLayer.EntityCount.ToString(), Font, Brushes.Black, e.Bounds, alignLeft);
					}
					break;
				case 6:
					if ((e.ItemState & ListViewItemStates.Selected) != 0)
					{
						e.Graphics.DrawString(lviLayer.Comment.ToString(), Font, Brushes.White, e.Bounds, alignLeft);
					}
					else
					{
						e.Graphics.DrawString(lviLayer.Comment.ToString(), Font, Brushes.Black, e.Bounds, alignLeft);
					}
					break;
			}
		}
		
		private void DrawCheckBox(DrawListViewSubItemEventArgs e, bool isChecked)
		{
			Bitmap image;
			if (isChecked)
				image = checkedImage;
			else
				image = uncheckedImage;
			
			// Centers the image in the cell. With a 60 by 17 cell and a 13 by 13 image, the offset
			// is (60 - 13) / 2 = 23 across and (17 - 13) / 2 = 2 down, with integer division
			// dropping the halves.
			Point imagePoint = new Point(e.Bounds.X + (e.Bounds.Width - image.Width) / 2, 
			                         e.Bounds.Y + (e.Bounds.Height - image.Height) / 2);				
			e.Graphics.DrawImage(image, imagePoint.X, imagePoint.Y, image.Width, image.Height);
		}
		
		private void DrawColorBox(DrawListViewSubItemEventArgs e, int col)
		{
			// Indices outside 0 to 256 leave the cell empty rather than reading the color table.
			if (col >= 0 && col <= 256)
			{
				Color color = DXFspec.CADcolor[col];
				// A fixed 11-pixel swatch, centered in the cell, filled with the color and
				// outlined in black.
				Size s = new Size(11, 11);
				Rectangle r = new Rectangle(e.Bounds.X + (e.Bounds.Width - s.Width) / 2, 
			                         e.Bounds.Y + (e.Bounds.Height - s.Height) / 2, s.Width, s.Height);
			
				SolidBrush brush = new SolidBrush(color);
				e.Graphics.FillRectangle(brush, r);
				brush.Dispose();
				e.Graphics.DrawRectangle(Pens.Black, r);
			}
		}
		
		private void DrawLineType(DrawListViewSubItemEventArgs e, int lineType)
		{
			Pen p = lineTypeList[lineType].Pen;
			// The line sits at the truncated vertical middle, so a 17-pixel-high cell at top 40
			// gives y = 40 + 8 = 48; it is inset two pixels from each side of the cell.
			int y = e.Bounds.Top + (int)(e.Bounds.Height / 2.0f);
			e.Graphics.DrawLine(p, e.Bounds.Left + 2, y, e.Bounds.Right - 2, y);
		}
		
		private void ListViewLayers_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ListViewItem item = GetItemAt(e.X, e.Y);
			
			// Tag works as a once-per-item marker: the first time the pointer passes over a row,
			// the row is invalidated and tagged, and later moves over it do nothing.
			if (item != null && item.Tag == null)
			{
				Invalidate(item.Bounds);
				item.Tag = "tagged";
			}
		}
		
		private void ListViewLayers_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				ListViewHitTestInfo info = this.HitTest(e.Location);
				ListViewItemLayer lviLayer = (ListViewItemLayer)info.Item;
				int subItemIndex;
				// The position of the hit sub item gives the clicked column, using the same
				// indices as DrawSubItem.
				subItemIndex = lviLayer.SubItems.IndexOf(info.SubItem);
				
				switch (subItemIndex)
				{
					case 1:	// Visible
						// Visibility of the active layer cannot be toggled here; for any other
						// layer the toggle also raises LayerVisibilityChanged.
						if (lviLayer.Active == false)
						{
							lviLayer.Visible = !lviLayer.Visible;
							Invalidate(lviLayer.Bounds);
							forceRepaint = true;
							DoLayerVisibilityChanged();
						}
						break;
					case 2:	// Frozen
						// Frozen toggles for any layer, active or not, and raises no event.
						lviLayer.Frozen= !lviLayer.Frozen;
						Invalidate(lviLayer.Bounds);
						forceRepaint = true;
						break;					
					case 3:	// Color
						FormDialogColor formDialogColor = new FormDialogColor(lviLayer.Color);
						
						if (formDialogColor.ShowDialog() == DialogResult.OK)
						{
							// Only a different color index counts as a change, so confirming the
							// same color neither repaints nor sets ForceRepaint.
							if (lviLayer.Color != formDialogColor.ColorIndex)
							{
								lviLayer.Color = formDialogColor.ColorIndex;
								Invalidate(lviLayer.Bounds);
								forceRepaint = true;
							}
						}
						break;
					case 4:	// LineType
						// As with color, the dialog's result only counts when it picks a different
						// line type index.
						FormLineTypeDialog ftForm = new FormLineTypeDialog(lineTypeList, lviLayer.LineType, null);
						
						if (ftForm.ShowDialog() == DialogResult.OK)
						{
							if (lviLayer.LineType != ftForm.LineTypeIndex)
							{
								lviLayer.LineType = ftForm.LineTypeIndex;
								Invalidate(lviLayer.Bounds);
								forceRepaint = true;
							}
						}
						break;
				}
			}			
		}

		/// <summary>
		/// Edits here only update the item and repaint its row; unlike single clicks, they do not
		/// set ForceRepaint.
		/// </summary>
		private void ListViewLayers_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				ListViewHitTestInfo info = this.HitTest(e.Location);
				ListViewItemLayer lviLayer = (ListViewItemLayer)info.Item;
				
				// Get the column, you clicked in
				int subItemIndex = lviLayer.SubItems.IndexOf(info.SubItem);
				FormTextInputDialog formTIDialog;
				switch (subItemIndex)
				{
					// Double-click edits the name in column 0 and the comment in column 6.
					case 0:	
						// Name
						formTIDialog = new FormTextInputDialog(Settings.GetString("InputLayerName"), lviLayer.Name);
						if (formTIDialog.ShowDialog() == DialogResult.OK)
						{
							lviLayer.Name = formTIDialog.Value;
							Invalidate(lviLayer.Bounds);
						}
						break;
						
					case 6:	
						// Comment					
						formTIDialog = new FormTextInputDialog(Settings.GetString("InputLayerComment"), lviLayer.Comment);
						if (formTIDialog.ShowDialog() == DialogResult.OK)
						{
							lviLayer.Comment = formTIDialog.Value;
							Invalidate(lviLayer.Bounds);
						}
						break;
				}
			}			
		}
		
		protected void DoLayerVisibilityChanged()
		{
			// The event is raised with null EventArgs, so handlers must not rely on the argument.
			if (LayerVisibilityChanged != null)
			{
				LayerVisibilityChanged(this, null);
			}
		}		
		
		// Properties
		public bool ForceRepaint
		{
			get
			{
				return forceRepaint;
			}
		}			

		public event EventHandler LayerVisibilityChanged;
		
		public LineTypeList LineTypes
		{
			set
			{
				lineTypeList = value;
			}
		}
		
		/// <summary>
		/// A write-only switch for the protected DoubleBuffered property, which the constructor
		/// already turns on.
		/// </summary>
		public bool DoubleBuffer
		{
			set
			{
				DoubleBuffered = value;
			}
		}
	}
}
