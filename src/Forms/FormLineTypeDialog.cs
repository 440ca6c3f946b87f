/*
 * A modal dialog that lets the user pick a line type from an owner-drawn ListView and reports the
 * choice through LineTypeIndex. The constructor fills one row per entry of lineTypeList, and when
 * a layer is given it puts ByLayer and ByBlock rows first. Each row's Tag holds the value that OK
 * copies into newLineType. The draw handlers paint each row's name, a sample stroke drawn with the
 * line type's pen, and its description.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DXFEditor.Forms
{
	public class FormLineTypeDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewLineTypes;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderAppearance;
		private System.Windows.Forms.ColumnHeader columnHeaderDescription;
		private LineTypeList lineTypeList;
		private Layer activeLayer;
		/// <summary>
		/// Starts as the caller's current value and is replaced only when OK is accepted with one
		/// row selected, so after Cancel LineTypeIndex returns the value passed in.
		/// </summary>
		private int newLineType;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public FormLineTypeDialog(LineTypeList list,int currentLineType,Layer layer)
		{
			lineTypeList=list;

			newLineType=currentLineType;

			activeLayer=layer;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The ByLayer and ByBlock rows appear only with a layer, because DrawSubItem previews
			// the ByLayer row through activeLayer.LineTypeIndex.
			if (layer!=null)
			{
				ListViewItem item;

				item=new ListViewItem(Settings.GetString("ByLayer"));
				item.Tag=DXFspec.LINETYPE_BYLAYER;
				item.SubItems.Add("");
				item.SubItems.Add("");
				listViewLineTypes.Items.Add(item);
		
				// A row starts selected when its tag equals currentLineType; MultiSelect is off,
				// so at most one row can stay selected.
				if (currentLineType==(int)item.Tag)
				{
					item.Selected=true;
				}

				item=new ListViewItem(Settings.GetString("ByBlock"));
				item.Tag=DXFspec.LINETYPE_BYBLOCK;
				item.SubItems.Add("");
				item.SubItems.Add("");
				listViewLineTypes.Items.Add(item);
		
				if (currentLineType==(int)item.Tag)
				{
					item.Selected=true;
				}
				
			}
		
			for (int index=0;index<lineTypeList.Count;index++)
			{
				LineType lineType=lineTypeList[index];
				ListViewItem item=new ListViewItem(lineType.Name);
				// The tag is the row's position in lineTypeList, so DrawSubItem can index the list
				// with it directly.
				item.Tag=index;
				item.SubItems.Add("");
				item.SubItems.Add(lineType.Description);

				listViewLineTypes.Items.Add(item);
		
				if (currentLineType==(int)item.Tag)
				{
					item.Selected=true;
				}
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// With no row selected, OK does nothing and the dialog stays open.
			if (listViewLineTypes.SelectedItems.Count==1)
			{
				newLineType=(int)listViewLineTypes.SelectedItems[0].Tag;
				this.DialogResult=DialogResult.OK;
				this.Close();
			}
		}

		private void listViewLineTypes_DrawItem(object sender, System.Windows.Forms.DrawListViewItemEventArgs e)
		{
			System.Drawing.StringFormat sf=new StringFormat();
			sf.Alignment=StringAlignment.Near;
			sf.Trimming=StringTrimming.EllipsisPath;

			Rectangle bounds;
			// The name is clipped to the first column's width so it does not run into the
			// appearance column, which DrawSubItem paints.
			bounds=new Rectangle(e.Bounds.Left,e.Bounds.Top,listViewLineTypes.Columns[0].Width,e.Bounds.Height);

			if (e.Item.Selected)
			{
				e.Graphics.FillRectangle(SystemBrushes.Highlight,e.Bounds);
				e.DrawFocusRectangle();
				e.Graphics.DrawString(e.Item.Text,this.Font,Brushes.White,bounds,sf);
			}
			else
			{
				e.Graphics.DrawString(e.Item.Text,this.Font,Brushes.Black,bounds,sf);
			}
			sf.Dispose();
		}

		private void listViewLineTypes_DrawColumnHeader(object sender, System.Windows.Forms.DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawBackground();
			TextFormatFlags flags=TextFormatFlags.VerticalCenter;
			e.DrawText(flags);
		}

		private void listViewLineTypes_DrawSubItem(object sender, System.Windows.Forms.DrawListViewSubItemEventArgs e)
		{
			// Column 0 is painted by DrawItem, so only the appearance and description columns are
			// drawn here.
			if (e.ColumnIndex==1)
			{
				int index;

				index=(int)e.Item.Tag;
				LineType lineType;

				if (index==DXFspec.LINETYPE_BYLAYER)
				{
					// ByLayer previews the layer's own line type, and ByBlock previews the first
					// entry in the list.
					lineType=lineTypeList[activeLayer.LineTypeIndex];
				}
				else if (index==DXFspec.LINETYPE_BYBLOCK)
				{
					lineType=lineTypeList[0];
				}
				else
				{
					lineType=lineTypeList[index];
				}
				Pen pen=lineType.Pen;

				int centerY;
				// The stroke runs through the vertical middle of the cell, inset 2 pixels from
				// each side; for example, Top 20 and Height 17 give centerY 28 through integer
				// division.
				centerY=e.Bounds.Top+e.Bounds.Height/2;

				e.Graphics.DrawLine(pen,e.Bounds.Left+2,centerY,e.Bounds.Right-2,centerY);
			}
			else if (e.ColumnIndex==2)
			{
				System.Drawing.StringFormat sf2=new StringFormat();
				sf2.Alignment=StringAlignment.Near;
				sf2.Trimming=StringTrimming.EllipsisPath;

				if (e.Item.Selected)
				{
					e.Graphics.DrawString(e.SubItem.Text,this.Font,System.Drawing.Brushes.White,e.Bounds,sf2);
				}
				else
				{
					e.Graphics.DrawString(e.SubItem.Text,this.Font,System.Drawing.Brushes.Black,e.Bounds,sf2);
				}
				sf2.Dispose();
			}
		}

		private void listViewLineTypes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// OK is only ever enabled here and in MouseClick, never disabled again.
			if (listViewLineTypes.SelectedItems.Count>0)
			{
				this.buttonOK.Enabled=true;
			}
		}

		private void listViewLineTypes_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (listViewLineTypes.SelectedItems.Count>0)
			{
				this.buttonOK.Enabled=true;
			}
		}

		public int LineTypeIndex
		{
			get
			{
				return newLineType;
			}
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLineTypeDialog));
			this.listViewLineTypes = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderAppearance = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.panelBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewLineTypes
			// 
			this.listViewLineTypes.AccessibleDescription = null;
			this.listViewLineTypes.AccessibleName = null;
			resources.ApplyResources(this.listViewLineTypes, "listViewLineTypes");
			this.listViewLineTypes.BackgroundImage = null;
			this.listViewLineTypes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderAppearance,
            this.columnHeaderDescription});
			this.listViewLineTypes.Font = null;
			this.listViewLineTypes.FullRowSelect = true;
			this.listViewLineTypes.HideSelection = false;
			this.listViewLineTypes.MultiSelect = false;
			this.listViewLineTypes.Name = "listViewLineTypes";
			this.listViewLineTypes.OwnerDraw = true;
			this.listViewLineTypes.UseCompatibleStateImageBehavior = false;
			this.listViewLineTypes.View = System.Windows.Forms.View.Details;
			this.listViewLineTypes.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listViewLineTypes_MouseClick);
			this.listViewLineTypes.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.listViewLineTypes_DrawItem);
			this.listViewLineTypes.SelectedIndexChanged += new System.EventHandler(this.listViewLineTypes_SelectedIndexChanged);
			this.listViewLineTypes.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewLineTypes_DrawSubItem);
			this.listViewLineTypes.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewLineTypes_DrawColumnHeader);
			// 
			// columnHeaderName
			// 
			resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
			// 
			// columnHeaderAppearance
			// 
			resources.ApplyResources(this.columnHeaderAppearance, "columnHeaderAppearance");
			// 
			// columnHeaderDescription
			// 
			resources.ApplyResources(this.columnHeaderDescription, "columnHeaderDescription");
			// 
			// panelBottom
			// 
			this.panelBottom.AccessibleDescription = null;
			this.panelBottom.AccessibleName = null;
			resources.ApplyResources(this.panelBottom, "panelBottom");
			this.panelBottom.BackgroundImage = null;
			this.panelBottom.Controls.Add(this.buttonCancel);
			this.panelBottom.Controls.Add(this.buttonOK);
			this.panelBottom.Font = null;
			this.panelBottom.Name = "panelBottom";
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
			// FormLineTypeDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.listViewLineTypes);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Icon = null;
			this.Name = "LineTypeDialogForm";
			this.ShowInTaskbar = false;
			this.panelBottom.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released when disposing is true; the base call runs in
			// both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
