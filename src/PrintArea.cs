using System.Windows.Forms;

namespace DXFEditor
{
	/// <summary>
 	/// Main class used when printing.
 	/// </summary>
	public class PrintArea
	{
		#region Variables
		/// <summary>
		/// Saves the reference to the drawing currently being printed.
		/// </summary>
		private Drawing drawing;
		/// <summary>
		/// Saves a reference to the graphics the drawing will be printed on.
		/// </summary>
		private System.Drawing.Graphics graphics;
		/// <summary>
		/// Saves the X component of the drawing origin.
		/// </summary>
		private float originX;
		/// <summary>
		/// Saves the Y component of the drawing origin.
		/// </summary>
		private float originY;
		/// <summary>
		/// Saves the X margin of the drawing.
		/// </summary>
		private float marginX;
		/// <summary>
		/// Saves the Y margin of the drawing.
		/// </summary>
		private float marginY;
		/// <summary>
		/// Saves the height of the header.
		/// </summary>
		private float headerHeight;
		/// <summary>
		/// Saves the margin of the header in X.
		/// </summary>
		private float headerMarginX;
		/// <summary>
		/// Saves the margin of the header in Y.
		/// </summary>
		private float headerMarginY;
		/// <summary>
		/// Saves the zoom factor of the draing.
		/// </summary>
		private float zoom;
		/// <summary>
		/// Saves the header text.
		/// </summary>
		private string headerText;
		/// <summary>
		/// Saves the rectangle remaining from the printing process.
		/// </summary>
		private System.Drawing.RectangleF viewRectangle;
		/// <summary>
		/// Saves the printable screen between margins.
		/// </summary>
		private System.Drawing.RectangleF printBounds;
		/// <summary>
		/// Saves the printable area of the screen
		/// </summary>
		private System.Drawing.RectangleF printableArea;
		#endregion
		#region Constructor
		/// <summary>
		/// Initializes an instance of the PrintArea class.
		/// </summary>
		public PrintArea()
		{
			originX = 0.0f;
			originY = 0.0f;
			marginX = 0.0f;
			marginY = 0.0f;
			headerHeight = 0.0f;
			headerMarginX = 0.0f;
			headerMarginY = 0.0f;
			// The zoom starts at 100, which the transforms treat as a factor of 100, not as 100
			// percent.
			zoom = 100.0f;
			headerText = "";
		}
		#endregion
		#region Functions
		/// <summary>
		/// Transforms a size from world to view, equivalent to multiplying it by the zoom.
		/// </summary>
		/// <param name="val">Measurement in world coordinates</param>
		/// <returns></returns>
		public float ModelToView(float val)
		{
			return val * zoom;
		}
		/// <summary>
		/// Transforms a point from world to view coordinates.
		/// </summary>
		/// <param name="point">Point in world coordinates</param>
		/// <returns></returns>
		public System.Drawing.PointF ModelToView(System.Drawing.PointF point)
		{
			// World Y grows upward while device Y grows downward, so Y is measured up from the
			// bottom of the printable area. Example: zoom 2, marginY 10, Bottom 500, originY 0,
			// world Y 30 gives view Y 500 - 10 - 60 = 430.
			return new System.Drawing.PointF((point.X - originX) * zoom + marginX + printableArea.Left,
				printableArea.Bottom - marginY - (point.Y - originY) * zoom);
		}
		/// <summary>
		/// Transforms a rectangle from world to view coordinates.
		/// </summary>
		/// <param name="rectangle">Rectangle in world coordinates</param>
		/// <returns></returns>
		public System.Drawing.RectangleF ModelToView(System.Drawing.RectangleF rectangle)
		{
			// The world rectangle's top edge (Y + Height) becomes the view rectangle's top-left
			// corner because the Y axis flips. The width and height are only scaled, never
			// shifted.
			return new System.Drawing.RectangleF(ModelToView(new System.Drawing.PointF(rectangle.X, rectangle.Y + rectangle.Height)),
				new System.Drawing.SizeF(ModelToView(rectangle.Width), ModelToView(rectangle.Height)));
		}
		/// <summary>
		/// Transforms a size from view to world, equivalent to dividing it by the zoom.
		/// </summary>
		/// <param name="val">Measurement in view coordinates</param>
		/// <returns></returns>
		public float ViewToModel(float val)
		{
			// Zoom is a plain multiplier: the constructor's value of 100 maps 1 world unit to 100
			// view units, not to 1. With a zoom of zero this returns infinity or NaN.
			return val / zoom;
		}
		/// <summary>
		/// Transforms a point from view to world coordinates.
		/// </summary>
		/// <param name="point">Point in view coordinates</param>
		/// <returns></returns>
		public System.Drawing.PointF ViewToModel(System.Drawing.PointF point)
		{
			// This inverts the point mapping term by term. A zoom of zero gives infinities here.
			return new System.Drawing.PointF(originX + (point.X - marginX - printableArea.Left) / zoom,
				originY + (printableArea.Bottom - point.Y - marginY) / zoom);
		}
		/// <summary>
		/// 	Transforms a rectangle from view to world coordinates.
		/// </summary>
		/// <param name="rectangle">Rectangle in view coordinates</param>
		/// <returns></returns>
		public System.Drawing.RectangleF ViewToModel(System.Drawing.RectangleF rectangle)
		{
			// This uses Y + Height in view space as well, although there that value is the bottom
			// edge, so it is not the exact inverse of the world-to-view mapping for rectangles.
			return new System.Drawing.RectangleF(ViewToModel(new System.Drawing.PointF(rectangle.X, rectangle.Y + rectangle.Height)),
				new System.Drawing.SizeF(ViewToModel(rectangle.Width), ViewToModel(rectangle.Height)));
		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets the printable area of the screen in world coordinates.
		/// </summary>
		public System.Drawing.RectangleF ModelRectangle
		{
			get
			{
				// This is derived from printableArea and the current origin, zoom and margins, so
				// it must be read after they are all set.
				return ViewToModel(printableArea);
			}
		}
		/// <summary>
		/// Gets or sets a rectangle specifying the bounds of the view.
		/// </summary>
		public System.Drawing.RectangleF PrintBounds
		{
			get
			{
				return printBounds;
			}
			set
			{
				printBounds = value;
			}
		}
		/// <summary>
		/// Gets or sets the graphics to print the drawing on.
		/// </summary>
		public System.Drawing.Graphics PrintDC
		{
			get
			{
				return graphics;
			}
			set
			{
				graphics = value;
				// The visible clip bounds are captured once, at the time of assignment. Later clip
				// changes on the same graphics are not reflected.
				viewRectangle = graphics.VisibleClipBounds;
			}
		}
		/// <summary>
		/// Gets or sets the drawing being prined.
		/// </summary>
		public Drawing CurrentDrawing
		{
			get
			{
				return drawing;
			}
			set
			{
				drawing = value;
			}
		}
		/// <summary>
		/// Gets or sets the x-axis component of the drawing origin.
		/// </summary>
		public float OriginX
		{
			get
			{
				return originX;
			}
			set
			{
				originX = value;
			}
		}
		/// <summary>
		/// Gets or sets the y-axis component of the drawing origin.
		/// </summary>
		public float OriginY
		{
			get
			{
				return originY;
			}
			set
			{
				originY = value;
			}
		}
		/// <summary>
		/// Gets or sets the left margin of the drawing.
		/// </summary>
		public float MarginX
		{
			get
			{
				return marginX;
			}
			set
			{
				marginX = value;
			}
		}
		/// <summary>
		/// Gets or sets the bottom margin of the drawing.
		/// </summary>
		public float MarginY
		{
			get
			{
				return marginY;
			}
			set
			{
				marginY = value;
			}
		}
		/// <summary>
		/// Gets or sets the percentage of margin for the header.
		/// </summary>
		public float HeaderMarginX
		{
			get
			{
				return headerMarginX;
			}
			set
			{
				headerMarginX = value;
			}
		}
		/// <summary>
		/// Gets or sets the percentage of margin for the header.
		/// </summary>
		public float HeaderMarginY
		{
			get
			{
				return headerMarginY;
			}
			set
			{
				headerMarginY = value;
			}
		}
		/// <summary>
		/// Gets or sets the height of the header.
		/// </summary>
		public float HeaderHeight
		{
			get
			{
				return headerHeight;
			}
			set
			{
				headerHeight = value;
			}
		}
		/// <summary>
		/// Gets or sets the zoom ratio for the drawing.
		/// </summary>
		public float Zoom
		{
			get
			{
				return zoom;
			}
			set
			{
				zoom = value;
			}
		}
		/// <summary>
		/// Gets or sets the text inside the header.
		/// </summary>
		public string HeaderText
		{
			get
			{
				return headerText;
			}
			set
			{
				headerText = value;
			}
		}
		/// <summary>
		/// Gets or sets the printable area of the screen in view coordinates.
		/// </summary>
		public System.Drawing.RectangleF PrintableArea
		{
			get
			{
				return printableArea;
			}
			set
			{
				printableArea = value;
			}
		}
		#endregion
	}
}
