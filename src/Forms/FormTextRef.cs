/*
 * Modal dialog that collects a tag, a text and a text height for the Text Reference tool. One
 * constructor fills the text combo box with a "caption (serial)" entry per entity, the other with
 * a single given string, and both preselect the first entry when there is one. The OK handler
 * checks the inputs, copies them into private fields and closes with DialogResult.OK, and callers
 * read the results through the read-only properties after that. The chosen height is written back
 * to Settings.lastTextHeight, so the next dialog opens with it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using DXFEditor.Entities;

namespace DXFEditor.Forms
{
    /// <summary>
    /// Dialog form used by Text Reference tool to set reference tag and text
    /// </summary>
    public class FormTextRef : System.Windows.Forms.Form
    {
        /// <summary>
        /// Written only by buttonOK_Click, so these keep their default values until OK has been
        /// clicked.
        /// </summary>
        private string tagValue;
        private string textValue;
        private bool useTag;
        private float textHeight;
        private System.Windows.Forms.ComboBox comboBoxTextValue;
        private System.Windows.Forms.Label labelTextHeight;
        private System.Windows.Forms.NumericUpDown numericUpDownHeight;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label labelTag;
        private System.Windows.Forms.TextBox textBoxTagValue;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.CheckBox checkBoxUseTag;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Creates object and initializes combobox with names of all drawing entities
        /// </summary>
        /// <param name="entities">List of all entities to get their names</param>
        public FormTextRef(List<Entity> entities)
        {
            InitializeComponent();

            // If this changes the box's state it raises CheckedChanged, which enables the tag text
            // box.
            checkBoxUseTag.Checked = true;
            foreach (Entity entity in entities)
            {
                comboBoxTextValue.Items.Add(String.Format("{0} ({1})", entity.DBCaption, entity.DBSerial));
            }
            if (comboBoxTextValue.Items.Count > 0)
            {
                comboBoxTextValue.SelectedIndex = 0;
            }
            // NumericUpDown throws if the stored height lies outside the control's Minimum and
            // Maximum.
            numericUpDownHeight.Value = (decimal)Settings.lastTextHeight;
        }

        /// <summary>
        /// Creates object and initializes combobox with the given text
        /// </summary>
        /// <param name="layerName">Text offered in the combobox</param>
        public FormTextRef(string layerName)
        {
            InitializeComponent();

            checkBoxUseTag.Checked = true;
            // The box is hidden but stays checked, so a tag is still required when OK is clicked.
            checkBoxUseTag.Visible = false;
            comboBoxTextValue.Items.Add(layerName);

            if (comboBoxTextValue.Items.Count > 0)
            {
                comboBoxTextValue.SelectedIndex = 0;
            }
            numericUpDownHeight.Value = (decimal)Settings.lastTextHeight;
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                useTag = checkBoxUseTag.Checked;
                // The tag is checked first, then the text. The first empty one throws, the catch
                // shows its message, and the dialog stays open because DialogResult is never set.
                if (useTag && textBoxTagValue.Text == "")
                {
                    tagValue = "";
                    throw new Exception(Settings.GetString("TagValueEmpty"));
                }
                tagValue = textBoxTagValue.Text;

                if (comboBoxTextValue.Text == "")
                {
                    textValue = "";
                    throw new Exception(Settings.GetString("TextValueEmpty"));
                }
                textValue = comboBoxTextValue.Text;
                textHeight = (float)numericUpDownHeight.Value;
                // Remembered so that both constructors prefill the next dialog with this height.
                Settings.lastTextHeight = textHeight;

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Keeps the tag text box editable only while a tag is wanted, and moves focus to it when
        /// the box is turned on.
        /// </summary>
        private void checkBoxUseTag_CheckedChanged(object sender, System.EventArgs e)
        {
            textBoxTagValue.Enabled = checkBoxUseTag.Checked;
            if (checkBoxUseTag.Checked)
            {
                textBoxTagValue.Focus();
            }
        }

        /// <summary>
        /// Gets value indicating whether the tag is used
        /// </summary>
        public bool UseTag
        {
            get { return this.useTag; }
        }

        /// <summary>
        /// Gets value of entered tag in textbox
        /// </summary>
        public string TagValue
        {
            get { return tagValue; }
        }

        /// <summary>
        /// Gets value of entered text in combobox
        /// </summary>
        public string TextValue
        {
            get { return textValue; }
        }

        /// <summary>
        /// Gets value of entered text height
        /// </summary>
        public float TextHeight
        {
            get
            {
                return textHeight;
            }
        }


        /// <summary>
        ///Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cancel closes the dialog through its DialogResult without running the OK handler, so the
        /// result fields are not updated.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTextRef));
            this.comboBoxTextValue = new System.Windows.Forms.ComboBox();
            this.labelTextHeight = new System.Windows.Forms.Label();
            this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelTag = new System.Windows.Forms.Label();
            this.textBoxTagValue = new System.Windows.Forms.TextBox();
            this.labelText = new System.Windows.Forms.Label();
            this.checkBoxUseTag = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxTextValue
            // 
            this.comboBoxTextValue.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxTextValue, "comboBoxTextValue");
            this.comboBoxTextValue.Name = "comboBoxTextValue";
            // 
            // labelTextHeight
            // 
            resources.ApplyResources(this.labelTextHeight, "labelTextHeight");
            this.labelTextHeight.Name = "labelTextHeight";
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
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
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
            // labelTag
            // 
            resources.ApplyResources(this.labelTag, "labelTag");
            this.labelTag.Name = "labelTag";
            // 
            // textBoxTagValue
            // 
            resources.ApplyResources(this.textBoxTagValue, "textBoxTagValue");
            this.textBoxTagValue.Name = "textBoxTagValue";
            // 
            // labelText
            // 
            resources.ApplyResources(this.labelText, "labelText");
            this.labelText.Name = "labelText";
            // 
            // checkBoxUseTag
            // 
            resources.ApplyResources(this.checkBoxUseTag, "checkBoxUseTag");
            this.checkBoxUseTag.Name = "checkBoxUseTag";
            this.checkBoxUseTag.UseVisualStyleBackColor = true;
            this.checkBoxUseTag.CheckedChanged += new System.EventHandler(this.checkBoxUseTag_CheckedChanged);
            // 
            // FormTextRef
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxUseTag);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.labelTag);
            this.Controls.Add(this.textBoxTagValue);
            this.Controls.Add(this.labelTextHeight);
            this.Controls.Add(this.numericUpDownHeight);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.comboBoxTextValue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTextRef";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
