/*
 * Dialog that collects a text template and a text height, plus a fixed diagonal direction, for the
 * caller to read after it closes. The template starts as localized placeholder names wrapped in
 * percent signs. The height starts from Settings.lastTextHeight and is written back there whenever
 * OK is pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DXFEditor.Entities;

namespace DXFEditor.Forms
{
	public class FormIndexLayer : System.Windows.Forms.Form
	{
		// public properties
		public enum DiagonalDirection{dLeftToRight, dRightToLeft}
		
		string textValue;
		float textHeight;
		DiagonalDirection diagonalDirection;
		
		private System.Windows.Forms.TextBox textBoxTextValue;
		private System.Windows.Forms.Label labelTextValue;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.NumericUpDown numericUpDownHeight;
		private System.Windows.Forms.Label labelTextHeight;
		private System.ComponentModel.IContainer components;

		public FormIndexLayer()
		{
			InitializeComponent();

			// set values for controls
			numericUpDownHeight.Value = (decimal)Settings.lastTextHeight;
			// No control changes the direction, so Direction always returns dRightToLeft.
			diagonalDirection = DiagonalDirection.dRightToLeft;
			textBoxTextValue.Text = 
				"%" + Settings.GetString("Caption") + "% (%" + Settings.GetString("Serial") + "%) - %" + Settings.GetString("Extends") + "%";
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// An empty template shows a message and keeps the dialog open; the height is saved to
			// Settings before that outcome is decided.
			if(textBoxTextValue.Text == "")
			{
				textValue = "";
				MessageBox.Show(Settings.GetString("TextValueEmpty"));
			}
			else 
				textValue = textBoxTextValue.Text;

			textHeight = (float)numericUpDownHeight.Value;
			Settings.lastTextHeight = textHeight;

			if(textValue != "")
			{
				this.DialogResult = DialogResult.OK;
				Close();
			}
		}

		public string TextValue
		{
			get {
				return textValue;
			}
		}

		/// <summary>
		/// The getter returns the value captured when OK was pressed, which is 0 before that; the
		/// setter writes only to the control.
		/// </summary>
		public float TextHeight
		{
			get {
				return textHeight;
			}
			set {
				numericUpDownHeight.Value = (decimal)value;
			}
		}

		public DiagonalDirection Direction
		{
			get {
				return diagonalDirection;
			}
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormIndexLayer));
			this.textBoxTextValue = new System.Windows.Forms.TextBox();
			this.labelTextValue = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
			this.labelTextHeight = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
			this.SuspendLayout();
			// 
			// textBoxTextValue
			// 
			this.textBoxTextValue.AccessibleDescription = null;
			this.textBoxTextValue.AccessibleName = null;
			resources.ApplyResources(this.textBoxTextValue, "textBoxTextValue");
			this.textBoxTextValue.BackgroundImage = null;
			this.textBoxTextValue.Font = null;
			this.textBoxTextValue.Name = "textBoxTextValue";
			// 
			// labelTextValue
			// 
			this.labelTextValue.AccessibleDescription = null;
			this.labelTextValue.AccessibleName = null;
			resources.ApplyResources(this.labelTextValue, "labelTextValue");
			this.labelTextValue.Font = null;
			this.labelTextValue.Name = "labelTextValue";
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Font = null;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = null;
			this.buttonOK.AccessibleName = null;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.BackgroundImage = null;
			this.buttonOK.Font = null;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// numericUpDownHeight
			// 
			this.numericUpDownHeight.AccessibleDescription = null;
			this.numericUpDownHeight.AccessibleName = null;
			resources.ApplyResources(this.numericUpDownHeight, "numericUpDownHeight");
			this.numericUpDownHeight.DecimalPlaces = 2;
			this.numericUpDownHeight.Font = null;
			this.numericUpDownHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.numericUpDownHeight.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.numericUpDownHeight.Name = "numericUpDownHeight";
			this.numericUpDownHeight.Value = new decimal(new int[] {
            2,
            0,
            0,
            65536});
			// 
			// labelTextHeight
			// 
			this.labelTextHeight.AccessibleDescription = null;
			this.labelTextHeight.AccessibleName = null;
			resources.ApplyResources(this.labelTextHeight, "labelTextHeight");
			this.labelTextHeight.Font = null;
			this.labelTextHeight.Name = "labelTextHeight";
			// 
			// FormIndexLayer
			// 
			this.AcceptButton = this.buttonOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.labelTextHeight);
			this.Controls.Add(this.numericUpDownHeight);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelTextValue);
			this.Controls.Add(this.textBoxTextValue);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormIndexLayer";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
