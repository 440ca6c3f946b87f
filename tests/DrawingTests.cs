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

			table[Settings.GetString("EndPoint") + " X"] = 6f;
			table[Settings.GetString("Color")] = 3;
			table.UpdateEntity(drawing.LineTypes);

			Assert.Equal(new PointF(6, 4), line.EndPoint);
			Assert.Equal(3, line.Color);
			Assert.Equal(new SizeF(6, 4), (SizeF)table[Settings.GetString("Delta")]);
		}
	}
}
