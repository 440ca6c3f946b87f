using System.Windows.Forms;
using DXFEditor.Controls;
using Xunit;

namespace DXFEditor.Tests
{
	/// <summary>
	/// The main window as the program opens it: its menu, toolbars and File > New.
	/// </summary>
	public class MainWindowTests
	{
		[Fact]
		public void MainWindowOpensWithMenuAndToolbarsAndNewGivesAnEmptyDrawing()
		{
			EditorControl editor;
			FormMain form = TestSupport.OpenMainWindow(out editor);
			try
			{
				MenuStrip menu = TestSupport.Field<MenuStrip>(editor, "menuStripMain");
				Assert.Equal(new[] { "&File", "&Edit", "&View", "&Help" },
					new[] { menu.Items[0].Text, menu.Items[1].Text, menu.Items[2].Text, menu.Items[3].Text });

				// The seven toolbars sit side by side in the top panel, none over another.
				ToolStripContainer container = TestSupport.Field<ToolStripContainer>(editor, "toolStripContainerMain");
				Control.ControlCollection toolbars = container.TopToolStripPanel.Controls;
				Assert.Equal(7, toolbars.Count);
				foreach (Control a in toolbars)
				{
					foreach (Control b in toolbars)
					{
						Assert.True(a == b || !a.Bounds.IntersectsWith(b.Bounds), a.Name + " overlaps " + b.Name);
					}
				}
				ToolStrip entities = TestSupport.Field<ToolStrip>(editor, "toolStripEntities");
				Assert.False(entities.Enabled);

				TestSupport.Field<ToolStripMenuItem>(editor, "newToolStripMenuItem").PerformClick();

				Drawing drawing = TestSupport.Field<Drawing>(editor, "drawing");
				Assert.Equal("Default", drawing.ActiveLayer.Name);
				Assert.Equal(0, drawing.Layers.EntityCount);
				Assert.True(entities.Enabled);
				Assert.Equal("Default", TestSupport.Field<ToolStripComboBox>(editor, "comboBoxActiveLayer").Text);
			}
			finally
			{
				form.Dispose();
			}
		}
	}
}
