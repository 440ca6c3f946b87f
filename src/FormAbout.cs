/*
 * About dialog. Designer code builds an OK button, two resource-text labels, a link label and a
 * culture label, and the constructor then fills in the current UI culture. OK closes the form, and
 * the link opens a fixed web address through the shell.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DXFEditor
{
	public class FormAbout : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.LinkLabel linkLabelWeb;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelCulture;

		public FormAbout()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because labelCulture is created there and
			// ApplyResources may give it resource text. This line then replaces that text with the
			// thread's UI culture name, for example "Culture: de-DE".
			labelCulture.Text = "Culture: " + System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
			this.buttonOk = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.linkLabelWeb = new System.Windows.Forms.LinkLabel();
			this.labelCulture = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// buttonOk
			//
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			//
			// label1
			//
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			//
			// label2
			//
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			//
			// linkLabelWeb
			//
			resources.ApplyResources(this.linkLabelWeb, "linkLabelWeb");
			this.linkLabelWeb.Name = "linkLabelWeb";
			this.linkLabelWeb.TabStop = true;
			this.linkLabelWeb.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelWeb_LinkClicked);
			//
			// labelCulture
			//
			resources.ApplyResources(this.labelCulture, "labelCulture");
			this.labelCulture.Name = "labelCulture";
			//
			// FormAbout
			//
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelCulture);
			this.Controls.Add(this.linkLabelWeb);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormAbout";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void linkLabelWeb_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The link is marked visited before Process.Start runs, so it stays marked even if
			// starting the process throws out of this handler.
			linkLabelWeb.LinkVisited = true;
			System.Diagnostics.Process.Start("http://www.vendor-site.example");
		}
	}
}
