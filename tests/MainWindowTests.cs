/*
 * Opens the main window through TestSupport and checks its menu, its top toolbars and File > New.
 * The second test first writes a Settings.xml beside the test host that turns on ShowKitchenTools.
 * It puts back the old file, or deletes it, as soon as the window is open. Both tests dispose the
 * window in a finally block.
 */
using System;
using System.IO;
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
				// The top-level items, ampersands included, must appear in this order.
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
						// Every toolbar is compared with every other, skipping the pair of a
						// control with itself.
						Assert.True(a == b || !a.Bounds.IntersectsWith(b.Bounds), a.Name + " overlaps " + b.Name);
					}
				}
				ToolStrip entities = TestSupport.Field<ToolStrip>(editor, "toolStripEntities");
				// The entity toolbar stays disabled until a drawing exists.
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

		[Fact]
		public void WithKitchenToolsEveryToolbarStaysInsideTheTopPanelWhenTheWindowIsWidened()
		{
			// EditorControl reads Settings.xml beside the running program, here the test host.
			string settings = Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\Settings.xml";
			// The existing file is kept, or null when there was none, so the finally block can
			// restore the host's folder.
			string saved = File.Exists(settings) ? File.ReadAllText(settings) : null;
			File.WriteAllText(settings, "<?xml version=\"1.0\"?><DXFEditorSettings><ShowKitchenTools>True</ShowKitchenTools></DXFEditorSettings>");
			EditorControl editor;
			FormMain form;
			try
			{
				form = TestSupport.OpenMainWindow(out editor);
			}
			finally
			{
				// Restored right after opening, since the window has read the settings by then.
				if (saved == null)
					File.Delete(settings);
				else
					File.WriteAllText(settings, saved);
			}
			try
			{
				// Available confirms that the kitchen tools are shown, so the wider layout is the
				// one being checked.
				Assert.True(TestSupport.Field<ToolStripButton>(editor, "toolStripButtonIndexLayer").Available);
				ToolStripContainer container = TestSupport.Field<ToolStripContainer>(editor, "toolStripContainerMain");
				ToolStripPanel panel = container.TopToolStripPanel;
				// The starting width, then the width a maximizing or tiling window manager gives
				// the window once it is shown.
				foreach (int width in new[] { form.Width, 1280 })
				{
					form.Width = width;
					// DoEvents lets the layout run after the resize before any bounds are read.
					Application.DoEvents();
					foreach (ToolStrip toolbar in panel.Controls)
					{
						Assert.True(panel.ClientRectangle.Contains(toolbar.Bounds), toolbar.Name + " " + toolbar.Bounds + " is outside the top panel " + panel.Bounds);
						foreach (ToolStripItem item in toolbar.Items)
						{
							// A shown item on an overflow menu fails the test even when its
							// toolbar fits inside the panel.
							Assert.False(item.Available && item.IsOnOverflow, item.Name + " is in an overflow");
						}
					}
					Assert.True(container.ContentPanel.Top >= panel.Bottom, "the content panel starts above the top panel's bottom");
				}
			}
			finally
			{
				form.Dispose();
			}
		}
	}
}
