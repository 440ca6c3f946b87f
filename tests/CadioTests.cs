using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DXFEditor.Controls;
using DXFEditor.Entities;
using Xunit;

namespace DXFEditor.Tests
{
	/// <summary>
	/// DXF import and export through the CADIO stand-in (stubs/CADIO), as EditorControl's openDXF
	/// and saveDXF join it with the drawing's XML.
	/// </summary>
	public class CadioTests
	{
		private const string Tables =
			"0|TABLE|2|LTYPE|0|LTYPE|2|CONTINUOUS|70|0|3|Solid|72|65|73|0|40|0|" +
			"0|LTYPE|2|DASHED|70|0|3|Dashed|72|65|73|2|40|0.75|49|0.5|49|-0.25|0|ENDTAB|" +
			"0|TABLE|2|LAYER|0|LAYER|2|0|70|0|62|7|6|CONTINUOUS|0|LAYER|2|Walls|70|0|62|1|6|DASHED|" +
			"0|LAYER|2|Hidden|70|1|62|-3|6|CONTINUOUS|0|ENDTAB";

		private const string Door = "0|BLOCK|8|0|2|Door|70|0|10|0|20|0|0|LINE|8|0|10|0|20|0|11|1|21|0|0|ENDBLK|8|0";

		/// <summary>
		/// A DXF file from group codes and values separated by '|'.
		/// </summary>
		private static string Dxf(string entities, string tables = "", string blocks = "")
		{
			string file = TestSupport.TempFile(".dxf");
			File.WriteAllText(file, Section("TABLES", tables) + Section("BLOCKS", blocks) + Section("ENTITIES", entities) + "0\nEOF\n");
			return file;
		}

		private static string Section(string name, string groups)
		{
			return groups == "" ? "" : "0\nSECTION\n2\n" + name + "\n" + groups.Replace('|', '\n') + "\n0\nENDSEC\n";
		}

		private static string ToXml(string dxf, string xml = null)
		{
			xml = xml ?? TestSupport.TempFile(".xml");
			Assert.True(EditorControl.ConvertDxfToXml(dxf, xml, IntPtr.Zero));
			return xml;
		}

		private static string ToDxf(string xml)
		{
			string dxf = TestSupport.TempFile(".dxf");
			Assert.True(EditorControl.ConvertXmlToDxf(xml, dxf, IntPtr.Zero));
			return dxf;
		}

		/// <summary>
		/// The drawing as Drawing.SaveToStream writes it, as saveDXF does into out.xml.
		/// </summary>
		private static string Save(Drawing drawing)
		{
			return TestSupport.Save(drawing, EditorControl.ProgressBarUsage.DXF);
		}

		private static XmlDocument Read(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(xml);
			return doc;
		}

		[Fact]
		public void OpenedDxfLoadsItsLayersAndEntities()
		{
			TestSupport.Init();
			string dxf = Dxf("0|LINE|8|Walls|62|3|6|DASHED|10|1.5|20|2.25|11|10|21|20|0|CIRCLE|8|Hidden|10|5|20|5|40|2.5|" +
				"0|INSERT|8|Walls|2|Door|10|30|20|30|41|2|42|2|0|POINT|8|Walls|10|1|20|1", Tables, Door);
			// openDXF converts into in.xml beside the program, with a backslash before the name.
			string xml = ToXml(dxf, Settings.applicationDirectory + @"\in.xml");

			Drawing drawing = new Drawing(xml, dxf, TestSupport.ProgressBar(EditorControl.ProgressBarUsage.DXF));

			Assert.True(drawing.IsDXFSource);
			Assert.Equal(2, drawing.Layers.Count);
			Layer walls = drawing.Layers[0], hidden = drawing.Layers[1];
			Assert.Equal(new object[] { "Walls", 1, "DASHED", true, 2 }, new object[] { walls.Name, walls.Color, walls.LineType.Name, walls.Visible, walls.EntityCount });
			Assert.Equal(new object[] { "Hidden", 3, "Solid", false, true, 1 }, new object[] { hidden.Name, hidden.Color, hidden.LineType.Name, hidden.Visible, hidden.Frozen, hidden.EntityCount });
			XmlNode line = Read(Save(drawing)).SelectSingleNode("//layer[name='Walls']/entities/EntityLine");
			Assert.Equal("1.50 2.25 10.00 20.00 3 DASHED", string.Join(" ", line["point"].Attributes["x"].Value, line["point"].Attributes["y"].Value,
				line["endPoint"].Attributes["x"].Value, line["endPoint"].Attributes["y"].Value, line["color"].InnerText, line["lineType"].InnerText));
			Assert.Equal(0.5f, drawing.LineTypes["DASHED"].Elements[0]);
		}

		[Fact]
		public void SavedDxfOpensAgainWithTheSameLayersAndEntities()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			Layer walls = drawing.GetLayerByName("Walls");
			walls.Color = 1;
			walls.Visible = false;
			walls.LineTypeIndex = drawing.LineTypes.GetLineTypeIndex("Dash");
			EntityLine line = new EntityLine(new PointF(1, 2), new PointF(4, 6));
			line.Color = 3;
			line.LineType = drawing.LineTypes.GetLineTypeIndex("DashDot");
			EntityCircle circle = new EntityCircle(new PointF(10, 10), 3);
			circle.LineType = DXFspec.LINETYPE_BYBLOCK;
			drawing.ActiveLayer.AddEntity(line);
			drawing.ActiveLayer.AddEntity(circle);
			drawing.ActiveLayer.AddEntity(new EntityText(new PointF(5, 5), new PointF(0, 0), "Hello", DXFspec.Justification.Left, 0.5f, 30));
			walls.AddEntity(new EntityArc(new PointF(0, 0), 2, 30, 120));
			walls.AddEntity(new EntityEllipse(new PointF(20, 20), new PointF(24, 20), 2));
			walls.AddEntity(new EntityPolyLine(new RectangleF(0, 0, 4, 3)));
			walls.AddEntity(new EntityDimension(new PointF(0, 0), new PointF(8, 0), new PointF(8, 3)));
			string saved = Save(drawing);

			Drawing opened = new Drawing(ToXml(ToDxf(saved)), "drawing.dxf", TestSupport.ProgressBar(EditorControl.ProgressBarUsage.DXF));

			// DXF needs a positive text width factor; a new text has 0, which nothing reads. A layer
			// from a DXF has its name as its internal name, one made in the editor has none.
			XmlDocument before = Read(saved), after = Read(Save(opened));
			foreach (XmlDocument doc in new[] { before, after })
				foreach (XmlNode node in doc.SelectNodes("//widthFactor | //internalName"))
					node.ParentNode.RemoveChild(node);
			Assert.Equal(before.SelectSingleNode("//layers").OuterXml, after.SelectSingleNode("//layers").OuterXml);
			Assert.Equal(before.SelectSingleNode("//bounds").OuterXml, after.SelectSingleNode("//bounds").OuterXml);
		}

		[Fact]
		public void IndexLayerNumbersTheHsLayerOfAnOpenedDxf()
		{
			// A small shape first and a larger one; neither has a serial, so the larger is number 1.
			string dxf = Dxf("0|LWPOLYLINE|8|hs|90|4|70|1|10|20|20|0|10|24|20|0|10|24|20|4|10|20|20|4|0|LWPOLYLINE|8|hs|90|4|70|1|10|0|20|0|10|10|20|0|10|10|20|10|10|0|20|10");
			EditorControl editor;
			FormMain form = TestSupport.OpenMainWindow(out editor);
			try
			{
				TestSupport.Call(editor, "openFile", dxf);
				Drawing drawing = TestSupport.Field<Drawing>(editor, "drawing");
				ToolStripButton button = TestSupport.Field<ToolStripButton>(editor, "toolStripButtonIndexLayer");
				// Shown as the editor shows it when Settings.xml has ShowKitchenTools true.
				button.Visible = true;

				TestSupport.WhileModal(() => button.PerformClick(), dialog =>
				{
					TestSupport.Find<TextBox>(dialog, "textBoxTextValue").Text = "Room";
					TestSupport.Find<Button>(dialog, "buttonOK").PerformClick();
				});

				// Each shape's number, its two diagonal lines and its circle; number 2's circle last.
				Layer labels = drawing.GetLayerByName(Settings.GetString("LayerLabels"));
				Assert.Equal(8, labels.EntityCount);
				RectangleF circle = TestSupport.Last(labels).GetBoundingRectangle();
				Assert.True(new RectangleF(20, 0, 4, 4).Contains(circle.X + circle.Width / 2, circle.Y + circle.Height / 2));
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void OpenedDxfBoundsTakeATextsSecondPointOnlyWhenItsJustificationUsesIt()
		{
			// A left text, which has no second point, and a centred text placed at its second point.
			string dxf = Dxf("0|LINE|8|PLAN|10|5000|20|3000|11|5300|21|3000|0|LINE|8|PLAN|10|5000|20|3000|11|5000|21|3200|" +
				"0|TEXT|8|0|10|5020|20|3020|40|12|1|Plan 1|0|TEXT|8|0|10|5350|20|3100|40|12|1|North|72|1|11|5400|21|3100");
			EditorControl editor;
			FormMain form = TestSupport.OpenMainWindow(out editor);
			try
			{
				TestSupport.Call(editor, "openFile", dxf);

				Assert.Equal(new RectangleF(5000, 3000, 400, 200), TestSupport.Field<Drawing>(editor, "drawing").Bounds);
			}
			finally
			{
				form.Dispose();
			}
		}

		/// <summary>
		/// Whether the bitmap has a light pixel within two pixels of the point.
		/// </summary>
		private static bool Drawn(Bitmap bitmap, Point point)
		{
			for (int x = point.X - 2; x <= point.X + 2; x++)
				for (int y = point.Y - 2; y <= point.Y + 2; y++)
					if (bitmap.GetPixel(x, y).GetBrightness() > 0.5f)
						return true;
			return false;
		}

		[Fact]
		public void BlockInsertsAreDrawnMovedRotatedAndScaled()
		{
			// A block of a line from (0, 0) to (2, 0) and a circle of radius 1 at (2, 1), inserted
			// at (0, 0), and at (10, 0) scaled by 2 and rotated by 45 degrees.
			string dxf = Dxf("0|INSERT|8|0|2|B|10|0|20|0|0|INSERT|8|0|2|B|10|10|20|0|41|2|42|2|50|45", "",
				"0|BLOCK|8|0|2|B|70|0|10|0|20|0|0|LINE|8|0|10|0|20|0|11|2|21|0|0|CIRCLE|8|0|10|2|20|1|40|1|0|ENDBLK|8|0");
			EditorControl editor;
			FormMain form = TestSupport.OpenMainWindow(out editor);
			try
			{
				TestSupport.Call(editor, "openFile", dxf);
				ViewArea view = TestSupport.Field<ViewArea>(editor, "viewAreaMain");
				Bitmap bitmap = view.BackBuffer.GetViewBitmap();

				// The plain insert: the line's middle, and the circle's top and right.
				foreach (PointF point in new[] { new PointF(1, 0), new PointF(2, 2), new PointF(3, 1) })
					Assert.True(Drawn(bitmap, view.ModelToView(point)), "nothing at " + point);
				// The other: the line runs to (12.83, 2.83); the circle, of radius 2, is at (11.41, 4.24).
				foreach (PointF point in new[] { new PointF(11.41f, 1.41f), new PointF(11.41f, 6.24f), new PointF(9.41f, 4.24f), new PointF(13.41f, 4.24f) })
					Assert.True(Drawn(bitmap, view.ModelToView(point)), "nothing at " + point);
			}
			finally
			{
				form.Dispose();
			}
		}

		/// <summary>
		/// Each entity kind read from DXF into the drawing's XML, then written to DXF and read back
		/// to the same XML.
		/// </summary>
		[Theory]
		[InlineData("0|LINE|8|A|10|1.5|20|2.25|11|10|21|20", "EntityLine", "point/@x=1.5;endPoint/@y=20")]
		[InlineData("0|CIRCLE|8|A|10|5|20|5|40|2.5", "EntityCircle", "point/@y=5;radius=2.5")]
		[InlineData("0|ARC|8|A|10|0|20|0|40|3|50|300|51|60", "EntityArc", "startAngle=300;endAngle=420")]
		[InlineData("0|ELLIPSE|8|A|10|20|20|20|11|0|21|4|40|0.5|41|0|42|6.2832", "EntityEllipse", "endPoint/@x=20;endPoint/@y=24;ratio=2")]
		[InlineData("0|LWPOLYLINE|8|A|90|3|70|1|10|0|20|0|10|4|20|0|10|4|20|3", "EntityPolyLine", "closed=True;count(points/point)=3")]
		[InlineData("0|POLYLINE|8|A|66|1|70|0|0|VERTEX|8|A|10|1|20|1|0|VERTEX|8|A|10|2|20|3|0|SEQEND|8|A", "EntityPolyLine", "closed=False;points/point[2]/@y=3")]
		[InlineData("0|TEXT|8|A|10|1|20|1|40|2.5|1|Hello|50|30", "EntityText", "text=Hello;rotationAngle=30;justification=0;height=2.5")]
		[InlineData("0|TEXT|8|A|10|1|20|1|11|7|21|8|40|2|1|Mid|72|1|73|2", "EntityText", "justification=513;secondPoint/@x=7")]
		[InlineData("0|MTEXT|8|A|10|3|20|4|40|1.5|71|7|1|Two\\Plines", "EntityText", "text=Two\nlines;justification=256;secondPoint/@y=4")]
		[InlineData("0|INSERT|8|A|2|Door|10|30|20|30|41|2|42|3|50|45", "EntityInsert", "blockName=Door;scaleY=3;rotationAngle=45")]
		[InlineData("0|DIMENSION|8|A|10|15|20|10.0001|11|15|21|5|70|32|1|<>|13|12|23|0|14|12|24|10|50|90", "EntityDimension", "linePoint/@y=10;rotationAngle=90;text=")]
		public void EntityKindConvertsBothWays(string entity, string kind, string expected)
		{
			TestSupport.Init();
			string xml = ToXml(Dxf(entity + "|0|POINT|8|A|10|1|20|1", "", Door));

			XmlNodeList entities = Read(xml).SelectNodes("//layer/entities/*");
			Assert.Equal(1, entities.Count);
			Assert.Equal(kind, entities[0].Name);
			foreach (string pair in expected.Split(';'))
			{
				string[] parts = pair.Split('=');
				Assert.Equal(parts[1], entities[0].CreateNavigator().Evaluate("string(" + parts[0] + ")"));
			}
			Assert.Equal(File.ReadAllText(xml), File.ReadAllText(ToXml(ToDxf(xml))));
		}

		[Fact]
		public void ColoursAndLineTypesKeepByLayerAndByBlock()
		{
			TestSupport.Init();
			string xml = ToXml(Dxf("0|LINE|8|Walls|10|0|20|0|11|1|21|1|0|LINE|8|Walls|62|0|6|BYBLOCK|10|0|20|0|11|1|21|1|" +
				"0|LINE|8|Walls|62|5|6|dashed|10|0|20|0|11|1|21|1|0|LINE|8|Walls|6|NONE|10|0|20|0|11|1|21|1", Tables));

			XmlNodeList lines = Read(xml).SelectNodes("//EntityLine");
			string[] found = new string[lines.Count];
			for (int i = 0; i < lines.Count; i++)
				found[i] = lines[i]["color"].InnerText + " " + lines[i]["lineType"].InnerText;
			Assert.Equal(new[] { "256 ByLayer", "0 ByBlock", "5 DASHED", "256 ByLayer" }, found);
			Assert.Equal(File.ReadAllText(xml), File.ReadAllText(ToXml(ToDxf(xml))));
		}

		[Fact]
		public void TallEllipseAndTextOfTwoLinesWriteAsDxfHasThem()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			// A ratio under 1 makes the minor axis the longer one; DXF keeps ratios up to 1.
			drawing.ActiveLayer.AddEntity(new EntityEllipse(new PointF(0, 0), new PointF(2, 0), 0.5f));
			drawing.ActiveLayer.AddEntity(new EntityText(new PointF(1, 1), new PointF(1, 1), "One\nTwo", DXFspec.Justification.TopLeft, 1, 0));

			XmlDocument doc = Read(ToXml(ToDxf(Save(drawing))));

			XmlNode ellipse = doc.SelectSingleNode("//EntityEllipse");
			Assert.Equal("0 4 2", ellipse["endPoint"].Attributes["x"].Value + " " + ellipse["endPoint"].Attributes["y"].Value + " " + ellipse["ratio"].InnerText);
			Assert.Equal("One\nTwo 768", doc.SelectSingleNode("//EntityText/text").InnerText + " " + doc.SelectSingleNode("//EntityText/justification").InnerText);
		}

		[Theory]
		[InlineData(null)]
		[InlineData("Not a drawing at all\n")]
		[InlineData("<?xml version=\"1.0\"?><other/>")]
		public void UnreadableFileReturnsFalseAndWritesNothing(string content)
		{
			TestSupport.Init();
			string input = TestSupport.TempFile(".in"), dxf = TestSupport.TempFile(".dxf"), xml = TestSupport.TempFile(".xml");
			if (content != null)
				File.WriteAllText(input, content);

			Assert.False(EditorControl.ConvertDxfToXml(input, xml, IntPtr.Zero));
			Assert.False(EditorControl.ConvertXmlToDxf(input, dxf, IntPtr.Zero));
			Assert.False(File.Exists(xml) || File.Exists(dxf));
		}
	}
}
