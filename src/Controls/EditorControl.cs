/*
 * Hosts a DXF and XML drawing editor as a Windows Forms user control, also registered for COM,
 * with menus, toolbars, a main view, optional bird-view and magnify panes, a property grid and a
 * status bar. Opening a file builds a Drawing, after the native library has first converted a DXF
 * file to a temporary XML file, and Initialize then attaches the three views, subscribes to the
 * drawing's events and enables the UI. The main view's active tool drives editing, and tools
 * report completion through ToolFinished, which restores a paused tool or falls back to the
 * pointer. Selection changes flow into the property grid as property tables, and edits in the grid
 * flow back as undoable actions. Saving writes XML, and for DXF the native converter then turns
 * that XML into DXF, with its progress messages arriving through OnNotifyMessage.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using DXFEditor.Entities;
using DXFEditor.Forms;
using DXFEditor.Tools;
using Flobbster.Windows.Forms;
using Microsoft.Win32;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace DXFEditor.Controls
{
	/// <summary>
	/// AutoDual exposes the class's public members to COM clients through a dual interface, and the
	/// ProgId is the name under which the registry entries written by RegisterClass appear.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[ProgId("DXFEditor.Application")]
	public class EditorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Native converter from DXF to XML that returns false on failure; the window handle lets
		/// it post progress messages, which OnNotifyMessage turns into progress bar positions, and
		/// CharSet.Ansi marshals both paths as ANSI strings.
		/// </summary>
		[DllImport("CADIO.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError=true)]
		public static extern bool ConvertDxfToXml(String dxfFileName, String xmlFileName, IntPtr hWndProgress);

		/// <summary>
		/// Counterpart that turns an XML file written by Drawing.SaveToStream into a DXF file;
		/// SetLastError lets Marshal.GetLastWin32Error read its error code after a false result.
		/// </summary>
		[DllImport("CADIO.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError=true)]
		public static extern bool ConvertXmlToDxf(String xmlFileName, String dxfFileName, IntPtr hWndProgress);

		private int lastSelectedCount;
		
		/// <summary>
		/// Set when a DXF open starts; OnNotifyMessage reads it to choose how converter progress
		/// maps onto the bar.
		/// </summary>
		private bool loadingDXF;

		/// <summary>
		/// Print target shared by the print options dialog and printDocument_PrintPage; it is
		/// created once in the constructor and pointed at the current drawing before each print.
		/// </summary>
		private PrintArea printArea;

		/// <summary>
		/// Disposes the designer container, which owns the components created with it, such as the
		/// view-area context menu.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Designer-built layout: the main view and its scroll bars sit in the left panel of
		/// splitContainerTopLevel, and the right panel holds the bird view above the property grid
		/// and the magnify window. It also wires each menu item and button to a Click handler, and
		/// several menu items share a handler with the matching toolbar button.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditorControl));
			this.toolStripContainerMain = new System.Windows.Forms.ToolStripContainer();
			this.splitContainerTopLevel = new System.Windows.Forms.SplitContainer();
			this.viewAreaMain = new DXFEditor.ViewArea();
			this.contextMenuStripViewArea = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItemToolFinish = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparatorToolFinish = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItemToolPan = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemToolDynamicZoom = new System.Windows.Forms.ToolStripMenuItem();
			this.hScrollBar = new System.Windows.Forms.HScrollBar();
			this.panelVerticalScroll = new System.Windows.Forms.Panel();
			this.vScrollBar = new System.Windows.Forms.VScrollBar();
			this.panelScrollCorner = new System.Windows.Forms.Panel();
			this.splitContainerRight = new System.Windows.Forms.SplitContainer();
			this.viewAreaBird = new DXFEditor.ViewArea();
			this.panelBirdEyeTitle = new System.Windows.Forms.Panel();
			this.labelBirdEye = new System.Windows.Forms.Label();
			this.splitContainerRightBottom = new System.Windows.Forms.SplitContainer();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.panelSelectionCombo = new System.Windows.Forms.Panel();
			this.comboBoxSelection = new System.Windows.Forms.ComboBox();
			this.panelPropertyGridTitle = new System.Windows.Forms.Panel();
			this.labelPropertyGrid = new System.Windows.Forms.Label();
			this.viewAreaMagnifyWindow = new DXFEditor.ViewArea();
			this.panelMagnifyWindowZoom = new System.Windows.Forms.Panel();
			this.labelMagnifyWindowZoom = new System.Windows.Forms.Label();
			this.panelMagnifyWindowTitle = new System.Windows.Forms.Panel();
			this.labelMagnifyWindow = new System.Windows.Forms.Label();
			this.toolStripColor = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonColor = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonLineType = new System.Windows.Forms.ToolStripButton();
			this.toolStripMarkup = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonDimension = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertTextRef = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertTextRefCircle = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertTextRefCircleDiagonal = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonIndexLayer = new System.Windows.Forms.ToolStripButton();
			this.toolStripFile = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonOpenFile = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSaveFile = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
			this.toolStripEntities = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonInsertLine = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertRectangle = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertPolyline = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertCircle = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertArc = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertEllipse = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertText = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonDeleteEntity = new System.Windows.Forms.ToolStripButton();
			this.toolStripEdit = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonUndo = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonRedo = new System.Windows.Forms.ToolStripButton();
			this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonPointer = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonPan = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonZoomExtents = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonZoomSelection = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonZoomWindow = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonZoomDynamic = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonZoomLast = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonMagnifyGlass = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
			this.toolStripLayers = new System.Windows.Forms.ToolStrip();
			this.comboBoxActiveLayer = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripButtonLayers = new System.Windows.Forms.ToolStripButton();
			this.menuStripMain = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparatorSettings = new System.Windows.Forms.ToolStripSeparator();
			this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparatorRecentFiles = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSeparatorExit = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparatorProperties = new System.Windows.Forms.ToolStripSeparator();
			this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.birdViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.magnifyWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.magnifyingGlassToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparatorZoom = new System.Windows.Forms.ToolStripSeparator();
			this.panToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomDynamicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.zoomExtentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.drawSectorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.useCopyStyleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelStatusBar = new System.Windows.Forms.Panel();
			this.statusStripTest = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabelCoords = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabelZoom = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabelAction = new System.Windows.Forms.ToolStripStatusLabel();
			this.progressBar = new Framework.Controls.XpProgressBar();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.printDocument = new System.Drawing.Printing.PrintDocument();
			this.toolStripContainerMain.ContentPanel.SuspendLayout();
			this.toolStripContainerMain.TopToolStripPanel.SuspendLayout();
			this.toolStripContainerMain.SuspendLayout();
			this.splitContainerTopLevel.Panel1.SuspendLayout();
			this.splitContainerTopLevel.Panel2.SuspendLayout();
			this.splitContainerTopLevel.SuspendLayout();
			this.contextMenuStripViewArea.SuspendLayout();
			this.panelVerticalScroll.SuspendLayout();
			this.splitContainerRight.Panel1.SuspendLayout();
			this.splitContainerRight.Panel2.SuspendLayout();
			this.splitContainerRight.SuspendLayout();
			this.panelBirdEyeTitle.SuspendLayout();
			this.splitContainerRightBottom.Panel1.SuspendLayout();
			this.splitContainerRightBottom.Panel2.SuspendLayout();
			this.splitContainerRightBottom.SuspendLayout();
			this.panelSelectionCombo.SuspendLayout();
			this.panelPropertyGridTitle.SuspendLayout();
			this.panelMagnifyWindowZoom.SuspendLayout();
			this.panelMagnifyWindowTitle.SuspendLayout();
			this.toolStripColor.SuspendLayout();
			this.toolStripMarkup.SuspendLayout();
			this.toolStripFile.SuspendLayout();
			this.toolStripEntities.SuspendLayout();
			this.toolStripEdit.SuspendLayout();
			this.toolStripNavigation.SuspendLayout();
			this.toolStripLayers.SuspendLayout();
			this.menuStripMain.SuspendLayout();
			this.panelStatusBar.SuspendLayout();
			this.statusStripTest.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainerMain
			// 
			resources.ApplyResources(this.toolStripContainerMain, "toolStripContainerMain");
			// 
			// toolStripContainerMain.BottomToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainerMain.BottomToolStripPanel, "toolStripContainerMain.BottomToolStripPanel");
			this.toolStripContainerMain.BottomToolStripPanelVisible = false;
			// 
			// toolStripContainerMain.ContentPanel
			// 
			resources.ApplyResources(this.toolStripContainerMain.ContentPanel, "toolStripContainerMain.ContentPanel");
			this.toolStripContainerMain.ContentPanel.Controls.Add(this.splitContainerTopLevel);
			// 
			// toolStripContainerMain.LeftToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainerMain.LeftToolStripPanel, "toolStripContainerMain.LeftToolStripPanel");
			this.toolStripContainerMain.Name = "toolStripContainerMain";
			// 
			// toolStripContainerMain.RightToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainerMain.RightToolStripPanel, "toolStripContainerMain.RightToolStripPanel");
			this.toolStripContainerMain.RightToolStripPanelVisible = false;
			// 
			// toolStripContainerMain.TopToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainerMain.TopToolStripPanel, "toolStripContainerMain.TopToolStripPanel");
			this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.toolStripColor);
			this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.toolStripEdit);
			this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.toolStripFile);
			this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.toolStripEntities);
			this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.toolStripNavigation);
			this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.toolStripLayers);
			this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.toolStripMarkup);
			// 
			// splitContainerTopLevel
			// 
			resources.ApplyResources(this.splitContainerTopLevel, "splitContainerTopLevel");
			this.splitContainerTopLevel.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainerTopLevel.Name = "splitContainerTopLevel";
			// 
			// splitContainerTopLevel.Panel1
			// 
			resources.ApplyResources(this.splitContainerTopLevel.Panel1, "splitContainerTopLevel.Panel1");
			this.splitContainerTopLevel.Panel1.Controls.Add(this.viewAreaMain);
			this.splitContainerTopLevel.Panel1.Controls.Add(this.hScrollBar);
			this.splitContainerTopLevel.Panel1.Controls.Add(this.panelVerticalScroll);
			// 
			// splitContainerTopLevel.Panel2
			// 
			resources.ApplyResources(this.splitContainerTopLevel.Panel2, "splitContainerTopLevel.Panel2");
			this.splitContainerTopLevel.Panel2.Controls.Add(this.splitContainerRight);
			// 
			// viewAreaMain
			// 
			resources.ApplyResources(this.viewAreaMain, "viewAreaMain");
			this.viewAreaMain.ActiveTool = null;
			this.viewAreaMain.BackColor = System.Drawing.Color.Black;
			this.viewAreaMain.ContextMenuStrip = this.contextMenuStripViewArea;
			this.viewAreaMain.CurrentDrawing = null;
			this.viewAreaMain.Name = "viewAreaMain";
			this.viewAreaMain.Origin = ((System.Drawing.PointF)(resources.GetObject("viewAreaMain.Origin")));
			this.viewAreaMain.PausedTool = null;
			this.viewAreaMain.PropertiesGrid = null;
			this.viewAreaMain.SecondTool = null;
			this.viewAreaMain.Type = DXFEditor.ViewAreaType.Main;
			this.viewAreaMain.Zoom = 1F;
			this.viewAreaMain.ZoomValueChangeEvent += new ZoomValueChangeEventHandler(ZoomValueChanged);
			this.viewAreaMain.SelectionChangeEvent += new SelectionChangeEventHandler(viewAreaMain_SelectionEvent);
			// 
			// contextMenuStripViewArea
			// 
			resources.ApplyResources(this.contextMenuStripViewArea, "contextMenuStripViewArea");
			this.contextMenuStripViewArea.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemToolFinish,
            this.toolStripSeparatorToolFinish,
            this.toolStripMenuItemToolPan,
            this.toolStripMenuItemToolDynamicZoom});
			this.contextMenuStripViewArea.Name = "contextMenuStripViewArea";
			// 
			// toolStripMenuItemToolFinish
			// 
			resources.ApplyResources(this.toolStripMenuItemToolFinish, "toolStripMenuItemToolFinish");
			this.toolStripMenuItemToolFinish.Name = "toolStripMenuItemToolFinish";
			this.toolStripMenuItemToolFinish.Click += new System.EventHandler(this.toolStripMenuItemToolFinish_Click);
			// 
			// toolStripSeparatorToolFinish
			// 
			resources.ApplyResources(this.toolStripSeparatorToolFinish, "toolStripSeparatorToolFinish");
			this.toolStripSeparatorToolFinish.Name = "toolStripSeparatorToolFinish";
			// 
			// toolStripMenuItemToolPan
			// 
			resources.ApplyResources(this.toolStripMenuItemToolPan, "toolStripMenuItemToolPan");
			this.toolStripMenuItemToolPan.Name = "toolStripMenuItemToolPan";
			this.toolStripMenuItemToolPan.Click += new System.EventHandler(this.toolStripButtonPan_Click);
			// 
			// toolStripMenuItemToolDynamicZoom
			// 
			resources.ApplyResources(this.toolStripMenuItemToolDynamicZoom, "toolStripMenuItemToolDynamicZoom");
			this.toolStripMenuItemToolDynamicZoom.Name = "toolStripMenuItemToolDynamicZoom";
			this.toolStripMenuItemToolDynamicZoom.Click += new System.EventHandler(this.toolStripButtonZoomDynamic_Click);
			// 
			// hScrollBar
			// 
			resources.ApplyResources(this.hScrollBar, "hScrollBar");
			this.hScrollBar.LargeChange = 150;
			this.hScrollBar.Maximum = 1000;
			this.hScrollBar.Name = "hScrollBar";
			this.hScrollBar.SmallChange = 50;
			this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar_Scroll);
			// 
			// panelVerticalScroll
			// 
			resources.ApplyResources(this.panelVerticalScroll, "panelVerticalScroll");
			this.panelVerticalScroll.Controls.Add(this.vScrollBar);
			this.panelVerticalScroll.Controls.Add(this.panelScrollCorner);
			this.panelVerticalScroll.Name = "panelVerticalScroll";
			// 
			// vScrollBar
			// 
			resources.ApplyResources(this.vScrollBar, "vScrollBar");
			this.vScrollBar.LargeChange = 1;
			this.vScrollBar.Maximum = 6;
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
			// 
			// panelScrollCorner
			// 
			resources.ApplyResources(this.panelScrollCorner, "panelScrollCorner");
			this.panelScrollCorner.Name = "panelScrollCorner";
			// 
			// splitContainerRight
			// 
			resources.ApplyResources(this.splitContainerRight, "splitContainerRight");
			this.splitContainerRight.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainerRight.Name = "splitContainerRight";
			// 
			// splitContainerRight.Panel1
			// 
			resources.ApplyResources(this.splitContainerRight.Panel1, "splitContainerRight.Panel1");
			this.splitContainerRight.Panel1.Controls.Add(this.viewAreaBird);
			this.splitContainerRight.Panel1.Controls.Add(this.panelBirdEyeTitle);
			// 
			// splitContainerRight.Panel2
			// 
			resources.ApplyResources(this.splitContainerRight.Panel2, "splitContainerRight.Panel2");
			this.splitContainerRight.Panel2.Controls.Add(this.splitContainerRightBottom);
			// 
			// viewAreaBird
			// 
			resources.ApplyResources(this.viewAreaBird, "viewAreaBird");
			this.viewAreaBird.ActiveTool = null;
			this.viewAreaBird.BackColor = System.Drawing.Color.Black;
			this.viewAreaBird.CurrentDrawing = null;
			this.viewAreaBird.Name = "viewAreaBird";
			this.viewAreaBird.Origin = ((System.Drawing.PointF)(resources.GetObject("viewAreaBird.Origin")));
			this.viewAreaBird.PausedTool = null;
			this.viewAreaBird.PropertiesGrid = null;
			this.viewAreaBird.SecondTool = null;
			this.viewAreaBird.Type = DXFEditor.ViewAreaType.Bird;
			this.viewAreaBird.Zoom = 1F;
			// 
			// panelBirdEyeTitle
			// 
			resources.ApplyResources(this.panelBirdEyeTitle, "panelBirdEyeTitle");
			this.panelBirdEyeTitle.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelBirdEyeTitle.Controls.Add(this.labelBirdEye);
			this.panelBirdEyeTitle.Name = "panelBirdEyeTitle";
			// 
			// labelBirdEye
			// 
			resources.ApplyResources(this.labelBirdEye, "labelBirdEye");
			this.labelBirdEye.Name = "labelBirdEye";
			// 
			// splitContainerRightBottom
			// 
			resources.ApplyResources(this.splitContainerRightBottom, "splitContainerRightBottom");
			this.splitContainerRightBottom.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainerRightBottom.Name = "splitContainerRightBottom";
			// 
			// splitContainerRightBottom.Panel1
			// 
			resources.ApplyResources(this.splitContainerRightBottom.Panel1, "splitContainerRightBottom.Panel1");
			this.splitContainerRightBottom.Panel1.Controls.Add(this.propertyGrid);
			this.splitContainerRightBottom.Panel1.Controls.Add(this.panelSelectionCombo);
			this.splitContainerRightBottom.Panel1.Controls.Add(this.panelPropertyGridTitle);
			// 
			// splitContainerRightBottom.Panel2
			// 
			resources.ApplyResources(this.splitContainerRightBottom.Panel2, "splitContainerRightBottom.Panel2");
			this.splitContainerRightBottom.Panel2.Controls.Add(this.viewAreaMagnifyWindow);
			this.splitContainerRightBottom.Panel2.Controls.Add(this.panelMagnifyWindowZoom);
			this.splitContainerRightBottom.Panel2.Controls.Add(this.panelMagnifyWindowTitle);
			// 
			// propertyGrid
			// 
			resources.ApplyResources(this.propertyGrid, "propertyGrid");
			this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// panelSelectionCombo
			// 
			resources.ApplyResources(this.panelSelectionCombo, "panelSelectionCombo");
			this.panelSelectionCombo.Controls.Add(this.comboBoxSelection);
			this.panelSelectionCombo.Name = "panelSelectionCombo";
			// 
			// comboBoxSelection
			// 
			resources.ApplyResources(this.comboBoxSelection, "comboBoxSelection");
			this.comboBoxSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSelection.FormattingEnabled = true;
			this.comboBoxSelection.Name = "comboBoxSelection";
			this.comboBoxSelection.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelection_SelectedIndexChanged);
			// 
			// panelPropertyGridTitle
			// 
			resources.ApplyResources(this.panelPropertyGridTitle, "panelPropertyGridTitle");
			this.panelPropertyGridTitle.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelPropertyGridTitle.Controls.Add(this.labelPropertyGrid);
			this.panelPropertyGridTitle.Name = "panelPropertyGridTitle";
			// 
			// labelPropertyGrid
			// 
			resources.ApplyResources(this.labelPropertyGrid, "labelPropertyGrid");
			this.labelPropertyGrid.Name = "labelPropertyGrid";
			// 
			// viewAreaMagnifyWindow
			// 
			resources.ApplyResources(this.viewAreaMagnifyWindow, "viewAreaMagnifyWindow");
			this.viewAreaMagnifyWindow.ActiveTool = null;
			this.viewAreaMagnifyWindow.BackColor = System.Drawing.Color.Black;
			this.viewAreaMagnifyWindow.CurrentDrawing = null;
			this.viewAreaMagnifyWindow.Name = "viewAreaMagnifyWindow";
			this.viewAreaMagnifyWindow.Origin = ((System.Drawing.PointF)(resources.GetObject("viewAreaMagnifyWindow.Origin")));
			this.viewAreaMagnifyWindow.PausedTool = null;
			this.viewAreaMagnifyWindow.PropertiesGrid = null;
			this.viewAreaMagnifyWindow.SecondTool = null;
			this.viewAreaMagnifyWindow.Type = DXFEditor.ViewAreaType.MagnifyWindow;
			this.viewAreaMagnifyWindow.Zoom = 1F;
			this.viewAreaMagnifyWindow.ZoomValueChangeEvent += new ZoomValueChangeEventHandler(ZoomValueChanged);
			// 
			// panelMagnifyWindowZoom
			// 
			resources.ApplyResources(this.panelMagnifyWindowZoom, "panelMagnifyWindowZoom");
			this.panelMagnifyWindowZoom.Controls.Add(this.labelMagnifyWindowZoom);
			this.panelMagnifyWindowZoom.Name = "panelMagnifyWindowZoom";
			// 
			// labelMagnifyWindowZoom
			// 
			resources.ApplyResources(this.labelMagnifyWindowZoom, "labelMagnifyWindowZoom");
			this.labelMagnifyWindowZoom.Name = "labelMagnifyWindowZoom";
			// 
			// panelMagnifyWindowTitle
			// 
			resources.ApplyResources(this.panelMagnifyWindowTitle, "panelMagnifyWindowTitle");
			this.panelMagnifyWindowTitle.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelMagnifyWindowTitle.Controls.Add(this.labelMagnifyWindow);
			this.panelMagnifyWindowTitle.Name = "panelMagnifyWindowTitle";
			// 
			// labelMagnifyWindow
			// 
			resources.ApplyResources(this.labelMagnifyWindow, "labelMagnifyWindow");
			this.labelMagnifyWindow.Name = "labelMagnifyWindow";
			// 
			// toolStripColor
			// 
			resources.ApplyResources(this.toolStripColor, "toolStripColor");
			this.toolStripColor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonColor,
            this.toolStripSeparator3,
            this.toolStripButtonLineType});
			this.toolStripColor.Name = "toolStripColor";
			// 
			// toolStripButtonColor
			// 
			this.toolStripButtonColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonColor, "toolStripButtonColor");
			this.toolStripButtonColor.Name = "toolStripButtonColor";
			this.toolStripButtonColor.Click += new System.EventHandler(this.toolStripButtonColor_Click);
			// 
			// toolStripSeparator3
			// 
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			// 
			// toolStripButtonLineType
			// 
			this.toolStripButtonLineType.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonLineType, "toolStripButtonLineType");
			this.toolStripButtonLineType.Name = "toolStripButtonLineType";
			this.toolStripButtonLineType.Click += new System.EventHandler(this.toolStripButtonLineType_Click);
			// 
			// toolStripMarkup
			// 
			resources.ApplyResources(this.toolStripMarkup, "toolStripMarkup");
			this.toolStripMarkup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonDimension,
            this.toolStripButtonInsertTextRef,
            this.toolStripButtonInsertTextRefCircle,
            this.toolStripButtonInsertTextRefCircleDiagonal,
            this.toolStripButtonIndexLayer});
			this.toolStripMarkup.Name = "toolStripMarkup";
			// 
			// toolStripButtonDimension
			// 
			this.toolStripButtonDimension.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonDimension, "toolStripButtonDimension");
			this.toolStripButtonDimension.Name = "toolStripButtonDimension";
			this.toolStripButtonDimension.Click += new System.EventHandler(this.toolStripButtonDimension_Click);
			// 
			// toolStripButtonInsertTextRef
			// 
			this.toolStripButtonInsertTextRef.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonInsertTextRef, "toolStripButtonInsertTextRef");
			this.toolStripButtonInsertTextRef.Name = "toolStripButtonInsertTextRef";
			this.toolStripButtonInsertTextRef.Click += new System.EventHandler(this.toolStripButtonInsertTextRef_Click);
			// 
			// toolStripButtonInsertTextRefCircle
			// 
			this.toolStripButtonInsertTextRefCircle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonInsertTextRefCircle, "toolStripButtonInsertTextRefCircle");
			this.toolStripButtonInsertTextRefCircle.Name = "toolStripButtonInsertTextRefCircle";
			this.toolStripButtonInsertTextRefCircle.Click += new System.EventHandler(this.toolStripButtonInsertTextRefCircle_Click);
			// 
			// toolStripButtonInsertTextRefCircleDiagonal
			// 
			this.toolStripButtonInsertTextRefCircleDiagonal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonInsertTextRefCircleDiagonal, "toolStripButtonInsertTextRefCircleDiagonal");
			this.toolStripButtonInsertTextRefCircleDiagonal.Name = "toolStripButtonInsertTextRefCircleDiagonal";
			this.toolStripButtonInsertTextRefCircleDiagonal.Click += new System.EventHandler(this.toolStripButtonInsertTextRefCircleDiagonal_Click);
			// 
			// toolStripButtonIndexLayer
			// 
			this.toolStripButtonIndexLayer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonIndexLayer, "toolStripButtonIndexLayer");
			this.toolStripButtonIndexLayer.Name = "toolStripButtonIndexLayer";
			this.toolStripButtonIndexLayer.Click += new System.EventHandler(this.toolStripButtonIndexLayer_Click);
			// 
			// toolStripFile
			// 
			resources.ApplyResources(this.toolStripFile, "toolStripFile");
			this.toolStripFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonOpenFile,
            this.toolStripButtonSaveFile,
            this.toolStripButtonPrint});
			this.toolStripFile.Name = "toolStripFile";
			// 
			// toolStripButtonOpenFile
			// 
			this.toolStripButtonOpenFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonOpenFile, "toolStripButtonOpenFile");
			this.toolStripButtonOpenFile.Name = "toolStripButtonOpenFile";
			this.toolStripButtonOpenFile.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
			// 
			// toolStripButtonSaveFile
			// 
			this.toolStripButtonSaveFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonSaveFile, "toolStripButtonSaveFile");
			this.toolStripButtonSaveFile.Name = "toolStripButtonSaveFile";
			this.toolStripButtonSaveFile.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
			// 
			// toolStripButtonPrint
			// 
			this.toolStripButtonPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonPrint, "toolStripButtonPrint");
			this.toolStripButtonPrint.Name = "toolStripButtonPrint";
			this.toolStripButtonPrint.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
			// 
			// toolStripEntities
			// 
			resources.ApplyResources(this.toolStripEntities, "toolStripEntities");
			this.toolStripEntities.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonInsertLine,
            this.toolStripButtonInsertRectangle,
            this.toolStripButtonInsertPolyline,
            this.toolStripButtonInsertCircle,
            this.toolStripButtonInsertArc,
            this.toolStripButtonInsertEllipse,
            this.toolStripButtonInsertText,
            this.toolStripSeparator2,
            this.toolStripButtonDeleteEntity});
			this.toolStripEntities.Name = "toolStripEntities";
			// 
			// toolStripButtonInsertLine
			// 
			this.toolStripButtonInsertLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonInsertLine, "toolStripButtonInsertLine");
			this.toolStripButtonInsertLine.Name = "toolStripButtonInsertLine";
			this.toolStripButtonInsertLine.Click += new System.EventHandler(this.toolStripButtonInsertLine_Click);
			// 
			// toolStripButtonInsertRectangle
			// 
			this.toolStripButtonInsertRectangle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonInsertRectangle, "toolStripButtonInsertRectangle");
			this.toolStripButtonInsertRectangle.Name = "toolStripButtonInsertRectangle";
			this.toolStripButtonInsertRectangle.Click += new System.EventHandler(this.toolStripButtonInsertRectangle_Click);
			// 
			// toolStripButtonInsertPolyline
			// 
			this.toolStripButtonInsertPolyline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonInsertPolyline, "toolStripButtonInsertPolyline");
			this.toolStripButtonInsertPolyline.Name = "toolStripButtonInsertPolyline";
			this.toolStripButtonInsertPolyline.Click += new System.EventHandler(this.toolStripButtonInsertPolyline_Click);
			// 
			// toolStripButtonInsertCircle
			// 
			this.toolStripButtonInsertCircle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonInsertCircle, "toolStripButtonInsertCircle");
			this.toolStripButtonInsertCircle.Name = "toolStripButtonInsertCircle";
			this.toolStripButtonInsertCircle.Click += new System.EventHandler(this.toolStripButtonInsertCircle_Click);
			// 
			// toolStripButtonInsertArc
			// 
			this.toolStripButtonInsertArc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonInsertArc, "toolStripButtonInsertArc");
			this.toolStripButtonInsertArc.Name = "toolStripButtonInsertArc";
			this.toolStripButtonInsertArc.Click += new System.EventHandler(this.toolStripButtonInsertArc_Click);
			// 
			// toolStripButtonInsertEllipse
			// 
			this.toolStripButtonInsertEllipse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonInsertEllipse, "toolStripButtonInsertEllipse");
			this.toolStripButtonInsertEllipse.Name = "toolStripButtonInsertEllipse";
			this.toolStripButtonInsertEllipse.Click += new System.EventHandler(this.toolStripButtonInsertEllipse_Click);
			// 
			// toolStripButtonInsertText
			// 
			this.toolStripButtonInsertText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonInsertText, "toolStripButtonInsertText");
			this.toolStripButtonInsertText.Name = "toolStripButtonInsertText";
			this.toolStripButtonInsertText.Click += new System.EventHandler(this.toolStripButtonInsertText_Click);
			// 
			// toolStripSeparator2
			// 
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			// 
			// toolStripButtonDeleteEntity
			// 
			this.toolStripButtonDeleteEntity.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonDeleteEntity, "toolStripButtonDeleteEntity");
			this.toolStripButtonDeleteEntity.Name = "toolStripButtonDeleteEntity";
			this.toolStripButtonDeleteEntity.Click += new System.EventHandler(this.toolStripButtonDeleteEntity_Click);
			// 
			// toolStripEdit
			// 
			resources.ApplyResources(this.toolStripEdit, "toolStripEdit");
			this.toolStripEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonUndo,
            this.toolStripButtonRedo});
			this.toolStripEdit.Name = "toolStripEdit";
			// 
			// toolStripButtonUndo
			// 
			this.toolStripButtonUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonUndo, "toolStripButtonUndo");
			this.toolStripButtonUndo.Name = "toolStripButtonUndo";
			this.toolStripButtonUndo.Click += new System.EventHandler(this.toolStripButtonUndo_Click);
			// 
			// toolStripButtonRedo
			// 
			this.toolStripButtonRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonRedo, "toolStripButtonRedo");
			this.toolStripButtonRedo.Name = "toolStripButtonRedo";
			this.toolStripButtonRedo.Click += new System.EventHandler(this.toolStripButtonRedo_Click);
			// 
			// toolStripNavigation
			// 
			resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
			this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonPointer,
            this.toolStripSeparator1,
            this.toolStripButtonPan,
            this.toolStripButtonZoomExtents,
            this.toolStripButtonZoomSelection,
            this.toolStripButtonZoomWindow,
            this.toolStripButtonZoomDynamic,
            this.toolStripButtonZoomLast,
            this.toolStripButtonMagnifyGlass,
            this.toolStripButtonRefresh});
			this.toolStripNavigation.Name = "toolStripNavigation";
			// 
			// toolStripButtonPointer
			// 
			this.toolStripButtonPointer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonPointer, "toolStripButtonPointer");
			this.toolStripButtonPointer.Name = "toolStripButtonPointer";
			this.toolStripButtonPointer.Click += new System.EventHandler(this.toolStripButtonPointer_Click);
			// 
			// toolStripSeparator1
			// 
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// toolStripButtonPan
			// 
			this.toolStripButtonPan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonPan, "toolStripButtonPan");
			this.toolStripButtonPan.Name = "toolStripButtonPan";
			this.toolStripButtonPan.Click += new System.EventHandler(this.toolStripButtonPan_Click);
			// 
			// toolStripButtonZoomExtents
			// 
			this.toolStripButtonZoomExtents.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonZoomExtents, "toolStripButtonZoomExtents");
			this.toolStripButtonZoomExtents.Name = "toolStripButtonZoomExtents";
			this.toolStripButtonZoomExtents.Click += new System.EventHandler(this.toolStripButtonZoomExtents_Click);
			// 
			// toolStripButtonZoomSelection
			// 
			this.toolStripButtonZoomSelection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonZoomSelection, "toolStripButtonZoomSelection");
			this.toolStripButtonZoomSelection.Name = "toolStripButtonZoomSelection";
			this.toolStripButtonZoomSelection.Click += new System.EventHandler(this.toolStripButtonZoomSelection_Click);
			// 
			// toolStripButtonZoomWindow
			// 
			this.toolStripButtonZoomWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonZoomWindow, "toolStripButtonZoomWindow");
			this.toolStripButtonZoomWindow.Name = "toolStripButtonZoomWindow";
			this.toolStripButtonZoomWindow.Click += new System.EventHandler(this.toolStripButtonZoomWindow_Click);
			// 
			// toolStripButtonZoomDynamic
			// 
			this.toolStripButtonZoomDynamic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonZoomDynamic, "toolStripButtonZoomDynamic");
			this.toolStripButtonZoomDynamic.Name = "toolStripButtonZoomDynamic";
			this.toolStripButtonZoomDynamic.Click += new System.EventHandler(this.toolStripButtonZoomDynamic_Click);
			// 
			// toolStripButtonZoomLast
			// 
			this.toolStripButtonZoomLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonZoomLast, "toolStripButtonZoomLast");
			this.toolStripButtonZoomLast.Name = "toolStripButtonZoomLast";
			this.toolStripButtonZoomLast.Click += new System.EventHandler(this.toolStripButtonZoomLast_Click);
			// 
			// toolStripButtonMagnifyGlass
			// 
			this.toolStripButtonMagnifyGlass.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonMagnifyGlass, "toolStripButtonMagnifyGlass");
			this.toolStripButtonMagnifyGlass.Name = "toolStripButtonMagnifyGlass";
			this.toolStripButtonMagnifyGlass.Click += new System.EventHandler(this.toolStripButtonMagnifyGlass_Click);
			// 
			// toolStripButtonRefresh
			// 
			this.toolStripButtonRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonRefresh, "toolStripButtonRefresh");
			this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
			this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
			// 
			// toolStripLayers
			// 
			resources.ApplyResources(this.toolStripLayers, "toolStripLayers");
			this.toolStripLayers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.comboBoxActiveLayer,
            this.toolStripButtonLayers});
			this.toolStripLayers.Name = "toolStripLayers";
			// 
			// comboBoxActiveLayer
			// 
			this.comboBoxActiveLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxActiveLayer.Name = "comboBoxActiveLayer";
			resources.ApplyResources(this.comboBoxActiveLayer, "comboBoxActiveLayer");
			this.comboBoxActiveLayer.SelectedIndexChanged += new System.EventHandler(this.comboBoxActiveLayer_SelectedIndexChanged);
			// 
			// toolStripButtonLayers
			// 
			this.toolStripButtonLayers.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonLayers, "toolStripButtonLayers");
			this.toolStripButtonLayers.Name = "toolStripButtonLayers";
			this.toolStripButtonLayers.Click += new System.EventHandler(this.toolStripButtonLayers_Click);
			// 
			// menuStripMain
			// 
			resources.ApplyResources(this.menuStripMain, "menuStripMain");
			this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.menuStripMain.Name = "menuStripMain";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator7,
            this.printToolStripMenuItem,
            this.toolStripSeparatorSettings,
            this.settingsToolStripMenuItem,
            this.toolStripSeparatorRecentFiles,
            this.toolStripSeparatorExit,
            this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
			// 
			// newToolStripMenuItem
			// 
			resources.ApplyResources(this.newToolStripMenuItem, "newToolStripMenuItem");
			this.newToolStripMenuItem.Name = "newToolStripMenuItem";
			this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
			// 
			// openToolStripMenuItem
			// 
			resources.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
			this.openToolStripMenuItem.Name = "openToolStripMenuItem";
			this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
			// 
			// saveToolStripMenuItem
			// 
			resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
			this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
			this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
			// 
			// saveAsToolStripMenuItem
			// 
			resources.ApplyResources(this.saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
			this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
			this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
			// 
			// toolStripSeparator7
			// 
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			// 
			// printToolStripMenuItem
			// 
			resources.ApplyResources(this.printToolStripMenuItem, "printToolStripMenuItem");
			this.printToolStripMenuItem.Name = "printToolStripMenuItem";
			this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
			// 
			// toolStripSeparatorSettings
			// 
			resources.ApplyResources(this.toolStripSeparatorSettings, "toolStripSeparatorSettings");
			this.toolStripSeparatorSettings.Name = "toolStripSeparatorSettings";
			// 
			// settingsToolStripMenuItem
			// 
			resources.ApplyResources(this.settingsToolStripMenuItem, "settingsToolStripMenuItem");
			this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
			this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
			// 
			// toolStripSeparatorRecentFiles
			// 
			resources.ApplyResources(this.toolStripSeparatorRecentFiles, "toolStripSeparatorRecentFiles");
			this.toolStripSeparatorRecentFiles.Name = "toolStripSeparatorRecentFiles";
			// 
			// toolStripSeparatorExit
			// 
			resources.ApplyResources(this.toolStripSeparatorExit, "toolStripSeparatorExit");
			this.toolStripSeparatorExit.Name = "toolStripSeparatorExit";
			// 
			// exitToolStripMenuItem
			// 
			resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// editToolStripMenuItem
			// 
			this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoToolStripMenuItem,
            this.redoToolStripMenuItem,
            this.toolStripSeparator5,
            this.deleteToolStripMenuItem});
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
			// 
			// undoToolStripMenuItem
			// 
			resources.ApplyResources(this.undoToolStripMenuItem, "undoToolStripMenuItem");
			this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
			this.undoToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonUndo_Click);
			// 
			// redoToolStripMenuItem
			// 
			resources.ApplyResources(this.redoToolStripMenuItem, "redoToolStripMenuItem");
			this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
			this.redoToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonRedo_Click);
			// 
			// toolStripSeparator5
			// 
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			// 
			// deleteToolStripMenuItem
			// 
			resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonDeleteEntity_Click);
			// 
			// viewToolStripMenuItem
			// 
			this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem,
            this.toolStripSeparatorProperties,
            this.propertiesToolStripMenuItem,
            this.birdViewToolStripMenuItem,
            this.magnifyWindowToolStripMenuItem,
            this.magnifyingGlassToolStripMenuItem,
            this.toolStripSeparatorZoom,
            this.panToolStripMenuItem,
            this.zoomToolStripMenuItem,
            this.drawSectorsToolStripMenuItem,
            this.useCopyStyleToolStripMenuItem});
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
			// 
			// refreshToolStripMenuItem
			// 
			resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
			this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
			this.refreshToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
			// 
			// toolStripSeparatorProperties
			// 
			resources.ApplyResources(this.toolStripSeparatorProperties, "toolStripSeparatorProperties");
			this.toolStripSeparatorProperties.Name = "toolStripSeparatorProperties";
			// 
			// propertiesToolStripMenuItem
			// 
			resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
			this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
			this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
			// 
			// birdViewToolStripMenuItem
			// 
			resources.ApplyResources(this.birdViewToolStripMenuItem, "birdViewToolStripMenuItem");
			this.birdViewToolStripMenuItem.Name = "birdViewToolStripMenuItem";
			this.birdViewToolStripMenuItem.Click += new System.EventHandler(this.birdViewToolStripMenuItem_Click);
			// 
			// magnifyWindowToolStripMenuItem
			// 
			resources.ApplyResources(this.magnifyWindowToolStripMenuItem, "magnifyWindowToolStripMenuItem");
			this.magnifyWindowToolStripMenuItem.Name = "magnifyWindowToolStripMenuItem";
			this.magnifyWindowToolStripMenuItem.Click += new System.EventHandler(this.magnifyWindowToolStripMenuItem_Click);
			// 
			// magnifyingGlassToolStripMenuItem
			// 
			resources.ApplyResources(this.magnifyingGlassToolStripMenuItem, "magnifyingGlassToolStripMenuItem");
			this.magnifyingGlassToolStripMenuItem.Name = "magnifyingGlassToolStripMenuItem";
			this.magnifyingGlassToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonMagnifyGlass_Click);
			// 
			// toolStripSeparatorZoom
			// 
			resources.ApplyResources(this.toolStripSeparatorZoom, "toolStripSeparatorZoom");
			this.toolStripSeparatorZoom.Name = "toolStripSeparatorZoom";
			// 
			// panToolStripMenuItem
			// 
			resources.ApplyResources(this.panToolStripMenuItem, "panToolStripMenuItem");
			this.panToolStripMenuItem.Name = "panToolStripMenuItem";
			this.panToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonPan_Click);
			// 
			// zoomToolStripMenuItem
			// 
			this.zoomToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomDynamicToolStripMenuItem,
            this.zoomWindowToolStripMenuItem,
            this.zoomSelectionToolStripMenuItem,
            this.toolStripSeparator6,
            this.zoomExtentsToolStripMenuItem});
			this.zoomToolStripMenuItem.Name = "zoomToolStripMenuItem";
			resources.ApplyResources(this.zoomToolStripMenuItem, "zoomToolStripMenuItem");
			// 
			// zoomDynamicToolStripMenuItem
			// 
			resources.ApplyResources(this.zoomDynamicToolStripMenuItem, "zoomDynamicToolStripMenuItem");
			this.zoomDynamicToolStripMenuItem.Name = "zoomDynamicToolStripMenuItem";
			this.zoomDynamicToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonZoomDynamic_Click);
			// 
			// zoomWindowToolStripMenuItem
			// 
			resources.ApplyResources(this.zoomWindowToolStripMenuItem, "zoomWindowToolStripMenuItem");
			this.zoomWindowToolStripMenuItem.Name = "zoomWindowToolStripMenuItem";
			this.zoomWindowToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonZoomWindow_Click);
			// 
			// zoomSelectionToolStripMenuItem
			// 
			resources.ApplyResources(this.zoomSelectionToolStripMenuItem, "zoomSelectionToolStripMenuItem");
			this.zoomSelectionToolStripMenuItem.Name = "zoomSelectionToolStripMenuItem";
			this.zoomSelectionToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonZoomSelection_Click);
			// 
			// toolStripSeparator6
			// 
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			// 
			// zoomExtentsToolStripMenuItem
			// 
			resources.ApplyResources(this.zoomExtentsToolStripMenuItem, "zoomExtentsToolStripMenuItem");
			this.zoomExtentsToolStripMenuItem.Name = "zoomExtentsToolStripMenuItem";
			this.zoomExtentsToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonZoomExtents_Click);
			// 
			// drawSectorsToolStripMenuItem
			// 
			resources.ApplyResources(this.drawSectorsToolStripMenuItem, "drawSectorsToolStripMenuItem");
			this.drawSectorsToolStripMenuItem.CheckOnClick = true;
			this.drawSectorsToolStripMenuItem.Name = "drawSectorsToolStripMenuItem";
			this.drawSectorsToolStripMenuItem.Click += new System.EventHandler(this.drawSectorsToolStripMenuItem_Click);
			// 
			// useCopyStyleToolStripMenuItem
			// 
			resources.ApplyResources(this.useCopyStyleToolStripMenuItem, "useCopyStyleToolStripMenuItem");
			this.useCopyStyleToolStripMenuItem.Checked = true;
			this.useCopyStyleToolStripMenuItem.CheckOnClick = true;
			this.useCopyStyleToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.useCopyStyleToolStripMenuItem.Name = "useCopyStyleToolStripMenuItem";
			this.useCopyStyleToolStripMenuItem.Click += new System.EventHandler(this.useCopyStyleToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
			// 
			// aboutToolStripMenuItem
			// 
			resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			// 
			// panelStatusBar
			// 
			resources.ApplyResources(this.panelStatusBar, "panelStatusBar");
			this.panelStatusBar.Controls.Add(this.statusStripTest);
			this.panelStatusBar.Controls.Add(this.progressBar);
			this.panelStatusBar.Name = "panelStatusBar";
			// 
			// statusStripTest
			// 
			resources.ApplyResources(this.statusStripTest, "statusStripTest");
			this.statusStripTest.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelCoords,
            this.toolStripStatusLabelZoom,
            this.toolStripStatusLabelAction});
			this.statusStripTest.Name = "statusStripTest";
			this.statusStripTest.Stretch = false;
			// 
			// toolStripStatusLabelCoords
			// 
			resources.ApplyResources(this.toolStripStatusLabelCoords, "toolStripStatusLabelCoords");
			this.toolStripStatusLabelCoords.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.toolStripStatusLabelCoords.Name = "toolStripStatusLabelCoords";
			// 
			// toolStripStatusLabelZoom
			// 
			resources.ApplyResources(this.toolStripStatusLabelZoom, "toolStripStatusLabelZoom");
			this.toolStripStatusLabelZoom.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.toolStripStatusLabelZoom.Name = "toolStripStatusLabelZoom";
			// 
			// toolStripStatusLabelAction
			// 
			resources.ApplyResources(this.toolStripStatusLabelAction, "toolStripStatusLabelAction");
			this.toolStripStatusLabelAction.Name = "toolStripStatusLabelAction";
			// 
			// progressBar
			// 
			this.progressBar.ColorBackGround = System.Drawing.Color.White;
			this.progressBar.ColorBarBorder = System.Drawing.Color.MediumBlue;
			this.progressBar.ColorBarCenter = System.Drawing.Color.MediumBlue;
			this.progressBar.ColorText = System.Drawing.Color.White;
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.BackColor = System.Drawing.SystemColors.Control;
			this.progressBar.ForeColor = System.Drawing.Color.White;
			this.progressBar.GradientStyle = Framework.Controls.GradientMode.Horizontal;
			this.progressBar.Name = "progressBar";
			this.progressBar.Position = 50;
			this.progressBar.PositionMax = 100;
			this.progressBar.PositionMin = 0;
			this.progressBar.SteepDistance = ((byte)(0));
			this.progressBar.SteepWidth = ((byte)(1));
			// 
			// saveFileDialog
			// 
			resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// openFileDialog
			// 
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			// 
			// printDocument
			// 
			this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
			// 
			// EditorControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStripContainerMain);
			this.Controls.Add(this.menuStripMain);
			this.Controls.Add(this.panelStatusBar);
			this.Name = "EditorControl";
			this.Load += new System.EventHandler(this.EditorControl_Load);
			this.toolStripContainerMain.ContentPanel.ResumeLayout(false);
			this.toolStripContainerMain.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainerMain.TopToolStripPanel.PerformLayout();
			this.toolStripContainerMain.ResumeLayout(false);
			this.toolStripContainerMain.PerformLayout();
			this.splitContainerTopLevel.Panel1.ResumeLayout(false);
			this.splitContainerTopLevel.Panel2.ResumeLayout(false);
			this.splitContainerTopLevel.ResumeLayout(false);
			this.contextMenuStripViewArea.ResumeLayout(false);
			this.panelVerticalScroll.ResumeLayout(false);
			this.splitContainerRight.Panel1.ResumeLayout(false);
			this.splitContainerRight.Panel2.ResumeLayout(false);
			this.splitContainerRight.ResumeLayout(false);
			this.panelBirdEyeTitle.ResumeLayout(false);
			this.splitContainerRightBottom.Panel1.ResumeLayout(false);
			this.splitContainerRightBottom.Panel2.ResumeLayout(false);
			this.splitContainerRightBottom.ResumeLayout(false);
			this.panelSelectionCombo.ResumeLayout(false);
			this.panelPropertyGridTitle.ResumeLayout(false);
			this.panelMagnifyWindowZoom.ResumeLayout(false);
			this.panelMagnifyWindowZoom.PerformLayout();
			this.panelMagnifyWindowTitle.ResumeLayout(false);
			this.toolStripColor.ResumeLayout(false);
			this.toolStripColor.PerformLayout();
			this.toolStripMarkup.ResumeLayout(false);
			this.toolStripMarkup.PerformLayout();
			this.toolStripFile.ResumeLayout(false);
			this.toolStripFile.PerformLayout();
			this.toolStripEntities.ResumeLayout(false);
			this.toolStripEntities.PerformLayout();
			this.toolStripEdit.ResumeLayout(false);
			this.toolStripEdit.PerformLayout();
			this.toolStripNavigation.ResumeLayout(false);
			this.toolStripNavigation.PerformLayout();
			this.toolStripLayers.ResumeLayout(false);
			this.toolStripLayers.PerformLayout();
			this.menuStripMain.ResumeLayout(false);
			this.menuStripMain.PerformLayout();
			this.panelStatusBar.ResumeLayout(false);
			this.panelStatusBar.PerformLayout();
			this.statusStripTest.ResumeLayout(false);
			this.statusStripTest.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#region Form Property Data Members
		/// <summary>
		/// Owns the components created with it and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuStrip menuStripMain;
		private System.Windows.Forms.ToolStripContainer toolStripContainerMain;
		private System.Windows.Forms.ToolStrip toolStripNavigation;
		private System.Windows.Forms.ToolStripButton toolStripButtonPointer;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolStripButtonPan;
		private System.Windows.Forms.ToolStripButton toolStripButtonZoomExtents;
		private System.Windows.Forms.ToolStripButton toolStripButtonZoomSelection;
		private System.Windows.Forms.ToolStripButton toolStripButtonZoomWindow;
		private System.Windows.Forms.ToolStripButton toolStripButtonZoomDynamic;
		private System.Windows.Forms.ToolStripButton toolStripButtonZoomLast;
		private System.Windows.Forms.ToolStripButton toolStripButtonMagnifyGlass;
		private System.Windows.Forms.ToolStrip toolStripEntities;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertLine;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertRectangle;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertPolyline;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertCircle;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertEllipse;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertText;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton toolStripButtonDeleteEntity;
		private System.Windows.Forms.ToolStrip toolStripFile;
		private System.Windows.Forms.ToolStripButton toolStripButtonOpenFile;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton toolStripButtonSaveFile;
		private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem magnifyWindowToolStripMenuItem;
		private System.Windows.Forms.Panel panelStatusBar;
		private System.Windows.Forms.SplitContainer splitContainerTopLevel;
		private System.Windows.Forms.Panel panelPropertyGridTitle;
		private System.Windows.Forms.Label labelPropertyGrid;
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private System.Windows.Forms.SplitContainer splitContainerRight;
		private System.Windows.Forms.Panel panelBirdEyeTitle;
		private System.Windows.Forms.Label labelBirdEye;
		/// <summary>
		/// Overview pane at the top of the right split; it stays hidden until the bird-view menu
		/// item turns it on.
		/// </summary>
		private ViewArea viewAreaBird;
		private System.Windows.Forms.Panel panelVerticalScroll;
		private System.Windows.Forms.VScrollBar vScrollBar;
		private System.Windows.Forms.Panel panelScrollCorner;
		private System.Windows.Forms.HScrollBar hScrollBar;
		/// <summary>
		/// Where editing happens: its ActiveTool receives the mouse input, and PausedTool keeps the
		/// tool that resumes after a pan or dynamic zoom.
		/// </summary>
		private ViewArea viewAreaMain;
		private System.Windows.Forms.SplitContainer splitContainerRightBottom;
		private System.Windows.Forms.Panel panelMagnifyWindowTitle;
		private System.Windows.Forms.Label labelMagnifyWindow;
		private System.Windows.Forms.Panel panelMagnifyWindowZoom;
		private System.Windows.Forms.Label labelMagnifyWindowZoom;
		/// <summary>
		/// Magnify pane; while it is shown, the main view's SecondTool feeds it.
		/// </summary>
		private ViewArea viewAreaMagnifyWindow;
		private System.Windows.Forms.StatusStrip statusStripTest;
		/// <summary>
		/// Shared by every load and save; Tag records a ProgressBarUsage, and OnNotifyMessage
		/// advances Position while the native converter runs.
		/// </summary>
		private Framework.Controls.XpProgressBar progressBar;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelCoords;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelZoom;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.ToolStripMenuItem drawSectorsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem useCopyStyleToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton toolStripButtonRefresh;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertArc;
		private System.Windows.Forms.ToolStrip toolStripLayers;
		private System.Windows.Forms.ToolStripComboBox comboBoxActiveLayer;
		private System.Windows.Forms.ToolStripButton toolStripButtonLayers;
		private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem birdViewToolStripMenuItem;
		private System.Windows.Forms.ToolStrip toolStripColor;
		private System.Windows.Forms.ToolStripButton toolStripButtonColor;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton toolStripButtonLineType;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;		
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelAction;
		private System.Windows.Forms.ToolStripMenuItem magnifyingGlassToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
		/// <summary>
		/// Recent-file items are kept between this separator and toolStripSeparatorExit, and
		/// updateRecentFiles rebuilds that span.
		/// </summary>
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorRecentFiles;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorExit;
		private System.Windows.Forms.ToolStrip toolStripEdit;
		private System.Windows.Forms.ToolStripButton toolStripButtonUndo;
		private System.Windows.Forms.ToolStripButton toolStripButtonRedo;
		private System.Windows.Forms.Panel panelSelectionCombo;
		/// <summary>
		/// Holds one item per entity type in the selection, plus an "all" item when the types
		/// differ; the chosen item decides which tables the grid shows.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxSelection;
		private System.Windows.Forms.ToolStrip toolStripMarkup;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertTextRef;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertTextRefCircle;
		private System.Windows.Forms.ToolStripButton toolStripButtonDimension;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripViewArea;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemToolFinish;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemToolPan;
		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSettings;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorToolFinish;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemToolDynamicZoom;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorZoom;
		private System.Windows.Forms.ToolStripMenuItem panToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem zoomToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorProperties;
		private System.Windows.Forms.ToolStripMenuItem zoomDynamicToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem zoomWindowToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem zoomExtentsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem zoomSelectionToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripButton toolStripButtonPrint;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
		/// <summary>
		/// Its PrintPage handler draws the drawing through printArea.
		/// </summary>
		private System.Drawing.Printing.PrintDocument printDocument;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertTextRefCircleDiagonal;
		private System.Windows.Forms.ToolStripButton toolStripButtonIndexLayer;
		#endregion
		/// <summary>
		/// Current drawing, null until New or a successful open. The helpers that Initialize calls
		/// read this field, so it must already hold the drawing passed to Initialize.
		/// </summary>
		private Drawing drawing;
		public EditorControl()
		{			

			// Settings are looked for next to the executable: the directory of the first
			// command-line argument, joined with the settings file name.
			Settings.Initialize(Path.GetDirectoryName(System.Environment.GetCommandLineArgs()[0]), "\\Settings.xml");
			string traceFileName = Settings.applicationDirectory + "\\trace.txt";
			// The trace file is removed at each start so it holds only the current session.
			if (File.Exists(traceFileName))
			{
				File.Delete(traceFileName);
			} //end if
			TextWriterTraceListener tr = new TextWriterTraceListener(traceFileName);
			// AutoFlush writes each trace line out at once, so the file stays complete even if the
			// process ends abruptly.
			Trace.AutoFlush = true;

			try
			{
				// Clearing the listeners first sends trace output only to the file and not to the
				// default debug listener.
				Trace.Listeners.Clear();
				Trace.Listeners.Add(tr);
				Trace.WriteLine("Starting application DXF Editor");

				// EnableNotifyMessage makes Windows Forms call OnNotifyMessage for the messages
				// this control receives, which is how the converter's progress messages are seen.
				this.SetStyle(ControlStyles.EnableNotifyMessage, true);

				InitializeComponent();

				lastSelectedCount = -1;
				// The main view sizes and positions these scroll bars, and the Scroll handlers
				// below pass the user's scrolling back to it.
				viewAreaMain.ConnectScrollBars(vScrollBar, hScrollBar);				
				viewAreaMain.mainForm = this;
				viewAreaBird.mainForm = this;
				viewAreaMain.PropertiesGrid = this.propertyGrid;

				/*
				 * Initial state of controls
				 */
				this.splitContainerRight.Panel1.Hide(); // Bird View

				// No tool is set yet, so every tool check is cleared here.
				UpdateButtons();

				// Two toolbar rows: file, edit, navigation and layers at y 0, then color, entities
				// and markup at y 25, with each x placing a bar after the one to its left.
				toolStripFile.Location = new Point(0, 0);
				toolStripEdit.Location = new Point(82, 0);
				toolStripNavigation.Location = new Point(130,0);
				toolStripLayers.Location = new Point(340, 0);
				toolStripColor.Location = new Point(3, 25);
				toolStripEntities.Location = new Point(238, 25);
				toolStripMarkup.Location = new Point(480, 25);

				// Until a drawing exists, only the file commands that need no drawing stay usable;
				// Initialize enables the rest.
				enableToolBars(false);
				enableMenus(false);
				
				drawSectorsToolStripMenuItem.Visible = Settings.TestMode;
				useCopyStyleToolStripMenuItem.Visible = Settings.TestMode;

				printArea = new PrintArea();

				// Load must come before updateRecentFiles, which reads Settings.RecentFiles.
				Settings.Load();
				updateRecentFiles();

				toolStripButtonIndexLayer.Visible = Settings.showKitchenTools;
				// Mono's tool strip panel loses a toolbar's move when it resizes that toolbar in the
				// same layout, leaving it over its neighbour; sized here, they are only moved.
				foreach (ToolStrip toolStrip in toolStripContainerMain.TopToolStripPanel.Controls)
					toolStrip.Size = toolStrip.GetPreferredSize(Size.Empty);
				// Mono's panel makes its rows once, at its first layout, but as an AutoSize panel it
				// takes its height from a flow of the toolbars at the current width: once the
				// window is wider that can be a row fewer, hiding the last row. Without AutoSize
				// the panel's height is that of its rows.
				toolStripContainerMain.TopToolStripPanel.AutoSize = false;

			} 
			catch (Exception exc)
			{
				// A start-up failure is shown to the user and not rethrown, so the control is
				// still created, possibly only partly set up.
				Utils.ShowError(string.Format("{0}: {1}", Settings.GetString("InitFailed"), exc.Message), exc);
			} // try-catch

		} // end of constructor EditorControl

		/// <summary>
		/// The first element of GetCommandLineArgs is the program itself, so a second element is
		/// taken as a file to open and any further arguments are ignored; the Load handler calls
		/// this.
		/// </summary>
		public void ResolveCommandLine()
		{
			string[] args = System.Environment.GetCommandLineArgs();
			if (args.Length > 1)
			{
				// Open the command-line file
				openFile(args[1]);
			}
		}

		// Initialize the control with the drawing object to work with
		public void Initialize(Drawing drawing)
		{
			// Each attached view is one the drawing repaints through RepaintAttachedViews and
			// clears through GetAllViews.
			drawing.AttachView(viewAreaMain);
			drawing.AttachView(viewAreaBird);
			drawing.AttachView(viewAreaMagnifyWindow);
			viewAreaMain.ZoomValueChangeEvent += new ZoomValueChangeEventHandler(ZoomValueChanged);
			viewAreaMagnifyWindow.ZoomValueChangeEvent += new ZoomValueChangeEventHandler(ZoomValueChanged);

			// Modified adds the asterisk to the title, a user action refreshes undo, redo and the
			// grid, and a change to the layer list refills the layer combo.
			drawing.ModifiedEvent += new DrawingModifiedEventHandler(drawing_ModifiedEvent);
			drawing.UserActionEvent += new UserActionEventHandler(drawing_UserActionEvent);
			drawing.LayerListChangeEvent += new EventHandler(drawing_LayerListChange);

			// A new or opened drawing starts with the pointer tool, and any previous tool is
			// dropped.
			viewAreaMain.ActiveTool = new ToolPointer(viewAreaMain);	
			UpdateButtons();

			// Shows the right-hand panes that the Load handler collapsed while no drawing was
			// open.
			splitContainerTopLevel.Panel2Collapsed = false;
			UpdateLayerList();
			UpdateColorButton();
			UpdateLineTypeButton();

			enableToolBars(true);
			enableMenus(true);

			// The order matters: reset, zoom to the extents, then size the scroll bars to the
			// resulting zoom. Last zoom does nothing until the user zooms in this drawing.
			this.viewAreaMain.Reset();
			this.viewAreaMain.ZoomExtents();
			this.viewAreaMain.KeepLastView(PointF.Empty, 0);
			this.viewAreaMain.UpdateScrollBars();

			viewAreaMain.Enabled = true;

			toolStripButtonDeleteEntity.Enabled = false;
			this.deleteToolStripMenuItem.Enabled = false;

			// Initial visibility controls
			propertiesToolStripMenuItem.Checked = !propertiesToolStripMenuItem.Checked;
			birdViewToolStripMenuItem.Checked = !birdViewToolStripMenuItem.Checked;
			magnifyWindowToolStripMenuItem.Checked = !magnifyWindowToolStripMenuItem.Checked;

			// Each check was flipped above, and each handler flips it back while showing or hiding
			// its pane, so the panes end up matching the state before the flip. From the Load
			// values: properties goes true, false, then is shown and set true again; the bird view
			// does the same; magnify goes false, true, then is collapsed and set false again.
			propertiesToolStripMenuItem_Click(null, null);
			birdViewToolStripMenuItem_Click(null, null);
			magnifyWindowToolStripMenuItem_Click(null, null);

			// Three decimals, so a zoom of 2 reads "Zoom: 2.000".
			labelMagnifyWindowZoom.Text = "Zoom: " + viewAreaMagnifyWindow.Zoom.ToString("f3");

			// A drawing that has just been created or opened is not marked modified in the title.
			this.setTitle(false);
			updateUndoButton();
			updateRedoButton();
		}

		/// <summary>
		/// Raised by the drawing after a user action; the undo and redo captions change with each
		/// action.
		/// </summary>
		private void drawing_UserActionEvent(object sender, UserActionEventArgs e)
		{
			updateUndoButton();
			updateRedoButton();
			// A move, undo or redo changes the selected entities behind the grid; their tables are
			// read again, or the next edit in the grid would write the old values back.
			foreach (Entity ent in drawing.GetSelectedList())
				ent.GetProperties(drawing.LineTypes, false);
			propertyGrid.Refresh();
			// Only actions that ask for it repaint every attached view.
			if (e.Repaint)
			{
				viewAreaMain.CurrentDrawing.RepaintAttachedViews();
			}
		}

		private void drawing_ModifiedEvent(object sender, EventArgs e)
		{
			this.setTitle(true);
		}




		/// <summary>
		/// Turns whole toolbars on or off, but in the file toolbar only save and print, so Open
		/// stays usable with no drawing.
		/// </summary>
		private void enableToolBars(bool enable)
		{
			toolStripLayers.Enabled = enable;
			toolStripNavigation.Enabled = enable;
			toolStripEntities.Enabled = enable;
			toolStripColor.Enabled = enable;
			toolStripEdit.Enabled = enable;
			toolStripMarkup.Enabled = enable;
			toolStripButtonSaveFile.Enabled = enable;
			toolStripButtonPrint.Enabled = enable;
		}

		/// <summary>
		/// In the same way, the File menu's New, Open, Settings, recent files and Exit stay
		/// enabled.
		/// </summary>
		private void enableMenus(bool enable)
		{
			editToolStripMenuItem.Enabled = enable;
			viewToolStripMenuItem.Enabled = enable;
			saveToolStripMenuItem.Enabled = enable;
			saveAsToolStripMenuItem.Enabled = enable;
			printToolStripMenuItem.Enabled = enable;
		}

		// To change the checked state of buttons
		public void UpdateButtons()
		{
			// Toolbar buttons
			toolStripButtonPointer.Checked = this.viewAreaMain.ActiveTool is ToolPointer;
			// Each check is a type test on the main view's active tool, and pan and dynamic zoom
			// show the same state in the toolbar, the View menu and the context menu. Tools not
			// tested here, such as arc, text and dimension, leave every button unchecked.
			toolStripButtonPan.Checked = this.viewAreaMain.ActiveTool is ToolPan;
			toolStripButtonZoomDynamic.Checked = this.viewAreaMain.ActiveTool is ToolZoomDynamic;
			toolStripButtonZoomWindow.Checked = this.viewAreaMain.ActiveTool is ToolZoomWindow;
			toolStripButtonInsertCircle.Checked = this.viewAreaMain.ActiveTool is ToolCircle;
			toolStripButtonInsertLine.Checked = this.viewAreaMain.ActiveTool is ToolLine;
			toolStripButtonInsertPolyline.Checked = this.viewAreaMain.ActiveTool is ToolPolyLine;
			toolStripButtonInsertRectangle.Checked = this.viewAreaMain.ActiveTool is ToolRectangle;
			toolStripButtonInsertEllipse.Checked = this.viewAreaMain.ActiveTool is ToolEllipse;
			toolStripButtonInsertTextRef.Checked = this.viewAreaMain.ActiveTool is ToolTextRef;
			toolStripButtonInsertTextRefCircle.Checked = this.viewAreaMain.ActiveTool is ToolTextRefCircle;

			//Menu buttons
			panToolStripMenuItem.Checked = this.viewAreaMain.ActiveTool is ToolPan;
			zoomDynamicToolStripMenuItem.Checked = this.viewAreaMain.ActiveTool is ToolZoomDynamic;

			// ContextMenuStrip
			toolStripMenuItemToolPan.Checked = this.viewAreaMain.ActiveTool is ToolPan;
			toolStripMenuItemToolDynamicZoom.Checked = this.viewAreaMain.ActiveTool is ToolZoomDynamic;
		}

		private void toolStripButtonPointer_Click(object sender, EventArgs e)
		{
			// The pointer needs no finish handler, because ToolFinished replaces any finished tool
			// with a pointer anyway.
			viewAreaMain.ActiveTool = new ToolPointer(viewAreaMain);	
			UpdateButtons();
		}

		private void toolStripButtonPan_Click(object sender, EventArgs e)
		{
			viewAreaMain.BackBuffer.RestoreView();
			// Pan and dynamic zoom are temporary: the current tool is kept in PausedTool, and when
			// this tool finishes, ToolFinished makes the kept tool active again.
			viewAreaMain.PausedTool = viewAreaMain.ActiveTool;
			viewAreaMain.ActiveTool = new ToolPan(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonZoomExtents_Click(object sender, EventArgs e)
		{
			// The zoom commands act on the main view directly and leave the active tool in place.
			viewAreaMain.ZoomExtents();
		}

		private void toolStripButtonZoomSelection_Click(object sender, EventArgs e)
		{
			viewAreaMain.ZoomToSelection();
		}

		private void toolStripButtonZoomLast_Click(object sender, EventArgs e)
		{
			viewAreaMain.ZoomLast();
		}

		private void toolStripButtonZoomWindow_Click(object sender, EventArgs e)
		{
			// Zoom window replaces the tool instead of pausing it, so once the window is drawn,
			// ToolFinished returns to the pointer unless a pan or dynamic zoom left a paused tool.
			viewAreaMain.ActiveTool = new ToolZoomWindow(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonZoomDynamic_Click(object sender, EventArgs e)
		{
			viewAreaMain.BackBuffer.RestoreView();
			viewAreaMain.PausedTool = viewAreaMain.ActiveTool;
			viewAreaMain.ActiveTool = new ToolZoomDynamic(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonMagnifyGlass_Click(object sender, EventArgs e)
		{
			// The magnifier form is modeless and the main view gets the pan tool; no finish
			// handler is attached, so the pan stays until another tool is chosen.
			viewAreaMain.ActiveTool = new ToolPan(viewAreaMain);
			FormMagnifier mg = new FormMagnifier(viewAreaMain, drawing);
			mg.Show(); 
			UpdateButtons();
		}

		private void toolStripButtonInsertLine_Click(object sender, EventArgs e)
		{
			// Every drawing tool follows one pattern: a new tool on the main view, ToolFinished
			// subscribed so that the pointer comes back when the entity is done, then the checks
			// refreshed.
			viewAreaMain.ActiveTool = new ToolLine(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonInsertRectangle_Click(object sender, EventArgs e)
		{
			viewAreaMain.ActiveTool = new ToolRectangle(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonInsertPolyline_Click(object sender, EventArgs e)
		{
			viewAreaMain.ActiveTool = new ToolPolyLine(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonInsertCircle_Click(object sender, EventArgs e)
		{
			viewAreaMain.ActiveTool = new ToolCircle(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonInsertArc_Click(object sender, EventArgs e)
		{
			viewAreaMain.ActiveTool = new ToolArc(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonInsertEllipse_Click(object sender, EventArgs e)
		{
			viewAreaMain.ActiveTool = new ToolEllipse(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonInsertText_Click(object sender, EventArgs e)
		{
			viewAreaMain.ActiveTool = new ToolText(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonDeleteEntity_Click(object sender, EventArgs e)
		{
			//Hack Alert: make sure one of our views has the focus
			//prevention of deleting while a property is being edited in the propertyGrid
			if (!propertyGrid.Focused)
			{
				// Order: remove the entities, repaint the main and other views, then raise an
				// empty selection change so the grid, the selection combo and the color and line
				// type previews follow.
				drawing.RemoveSelectedEntities();
				viewAreaMain.DoPainting();
				drawing.RepaintAttachedViews();
				viewAreaMain.DoSelectionChangeEvent(null);

				toolStripButtonDeleteEntity.Enabled = false;
				this.deleteToolStripMenuItem.Enabled = false;
			}
		}

		private void toolStripButtonInsertTextRef_Click(object sender, EventArgs e)
		{
			viewAreaMain.ActiveTool = new ToolTextRef(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonInsertTextRefCircle_Click(object sender, EventArgs e)
		{
			viewAreaMain.ActiveTool = new ToolTextRefCircle(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonInsertTextRefCircleDiagonal_Click(object sender, EventArgs e)
		{
			viewAreaMain.ActiveTool = new ToolTextRefCircleDiag(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonDimension_Click(object sender, EventArgs e)
		{
			viewAreaMain.ActiveTool = new ToolDimension(viewAreaMain);
			viewAreaMain.ActiveTool.ToolFinishedEvent += new ToolFinishedEventHandler(ToolFinished);
			UpdateButtons();
		}

		private void toolStripButtonIndexLayer_Click(object sender, EventArgs e)
		{
			// Modal dialog; indexes are inserted only when it returns OK.
			FormIndexLayer fi = new FormIndexLayer();
			if (fi.ShowDialog() == DialogResult.OK)
			{
				Layer labelLayer = drawing.GetLayerByName(Settings.GetString("LayerLabels"));
				Layer legendLayer = drawing.GetLayerByName(Settings.GetString("LayerLegend"));
				// The counter is passed by reference, so whatever value InsertIndexes leaves in it
				// carries into the next matching layer, and numbering continues across layers.
				int i = 1;

				foreach (Layer l in drawing.Layers)
				{
					// Only layers whose internal name is "hs" or "ss", in any letter case, get
					// indexes; the label and legend layers, looked up by names from the settings,
					// are passed in with the current color and line type.
					if (new CaseInsensitiveComparer().Compare(l.InternalName, "hs") == 0 || new CaseInsensitiveComparer().Compare(l.InternalName, "ss") == 0)
					{					
						l.InsertIndexes(ref i, fi.TextValue, fi.TextHeight, drawing.CurrentColor, drawing.CurrentLineType, fi.Direction, labelLayer, legendLayer);
					} //end if
				} //end foreach
				drawing.RepaintAttachedViews();
			} //end if
		}

		private void toolStripButtonUndo_Click(object sender, EventArgs e)
		{
			drawing.Undo();
		}

		private void toolStripButtonRedo_Click(object sender, EventArgs e)
		{
			drawing.Redo();
		}

		private void toolStripButtonRefresh_Click(object sender, EventArgs e)
		{
			viewAreaMain.DoPainting();
		}

		private void newToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// A Cancel or a failed save in SaveModified leaves the current drawing untouched.
			if (!SaveModified())
				return;
			CloseCurrentDrawing();
			// The field is set before Initialize, whose helpers read it.
			drawing = new Drawing();
			this.Initialize(drawing);
		}

		private void openToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!SaveModified())
				return;

			// FilterIndex is 1-based, so this selects the dialog's first filter each time.
			openFileDialog.FilterIndex = 1;
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.openFile(openFileDialog.FileName);
			}
		}

		private void saveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// A drawing that was never saved has no source file, so it goes through Save As.
			if (drawing.SourceFile == null)
			{
				saveAsToolStripMenuItem_Click(this, null);
			} //end if
			else
			{
				// The drawing is saved in the format it was opened in, chosen by IsDXFSource and
				// not by the file extension.
				if (drawing.IsDXFSource)
				{
					saveDXF(drawing.SourceFile);
				} //end if
				else
				{
					saveXML(drawing.SourceFile);
				} //end else
			} //end else
		}

		private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			saveFileDialog.FilterIndex = 1;
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				// Unlike Save, this takes the format from the chosen file name through
				// Utils.IsFileDXF.
				this.saveFile(saveFileDialog.FileName);
			} //end if
		}

		private void magnifyWindowToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Checked means the pane is showing, so a click on a checked item hides it.
			if (magnifyWindowToolStripMenuItem.Checked)
			{
				// Removing the second tool stops the main view from feeding the magnify pane.
				viewAreaMain.SecondTool = null;
				viewAreaMagnifyWindow.ActiveTool = null;
				splitContainerRightBottom.Panel2Collapsed = true;
				magnifyWindowToolStripMenuItem.Checked = false;
			}
			else
			{
				// Turning the pane on puts the main view back on the pointer; ToolMagnify as the
				// second tool links the main view to the magnify view, whose own tool is
				// ToolMagnifyWindow.
				viewAreaMain.ActiveTool = new ToolPointer(viewAreaMain);	
				viewAreaMain.SecondTool = new ToolMagnify(viewAreaMain, viewAreaMagnifyWindow);
				viewAreaMagnifyWindow.ActiveTool = new ToolMagnifyWindow(viewAreaMagnifyWindow);
				splitContainerRightBottom.Panel2Collapsed = false;
				magnifyWindowToolStripMenuItem.Checked = true;
				// The pane starts at the main view's zoom.
				viewAreaMagnifyWindow.Zoom = viewAreaMain.Zoom;
				labelMagnifyWindowZoom.Text = "Zoom: " + viewAreaMagnifyWindow.Zoom.ToString("f3");
				UpdateButtons();
			}
		}
		private void birdViewToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (birdViewToolStripMenuItem.Checked)
			{
				viewAreaBird.ActiveTool = null;
				splitContainerRight.Panel1Collapsed = true;
				birdViewToolStripMenuItem.Checked = false;
			}
			else
			{
				viewAreaBird.ActiveTool = new ToolBirdView(viewAreaBird);
				// Show is also needed because the constructor hid this panel rather than
				// collapsing it.
				splitContainerRight.Panel1.Show();
				splitContainerRight.Panel1Collapsed = false;
				// The bird view is fitted to the drawing's bounds before it is refreshed.
				viewAreaBird.ZoomBounds();
				// The null check lets the handler run before any drawing exists.
				if (drawing != null)
					drawing.RefreshBirdView();
				birdViewToolStripMenuItem.Checked = true;
			}
		}

		private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Uses Hide and Show instead of collapsing; see the Load handler's note on collapsed
			// panes.
			if (propertiesToolStripMenuItem.Checked)
			{
				this.splitContainerRightBottom.Panel1.Hide();
				propertiesToolStripMenuItem.Checked = false;
			}
			else
			{
				this.splitContainerRightBottom.Panel1.Show();
				propertiesToolStripMenuItem.Checked = true;
			}
		}

		private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			FormSettings fs = new FormSettings();
			fs.ShowDialog();
		}

		private void drawSectorsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// The handler runs after CheckOnClick has toggled the item, so Checked already holds
			// the new state.
			Settings.DrawSectors = drawSectorsToolStripMenuItem.Checked;
			viewAreaMain.DoPainting();
		}

		private void useCopyStyleToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Only repaints, because CheckOnClick has already toggled the item.
			viewAreaMain.DoPainting();
		}

		private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Subscribed to the ToolFinishedEvent of each temporary or drawing tool started from this
		/// control.
		/// </summary>
		public void ToolFinished(Object sender, ToolFinishedEventArgs e)
		{
			// Fix Pause Tool, when it gets finished prematurely
			if (viewAreaMain.PausedTool == viewAreaMain.ActiveTool)
			{
				viewAreaMain.PausedTool = null;
			}

			// set back the Tool
			if (viewAreaMain.PausedTool != null)
			{
				viewAreaMain.ActiveTool = viewAreaMain.PausedTool;
				// The resumed tool sets its own cursor again, since the tool that ran over it had
				// replaced that cursor.
				viewAreaMain.ActiveTool.SetCursor();
			}
			else
			{
				viewAreaMain.ActiveTool = new ToolPointer(viewAreaMain);
			}
			UpdateButtons();

			if (e.Repaint)
			{
				// When the finished tool changed the drawing, the bird view's bounds are computed
				// again, then all views are repainted and the bird view is refreshed.
				viewAreaBird.ZoomBounds(false);
				this.drawing.RepaintAttachedViews();
				this.drawing.RefreshBirdView();
			}
		}

		/// <summary>
		/// Panel 1 shows the mouse coordinates, 2 the zoom and 5 the action; any other number
		/// changes no label, but the strip is still refreshed.
		/// </summary>
		public void SetStatusText(int panel, string text)
		{
			switch (panel)
			{
				case 1: //Display Current Mouse Coordinates
					toolStripStatusLabelCoords.Text = text;
					break;
				case 2: //Display Zoom factor
					toolStripStatusLabelZoom.Text = text;
					break;
				case 5: //Action
					toolStripStatusLabelAction.Text = text;
					break;
				default:
					break;
			}
			// Refresh repaints at once, so new text appears even while a long operation holds the
			// UI thread.
			statusStripTest.Refresh();
		}

		/// <summary>
		/// Clears the layer combo and every attached view but keeps the drawing field, which the
		/// next New or open replaces.
		/// </summary>
		public void CloseCurrentDrawing()
		{
			if (drawing != null)
			{
				// clear all layers
				comboBoxActiveLayer.Items.Clear();
				// clear all views
				foreach (ViewArea va in drawing.GetAllViews())
				{
					va.Clear(true);
				} //end foreach
			} //end if
		}

		public void UpdateLayerList()
		{
			comboBoxActiveLayer.Items.Clear();
			foreach (Layer l in drawing.Layers)
			{
				comboBoxActiveLayer.Items.Add(l);
			} //end foreach
			// Sorting after the combo is filled orders the layers by their display text.
			comboBoxActiveLayer.Sorted = true;
			// Assigning SelectedItem can raise SelectedIndexChanged, which runs
			// comboBoxActiveLayer_SelectedIndexChanged and sets the active layer again.
			comboBoxActiveLayer.SelectedItem = drawing.ActiveLayer;
		}

		private void saveFile(string fileName)
		{
			if (Utils.IsFileDXF(fileName))
			{
				this.saveDXF(fileName);
			} //end if
			else
			{
				this.saveXML(fileName);
			} //end else
		}

		private void saveXML(string fileName)
		{
			Trace.WriteLine("Saving file: " + fileName);

			try
			{
				progressBar.Tag = ProgressBarUsage.XML;
				progressBar.Text = Settings.GetString("SavingXML");
				progressBar.Position = 0;
				progressBar.Show();

				// A null encoding makes XmlTextWriter write UTF-8.
				XmlTextWriter xmlw = new XmlTextWriter(fileName, null);
				
				xmlw.Formatting = Formatting.Indented;
				xmlw.WriteStartDocument();
				drawing.SaveToStream(xmlw, progressBar);
				drawing.Modified = false;
				xmlw.WriteEndDocument();
				xmlw.Close();

				// After a save the file becomes the drawing's source, so a later Save writes there
				// as XML.
				drawing.SourceFile = fileName;
				this.setTitle(false);
				Settings.AddRecentFile(fileName);
				this.updateRecentFiles();
			} //end try

			catch (Exception exc)
			{
				Utils.ShowError(string.Format("{0} {1}: {2}", Settings.GetString("ErrorSaveXML"), fileName, exc.Message), exc);
				// When a save fails, the error is shown and the views are cleared.
				this.CloseCurrentDrawing();
			} // end catch

			finally
			{
				// The bar is hidden on every path, including errors.
				this.progressBar.Hide();
			} //end finally

		}

		/// <summary>
		/// DXF is saved in two steps: the drawing writes XML to out.xml in the application
		/// directory, overwritten on each save, and the native converter then turns that file into
		/// the DXF.
		/// </summary>
		private void saveDXF(string fileName)
		{
			Trace.WriteLine("Saving file: " + fileName);

			try
			{
				// here we just copied to work with xml	
				string xmlTemp = Settings.applicationDirectory + @"\out.xml";

				progressBar.Tag = ProgressBarUsage.DXF;
				progressBar.Text = Settings.GetString("SavingDXF");
				progressBar.Position = 0;
				progressBar.Show();

				XmlTextWriter xmlw = new XmlTextWriter(xmlTemp, null);
				
				xmlw.Formatting = Formatting.Indented;
				xmlw.WriteStartDocument();
				drawing.SaveToStream(xmlw, progressBar);
				drawing.Modified = false;
				xmlw.WriteEndDocument();
				xmlw.Close();

				// Passing this.Handle routes the converter's progress to OnNotifyMessage. The DXF
				// is produced from the XML just written to the temporary file. If the converter
				// fails, the drawing stays modified and keeps its source file.
				if (!ConvertXmlToDxf(xmlTemp, fileName, this.Handle))
				{
					// DoModified marks the drawing as modified again, because the XML write above
					// cleared the flag.
					drawing.DoModified();
					Utils.ShowError(string.Format("{0} {1}", Settings.GetString("ErrorSaveDXF"), fileName), null);
					return;
				} //end if
				drawing.SourceFile = fileName;
				this.setTitle(false);
				Settings.AddRecentFile(fileName);
				this.updateRecentFiles();
			} //end try

			catch (Exception exc)
			{
				Utils.ShowError(string.Format("{0} {1}: {2}", Settings.GetString("ErrorSaveDXF"), fileName, exc.Message), exc);
				this.CloseCurrentDrawing();
			} // end catch

			finally
			{
				this.progressBar.Hide();
			} //end finally
		}

		/// <summary>
		/// Parent must be a Form. The title is the editor name, a dash and the drawing's title,
		/// with an asterisk added when modified.
		/// </summary>
		private void setTitle(bool modified)
		{
			((Form) this.Parent).Text = string.Format("{0} - {1}", Settings.GetString("DXFEditor"), drawing.Title);
			if (modified)
			{
				((Form) this.Parent).Text += "*";
			} //end if
		}

		private void updateRecentFiles()
		{
			// Rebuilds the items between the two separators. For example, with the recent-files
			// separator at index 8, i starts at 9; items are removed at 9 until the exit separator
			// slides into that index, then the recent files are inserted at 9, 10 and so on, above
			// it.
			int i = this.fileToolStripMenuItem.DropDownItems.IndexOf(toolStripSeparatorRecentFiles) + 1;

			while (this.fileToolStripMenuItem.DropDownItems[i] != this.toolStripSeparatorExit)
			{
				this.fileToolStripMenuItem.DropDownItems.RemoveAt(i);
			} //end while
			
			foreach (string s in Settings.RecentFiles)
			{
				// The menu shows the shortened form from Utils.GetRecentFileString, and the full
				// path is kept in ToolTipText, which recentFile_Click reads back.
				ToolStripMenuItem tsmi = new ToolStripMenuItem(Utils.GetRecentFileString(s));
				tsmi.ToolTipText = s;
				tsmi.Click += new EventHandler(recentFile_Click);
				this.fileToolStripMenuItem.DropDownItems.Insert(i++, tsmi);
			} //end foreach
		}

		private void recentFile_Click(object sender, EventArgs e)
		{
			// A Cancel in the save prompt aborts the open, as with Open.
			if (!SaveModified())
				return;
			this.openFile(((ToolStripMenuItem) sender).ToolTipText);
		}

		private void openFile(string fileName)
		{
			// The format is chosen by the file extension.
			if (Utils.IsFileDXF(fileName))
			{
				this.openDXF(fileName);
			} //end if
			else
			{
				this.openXML(fileName);
			} //end else
		}

		private void openXML(string fileName)
		{
			Trace.WriteLine("Opening file: " + fileName);

			try
			{
				// The old drawing is cleared before reading, so a failed XML load leaves empty
				// views.
				this.CloseCurrentDrawing();

				progressBar.Tag = ProgressBarUsage.XML;
				progressBar.Text = Settings.GetString("LoadingXML");
				progressBar.Position = 0;
				progressBar.Show();

				// For XML, the same path is both the file read and the drawing's source file.
				drawing = new Drawing(fileName, fileName, progressBar);
				this.Initialize(drawing);

				Settings.AddRecentFile(fileName);
				this.updateRecentFiles();
			}
			catch (Exception exc)
			{
				Utils.ShowError(string.Format("{0} {1}: {2}", Settings.GetString("ErrorOpenXML"), fileName, exc.Message), exc);
				this.CloseCurrentDrawing();
			} // end catch

			finally
			{
				this.progressBar.Hide();
			} //end finally
		}

		private void openDXF(string fileName)
		{
			Trace.WriteLine("Opening file: " + fileName);

			try
			{
				progressBar.Tag = ProgressBarUsage.DXF;
				progressBar.Text = Settings.GetString("LoadingDXF");
				progressBar.Position = 0;
				progressBar.Show();

				loadingDXF = true;
				// Converted XML goes to in.xml in the application directory; the drawing is read
				// from there but keeps the DXF path as its source.
				string xmlTemp = Settings.applicationDirectory + @"\in.xml";
				// The current drawing is closed only after a successful conversion; a false result
				// leaves it as it was and shows no message.
				if (ConvertDxfToXml(fileName, xmlTemp, this.Handle))
				{
					this.CloseCurrentDrawing();
					drawing = new Drawing(xmlTemp, fileName, progressBar);
					this.Initialize(drawing);

					Settings.AddRecentFile(fileName);
					this.updateRecentFiles();
				} //end if
			} //end try

			catch (Exception exc)
			{
				Utils.ShowError(string.Format("{0} {1}: {2}", Settings.GetString("ErrorOpenDXF"), fileName, exc.Message), exc);
				this.CloseCurrentDrawing();
			} // end catch

			finally
			{

				this.progressBar.Hide();
			} //end finally

		}

		/// <summary>
		/// Raised by the main view when the selection changes; it updates the buttons, the color
		/// and line type previews, and the grid.
		/// </summary>
		private void viewAreaMain_SelectionEvent(object sender, SelectionChangeEventArgs e)
		{
			try
			{
				SetStatusText(3, string.Format("{0}: {1}", Settings.GetString("Selected"), e.SelectionCount.ToString()));

				toolStripButtonDeleteEntity.Enabled = (e.SelectionCount > 0);
				this.deleteToolStripMenuItem.Enabled = (e.SelectionCount > 0);
				// Zoom to selection needs at least one selected entity.
				toolStripButtonZoomSelection.Enabled = (e.SelectionCount > 0);

				// Color and Line Type handling
				if (e.SelectionCount == 0)
				{
					// set the Color and LineType as the current layers ones
					UpdateColorButton();
					UpdateLineTypeButton();
				} 
				else
				{
					// Starts from the first entity's values, and any entity that differs turns
					// that value into the combination marker; later entities also differ from the
					// marker, so it stays. For example, colors 1, 1 and 5 give COLOR_COMBINATION.
					// Layer color and line type are merged the same way for the ByLayer previews.
					System.Collections.Generic.List<Entity> selectedEntities = drawing.GetSelectedList();
					int color = selectedEntities[0].Color;
					int lineType = selectedEntities[0].LineType;
					int layerColor = selectedEntities[0].Layer.Color;
					int layerLineType = selectedEntities[0].Layer.LineTypeIndex;

					foreach (Entity ent in selectedEntities)
					{
						if (ent.Color != color)
						{
							color = DXFspec.COLOR_COMBINATION;
						}
						if (ent.LineType != lineType)
						{
							lineType = DXFspec.LINETYPE_COMBINATION;
						}
						if (ent.Layer.Color != layerColor)
						{
							layerColor = DXFspec.COLOR_COMBINATION;
						}
						if (ent.Layer.LineTypeIndex != layerLineType)
						{
							layerLineType = DXFspec.LINETYPE_COMBINATION;
						}
					}
					UpdateColorButton(color, layerColor);
					UpdateLineTypeButton(lineType, layerLineType);
				}
				updatePropertyGrid();
			} //end try

			catch (Exception exc)
			{
				Utils.ShowError(string.Format(Settings.GetString("ErrorShowProperties"), e.SelectionCount, exc.Message), exc);
			} //end catch

		}

		/// <summary>
		/// Fills the selection combo with one item per runtime entity type, each holding the
		/// property tables of its entities. For example, two lines and a circle give an "all" item
		/// with three tables first, then a line item with two tables and a circle item with one.
		/// </summary>
		private void updatePropertyGrid()
		{
			comboBoxSelection.Items.Clear();
			System.Collections.Generic.List<Entity> selectedEntities = drawing.GetSelectedList();
			System.Collections.Generic.List<SelectionComboItem> selectionCombo = new System.Collections.Generic.List<SelectionComboItem>();
			// put all PropertyTables in ComboBoxItems
			try
			{
				foreach (Entity ent in selectedEntities)
				{
					bool typeFound = false;
					// is dervived type one that is already in the list
					foreach (SelectionComboItem sel in selectionCombo)
					{
						// Items are matched by exact runtime type, so a derived type gets its own
						// item.
						if (sel.EntityType == ent.GetType())
						{
							sel.AddPropertyTable(ent.GetProperties(drawing.LineTypes, false));
							typeFound = true;
							break;
						}
					}
					if (!typeFound)
					{
						SelectionComboItem item = new SelectionComboItem(ent.EntityType, ent.GetType());
						item.AddPropertyTable(ent.GetProperties(drawing.LineTypes, false));
						selectionCombo.Add(item);
					}
				} //end foreach
				// Add the all combination item
				if (selectionCombo.Count > 1)
				{
					SelectionComboItem item = new SelectionComboItem(Settings.GetString("SelectionAll"), null);
					foreach (Entity ent in selectedEntities)
					{
						item.AddPropertyTable(ent.GetProperties(drawing.LineTypes, false));
					}
					selectionCombo.Insert(0, item);
				}

				// Add the ComboBoxItems to the ComboBox
				comboBoxSelection.Items.AddRange(selectionCombo.ToArray());
				// Selecting index 0 raises SelectedIndexChanged, which loads the grid; with
				// nothing selected, the grid is emptied here instead.
				if (comboBoxSelection.Items.Count > 0)
					comboBoxSelection.SelectedIndex = 0;
				else
				{
					propertyGrid.SelectedObjects = null;
					propertyGrid.Refresh();
				}
			}	//end try

			catch (Exception exc)
			{
				Utils.ShowError(string.Format(Settings.GetString("ErrorShowProperties") + " [updatePropertyGrid]", selectedEntities.Count, exc.Message), exc);
			} //end catch

		}

		private void comboBoxSelection_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The item's tables become the grid's objects, so one edit applies to every entity in
			// that group.
			this.propertyGrid.SelectedObjects = ((SelectionComboItem) comboBoxSelection.SelectedItem).Tables;
			this.propertyGrid.Refresh();
		}

		private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			this.viewAreaMain.ScrollHorizontal(e.NewValue, e.Type);
		}

		private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			this.viewAreaMain.ScrollVertical(e.NewValue, e.Type);
		}

		/// <summary>
		/// Main view zoom goes to status panel 2 and magnify zoom goes to the pane label, both with
		/// three decimals; zoom changes from other views are ignored.
		/// </summary>
		public void ZoomValueChanged(object sender, ZoomValueChangeEventArgs e)
		{
			if (e.Type == ViewAreaType.Main)
			{
				SetStatusText(2, string.Format("{0}: {1}", Settings.GetString("Zoom"), e.NewValue.ToString("f3")));
			} //end if
			else if (e.Type == ViewAreaType.MagnifyWindow)
			{
				this.labelMagnifyWindowZoom.Text = string.Format("{0}: {1}", Settings.GetString("Zoom"), e.NewValue.ToString("f3"));
			} //end else if
		}

		#region "Progress Bar code"

		/// <summary>
		/// Stored in the progress bar's Tag to record which kind of file a load or save is
		/// handling.
		/// </summary>
		public enum ProgressBarUsage
		{
			XML,
			DXF
		}

		#endregion

		#region "WndProc Overrides"

		/// <summary>
		/// Converter progress arrives in WParam. During a DXF load it fills the first 70 percent of
		/// the bar: 45 gives ceil(31.5) = 32. Otherwise it is shifted up by 30: 45 gives 32 + 30 =
		/// 62. The position only moves forward, so a repeated or smaller value is dropped.
		/// </summary>
		protected override void OnNotifyMessage(Message m)
		{
				int value;
			if (m.Msg == (int)DXFspec.WinMessage.WM_PROGRESS)
			{
				if (loadingDXF)
				{
					value = (int) Math.Ceiling(m.WParam.ToInt32() * .7);
					if (value > progressBar.Position)
					{
						progressBar.Position = value;
						// Update paints the bar immediately instead of waiting for a later paint
						// message.
						progressBar.Update();
						Console.WriteLine(progressBar.Position.ToString());
					}
				}
				else
				{
					value = (int) Math.Ceiling(m.WParam.ToInt32() * .7) + 30;
					if (value > progressBar.Position)
					{
						progressBar.Position = value;
						progressBar.Update();
						Console.WriteLine(progressBar.Position.ToString());
					}
				}
			}
		}

		#endregion

		#region "PropertyGrid Changed"

		/// <summary>
		/// Turns grid edits into undoable actions: the old entity data is captured before the
		/// tables write back, then an EditAction holds the selected entities together with those
		/// old values.
		/// </summary>
		private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if (drawing != null)
			{
				ArrayList newValues = new ArrayList();
				ArrayList oldValues = new ArrayList();
				foreach (Entity ent in drawing.GetSelectedList())
				{
					// This must come before UpdateEntity, which changes the entities.
					oldValues.Add(ent.GetEntityData());
				}

				foreach (PropertyTable table in propertyGrid.SelectedObjects)
				{
					// Each table writes its values into its entity, given the drawing's line
					// types.
					table.UpdateEntity(drawing.LineTypes);
					newValues.Add(table);
				}
				// The count in the caption is the number of selected entities, taken from
				// oldValues.
				drawing.AddUserAction(new EditAction(new ArrayList(drawing.GetSelectedList()), 
					oldValues, 
					string.Format(Settings.GetString("EntityPropertyChanged"), oldValues.Count)));					
				drawing.RepaintAttachedViews();
				// The grid is given the same tables again, which refreshes it after the
				// write-back.
				propertyGrid.SelectedObjects = newValues.ToArray();
			}
		}

		#endregion

		#region Register & Unregister ComObject

		/// <summary>
		/// Called during COM registration with the class's key under HKEY_CLASSES_ROOT. It adds a
		/// Control subkey, which lets the class appear in ActiveX control containers, and a
		/// CodeBase value giving the assembly's location so COM can load it from there.
		/// </summary>
		[ComRegisterFunction()]
		public static void RegisterClass(string key)
		{
			// Strip off HKEY_CLASSES_ROOT\ from the passed key as I don't need it
			StringBuilder sb = new StringBuilder(key);
			sb.Replace(@"HKEY_CLASSES_ROOT\", "");

			// Open the CLSID\{guid} key for write access
			RegistryKey k = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true); 
            
			// And create the 'Control' key - this allows it to show up in
			// the ActiveX control container 
			RegistryKey ctrl = k.CreateSubKey("Control"); 
			ctrl.Close(); 

			// Next create the CodeBase entry - needed if not string named and GACced.
			RegistryKey inprocServer32 = k.OpenSubKey("InprocServer32", true); 
			inprocServer32.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase); 
			inprocServer32.Close(); 

			// Finally close the main key 
			k.Close(); 
		} 

		/// <summary>
		/// Called during unregistration; the false argument means a missing Control subkey raises
		/// no error.
		/// </summary>
		[ComUnregisterFunction()]
		public static void UnregisterClass(string key)
		{
			// Strip off HKEY_CLASSES_ROOT\ from the passed key as I don't need it
			StringBuilder sb = new StringBuilder(key);
			sb.Replace(@"HKEY_CLASSES_ROOT\", "");
			
			// Open sub keys with Write access
			RegistryKey k = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true); 

			k.DeleteSubKey("Control", false); 

			// Delete the key CodeBase
			k.OpenSubKey("InprocServer32", true); 
			k.DeleteSubKey("CodeBase", false); 
			k.Close(); 
		}


		#endregion

		/// <summary>
		/// Runs whether the user or UpdateLayerList picks the layer. The active layer changes, the
		/// previews follow, Drawing.IncDrawPenStamp is called, and selected entities take the
		/// current color and line type; the views repaint only when an entity changed.
		/// </summary>
		private void comboBoxActiveLayer_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (drawing != null)
			{
				drawing.SetActiveLayer((Layer) comboBoxActiveLayer.SelectedItem);
				UpdateColorButton();
				UpdateLineTypeButton();
				Drawing.IncDrawPenStamp();
				if (drawing.UpdateSelectedEntitiesColor(drawing.CurrentColor) ||
					drawing.UpdateSelectedEntitiesLineType(drawing.CurrentLineType))
				{
					drawing.RepaintAttachedViews();
				}

			}
		}

		private void toolStripButtonLayers_Click(object sender, System.EventArgs e)
		{
			if (drawing != null)
			{
				FormLayerManager formLayerManager = new FormLayerManager(drawing);
				DialogResult result = formLayerManager.ShowDialog();
				// OK and Retry both apply the dialog's layer changes, and Retry also repaints
				// every view.
				if (result == DialogResult.OK ||
					result == DialogResult.Retry)
				{
					// If several layers are active, the last one in the list becomes the drawing's
					// active layer.
					foreach (Layer l in drawing.Layers)
					{
						if (l.Active)
						{
							drawing.SetActiveLayer(l);
						}
					}
					UpdateLayerList();
					Drawing.IncDrawPenStamp();
					if (result == DialogResult.Retry)
						drawing.RepaintAttachedViews();
				}			
			}
		}

		private void toolStripButtonColor_Click(object sender, System.EventArgs e)
		{
			if (drawing != null)
			{
				// The dialog starts at the current color and is also given the active layer's
				// color.
				FormDialogColor formDialogColor = new FormDialogColor(drawing.CurrentColor, drawing.ActiveLayer.Color);
				// Nothing happens when the dialog returns the color that is already current.
				if (formDialogColor.ShowDialog() == DialogResult.OK &&
					drawing.CurrentColor != formDialogColor.ColorIndex)
				{
					drawing.CurrentColor = formDialogColor.ColorIndex;
					UpdateColorButton();
					Drawing.IncDrawPenStamp();
					if (drawing.UpdateSelectedEntitiesColor(drawing.CurrentColor))
					{
						drawing.RepaintAttachedViews();
					}
				}			
			}

		}

		private void toolStripButtonLineType_Click(object sender, System.EventArgs e)
		{
			if (drawing != null)
			{
				FormLineTypeDialog formLineTypeDialog = new FormLineTypeDialog(drawing.LineTypes, drawing.CurrentLineType, drawing.ActiveLayer);
				if (formLineTypeDialog.ShowDialog() == DialogResult.OK &&
					drawing.CurrentLineType != formLineTypeDialog.LineTypeIndex)
				{
					drawing.CurrentLineType = formLineTypeDialog.LineTypeIndex;
					UpdateLineTypeButton();
					Drawing.IncDrawPenStamp();
					if (drawing.UpdateSelectedEntitiesLineType(drawing.CurrentLineType))
					{
						drawing.RepaintAttachedViews();
					}
				}
			}
		}

		/// <summary>
		/// Previews the drawing's current color against the active layer's color.
		/// </summary>
		private void UpdateColorButton()
		{
			UpdateColorButton(drawing.CurrentColor, drawing.ActiveLayer.Color);
		}

		/// <summary>
		/// Renders a 75 by 18 icon: a 14-pixel swatch at (2,2) with a black border, and the label
		/// from x 18, centred on y 9. ByLayer takes the swatch color from the layer, ByBlock shows
		/// white, and other indexes show their palette color. A combination index leaves the icon
		/// white, and a ByLayer entity on mixed layers gets the text but no swatch.
		/// </summary>
		private void UpdateColorButton(int colorIndex, int layerColor)
		{
			string cText;
			Color color = Color.White;
			bool draw = true;

			if (colorIndex == DXFspec.COLOR_BYLAYER)
			{
				cText = Settings.GetString("ByLayer");
				if (layerColor != DXFspec.COLOR_COMBINATION)
				{
					color = DXFspec.CADcolor[layerColor];
				}
				else
				{
					draw = false;
				}				
			}
			else if (colorIndex == DXFspec.COLOR_BYBLOCK)
			{
				cText = Settings.GetString("ByBlock");
				color = DXFspec.CADcolor[DXFspec.COLOR_WHITE];
			}
			else
			{
				cText = Settings.GetString("Color") + " " + colorIndex.ToString();
				if (colorIndex != DXFspec.COLOR_COMBINATION)
				{
					color = DXFspec.CADcolor[colorIndex];
				}
				else
				{
					draw = false;
				}				
			}

			Bitmap toolStripButtonIcon = new Bitmap(75, 18);
			Graphics graphic = Graphics.FromImage(toolStripButtonIcon);
			graphic.FillRectangle(Brushes.White, graphic.ClipBounds);
			
			if (colorIndex != DXFspec.COLOR_COMBINATION)
			{
				if (draw)
				{
					Pen pen = new Pen(Color.Black);
					Rectangle rect = new Rectangle(2, 2, 14, 14);
					graphic.FillRectangle(new SolidBrush(color), rect);
					graphic.DrawRectangle(pen, rect);
				}
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Center;
				graphic.DrawString(cText, this.Font, Brushes.Black, new PointF(18, 9), sf);
			}
			graphic.Flush();
			toolStripButtonColor.Image = toolStripButtonIcon;			
		}

		/// <summary>
		/// Previews the drawing's current line type against the active layer's line type.
		/// </summary>
		private void UpdateLineTypeButton()
		{
			UpdateLineTypeButton(drawing.CurrentLineType, drawing.ActiveLayer.LineTypeIndex);
		}

		/// <summary>
		/// Works like the color icon, at 135 by 18: a sample line from (2,9) to (60,9) in the line
		/// type's pen, and the name in a 65-pixel box from x 70, cut with an ellipsis and never
		/// wrapped. ByBlock uses the first line type, a combination leaves the icon white, and
		/// ByLayer on mixed layers shows text only.
		/// </summary>
		private void UpdateLineTypeButton(int lineTypeIndex, int layerLineType)
		{
			string text = "";
			LineType lineType = null;
			bool draw = true;

			if (lineTypeIndex == DXFspec.LINETYPE_BYLAYER)
			{
				text = Settings.GetString("ByLayer");
				if (layerLineType != DXFspec.LINETYPE_COMBINATION)
				{
					lineType = drawing.LineTypes[layerLineType];
				}
				else
				{
					draw = false;
				}
			}
			else if (lineTypeIndex == DXFspec.LINETYPE_BYBLOCK)
			{
				text = Settings.GetString("ByBlock");
				lineType = drawing.LineTypes[0];
			}
			else if (lineTypeIndex != DXFspec.LINETYPE_COMBINATION)
			{
				lineType = drawing.LineTypes[lineTypeIndex];
				text = lineType.Name;
			}
			else
			{
				draw = false;
			}

			Bitmap toolStripButtonIcon = new Bitmap(135, 18);
			Graphics graphic = Graphics.FromImage(toolStripButtonIcon);
			graphic.FillRectangle(Brushes.White, graphic.ClipBounds);
			
			if (lineTypeIndex != DXFspec.LINETYPE_COMBINATION)
			{
				if (draw)
				{
					Pen pen = lineType.Pen;
					graphic.DrawLine(pen, 2, 9, 60, 9);
				}
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Center;
				sf.Trimming = StringTrimming.EllipsisPath;
				sf.FormatFlags = StringFormatFlags.NoWrap;
				graphic.DrawString(text, this.Font, Brushes.Black, new Rectangle(70, 0, 65, 17), sf);
			}
			graphic.Flush();
			toolStripButtonLineType.Image = toolStripButtonIcon;			
		}

		private void userReferencePDFFileToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			string fileName = Settings.applicationDirectory + @"\..\doc\User Reference.pdf";

			try
			{
				System.Diagnostics.Process.Start(fileName);
			}
			catch (Exception exc)
			{
				System.Windows.Forms.MessageBox.Show("User Reference at location [" + fileName + "] could not be opened: " + exc.Message);
			}
		}

		private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			FormAbout formAbout = new FormAbout();
			formAbout.ShowDialog();
		}

		/// <summary>
		/// Before any drawing exists the right-hand panes are collapsed, and the checks set here
		/// are what Initialize later turns into visible panes.
		/// </summary>
		private void EditorControl_Load(object sender, System.EventArgs e)
		{
			splitContainerTopLevel.Panel2Collapsed = true;

			propertiesToolStripMenuItem.Checked = true;
			birdViewToolStripMenuItem.Checked = true;
			magnifyWindowToolStripMenuItem.Checked = false;

			// Only the magnify pane is collapsed: Mono, unlike .NET, does not reopen the other
			// panel, so a collapsed properties pane would stay hidden under the magnify window.
			splitContainerRightBottom.Panel2Collapsed = true;
			splitContainerRight.Panel1Collapsed = true;

			// The command-line file opens last, after the panes are set up, because opening it
			// runs Initialize.
			ResolveCommandLine();
		}

		/// <summary>
		/// Returns whether the caller may go on to replace the drawing: true when there is no
		/// drawing, when it is unmodified, or when the user chose No or saved it.
		/// </summary>
		public bool SaveModified()
		{
			if (drawing != null)
			{
				if (drawing.Modified)
				{
					// Ask the user to save
					DialogResult result = MessageBox.Show(Settings.GetString("SaveModified"), 
						Settings.GetString("Question"), 
						MessageBoxButtons.YesNoCancel, 
						MessageBoxIcon.Question);
					if (result == DialogResult.Yes)
					{
						// Yes saves by the same route as Save, including the Save As dialog for a
						// drawing that has never been saved. A cancelled or failed save leaves the
						// drawing modified, and the caller stops.
						this.saveToolStripMenuItem_Click(this, null);
						return !drawing.Modified;
					}
					else if (result == DialogResult.Cancel)
					{
						return false;
					}
					return true; // if the result is no, we won't save
				}
				else
				{
					return true;
				}
			}

			return true;
	
		}

		/// <summary>
		/// A null caption means there is nothing to undo, so both controls are disabled and the
		/// menu text falls back to the bare Undo string. Otherwise the tooltip and the menu read
		/// "Undo - caption".
		/// </summary>
		private void updateUndoButton()
		{
			string text = drawing.GetUndoCaption();

			if (text == null)
			{
				toolStripButtonUndo.Enabled = false;
				toolStripButtonUndo.ToolTipText = "";

				undoToolStripMenuItem.Enabled = false;
				undoToolStripMenuItem.Text = Settings.GetString("Undo");
			}
			else
			{
				toolStripButtonUndo.Enabled = true;
				toolStripButtonUndo.ToolTipText = string.Format("{0} - {1}", Settings.GetString("Undo"), text);

				undoToolStripMenuItem.Enabled = true;
				undoToolStripMenuItem.Text = string.Format("{0} - {1}", Settings.GetString("Undo"), text);
			}
		}

		/// <summary>
		/// Mirror of updateUndoButton for redo.
		/// </summary>
		private void updateRedoButton()
		{
			string text = drawing.GetRedoCaption();

			if (text == null)
			{
				toolStripButtonRedo.Enabled = false;
				toolStripButtonRedo.ToolTipText = "";

				redoToolStripMenuItem.Enabled = false;
				redoToolStripMenuItem.Text = Settings.GetString("Redo");
			}
			else
			{
				toolStripButtonRedo.Enabled = true;
				toolStripButtonRedo.ToolTipText = string.Format("{0} - {1}", Settings.GetString("Redo"), text);

				redoToolStripMenuItem.Enabled = true;
				redoToolStripMenuItem.Text = string.Format("{0} - {1}", Settings.GetString("Redo"), text);
			}
		}

		/// <summary>
		/// Cancels the active tool from the context menu; with no tool it does nothing.
		/// </summary>
		private void toolStripMenuItemToolFinish_Click(object sender, EventArgs e)
		{
			if (viewAreaMain.ActiveTool != null)
				viewAreaMain.ActiveTool.Cancel();
		}

		/// <summary>
		/// The document name is the source file, which is null for an unsaved drawing. The options
		/// dialog gets the drawing, the print area, the document, the main view's visible rectangle
		/// and the parent form's bounds; only OK prints, which raises PrintPage.
		/// </summary>
		private void printToolStripMenuItem_Click(object sender, EventArgs e)
		{
			printDocument.DocumentName = drawing.SourceFile;
			printArea.CurrentDrawing = drawing;
			FormPrintOptions fpo = new FormPrintOptions(drawing, printArea, printDocument, viewAreaMain.GetViewRectangle(), ParentForm.DesktopBounds);
			if (fpo.ShowDialog() == DialogResult.OK)
			{
				printDocument.Print();
			} //end if
		}

		private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
			// The drawing is clipped to its model bounds converted into page coordinates and grown
			// by one unit on each side; then the clip widens to the printable area for the header.
			printArea.PrintDC = e.Graphics;
			RectangleF drawingBounds = printArea.ModelToView(printArea.PrintBounds);
			drawingBounds.Inflate(1, 1);
			e.Graphics.Clip = new Region(drawingBounds);
			drawing.Print(printArea);
			e.Graphics.Clip = new Region(printArea.PrintableArea);

			//print the header
			if (printArea.HeaderHeight > 0)
			{
				GraphicsPath path = new GraphicsPath();
				// The header's em size is HeaderHeight divided by 1.5 and truncated to an int, so
				// 25 gives 16; style 0 is regular, and the text starts at the header margins from
				// the printable area's top left.
				path.AddString(printArea.HeaderText, FontFamily.GenericSerif, 0, (int) (printArea.HeaderHeight / 1.5f), new PointF(printArea.PrintableArea.Left + printArea.HeaderMarginX, printArea.PrintableArea.Top + printArea.HeaderMarginY), StringFormat.GenericDefault);
				e.Graphics.FillPath(Brushes.Black, path);
			}
		}

		/// <summary>
		/// Keeps the layer combo in step with layers added to or removed from the drawing.
		/// </summary>
		private void drawing_LayerListChange(object sender, EventArgs e)
		{
			UpdateLayerList();
		}
	}
}
