using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using DXFEditor.Entities;
using DXFEditor.Tools;
using DXFEditor.Controls;

namespace DXFEditor
{
	/// <summary>
	/// Form for the editing app.
	/// </summary>
	public class FormMain : System.Windows.Forms.Form
	{
		private Controls.EditorControl editorControl;

		/// <summary>
		/// Public constructor for the form.
		/// </summary>
		public FormMain()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes the form.
		/// </summary>
		private void InitializeComponent()
		{
			this.editorControl = new EditorControl();
			this.SuspendLayout();
			//
			// editorControl
			//
			this.editorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editorControl.Location = new System.Drawing.Point(0, 0);
			this.editorControl.Name = "editorControl";
			this.editorControl.Size = new System.Drawing.Size(892, 573);
			this.editorControl.TabIndex = 0;
			//
			// FormMain
			//
			// No AutoScaleBaseSize: Mono scales by its own font after the toolbars are laid out.
			this.ClientSize = new System.Drawing.Size(892, 573);
			this.Controls.Add(this.editorControl);
			this.Name = "FormMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DXF Editor";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Main entrance point for the program.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new FormMain());
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is cancelled when SaveModified returns false. Settings are persisted only
			// when the close goes ahead.
			if (editorControl.SaveModified())
			{
				Settings.Save();
				Trace.WriteLine("Terminating application");
			}
			else
				e.Cancel = true;
		}
	}
}
