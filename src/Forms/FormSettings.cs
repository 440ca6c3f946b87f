/*
 * A settings dialog for snap, selection and dimension options, kept in the static Settings class.
 * The constructor copies those values into the controls. Clicking OK writes them back and closes
 * the form; Cancel closes it through its DialogResult without writing anything. The dimension
 * scale is edited as two numbers in two text boxes. Each key release parses one box, and if
 * parsing throws, both boxes are rewritten from the last good values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DXFEditor;

namespace DXFEditor.Forms
{
	public class FormSettings : Form
	{
		private Button buttonOK;
		private Button buttonCancel;
		private TabControl tabControl;
		private TabPage tabPageSnap;
		private CheckBox checkBoxSnapCenter;
		private CheckBox checkBoxSnapIntersection;
		private CheckBox checkBoxSnapMidpoint;
		private CheckBox checkBoxSnapEndpoint;
		private TabPage tabPageSelection;
		private CheckBox checkBoxHoldAndDrag;
		private CheckBox checkBoxShiftToAdd;
		private TabPage tabPageDimension;
		private GroupBox groupBoxUnits;
		private CheckBox checkBoxDisplayUnits;
		private Label labelScale2;
		private TextBox textBoxScaleRight;
		private Label labelScale1;
		private TextBox textBoxScaleLeft;
		private ComboBox comboBoxUnits;
		private Label labelDimensionTextSize;
		private Label labelDimensionDecimals;
		private NumericUpDown numericUpDownDecimals;
		private NumericUpDown numericUpDownTextHeight;
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// The last parsed left and right scale numbers; OK stores right / left, so left 2 and
		/// right 50 give a scale of 25.
		/// </summary>
		private float dimensionScaleLeft;
		private Label labelUnits;
		private float dimensionScaleRight;
		
		public FormSettings()
		{
			InitializeComponent();
			// Must run after InitializeComponent, since it sets values on controls created there.
			this.Initialize();
		}
		
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettings));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageSnap = new System.Windows.Forms.TabPage();
			this.checkBoxSnapCenter = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapIntersection = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapMidpoint = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapEndpoint = new System.Windows.Forms.CheckBox();
			this.tabPageSelection = new System.Windows.Forms.TabPage();
			this.checkBoxHoldAndDrag = new System.Windows.Forms.CheckBox();
			this.checkBoxShiftToAdd = new System.Windows.Forms.CheckBox();
			this.tabPageDimension = new System.Windows.Forms.TabPage();
			this.labelDimensionDecimals = new System.Windows.Forms.Label();
			this.numericUpDownDecimals = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownTextHeight = new System.Windows.Forms.NumericUpDown();
			this.labelDimensionTextSize = new System.Windows.Forms.Label();
			this.groupBoxUnits = new System.Windows.Forms.GroupBox();
			this.labelUnits = new System.Windows.Forms.Label();
			this.comboBoxUnits = new System.Windows.Forms.ComboBox();
			this.checkBoxDisplayUnits = new System.Windows.Forms.CheckBox();
			this.labelScale2 = new System.Windows.Forms.Label();
			this.textBoxScaleRight = new System.Windows.Forms.TextBox();
			this.labelScale1 = new System.Windows.Forms.Label();
			this.textBoxScaleLeft = new System.Windows.Forms.TextBox();
			this.tabControl.SuspendLayout();
			this.tabPageSnap.SuspendLayout();
			this.tabPageSelection.SuspendLayout();
			this.tabPageDimension.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDecimals)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextHeight)).BeginInit();
			this.groupBoxUnits.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = null;
			this.buttonOK.AccessibleName = null;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.BackgroundImage = null;
			this.buttonOK.Font = null;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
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
			// 
			// tabControl
			// 
			this.tabControl.AccessibleDescription = null;
			this.tabControl.AccessibleName = null;
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.BackgroundImage = null;
			this.tabControl.Controls.Add(this.tabPageSnap);
			this.tabControl.Controls.Add(this.tabPageSelection);
			this.tabControl.Controls.Add(this.tabPageDimension);
			this.tabControl.Font = null;
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			// 
			// tabPageSnap
			// 
			this.tabPageSnap.AccessibleDescription = null;
			this.tabPageSnap.AccessibleName = null;
			resources.ApplyResources(this.tabPageSnap, "tabPageSnap");
			this.tabPageSnap.BackgroundImage = null;
			this.tabPageSnap.Controls.Add(this.checkBoxSnapCenter);
			this.tabPageSnap.Controls.Add(this.checkBoxSnapIntersection);
			this.tabPageSnap.Controls.Add(this.checkBoxSnapMidpoint);
			this.tabPageSnap.Controls.Add(this.checkBoxSnapEndpoint);
			this.tabPageSnap.Font = null;
			this.tabPageSnap.Name = "tabPageSnap";
			this.tabPageSnap.UseVisualStyleBackColor = true;
			// 
			// checkBoxSnapCenter
			// 
			this.checkBoxSnapCenter.AccessibleDescription = null;
			this.checkBoxSnapCenter.AccessibleName = null;
			resources.ApplyResources(this.checkBoxSnapCenter, "checkBoxSnapCenter");
			this.checkBoxSnapCenter.BackgroundImage = null;
			this.checkBoxSnapCenter.Font = null;
			this.checkBoxSnapCenter.Name = "checkBoxSnapCenter";
			// 
			// checkBoxSnapIntersection
			// 
			this.checkBoxSnapIntersection.AccessibleDescription = null;
			this.checkBoxSnapIntersection.AccessibleName = null;
			resources.ApplyResources(this.checkBoxSnapIntersection, "checkBoxSnapIntersection");
			this.checkBoxSnapIntersection.BackgroundImage = null;
			this.checkBoxSnapIntersection.Font = null;
			this.checkBoxSnapIntersection.Name = "checkBoxSnapIntersection";
			// 
			// checkBoxSnapMidpoint
			// 
			this.checkBoxSnapMidpoint.AccessibleDescription = null;
			this.checkBoxSnapMidpoint.AccessibleName = null;
			resources.ApplyResources(this.checkBoxSnapMidpoint, "checkBoxSnapMidpoint");
			this.checkBoxSnapMidpoint.BackgroundImage = null;
			this.checkBoxSnapMidpoint.Font = null;
			this.checkBoxSnapMidpoint.Name = "checkBoxSnapMidpoint";
			// 
			// checkBoxSnapEndpoint
			// 
			this.checkBoxSnapEndpoint.AccessibleDescription = null;
			this.checkBoxSnapEndpoint.AccessibleName = null;
			resources.ApplyResources(this.checkBoxSnapEndpoint, "checkBoxSnapEndpoint");
			this.checkBoxSnapEndpoint.BackgroundImage = null;
			this.checkBoxSnapEndpoint.Font = null;
			this.checkBoxSnapEndpoint.Name = "checkBoxSnapEndpoint";
			// 
			// tabPageSelection
			// 
			this.tabPageSelection.AccessibleDescription = null;
			this.tabPageSelection.AccessibleName = null;
			resources.ApplyResources(this.tabPageSelection, "tabPageSelection");
			this.tabPageSelection.BackgroundImage = null;
			this.tabPageSelection.Controls.Add(this.checkBoxHoldAndDrag);
			this.tabPageSelection.Controls.Add(this.checkBoxShiftToAdd);
			this.tabPageSelection.Font = null;
			this.tabPageSelection.Name = "tabPageSelection";
			this.tabPageSelection.UseVisualStyleBackColor = true;
			// 
			// checkBoxHoldAndDrag
			// 
			this.checkBoxHoldAndDrag.AccessibleDescription = null;
			this.checkBoxHoldAndDrag.AccessibleName = null;
			resources.ApplyResources(this.checkBoxHoldAndDrag, "checkBoxHoldAndDrag");
			this.checkBoxHoldAndDrag.BackgroundImage = null;
			this.checkBoxHoldAndDrag.Font = null;
			this.checkBoxHoldAndDrag.Name = "checkBoxHoldAndDrag";
			// 
			// checkBoxShiftToAdd
			// 
			this.checkBoxShiftToAdd.AccessibleDescription = null;
			this.checkBoxShiftToAdd.AccessibleName = null;
			resources.ApplyResources(this.checkBoxShiftToAdd, "checkBoxShiftToAdd");
			this.checkBoxShiftToAdd.BackgroundImage = null;
			this.checkBoxShiftToAdd.Font = null;
			this.checkBoxShiftToAdd.Name = "checkBoxShiftToAdd";
			// 
			// tabPageDimension
			// 
			this.tabPageDimension.AccessibleDescription = null;
			this.tabPageDimension.AccessibleName = null;
			resources.ApplyResources(this.tabPageDimension, "tabPageDimension");
			this.tabPageDimension.BackgroundImage = null;
			this.tabPageDimension.Controls.Add(this.labelDimensionDecimals);
			this.tabPageDimension.Controls.Add(this.numericUpDownDecimals);
			this.tabPageDimension.Controls.Add(this.numericUpDownTextHeight);
			this.tabPageDimension.Controls.Add(this.labelDimensionTextSize);
			this.tabPageDimension.Controls.Add(this.groupBoxUnits);
			this.tabPageDimension.Font = null;
			this.tabPageDimension.Name = "tabPageDimension";
			this.tabPageDimension.UseVisualStyleBackColor = true;
			// 
			// labelDimensionDecimals
			// 
			this.labelDimensionDecimals.AccessibleDescription = null;
			this.labelDimensionDecimals.AccessibleName = null;
			resources.ApplyResources(this.labelDimensionDecimals, "labelDimensionDecimals");
			this.labelDimensionDecimals.Font = null;
			this.labelDimensionDecimals.Name = "labelDimensionDecimals";
			// 
			// numericUpDownDecimals
			// 
			this.numericUpDownDecimals.AccessibleDescription = null;
			this.numericUpDownDecimals.AccessibleName = null;
			resources.ApplyResources(this.numericUpDownDecimals, "numericUpDownDecimals");
			this.numericUpDownDecimals.Font = null;
			this.numericUpDownDecimals.Maximum = new decimal(new int[] {
			5,
			0,
			0,
			0});
			this.numericUpDownDecimals.Name = "numericUpDownDecimals";
			// 
			// numericUpDownTextHeight
			// 
			this.numericUpDownTextHeight.AccessibleDescription = null;
			this.numericUpDownTextHeight.AccessibleName = null;
			resources.ApplyResources(this.numericUpDownTextHeight, "numericUpDownTextHeight");
			this.numericUpDownTextHeight.DecimalPlaces = 2;
			this.numericUpDownTextHeight.Font = null;
			this.numericUpDownTextHeight.Increment = new decimal(new int[] {
			1,
			0,
			0,
			131072});
			this.numericUpDownTextHeight.Maximum = new decimal(new int[] {
			5,
			0,
			0,
			0});
			this.numericUpDownTextHeight.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			131072});
			this.numericUpDownTextHeight.Name = "numericUpDownTextHeight";
			this.numericUpDownTextHeight.Value = new decimal(new int[] {
			2,
			0,
			0,
			65536});
			// 
			// labelDimensionTextSize
			// 
			this.labelDimensionTextSize.AccessibleDescription = null;
			this.labelDimensionTextSize.AccessibleName = null;
			resources.ApplyResources(this.labelDimensionTextSize, "labelDimensionTextSize");
			this.labelDimensionTextSize.Font = null;
			this.labelDimensionTextSize.Name = "labelDimensionTextSize";
			// 
			// groupBoxUnits
			// 
			this.groupBoxUnits.AccessibleDescription = null;
			this.groupBoxUnits.AccessibleName = null;
			resources.ApplyResources(this.groupBoxUnits, "groupBoxUnits");
			this.groupBoxUnits.BackgroundImage = null;
			this.groupBoxUnits.Controls.Add(this.labelUnits);
			this.groupBoxUnits.Controls.Add(this.comboBoxUnits);
			this.groupBoxUnits.Controls.Add(this.checkBoxDisplayUnits);
			this.groupBoxUnits.Controls.Add(this.labelScale2);
			this.groupBoxUnits.Controls.Add(this.textBoxScaleRight);
			this.groupBoxUnits.Controls.Add(this.labelScale1);
			this.groupBoxUnits.Controls.Add(this.textBoxScaleLeft);
			this.groupBoxUnits.Font = null;
			this.groupBoxUnits.Name = "groupBoxUnits";
			this.groupBoxUnits.TabStop = false;
			// 
			// labelUnits
			// 
			this.labelUnits.AccessibleDescription = null;
			this.labelUnits.AccessibleName = null;
			resources.ApplyResources(this.labelUnits, "labelUnits");
			this.labelUnits.Font = null;
			this.labelUnits.Name = "labelUnits";
			// 
			// comboBoxUnits
			// 
			this.comboBoxUnits.AccessibleDescription = null;
			this.comboBoxUnits.AccessibleName = null;
			resources.ApplyResources(this.comboBoxUnits, "comboBoxUnits");
			this.comboBoxUnits.BackgroundImage = null;
			this.comboBoxUnits.Font = null;
			this.comboBoxUnits.FormattingEnabled = true;
			this.comboBoxUnits.Items.AddRange(new object[] {
			resources.GetString("comboBoxUnits.Items"),
			resources.GetString("comboBoxUnits.Items1"),
			resources.GetString("comboBoxUnits.Items2")});
			this.comboBoxUnits.Name = "comboBoxUnits";
			// 
			// checkBoxDisplayUnits
			// 
			this.checkBoxDisplayUnits.AccessibleDescription = null;
			this.checkBoxDisplayUnits.AccessibleName = null;
			resources.ApplyResources(this.checkBoxDisplayUnits, "checkBoxDisplayUnits");
			this.checkBoxDisplayUnits.BackgroundImage = null;
			this.checkBoxDisplayUnits.Font = null;
			this.checkBoxDisplayUnits.Name = "checkBoxDisplayUnits";
			this.checkBoxDisplayUnits.UseVisualStyleBackColor = true;
			// 
			// labelScale2
			// 
			this.labelScale2.AccessibleDescription = null;
			this.labelScale2.AccessibleName = null;
			resources.ApplyResources(this.labelScale2, "labelScale2");
			this.labelScale2.Font = null;
			this.labelScale2.Name = "labelScale2";
			// 
			// textBoxScaleRight
			// 
			this.textBoxScaleRight.AccessibleDescription = null;
			this.textBoxScaleRight.AccessibleName = null;
			resources.ApplyResources(this.textBoxScaleRight, "textBoxScaleRight");
			this.textBoxScaleRight.BackgroundImage = null;
			this.textBoxScaleRight.Font = null;
			this.textBoxScaleRight.Name = "textBoxScaleRight";
			this.textBoxScaleRight.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxScaleRight_KeyUp);
			// 
			// labelScale1
			// 
			this.labelScale1.AccessibleDescription = null;
			this.labelScale1.AccessibleName = null;
			resources.ApplyResources(this.labelScale1, "labelScale1");
			this.labelScale1.Font = null;
			this.labelScale1.Name = "labelScale1";
			// 
			// textBoxScaleLeft
			// 
			this.textBoxScaleLeft.AccessibleDescription = null;
			this.textBoxScaleLeft.AccessibleName = null;
			resources.ApplyResources(this.textBoxScaleLeft, "textBoxScaleLeft");
			this.textBoxScaleLeft.BackgroundImage = null;
			this.textBoxScaleLeft.Font = null;
			this.textBoxScaleLeft.Name = "textBoxScaleLeft";
			this.textBoxScaleLeft.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxScaleLeft_KeyUp);
			// 
			// FormSettings
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.Name = "FormSettings";
			this.ShowInTaskbar = false;
			this.tabControl.ResumeLayout(false);
			this.tabPageSnap.ResumeLayout(false);
			this.tabPageSelection.ResumeLayout(false);
			this.tabPageDimension.ResumeLayout(false);
			this.tabPageDimension.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDecimals)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextHeight)).EndInit();
			this.groupBoxUnits.ResumeLayout(false);
			this.groupBoxUnits.PerformLayout();
			this.ResumeLayout(false);
		}
		
		private void Initialize()
		{
			this.checkBoxShiftToAdd.Checked   = (Settings.selectShiftUsage   == Settings.SelectShiftUsage.Add);
			this.checkBoxHoldAndDrag.Checked  = (Settings.selectWindowStyle == Settings.SelectWindowStyle.HoldAndDrag);
			
			// snapMode is a bit-flag set, so each box reflects its own bit; a mode of Endpoint |
			// Center checks exactly those two boxes.
			this.checkBoxSnapEndpoint.Checked     = ((Settings.snapMode & SnapPointType.Endpoint)     == SnapPointType.Endpoint);
			this.checkBoxSnapMidpoint.Checked     = ((Settings.snapMode & SnapPointType.Midpoint)     == SnapPointType.Midpoint);
			this.checkBoxSnapCenter.Checked       = ((Settings.snapMode & SnapPointType.Center)       == SnapPointType.Center);
			this.checkBoxSnapIntersection.Checked = ((Settings.snapMode & SnapPointType.Intersection) == SnapPointType.Intersection);
			
			this.checkBoxDisplayUnits.Checked = Settings.dimensionDisplayUnits;
			// Left starts at 1 so the right box shows the stored scale itself, e.g. "1" and "0.5"
			// for a scale of 0.5.
			this.dimensionScaleLeft  = 1;
			this.dimensionScaleRight = Settings.dimensionScale;
			this.updateScaleTextBoxes();
			// NumericUpDown.Value throws if the stored value lies outside the Minimum..Maximum set
			// in InitializeComponent.
			this.numericUpDownTextHeight.Value = (decimal)Settings.dimensionTextHeight;
			this.numericUpDownDecimals.Value = Settings.dimensionDecimalPlaces;
			// The enum value is used as an index, so the units enum must follow the order of the
			// three combo items.
			this.comboBoxUnits.SelectedIndex = (int)Settings.dimensionUnits;
		}
		
		private void buttonOK_Click(object sender, EventArgs e)
		{
			Settings.selectShiftUsage = (checkBoxShiftToAdd.Checked ? Settings.SelectShiftUsage.Add : Settings.SelectShiftUsage.Remove);
			Settings.selectWindowStyle = (checkBoxHoldAndDrag.Checked ? Settings.SelectWindowStyle.HoldAndDrag : Settings.SelectWindowStyle.ClickAndDrag);
			
			// Cleared first so that unchecked boxes drop their bits instead of keeping old ones.
			Settings.snapMode = SnapPointType.None;
			if (this.checkBoxSnapEndpoint.Checked    ) Settings.snapMode |= SnapPointType.Endpoint;
			if (this.checkBoxSnapMidpoint.Checked    ) Settings.snapMode |= SnapPointType.Midpoint;
			if (this.checkBoxSnapCenter.Checked      ) Settings.snapMode |= SnapPointType.Center;
			if (this.checkBoxSnapIntersection.Checked) Settings.snapMode |= SnapPointType.Intersection;
			
			Settings.dimensionDisplayUnits  = this.checkBoxDisplayUnits.Checked;
			Settings.dimensionDecimalPlaces = (int)this.numericUpDownDecimals.Value;
			Settings.dimensionTextHeight = (float)this.numericUpDownTextHeight.Value;
			Settings.dimensionUnits = (Settings.DimensionUnits)(this.comboBoxUnits.SelectedIndex);
			// Float division: a left of 0 gives infinity, or NaN if right is also 0.
			Settings.dimensionScale = this.dimensionScaleRight / this.dimensionScaleLeft;
			
			this.Close();
		}
		
		private void updateScaleTextBoxes()
		{
			this.textBoxScaleLeft.Text  = this.dimensionScaleLeft.ToString();
			this.textBoxScaleRight.Text = this.dimensionScaleRight.ToString();
		}
		
		private void textBoxScaleLeft_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// Runs after every key release, so the text is parsed even while it is half typed.
				this.dimensionScaleLeft = Utils.ParseFloat(this.textBoxScaleLeft.Text);
			}
			catch (Exception)
			{
				// Resets both boxes, so text that fails to parse is replaced at once with the last
				// good values.
				this.updateScaleTextBoxes();
			}
		}
		
		private void textBoxScaleRight_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				this.dimensionScaleRight = Utils.ParseFloat(this.textBoxScaleRight.Text);
			}
			catch (Exception)
			{
				this.updateScaleTextBoxes();
			}
		}
	}
}
