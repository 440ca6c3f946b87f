/*
 * Lets the user edit a drawing's layers as rows of a ListViewItemLayer list and pushes the edited
 * rows back into the drawing when OK is pressed. The constructor fills the list from
 * drawing.Layers and drawing.LineTypes. The button handlers change only the rows: activate,
 * remove, show all, show only the active one, or add a new one. The OK handler writes every row
 * into the drawing with UpdateLayer and drops layers flagged for deletion. It ends with Retry
 * instead of OK when a deletion or visibility change calls for a repaint.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;

namespace DXFEditor.Forms
{
  /// <summary>
  /// Dialog for management of layers - add, remove layers,
  /// change line types for layers, make layers visible or invisible
  /// </summary>
  public class FormLayerManager : Form
  {
    private System.ComponentModel.IContainer components;
    private ImageList imageList1;
    private Panel panelLeft;
    private Panel panelBottom;
    private Button buttonOK;
    private Button buttonCancel;
    private Panel panelList;
    private ListViewLayers listViewLayers;
    private Button buttonActivateLayer;
    private Button buttonRemoveLayer;
    private Button buttonNewLayer;
    private Button buttonVisibleAll;
    private Button buttonVisibleActive;
    /// <summary>
    /// Drawing whose layers are listed at construction and updated in buttonOK_Click.
    /// </summary>
    Drawing drawing;
    /// <summary>
    /// Set once any row is removed; it makes OK sweep drawing.Layers for flagged layers and return
    /// Retry.
    /// </summary>
    bool layerDeleted;
    /// <summary>
    /// Set by the show-all and show-active buttons so OK returns Retry even when nothing was
    /// deleted.
    /// </summary>
    bool forceRepaint;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLayerManager));
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.panelLeft = new System.Windows.Forms.Panel();
      this.buttonVisibleActive = new System.Windows.Forms.Button();
      this.buttonVisibleAll = new System.Windows.Forms.Button();
      this.buttonActivateLayer = new System.Windows.Forms.Button();
      this.buttonRemoveLayer = new System.Windows.Forms.Button();
      this.buttonNewLayer = new System.Windows.Forms.Button();
      this.panelBottom = new System.Windows.Forms.Panel();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonOK = new System.Windows.Forms.Button();
      this.panelList = new System.Windows.Forms.Panel();
      this.listViewLayers = new ListViewLayers();
      this.panelLeft.SuspendLayout();
      this.panelBottom.SuspendLayout();
      this.panelList.SuspendLayout();
      this.SuspendLayout();
      // 
      // imageList1
      // 
      this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      resources.ApplyResources(this.imageList1, "imageList1");
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // panelLeft
      // 
      this.panelLeft.AccessibleDescription = null;
      this.panelLeft.AccessibleName = null;
      resources.ApplyResources(this.panelLeft, "panelLeft");
      this.panelLeft.BackgroundImage = null;
      this.panelLeft.Controls.Add(this.buttonVisibleActive);
      this.panelLeft.Controls.Add(this.buttonVisibleAll);
      this.panelLeft.Controls.Add(this.buttonActivateLayer);
      this.panelLeft.Controls.Add(this.buttonRemoveLayer);
      this.panelLeft.Controls.Add(this.buttonNewLayer);
      this.panelLeft.Font = null;
      this.panelLeft.Name = "panelLeft";
      // 
      // buttonVisibleActive
      // 
      this.buttonVisibleActive.AccessibleDescription = null;
      this.buttonVisibleActive.AccessibleName = null;
      resources.ApplyResources(this.buttonVisibleActive, "buttonVisibleActive");
      this.buttonVisibleActive.BackgroundImage = null;
      this.buttonVisibleActive.Font = null;
      this.buttonVisibleActive.Name = "buttonVisibleActive";
      this.buttonVisibleActive.UseVisualStyleBackColor = true;
      this.buttonVisibleActive.Click += new System.EventHandler(this.buttonVisibleActive_Click);
      // 
      // buttonVisibleAll
      // 
      this.buttonVisibleAll.AccessibleDescription = null;
      this.buttonVisibleAll.AccessibleName = null;
      resources.ApplyResources(this.buttonVisibleAll, "buttonVisibleAll");
      this.buttonVisibleAll.BackgroundImage = null;
      this.buttonVisibleAll.Font = null;
      this.buttonVisibleAll.Name = "buttonVisibleAll";
      this.buttonVisibleAll.UseVisualStyleBackColor = true;
      this.buttonVisibleAll.Click += new System.EventHandler(this.buttonVisibleAll_Click);
      // 
      // buttonActivateLayer
      // 
      this.buttonActivateLayer.AccessibleDescription = null;
      this.buttonActivateLayer.AccessibleName = null;
      resources.ApplyResources(this.buttonActivateLayer, "buttonActivateLayer");
      this.buttonActivateLayer.BackgroundImage = null;
      this.buttonActivateLayer.Font = null;
      this.buttonActivateLayer.Name = "buttonActivateLayer";
      this.buttonActivateLayer.UseVisualStyleBackColor = true;
      this.buttonActivateLayer.Click += new System.EventHandler(this.buttonActivateLayer_Click);
      // 
      // buttonRemoveLayer
      // 
      this.buttonRemoveLayer.AccessibleDescription = null;
      this.buttonRemoveLayer.AccessibleName = null;
      resources.ApplyResources(this.buttonRemoveLayer, "buttonRemoveLayer");
      this.buttonRemoveLayer.BackgroundImage = null;
      this.buttonRemoveLayer.Font = null;
      this.buttonRemoveLayer.Name = "buttonRemoveLayer";
      this.buttonRemoveLayer.UseVisualStyleBackColor = true;
      this.buttonRemoveLayer.Click += new System.EventHandler(this.buttonRemoveLayer_Click);
      // 
      // buttonNewLayer
      // 
      this.buttonNewLayer.AccessibleDescription = null;
      this.buttonNewLayer.AccessibleName = null;
      resources.ApplyResources(this.buttonNewLayer, "buttonNewLayer");
      this.buttonNewLayer.BackgroundImage = null;
      this.buttonNewLayer.Font = null;
      this.buttonNewLayer.Name = "buttonNewLayer";
      this.buttonNewLayer.UseVisualStyleBackColor = true;
      this.buttonNewLayer.Click += new System.EventHandler(this.buttonNewLayer_Click);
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
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonOK.Font = null;
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // panelList
      // 
      this.panelList.AccessibleDescription = null;
      this.panelList.AccessibleName = null;
      resources.ApplyResources(this.panelList, "panelList");
      this.panelList.BackgroundImage = null;
      this.panelList.Controls.Add(this.listViewLayers);
      this.panelList.Font = null;
      this.panelList.Name = "panelList";
      // 
      // listViewLayers
      // 
      this.listViewLayers.AccessibleDescription = null;
      this.listViewLayers.AccessibleName = null;
      resources.ApplyResources(this.listViewLayers, "listViewLayers");
      this.listViewLayers.BackColor = System.Drawing.SystemColors.Window;
      this.listViewLayers.BackgroundImage = null;
      this.listViewLayers.Font = null;
      this.listViewLayers.FullRowSelect = true;
      this.listViewLayers.MultiSelect = false;
      this.listViewLayers.Name = "listViewLayers";
      this.listViewLayers.OwnerDraw = true;
      this.listViewLayers.UseCompatibleStateImageBehavior = false;
      this.listViewLayers.View = System.Windows.Forms.View.Details;
      this.listViewLayers.SelectedIndexChanged += new System.EventHandler(this.listViewLayers_SelectedIndexChanged);
      this.listViewLayers.LayerVisibilityChanged += new System.EventHandler(this.listViewLayers_LayerVisibilityChanged);
      // 
      // FormLayerManager
      // 
      this.AcceptButton = this.buttonOK;
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this.panelList);
      this.Controls.Add(this.panelLeft);
      this.Controls.Add(this.panelBottom);
      this.Font = null;
      this.Icon = null;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormLayerManager";
      this.ShowInTaskbar = false;
      this.panelLeft.ResumeLayout(false);
      this.panelBottom.ResumeLayout(false);
      this.panelList.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="d">Drawing for which this dialog shows layers</param>
    public FormLayerManager(Drawing d)
    {
      drawing = d;
      layerDeleted = false;
      forceRepaint = false;
      // listViewLayers is created inside InitializeComponent, so the list setup below must come
      // after this call.
      InitializeComponent();

      DoubleBuffered = true;
      listViewLayers.DoubleBuffer = true;

      listViewLayers.AddLayers(drawing.Layers);
      listViewLayers.LineTypes = drawing.LineTypes;
    }

    /// <summary>
    /// Event: click on OK button
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
      // Rows are written back before the deletion sweep, so each layer's final state is in place
      // before it is checked.
      foreach (ListViewItemLayer item in listViewLayers.Items)
        item.UpdateLayer(drawing);

      if (layerDeleted)
      {
        // The index advances only for kept layers, so after a removal the layer now at position i
        // is examined next; with flags [delete, keep, delete], i stays 0 for the first, moves to 1
        // for the kept one, then the last is removed.
        for (int i = 0; i < drawing.Layers.Count; )
        {
          Layer layer = drawing.Layers[i];
          if (layer.ShouldBeDeleted)
            drawing.Layers.Remove(layer);
          else
            i++;
        }
      }

      // listViewLayers.ForceRepaint covers changes made inside the list itself, such as toggling a
      // single row.
      if (layerDeleted || forceRepaint || listViewLayers.ForceRepaint)
        DialogResult = DialogResult.Retry;
      else
        DialogResult = DialogResult.OK;

      Close();
    }

    /// <summary>
    /// Event: click on Activate button
    /// </summary>
    private void buttonActivateLayer_Click(object sender, EventArgs e)
    {
      // Only a visible layer can be activated; clearing every row first leaves exactly one active
      // row.
      if (listViewLayers.SelectedItems.Count > 0 && ((ListViewItemLayer)listViewLayers.SelectedItems[0]).Visible)
      {
        foreach (ListViewItemLayer item in listViewLayers.Items)
          item.Active = false;

        ((ListViewItemLayer)listViewLayers.SelectedItems[0]).Active = true;
        // The selection is now the active layer, which cannot be removed.
        buttonRemoveLayer.Enabled = false;
        listViewLayers.Refresh();
      }
    }

    /// <summary>
    /// Event: selected index changed
    /// </summary>
    private void listViewLayers_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Activate needs a visible selection and Remove a non-active one, so the active layer cannot
      // be removed from this dialog.
      buttonActivateLayer.Enabled = listViewLayers.SelectedItems.Count > 0 &&
        ((ListViewItemLayer)listViewLayers.SelectedItems[0]).Visible;

      buttonRemoveLayer.Enabled = listViewLayers.SelectedItems.Count > 0 &&
        !((ListViewItemLayer)listViewLayers.SelectedItems[0]).Active;
    }

    /// <summary>
    /// Event: click on Remove button
    /// </summary>
    private void buttonRemoveLayer_Click(object sender, EventArgs e)
    {
      // The layer leaves drawing.Layers only in buttonOK_Click, which sweeps for layers whose
      // ShouldBeDeleted is set.
      if (listViewLayers.SelectedItems.Count > 0)
      {
        ListViewItemLayer item = (ListViewItemLayer)listViewLayers.SelectedItems[0];
        item.DeleteLayer();
        listViewLayers.Items.Remove(item);
        layerDeleted = true;
      }
    }

    /// <summary>
    /// Event: click on Show all layers button
    /// </summary>
    private void buttonVisibleAll_Click(object sender, EventArgs e)
    {
      // Shows every row; forceRepaint makes OK report Retry.
      foreach (ListViewItemLayer item in listViewLayers.Items)
        item.Visible = true;

      listViewLayers.Refresh();
      forceRepaint = true;
    }

    /// <summary>
    /// Event: click on New layer button
    /// </summary>
    private void buttonNewLayer_Click(object sender, EventArgs e)
    {
      // Default name is the Layer string followed by the layer count plus one, e.g. a drawing with
      // 3 layers suggests the suffix 4.
      FormTextInputDialog formName = new FormTextInputDialog(Settings.GetString("NewLayerName"),
        Settings.GetString("Layer") + (drawing.Layers.Count + 1).ToString());

      if (formName.ShowDialog() == DialogResult.OK)
      {
        ListViewItemLayer item = new ListViewItemLayer(formName.Value, drawing);
        listViewLayers.Items.Add(item);
      }
      // The input dialog is disposed whether it was accepted or cancelled.
      formName.Dispose();
    }

    /// <summary>
    /// Event: click on Show active layer button
    /// </summary>
    private void buttonVisibleActive_Click(object sender, EventArgs e)
    {
      // Hides every row except the active one, whose visibility is left unchanged.
      foreach (ListViewItemLayer item in listViewLayers.Items)
        if (!item.Active)
          item.Visible = false;

      listViewLayers.Refresh();
      forceRepaint = true;
    }

    /// <summary>
    /// Event: Activate button enable depends on layer visibility
    /// </summary>
    private void listViewLayers_LayerVisibilityChanged(object sender, EventArgs e)
    {
      // Keeps the Activate button consistent with the rule in listViewLayers_SelectedIndexChanged
      // when visibility is toggled inside the list.
      buttonActivateLayer.Enabled = listViewLayers.SelectedItems.Count > 0 &&
        ((ListViewItemLayer)listViewLayers.SelectedItems[0]).Visible;
    }
  }
}
