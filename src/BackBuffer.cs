/*
 * Provides an off-screen bitmap that the editor draws into, then copies to the screen. Every
 * drawing call shifts its coordinates by a shared offset, so callers always draw in view
 * coordinates. In the sector constructor the bitmap covers an area larger than the view, and the
 * offset moves the view window inside it. Paint copies a view-sized window, starting at the
 * offset, onto a window's device context. StoreView takes a snapshot of that window, and
 * RestoreView paints the snapshot back. This lets a rubber-band preview be drawn over an unchanged
 * background on each mouse move.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DXFEditor
{
	/// <summary>
	/// Summary description for BackBuffer.
	/// </summary>
	public class BackBuffer
	{
		/// <summary>
		/// Set only by the sector constructor.
		/// </summary>
		private bool extended;
		/// <summary>
		/// Added to every coordinate drawn, and used as the top-left corner of the view window
		/// inside the bitmap.
		/// </summary>
		private Size offset;

		private Size viewSize;
		/// <summary>
		/// The sector fields are only stored here and exposed to callers.
		/// </summary>
		private Point sectorStart;
		private Point sectorEnd;
		private RectangleF sectorRect;

		private Bitmap backBuffer;
		private Graphics graphics;
		/// <summary>
		/// The snapshot made by StoreView; it stays null until StoreView first runs.
		/// </summary>
		private Bitmap storedBitmap;

		/// <summary>
		/// The bitmap is exactly view-sized and the offset is zero, so view coordinates are bitmap
		/// pixels.
		/// </summary>
		public BackBuffer(Size vSize)
		{
			extended = false;
			sectorStart = new Point();
			sectorEnd = new Point();
			backBuffer = new Bitmap(vSize.Width, vSize.Height);
			graphics = Graphics.FromImage(backBuffer);
			offset = new Size(0, 0);
			viewSize = vSize;
		}

		public BackBuffer(Point sStart, Point sEnd, Rectangle sectorRectView, RectangleF sectorRectModel, Size vSize)
		{
			extended = true;
			sectorStart = sStart;
			sectorEnd = sEnd;
			sectorRect = sectorRectModel;
			backBuffer = new Bitmap(sectorRectView.Width, sectorRectView.Height);
			// The offset is the negated view-space origin of the sector. For example, a sector
			// rectangle at X=-200, Y=-100 gives an offset of (200,100), so view point (0,0) lands
			// on bitmap pixel (200,100).
			offset = new Size(-1 * sectorRectView.X, -1 * sectorRectView.Y);
			graphics = Graphics.FromImage(backBuffer);
			viewSize = vSize;
		}

		/// <summary>
		/// Releases the graphics object before the bitmap it draws on. The stored snapshot is not
		/// released here.
		/// </summary>
		public void Dispose()
		{
			graphics.Dispose();
			backBuffer.Dispose();
		}

		public void Clear(Color color)
		{
			graphics.Clear(color);
		}

		public void Flush()
		{
			graphics.Flush();
		}

		public void DrawLine(Pen pen, Point p1, Point p2)
		{
			graphics.DrawLine(pen, p1 + offset, p2 + offset);
		}

		public void DrawLine(Pen pen, int x1, int y1, int x2, int y2)
		{
			graphics.DrawLine(pen, x1 + offset.Width, y1 + offset.Height, x2 + offset.Width, y2 + offset.Height);
		}

		public void DrawEllipse(Pen pen, Rectangle rect)
		{
			// Rectangle is a struct, so Offset changes only this local copy and the caller's
			// rectangle is untouched.
			rect.Offset(offset.Width, offset.Height);
			graphics.DrawEllipse(pen, rect);
		}

		public void DrawArc(Pen pen, Rectangle rect, float startAngle, float sweepAngle)
		{
			rect.Offset(offset.Width, offset.Height);
			// linearouss ellipses
			if (rect.Width > 0 && rect.Height > 0 && sweepAngle > .1)
			{
				// Reached only when both sides of the offset rectangle are positive and the sweep
				// exceeds 0.1 degree; otherwise nothing is drawn.
				graphics.DrawArc(pen, rect, startAngle, sweepAngle);
			}
		}

		public void DrawPath(Pen pen, GraphicsPath path)
		{
			// GraphicsPath.Transform changes a path in place, so a clone is moved to keep the
			// caller's path in its own coordinates.
			GraphicsPath translated = (GraphicsPath)path.Clone();
			Matrix matrix = new Matrix();
			matrix.Translate(offset.Width, offset.Height);
			translated.Transform(matrix);
			graphics.DrawPath(pen, translated);
		}

		public void FillPath(Brush brush, GraphicsPath path)
		{
			// Cloned for the same reason as in DrawPath.
			GraphicsPath translated = (GraphicsPath)path.Clone();
			Matrix matrix = new Matrix();
			matrix.Translate(offset.Width, offset.Height);
			translated.Transform(matrix);
			graphics.FillPath(brush, translated);
		}

		public void DrawRectangle(Pen pen, Rectangle rect)
		{
			rect.Offset(offset.Width, offset.Height);
			graphics.DrawRectangle(pen, rect);
		}

		public void FillRectangle(Brush brush, Rectangle rect)
		{
			rect.Offset(offset.Width, offset.Height);
			graphics.FillRectangle(brush, rect);
		}

		public void DrawImage(Bitmap image, Rectangle destRect, Rectangle srcRect)
		{
			DrawImage(image, destRect, srcRect, true);
		}

		/// <summary>
		/// Passing false for useOffset draws at raw bitmap pixels, bypassing the view-to-bitmap
		/// shift.
		/// </summary>
		public void DrawImage(Bitmap image, Rectangle destRect, Rectangle srcRect, bool useOffset)
		{
			if (useOffset)
			{
				destRect.Offset(offset.Width, offset.Height);
			}
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
		}

		public void DrawImage(Bitmap image, int x, int y, bool useOffset)
		{
			// A null image is skipped, which also makes RestoreView a no-op before any snapshot
			// exists.
			if (image == null)
			{
				return;
			}
			if (useOffset)
			{
				graphics.DrawImage(image, x + offset.Width, y + offset.Height);
			}
			else
			{
				graphics.DrawImage(image, x, y);
			}
		}

		public void DrawString(String s, Font font, Brush brush, PointF point, StringFormat format, float angle)
		{
			point = new PointF(point.X + offset.Width, point.Y + offset.Height);
			// An angle of 0 or 360 means unrotated. Any other angle rotates the whole Graphics
			// about the offset-adjusted anchor, so the text turns around its own anchor.
			if (angle != 0 && angle != 360)
			{
				Matrix matrix = new Matrix();
				matrix.RotateAt(angle, point);
				graphics.Transform = matrix;
			}
			graphics.DrawString(s, font, brush, point, format);
			// Clears the rotation so later drawing calls are not rotated; this also clears any
			// transform set before this call.
			graphics.ResetTransform();
		}

		public SizeF MeasureString(string text, Font font)
		{
			return graphics.MeasureString(text, font);
		}

		public Bitmap GetViewBitmap()
		{
			// The rectangle is given in view coordinates; GetClipBitmap adds the offset.
			return GetClipBitmap(new Rectangle(0, 0, viewSize.Width, viewSize.Height));
		}

		/// <summary>
		/// Returns a new bitmap that the caller must dispose. Its pixels are the back buffer region
		/// at rect shifted by the offset.
		/// </summary>
		public Bitmap GetClipBitmap(Rectangle rect)
		{
			Bitmap clipBitmap = new Bitmap(rect.Width, rect.Height);
			Graphics g = Graphics.FromImage(clipBitmap);
			rect.Offset(offset.Width, offset.Height);
			g.DrawImage(backBuffer, 0, 0, rect, GraphicsUnit.Pixel);
			g.Dispose();
			return clipBitmap;
		}

		public void Paint(Graphics paintDC, Color backColor)
		{
			// When the back buffer is narrower or shorter than the view, the copy is first made
			// onto a view-sized bitmap cleared to backColor. That way, the part the buffer does
			// not cover shows the background.
			if (backBuffer.Width < viewSize.Width || backBuffer.Height < viewSize.Height)
			{
				Bitmap newBitmap = new Bitmap(viewSize.Width, viewSize.Height);
				Graphics g = Graphics.FromImage(newBitmap);
				g.Clear(backColor);
				g.DrawImage(backBuffer, 0, 0, new Rectangle(offset.Width, offset.Height, viewSize.Width, viewSize.Height), GraphicsUnit.Pixel);
				paintDC.DrawImage(newBitmap, 0, 0);
				g.Dispose();
				newBitmap.Dispose();
			}
			else
			{
				// Copies only the view-sized window that starts at the offset.
				paintDC.DrawImage(backBuffer, 0, 0, new Rectangle(offset.Width, offset.Height, viewSize.Width, viewSize.Height), GraphicsUnit.Pixel);
			}
		}

		public void StoreView(Color backColor)
		{
			// A negative offset puts part of the window outside the bitmap. The snapshot is
			// therefore cleared to backColor before copying, so that area holds the background.
			if (offset.Width < 0 || offset.Height < 0)
			{
				if (storedBitmap != null)
				{
					storedBitmap.Dispose();
				}
				storedBitmap = new Bitmap(viewSize.Width, viewSize.Height);
				Graphics g = Graphics.FromImage(storedBitmap);
				g.Clear(backColor);
				g.DrawImage(backBuffer, 0, 0, new Rectangle(offset.Width, offset.Height, viewSize.Width, viewSize.Height), GraphicsUnit.Pixel);
				g.Dispose();
			}
			else
			{
				if (storedBitmap != null)
				{
					storedBitmap.Dispose();
				}
				// With a non-negative offset the same window is copied through GetViewBitmap,
				// which applies the offset itself.
				storedBitmap = GetViewBitmap();
			}
		}

		public void RestoreView()
		{
			// Paints the snapshot back through the offset, so it covers exactly the window it was
			// taken from.
			DrawImage(storedBitmap, 0, 0, true);
		}

		/// <summary>
		/// Copies the same rect from the snapshot straight to the device context, without the
		/// offset, to repaint only a damaged area.
		/// </summary>
		public void RestoreView(Graphics paintDC, Rectangle rect)
		{
			if (storedBitmap != null)
			{
				paintDC.DrawImage(storedBitmap, rect, rect, GraphicsUnit.Pixel);
			}
		}

		public Size Offset
		{
			set
			{
				offset = value;
			}
			get
			{
				return offset;
			}
		}

		public bool Extended
		{
			get
			{
				return extended;
			}
		}

		public Bitmap StoredBitmap
		{
			get
			{
				return storedBitmap;
			}
		}

		public Point SectorStart
		{
			get
			{
				return sectorStart;
			}
		}

		public RectangleF SectorRect
		{
			get
			{
				return sectorRect;
			}
		}

		public Point SectorEnd
		{
			get
			{
				return sectorEnd;
			}
		}

		public Bitmap BackBufferBitmap
		{
			get
			{
				return backBuffer;
			}
		}

		public Size ViewSize
		{
			get
			{
				return viewSize;
			}
		}
	}
}
