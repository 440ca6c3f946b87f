namespace DXFEditor.Forms
{
    partial class FormDialogColor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDialogColor));
            this.labelFocusedColor = new System.Windows.Forms.Label();
            this.panelOrigVsNewColor = new System.Windows.Forms.Panel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonByLayer = new System.Windows.Forms.Button();
            this.buttonByBlock = new System.Windows.Forms.Button();
            this.colorTableControlBasic = new DXFEditor.Controls.ColorTableControl();
            this.colorTableControl = new DXFEditor.Controls.ColorTableControl();
            this.SuspendLayout();
            // 
            // labelFocusedColor
            // 
            this.labelFocusedColor.AccessibleDescription = null;
            this.labelFocusedColor.AccessibleName = null;
            resources.ApplyResources(this.labelFocusedColor, "labelFocusedColor");
            this.labelFocusedColor.Font = null;
            this.labelFocusedColor.Name = "labelFocusedColor";
            // 
            // panelOrigVsNewColor
            // 
            this.panelOrigVsNewColor.AccessibleDescription = null;
            this.panelOrigVsNewColor.AccessibleName = null;
            resources.ApplyResources(this.panelOrigVsNewColor, "panelOrigVsNewColor");
            this.panelOrigVsNewColor.BackgroundImage = null;
            this.panelOrigVsNewColor.Font = null;
            this.panelOrigVsNewColor.Name = "panelOrigVsNewColor";
            this.panelOrigVsNewColor.MouseLeave += new System.EventHandler(this.panelOrigVsNewColor_MouseLeave);
            this.panelOrigVsNewColor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelOrigVsNewColor_MouseMove);
            this.panelOrigVsNewColor.Paint += new System.Windows.Forms.PaintEventHandler(this.panelOrigVsNewColor_Paint);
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
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Font = null;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonByLayer
            // 
            this.buttonByLayer.AccessibleDescription = null;
            this.buttonByLayer.AccessibleName = null;
            resources.ApplyResources(this.buttonByLayer, "buttonByLayer");
            this.buttonByLayer.BackgroundImage = null;
            this.buttonByLayer.Font = null;
            this.buttonByLayer.Name = "buttonByLayer";
            this.buttonByLayer.UseVisualStyleBackColor = true;
            this.buttonByLayer.Click += new System.EventHandler(this.buttonByLayer_Click);
            // 
            // buttonByBlock
            // 
            this.buttonByBlock.AccessibleDescription = null;
            this.buttonByBlock.AccessibleName = null;
            resources.ApplyResources(this.buttonByBlock, "buttonByBlock");
            this.buttonByBlock.BackgroundImage = null;
            this.buttonByBlock.Font = null;
            this.buttonByBlock.Name = "buttonByBlock";
            this.buttonByBlock.UseVisualStyleBackColor = true;
            this.buttonByBlock.Click += new System.EventHandler(this.buttonByBlock_Click);
            // 
            // colorTableControlBasic
            // 
            this.colorTableControlBasic.AccessibleDescription = null;
            this.colorTableControlBasic.AccessibleName = null;
            resources.ApplyResources(this.colorTableControlBasic, "colorTableControlBasic");
            this.colorTableControlBasic.BackgroundImage = null;
            this.colorTableControlBasic.Font = null;
            this.colorTableControlBasic.Name = "colorTableControlBasic";
            this.colorTableControlBasic.SelectedIndex = -1;
            this.colorTableControlBasic.TableType = DXFEditor.Controls.ColorTableType.Basic;
            this.colorTableControlBasic.FocusedColorChangeEvent += new DXFEditor.Controls.ColorIndexChangeEventHandler(this.colorTableControl_FocusedColorChangeEvent);
            this.colorTableControlBasic.SelectedColorChangeEvent += new DXFEditor.Controls.ColorIndexChangeEventHandler(this.colorTableControl_SelectedColorChangeEvent);
            // 
            // colorTableControl
            // 
            this.colorTableControl.AccessibleDescription = null;
            this.colorTableControl.AccessibleName = null;
            resources.ApplyResources(this.colorTableControl, "colorTableControl");
            this.colorTableControl.BackgroundImage = null;
            this.colorTableControl.Font = null;
            this.colorTableControl.Name = "colorTableControl";
            this.colorTableControl.SelectedIndex = 52;
            this.colorTableControl.TableType = DXFEditor.Controls.ColorTableType.Main;
            this.colorTableControl.FocusedColorChangeEvent += new DXFEditor.Controls.ColorIndexChangeEventHandler(this.colorTableControl_FocusedColorChangeEvent);
            this.colorTableControl.SelectedColorChangeEvent += new DXFEditor.Controls.ColorIndexChangeEventHandler(this.colorTableControl_SelectedColorChangeEvent);
            // 
            // FormDialogColor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.buttonByBlock);
            this.Controls.Add(this.buttonByLayer);
            this.Controls.Add(this.colorTableControlBasic);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.panelOrigVsNewColor);
            this.Controls.Add(this.colorTableControl);
            this.Controls.Add(this.labelFocusedColor);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogColorForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelFocusedColor;
        private DXFEditor.Controls.ColorTableControl colorTableControl;
        private System.Windows.Forms.Panel panelOrigVsNewColor;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private DXFEditor.Controls.ColorTableControl colorTableControlBasic;
        private System.Windows.Forms.Button buttonByLayer;
        private System.Windows.Forms.Button buttonByBlock;
    }
}
