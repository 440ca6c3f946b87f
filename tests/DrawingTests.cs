/*
 * Builds drawings in memory or from handwritten XML, then saves and reopens them through the
 * Drawing file constructor. Entities are checked through their geometry and through the
 * PropertyTable that each returns from GetProperties. Table rows are keyed by names from
 * Settings.GetString. An edit to a row reaches the entity only when UpdateEntity is called.
 */
using System;
using System.Drawing;
using System.IO;
using DXFEditor.Entities;
using Flobbster.Windows.Forms;
using Xunit;

namespace DXFEditor.Tests
{
	/// <summary>
	/// Saving and loading a drawing, and the property table that edits its entities.
	/// </summary>
	public class DrawingTests
	{
		/// <summary>
		/// A line, circle, text and ellipse are saved and reopened; saving the reopened drawing
		/// must give the same text as the first save.
		/// </summary>
		[Fact]
		public void SavedDrawingLoadsBackWithTheSameEntities()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			drawing.ActiveLayer.AddEntity(new EntityLine(new PointF(1, 2), new PointF(4, 6)));
			drawing.ActiveLayer.AddEntity(new EntityCircle(new PointF(10, 10), 3));
			drawing.ActiveLayer.AddEntity(new EntityText(new PointF(5, 5), new PointF(5, 5), "Hello", DXFspec.Justification.Left, 0.5f, 0));
			drawing.ActiveLayer.AddEntity(new EntityEllipse(new PointF(20, 20), new PointF(24, 20), 2));
			string file = TestSupport.Save(drawing);

			Drawing loaded = new Drawing(file, file, TestSupport.ProgressBar());

			Assert.Equal(4, loaded.Layers.EntityCount);
			Assert.Equal("Default", loaded.ActiveLayer.Name);
			// A drawing read from this XML format does not count as a DXF source.
			Assert.False(loaded.IsDXFSource);
			Assert.Equal(File.ReadAllText(file), File.ReadAllText(TestSupport.Save(loaded)));
		}

		[Fact]
		public void PropertyTableEditChangesItsEntity()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			EntityLine line = new EntityLine(new PointF(0, 0), new PointF(3, 4));
			drawing.ActiveLayer.AddEntity(line);
			PropertyTable table = line.GetProperties(drawing.LineTypes, false);

			// Setting a row changes only the table; UpdateEntity then writes it into the line.
			table[Settings.GetString("EndPoint") + " X"] = 6f;
			table[Settings.GetString("Color")] = 3;
			table.UpdateEntity(drawing.LineTypes);

			Assert.Equal(new PointF(6, 4), line.EndPoint);
			Assert.Equal(3, line.Color);
			// Delta follows the edited end: (6, 4) minus the start (0, 0) gives (6, 4).
			Assert.Equal(new SizeF(6, 4), (SizeF)table[Settings.GetString("Delta")]);
		}

		/// <summary>
		/// A drawing file with these blocks and, on its one layer, these entities, opened as File >
		/// Open opens it.
		/// </summary>
		private static Drawing Open(string entities, string blocks = "")
		{
			// The single layer is named 0, and the written file is opened as it stands, without a
			// save by the editor first.
			string file = TestSupport.TempFile(".xml");
			File.WriteAllText(file, "<DXFEditorDrawing entityCount=\"2\"><blocks>" + blocks + "</blocks><layers><layer><name>0</name><entities>" +
				entities + "</entities></layer></layers></DXFEditorDrawing>");
			return new Drawing(file, file, TestSupport.ProgressBar());
		}

		[Fact]
		public void ArcEndingBelowItsStartSweepsOnToItsEnd()
		{
			TestSupport.Init();
			// A start of 350 and an end of 10 must sweep forward across zero: 10 + 360 − 350 = 20
			// degrees, for an arc built in code and for one read from XML.
			EntityArc made = new EntityArc(new PointF(0, 0), 2, 350, 10);
			Drawing drawing = Open("<EntityArc><point x=\"0\" y=\"0\"/><radius>2</radius><startAngle>350</startAngle><endAngle>10</endAngle></EntityArc>");
			EntityArc loaded = (EntityArc)TestSupport.Last(drawing.ActiveLayer);

			Assert.Equal(20, ((EntityArcData)made.GetEntityData()).SweepAngle, 3);
			Assert.Equal(20, ((EntityArcData)loaded.GetEntityData()).SweepAngle, 3);
		}

		[Fact]
		public void InsertOpenedWithoutScalesHasItsBlocksSize()
		{
			TestSupport.Init();
			// The insert has no scale elements. The block's line runs from (0, 0) to (2, 1), so at
			// the insertion point (10, 0) the expected bounds are 2 by 1 at (10, 0), a scale of 1
			// on each axis.
			Drawing drawing = Open("<EntityInsert><point x=\"10\" y=\"0\"/><blockName>B</blockName></EntityInsert>",
				"<block><name>B</name><entities><EntityLine><point x=\"0\" y=\"0\"/><endPoint x=\"2\" y=\"1\"/></EntityLine></entities></block>");

			Assert.Equal(new RectangleF(10, 0, 2, 1), TestSupport.Last(drawing.ActiveLayer).GetBoundingRectangle());
		}

		[Fact]
		public void EllipsePropertiesShowItsRadii()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			EntityEllipse ellipse = new EntityEllipse(new PointF(20, 20), new PointF(24, 20), 2);
			drawing.ActiveLayer.AddEntity(ellipse);

			PropertyTable table = ellipse.GetProperties(drawing.LineTypes, false);

			// The table holds the radii as strings formatted with "f3", so the expected values are
			// formatted the same way in the current culture; 4 is the distance from the centre
			// (20, 20) to (24, 20).
			Assert.Equal(4f.ToString("f3"), table[Settings.GetString("MajorRadius")]);
			Assert.Equal(2f.ToString("f3"), table[Settings.GetString("MinorRadius")]);
		}

		[Fact]
		public void RotatedCentredTextStaysAroundItsPointWhenEdited()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			EntityText text = new EntityText(new PointF(0, 0), new PointF(10, 10), "Hello", DXFspec.Justification.MiddleCenter, 1, 0);
			drawing.ActiveLayer.AddEntity(text);
			PropertyTable table = text.GetProperties(drawing.LineTypes, false);

			// The rotation is set in the table only; UpdateEntity runs twice, and the bounds
			// checked below are those after the second run.
			table[Settings.GetString("TextRotation")] = 90f;
			table.UpdateEntity(drawing.LineTypes);
			table.UpdateEntity(drawing.LineTypes);

			// Turned upright about its point, the text reaches further along Y than along X, and its
			// middle is within a text height of the point.
			RectangleF bounds = text.GetBoundingRectangle();
			Assert.True(bounds.Height > bounds.Width, "not upright: " + bounds);
			// (10, 10) is the second point given to the constructor, around which the
			// middle-centred text must stay.
			Assert.True(Math.Abs(bounds.X + bounds.Width / 2 - 10) < 1 && Math.Abs(bounds.Y + bounds.Height / 2 - 10) < 1, "not around (10, 10): " + bounds);
		}

		[Fact]
		public void DimensionMeasuresTheSpanAlongItsLine()
		{
			TestSupport.Init();
			// From (0, 0) to (3, 4), with the dimension line above or beside the second point.
			EntityDimension horizontal = new EntityDimension(new PointF(0, 0), new PointF(3, 4), new PointF(3, 6));
			EntityDimension vertical = new EntityDimension(new PointF(0, 0), new PointF(3, 4), new PointF(5, 4));

			// Orientation follows where the third point lies. (3, 6) is above (3, 4), giving
			// horizontal and the x span 3. (5, 4) is beside it, giving vertical and the y span 4.
			Assert.Equal(DimOrientation.Horizontal, horizontal.Orientation);
			Assert.Equal(3, horizontal.Measure, 3);
			Assert.Equal(DimOrientation.Vertical, vertical.Orientation);
			Assert.Equal(4, vertical.Measure, 3);
		}
	}
}
