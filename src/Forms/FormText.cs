/*
 * Modal dialog that asks for a text string, a rotation angle and a text height. The constructor
 * fills the height box from Settings.lastTextHeight. Pressing OK copies the control values into
 * fields and writes the height back to that setting. It closes with DialogResult.OK only when the
 * text box is not empty; otherwise it shows a localized message and stays open. Callers read
 * TextValue, RotationAngle and TextHeight after ShowDialog returns OK.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace DXFEditor.Forms
{
	public class FormText : Form
	{
		string textValue;
		float rotationAngle;
		float textHeight;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;
		private TextBox textBoxTextValue;
		private Label labelTextValue;
		private NumericUpDown numericUpDownRotation;
		private Label labelRotationAngle;
		private Button buttonCancel;
		private Button buttonOK;
		private NumericUpDown numericUpDownHeight;
		private Label labelTextHeight;

		public FormText()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the remembered height replaces the designer
			// default. NumericUpDown rejects a value outside its Minimum to Maximum range with an
			// exception.
			this.numericUpDownHeight.Value = (decimal)Settings.lastTextHeight;
		}

		//--------------------------------------------------------------------------------
		// EVENT HANDLERS
		//--------------------------------------------------------------------------------
		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (this.textBoxTextValue.Text == "")
			{
				this.textValue = "";
				MessageBox.Show(Settings.GetString("TextValueEmpty"));
			}
			else
			{
				this.textValue = this.textBoxTextValue.Text;
			}

			this.rotationAngle = (float)this.numericUpDownRotation.Value;
			this.textHeight = (float)this.numericUpDownHeight.Value;

			// Saved even when the text is empty and the dialog stays open, so the next dialog
			// starts from this height.
			Settings.lastTextHeight = textHeight;

			if (this.textValue != "")
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		//--------------------------------------------------------------------------------
		// PROPERTIES
		//--------------------------------------------------------------------------------
		public string TextValue
		{
			get{return this.textValue;}
		}

		public float RotationAngle
		{
			get{return this.rotationAngle;}
		}

        public float TextHeight
        {
            get { return this.textHeight; }
            // Sets only the control; the getter keeps returning the field until OK is pressed
            // again.
            set { this.numericUpDownHeight.Value = (decimal)value; }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormText));
            this.textBoxTextValue = new System.Windows.Forms.TextBox();
            this.labelTextValue = new System.Windows.Forms.Label();
            this.numericUpDownRotation = new System.Windows.Forms.NumericUpDown();
            this.labelRotationAngle = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
            this.labelTextHeight = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxTextValue
            // 
            resources.ApplyResources(this.textBoxTextValue, "textBoxTextValue");
            this.textBoxTextValue.Name = "textBoxTextValue";
            // 
            // labelTextValue
            // 
            resources.ApplyResources(this.labelTextValue, "labelTextValue");
            this.labelTextValue.Name = "labelTextValue";
            // 
            // numericUpDownRotation
            // 
            resources.ApplyResources(this.numericUpDownRotation, "numericUpDownRotation");
            this.numericUpDownRotation.Maximum = new decimal(new int[] {
            359,
            0,
            0,
            0});
            this.numericUpDownRotation.Name = "numericUpDownRotation";
            // 
            // labelRotationAngle
            // 
            resources.ApplyResources(this.labelRotationAngle, "labelRotationAngle");
            this.labelRotationAngle.Name = "labelRotationAngle";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // numericUpDownHeight
            // 
            this.numericUpDownHeight.DecimalPlaces = 2;
            this.numericUpDownHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownHeight, "numericUpDownHeight");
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
            resources.ApplyResources(this.labelTextHeight, "labelTextHeight");
            this.labelTextHeight.Name = "labelTextHeight";
            // 
            // FormText
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelTextHeight);
            this.Controls.Add(this.numericUpDownHeight);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelRotationAngle);
            this.Controls.Add(this.numericUpDownRotation);
            this.Controls.Add(this.labelTextValue);
            this.Controls.Add(this.textBoxTextValue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormText";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
