/*
 * Works the main window's menus, toolbar buttons and property grid as a user would, reaching
 * EditorControl's private fields and handlers through TestSupport's reflection helpers. xUnit
 * creates a new instance for each test. The constructor therefore opens a fresh window, points
 * Settings at the test folder and runs File > New, and Dispose closes the window afterwards. The
 * Drawing property is read anew on each use, because New and Open replace the editor's drawing
 * object. Modal message boxes are closed by the callbacks that Answer builds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DXFEditor.Controls;
using DXFEditor.Entities;
using Flobbster.Windows.Forms;
using Xunit;

namespace DXFEditor.Tests
{
	/// <summary>
	/// The main window's file jobs (New, Save, Open, recent files, the save question, Exit), Undo
	/// and Redo, and the property grid, as FormMain and EditorControl join them.
	/// </summary>
	public class FileJobsTests : IDisposable
	{
		private readonly FormMain form;
		private readonly EditorControl editor;
		private readonly ViewArea view;
		/// <summary>
		/// Full path of the file Settings now reads and writes; one test deletes it to see whether
		/// closing the window writes it again.
		/// </summary>
		private readonly string settingsFile;

		public FileJobsTests()
		{
			form = TestSupport.OpenMainWindow(out editor);
			// EditorControl points Settings at the test host's folder; they are kept in the test
			// folder instead.
			Settings.Initialize(TestSupport.Init(), Path.DirectorySeparatorChar + "Settings.xml");
			settingsFile = Path.Combine(TestSupport.Init(), "Settings.xml");
			view = TestSupport.Field<ViewArea>(editor, "viewAreaMain");
			// New runs before every test, so each starts with an empty drawing and the entity
			// toolbar enabled.
			Item("newToolStripMenuItem").PerformClick();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		#region Helpers

		private Drawing Drawing
		{
			// Read through reflection on each access rather than cached, since New and Open put a
			// different object in the field.
			get { return TestSupport.Field<Drawing>(editor, "drawing"); }
		}

		private ToolStripMenuItem Item(string name)
		{
			return TestSupport.Field<ToolStripMenuItem>(editor, name);
		}

		private ToolStripButton Button(string name)
		{
			return TestSupport.Field<ToolStripButton>(editor, name);
		}

		/// <summary>
		/// Answers the save question (a MessageBox) with the given button.
		/// </summary>
		private static Action<Form> Answer(DialogResult result)
		{
			// Setting DialogResult on a modal form closes it and makes ShowDialog return that
			// value.
			return box => box.DialogResult = result;
		}

		/// <summary>
		/// Places a line with the toolbar's line tool, then takes the pointer again.
		/// </summary>
		private EntityLine InsertLine(int x1, int y1, int x2, int y2)
		{
			// Clicks are in view pixels, not model units; the pointer tool is taken again so later
			// clicks select rather than insert.
			Button("toolStripButtonInsertLine").PerformClick();
			TestSupport.Click(view, x1, y1);
			TestSupport.Click(view, x2, y2);
			Button("toolStripButtonPointer").PerformClick();
			return (EntityLine)TestSupport.Last(Drawing.ActiveLayer);
		}

		private void Select(params Entity[] entities)
		{
			foreach (Entity entity in entities)
				entity.Selected = true;
			// Raising the selection change event lets the editor rebuild the grid and the
			// selection combo from the flags just set.
			view.DoSelectionChangeEvent(null);
		}

		/// <summary>
		/// Sets a row in every table the grid shows, as the grid does, and raises its change event.
		/// </summary>
		private void EditInGrid(string row, object value)
		{
			PropertyGrid grid = TestSupport.Field<PropertyGrid>(editor, "propertyGrid");
			foreach (PropertyTable table in grid.SelectedObjects)
				TypeDescriptor.GetProperties(table)[row].SetValue(table, value);
			// The private handler is called directly with null event args, after the tables
			// already hold the new value.
			TestSupport.Call(editor, "propertyGrid_PropertyValueChanged", grid, null);
		}

		private string SaveAs()
		{
			string file = TestSupport.TempFile(".xml");
			// saveFile is called through reflection, so no file dialog opens.
			TestSupport.Call(editor, "saveFile", file);
			return file;
		}

		private void Modify()
		{
			EntityCircle circle = new EntityCircle(new PointF(5, 5), 2);
			Drawing.ActiveLayer.AddEntity(circle);
			// Recording an InsertAction makes the drawing count as modified, which the
			// save-question tests rely on.
			Drawing.AddUserAction(new InsertAction(circle));
		}

		#endregion

		#region Jobs

		/// <summary>
		/// An extra layer, a line and a save come first, so New has a named file, two layers and an
		/// entity to discard.
		/// </summary>
		[Fact]
		public void NewReplacesTheOpenDrawingWithAnEmptyOneOnTheDefaultLayer()
		{
			Drawing.Layers.Add(new Layer("Walls", Drawing));
			InsertLine(40, 40, 140, 40);
			SaveAs();

			Item("newToolStripMenuItem").PerformClick();

			Assert.Equal(1, Drawing.Layers.Count);
			Assert.Equal("Default", Drawing.ActiveLayer.Name);
			Assert.Equal(0, Drawing.Layers.EntityCount);
			Assert.True(Item("saveAsToolStripMenuItem").Enabled && TestSupport.Field<ToolStrip>(editor, "toolStripEntities").Enabled);
			// A drawing not yet saved has a title ending in the "Untitled" string.
			Assert.Equal(Settings.GetString("DXFEditor") + " - " + Settings.GetString("Untitled"), form.Text);
		}

		[Fact]
		public void SavedDrawingComesBackFromTheRecentFilesWithItsLayers()
		{
			Layer walls = new Layer("Walls", Drawing);
			Drawing.Layers.Add(walls);
			InsertLine(40, 40, 140, 40);
			// The ellipse goes straight into Walls, so each layer holds one entity to check after
			// reopening.
			walls.AddEntity(new EntityEllipse(new PointF(20, 20), new PointF(24, 20), 0.5f));
			string file = SaveAs();
			Assert.Equal(Settings.GetString("DXFEditor") + " - " + Path.GetFileName(file), form.Text);
			Item("newToolStripMenuItem").PerformClick();

			ToolStripMenuItem recent = null;
			// Recent entries are found by their tooltip, which holds the full path.
			foreach (ToolStripItem item in Item("fileToolStripMenuItem").DropDownItems)
				if (item.ToolTipText == file)
					recent = (ToolStripMenuItem)item;
			recent.PerformClick();

			Assert.Equal(file, Drawing.SourceFile);
			Assert.Equal("Walls", Drawing.Layers[1].Name);
			Assert.IsType<EntityLine>(TestSupport.Field<EntityList>(Drawing.Layers[0], "entityList")[0]);
			Assert.IsType<EntityEllipse>(TestSupport.Field<EntityList>(Drawing.Layers[1], "entityList")[0]);
		}

		[Fact]
		public void UnsavedChangesAreAskedAboutOnExitAndOnClosing()
		{
			Modify();
			// Deleted so the test can see whether closing the window writes the settings.
			File.Delete(settingsFile);

			// Cancel in the save question keeps the window open, the drawing modified and the
			// settings file unwritten.
			TestSupport.WhileModal(() => Item("exitToolStripMenuItem").PerformClick(), Answer(DialogResult.Cancel));
			Assert.True(form.Visible && Drawing.Modified);
			Assert.False(File.Exists(settingsFile));

			// No discards the changes; the window closes and the settings file is written.
			TestSupport.WhileModal(() => form.Close(), Answer(DialogResult.No));
			Assert.False(form.Visible);
			Assert.True(File.Exists(settingsFile));
		}

		[Fact]
		public void UndoAndRedoFromToolbarAndMenuNameTheAction()
		{
			EntityLine line = InsertLine(40, 40, 140, 40);
			// The caption is built from the "EntityInserted" format with the line's type name, and
			// both menu items must show it.
			string caption = string.Format(Settings.GetString("EntityInserted"), line.EntityType);
			Assert.Equal(Settings.GetString("Undo") + " - " + caption, Item("undoToolStripMenuItem").Text);

			Button("toolStripButtonUndo").PerformClick();
			Assert.Equal(EntityState.Deleted, line.State);
			Assert.Equal(Settings.GetString("Redo") + " - " + caption, Item("redoToolStripMenuItem").Text);
			// The insertion was the only action, so nothing is left to undo.
			Assert.False(Button("toolStripButtonUndo").Enabled);

			Item("redoToolStripMenuItem").PerformClick();
			Assert.Equal(EntityState.Normal, line.State);
			Assert.False(Item("redoToolStripMenuItem").Enabled);
		}

		[Fact]
		public void GridGroupsTheSelectionByTypeAndItsEditCanBeUndone()
		{
			EntityLine first = InsertLine(40, 40, 140, 40);
			EntityLine second = InsertLine(40, 140, 140, 140);
			EntityCircle circle = new EntityCircle(new PointF(5, 5), 2);
			Drawing.ActiveLayer.AddEntity(circle);
			Select(first, second, circle);

			ComboBox combo = TestSupport.Field<ComboBox>(editor, "comboBoxSelection");
			// The combo lists all entities with their count first, then each type; a type with one
			// entity shows no count.
			Assert.Equal(new[] { Settings.GetString("SelectionAll") + " (3)", first.EntityType + " (2)", circle.EntityType },
				new[] { combo.Items[0].ToString(), combo.Items[1].ToString(), combo.Items[2].ToString() });
			// Index 1 limits the grid to the two lines, so the circle keeps COLOR_BYLAYER.
			combo.SelectedIndex = 1;
			EditInGrid(Settings.GetString("Color"), 3);
			Assert.Equal(new[] { 3, 3, DXFspec.COLOR_BYLAYER }, new[] { first.Color, second.Color, circle.Color });

			Button("toolStripButtonUndo").PerformClick();
			Assert.Equal(DXFspec.COLOR_BYLAYER, first.Color);
			// The grid shows the restored value, not the edited one.
			Assert.Equal(DXFspec.COLOR_BYLAYER, ((PropertyTable)TestSupport.Field<PropertyGrid>(editor, "propertyGrid").SelectedObjects[0])[Settings.GetString("Color")]);
		}

		[Fact]
		public void ClearedDimensionTextOverrideShowsTheMeasureAgain()
		{
			EntityDimension dimension = new EntityDimension(new PointF(0, 0), new PointF(8, 0), new PointF(8, 3));
			Drawing.ActiveLayer.AddEntity(dimension);
			// The text before any override, kept to compare with once the override is cleared.
			string measure = dimension.Text;
			Select(dimension);

			EditInGrid(Settings.GetString("TextOverride"), "ABC");
			Assert.Equal("ABC", dimension.Text);
			EditInGrid(Settings.GetString("TextOverride"), "");
			Assert.Equal(measure, dimension.Text);
		}

		#endregion

		#region Rules

		[Fact]
		public void RecentFilesKeepFiveMostRecentFirstAcrossSaveAndLoad()
		{
			// Seven files are added in turn, and the five newest, file7 to file3, are kept. Adding
			// file4 again moves it to the front without a duplicate, giving file4, file7, file6,
			// file5, file3. Save, Clear and Load check that this order survives the file.
			for (int i = 1; i <= 7; i++)
				Settings.AddRecentFile("file" + i);
			Settings.AddRecentFile("file4");
			Settings.Save();
			Settings.RecentFiles.Clear();
			Settings.Load();

			Assert.Equal(new object[] { "file4", "file7", "file6", "file5", "file3" }, Settings.RecentFiles.ToArray());
		}

		[Fact]
		public void SaveQuestionYesSavesNoDiscardsCancelStays()
		{
			// Saved once so the drawing has a source file for Yes to write to.
			string file = SaveAs();
			Modify();
			bool result = false;

			TestSupport.WhileModal(() => result = editor.SaveModified(), Answer(DialogResult.Yes));
			Assert.True(result && !Drawing.Modified);
			string saved = File.ReadAllText(file);
			// Yes saved into that file, so it now contains the circle that Modify added.
			Assert.Contains("EntityCircle", saved);

			Modify();
			// No returns true and leaves the drawing modified and the file as it was.
			TestSupport.WhileModal(() => result = editor.SaveModified(), Answer(DialogResult.No));
			Assert.True(result && Drawing.Modified);
			Assert.Equal(saved, File.ReadAllText(file));

			TestSupport.WhileModal(() => result = editor.SaveModified(), Answer(DialogResult.Cancel));
			Assert.False(result);
		}

		[Fact]
		public void FailedDxfSaveLeavesTheDrawingModifiedAndTheSaveQuestionStays()
		{
			// A new folder named by a GUID is the first save's target and is then deleted, so both
			// later saves point into a folder that no longer exists.
			string folder = Path.Combine(TestSupport.Init(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, "drawing.dxf");
			TestSupport.Call(editor, "saveFile", file);
			Directory.Delete(folder, true);
			Modify();
			bool result = true;

			// The failed save shows a message, answered with OK; the source file stays the first
			// one.
			TestSupport.WhileModal(() => TestSupport.Call(editor, "saveFile", Path.Combine(folder, "other.dxf")), Answer(DialogResult.OK));
			Assert.Equal(file, Drawing.SourceFile);
			// Yes tries to write to that missing source file, so SaveModified returns false and
			// the drawing stays modified.
			TestSupport.WhileModal(() => result = editor.SaveModified(), Answer(DialogResult.Yes));
			Assert.False(result);
			Assert.True(Drawing.Modified);
		}

		[Fact]
		public void CancelInTheSaveQuestionKeepsTheDrawingWhenARecentFileIsChosen()
		{
			string file = SaveAs();
			Modify();
			Drawing before = Drawing;

			// The handler is given a new menu item carrying the path in ToolTipText, where the
			// File menu's recent entries keep it.
			TestSupport.WhileModal(() => TestSupport.Call(editor, "recentFile_Click", new ToolStripMenuItem { ToolTipText = file }, EventArgs.Empty),
				Answer(DialogResult.Cancel));

			// Cancel must keep the same Drawing object, still modified.
			Assert.Same(before, Drawing);
			Assert.True(Drawing.Modified);
		}

		[Fact]
		public void GridEditAfterAMoveKeepsTheMovedPosition()
		{
			EntityLine line = InsertLine(40, 40, 140, 40);
			view.DoPainting();
			// (70, 40) lies on the line from (40, 40) to (140, 40); the drag to (70, 70) moves it
			// 30 pixels down.
			TestSupport.Click(view, 70, 40);
			TestSupport.Drag(view, 70, 40, 70, 70);
			PointF moved = line.StartPoint;

			// The edit changes only the colour; the start point must stay where the drag left it,
			// not return under pixel (40, 40).
			EditInGrid(Settings.GetString("Color"), 3);

			Assert.Equal(moved, line.StartPoint);
			Assert.NotEqual(view.ViewToModel(new Point(40, 40)), moved);
		}

		[Fact]
		public void LineMovedInTheGridIsFoundAtItsNewPlace()
		{
			EntityLine line = InsertLine(40, 40, 140, 40);
			Select(line);
			// The model point under pixel (40, 300) becomes the new start, while the end stays
			// under (140, 40).
			PointF far = view.ViewToModel(new Point(40, 300));

			EditInGrid(Settings.GetString("StartPoint") + " X", far.X);
			EditInGrid(Settings.GetString("StartPoint") + " Y", far.Y);

			Assert.Equal(far, line.StartPoint);
			Entity found;
			// (70, 222) lies on the moved line: from (40, 300) to (140, 40), x = 70 is 0.3 of the
			// way, and 300 − 0.3 × 260 = 222.
			Assert.Equal(0, Drawing.HitTest(new Point(70, 222), view, out found));
			Assert.Same(line, found);
		}

		[Fact]
		public void CommentAmongTheEntitiesOfAnOpenedFileAddsNoEntity()
		{
			InsertLine(40, 40, 140, 40);
			string file = SaveAs();
			// An XML comment is put right after the line element, so it sits among the entities.
			File.WriteAllText(file, File.ReadAllText(file).Replace("</EntityLine>", "</EntityLine><!-- checked -->"));

			TestSupport.Call(editor, "openFile", file);

			Assert.Equal(1, TestSupport.Field<EntityList>(Drawing.ActiveLayer, "entityList").Count);
		}

		#endregion
	}
}
