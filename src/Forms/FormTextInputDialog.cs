/*
 * Asks for one line of text, pre-filled with a given value, and shows a caption. OK accepts only
 * non-empty text: it stores the text in Value and sets DialogResult to OK. Empty text is replaced
 * by the previous value and the dialog stays open. Cancel closes through the button's own
 * DialogResult and leaves Value as the constructor's value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DXFEditor.Forms
{
	public class FormTextInputDialog : System.Windows.Forms.Form
	{
    #region Fields
    
    /// <summary>
    /// Holds the constructor's value until OK accepts new text.
    /// </summary>
    private string value;
		private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.TextBox textBoxInput;

    #endregion

    #region Constructors

    public FormTextInputDialog(string caption,string val)
		{
			InitializeComponent();
      this.value=val;     
      this.textBoxInput.Text=this.value;
      this.Text=caption;
      this.textBoxInput.Focus();
		}

    #endregion

    #region Methods

    private void buttonOK_Click(object sender,EventArgs e)
    {
      // Example: clearing the box and pressing OK or Enter (the accept button) puts the old text
      // back instead of closing.
      if(this.textBoxInput.Text.Length>0)
      {
        this.value=this.textBoxInput.Text;         
        DialogResult=DialogResult.OK;
      }
      else
      {
        this.textBoxInput.Text=this.value;
        this.textBoxInput.Focus();
      }
    }

    #endregion
   
    #region Properties

    /// <summary>
    /// The accepted text, or the constructor's value if nothing was accepted.
    /// </summary>
    public string Value
    {
      get { return this.value; }
    }
    #endregion

    protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

    #region Designer Generated Code

		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTextInputDialog));
      this.textBoxInput = new System.Windows.Forms.TextBox();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonOK = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // textBoxInput
      // 
      this.textBoxInput.AccessibleDescription = null;
      this.textBoxInput.AccessibleName = null;
      resources.ApplyResources(this.textBoxInput, "textBoxInput");
      this.textBoxInput.BackgroundImage = null;
      this.textBoxInput.Font = null;
      this.textBoxInput.Name = "textBoxInput";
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
      // FormTextInputDialog
      // 
      this.AcceptButton = this.buttonOK;
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.textBoxInput);
      this.Font = null;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Icon = null;
      this.Name = "TextInputDialogForm";
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
