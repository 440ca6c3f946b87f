/*
 * Draws a grid of color boxes, each tied to a color index, and reports through two events which
 * index is under the mouse and which one was clicked. InitializeControl picks the grid and box
 * size from TableType. CreateColorTable then fills indexArray and renders every box once into a
 * cached bitmap. Paint only copies that bitmap and draws the selection and focus frames over it.
 * The mouse handlers turn pixel positions into cells with GetTableIndexes and update the focused
 * and selected cell fields that Paint reads.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DXFEditor.Entities;

namespace DXFEditor.Controls
{
	// color index change event handlers
	public delegate void ColorIndexChangeEventHandler(object sender, ColorIndexChangeEventArgs e);
	
	// event args class
	public class ColorIndexChangeEventArgs : EventArgs
	{
		/// <summary>
		/// Color index carried by the event; ClearFocus sends -1 to mean no cell.
		/// </summary>
		public int ColorIndex;

		public ColorIndexChangeEventArgs(int index)
		{
			ColorIndex = index;
		}
	}

	public class ColorTableControl : UserControl
	{
		private ColorTableType tableType;
		private Bitmap tableBitmap;
		
		private Size tableSize;
		private Size boxSize;
		private Point tableOrigin;
		/// <summary>
		/// Color index of each cell, addressed as [column, row]; CreateColorTable fills it, and
		/// painting, hit testing and SelectedIndex read it.
		/// </summary>
		private int[,] indexArray;

		/// <summary>
		/// Hovered cell and its index; all three are -1 while the mouse is not over the table.
		/// </summary>
		private int focusedIndex;
		private int focusedX;
		private int focusedY;

		/// <summary>
		/// Selected cell as column and row; both are -1 when nothing is selected, which
		/// SelectedIndex tests.
		/// </summary>
		private int selectedX;
		private int selectedY;
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		// event handlers
		public event ColorIndexChangeEventHandler FocusedColorChangeEvent;
		public event ColorIndexChangeEventHandler SelectedColorChangeEvent;

		public ColorTableControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
				
			InitializeControl();
		}

		private void InitializeControl()
		{
			// Margin in pixels between the control edge and the bitmap; mouse positions and paint
			// rectangles are offset by it.
			tableOrigin = new Point(5, 5);

			focusedIndex = -1;
			focusedX = -1;
			focusedY = -1;
			selectedX = -1;
			selectedY = -1;

			// Setting TableType runs this again, which rebuilds the bitmap and clears the focus
			// and the selection.
			switch(tableType)
			{
				case ColorTableType.Main:
					// Main layout: 24 columns by 10 rows of 12x11 pixel boxes.
					tableSize = new Size(24, 10);
					indexArray = new int[tableSize.Width, tableSize.Height];
					boxSize = new Size(12, 11);
					break;
				case ColorTableType.Basic:
					// Basic layout: 7 columns by 2 rows of 16x16 pixel boxes.
					tableSize = new Size(7, 2);
					indexArray = new int[tableSize.Width, tableSize.Height];
					boxSize = new Size(16, 16);
					break;
			}

			CreateColorTable();

			// Sizes the control to the bitmap plus the margin on both sides; for Main this gives
			// 5*2 + 24*13 = 322 by 5*2 + 10*12 = 130 pixels.
			this.Width = tableOrigin.X * 2 + tableBitmap.Width;
			this.Height = tableOrigin.Y * 2 + tableBitmap.Height;
		}

		/// <summary>
		/// Create a bitmap adn create a list of indexes
		/// </summary>
		private void CreateColorTable()
		{
			int index = 0;
			
			// Each cell takes its box size plus one pixel, which leaves a one pixel gap in the
			// background color to the right of and below each box.
			tableBitmap = new Bitmap(tableSize.Width * (boxSize.Width + 1), tableSize.Height * (boxSize.Height + 1));
			// create graphics context
			Graphics graphics = Graphics.FromImage(tableBitmap);

			// fill the background
			graphics.FillRectangle(SystemBrushes.Control, graphics.ClipBounds);

			// fill array of indexes
			for(int x = 0; x < tableSize.Width; x++)
				for(int y = 0; y < tableSize.Height; y++)
				{
					if(tableType == ColorTableType.Main)
					{
						// Main layout: each column covers ten consecutive indexes, with the top
						// five rows counting down by two and the bottom five counting up by two.
						// Column 0 gives 18, 16, 14, 12, 10 for rows 0..4 and 11, 13, 15, 17, 19
						// for rows 5..9; each later column adds 10.
						if(y < 5)
							index = 18 - y * 2 + x * 10;
						else if(y >= 5)
							index = y * 2 + 1 + x * 10;
					}
					if(tableType == ColorTableType.Basic)
					{
						// Basic layout: the top row holds indexes 1..7, and the bottom row holds
						// 8, 9 and then 256 - x, which is 254 down to 250 for columns 2..6.
						if(y == 0)
							index = x + 1;
						else if(y == 1)
						{
							if(x == 0)
								index = 8;
							else if(x == 1)
								index = 9;
							else if(x > 1)
								index = 256 - x;

						}
					}

					indexArray[x, y] = index;
				}

			// draw the boxes
			for(int x = 0; x < tableSize.Width; x++)
				for(int y = 0; y < tableSize.Height; y++)
				{
					index = indexArray[x, y];

					// Only indexes below 256 get a box, and the index is used directly as the
					// position in DXFspec.CADcolor.
					if(index < 256)
					{
						Color color = DXFspec.CADcolor[index];
					
						Rectangle rect = new Rectangle(x * (boxSize.Width + 1), y * (boxSize.Height + 1), boxSize.Width, boxSize.Height);

						graphics.FillRectangle(new SolidBrush(color), rect);
					}
				}

			graphics.Flush();
		}

		private void ColorTableControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// clear the background
			e.Graphics.FillRectangle(SystemBrushes.Control, e.Graphics.ClipBounds);

			// draw the bitmap
			e.Graphics.DrawImage(tableBitmap, tableOrigin);

			// draw the selection box
			if(selectedX >= 0 && selectedY >= 0)
			{
				// The selected box is drawn enlarged: a white frame 4 pixels wider on each side, a
				// black outline around the box, another around the white frame, and then the box
				// color painted again on top.
				Color color = DXFspec.CADcolor[indexArray[selectedX, selectedY]];
				Rectangle rect = new Rectangle(selectedX * (boxSize.Width + 1), selectedY * (boxSize.Height + 1), boxSize.Width, boxSize.Height);
				rect.Offset(tableOrigin);

				e.Graphics.FillRectangle(Brushes.White, Rectangle.Inflate(rect, 4, 4));

				e.Graphics.DrawRectangle(new Pen(Color.Black), new Rectangle(rect.Left - 1, rect.Top - 1, rect.Width + 1, rect.Height + 1));
				e.Graphics.DrawRectangle(new Pen(Color.Black), new Rectangle(rect.Left - 5, rect.Top - 5, rect.Width + 9, rect.Height + 9));

				e.Graphics.FillRectangle(new SolidBrush(color), rect);
			}

			// draw the focus frame
			if(focusedX >= 0 && focusedX < tableSize.Width &&
				focusedY >= 0 && focusedY < tableSize.Height)
			{
				// The focus frame is a 2 pixel black outline 2 pixels outside the hovered box,
				// drawn after the selection so it stays visible on a selected cell.
				Rectangle rect = new Rectangle(focusedX * (boxSize.Width + 1), focusedY * (boxSize.Height + 1), boxSize.Width, boxSize.Height);
				rect.Offset(tableOrigin);
				rect.Inflate(2, 2);

				Pen pen = new Pen(Color.Black, 2);
				e.Graphics.DrawRectangle(pen, rect);
			}
		}

		private void ColorTableControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Mouse position relative to the bitmap; GetTableIndexes clamps it to a valid cell.
			Point cellIndexes = GetTableIndexes(e.X - tableOrigin.X, e.Y - tableOrigin.Y);
		
			if(cellIndexes.X >= 0 && cellIndexes.X < tableSize.Width &&
				cellIndexes.Y >= 0 && cellIndexes.Y < tableSize.Height)
			{
				int index = indexArray[cellIndexes.X, cellIndexes.Y];

				// The event and the repaint happen only when the hovered index changes, so moving
				// inside one box causes no repaint.
				if(index != focusedIndex)
				{
					this.DoFocusedColorChange(index);
										
					focusedX = cellIndexes.X;
					focusedY = cellIndexes.Y;

					this.Refresh();
				}

				focusedIndex = index;
			}
			else 
				ClearFocus();
		}

		private void ColorTableControl_MouseLeave(object sender, System.EventArgs e)
		{
			ClearFocus();
		}

		private void ClearFocus()
		{
			DoFocusedColorChange(-1);

			// clear last focused cell
			focusedX = -1;
			focusedY = -1;
			focusedIndex = -1;
			this.Refresh();
		}

		private void ColorTableControl_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A click anywhere, the margin included, selects the nearest cell because the indexes
			// are clamped; the event is raised after the repaint that shows the new selection.
			Point cellIndexes = GetTableIndexes(e.X - tableOrigin.X, e.Y - tableOrigin.Y);
			selectedX = cellIndexes.X;
			selectedY = cellIndexes.Y;

			this.Refresh();
			
			this.DoSelectedColorChange(SelectedIndex);
		}

		// helper functions
		private Point GetTableIndexes(int x, int y)
		{
			// Divides by the cell pitch (box plus the one pixel gap) and floors, so a negative
			// offset becomes -1 before clamping. For Main, x = 30 gives 30 / 13 = 2.3, which is
			// column 2; x = -3 gives -1, which is clamped to column 0.
			Point indexes = new Point((int)Math.Floor((float)x / (boxSize.Width + 1)), (int)Math.Floor((float)y / (boxSize.Height + 1)));

			indexes.X = Math.Min(tableSize.Width - 1, indexes.X);
			indexes.Y = Math.Min(tableSize.Height - 1, indexes.Y);
			indexes.X = Math.Max(0, indexes.X);
			indexes.Y = Math.Max(0, indexes.Y);

			return indexes;
		}

		public ColorTableType TableType
		{
			get{		
				   return tableType;
			}
			set{
				   tableType = value;
				   InitializeControl();
			}
		}

		public int SelectedIndex
		{
			// Returns -1 when nothing is selected, otherwise the index stored in the selected
			// cell.
			get {
				if(selectedX == -1)
					return -1;
				else
					return indexArray[selectedX, selectedY];
			}
			// Clears the selection, then selects the first cell that holds the value; an index
			// that is not in the table leaves nothing selected. Neither case raises
			// SelectedColorChangeEvent.
			set{
				selectedX = -1;
				selectedY = -1;

				// find position of index
				for(int x = 0; x < this.tableSize.Width; x++)
					for(int y = 0; y < this.tableSize.Height; y++)
						if(indexArray[x, y] == value)
						{
							selectedX = x;
							selectedY = y;
							this.Refresh();
							return ;
						}

				this.Refresh();
			}
		}	

		#region "Event handling"
		
		protected void DoFocusedColorChange(int index)
		{
			// Nothing is raised when no handler is attached.
			if(FocusedColorChangeEvent != null)
				FocusedColorChangeEvent(this, new ColorIndexChangeEventArgs(index));
		}

		protected void DoSelectedColorChange(int index)
		{
			if(SelectedColorChangeEvent != null)
				SelectedColorChangeEvent(this, new ColorIndexChangeEventArgs(index));
		}



		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorTableControl));
			this.SuspendLayout();
			// 
			// ColorTableControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DoubleBuffered = true;
			this.Name = "ColorTableControl";
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorTableControl_MouseMove);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ColorTableControl_MouseClick);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorTableControl_Paint);
			this.MouseLeave += new System.EventHandler(this.ColorTableControl_MouseLeave);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
