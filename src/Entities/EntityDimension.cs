/*
 * Models an axis-aligned linear dimension: two measured points and a definition point that fixes
 * where the dimension line runs, with orientation deciding whether the X or the Y span is
 * measured. UpdateOrientation derives orientation from how lineDefPoint lines up with secondPoint,
 * while Draw sets it from the cursor during insertion. The same geometry is built three times: in
 * view pixels by drawDimension, which also fills a per-view path of what was drawn, on paper by
 * printDimension, and in model units by UpdateEntityPath, which also caches textBounds for
 * IntersectsWith. The points and the text override round-trip through the property grid, XML and
 * EntityData.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

using Flobbster.Windows.Forms;

namespace DXFEditor.Entities
{
	/// <summary>
	/// A dimension
	/// </summary>
	public class EntityDimension : Entity
	{
		/// <summary>
		/// The first point
		/// </summary>
		protected PointF point;
		/// <summary>
		/// The second point
		/// </summary>
		protected PointF secondPoint;
		/// <summary>
		/// The dimension line definition point
		/// </summary>
		protected PointF lineDefPoint;
		/// <summary>
		/// The text override string
		/// </summary>
		protected string textOverride;
		/// <summary>
		/// The rotation factor
		/// </summary>
		protected float rotationAngle;
		/// <summary>
		/// The dimension orientation
		/// </summary>
		protected DimOrientation orientation;
		/// <summary>
		/// The rectangle that holds the dimension text
		/// </summary>
		protected RectangleF textBounds;


		/// <summary>
		/// Creates an empty dimension
		/// </summary>
		public EntityDimension()
		{
			// The points stay at (0,0) and orientation keeps the enum's default until
			// LoadDataFromStream, SetEntityData, the LineDefPoint setter or an insertion draw sets
			// them.
			this.entityName = "EntityDimension";
		}

		/// <summary>
		/// Creates a dimension
		/// </summary>
		/// <param name="p"></param>
		/// <param name="p2"></param>
		/// <param name="p3"></param>
		public EntityDimension( PointF p, PointF p2, PointF p3 )
		{
			this.point = p;
			this.secondPoint = p2;
			this.lineDefPoint = p3;
			this.entityName = "EntityDimension";
			
			// Orientation comes from p3 against p2: for p2 (5,1) and p3 (5,3) the X values match,
			// so the dimension is Horizontal. If neither coordinate matches, orientation keeps its
			// default.
			UpdateOrientation();
		}

		/// <summary>
		/// The entry names are a localized string plus " X" or " Y". GetProperties and
		/// SetProperties index the table with exactly the same keys, so any change to a name must
		/// be made in all three methods.
		/// </summary>
		protected override void FillPropertyTable(bool onlyBasic)
		{
			if( !onlyBasic )
			{
				// All of these entries are created only when onlyBasic is false; the base call
				// below always passes true.
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString("StartPoint") + " X", typeof(float), Settings.GetString("Geommetry"), Settings.GetString("StartPointXHint"), point.X ) );
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString("StartPoint") + " Y", typeof(float), Settings.GetString("Geommetry"), Settings.GetString("StartPointYHint"), point.Y ) );
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString("EndPoint") + " X", typeof(float), Settings.GetString("Geommetry"), Settings.GetString("EndPointXHint"), secondPoint.X ) );
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString("EndPoint") + " Y", typeof(float), Settings.GetString("Geommetry"), Settings.GetString("EndPointYHint"), secondPoint.Y ) );
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString("LineDefPoint") + " X", typeof(float), Settings.GetString("Geommetry"), Settings.GetString("LineDefPointXHint"), lineDefPoint.X ) );
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString("LineDefPoint") + " Y", typeof(float), Settings.GetString("Geommetry"), Settings.GetString("LineDefPointYHint"), lineDefPoint.Y ) );
				// Measure is marked read-only in the grid, and SetProperties never reads it back.
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString("Measure"), typeof(float), Settings.GetString("Geommetry"), Settings.GetString("MeasureHint"), Measure ) { Attributes = new Attribute[] { ReadOnlyAttribute.Yes } } );
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString("TextOverride"), typeof(string), Settings.GetString("Text"), Settings.GetString("TextOverrideHint"), textOverride ) ); 
			}

			base.FillPropertyTable(true);
		}

		public override PropertyTable GetProperties(LineTypeList lineTypes, bool onlyBasic)
		{
			if( !onlyBasic )
			{
				// This refreshes the values of entries that FillPropertyTable has already created,
				// so it depends on that method having run with the same keys.
				propertyTable[Settings.GetString("StartPoint") + " X"] = point.X;
				propertyTable[Settings.GetString("StartPoint") + " Y"] = point.Y;
				propertyTable[Settings.GetString("EndPoint") + " X"] = secondPoint.X;
				propertyTable[Settings.GetString("EndPoint") + " Y"] = secondPoint.Y;
				propertyTable[Settings.GetString("LineDefPoint") + " X"] = lineDefPoint.X;
				propertyTable[Settings.GetString("LineDefPoint") + " Y"] = lineDefPoint.Y;
				propertyTable[Settings.GetString("TextOverride")] = textOverride;
				// The measure is shown as a string with three decimals.
				propertyTable[Settings.GetString("Measure")] = Measure.ToString("f3");
			}

			return base.GetProperties(lineTypes, true);
		}

		public override void SetProperties(bool onlyBasic)
		{
			if( !onlyBasic )
			{
				// Each cast assumes the grid still holds a float under that key. Orientation is
				// not recomputed here, so coordinates typed into the grid are read with the
				// current orientation.
				point.X = (float)propertyTable[Settings.GetString("StartPoint") + " X"];
				point.Y = (float)propertyTable[Settings.GetString("StartPoint") + " Y"];
				secondPoint.X = (float)propertyTable[Settings.GetString("EndPoint") + " X"];
				secondPoint.Y = (float)propertyTable[Settings.GetString("EndPoint") + " Y"];
				lineDefPoint.X = (float)propertyTable[Settings.GetString("LineDefPoint") + " X"];
				lineDefPoint.Y = (float)propertyTable[Settings.GetString("LineDefPoint") + " Y"];
				textOverride = (string)propertyTable[Settings.GetString("TextOverride")];
				// A cleared override is stored as null, so that Text falls back to the measure.
				if( textOverride == "" )
					textOverride = null;
			}

			// Only the basic entries are left for the base class, because the dimension-specific
			// ones have been read above.
			base.SetProperties(true);
		}

		public override bool Draw(ViewArea view, BackBuffer graphics)
		{
			// Nothing is drawn and false is returned when ShouldDraw rejects this view.
			if( !ShouldDraw(view) )
				return false;

			if( view.Type == ViewAreaType.Main )
				lastDrawnOrigin = view.Origin;

			// The same pen draws the normal shape and the edit preview, so the dash set for a
			// selected entity also applies to the preview lines.
			Pen pen = GetDrawPen(view.CurrentDrawing);
			if( state != EntityState.Inserted )
			{
				if( this.selected && view.ShowSelection )
					pen.DashStyle = DashStyle.Dash;

				GraphicsPath path;
				// Each view keeps one GraphicsPath, which is reset and refilled on every draw, so
				// it always holds only the geometry of the latest draw in that view's pixel
				// coordinates.
				if( this.recentlyDrawnPath.ContainsKey(view) )
				{
					path = (GraphicsPath)this.recentlyDrawnPath[view];
					path.Reset();
				}
				else
				{
					path = new GraphicsPath();
					this.recentlyDrawnPath.Add(view, path);
				}

				// For a Horizontal dimension the second extension line runs from secondPoint to
				// lineDefPoint, and the first from point to (point.X, lineDefPoint.Y). Example:
				// point (0,0), secondPoint (4,1), lineDefPoint (4,2) give a dimension line from
				// (4,2) to (0,2).
				if( orientation == DimOrientation.Horizontal )
					drawDimension( view, graphics, pen, point, secondPoint, lineDefPoint, new PointF(point.X, lineDefPoint.Y), DimOrientation.Horizontal, path );
				else if( orientation == DimOrientation.Vertical )
					drawDimension( view, graphics, pen, point, secondPoint, lineDefPoint, new PointF(lineDefPoint.X, point.Y), DimOrientation.Vertical, path );
			}

			// While the pointer tool drags a handle, a preview of the shape as it would be after
			// MoveHandleTo is drawn on top of the unchanged shape, together with a guide line in
			// EditLinePen from the handle's old place to the cursor.
			if( state == EntityState.Edited && view.ActiveTool is Tools.ToolPointer )
			{
				if( this.editedHandleNumber == 1 )	// First point is edited
				{
					// When point is dragged, the preview corner takes its measured coordinate from
					// the cursor and its offset from the current lineDefPoint.
					Point lineDefPointOpposite = view.ModelToView(GetLineDefPointOpposite(this.editedHandlePos, this.lineDefPoint));
					graphics.DrawLine(pen, view.ModelToView(this.editedHandlePos), lineDefPointOpposite);
					graphics.DrawLine(pen, lineDefPointOpposite, view.ModelToView(this.lineDefPoint));
					graphics.DrawLine(Settings.EditLinePen, view.ModelToView(this.point), view.ModelToView(this.editedHandlePos));
				}
				else if( this.editedHandleNumber == 2 )	// Second point is edited
				{
					Point lineDefPointOpposite = view.ModelToView(GetLineDefPointOpposite(this.point, this.lineDefPoint));
					PointF p;

					// p keeps the offset coordinate of the dimension line and takes the measured
					// coordinate from the cursor, which matches what MoveHandleTo does for handle
					// 2.
					if( orientation == DimOrientation.Horizontal )
						p = new PointF(this.editedHandlePos.X, this.lineDefPoint.Y);
					else
						p = new PointF(this.lineDefPoint.X, this.editedHandlePos.Y);

					graphics.DrawLine(pen, view.ModelToView(this.editedHandlePos), view.ModelToView(p));
					graphics.DrawLine(pen, lineDefPointOpposite, view.ModelToView(p));
					graphics.DrawLine(Settings.EditLinePen, view.ModelToView(this.secondPoint), view.ModelToView(this.editedHandlePos));
				}
				else if( this.editedHandleNumber == 3 )	// Definition point is edited
				{
					PointF p;

					// p keeps the lineDefPoint coordinate along the measured axis and takes the
					// offset from the cursor, so the preview only slides the dimension line toward
					// or away from the points.
					if( orientation == DimOrientation.Horizontal )
						p = new PointF(this.lineDefPoint.X, this.editedHandlePos.Y);
					else
						p = new PointF(this.editedHandlePos.X, this.lineDefPoint.Y);

					Point lineDefPointOpposite;
					lineDefPointOpposite = view.ModelToView(GetLineDefPointOpposite(this.point, p));
					graphics.DrawLine(pen, view.ModelToView(secondPoint), view.ModelToView(p));
					graphics.DrawLine(pen, view.ModelToView(this.point), lineDefPointOpposite);
					graphics.DrawLine(pen, lineDefPointOpposite, view.ModelToView(p));
					graphics.DrawLine(Settings.EditLinePen, view.ModelToView(this.lineDefPoint), view.ModelToView(this.editedHandlePos));
				}
				else if( this.editedHandleNumber == 4 )	// Lin def point opposite handle is edited
				{
					PointF p;

					// The preview is built as for handle 3; only the guide line starts from the
					// current opposite corner instead of lineDefPoint.
					if( orientation == DimOrientation.Horizontal )
						p = new PointF(this.lineDefPoint.X, this.editedHandlePos.Y);
					else
						p = new PointF(this.editedHandlePos.X, this.lineDefPoint.Y);

					Point lineDefPointOpposite;
					lineDefPointOpposite = view.ModelToView(GetLineDefPointOpposite(this.point, p));
					graphics.DrawLine(pen, view.ModelToView(secondPoint), view.ModelToView(p));
					graphics.DrawLine(pen, view.ModelToView(this.point), lineDefPointOpposite);
					graphics.DrawLine(pen, lineDefPointOpposite, view.ModelToView(p));

					graphics.DrawLine(Settings.EditLinePen, view.ModelToView(this.GetLineDefPointOpposite()), view.ModelToView(this.editedHandlePos));
				}
			}
			else if( state == EntityState.Inserted )
			{
				// During insertion the dimension line passes through the cursor and orientation is
				// chosen here. Equal Y values give Horizontal and equal X values give Vertical;
				// otherwise it is Horizontal only when the cursor X lies strictly between the two
				// point X values. Example: point (0,0), secondPoint (4,3), cursor (2,5) give
				// Horizontal with the line at y=5; cursor (6,1) gives Vertical with the line at
				// x=6.
				if( point.Y == secondPoint.Y )
				{
					this.orientation = DimOrientation.Horizontal;
					PointF p = new PointF(this.secondPoint.X, this.editedHandlePos.Y);
					PointF p2 = new PointF(this.point.X, this.editedHandlePos.Y);

					// A null path means this preview is not recorded in recentlyDrawnPath.
					drawDimension( view, graphics, pen, point, secondPoint, p, p2, DimOrientation.Horizontal, null );
				}
				else if( point.X == secondPoint.X )
				{
					this.orientation = DimOrientation.Vertical;
					PointF p = new PointF(this.editedHandlePos.X, this.secondPoint.Y);
					PointF p2 = new PointF(this.editedHandlePos.X, this.point.Y);

					drawDimension( view, graphics, pen, point, secondPoint, p, p2, DimOrientation.Vertical, null );
				}
				else
				{
					if( ( point.X < editedHandlePos.X && editedHandlePos.X < secondPoint.X ) ||
						( point.X > editedHandlePos.X && editedHandlePos.X > secondPoint.X ) )
					{
						this.orientation = DimOrientation.Horizontal;
						PointF p = new PointF(this.secondPoint.X, this.editedHandlePos.Y);
						PointF p2 = new PointF(this.point.X, this.editedHandlePos.Y);

						drawDimension( view, graphics, pen, point, secondPoint, p, p2, DimOrientation.Horizontal, null );
					}
					else
					{
						this.orientation = DimOrientation.Vertical;
						PointF p = new PointF(this.editedHandlePos.X, this.secondPoint.Y);
						PointF p2 = new PointF(this.editedHandlePos.X, this.point.Y);

						drawDimension( view, graphics, pen, point, secondPoint, p, p2, DimOrientation.Vertical, null );
					}
				}
			}

			// True is returned whenever ShouldDraw passed, whatever state the entity is in.
			return true;
		}

		/// <summary>
		/// Draws the dimension mechanics in the view area
		/// </summary>
		/// <param name="view">The viewing area</param>
		/// <param name="graphics">The backbuffer</param>
		/// <param name="pen">The drawing pen</param>
		/// <param name="p1">The start point</param>
		/// <param name="p2">The end point</param>
		/// <param name="p3">The dimension line start point</param>
		/// <param name="p4">The dimension line end point</param>
		/// <param name="orientation">The orientation of the dimension</param>
		/// <param name="path">The drawing path</param>
		private void drawDimension( ViewArea view, BackBuffer graphics, Pen pen, PointF p1, PointF p2, PointF p3, PointF p4, DimOrientation orientation, GraphicsPath path )
		{
			// p1 and p2 are the measured points, p3 and p4 the ends of the dimension line; p1
			// links to p4 and p2 links to p3. Each stroke is also added to path when one is given,
			// so the path holds what was drawn, in view pixels.
			Point _p1 = view.ModelToView(p1);
			Point _p2 = view.ModelToView(p2);
			Point _p3 = view.ModelToView(p3);
			Point _p4 = view.ModelToView(p4);

			graphics.DrawLine( pen, _p1, _p4 );
			if( path != null )
				path.AddLine( _p1, _p4 );

			graphics.DrawLine( pen, _p2, _p3 );
			if( path != null )
				path.AddLine( _p2, _p3 );

			graphics.DrawLine( pen, _p3, _p4 );
			if( path != null )
				path.AddLine( _p3, _p4 );

			Point textPoint;
			
			if( orientation == DimOrientation.Horizontal )
			{
				// Each end tag is a 45 degree slash reaching endTagWidth model units from the line
				// end along both axes. Horizontal tags go from (-w,-w) to (+w,+w), while Vertical
				// tags flip the sign of the Y offset.
				Point tagStart = view.ModelToView(new PointF(p3.X - endTagWidth, p3.Y - endTagWidth));
				Point tagEnd = view.ModelToView(new PointF(p3.X + endTagWidth, p3.Y + endTagWidth));
				graphics.DrawLine( pen, tagStart, tagEnd );
				if( path != null )
					path.AddLine( tagStart, tagEnd );

				tagStart = view.ModelToView(new PointF(p4.X - endTagWidth, p4.Y - endTagWidth));
				tagEnd = view.ModelToView(new PointF(p4.X + endTagWidth, p4.Y + endTagWidth));
				graphics.DrawLine( pen, tagStart, tagEnd );
				if( path != null )
					path.AddLine( tagStart, tagEnd );

				// The text anchor is the middle of the dimension line, moved dimensionTextOffset
				// model units along Y. The format centers the text on the anchor and puts the
				// text's far edge on it.
				textPoint = view.ModelToView(new PointF(p3.X + (p4.X - p3.X) / 2, p3.Y + Settings.dimensionTextOffset));
			}
			else
			{
				Point tagStart = view.ModelToView(new PointF(p3.X - endTagWidth, p3.Y + endTagWidth));
				Point tagEnd = view.ModelToView(new PointF(p3.X + endTagWidth, p3.Y - endTagWidth));
				graphics.DrawLine( pen, tagStart, tagEnd );
				if( path != null )
					path.AddLine( tagStart, tagEnd );

				tagStart = view.ModelToView(new PointF(p4.X - endTagWidth, p4.Y + endTagWidth));
				tagEnd = view.ModelToView(new PointF(p4.X + endTagWidth, p4.Y - endTagWidth));
				graphics.DrawLine( pen, tagStart, tagEnd );
				if( path != null )
					path.AddLine( tagStart, tagEnd );

				// For a Vertical dimension the anchor moves dimensionTextOffset to the left of the
				// line, and the text is rotated 270 degrees about it below.
				textPoint = view.ModelToView(new PointF(p3.X - Settings.dimensionTextOffset, p3.Y + (p4.Y - p3.Y) / 2));
			}

			// The text height is converted to pixels; below one pixel the text is skipped, and
			// then no text rectangle is added to path.
			float fontSize = view.ModelToView(Settings.dimensionTextHeight);
			if( fontSize >= 1 )
			{
				GraphicsPath textPath = new GraphicsPath();

				Font font = new Font(Settings.fontFamily, fontSize, GraphicsUnit.Pixel);
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Far;

				Brush textBrush;
				if( selected && view.ShowSelection )
					textBrush = new HatchBrush( HatchStyle.ZigZag, this.DrawColor );
				else
					textBrush = new SolidBrush(this.DrawColor);

				// textPath holds the same string at the same anchor so that its bounds can be
				// measured; it is rotated by the same 270 degrees as DrawString, otherwise the
				// rectangle would not cover the vertical text.
				textPath.AddString( Text, font.FontFamily, 0, fontSize, textPoint, format );
				if( orientation == DimOrientation.Vertical )
				{
					graphics.DrawString( Text, font, textBrush, textPoint, format, 270  );
					
					Matrix m = new Matrix();
					m.RotateAt( 270, textPoint );
					textPath.Transform( m );
					m.Dispose();
				}
				else
					graphics.DrawString( Text, font, textBrush, textPoint, format, 0 );

				RectangleF rect = textPath.GetBounds();
				if( Settings.TestMode )
					graphics.DrawRectangle( Pens.Yellow, new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height) );

				if( path != null )
				{
					// The text bounds are added as a rectangle so that a click on the text counts
					// as a hit in PathHitTest, which also tests the inside of closed figures.
					path.AddRectangle( rect );
				}
				// Every GDI object created in this call is disposed here.
				textPath.Dispose();
				textBrush.Dispose();
				format.Dispose();
				font.Dispose();
			}
		}

		/// <summary>
		/// Print uses the same corner points as Draw outside insertion, so a dimension prints as it
		/// was last drawn. Nothing is printed for an orientation other than these two.
		/// </summary>
		public override void Print(PrintArea printArea)
		{
			if( orientation == DimOrientation.Horizontal )
				printDimension( printArea, this.GetPrintPen(printArea), point, secondPoint, lineDefPoint, new PointF(point.X, lineDefPoint.Y), DimOrientation.Horizontal );
			else if( orientation == DimOrientation.Vertical )
				printDimension( printArea, this.GetPrintPen(printArea), point, secondPoint, lineDefPoint, new PointF(lineDefPoint.X, point.Y), DimOrientation.Vertical );
		}

		/// <summary>
		/// Prints the dimension mechanics
		/// </summary>
		/// <param name="printArea">The print area</param>
		/// <param name="pen">The printing pen</param>
		/// <param name="p1">The start point</param>
		/// <param name="p2">The end point</param>
		/// <param name="p3">The dimension line start point</param>
		/// <param name="p4">The dimension line end point</param>
		/// <param name="orientation">The orientation of the dimension</param>
		private void printDimension( PrintArea printArea, Pen pen, PointF p1, PointF p2, PointF p3, PointF p4, DimOrientation orientation )
		{
			// Print coordinates are kept as PointF rather than rounded to whole pixels as in
			// drawDimension.
			PointF _p1 = printArea.ModelToView(p1);
			PointF _p2 = printArea.ModelToView(p2);
			PointF _p3 = printArea.ModelToView(p3);
			PointF _p4 = printArea.ModelToView(p4);

			printArea.PrintDC.DrawLine( pen, _p1, _p4 );
			printArea.PrintDC.DrawLine( pen, _p2, _p3 );
			printArea.PrintDC.DrawLine( pen, _p3, _p4 );

			PointF textPoint;
			
			if( orientation == DimOrientation.Horizontal )
			{
				PointF tagStart = printArea.ModelToView(new PointF(p3.X - endTagWidth, p3.Y - endTagWidth));
				PointF tagEnd = printArea.ModelToView(new PointF(p3.X + endTagWidth, p3.Y + endTagWidth));
				printArea.PrintDC.DrawLine( pen, tagStart, tagEnd );

				tagStart = printArea.ModelToView(new PointF(p4.X - endTagWidth, p4.Y - endTagWidth));
				tagEnd = printArea.ModelToView(new PointF(p4.X + endTagWidth, p4.Y + endTagWidth));
				printArea.PrintDC.DrawLine( pen, tagStart, tagEnd );

				textPoint = printArea.ModelToView(new PointF(p3.X + (p4.X - p3.X) / 2, p3.Y + Settings.dimensionTextOffset));
			}
			else
			{
				PointF tagStart = printArea.ModelToView(new PointF(p3.X - endTagWidth, p3.Y + endTagWidth));
				PointF tagEnd = printArea.ModelToView(new PointF(p3.X + endTagWidth, p3.Y - endTagWidth));
				printArea.PrintDC.DrawLine( pen, tagStart, tagEnd );

				tagStart = printArea.ModelToView(new PointF(p4.X - endTagWidth, p4.Y + endTagWidth));
				tagEnd = printArea.ModelToView(new PointF(p4.X + endTagWidth, p4.Y - endTagWidth));
				printArea.PrintDC.DrawLine( pen, tagStart, tagEnd );

				textPoint = printArea.ModelToView(new PointF(p3.X - Settings.dimensionTextOffset, p3.Y + (p4.Y - p3.Y) / 2));
			}

			float fontSize = printArea.ModelToView(Settings.dimensionTextHeight);
			if( fontSize >= 1 )
			{
				GraphicsPath textPath = new GraphicsPath();

				Font font = new Font(Settings.fontFamily, fontSize, GraphicsUnit.Pixel);
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Far;

				// The text is filled as a path in the pen's color instead of drawn with
				// DrawString, so the same rotation matrix handles the vertical case.
				Brush textBrush = new SolidBrush(pen.Color);
				textPath.AddString( Text, font.FontFamily, 0, fontSize, textPoint, format );

				if( orientation == DimOrientation.Vertical )
				{
					Matrix m = new Matrix();
					m.RotateAt( 270, textPoint );
					textPath.Transform( m );
					m.Dispose();
				}

				printArea.PrintDC.FillPath( textBrush, textPath );
				textPath.Dispose();
				textBrush.Dispose();
				format.Dispose();
				font.Dispose();
			}
		}

		/// <summary>
		/// Handles 1 to 4 are point, secondPoint, lineDefPoint and the opposite corner of the
		/// dimension line; any other number returns the first point.
		/// </summary>
		public override Point GetHandle(ViewArea view, int handleNumber)
		{
			switch (handleNumber)
			{
				case 1	: return view.ModelToView(this.point);
				case 2	: return view.ModelToView(this.secondPoint);
				case 3	: return view.ModelToView(this.lineDefPoint);
				case 4	: return view.ModelToView(this.GetLineDefPointOpposite());
				default	: return view.ModelToView(this.point);
			}
		}

		/// <summary>
		/// All three points move by the same amount, so their alignment and thus the orientation
		/// stay the same. UpdateEntityPath rebuilds the model path and textBounds afterwards.
		/// </summary>
		public override void Move(float deltaX, float deltaY)
		{
			point.X += deltaX;
			point.Y += deltaY;
			secondPoint.X += deltaX;
			secondPoint.Y += deltaY;
			lineDefPoint.X += deltaX;
			lineDefPoint.Y += deltaY;

			this.UpdateEntityPath();
		}

		/// <summary>
		/// Only the points are changed here; entityPath and textBounds are not rebuilt by this
		/// method. Handle 1 replaces point alone, so the dimension line keeps its offset and spans
		/// to the new point's measured coordinate.
		/// </summary>
		public override void MoveHandleTo(PointF point, int handleNumber)
		{
			if( handleNumber == 1 )
				this.point = point;
			else if( handleNumber == 2 )
			{
				// lineDefPoint follows the new secondPoint along the measured axis, keeping the
				// two aligned as UpdateOrientation expects. Example: Horizontal with lineDefPoint
				// (4,2) and the handle moved to (6,1) gives lineDefPoint (6,2).
				this.secondPoint = point;

				if( orientation == DimOrientation.Horizontal )
					this.lineDefPoint = new PointF(point.X, this.lineDefPoint.Y);
				else
					this.lineDefPoint = new PointF(this.lineDefPoint.X, point.Y);
			}
			else if( handleNumber == 3 )
			{
				// Handles 3 and 4 move only the offset of the dimension line. The coordinate along
				// the measured axis is kept, so dragging them can never change the orientation.
				// Handle 3 takes it from the second point, as the orientation picked while
				// inserting may differ from the one the definition point was made for.
				if( orientation == DimOrientation.Horizontal )
					this.lineDefPoint = new PointF(this.secondPoint.X, point.Y);
				else
					this.lineDefPoint = new PointF(point.X, this.secondPoint.Y);
			}
			else if( handleNumber == 4 )
			{
				// Handle 4 keeps lineDefPoint's own measured coordinate and takes only the new
				// offset from the given point.
				if( orientation == DimOrientation.Horizontal )
					this.lineDefPoint = new PointF(this.lineDefPoint.X, point.Y);
				else
					this.lineDefPoint = new PointF(point.X, this.lineDefPoint.Y);
			}
		}

		/// <summary>
		/// A captured snap point takes precedence over the raw cursor position of the edited
		/// handle.
		/// </summary>
		public override void FinishEditing(bool snapPointCaptured, PointF snapPoint)
		{
			PointF point;
			if( snapPointCaptured )
				point = snapPoint;
			else
				point = this.editedHandlePos;

			this.MoveHandleTo( point, this.editedHandleNumber );
			this.EditingFinished();
		}

		/// <summary>
		/// DoModified is called first, then the path is rebuilt in model units with the same lines
		/// and tags as drawDimension, using GetLineDefPointOpposite for the corner.
		/// </summary>
		public override void UpdateEntityPath()
		{
			this.DoModified();

			this.entityPath.Reset();

			PointF lineDefPointOpposite = GetLineDefPointOpposite();

			this.entityPath.AddLine( point, lineDefPointOpposite );
			this.entityPath.AddLine( secondPoint, lineDefPoint );
			this.entityPath.AddLine( lineDefPointOpposite, lineDefPoint );

			if( orientation == DimOrientation.Horizontal )
			{
				PointF p = new PointF(lineDefPoint.X - endTagWidth, lineDefPoint.Y - endTagWidth);
				PointF p2 = new PointF(lineDefPoint.X + endTagWidth, lineDefPoint.Y + endTagWidth);
				this.entityPath.AddLine( p, p2 );

				p = new PointF(lineDefPointOpposite.X - endTagWidth, lineDefPointOpposite.Y - endTagWidth);
				p2 = new PointF(lineDefPointOpposite.X + endTagWidth, lineDefPointOpposite.Y + endTagWidth);
				this.entityPath.AddLine( p, p2 );
			}
			else
			{
				PointF p = new PointF(lineDefPoint.X - endTagWidth, lineDefPoint.Y + endTagWidth);
				PointF p2 = new PointF(lineDefPoint.X + endTagWidth, lineDefPoint.Y - endTagWidth);
				this.entityPath.AddLine( p, p2 );

				p = new PointF(lineDefPointOpposite.X - endTagWidth, lineDefPointOpposite.Y + endTagWidth);
				p2 = new PointF(lineDefPointOpposite.X + endTagWidth, lineDefPointOpposite.Y - endTagWidth);
				this.entityPath.AddLine( p, p2 );
			}

			// The text is measured with dimensionTextHeight used as a model-unit size and anchored
			// as in drawDimension.
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Far;

			GraphicsPath path = new GraphicsPath();
			PointF textPoint = new PointF();
			if( orientation == DimOrientation.Horizontal )
				textPoint = new PointF(lineDefPoint.X + (lineDefPointOpposite.X - lineDefPoint.X) / 2, lineDefPoint.Y + Settings.dimensionTextOffset);
			else if( orientation == DimOrientation.Vertical )
				textPoint = new PointF(lineDefPoint.X - Settings.dimensionTextOffset, lineDefPoint.Y + (lineDefPointOpposite.Y - lineDefPoint.Y) / 2);

			path.AddString( Text, Settings.fontFamily, 0, Settings.dimensionTextHeight, textPoint, format );
			if( orientation == DimOrientation.Vertical )
			{
				Matrix m = new Matrix();
				m.RotateAt( 270, textPoint );
				path.Transform( m );
			}

			// The measured bounds are adjusted before they are stored. For Horizontal the
			// rectangle starts at the anchor Y and is 1.1 text heights tall, so a height of 0.1
			// gives 0.11; for Vertical only its left edge moves to 1.1 text heights left of the
			// anchor.
			this.textBounds = path.GetBounds();
			if( orientation == DimOrientation.Horizontal )
			{
				this.textBounds.Y = textPoint.Y;
				this.textBounds.Height = Settings.dimensionTextHeight * 1.1f;
			}
			else if( orientation == DimOrientation.Vertical )
			{
				this.textBounds.X = textPoint.X - Settings.dimensionTextHeight * 1.1f;
			}
			// textBounds is also kept in a field, because IntersectsWith tests it directly and so
			// sees the values of the last UpdateEntityPath call.
			this.entityPath.AddRectangle( this.textBounds );
		}

		protected override bool PathHitTest(GraphicsPath path, Point point)
		{
			// A point hits when it lies within the 5-pixel-wide outline of any stroke or inside a
			// closed figure such as the text rectangle.
			using( Pen pen = new Pen(System.Drawing.Color.White, 5) )
				return	path.IsOutlineVisible( point, pen ) ||
						path.IsVisible( point );
		}

		public override bool IntersectsWith( RectangleF rectangle, bool contained )
		{
			// With contained set, a full containment returns at once; otherwise the same tests run
			// as without it.
			if (contained && IsContained(rectangle))
				return true;

			PointF lineDefPointOpposite = GetLineDefPointOpposite();

			// The three lines are tested one by one, then the cached textBounds for overlap or for
			// lying wholly inside the rectangle.
			return	Utils.IsRectangleLineIntersection( point, lineDefPointOpposite, rectangle ) ||
					Utils.IsRectangleLineIntersection( secondPoint, lineDefPoint, rectangle ) ||
					Utils.IsRectangleLineIntersection( lineDefPointOpposite, lineDefPoint, rectangle ) ||
					this.textBounds.IntersectsWith( rectangle ) || rectangle.Contains(this.textBounds);
		}

		public override bool GetSnapPoint(PointF p, float maxDistance, out PointF snapPoint, out SnapPointType type )
		{
			PointF lineDefPointOpposite = GetLineDefPointOpposite();

			// The endpoints are checked in a fixed order: point, secondPoint, lineDefPoint, then
			// the opposite corner. The first within maxDistance wins, even if a later one is
			// nearer.
			if( (Settings.snapMode & SnapPointType.Endpoint) == SnapPointType.Endpoint )
			{
				// type is set before the checks; if none hits, it is overwritten by the midpoint
				// or the None result below.
				type = SnapPointType.Endpoint;

				if( Utils.GetDistance( p, point ) <= maxDistance )
				{
					snapPoint = point;
					return true;
				}
				else if( Utils.GetDistance( p, secondPoint ) <= maxDistance )
				{
					snapPoint = secondPoint;
					return true;
				}
				else if( Utils.GetDistance( p, lineDefPoint ) <= maxDistance )
				{
					snapPoint = lineDefPoint;
					return true;
				}
				else if( Utils.GetDistance( p, lineDefPointOpposite ) <= maxDistance )
				{
					snapPoint = lineDefPointOpposite;
					return true;
				}
			}

			if( (Settings.snapMode & SnapPointType.Midpoint) == SnapPointType.Midpoint )
			{
				// The only midpoint offered is that of the dimension line between lineDefPoint and
				// its opposite corner, not of the extension lines.
				PointF mp = Utils.GetLineMidPoint( lineDefPoint, GetLineDefPointOpposite() );
				if( Utils.GetDistance( p, mp ) <= maxDistance )
				{
					type = SnapPointType.Midpoint;
					snapPoint = mp;
					return true;
				}
			}

			// With no snap found, snapPoint is set to (0,0) to satisfy the out parameter.
			type = SnapPointType.None;
			snapPoint = new PointF();
			return false;
		}

		/// <summary>
		/// Saves the entity data to a stream
		/// </summary>
		/// <param name="writer">The xml text writter instance</param>
		protected override void SaveDataToStream( XmlTextWriter writer, LineTypeList lineTypeList )
		{
			// The base data is written first, then the element names that LoadDataFromStream
			// reads; the definition point is stored as "linePoint".
			base.SaveDataToStream (writer, lineTypeList);

			SavePointToStream( writer, this.point, "point" );
			SavePointToStream( writer, this.secondPoint, "secondPoint" );
			SavePointToStream( writer, this.lineDefPoint, "linePoint" );
			writer.WriteElementString( "text", textOverride );
			writer.WriteElementString( "rotationAngle", Utils.FloatToXml(this.rotationAngle) );
		}
		
		/// <summary>
		/// Loads the entity data from an xml node
		/// </summary>
		/// <param name="node">The entity node</param>
		protected override void LoadDataFromStream( XmlNode node, LineTypeList lineTypeList )
		{
			// Each element is optional: a missing one leaves the current value in place.
			// Orientation is not stored, so it is derived again from the loaded points at the end.
			base.LoadDataFromStream (node, lineTypeList);

			if( node["point"] != null )
				this.point = LoadPointFromStream( node["point"] );
			if( node["secondPoint"] != null )
				this.secondPoint = LoadPointFromStream( node["secondPoint"] );
			if( node["linePoint"] != null )
				this.lineDefPoint = LoadPointFromStream( node["linePoint"] );
			if( node["text"] != null )
				this.textOverride = node["text"].InnerText;
			// An empty text element becomes null, so Text shows the measured value.
			if( this.textOverride == "" )
				this.textOverride = null;
			if( node["rotationAngle"] != null )
				this.rotationAngle = Utils.ParseFloat(node["rotationAngle"].InnerText);

			UpdateOrientation();
		}

		public override void GetEntityData(EntityData entityData)
		{
			// entityData must be an EntityDimensionData, or the casts below throw. Orientation is
			// not part of the data.
			base.GetEntityData (entityData);

			((EntityDimensionData)entityData).Point = this.point;
			((EntityDimensionData)entityData).SecondPoint = this.secondPoint;
			((EntityDimensionData)entityData).LineDefPoint = this.lineDefPoint;
			((EntityDimensionData)entityData).RotationAngle = this.rotationAngle;
			((EntityDimensionData)entityData).TextOverride = this.textOverride;

			// Orientation is recomputed from the current points after copying them out.
			UpdateOrientation();
		}

		public override EntityData GetEntityData()
		{
			// A new data object is created and filled through the overload above.
			EntityDimensionData entityData = new EntityDimensionData();
			GetEntityData( entityData );
			return entityData;
		}

		public override void SetEntityData(EntityData entityData)
		{
			// The fields are replaced without recomputing orientation, so the current orientation
			// is kept with the new points.
			base.SetEntityData (entityData);

			this.point = ((EntityDimensionData)entityData).Point;
			this.secondPoint = ((EntityDimensionData)entityData).SecondPoint;
			this.lineDefPoint = ((EntityDimensionData)entityData).LineDefPoint;
			this.rotationAngle = ((EntityDimensionData)entityData).RotationAngle;
			this.textOverride = ((EntityDimensionData)entityData).TextOverride;
		}

		/// <summary>
		/// Returns the corner where the extension line from point meets the dimension line; any
		/// orientation other than Horizontal is treated as Vertical.
		/// </summary>
		private PointF GetLineDefPointOpposite()
		{
			if( orientation == DimOrientation.Horizontal )
				return new PointF( point.X, lineDefPoint.Y );
			else
				return new PointF( lineDefPoint.X, point.Y );
		}

		/// <summary>
		/// Same corner for arbitrary points, used by the edit preview; an orientation that is
		/// neither value yields (0,0).
		/// </summary>
		private PointF GetLineDefPointOpposite( PointF pointA, PointF lineDefPointA )
		{
			if( orientation == DimOrientation.Horizontal )
				return new PointF( pointA.X, lineDefPointA.Y );
			else if( orientation == DimOrientation.Vertical )
				return new PointF( lineDefPointA.X, pointA.Y );
			else
				return new PointF();
		}

		/// <summary>
		/// Horizontal means lineDefPoint shares X with secondPoint, so the extension line is
		/// vertical and the dimension line horizontal. If both coordinates match, Horizontal wins;
		/// if neither matches, the previous orientation is kept. The comparison is exact float
		/// equality.
		/// </summary>
		private void UpdateOrientation()
		{
			if( lineDefPoint.X == secondPoint.X )
				orientation = DimOrientation.Horizontal;
			else if( lineDefPoint.Y == secondPoint.Y )
				orientation = DimOrientation.Vertical;
		}

		public override int HandleCount
		{
			get
			{
				// The count matches the four handles that GetHandle and MoveHandleTo handle.
				return 4;
			}
		}

		public PointF FirstPoint
		{
			get
			{
				return point;
			}
			// Setting this point changes neither orientation nor the cached path.
			set
			{
				point = value;
			}
		}

		public PointF SecondPoint
		{
			get
			{
				return secondPoint;
			}
			// Unlike handle 2 in MoveHandleTo, this setter does not move lineDefPoint along with
			// the point.
			set
			{
				secondPoint = value;
			}
		}

		public PointF LineDefPoint
		{
			get
			{
				return lineDefPoint;
			}
			set
			{
				// Orientation is recomputed from the new definition point against the current
				// secondPoint, so secondPoint should be set first.
				lineDefPoint = value;
				UpdateOrientation();
			}
		}

		public string TextOverride
		{
			get
			{
				return textOverride;
			}
			set
			{
				textOverride = value;
			}
		}

		/// <summary>
		/// Example: point (1,2) and secondPoint (4,7) give 3 for Horizontal and 5 for Vertical.
		/// </summary>
		public float Measure
		{
			get
			{
				// This is the span along the dimension axis, as the dimension line is drawn: the X
				// distance for Horizontal and the Y distance for Vertical.
				if( orientation == DimOrientation.Horizontal )
					return Math.Abs( secondPoint.X - point.X );
				else
					return Math.Abs( secondPoint.Y - point.Y );
			}
		}

		public string Text
		{
			get
			{
				// Without an override the measure is divided by dimensionScale and then multiplied
				// by 100 for cm or 1000 for mm; other unit settings leave it as is. Example: a
				// measure of 2.5 at scale 1 in cm with two decimal places gives "250.00".
				if( textOverride == null )
				{
					float measure = Measure / Settings.dimensionScale;
					
					switch( Settings.dimensionUnits )
					{
						case Settings.DimensionUnits.cm :
							measure *= 100;
							break;
						case Settings.DimensionUnits.mm :
							measure *= 1000;
							break;
					}

					// The format string is "f" plus the decimal count, so 3 gives "f3".
					string text = measure.ToString(String.Format( "f{0}", Settings.dimensionDecimalPlaces ));
					if( Settings.dimensionDisplayUnits )
						text += String.Format(" {0}", Settings.GetUnitString(Settings.dimensionUnits));
					
					return text;
				}
				else
					return textOverride;
			}
		}

		public DimOrientation Orientation
		{
			get
			{
				// Orientation is read-only from outside; it changes through UpdateOrientation,
				// insertion drawing, or the LineDefPoint setter.
				return this.orientation;
			}
		}

		/// <summary>
		/// Width of the handles at the line definition points of the dimension
		/// </summary>
		protected static float endTagWidth = 0.02f;
		/// <summary>
		/// The dimension line end point offset
		/// </summary>
		protected static float lineOver = 0.01f;
	}
}
