using System;
using System.IO;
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
		/// Runs action, and while it runs calls answer on each modal form that it opens.
		/// </summary>
		public static void WhileModal(Action action, Action<Form> answer)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form form = Form.ActiveForm;
				if (form != null && form.Modal)
					answer(form);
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
