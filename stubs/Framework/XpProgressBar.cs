// Stand-in for Framework.Controls.XpProgressBar, an outside progress bar control that is not
// served by any package registry. It paints a bar from PositionMin to PositionMax filled up to
// Position, with its Text on top, and has only the members that the editor sets.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Framework.Controls
{
	/// <summary>
	/// Direction of the bar's colour gradient.
	/// </summary>
	public enum GradientMode
	{
		Horizontal
	}

	/// <summary>
	/// Progress bar that paints its fill and its text.
	/// </summary>
	public class XpProgressBar : Control
	{
		#region Variables
		private int position;
		private int positionMin;
		private int positionMax = 100;
		private byte steepWidth = 2;
		private byte steepDistance;
		private GradientMode gradientStyle = GradientMode.Horizontal;
		private Color colorText = Color.Black;
		private Color colorBarCenter = Color.Blue;
		private Color colorBarBorder = Color.Blue;
		private Color colorBackGround = Color.White;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a double-buffered progress bar.
		/// </summary>
		public XpProgressBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Current value, kept between PositionMin and PositionMax.
		/// </summary>
		public int Position
		{
			get { return position; }
			set { position = Math.Max(positionMin, Math.Min(positionMax, value)); Invalidate(); }
		}

		public int PositionMin
		{
			get { return positionMin; }
			set { positionMin = value; Invalidate(); }
		}

		public int PositionMax
		{
			get { return positionMax; }
			set { positionMax = value; Invalidate(); }
		}

		/// <summary>
		/// Width of one block of the bar; blocks are drawn only when SteepDistance is above zero.
		/// </summary>
		public byte SteepWidth
		{
			get { return steepWidth; }
			set { steepWidth = value; Invalidate(); }
		}

		/// <summary>
		/// Gap between the blocks of the bar; zero draws one solid bar.
		/// </summary>
		public byte SteepDistance
		{
			get { return steepDistance; }
			set { steepDistance = value; Invalidate(); }
		}

		public GradientMode GradientStyle
		{
			get { return gradientStyle; }
			set { gradientStyle = value; Invalidate(); }
		}

		public Color ColorText
		{
			get { return colorText; }
			set { colorText = value; Invalidate(); }
		}

		public Color ColorBarCenter
		{
			get { return colorBarCenter; }
			set { colorBarCenter = value; Invalidate(); }
		}

		public Color ColorBarBorder
		{
			get { return colorBarBorder; }
			set { colorBarBorder = value; Invalidate(); }
		}

		public Color ColorBackGround
		{
			get { return colorBackGround; }
			set { colorBackGround = value; Invalidate(); }
		}
		#endregion

		#region Painting
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		/// <summary>
		/// Paints the background, the filled part of the bar and the text.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle bounds = ClientRectangle;
			using (SolidBrush back = new SolidBrush(colorBackGround))
				e.Graphics.FillRectangle(back, bounds);
			int range = positionMax - positionMin;
			int fill = range > 0 ? (int)((long)(position - positionMin) * (bounds.Width - 2) / range) : 0;
			if (fill > 0 && bounds.Height > 2)
			{
				Rectangle bar = new Rectangle(1, 1, fill, bounds.Height - 2);
				using (LinearGradientBrush brush = new LinearGradientBrush(bounds, colorBarBorder, colorBarCenter, LinearGradientMode.Vertical))
				{
					if (steepDistance == 0)
						e.Graphics.FillRectangle(brush, bar);
					else
						for (int x = bar.Left; x < bar.Right; x += steepWidth + steepDistance)
							e.Graphics.FillRectangle(brush, x, bar.Top, Math.Min(steepWidth, bar.Right - x), bar.Height);
				}
			}
			TextRenderer.DrawText(e.Graphics, Text, Font, bounds, colorText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			using (Pen border = new Pen(colorBarBorder))
				e.Graphics.DrawRectangle(border, 0, 0, bounds.Width - 1, bounds.Height - 1);
		}
		#endregion
	}
}
