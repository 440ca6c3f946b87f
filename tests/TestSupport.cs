using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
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
		/// Opens the main window as the program does and returns it with its EditorControl.
		/// </summary>
		public static FormMain OpenMainWindow(out DXFEditor.Controls.EditorControl editor)
		{
			Init();
			FormMain form = new FormMain();
			// The window opens its first command-line argument; the test host's "--port" gives an
			// error box, which is closed here.
			WhileModal(delegate { form.Show(); Application.DoEvents(); }, delegate(Form box) { box.Close(); });
			editor = Field<DXFEditor.Controls.EditorControl>(form, "editorControl");
			return form;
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
