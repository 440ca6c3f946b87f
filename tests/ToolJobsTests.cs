using System;
using System.Drawing;
using System.Windows.Forms;
using DXFEditor.Controls;
using DXFEditor.Entities;
using DXFEditor.Tools;
using Xunit;

namespace DXFEditor.Tests
{
	/// <summary>
	/// The drawing tools, the dimension tool and the pointer as the main window joins them: File >
	/// New, a toolbar button, then mouse events on the main view.
	/// </summary>
	public class ToolJobsTests : IDisposable
	{
		private readonly FormMain form;
		private readonly EditorControl editor;
		private readonly ViewArea view;
		private readonly Drawing drawing;

		public ToolJobsTests()
		{
			drawing = TestSupport.NewDrawing(out form, out editor);
			view = TestSupport.Field<ViewArea>(editor, "viewAreaMain");
		}

		public void Dispose()
		{
			form.Dispose();
		}

		#region Helpers

		private void Button(string name)
		{
			TestSupport.Field<ToolStripButton>(editor, name).PerformClick();
		}

		private void Escape()
		{
			TestSupport.Call(view, "ViewArea_KeyDown", view, new KeyEventArgs(Keys.Escape));
		}

		private PointF Model(int x, int y)
		{
			return view.ViewToModel(new Point(x, y));
		}

		private static void Near(PointF expected, PointF actual)
		{
			Assert.True(Math.Abs(expected.X - actual.X) < 0.01 && Math.Abs(expected.Y - actual.Y) < 0.01,
				expected + " expected, got " + actual);
		}

		/// <summary>
		/// Two lines added as a loaded drawing has them, drawn once so the view can hit them.
		/// </summary>
		private EntityLine[] TwoLines()
		{
			EntityLine[] lines = { new EntityLine(Model(40, 40), Model(140, 40)), new EntityLine(Model(40, 140), Model(140, 140)) };
			drawing.ActiveLayer.AddEntity(lines[0]);
			drawing.ActiveLayer.AddEntity(lines[1]);
			view.DoPainting();
			Button("toolStripButtonPointer");
			return lines;
		}

		#endregion

		#region Job 5: drawing tools

		[Fact]
		public void LineToolPlacesALineWithTwoClicks()
		{
			Button("toolStripButtonInsertLine");
			TestSupport.Click(view, 50, 50);
			TestSupport.Click(view, 150, 100);

			EntityLine line = Assert.IsType<EntityLine>(TestSupport.Last(drawing.ActiveLayer));
			Near(Model(50, 50), line.StartPoint);
			Near(Model(150, 100), line.EndPoint);
			Assert.IsType<ToolPointer>(view.ActiveTool);
		}

		[Fact]
		public void RectangleToolPlacesAClosedRectangleFromTwoCorners()
		{
			Button("toolStripButtonInsertRectangle");
			TestSupport.Click(view, 50, 50);
			TestSupport.Click(view, 150, 100);

			EntityPolyLineData data = (EntityPolyLineData)TestSupport.Last(drawing.ActiveLayer).GetEntityData();
			Assert.True(data.Closed);
			Assert.Equal(4, data.Points.Count);
			Near(Model(50, 100), (PointF)data.Points[0]);
			Near(Model(150, 100), (PointF)data.Points[1]);
			Near(Model(150, 50), (PointF)data.Points[2]);
		}

		[Fact]
		public void PolylineToolAddsAVertexPerClickAndARightClickClosesIt()
		{
			Button("toolStripButtonInsertPolyline");
			TestSupport.Click(view, 50, 50);
			TestSupport.Click(view, 150, 50);
			TestSupport.Click(view, 150, 120);
			TestSupport.Click(view, 100, 150, MouseButtons.Right);

			EntityPolyLineData data = (EntityPolyLineData)TestSupport.Last(drawing.ActiveLayer).GetEntityData();
			Assert.True(data.Closed);
			Assert.Equal(3, data.Points.Count);
			Near(Model(150, 120), (PointF)data.Points[2]);
		}

		[Fact]
		public void CircleToolTakesCentreThenRadius()
		{
			Button("toolStripButtonInsertCircle");
			TestSupport.Click(view, 100, 100);
			TestSupport.Click(view, 160, 100);

			EntityCircle circle = Assert.IsType<EntityCircle>(TestSupport.Last(drawing.ActiveLayer));
			Near(Model(100, 100), circle.Location);
			Assert.Equal(view.ViewToModel(60f), circle.Radius, 2);
		}

		[Fact]
		public void ArcToolTakesCentreStartAndEndAndRepaintsSoTheArcCanBeSnapped()
		{
			Button("toolStripButtonInsertArc");
			TestSupport.Click(view, 100, 100);
			TestSupport.Click(view, 160, 100);
			TestSupport.Click(view, 100, 40);

			EntityArcData data = (EntityArcData)TestSupport.Last(drawing.ActiveLayer).GetEntityData();
			Near(Model(100, 100), data.Point);
			Assert.Equal(0, data.StartAngle, 1);
			Assert.Equal(90, data.SweepAngle, 1);
			// The view was repainted with the arc, so its centre is a snap point there at once.
			PointF snap;
			SnapPointType type;
			Entity entity;
			Assert.True(drawing.GetSnapPoint(view, Model(102, 102), view.ViewToModel(10f), out snap, out type, out entity));
			Assert.Equal(SnapPointType.Center, type);
		}

		[Fact]
		public void EllipseToolTakesTheAxisThenTheOtherHalfAxis()
		{
			Button("toolStripButtonInsertEllipse");
			TestSupport.Click(view, 50, 100);
			TestSupport.Click(view, 150, 100);
			TestSupport.Click(view, 100, 80);

			EntityEllipseData data = (EntityEllipseData)TestSupport.Last(drawing.ActiveLayer).GetEntityData();
			Near(Model(100, 100), data.Point);
			Near(Model(150, 100), data.EndPoint);
			// The ratio is the major half axis over the minor one: 50 over 20 pixels.
			Assert.Equal(2.5, data.Ratio, 2);
		}

		[Fact]
		public void NewPointsSnapToEndMidAndCentrePoints()
		{
			EntityLine line = new EntityLine(Model(50, 50), Model(150, 100));
			EntityCircle circle = new EntityCircle(Model(250, 80), view.ViewToModel(30f));
			drawing.ActiveLayer.AddEntity(line);
			drawing.ActiveLayer.AddEntity(circle);
			view.DoPainting();

			Button("toolStripButtonInsertLine");
			TestSupport.Click(view, 153, 102);
			TestSupport.Click(view, 103, 73);
			EntityLine snapped = (EntityLine)TestSupport.Last(drawing.ActiveLayer);
			Assert.Equal(line.EndPoint, snapped.StartPoint);
			Near(new PointF((line.StartPoint.X + line.EndPoint.X) / 2, (line.StartPoint.Y + line.EndPoint.Y) / 2), snapped.EndPoint);

			Button("toolStripButtonInsertLine");
			TestSupport.Click(view, 247, 83);
			TestSupport.Click(view, 300, 150);
			Assert.Equal(circle.Location, ((EntityLine)TestSupport.Last(drawing.ActiveLayer)).StartPoint);
		}

		[Fact]
		public void ChangingOrCancellingAToolBeforeItsFirstClickGoesBackToThePointer()
		{
			// Each new tool repaints the view, which draws the previous tool's empty preview.
			Button("toolStripButtonInsertPolyline");
			Button("toolStripButtonInsertCircle");
			Button("toolStripButtonInsertPolyline");
			Escape();

			Assert.IsType<ToolPointer>(view.ActiveTool);
			Assert.Equal(0, drawing.Layers.EntityCount);
		}

		#endregion

		#region Job 6: dimension tool

		[Fact]
		public void DimensionToolMeasuresTwoPointsOnItsOwnLayer()
		{
			Button("toolStripButtonDimension");
			TestSupport.Click(view, 50, 100);
			TestSupport.Click(view, 150, 100);
			TestSupport.Click(view, 100, 60);

			Layer layer = drawing.GetLayerByName(Settings.GetString("LayerDimensions"));
			EntityDimension dimension = Assert.IsType<EntityDimension>(TestSupport.Last(layer));
			Near(Model(50, 100), dimension.FirstPoint);
			Near(Model(150, 100), dimension.SecondPoint);
			Assert.Equal(DimOrientation.Horizontal, dimension.Orientation);
			Near(new PointF(dimension.SecondPoint.X, Model(100, 60).Y), dimension.LineDefPoint);
			// Centimetres, no decimals, with the default settings.
			Assert.Equal((dimension.Measure * 100).ToString("f0"), dimension.Text);
		}

		[Fact]
		public void DimensionPlacedBesideItsPointsMeasuresVerticallyAndKeepsThatOrientation()
		{
			Button("toolStripButtonDimension");
			TestSupport.Click(view, 50, 100);
			TestSupport.Click(view, 150, 120);
			TestSupport.Click(view, 200, 110);

			EntityDimension dimension = (EntityDimension)TestSupport.Last(drawing.GetLayerByName(Settings.GetString("LayerDimensions")));
			Assert.Equal(DimOrientation.Vertical, dimension.Orientation);
			Near(Model(200, 120), dimension.LineDefPoint);
			// A saved dimension gets its orientation back from this: equal Y means vertical.
			Assert.Equal(dimension.SecondPoint.Y, dimension.LineDefPoint.Y);
		}

		#endregion

		#region Job 7: pointer

		[Fact]
		public void PointerSelectsMovesAndDeletesEntities()
		{
			EntityLine[] lines = TwoLines();
			PointF start = lines[0].StartPoint;

			TestSupport.Click(view, 70, 40);
			Assert.Equal(new Entity[] { lines[0] }, drawing.GetSelectedList());
			TestSupport.Drag(view, 70, 40, 90, 50);
			Near(new PointF(start.X + view.ViewToModel(20f), start.Y - view.ViewToModel(10f)), lines[0].StartPoint);

			Button("toolStripButtonDeleteEntity");
			Assert.True(lines[0].Deleted);
			Assert.Equal(1, drawing.Layers.EntityCount);

			TestSupport.Drag(view, 20, 120, 160, 160);
			Assert.Equal(new Entity[] { lines[1] }, drawing.GetSelectedList());
			TestSupport.Field<ToolStripMenuItem>(editor, "deleteToolStripMenuItem").PerformClick();
			Assert.Equal(0, drawing.Layers.EntityCount);
		}

		[Fact]
		public void EscapeAndAClickOnEmptySpaceClearTheSelectionAndDisableDelete()
		{
			TwoLines();
			ToolStripButton delete = TestSupport.Field<ToolStripButton>(editor, "toolStripButtonDeleteEntity");

			TestSupport.Click(view, 70, 40);
			TestSupport.Click(view, 70, 140);
			Assert.Equal(2, drawing.GetSelectedList().Count);
			Escape();
			Assert.Empty(drawing.GetSelectedList());
			Assert.False(delete.Enabled);

			TestSupport.Click(view, 70, 40);
			Assert.True(delete.Enabled);
			TestSupport.Click(view, 300, 300);
			Assert.Empty(drawing.GetSelectedList());
			Assert.False(delete.Enabled);
		}

		[Fact]
		public void WindowDraggedRightSelectsWhatItHoldsAndDraggedLeftWhatItCrosses()
		{
			EntityLine[] lines = TwoLines();

			TestSupport.Drag(view, 20, 20, 100, 60);
			Assert.Empty(drawing.GetSelectedList());
			TestSupport.Drag(view, 100, 60, 20, 20);
			Assert.Equal(new Entity[] { lines[0] }, drawing.GetSelectedList());
		}

		[Fact]
		public void ShiftWindowRemovesFromTheSelectionAndLeavesTheRest()
		{
			EntityLine[] lines = TwoLines();
			Assert.Equal(Settings.SelectShiftUsage.Remove, Settings.selectShiftUsage);
			lines[0].Selected = true;
			lines[1].Selected = true;

			drawing.PerformSelection(view.ViewToModel(new Rectangle(20, 20, 140, 40)), view, true, false);

			Assert.Equal(new Entity[] { lines[1] }, drawing.GetSelectedList());
		}

		[Fact]
		public void DraggingAGripMovesOnlyItsPointAndEscapeCancelsTheDrag()
		{
			EntityPolyLine polyLine = new EntityPolyLine();
			polyLine.AddPoint(Model(40, 40));
			polyLine.AddPoint(Model(140, 40));
			polyLine.AddPoint(Model(140, 140));
			drawing.ActiveLayer.AddEntity(polyLine);
			view.DoPainting();
			Button("toolStripButtonPointer");
			TestSupport.Click(view, 90, 40);

			TestSupport.Click(view, 140, 40);
			TestSupport.Click(view, 180, 60);
			EntityPolyLineData data = (EntityPolyLineData)polyLine.GetEntityData();
			Near(Model(40, 40), (PointF)data.Points[0]);
			Near(Model(180, 60), (PointF)data.Points[1]);
			Near(Model(140, 140), (PointF)data.Points[2]);

			TestSupport.Click(view, 140, 140);
			TestSupport.Mouse(view, "OnMouseMove", MouseButtons.None, 200, 200);
			Escape();
			Near(Model(140, 140), (PointF)((EntityPolyLineData)polyLine.GetEntityData()).Points[2]);
		}

		#endregion
	}
}
