using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DXFEditor.Controls;
using DXFEditor.Entities;
using Xunit;

namespace DXFEditor.Tests
{
	/// <summary>
	/// Printing: the options dialog's page layout, and the page the editor prints. Mono reads page
	/// settings only from a CUPS printer, so the tests that open FormPrintOptions need one (the
	/// PDF printer of the README); the page itself is printed into a bitmap.
	/// </summary>
	public class PrintTests
	{
		/// <summary>
		/// Prints each page into a bitmap, one unit a pixel, instead of to the printer.
		/// </summary>
		private class BitmapPrintController : PrintController
		{
			public Bitmap Page = new Bitmap(1200, 1200);

			public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
			{
				Graphics graphics = Graphics.FromImage(Page);
				graphics.Clear(Color.White);
				return graphics;
			}
		}

		/// <summary>
		/// Counts the dark pixels of the bitmap inside the rectangle.
		/// </summary>
		private static int DarkPixels(Bitmap bitmap, Rectangle rectangle)
		{
			int count = 0;
			for (int x = rectangle.Left; x < rectangle.Right; x++)
				for (int y = rectangle.Top; y < rectangle.Bottom; y++)
					if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
						count++;
			return count;
		}

		/// <summary>
		/// A new drawing with one line from (0, 0) to (100, 50).
		/// </summary>
		private static Drawing LineDrawing()
		{
			Drawing drawing = new Drawing();
			drawing.ActiveLayer.AddEntity(new EntityLine(new PointF(0, 0), new PointF(100, 50)));
			return drawing;
		}

		/// <summary>
		/// The editor of a main window, not shown, after File > New, with LineDrawing's line.
		/// </summary>
		private static EditorControl LineEditor(out FormMain main)
		{
			main = new FormMain();
			EditorControl editor = (EditorControl)main.Controls[0];
			TestSupport.Call(editor, "newToolStripMenuItem_Click", null, null);
			TestSupport.Field<Drawing>(editor, "drawing").ActiveLayer.AddEntity(new EntityLine(new PointF(0, 0), new PointF(100, 50)));
			return editor;
		}

		/// <summary>
		/// Opens the options dialog on the drawing, lets set change its controls, and presses Print.
		/// </summary>
		private static PrintArea Layout(Drawing drawing, PrintDocument document, System.Action<FormPrintOptions> set)
		{
			PrintArea area = new PrintArea();
			area.CurrentDrawing = drawing;
			FormPrintOptions form = new FormPrintOptions(drawing, area, document, new RectangleF(0, 0, 10, 10), new Rectangle(0, 0, 800, 600));
			DialogResult result = DialogResult.None;
			TestSupport.WhileModal(() => result = form.ShowDialog(), f =>
			{
				set(form);
				TestSupport.Find<Button>(f, "buttonPrint").PerformClick();
			});
			Assert.Equal(DialogResult.OK, result);
			return area;
		}

		[Fact]
		public void PrintFromTheMenuPrintsTheDrawingOnThePage()
		{
			TestSupport.Init();
			FormMain main;
			EditorControl editor = LineEditor(out main);
			PrintDocument document = TestSupport.Field<PrintDocument>(editor, "printDocument");
			BitmapPrintController printer = new BitmapPrintController();
			document.PrintController = printer;

			TestSupport.WhileModal(() => TestSupport.Call(editor, "printToolStripMenuItem_Click", null, null),
				f => TestSupport.Find<Button>(f, "buttonPrint").PerformClick());

			// Fitted to the page, the line, twice as wide as it is high, fills the width of the
			// printable area from its lower left corner.
			RectangleF page = TestSupport.Field<PrintArea>(editor, "printArea").PrintableArea;
			Rectangle lowerLeft = new Rectangle((int)page.Left, (int)page.Bottom - 15, 15, 15);
			Rectangle upperRight = new Rectangle((int)page.Right - 15, (int)(page.Bottom - page.Width / 2), 15, 15);
			Assert.True(DarkPixels(printer.Page, lowerLeft) > 5);
			Assert.True(DarkPixels(printer.Page, upperRight) > 5);
			main.Dispose();
		}

		[Fact]
		public void FittedAndCentredDrawingFillsTheWidthInTheMiddleOfThePage()
		{
			TestSupport.Init();
			PrintArea area = Layout(LineDrawing(), new PrintDocument(),
				form => TestSupport.Find<CheckBox>(form, "checkBoxCenterDrawing").Checked = true);

			RectangleF onPage = area.ModelToView(area.PrintBounds);
			RectangleF page = area.PrintableArea;
			Assert.False(page.IsEmpty);
			Assert.Equal(page.Width, onPage.Width, 0.5);
			Assert.Equal(page.Top + page.Height / 2, onPage.Top + onPage.Height / 2, 0.5);
		}

		/// <summary>
		/// Turns the header on with its Y margin in mm, as typed.
		/// </summary>
		private static void HeaderMarginY(FormPrintOptions form, string mm)
		{
			TestSupport.Find<CheckBox>(form, "checkBoxHeader").Checked = true;
			TextBox box = TestSupport.Find<TextBox>(form, "textBoxHeaderMarginY");
			box.Text = mm;
			TestSupport.Call(box, "OnKeyUp", new KeyEventArgs(Keys.D0));
		}

		[Fact]
		public void FittedOrCentredDrawingKeepsClearOfTheHeaderAndItsMargin()
		{
			TestSupport.Init();
			// 200 mm under the header leave less height than the width needs: the fitted drawing
			// fills the height between the header's margin and the bottom.
			PrintArea area = Layout(LineDrawing(), new PrintDocument(), form => HeaderMarginY(form, "200"));
			RectangleF onPage = area.ModelToView(area.PrintBounds);
			Assert.Equal(200 / 25.4 * 100, area.HeaderMarginY, 0.5);
			Assert.Equal(area.PrintableArea.Top + area.HeaderHeight + area.HeaderMarginY, onPage.Top, 0.5);

			// At 1:1000 and centred, the space under the header's margin is split evenly.
			area = Layout(LineDrawing(), new PrintDocument(), form =>
			{
				TestSupport.Find<CheckBox>(form, "checkBoxFit").Checked = false;
				TextBox right = TestSupport.Find<TextBox>(form, "textBoxScaleRight");
				right.Text = "1000";
				TestSupport.Call(right, "OnKeyUp", new KeyEventArgs(Keys.D0));
				TestSupport.Find<CheckBox>(form, "checkBoxCenterDrawing").Checked = true;
				HeaderMarginY(form, "100");
			});
			onPage = area.ModelToView(area.PrintBounds);
			Assert.Equal(area.PrintableArea.Bottom - onPage.Bottom, onPage.Top - (area.PrintableArea.Top + area.HeaderHeight + area.HeaderMarginY), 0.5);
		}

		[Fact]
		public void ChosenScaleSetsTheZoomAndFillsTheHeader()
		{
			TestSupport.Init();
			PrintArea area = Layout(LineDrawing(), new PrintDocument(), form =>
			{
				TestSupport.Find<CheckBox>(form, "checkBoxFit").Checked = false;
				ComboBox scale = TestSupport.Find<ComboBox>(form, "comboBoxScale");
				scale.SelectedIndex = scale.FindStringExact("1:100");
				TestSupport.Find<TextBox>(form, "textBoxHeader").Text = "{Plan} %" + Settings.GetString("Scale") + "%";
			});

			// 1:100 prints 1 unit of the drawing as 10 mm, 39.37 hundredths of an inch.
			Assert.Equal(1000 / 25.4, area.Zoom, 0.01);
			Assert.Equal("{Plan} 1:100", area.HeaderText);
		}

		[Fact]
		public void PrintedPageHasTheHeaderAboveTheDrawing()
		{
			TestSupport.Init();
			FormMain main;
			EditorControl editor = LineEditor(out main);
			// The print area as FormPrintOptions leaves it: 1 unit is 4 pixels, 100 pixels from
			// the left and bottom of an 800 x 1000 page, under a header 30 pixels high.
			PrintArea area = TestSupport.Field<PrintArea>(editor, "printArea");
			area.PrintableArea = new RectangleF(0, 0, 800, 1000);
			area.PrintBounds = new RectangleF(0, 0, 100, 50);
			area.Zoom = 4;
			area.MarginX = 100;
			area.MarginY = 100;
			area.HeaderHeight = 30;
			area.HeaderText = "Header";
			Bitmap page = new Bitmap(800, 1000);
			Graphics graphics = Graphics.FromImage(page);
			graphics.Clear(Color.White);

			TestSupport.Call(editor, "printDocument_PrintPage", null, new PrintPageEventArgs(graphics, Rectangle.Empty, Rectangle.Empty, null));

			Assert.True(DarkPixels(page, new Rectangle(0, 0, 200, 30)) > 20);
			Assert.True(DarkPixels(page, new Rectangle(95, 895, 10, 10)) > 2);
			Assert.True(DarkPixels(page, new Rectangle(495, 695, 10, 10)) > 2);
			Assert.Equal(0, DarkPixels(page, new Rectangle(120, 700, 100, 100)));
			main.Dispose();
		}
	}
}
