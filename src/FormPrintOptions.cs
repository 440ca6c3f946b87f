/*
 * Lets the user pick a printer, orientation, print extent, scale, margins and an optional header
 * for a drawing, then writes the result into the PrintArea it was given. Control events update a
 * few fields: the scale as a left:right ratio, margins in millimetres, header height and printable
 * area in hundredths of an inch, and printBounds in drawing coordinates. fitOnPage derives the
 * scale from the page size, and centerOnPage derives the margins from that scale. Both the preview
 * and print buttons run updatePrintArea first, which copies these fields into the shared PrintArea
 * in page units. The caller reads Area and Document after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using DXFEditor.Properties;

namespace DXFEditor
{
	public class FormPrintOptions : Form
	{
		private Drawing drawing;
		/// <summary>
		/// Shared with the caller: this form fills it in place and returns the same object through
		/// Area.
		/// </summary>
		private PrintArea printArea;
		/// <summary>
		/// Region of the drawing shown on screen; it becomes printBounds when the second print
		/// extent entry is chosen.
		/// </summary>
		private RectangleF displayRectangle;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PrintPreviewDialog printPreviewDialog;
		private System.Windows.Forms.Button buttonPreview;
		private System.Windows.Forms.Button buttonPrint;
		private Button buttonCancel;
		private ComboBox comboBoxPrintExtent;
		private Label labelPrintSource;
		private GroupBox groupBoxScale;
		private TextBox textBoxScaleLeft;
		private Label labelScale;
		private ComboBox comboBoxScale;
		private CheckBox checkBoxFit;
		private Label labelScale1;
		private Label labelScale2;
		private TextBox textBoxScaleRight;
		private GroupBox groupBoxMargin;
		private TextBox textBoxMarginX;
		private Label labelMarginYUnit;
		private Label labelMarginXUnit;
		private Label labelMarginY;
		private Label labelMarginX;
		private TextBox textBoxMarginY;
		private System.Drawing.Printing.PrintDocument printDocument;
		private CheckBox checkBoxCenterDrawing;
		private TextBox textBoxPrinter;
		/// <summary>
		/// Region of the drawing to print, in drawing coordinates. It stays empty until the print
		/// extent selection sets it, and fitOnPage divides by its size.
		/// </summary>
		private System.Drawing.RectangleF printBounds;
		/// <summary>
		/// Page region the printer can mark, in hundredths of an inch and turned to match the
		/// orientation.
		/// </summary>
		private System.Drawing.RectangleF printableArea;
		private Button buttonSelectPrinter;
		private PrintDialog printDialog;
		private Label labelPrinter;
		private GroupBox groupBoxHeader;
		private CheckBox checkBoxHeader;
		private TextBox textBoxHeader;
		private Label label2;
		private Label labelHeaderMarginY;
		private TextBox textBoxHeaderMarginY;
		private Label label1;
		private Label labelHeaderMarginX;
		private TextBox textBoxHeaderMarginX;
		private Label labelHeaderTextHeight;
		private NumericUpDown numericUpDownTextHeight;
		private GroupBox groupBoxOrientation;
		private RadioButton radioButtonLandscape;
		private RadioButton radioButtonPortrait;
		private PictureBox pictureBoxPortrait;
		private PictureBox pictureBoxLandscape;
		private Label label3;
		/// <summary>
		/// Margins in millimetres; the code converts them to page units with /25.4*100, so 25.4 mm
		/// becomes 100.
		/// </summary>
		private float marginX;
		private float marginY;
		/// <summary>
		/// Only the quotient scaleRight / scaleLeft reaches PrintArea.Zoom.
		/// </summary>
		private float scaleLeft;
		private float scaleRight;
		private float headerHeight;
		private float headerMarginX;
		private float headerMarginY;

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( FormPrintOptions ) );
			this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
			this.buttonPreview = new System.Windows.Forms.Button();
			this.buttonPrint = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.comboBoxPrintExtent = new System.Windows.Forms.ComboBox();
			this.labelPrintSource = new System.Windows.Forms.Label();
			this.groupBoxScale = new System.Windows.Forms.GroupBox();
			this.labelScale2 = new System.Windows.Forms.Label();
			this.textBoxScaleRight = new System.Windows.Forms.TextBox();
			this.labelScale1 = new System.Windows.Forms.Label();
			this.textBoxScaleLeft = new System.Windows.Forms.TextBox();
			this.labelScale = new System.Windows.Forms.Label();
			this.comboBoxScale = new System.Windows.Forms.ComboBox();
			this.checkBoxFit = new System.Windows.Forms.CheckBox();
			this.groupBoxMargin = new System.Windows.Forms.GroupBox();
			this.textBoxMarginX = new System.Windows.Forms.TextBox();
			this.labelMarginYUnit = new System.Windows.Forms.Label();
			this.labelMarginXUnit = new System.Windows.Forms.Label();
			this.labelMarginY = new System.Windows.Forms.Label();
			this.labelMarginX = new System.Windows.Forms.Label();
			this.textBoxMarginY = new System.Windows.Forms.TextBox();
			this.checkBoxCenterDrawing = new System.Windows.Forms.CheckBox();
			this.textBoxPrinter = new System.Windows.Forms.TextBox();
			this.buttonSelectPrinter = new System.Windows.Forms.Button();
			this.printDialog = new System.Windows.Forms.PrintDialog();
			this.labelPrinter = new System.Windows.Forms.Label();
			this.groupBoxHeader = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.numericUpDownTextHeight = new System.Windows.Forms.NumericUpDown();
			this.labelHeaderTextHeight = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelHeaderMarginY = new System.Windows.Forms.Label();
			this.textBoxHeaderMarginY = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.labelHeaderMarginX = new System.Windows.Forms.Label();
			this.textBoxHeaderMarginX = new System.Windows.Forms.TextBox();
			this.checkBoxHeader = new System.Windows.Forms.CheckBox();
			this.textBoxHeader = new System.Windows.Forms.TextBox();
			this.groupBoxOrientation = new System.Windows.Forms.GroupBox();
			this.pictureBoxLandscape = new System.Windows.Forms.PictureBox();
			this.pictureBoxPortrait = new System.Windows.Forms.PictureBox();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.groupBoxScale.SuspendLayout();
			this.groupBoxMargin.SuspendLayout();
			this.groupBoxHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextHeight)).BeginInit();
			this.groupBoxOrientation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLandscape)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPortrait)).BeginInit();
			this.SuspendLayout();
			// 
			// printPreviewDialog
			// 
			resources.ApplyResources( this.printPreviewDialog, "printPreviewDialog" );
			this.printPreviewDialog.Name = "printPreviewDialog1";
			// 
			// buttonPreview
			// 
			resources.ApplyResources( this.buttonPreview, "buttonPreview" );
			this.buttonPreview.Name = "buttonPreview";
			this.buttonPreview.UseVisualStyleBackColor = true;
			this.buttonPreview.Click += new System.EventHandler( this.buttonPreview_Click );
			// 
			// buttonPrint
			// 
			resources.ApplyResources( this.buttonPrint, "buttonPrint" );
			this.buttonPrint.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonPrint.Name = "buttonPrint";
			this.buttonPrint.UseVisualStyleBackColor = true;
			this.buttonPrint.Click += new System.EventHandler( this.buttonPrint_Click );
			// 
			// buttonCancel
			// 
			resources.ApplyResources( this.buttonCancel, "buttonCancel" );
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// comboBoxPrintExtent
			// 
			resources.ApplyResources( this.comboBoxPrintExtent, "comboBoxPrintExtent" );
			this.comboBoxPrintExtent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPrintExtent.FormattingEnabled = true;
			this.comboBoxPrintExtent.Items.AddRange( new object[] {
            resources.GetString("comboBoxPrintExtent.Items"),
            resources.GetString("comboBoxPrintExtent.Items1")} );
			this.comboBoxPrintExtent.Name = "comboBoxPrintExtent";
			this.comboBoxPrintExtent.SelectedIndexChanged += new System.EventHandler( this.comboBoxPrintExtent_SelectedIndexChanged );
			// 
			// labelPrintSource
			// 
			resources.ApplyResources( this.labelPrintSource, "labelPrintSource" );
			this.labelPrintSource.Name = "labelPrintSource";
			// 
			// groupBoxScale
			// 
			resources.ApplyResources( this.groupBoxScale, "groupBoxScale" );
			this.groupBoxScale.Controls.Add( this.labelScale2 );
			this.groupBoxScale.Controls.Add( this.textBoxScaleRight );
			this.groupBoxScale.Controls.Add( this.labelScale1 );
			this.groupBoxScale.Controls.Add( this.textBoxScaleLeft );
			this.groupBoxScale.Controls.Add( this.labelScale );
			this.groupBoxScale.Controls.Add( this.comboBoxScale );
			this.groupBoxScale.Controls.Add( this.checkBoxFit );
			this.groupBoxScale.Name = "groupBoxScale";
			this.groupBoxScale.TabStop = false;
			// 
			// labelScale2
			// 
			resources.ApplyResources( this.labelScale2, "labelScale2" );
			this.labelScale2.Name = "labelScale2";
			// 
			// textBoxScaleRight
			// 
			resources.ApplyResources( this.textBoxScaleRight, "textBoxScaleRight" );
			this.textBoxScaleRight.Name = "textBoxScaleRight";
			this.textBoxScaleRight.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxScaleRight_KeyUp );
			// 
			// labelScale1
			// 
			resources.ApplyResources( this.labelScale1, "labelScale1" );
			this.labelScale1.Name = "labelScale1";
			// 
			// textBoxScaleLeft
			// 
			resources.ApplyResources( this.textBoxScaleLeft, "textBoxScaleLeft" );
			this.textBoxScaleLeft.Name = "textBoxScaleLeft";
			this.textBoxScaleLeft.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxScaleLeft_KeyUp );
			// 
			// labelScale
			// 
			resources.ApplyResources( this.labelScale, "labelScale" );
			this.labelScale.Name = "labelScale";
			// 
			// comboBoxScale
			// 
			resources.ApplyResources( this.comboBoxScale, "comboBoxScale" );
			this.comboBoxScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxScale.FormattingEnabled = true;
			this.comboBoxScale.Name = "comboBoxScale";
			this.comboBoxScale.SelectedIndexChanged += new System.EventHandler( this.comboBoxScale_SelectedIndexChanged );
			// 
			// checkBoxFit
			// 
			resources.ApplyResources( this.checkBoxFit, "checkBoxFit" );
			this.checkBoxFit.Name = "checkBoxFit";
			this.checkBoxFit.UseVisualStyleBackColor = true;
			this.checkBoxFit.CheckedChanged += new System.EventHandler( this.checkBoxFit_CheckedChanged );
			// 
			// groupBoxMargin
			// 
			resources.ApplyResources( this.groupBoxMargin, "groupBoxMargin" );
			this.groupBoxMargin.Controls.Add( this.checkBoxCenterDrawing );
			this.groupBoxMargin.Controls.Add( this.labelMarginYUnit );
			this.groupBoxMargin.Controls.Add( this.labelMarginXUnit );
			this.groupBoxMargin.Controls.Add( this.labelMarginY );
			this.groupBoxMargin.Controls.Add( this.labelMarginX );
			this.groupBoxMargin.Controls.Add( this.textBoxMarginY );
			this.groupBoxMargin.Controls.Add( this.textBoxMarginX );
			this.groupBoxMargin.Name = "groupBoxMargin";
			this.groupBoxMargin.TabStop = false;
			// 
			// textBoxMarginX
			// 
			resources.ApplyResources( this.textBoxMarginX, "textBoxMarginX" );
			this.textBoxMarginX.Name = "textBoxMarginX";
			this.textBoxMarginX.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxMarginX_KeyUp );
			// 
			// labelMarginYUnit
			// 
			resources.ApplyResources( this.labelMarginYUnit, "labelMarginYUnit" );
			this.labelMarginYUnit.Name = "labelMarginYUnit";
			// 
			// labelMarginXUnit
			// 
			resources.ApplyResources( this.labelMarginXUnit, "labelMarginXUnit" );
			this.labelMarginXUnit.Name = "labelMarginXUnit";
			// 
			// labelMarginY
			// 
			resources.ApplyResources( this.labelMarginY, "labelMarginY" );
			this.labelMarginY.Name = "labelMarginY";
			// 
			// labelMarginX
			// 
			resources.ApplyResources( this.labelMarginX, "labelMarginX" );
			this.labelMarginX.Name = "labelMarginX";
			// 
			// textBoxMarginY
			// 
			resources.ApplyResources( this.textBoxMarginY, "textBoxMarginY" );
			this.textBoxMarginY.Name = "textBoxMarginY";
			this.textBoxMarginY.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxMarginY_KeyUp );
			// 
			// checkBoxCenterDrawing
			// 
			resources.ApplyResources( this.checkBoxCenterDrawing, "checkBoxCenterDrawing" );
			this.checkBoxCenterDrawing.Name = "checkBoxCenterDrawing";
			this.checkBoxCenterDrawing.UseVisualStyleBackColor = true;
			this.checkBoxCenterDrawing.CheckedChanged += new System.EventHandler( this.checkBoxCenterDrawing_CheckedChanged );
			// 
			// textBoxPrinter
			// 
			resources.ApplyResources( this.textBoxPrinter, "textBoxPrinter" );
			this.textBoxPrinter.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxPrinter.Name = "textBoxPrinter";
			this.textBoxPrinter.ReadOnly = true;
			// 
			// buttonSelectPrinter
			// 
			resources.ApplyResources( this.buttonSelectPrinter, "buttonSelectPrinter" );
			this.buttonSelectPrinter.Name = "buttonSelectPrinter";
			this.buttonSelectPrinter.UseVisualStyleBackColor = true;
			this.buttonSelectPrinter.Click += new System.EventHandler( this.buttonSelectPrinter_Click );
			// 
			// printDialog
			// 
			this.printDialog.UseEXDialog = true;
			// 
			// labelPrinter
			// 
			resources.ApplyResources( this.labelPrinter, "labelPrinter" );
			this.labelPrinter.Name = "labelPrinter";
			// 
			// groupBoxHeader
			// 
			resources.ApplyResources( this.groupBoxHeader, "groupBoxHeader" );
			this.groupBoxHeader.Controls.Add( this.label3 );
			this.groupBoxHeader.Controls.Add( this.numericUpDownTextHeight );
			this.groupBoxHeader.Controls.Add( this.labelHeaderTextHeight );
			this.groupBoxHeader.Controls.Add( this.label2 );
			this.groupBoxHeader.Controls.Add( this.labelHeaderMarginY );
			this.groupBoxHeader.Controls.Add( this.textBoxHeaderMarginY );
			this.groupBoxHeader.Controls.Add( this.label1 );
			this.groupBoxHeader.Controls.Add( this.labelHeaderMarginX );
			this.groupBoxHeader.Controls.Add( this.textBoxHeaderMarginX );
			this.groupBoxHeader.Controls.Add( this.checkBoxHeader );
			this.groupBoxHeader.Controls.Add( this.textBoxHeader );
			this.groupBoxHeader.Name = "groupBoxHeader";
			this.groupBoxHeader.TabStop = false;
			// 
			// label3
			// 
			resources.ApplyResources( this.label3, "label3" );
			this.label3.Name = "label3";
			// 
			// numericUpDownTextHeight
			// 
			resources.ApplyResources( this.numericUpDownTextHeight, "numericUpDownTextHeight" );
			this.numericUpDownTextHeight.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0} );
			this.numericUpDownTextHeight.Name = "numericUpDownTextHeight";
			this.numericUpDownTextHeight.Value = new decimal( new int[] {
            5,
            0,
            0,
            0} );
			this.numericUpDownTextHeight.ValueChanged += new System.EventHandler( this.numericUpDownTextHeight_ValueChanged );
			// 
			// labelHeaderTextHeight
			// 
			resources.ApplyResources( this.labelHeaderTextHeight, "labelHeaderTextHeight" );
			this.labelHeaderTextHeight.Name = "labelHeaderTextHeight";
			// 
			// label2
			// 
			resources.ApplyResources( this.label2, "label2" );
			this.label2.Name = "label2";
			// 
			// labelHeaderMarginY
			// 
			resources.ApplyResources( this.labelHeaderMarginY, "labelHeaderMarginY" );
			this.labelHeaderMarginY.Name = "labelHeaderMarginY";
			// 
			// textBoxHeaderMarginY
			// 
			resources.ApplyResources( this.textBoxHeaderMarginY, "textBoxHeaderMarginY" );
			this.textBoxHeaderMarginY.Name = "textBoxHeaderMarginY";
			this.textBoxHeaderMarginY.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxHeaderMarginY_KeyUp );
			// 
			// label1
			// 
			resources.ApplyResources( this.label1, "label1" );
			this.label1.Name = "label1";
			// 
			// labelHeaderMarginX
			// 
			resources.ApplyResources( this.labelHeaderMarginX, "labelHeaderMarginX" );
			this.labelHeaderMarginX.Name = "labelHeaderMarginX";
			// 
			// textBoxHeaderMarginX
			// 
			resources.ApplyResources( this.textBoxHeaderMarginX, "textBoxHeaderMarginX" );
			this.textBoxHeaderMarginX.Name = "textBoxHeaderMarginX";
			this.textBoxHeaderMarginX.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxHeaderMarginX_KeyUp );
			// 
			// checkBoxHeader
			// 
			resources.ApplyResources( this.checkBoxHeader, "checkBoxHeader" );
			this.checkBoxHeader.Name = "checkBoxHeader";
			this.checkBoxHeader.UseVisualStyleBackColor = true;
			this.checkBoxHeader.CheckedChanged += new System.EventHandler( this.checkBoxHeader_CheckedChanged );
			// 
			// textBoxHeader
			// 
			resources.ApplyResources( this.textBoxHeader, "textBoxHeader" );
			this.textBoxHeader.Name = "textBoxHeader";
			// 
			// groupBoxOrientation
			// 
			resources.ApplyResources( this.groupBoxOrientation, "groupBoxOrientation" );
			this.groupBoxOrientation.Controls.Add( this.pictureBoxLandscape );
			this.groupBoxOrientation.Controls.Add( this.pictureBoxPortrait );
			this.groupBoxOrientation.Controls.Add( this.radioButtonLandscape );
			this.groupBoxOrientation.Controls.Add( this.radioButtonPortrait );
			this.groupBoxOrientation.Name = "groupBoxOrientation";
			this.groupBoxOrientation.TabStop = false;
			// 
			// pictureBoxLandscape
			// 
			resources.ApplyResources( this.pictureBoxLandscape, "pictureBoxLandscape" );
			this.pictureBoxLandscape.Image = global::DXFEditor.Properties.Resources.Landscape;
			this.pictureBoxLandscape.Name = "pictureBoxLandscape";
			this.pictureBoxLandscape.TabStop = false;
			// 
			// pictureBoxPortrait
			// 
			resources.ApplyResources( this.pictureBoxPortrait, "pictureBoxPortrait" );
			this.pictureBoxPortrait.Image = global::DXFEditor.Properties.Resources.Portrait;
			this.pictureBoxPortrait.Name = "pictureBoxPortrait";
			this.pictureBoxPortrait.TabStop = false;
			// 
			// radioButtonLandscape
			// 
			resources.ApplyResources( this.radioButtonLandscape, "radioButtonLandscape" );
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.TabStop = true;
			this.radioButtonLandscape.UseVisualStyleBackColor = true;
			this.radioButtonLandscape.CheckedChanged += new System.EventHandler( this.radioButtonOrientation_CheckedChanged );
			// 
			// radioButtonPortrait
			// 
			resources.ApplyResources( this.radioButtonPortrait, "radioButtonPortrait" );
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.TabStop = true;
			this.radioButtonPortrait.UseVisualStyleBackColor = true;
			this.radioButtonPortrait.CheckedChanged += new System.EventHandler( this.radioButtonOrientation_CheckedChanged );
			// 
			// FormPrintOptions
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.groupBoxOrientation );
			this.Controls.Add( this.groupBoxHeader );
			this.Controls.Add( this.labelPrinter );
			this.Controls.Add( this.buttonSelectPrinter );
			this.Controls.Add( this.textBoxPrinter );
			this.Controls.Add( this.groupBoxMargin );
			this.Controls.Add( this.groupBoxScale );
			this.Controls.Add( this.labelPrintSource );
			this.Controls.Add( this.comboBoxPrintExtent );
			this.Controls.Add( this.buttonCancel );
			this.Controls.Add( this.buttonPrint );
			this.Controls.Add( this.buttonPreview );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPrintOptions";
			this.ShowInTaskbar = false;
			this.groupBoxScale.ResumeLayout( false );
			this.groupBoxScale.PerformLayout();
			this.groupBoxMargin.ResumeLayout( false );
			this.groupBoxMargin.PerformLayout();
			this.groupBoxHeader.ResumeLayout( false );
			this.groupBoxHeader.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextHeight)).EndInit();
			this.groupBoxOrientation.ResumeLayout( false );
			this.groupBoxOrientation.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLandscape)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPortrait)).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion

		public FormPrintOptions( Drawing aDrawing, PrintArea aPrintArea, PrintDocument aPrintDocument, RectangleF aDisplayRectangle, Rectangle desktopBounds )
		{
			InitializeComponent();

			drawing = aDrawing;
			displayRectangle = aDisplayRectangle;
			printArea = aPrintArea;
			printDocument = aPrintDocument;

			// Fit and Center are still unchecked here, so this call only sets the printer name,
			// the orientation and the printable area.
			updatePrinter();

			printBounds = new RectangleF();

			printPreviewDialog.DesktopBounds = desktopBounds;

			// Defaults
			comboBoxPrintExtent.SelectedIndex = 0;
			// Item 0 (0:0) stands for a custom scale: updateComboBoxScale never matches it and the
			// selection handler ignores it. The print extent was selected just above, so
			// printBounds is set before Fit is checked.
			comboBoxScale.Items.Add( new ScaleItem( 0, 0 ) );
			comboBoxScale.Items.Add( new ScaleItem( 1, 1 ) );
			comboBoxScale.Items.Add( new ScaleItem( 1, 2 ) );
			comboBoxScale.Items.Add( new ScaleItem( 1, 4 ) );
			comboBoxScale.Items.Add( new ScaleItem( 1, 8 ) );
			comboBoxScale.Items.Add( new ScaleItem( 1, 10 ) );
			comboBoxScale.Items.Add( new ScaleItem( 1, 20 ) );
			comboBoxScale.Items.Add( new ScaleItem( 1, 50 ) );
			comboBoxScale.Items.Add( new ScaleItem( 1, 100 ) );
			comboBoxScale.Items.Add( new ScaleItem( 2, 1 ) );
			comboBoxScale.Items.Add( new ScaleItem( 4, 1 ) );
			comboBoxScale.Items.Add( new ScaleItem( 8, 1 ) );
			comboBoxScale.Items.Add( new ScaleItem( 10, 1 ) );
			comboBoxScale.Items.Add( new ScaleItem( 100, 1 ) );
			marginX = 0;
			marginY = 0;
			updateMarginTextBoxes();
			headerMarginX = 0;
			headerMarginY = 0;
			updateHeaderMarginTextBoxes();
			comboBoxScale.SelectedIndex = 0;
			// Raises CheckedChanged, which disables the scale inputs and runs fitOnPage.
			checkBoxFit.Checked = true;
			headerHeight = 0;
			checkBoxHeader.Checked = false;
			// Checked already was false, so no event fires and the handler is called directly to
			// disable the header inputs.
			checkBoxHeader_CheckedChanged( null, null );

			// The %Scale% token marks where updatePrintArea puts the current ratio.
			textBoxHeader.Text = String.Format( "{0} %{1}%", drawing.PrintHeaderText, Settings.GetString( "Scale" ) );
		}

		// Update Functions

		private void updateOrientationRadioButtons()
		{
			// Changing Checked raises radioButtonOrientation_CheckedChanged. If the matching
			// button is already checked, no event fires.
			if( printDocument.DefaultPageSettings.Landscape )
			{
				radioButtonLandscape.Checked = true;
			}
			else
			{
				radioButtonPortrait.Checked = true;
			}
		}

		private void updateHeaderHeight()
		{
			if( checkBoxHeader.Checked )
			{
				// The band is 1.5 times the text height, converted from millimetres to hundredths
				// of an inch: the default 5 gives 5 / 0.254 * 1.5 ≈ 29.5.
				headerHeight = (float)numericUpDownTextHeight.Value / 0.254f * 1.5f;
			}
			else
			{
				headerHeight = 0;
			}
		}

		private void updateMarginTextBoxes()
		{
			textBoxMarginX.Text = marginX.ToString( "f2" );
			textBoxMarginY.Text = marginY.ToString( "f2" );
		}

		private void updateScaleTextBoxes()
		{
			textBoxScaleLeft.Text = scaleLeft.ToString();
			textBoxScaleRight.Text = scaleRight.ToString();
		}


		private void updateHeaderMarginTextBoxes()
		{
			textBoxHeaderMarginX.Text = headerMarginX.ToString( "f2" );
			textBoxHeaderMarginY.Text = headerMarginY.ToString( "f2" );
		}

		private void updateComboBoxScale()
		{
			if( checkBoxCenterDrawing.Checked )
			{
				centerOnPage();
			}

			int selectedIndex = -1;
			ScaleItem item;
			// Starts at 1 to skip the custom entry. For example, 1 and 4 selects the 1:4 item,
			// while 1 and 3 matches nothing and falls back to index 0.
			for( int i = 1; i < comboBoxScale.Items.Count; i++ )
			{
				item = comboBoxScale.Items[ i ] as ScaleItem;
				if( (scaleLeft == item.ValueLeft) && (scaleRight == item.ValueRight ) )
				{
					selectedIndex = i;
					break;
				}
			}
			if( selectedIndex == -1 )
			{
				if( comboBoxScale.SelectedIndex != 0 )
				{
					comboBoxScale.SelectedIndex = 0;
				}
			}
			else
			{
				if( comboBoxScale.SelectedIndex != selectedIndex )
				{
					comboBoxScale.SelectedIndex = selectedIndex;
				}
			}
		}

		private void updatePrintableArea()
		{
			// The code treats PrintableArea as portrait, so for landscape it swaps width and
			// height and takes the offsets from the margins that end up at the top-left. Which
			// margins those are depends on the landscape angle.
			if( printDocument.DefaultPageSettings.Landscape )
			{
				if( printDocument.PrinterSettings.LandscapeAngle == 270 )
				{
					// Example: an 850 x 1100 page with PrintableArea (25, 20, 800, 1050). Bounds
					// is already landscape, so its Height is the portrait width, giving (20, 850 -
					// 825 = 25, 1050, 800).
					printableArea = new RectangleF(
						printDocument.DefaultPageSettings.PrintableArea.Top,
						printDocument.DefaultPageSettings.Bounds.Height - printDocument.DefaultPageSettings.PrintableArea.Right,
						printDocument.DefaultPageSettings.PrintableArea.Height,
						printDocument.DefaultPageSettings.PrintableArea.Width
					);
				}
				else
				{
					// The same page at the other angle gives (1100 - 1070 = 30, 25, 1050, 800).
					printableArea = new RectangleF(
						printDocument.DefaultPageSettings.Bounds.Width - printDocument.DefaultPageSettings.PrintableArea.Bottom,
						printDocument.DefaultPageSettings.PrintableArea.Left,
						printDocument.DefaultPageSettings.PrintableArea.Height,
						printDocument.DefaultPageSettings.PrintableArea.Width
					);
				}
			}
			else
			{
				printableArea = printDocument.DefaultPageSettings.PrintableArea;
			}
			if( printableArea.IsEmpty )
			{
				// Mono leaves PrintableArea empty; its Bounds is the page inside the margins,
				// already turned for landscape.
				printableArea = printDocument.DefaultPageSettings.Bounds;
			}
			// Fitting runs before centering because the centered margins depend on the zoom that
			// fitting sets.
			if( checkBoxFit.Checked )
			{
				fitOnPage();
			}
			if( checkBoxCenterDrawing.Checked )
			{
				centerOnPage();
			}
		}

		private void updatePrintArea()
		{
			printArea.OriginX = printBounds.Left;
			printArea.OriginY = printBounds.Top;
			printArea.MarginX = marginX / 25.4f * 100;
			printArea.MarginY = marginY / 25.4f * 100;
			printArea.HeaderHeight = headerHeight;
			printArea.HeaderMarginX = headerMarginX / 25.4f * 100;
			printArea.HeaderMarginY = headerMarginY / 25.4f * 100;
			printArea.PrintBounds = printBounds;
			printArea.PrintableArea = printableArea;
			// At 1:1, Zoom is 1000/25.4*100 ≈ 3937; at 1:10 it is ≈ 393.7.
			float scaleRatio = scaleRight / scaleLeft;
			float displayZoom = 1000 / 25.4f;
			printArea.Zoom = displayZoom * 100 / scaleRatio;
			// Braces in the header's own text are doubled, so String.Format prints them as they are.
			string text = textBoxHeader.Text.Replace( "{", "{{" ).Replace( "}", "}}" );
			// Example, with T for the token: at 1:4, "Plan T {a}" becomes "Plan {{a}} {0}" and
			// then "Plan 1:4 {a}".
			text = text.Replace( String.Format( "%{0}%", Settings.GetString( "Scale" ) ), "{0}" );
			text = String.Format( text, scaleLeft.ToString() + ":" + scaleRight.ToString() );
			printArea.HeaderText = text;
		}

		private void updatePrinter()
		{
			textBoxPrinter.Text = printDocument.PrinterSettings.PrinterName;
			updateOrientationRadioButtons();
			updatePrintableArea();
			if( checkBoxFit.Checked )
			{
				fitOnPage();
			}
			if( checkBoxCenterDrawing.Checked )
			{
				centerOnPage();
			}
		}

		// Event Handlers

		private void buttonPreview_Click( object sender, EventArgs e )
		{
			updatePrintArea();
			printPreviewDialog.Document = printDocument;
			// Mono's preview leaves its own controller on the document, and Print would then
			// print into the preview; the controller is put back.
			PrintController printController = printDocument.PrintController;
			printPreviewDialog.ShowDialog();
			printDocument.PrintController = printController;
		}

		private void comboBoxScale_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Index 0 is the custom entry, so a ratio typed into the boxes is left unchanged.
			if( comboBoxScale.SelectedIndex > 0 )
			{
				scaleLeft = ( comboBoxScale.SelectedItem as ScaleItem ).ValueLeft;
				scaleRight = ( comboBoxScale.SelectedItem as ScaleItem ).ValueRight;
				updateScaleTextBoxes();
				if( checkBoxCenterDrawing.Checked )
				{
					centerOnPage();
				}
			}
		}

		private void comboBoxPrintExtent_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Other indexes keep the previous printBounds.
			if( comboBoxPrintExtent.SelectedIndex == 0 )
			{
				printBounds = drawing.GetBoundingRectangle();
			}
			else if( comboBoxPrintExtent.SelectedIndex == 1 )
			{
				printBounds = displayRectangle;
			}
			if( checkBoxFit.Checked )
			{
				fitOnPage();
			}
			if( checkBoxCenterDrawing.Checked )
			{
				centerOnPage();
			}
			updatePrintArea();
		}

		private void checkBoxFit_CheckedChanged( object sender, EventArgs e )
		{
			// While Fit is checked it sets the scale, so the manual inputs are disabled.
			// Unchecking it keeps the last fitted ratio.
			comboBoxScale.Enabled = !checkBoxFit.Checked;
			textBoxScaleLeft.Enabled = !checkBoxFit.Checked;
			textBoxScaleRight.Enabled = !checkBoxFit.Checked;
			if( checkBoxFit.Checked )
			{
				fitOnPage();
			}
		}

		private void fitOnPage()
		{
			// Example: a usable width of 800 over a drawing 2 wide gives 400, and a height of 1000
			// over 4 gives 250; the smaller, 250, wins. A zero-size bound gives an infinite or NaN
			// factor instead of throwing.
			float fitX = (printableArea.Width - (marginX / 25.4f * 100)) / printBounds.Width;
			float fitY = (printableArea.Height - headerHeight - (headerMarginY / 25.4f * 100) - (marginY / 25.4f * 100)) / printBounds.Height;
			float fitPercentage = Math.Min( fitX, fitY );

			scaleLeft = 1;
			float displayZoom = 1000 / 25.4f;
			// Stored as 1:N with N = 3937 / fit, so Zoom comes back as the fit factor itself: 3937
			// / 250 ≈ 15.75 gives Zoom 250.
			scaleRight = displayZoom * 100 / fitPercentage;
			updateScaleTextBoxes();
			comboBoxScale.SelectedIndex = 0;
		}

		private void centerOnPage()
		{
			// Refreshes printArea.Zoom from the current scale, which the margin formulas below
			// read.
			updatePrintArea();

			// Half of the page left over after the scaled drawing, converted back to millimetres.
			// For example, width 800, drawing width 2 and Zoom 250 give (800 - 500) / 2 = 150, or
			// 38.1 mm; a drawing wider than the page gives a negative margin.
			marginX = ( printableArea.Width - printBounds.Width * printArea.Zoom ) / 2;
			marginX = marginX / 100 * 25.4f;
			marginY = ( printableArea.Height - headerHeight - ( headerMarginY / 25.4f * 100 ) - printBounds.Height * printArea.Zoom ) / 2;
			marginY = marginY / 100 * 25.4f;

			updateMarginTextBoxes();
		}

		public PrintArea Area
		{
			get { return printArea; }
		}

		public PrintDocument Document
		{
			get { return printDocument; }
		}

		private void buttonSelectPrinter_Click( object sender, EventArgs e )
		{
			// The dialog edits this document's settings in place. On OK, the printer name,
			// orientation and printable area are read again.
			printDialog.Document = printDocument;
			if( printDialog.ShowDialog() == DialogResult.OK )
			{
				updatePrinter();
			}
		}

		private void checkBoxCenterDrawing_CheckedChanged( object sender, EventArgs e )
		{
			// Centering computes the margins, so typing them is disabled while it is on.
			textBoxMarginX.Enabled = !checkBoxCenterDrawing.Checked;
			textBoxMarginY.Enabled = !checkBoxCenterDrawing.Checked;
			if( checkBoxCenterDrawing.Checked )
			{
				centerOnPage();
			}
		}

		private void checkBoxHeader_CheckedChanged( object sender, EventArgs e )
		{
			textBoxHeader.Enabled = checkBoxHeader.Checked;
			textBoxHeaderMarginX.Enabled = checkBoxHeader.Checked;
			textBoxHeaderMarginY.Enabled = checkBoxHeader.Checked;
			numericUpDownTextHeight.Enabled = checkBoxHeader.Checked;
			// headerHeight must be current before fitting and centering, since both subtract it.
			updateHeaderHeight();
			if( checkBoxFit.Checked )
			{
				fitOnPage();
			}
			if( checkBoxCenterDrawing.Checked )
			{
				centerOnPage();
			}
		}

		private void buttonPrint_Click( object sender, EventArgs e )
		{
			// The button's DialogResult is OK, so the form closes after this and the caller
			// receives an up-to-date printArea.
			updatePrintArea();
		}

		private void radioButtonOrientation_CheckedChanged( object sender, EventArgs e )
		{
			if( radioButtonPortrait.Checked )
			{
				pictureBoxLandscape.Hide();
				pictureBoxPortrait.Show();
				printDocument.DefaultPageSettings.Landscape = false;
			}
			else
			{
				pictureBoxPortrait.Hide();
				pictureBoxLandscape.Show();
				printDocument.DefaultPageSettings.Landscape = true;
			}
			// Landscape turns the page, so the printable area, fit and centering are redone.
			updatePrintableArea();
		}

		private void numericUpDownTextHeight_ValueChanged( object sender, EventArgs e )
		{
			if( checkBoxHeader.Checked )
			{
				updateHeaderHeight();
				if( checkBoxFit.Checked )
				{
					fitOnPage();
				}
				if( checkBoxCenterDrawing.Checked )
				{
					centerOnPage();
				}
			}
		}

		private void textBoxMarginX_KeyUp( object sender, KeyEventArgs e )
		{
			try
			{
				// Parsed on every key release. If parsing throws, both boxes are rewritten from
				// the last accepted values.
				marginX = Utils.ParseFloat( textBoxMarginX.Text );
				if( checkBoxFit.Checked )
				{
					fitOnPage();
				}
			}
			catch( Exception )
			{
				updateMarginTextBoxes();
			}
		}

		private void textBoxMarginY_KeyUp( object sender, KeyEventArgs e )
		{
			try
			{
				marginY = Utils.ParseFloat( textBoxMarginY.Text );
				if( checkBoxFit.Checked )
				{
					fitOnPage();
				}
			}
			catch( Exception )
			{
				updateMarginTextBoxes();
			}
		}

		private void textBoxScaleLeft_KeyUp( object sender, KeyEventArgs e )
		{
			try
			{
				// An accepted value can select a matching list entry through updateComboBoxScale.
				scaleLeft = Utils.ParseFloat( textBoxScaleLeft.Text );
				updateComboBoxScale();
			}
			catch( Exception )
			{
				updateScaleTextBoxes();
			}
		}

		private void textBoxScaleRight_KeyUp( object sender, KeyEventArgs e )
		{
			try
			{
				scaleRight = Utils.ParseFloat( textBoxScaleRight.Text );
				updateComboBoxScale();
			}
			catch( Exception )
			{
				updateScaleTextBoxes();
			}
		}

		private void textBoxHeaderMarginX_KeyUp( object sender, KeyEventArgs e )
		{
			try
			{
				// Header margins change the space left for the drawing, so fitting and centering
				// are redone.
				headerMarginX = Utils.ParseFloat( textBoxHeaderMarginX.Text );
				if( checkBoxFit.Checked )
				{
					fitOnPage();
				}
				if( checkBoxCenterDrawing.Checked )
				{
					centerOnPage();
				}
			}
			catch( Exception )
			{
				updateHeaderMarginTextBoxes();
			}
		}

		private void textBoxHeaderMarginY_KeyUp( object sender, KeyEventArgs e )
		{
			try
			{
				headerMarginY = Utils.ParseFloat( textBoxHeaderMarginY.Text );
				if( checkBoxFit.Checked )
				{
					fitOnPage();
				}
				if( checkBoxCenterDrawing.Checked )
				{
					centerOnPage();
				}
			}
			catch( Exception )
			{
				updateHeaderMarginTextBoxes();
			}
		}
	}
}
