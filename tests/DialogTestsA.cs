/*
 * Drives the editor's dialogs the way its tools and buttons open them. Each test starts with
 * TestSupport.Init and answers a modal dialog through TestSupport.WhileModal, which runs the
 * opening action and hands the shown form to a handler that fills fields and presses buttons.
 * Results are checked mostly by saving the drawing to XML and querying it, so the checks read what
 * the program would write. MainView gives a hosted view with a fixed zoom and origin, so a pixel
 * click lands on a known model point in every test that uses it.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DXFEditor.Controls;
using DXFEditor.Entities;
using DXFEditor.Forms;
using DXFEditor.Tools;
using Xunit;

namespace DXFEditor.Tests
{
	/// <summary>
	/// The text, reference-label, colour, index-layer, magnifier and about dialogs, opened as the
	/// editor and its tools open them.
	/// </summary>
	public class DialogTestsA
	{
		/// <summary>
		/// Finds the button by its control name and clicks it through PerformClick, so the dialog's
		/// own Click handler runs.
		/// </summary>
		private static void Press(Control parent, string button)
		{
			TestSupport.Find<Button>(parent, button).PerformClick();
		}

		/// <summary>
		/// A click at (x, y) on the control, as the mouse gives it.
		/// </summary>
		private static void Click(Control control, int x, int y)
		{
			// OnMouseClick is protected on Control, so it is reached by name through
			// TestSupport.Call rather than by real mouse input.
			TestSupport.Call(control, "OnMouseClick", Left(x, y));
		}

		private static MouseEventArgs Left(int x, int y)
		{
			// Left button, one click, no wheel delta; tools and controls get the same arguments a
			// real press would give.
			return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
		}

		/// <summary>
		/// A shown 400 x 300 main view on the drawing, 10 pixels a unit, origin at 0, 0.
		/// </summary>
		private static ViewArea MainView(Drawing drawing, out Form host)
		{
			// A plain form hosts the view so the view can be shown and sized without the main
			// window.
			host = new Form();
			host.ClientSize = new Size(400, 300);
			ViewArea view = new ViewArea();
			view.Dock = DockStyle.Fill;
			host.Controls.Add(view);
			// The host is shown before the drawing is attached and the zoom and origin are set.
			host.Show();
			drawing.AttachView(view);
			// At 10 pixels a unit, a move of 20 pixels is 2 model units; the magnifier test relies
			// on this when it expects the origin to shift by 2 and 1.
			view.Zoom = 10;
			view.Origin = new PointF(0, 0);
			return view;
		}

		/// <summary>
		/// The drawing as the program saves it.
		/// </summary>
		private static XmlDocument Saved(Drawing drawing)
		{
			XmlDocument doc = new XmlDocument();
			// Saves afresh on each call, so the document always reflects the drawing as it stands
			// at that moment.
			doc.Load(TestSupport.Save(drawing));
			return doc;
		}

		/// <summary>
		/// The entities saved on the layer, each as its element name and, for a text, ":" and
		/// its text.
		/// </summary>
		private static string Entities(Drawing drawing, string layer)
		{
			string result = "";
			// The layer name is spliced into the XPath as it is, inside single quotes.
			foreach (XmlNode node in Saved(drawing).SelectNodes("//layer[name='" + layer + "']/entities/*"))
				result += node.Name.Replace("Entity", "") + (node["text"] != null ? ":" + node["text"].InnerText : "") + " ";
			// Each entry ends in a space, which Trim drops at the end; an empty layer gives "".
			// For example, a polyline then a text "A" give "PolyLine Text:A".
			return result.Trim();
		}

		/// <summary>
		/// Answers FormTextRef: tag (none when null), text and OK.
		/// </summary>
		private static void AnswerTextRef(Form form, string tag, string text)
		{
			// A null tag unchecks the tag box, so the dialog places the label without a tag.
			TestSupport.Find<CheckBox>(form, "checkBoxUseTag").Checked = tag != null;
			TestSupport.Find<TextBox>(form, "textBoxTagValue").Text = tag;
			TestSupport.Find<ComboBox>(form, "comboBoxTextValue").Text = text;
			Press(form, "buttonOK");
		}

		[Fact]
		public void TextToolPlacesTheTextAtTheClickedPoint()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			Form host;
			ViewArea view = MainView(drawing, out host);
			ToolText tool = new ToolText(view);

			// The mouse-down opens the text dialog modally; the handler fills text, height and
			// rotation and confirms it.
			TestSupport.WhileModal(() => tool.OnMouseDown(Left(50, 250)), form =>
			{
				TestSupport.Find<TextBox>(form, "textBoxTextValue").Text = "Hello";
				TestSupport.Find<NumericUpDown>(form, "numericUpDownHeight").Value = 1.5m;
				TestSupport.Find<NumericUpDown>(form, "numericUpDownRotation").Value = 30;
				Press(form, "buttonOK");
			});

			XmlNode text = Saved(drawing).SelectSingleNode("//layer[name='Default']/entities/EntityText");
			// The expected position comes from the view's own conversion of the same pixel, so the
			// test makes no assumption about axis direction.
			PointF clicked = view.ViewToModel(new Point(50, 250));
			Assert.Equal("Hello", text["text"].InnerText);
			Assert.Equal("1.50", text["height"].InnerText);
			Assert.Equal("30.00", text["rotationAngle"].InnerText);
			// FloatToXml gives the same formatting the saved file uses, as the "1.50" and "30.00"
			// checks show for height and rotation.
			Assert.Equal(Utils.FloatToXml(clicked.X), text["point"].GetAttribute("x"));
			Assert.Equal(Utils.FloatToXml(clicked.Y), text["point"].GetAttribute("y"));
			host.Close();
		}

		[Fact]
		public void TextToolCancelPlacesNothing()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			Form host;
			ViewArea view = MainView(drawing, out host);
			ToolText tool = new ToolText(view);

			// Cancelling the dialog must leave every layer empty.
			TestSupport.WhileModal(() => tool.OnMouseDown(Left(50, 250)), form => Press(form, "buttonCancel"));

			Assert.Equal(0, drawing.Layers.EntityCount);
			host.Close();
		}

		[Fact]
		public void TextRefToolPlacesTaggedLabelAndLegendEntry()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			Form host;
			ViewArea view = MainView(drawing, out host);
			ToolTextRef tool = new ToolTextRef(view);

			// The first click opens the dialog; the second click, with no dialog, completes the
			// label.
			TestSupport.WhileModal(() => tool.OnMouseDown(Left(100, 200)), form => AnswerTextRef(form, "A", "Valve"));
			tool.OnMouseDown(Left(200, 100));

			// The labels layer gets a polyline and the tag text, while the legend layer gets "tag
			// - text".
			Assert.Equal("PolyLine Text:A", Entities(drawing, Settings.GetString("LayerLabels")));
			Assert.Equal("Text:A - Valve", Entities(drawing, Settings.GetString("LayerLegend")));
			Assert.Single(drawing.Legend);
			host.Close();
		}

		[Fact]
		public void TextRefCircleToolLabelsTheRegionUnderTheClickWithoutTag()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			drawing.ActiveLayer.AddEntity(new EntityPolyLine(new RectangleF(0, 0, 20, 20)));
			// The region's caption and serial are written into the saved XML and the drawing is
			// reloaded from it, so the dialog can offer them.
			XmlDocument doc = Saved(drawing);
			doc.SelectSingleNode("//dbCaption").InnerText = "Kitchen";
			doc.SelectSingleNode("//dbSerial").InnerText = "7";
			string file = TestSupport.TempFile(".xml");
			doc.Save(file);
			drawing = new Drawing(file, file, TestSupport.ProgressBar());
			Form host;
			ViewArea view = MainView(drawing, out host);
			ToolTextRefCircle tool = new ToolTextRefCircle(view);
			string offered = null;

			TestSupport.WhileModal(() => tool.OnMouseDown(Left(100, 200)), form =>
			{
				offered = TestSupport.Find<ComboBox>(form, "comboBoxTextValue").Text;
				AnswerTextRef(form, null, offered);
			});
			tool.OnMouseDown(Left(300, 100));

			// The dialog proposes the clicked region's caption with its serial in brackets.
			Assert.Equal("Kitchen (7)", offered);
			Assert.Equal("Line Text:Kitchen (7) Circle", Entities(drawing, Settings.GetString("LayerLabels")));
			// With no tag, the label still has its line, text and circle, but nothing is added to
			// the legend.
			Assert.Empty(drawing.Legend);
			host.Close();
		}

		[Fact]
		public void TextRefCircleDiagonalToolPlacesLabelAndLegendEntry()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			Form host;
			ViewArea view = MainView(drawing, out host);
			ToolTextRefCircleDiag tool = new ToolTextRefCircleDiag(view);

			TestSupport.WhileModal(() => tool.OnMouseDown(Left(50, 250)), form => AnswerTextRef(form, "B", "Pump"));
			tool.OnMouseDown(Left(350, 50));

			Assert.Equal("Line Text:B Circle Line", Entities(drawing, Settings.GetString("LayerLabels")));
			Assert.Equal("Text:B - Pump", Entities(drawing, Settings.GetString("LayerLegend")));
			host.Close();
		}

		[Fact]
		public void TextRefDialogRefusesAnEmptyTagAndStaysOpen()
		{
			TestSupport.Init();
			FormTextRef dialog = new FormTextRef("Walls");
			dialog.Show();
			bool told = false;

			// With no tag entered, OK opens a second modal form; the handler only records that it
			// appeared and closes it.
			TestSupport.WhileModal(() => Press(dialog, "buttonOK"), form =>
			{
				told = true;
				form.Close();
			});

			Assert.True(told);
			// The text-ref dialog must still be open with no result, so the user can correct the
			// tag.
			Assert.True(dialog.Visible);
			Assert.Equal(DialogResult.None, dialog.DialogResult);
			dialog.Close();
		}

		[Fact]
		public void ColorButtonSetsCurrentColourAndRecoloursSelection()
		{
			TestSupport.Init();
			FormMain host;
			EditorControl editor;
			Drawing drawing = TestSupport.NewDrawing(out host, out editor);
			EntityLine line = new EntityLine(new PointF(0, 0), new PointF(10, 10));
			drawing.ActiveLayer.AddEntity(line);
			line.Selected = true;

			TestSupport.WhileModal(() => TestSupport.Field<ToolStripButton>(editor, "toolStripButtonColor").PerformClick(), form =>
			{
				// Column 8, row 2 of the main table.
				Click(TestSupport.Find<ColorTableControl>(form, "colorTableControl"), 5 + 8 * 13 + 6, 5 + 2 * 12 + 5);
				Press(form, "buttonOK");
			});

			// The picked index becomes both the drawing's current colour and the colour of the
			// selected line.
			Assert.Equal(94, drawing.CurrentColor);
			Assert.Equal(94, line.Color);
			host.Dispose();
		}

		[Fact]
		public void ColourTableClickPicksTheIndexOfTheNearestCell()
		{
			TestSupport.Init();
			ColorTableControl main = new ColorTableControl();
			main.TableType = ColorTableType.Main;
			ColorTableControl basic = new ColorTableControl();
			basic.TableType = ColorTableType.Basic;
			int picked = -1;
			main.SelectedColorChangeEvent += (sender, e) => picked = e.ColorIndex;
			basic.SelectedColorChangeEvent += (sender, e) => picked = e.ColorIndex;

			// Before any click, the table reports no selection as -1.
			Assert.Equal(new Size(322, 130), main.Size);
			Assert.Equal(-1, main.SelectedIndex);
			Click(main, 5 + 2 * 13, 5 + 1 * 12);
			Assert.Equal(36, picked);
			Click(main, 5 + 2 * 13, 5 + 7 * 12);
			Assert.Equal(35, picked);
			// A click far outside the table still picks a cell, here index 249.
			Click(main, 1000, 1000);
			Assert.Equal(249, picked);
			Click(basic, 5 + 3 * 17, 5 + 17);
			Assert.Equal(253, picked);
			Assert.Equal(253, basic.SelectedIndex);
			// A new table type drops the old table's selection.
			main.TableType = ColorTableType.Basic;
			Assert.Equal(-1, main.SelectedIndex);
		}

		[Fact]
		public void ColourDialogByLayerPicksLayerColourAndNeedsOne()
		{
			TestSupport.Init();
			// With a layer colour given, By Layer sets the ByLayer index, clears the table's
			// selection and leaves By Block enabled.
			FormDialogColor dialog = new FormDialogColor(94, 3);
			dialog.Show();

			Press(dialog, "buttonByLayer");

			Assert.Equal(DXFspec.COLOR_BYLAYER, dialog.ColorIndex);
			Assert.Equal(-1, TestSupport.Find<ColorTableControl>(dialog, "colorTableControl").SelectedIndex);
			Assert.True(TestSupport.Find<Button>(dialog, "buttonByBlock").Enabled);
			dialog.Close();
			// Opened on ByLayer with no layer colour, both By Layer and By Block are disabled.
			dialog = new FormDialogColor(DXFspec.COLOR_BYLAYER);
			Assert.False(TestSupport.Find<Button>(dialog, "buttonByLayer").Enabled);
			Assert.False(TestSupport.Find<Button>(dialog, "buttonByBlock").Enabled);
			// The original ByLayer swatch, with no layer colour known, shows as white.
			TestSupport.Call(dialog, "panelOrigVsNewColor_MouseMove", null, Left(80, 5));
			Assert.EndsWith("R: 255, G:255, B:255", TestSupport.Find<Label>(dialog, "labelFocusedColor").Text);
			dialog.Dispose();
		}

		[Fact]
		public void TextInputDialogRefusesEmptyTextAndRestoresTheValue()
		{
			TestSupport.Init();
			FormTextInputDialog dialog = new FormTextInputDialog("Name", "Layer1");
			dialog.Show();

			// Emptying the box and pressing OK leaves the dialog without a result and puts the
			// previous value back.
			TestSupport.Find<TextBox>(dialog, "textBoxInput").Text = "";
			Press(dialog, "buttonOK");

			Assert.Equal(DialogResult.None, dialog.DialogResult);
			Assert.Equal("Layer1", TestSupport.Find<TextBox>(dialog, "textBoxInput").Text);
			dialog.Close();
		}

		[Fact]
		public void IndexLayerNumbersPolylinesOfHsAndSsLayers()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			// Only the hs and ss polylines are expected to be numbered; the one on the active
			// layer gets no label.
			drawing.GetLayerByName("hs").AddEntity(new EntityPolyLine(new RectangleF(0, 0, 10, 10)));
			drawing.GetLayerByName("ss").AddEntity(new EntityPolyLine(new RectangleF(20, 0, 10, 10)));
			drawing.ActiveLayer.AddEntity(new EntityPolyLine(new RectangleF(40, 0, 10, 10)));
			XmlDocument doc = Saved(drawing);
			foreach (XmlNode layer in doc.SelectNodes("//layer"))
				layer["internalName"].InnerText = layer["name"].InnerText;
			doc.SelectSingleNode("//layer[name='hs']//parentCaption").InnerText = "Hall";
			string file = TestSupport.TempFile(".xml");
			doc.Save(file);
			EditorControl editor;
			FormMain host = TestSupport.OpenMainWindow(out editor);
			TestSupport.Call(editor, "openFile", file);
			drawing = TestSupport.Field<Drawing>(editor, "drawing");
			ToolStripButton button = TestSupport.Field<ToolStripButton>(editor, "toolStripButtonIndexLayer");
			// Shown as the editor shows it when Settings.xml has ShowKitchenTools true.
			button.Visible = true;

			TestSupport.WhileModal(() => button.PerformClick(), form =>
			{
				// The %Caption% placeholder is replaced by each shape's parent caption, so hs
				// gives "Hall room" and ss, which has no caption, gives " room" after its " - ".
				TestSupport.Find<TextBox>(form, "textBoxTextValue").Text = "%" + Settings.GetString("Caption") + "% room";
				Press(form, "buttonOK");
			});

			// Each numbered shape gets its number text, two lines and a circle, in that order.
			Assert.Equal("Text:1 Line Line Circle Text:2 Line Line Circle", Entities(drawing, Settings.GetString("LayerLabels")));
			Assert.Equal("Text:1 - Hall room Text:2 -  room", Entities(drawing, Settings.GetString("LayerLegend")));
			host.Dispose();
		}

		[Fact]
		public void MagnifierFollowsTheDragAndShowsTheDrawingMagnified()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			Form host;
			ViewArea source = MainView(drawing, out host);
			FormMagnifier magnifier = new FormMagnifier(source, drawing);
			magnifier.Show();
			ViewArea glass = TestSupport.Find<ViewArea>(magnifier, "viewArea");
			Point location = magnifier.Location;
			PointF origin = glass.Origin;

			// The drag (50,50) to (70,40) moves the window by (20, -10) pixels, and the asserted
			// origin change (+2, +1) is that move divided by the source's 10 pixels a unit, with y
			// up in the model.
			glass.ActiveTool.OnMouseDown(Left(50, 50));
			glass.ActiveTool.OnMouseMove(Left(70, 40));
			glass.ActiveTool.OnMouseUp(Left(70, 40));

			// The magnifier view keeps its own zoom of 15.
			Assert.Equal(15f, glass.Zoom);
			Assert.Equal(new Point(location.X + 20, location.Y - 10), magnifier.Location);
			Assert.Equal(origin.X + 2, glass.Origin.X, 3);
			Assert.Equal(origin.Y + 1, glass.Origin.Y, 3);

			// Dragged past the left edge, the window stops with its centre on the edge, and the
			// view's centre shows the source point under the window's centre.
			glass.ActiveTool.OnMouseDown(Left(50, 50));
			glass.ActiveTool.OnMouseMove(Left(-1000, 50));
			glass.ActiveTool.OnMouseUp(Left(-1000, 50));
			// The window centre is turned from screen into source client coordinates, so X 0 means
			// it sits on the source view's left edge.
			Point centre = source.PointToClient(new Point(magnifier.Left + magnifier.Width / 2, magnifier.Top + magnifier.Height / 2));
			PointF shown = glass.ViewToModel(new Point(glass.ClientSize.Width / 2, glass.ClientSize.Height / 2));
			Assert.Equal(0, centre.X);
			Assert.Equal(source.ViewToModel(centre).X, shown.X, 1);
			Assert.Equal(source.ViewToModel(centre).Y, shown.Y, 1);
			magnifier.Close();
			host.Close();
		}

		[Fact]
		public void AboutShowsNameAndCultureAndOkCloses()
		{
			TestSupport.Init();
			FormMain host;
			EditorControl editor;
			Drawing drawing = TestSupport.NewDrawing(out host, out editor);
			string shown = null;

			TestSupport.WhileModal(() => TestSupport.Field<ToolStripMenuItem>(editor, "aboutToolStripMenuItem").PerformClick(), form =>
			{
				// The about box shows the program name in label1 and the UI culture in
				// labelCulture; both are read before OK closes it.
				shown = TestSupport.Find<Label>(form, "label1").Text + ", " + TestSupport.Find<Label>(form, "labelCulture").Text;
				Press(form, "buttonOk");
			});

			Assert.Equal("DXF Editor, Culture: " + Thread.CurrentThread.CurrentUICulture.Name, shown);
			host.Dispose();
		}
	}
}
