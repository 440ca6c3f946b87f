using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DXFEditor.Controls;
using DXFEditor.Entities;
using Framework.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DXFEditor.Tests
{
	/// <summary>
	/// Shared set-up for the tests: settings initialised once in a folder of their own, and a way
	/// to answer a modal dialog that the code under test opens.
	/// </summary>
	public static class TestSupport
	{
		private static string directory;

		/// <summary>
		/// Initialises Settings once, as EditorControl does, in a temporary folder.
		/// </summary>
		public static string Init()
		{
			if (directory == null)
			{
				directory = Path.Combine(Path.GetTempPath(), "dxfeditor-tests-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(directory);
				Settings.Initialize(directory, Path.DirectorySeparatorChar + "Settings.xml");
			}
			return directory;
		}

		/// <summary>
		/// A new file name in the test folder.
		/// </summary>
		public static string TempFile(string extension)
		{
			return Path.Combine(Init(), Guid.NewGuid().ToString("N") + extension);
		}

		/// <summary>
		/// The value of a private field, such as one of FormMain's or EditorControl's controls.
		/// </summary>
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		/// <summary>
		/// Calls a private method, such as a click handler, with its arguments.
		/// </summary>
		public static object Call(object owner, string name, params object[] args)
		{
			return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
		}

		/// <summary>
		/// Sends a mouse event to a view through its own handler ("OnMouseDown", "OnMouseMove",
		/// "OnMouseUp" or "OnMouseWheel"), as the control's event would.
		/// </summary>
		public static void Mouse(ViewArea view, string handler, MouseButtons button, int x, int y, int delta = 0)
		{
			MethodInfo method = typeof(ViewArea).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(object), typeof(MouseEventArgs) }, null);
			method.Invoke(view, new object[] { view, new MouseEventArgs(button, button == MouseButtons.None ? 0 : 1, x, y, delta) });
		}

		/// <summary>
		/// A click on the view as the mouse gives it: a move onto the point, then press and release.
		/// </summary>
		public static void Click(ViewArea view, int x, int y, MouseButtons button = MouseButtons.Left)
		{
			Mouse(view, "OnMouseMove", MouseButtons.None, x, y);
			Mouse(view, "OnMouseDown", button, x, y);
			Mouse(view, "OnMouseUp", button, x, y);
		}

		/// <summary>
		/// A drag on the view with the left button, moving through the middle of the way.
		/// </summary>
		public static void Drag(ViewArea view, int x1, int y1, int x2, int y2)
		{
			Mouse(view, "OnMouseMove", MouseButtons.None, x1, y1);
			Mouse(view, "OnMouseDown", MouseButtons.Left, x1, y1);
			Mouse(view, "OnMouseMove", MouseButtons.Left, (x1 + x2) / 2, (y1 + y2) / 2);
			Mouse(view, "OnMouseMove", MouseButtons.Left, x2, y2);
			Mouse(view, "OnMouseUp", MouseButtons.Left, x2, y2);
		}

		/// <summary>
		/// The control of that name and type on the form or control, at any depth.
		/// </summary>
		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// The entity added last to the layer.
		/// </summary>
		public static Entity Last(Layer layer)
		{
			EntityList list = Field<EntityList>(layer, "entityList");
			return list[list.Count - 1];
		}

		/// <summary>
		/// A progress bar for loading or saving a drawing, its Tag set as EditorControl sets it.
		/// </summary>
		public static XpProgressBar ProgressBar(EditorControl.ProgressBarUsage usage = EditorControl.ProgressBarUsage.XML)
		{
			XpProgressBar bar = new XpProgressBar();
			bar.Tag = usage;
			return bar;
		}

		/// <summary>
		/// Saves the drawing into a new file as EditorControl's saveXML and saveDXF (usage DXF)
		/// write it, and returns the file's name.
		/// </summary>
		public static string Save(Drawing drawing, EditorControl.ProgressBarUsage usage = EditorControl.ProgressBarUsage.XML)
		{
			string file = TempFile(".xml");
			XmlTextWriter writer = new XmlTextWriter(file, null);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			drawing.SaveToStream(writer, ProgressBar(usage));
			writer.WriteEndDocument();
			writer.Close();
			return file;
		}

		/// <summary>
		/// Opens the main window as the program does and returns it with its EditorControl.
		/// </summary>
		public static FormMain OpenMainWindow(out EditorControl editor)
		{
			Init();
			FormMain form = new FormMain();
			// The window opens its first command-line argument; the test host's "--port" gives an
			// error box, which is closed here.
			WhileModal(delegate { form.Show(); Application.DoEvents(); }, delegate(Form box) { box.Close(); });
			editor = Field<EditorControl>(form, "editorControl");
			return form;
		}

		/// <summary>
		/// Opens the main window, does File > New there and returns the new drawing.
		/// </summary>
		public static Drawing NewDrawing(out FormMain form, out EditorControl editor)
		{
			form = OpenMainWindow(out editor);
			Field<ToolStripMenuItem>(editor, "newToolStripMenuItem").PerformClick();
			return Field<Drawing>(editor, "drawing");
		}

		/// <summary>
		/// Runs action, and while it runs calls answer on each modal form that it opens.
		/// </summary>
		public static void WhileModal(Action action, Action<Form> answer)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
				{
					if (form.Modal && form.Visible)
						answer(form);
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
		}
	}
}
