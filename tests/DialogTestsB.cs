/*
 * Drives the line-type dialog, the layer manager and the settings dialog through their named
 * controls, and then checks the drawing or the static Settings. Each dialog is either reached from
 * the editor's toolbar buttons while it is modal or shown directly. TestSupport supplies the setup
 * and the reflection lookups of private fields and protected methods. It also supplies WhileModal,
 * whose callback receives the forms that open while its action runs. AnswerText fills and confirms
 * a text prompt, and Item finds a list row by its text; the tests share both.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DXFEditor.Controls;
using DXFEditor.Entities;
using DXFEditor.Forms;
using Xunit;

namespace DXFEditor.Tests
{
	/// <summary>
	/// The line-type, layer and settings dialogs, opened as the editor opens them.
	/// </summary>
	public class DialogTestsB
	{
		/// <summary>
		/// Answers FormTextInputDialog with text.
		/// </summary>
		private static bool AnswerText(Form form, string text)
		{
			// Returns false without touching the form when it is another dialog, so one WhileModal
			// callback can route several kinds of forms, as the layer test does.
			if (!(form is FormTextInputDialog))
				return false;
			TestSupport.Find<TextBox>(form, "textBoxInput").Text = text;
			TestSupport.Find<Button>(form, "buttonOK").PerformClick();
			return true;
		}

		/// <summary>
		/// Matches on the row's Text, the first column only; a missing name gives null, and callers
		/// dereference it at once, so a missing row fails the test with a NullReferenceException.
		/// </summary>
		private static ListViewItem Item(ListView list, string text)
		{
			foreach (ListViewItem item in list.Items)
				if (item.Text == text)
					return item;
			return null;
		}

		/// <summary>
		/// Choosing "Dash" in the dialog the toolbar opens must set both the drawing's current line
		/// type and the selected line's type.
		/// </summary>
		[Fact]
		public void LineTypeButtonSetsCurrentLineTypeAndRestylesSelection()
		{
			TestSupport.Init();
			FormMain host;
			EditorControl editor;
			Drawing drawing = TestSupport.NewDrawing(out host, out editor);
			EntityLine line = new EntityLine(new PointF(0, 0), new PointF(10, 10));
			drawing.ActiveLayer.AddEntity(line);
			// Selected before the click so the dialog's choice is applied to this line as well.
			line.Selected = true;

			TestSupport.WhileModal(() => TestSupport.Field<ToolStripButton>(editor, "toolStripButtonLineType").PerformClick(), form =>
			{
				Item(TestSupport.Find<ListView>(form, "listViewLineTypes"), "Dash").Selected = true;
				TestSupport.Find<Button>(form, "buttonOK").PerformClick();
			});

			// The index is looked up by name, so the test does not depend on the order of the
			// line-type table.
			int dash = drawing.LineTypes.GetLineTypeIndex("Dash");
			Assert.Equal(dash, drawing.CurrentLineType);
			Assert.Equal(dash, line.LineType);
			host.Dispose();
		}

		/// <summary>
		/// With no entry matching the current line type nothing is selected, and OK keeps the
		/// dialog open and the line type unchanged.
		/// </summary>
		[Fact]
		public void LineTypeDialogOkWithoutSelectionStaysOpen()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			// 99 is passed as the current index, and no row is expected to match it, so nothing
			// starts selected.
			FormLineTypeDialog dialog = new FormLineTypeDialog(drawing.LineTypes, 99, null);
			// Show rather than ShowDialog, so the test keeps running and can inspect the dialog
			// while it is open.
			dialog.Show();

			Assert.Empty(TestSupport.Find<ListView>(dialog, "listViewLineTypes").SelectedItems);
			TestSupport.Find<Button>(dialog, "buttonOK").PerformClick();

			Assert.True(dialog.Visible);
			Assert.Equal(99, dialog.LineTypeIndex);
			dialog.Close();
		}

		/// <summary>
		/// The layer manager opened from the toolbar gets a new layer "Walls" through its text
		/// prompt, makes it active and closes. The test then checks the drawing, the Remove
		/// button's state for the active row and the toolbar's layer combo.
		/// </summary>
		[Fact]
		public void LayersButtonAddsAndActivatesLayerAndComboFollows()
		{
			TestSupport.Init();
			FormMain host;
			EditorControl editor;
			Drawing drawing = TestSupport.NewDrawing(out host, out editor);
			// done keeps the manager steps from being queued twice. removeEnabled starts true, so
			// the assertion passes only if the button was read as disabled.
			bool done = false;
			bool removeEnabled = true;

			TestSupport.WhileModal(() => TestSupport.Field<ToolStripButton>(editor, "toolStripButtonLayers").PerformClick(), form =>
			{
				// The callback sees both the layer manager and the new-layer text prompt. The
				// prompt is answered here, and any call after the steps are queued is ignored.
				if (AnswerText(form, "Walls") || done)
					return;
				done = true;
				// BeginInvoke queues the steps on the manager's message loop, so the callback
				// returns before New Layer opens its own modal prompt, which then reaches this
				// callback in turn.
				form.BeginInvoke((MethodInvoker)delegate
				{
					TestSupport.Find<Button>(form, "buttonNewLayer").PerformClick();
					Item(TestSupport.Find<ListView>(form, "listViewLayers"), "Walls").Selected = true;
					TestSupport.Find<Button>(form, "buttonActivateLayer").PerformClick();
					// Read after activation, when Walls is the active row and Remove is expected
					// to be disabled for it.
					removeEnabled = TestSupport.Find<Button>(form, "buttonRemoveLayer").Enabled;
					TestSupport.Find<Button>(form, "buttonOK").PerformClick();
				});
			});

			Assert.Equal(2, drawing.Layers.Count);
			Assert.Equal("Walls", drawing.ActiveLayer.Name);
			Assert.False(removeEnabled);
			Assert.False(drawing.GetLayerByName("Default").Active);
			// The combo must hold the very Layer object that is active, not only one with a
			// matching name.
			Assert.Same(drawing.ActiveLayer, TestSupport.Field<ToolStripComboBox>(editor, "comboBoxActiveLayer").SelectedItem);
			host.Dispose();
		}

		/// <summary>
		/// Removed layers leave the drawing on OK; a new row removed before OK has no layer yet.
		/// </summary>
		[Fact]
		public void LayerManagerRemovesLayersAndForgetsRemovedNewRows()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			// Old exists in the drawing before the manager opens, unlike Temp, which is only a row
			// until OK.
			drawing.Layers.Add(new Layer("Old", drawing));
			FormLayerManager manager = new FormLayerManager(drawing);
			manager.Show();
			ListView list = TestSupport.Find<ListView>(manager, "listViewLayers");

			// New Layer opens a modal text prompt, so it is clicked inside WhileModal and answered
			// with "Temp".
			TestSupport.WhileModal(() => TestSupport.Find<Button>(manager, "buttonNewLayer").PerformClick(), form => AnswerText(form, "Temp"));
			// Temp is removed first, while it has no layer in the drawing yet, then Old, which
			// does.
			foreach (string name in new string[] { "Temp", "Old" })
			{
				Item(list, name).Selected = true;
				TestSupport.Find<Button>(manager, "buttonRemoveLayer").PerformClick();
			}
			TestSupport.Find<Button>(manager, "buttonOK").PerformClick();

			// OK is expected to leave DialogResult.Retry as the manager's result.
			Assert.Equal(DialogResult.Retry, manager.DialogResult);
			// Only Default is left: Old is removed on OK and Temp never reached the drawing.
			Assert.Equal(1, drawing.Layers.Count);
			Assert.Equal("Default", drawing.Layers[0].Name);
		}

		/// <summary>
		/// A click in the Visible column toggles every layer but the active one; a double-click in
		/// the Comment column edits the comment.
		/// </summary>
		[Fact]
		public void LayerListClicksToggleVisibilityAndEditComment()
		{
			TestSupport.Init();
			Drawing drawing = new Drawing();
			Layer other = new Layer("Other", drawing);
			drawing.Layers.Add(other);
			FormLayerManager manager = new FormLayerManager(drawing);
			manager.Show();
			ListView list = TestSupport.Find<ListView>(manager, "listViewLayers");
			// Builds a single left click at the centre of the named row's cell in the given
			// column, in the list's client coordinates as SubItem.Bounds gives them.
			Func<string, int, MouseEventArgs> at = (name, column) =>
			{
				Rectangle cell = Item(list, name).SubItems[column].Bounds;
				return new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
			};

			// The protected OnMouseClick is called through reflection, so no real mouse input is
			// needed; Default is the active layer, so this click must leave it visible.
			TestSupport.Call(list, "OnMouseClick", at("Default", 1));
			// Other is not active, so the same click hides it.
			TestSupport.Call(list, "OnMouseClick", at("Other", 1));
			// The double-click opens a text prompt, answered with the new comment.
			TestSupport.WhileModal(() => TestSupport.Call(list, "OnMouseDoubleClick", at("Other", 6)), form => AnswerText(form, "outer walls"));
			TestSupport.Find<Button>(manager, "buttonOK").PerformClick();

			Assert.True(drawing.GetLayerByName("Default").Visible);
			Assert.False(other.Visible);
			Assert.Equal("outer walls", other.Comment);
		}

		/// <summary>
		/// The settings dialog is changed and closed with OK. The settings are then saved, pointed
		/// at the same file again and loaded, so each assertion checks a value read back from the
		/// file.
		/// </summary>
		[Fact]
		public void SettingsOkChangesSettingsThatSaveAndLoadKeep()
		{
			// Initialize takes a folder and a name that begins with a separator; the cleanup at
			// the end joins the two the same way to delete the file.
			string file = Path.DirectorySeparatorChar + "Settings.xml";
			Settings.Initialize(TestSupport.Init(), file);
			FormSettings dialog = new FormSettings();
			string rejected = null;

			TestSupport.WhileModal(() => dialog.ShowDialog(), form =>
			{
				TestSupport.Find<CheckBox>(form, "checkBoxSnapEndpoint").Checked = false;
				TestSupport.Find<CheckBox>(form, "checkBoxSnapIntersection").Checked = true;
				TestSupport.Find<CheckBox>(form, "checkBoxShiftToAdd").Checked = true;
				TestSupport.Find<ComboBox>(form, "comboBoxUnits").SelectedIndex = 2;
				TestSupport.Find<NumericUpDown>(form, "numericUpDownDecimals").Value = 2;
				TestSupport.Find<NumericUpDown>(form, "numericUpDownTextHeight").Value = 0.25m;
				TextBox left = TestSupport.Find<TextBox>(form, "textBoxScaleLeft");
				left.Text = "2";
				// OnKeyUp is raised after Text is set, so the box's key handling sees the new
				// text.
				TestSupport.Call(left, "OnKeyUp", new KeyEventArgs(Keys.D2));
				TextBox right = TestSupport.Find<TextBox>(form, "textBoxScaleRight");
				right.Text = "100";
				TestSupport.Call(right, "OnKeyUp", new KeyEventArgs(Keys.D0));
				// "x" is not a number; the box is expected to put back its last accepted text,
				// "100", which rejected records.
				right.Text = "x";
				TestSupport.Call(right, "OnKeyUp", new KeyEventArgs(Keys.X));
				rejected = right.Text;
				TestSupport.Find<Button>(form, "buttonOK").PerformClick();
			});
			Settings.Save();
			Settings.Initialize(TestSupport.Init(), file);
			Settings.Load();

			Assert.Equal("100", rejected);
			// Endpoint was unchecked and Intersection checked, and Midpoint and Center are
			// expected to stay set.
			Assert.Equal(SnapPointType.Midpoint | SnapPointType.Center | SnapPointType.Intersection, Settings.snapMode);
			Assert.Equal(Settings.SelectShiftUsage.Add, Settings.selectShiftUsage);
			// Index 2 of the units combo is expected to be mm.
			Assert.Equal(Settings.DimensionUnits.mm, Settings.dimensionUnits);
			Assert.Equal(2, Settings.dimensionDecimalPlaces);
			Assert.Equal(0.25f, Settings.dimensionTextHeight);
			// 50 is 100 divided by 2, the right scale box over the left.
			Assert.Equal(50f, Settings.dimensionScale);
			// The file is deleted and Settings pointed back at the same place, so later tests do
			// not load these values.
			File.Delete(TestSupport.Init() + file);
			Settings.Initialize(TestSupport.Init(), file);
		}
	}
}
