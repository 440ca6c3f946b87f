using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using DXFEditor.Entities;
using Framework.Controls;

namespace DXFEditor
{
	/// <summary>
	/// Raised with plain EventArgs; the handler type carries no data.
	/// </summary>
	public delegate void DrawingModifiedEventHandler(object sender, EventArgs e);

	public class Drawing
	{
		// Used for import progress bar statistics
		public static int CurrentEntityNumber;
		public static int TotalEntities;

		/// <summary>
		/// Source file for drawing.
		/// </summary>
		private string sourceFile;
		
		/// <summary>
		/// List of Layer objects containing user entities per layer.
		/// </summary>
		private LayerList layerList;

		/// <summary>
		/// List of predefined Block items with composite entities.
		/// </summary>
		private BlockList blockList;

		/// <summary>
		/// List of predefined Stroke patterns.
		/// </summary>
		private LineTypeList lineTypeList;

		/// <summary>
		/// Total bounding rectangle of the drawing
		/// </summary>
		private RectangleF drawingBounds;

		/// <summary>
		/// Currently active layer; new entities are added to this layer.
		/// </summary>
		private Layer activeLayer;

		/// <summary>
		/// Optional project name, used for print headers.
		/// </summary>
		private string projectName;

		/// <summary>
		/// Attached viewareas.
		/// </summary>
		private SortedList attachedViews;

		/// <summary>
		/// Legend entities that are added to the drawing.
		/// </summary>
		private ArrayList legendEntities;

		/// <summary>
		/// Currently selected color.
		/// </summary>
		private int currentColor;

		/// <summary>
		/// Currently selected line type.
		/// </summary>
		private int currentLineType;

		/// <summary>
		/// Modified status of drawing.
		/// </summary>
		private bool modified;

		/// <summary>
		/// Drawing is derived from a DXF file.
		/// </summary>
		private bool isDXFSource;

		/// <summary>
		/// List of actions that can be undone or redone.
		/// </summary>
		private ArrayList userActions;

		/// <summary>
		/// Index in user action list. This indicates what teh last action is.
		/// </summary>
		private int userActionIndex;

		/// <summary>
		/// Test proc to see if pen is still OK to draw with
		/// </summary>
		public static int DrawTest = 0;

		/// <summary>
		/// Each (new) view gets a unique stamp number. If the stamp for a pen does the align, the pen is
		/// updated.
		/// </summary>
		public static int DrawPenStamp = 0;

		/**************************************************/

		/// <summary>
		/// Default constructor; used for new drawings
		/// </summary>
		public Drawing()
		{
			layerList=new LayerList();
			blockList=new BlockList();

			lineTypeList=new LineTypeList();
			drawingBounds=new RectangleF(0,0,1000,1000);

			// The order sets the line type indices: 0 Solid, 1 Dash, 2 DashDot, 3 Dot.
			lineTypeList.Add(new LineType(System.Drawing.Drawing2D.DashStyle.Solid));
			lineTypeList.Add(new LineType(System.Drawing.Drawing2D.DashStyle.Dash));
			lineTypeList.Add(new LineType(System.Drawing.Drawing2D.DashStyle.DashDot));
			lineTypeList.Add(new LineType(System.Drawing.Drawing2D.DashStyle.Dot));
			
			Layer defaultLayer=new Layer("Default",this);
			layerList.Add(defaultLayer);
			// This runs after layerList.Add, so the default layer is the only layer and ends up
			// the only active one.
			SetActiveLayer(defaultLayer);
			attachedViews=new SortedList();
			
			currentColor=DXFspec.COLOR_BYLAYER;
			currentLineType=DXFspec.LINETYPE_BYLAYER;
			modified=false;
			isDXFSource=false;

			userActions=new ArrayList();
			// -1 means there is no action to undo.
			userActionIndex=-1;

			legendEntities=new ArrayList();
			projectName=null;
		}

		/// <summary>
		/// Constructor using a file or import source.
		/// </summary>
		public Drawing(string inputFile, string srcFile, XpProgressBar progressBar)
		{
			sourceFile=srcFile;
			layerList=new LayerList();
			blockList=new BlockList();
			
			lineTypeList=new LineTypeList();
			lineTypeList.Add(new LineType(System.Drawing.Drawing2D.DashStyle.Solid));
			lineTypeList.Add(new LineType(System.Drawing.Drawing2D.DashStyle.Dash));
			lineTypeList.Add(new LineType(System.Drawing.Drawing2D.DashStyle.DashDot));
			lineTypeList.Add(new LineType(System.Drawing.Drawing2D.DashStyle.Dot));

			attachedViews=new SortedList();

			if (inputFile!="") 
			{
				XmlDocument doc=new XmlDocument();
				doc.Load(inputFile);
				LoadFromStream(doc.DocumentElement, progressBar);
			}

			// An import reads a converted file that differs from srcFile, and that difference
			// marks the drawing as DXF-derived. An empty inputFile loads nothing and leaves
			// activeLayer null.
			isDXFSource=(inputFile!=srcFile);

			currentColor=DXFspec.COLOR_BYLAYER;
			currentLineType=DXFspec.LINETYPE_BYLAYER;
			modified=false;
			userActions=new ArrayList();
			userActionIndex=-1;
			legendEntities=new ArrayList();
		}

		/// <summary>
		/// Set layer to be new active layer, adding new entities to this layer.
		/// </summary>
		public void SetActiveLayer(Layer newActiveLayer)
		{
			// At most one layer is flagged Active at a time.
			foreach (Layer layer in layerList) 
			{
				layer.Active=false;
			}
			newActiveLayer.Active=true;
			activeLayer=newActiveLayer;
		}


		/// <summary>
		/// Find an entity in this drawing that is closest to the specified point.
		/// </summary>
		/// <param name="point">Specified point.</param>
		/// <param name="view">View context.</param>
		/// <param name="entity">Reference of the entity found.</param>
		/// <returns>Square distance of point to found entity, -1 if not found.</returns>
		public int HitTest(Point point, ViewArea view, out Entity entity) 
		{
			entity=null;

			foreach (Layer layer in layerList) 
			{
				// Hidden layers are not tested, so when nothing hits, entity is null.
				int dist=layer.Visible ? layer.HitTest(point, view, out entity) : -1;
				// The first visible layer in list order that has a hit wins; closer entities in
				// later layers are not compared.
				if (dist>-1) 
				{
					return(dist);
				}
			}
			return(-1);
		}

		/// <summary>
		/// Select all entities within or crossing the specified rectangle.
		/// </summary>
		/// <param name="rectangle">Selection rectangle.</param>
		/// <param name="view">View context.</param>
		/// <param name="shift">Shift key is down.</param>
		/// <param name="crossing">Crossing selection.</param>
		/// <returns>True if something selected.</returns>
		public bool PerformSelection(RectangleF rectangle, ViewArea view, bool shift, bool crossing) 
		{
			EntityList affectedEntities=new EntityList();
			foreach (Layer layer in layerList) 
			{
				if (layer.CanSelect) 
				{
					affectedEntities.AddRange(layer.GetAffectedEntities(rectangle, view, crossing));
				}
			}
			if (affectedEntities.EntityCount>0) 
			{
                // In practice, an AutoCAD-like Ctrl > toggle behavior does not work:
                // because of the time lag between the keypress and mouse selection, 
                // toggling entities using the Ctrl key is often not working.
                if (Settings.selectShiftUsage==Settings.SelectShiftUsage.Remove) 
				{
					if (shift) 
					{
						// In Remove mode, shift only subtracts the region and non-shift only adds
						// to it. The existing selection outside the region is kept either way.
						affectedEntities.UnSelectAll();
					}
					else 
					{
						affectedEntities.SelectAll();
					}
				}
				else 
				{
					if (shift) 
					{
						// In toggle mode, if any entity in the region is still unselected, the
						// whole selection is replaced by the region. If every entity in it is
						// already selected, the region is deselected instead.
						if (affectedEntities.GetSelectedList().Count<affectedEntities.EntityCount) 
						{
							UnSelectAll();
							affectedEntities.SelectAll();
						}
						else 
						{
							affectedEntities.UnSelectAll();
						}
					}
					else 
					{
						UnSelectAll();
						affectedEntities.SelectAll();
					}
				}
				return(true);
			}
			else 
			{
				return(false);
			}
		}


		/// <summary>
		/// Get list of all selected entities in drawing.
		/// </summary>
		/// <returns>List of selected entities.</returns>
		public List<Entity> GetSelectedList() 
		{
			List<Entity> list=new List<Entity>();
			foreach (Layer layer in layerList) 
			{
				list.AddRange(layer.GetSelectedList());
			}
			return(list);
		}


		/// <summary>
		/// Remove all selected entities.
		/// </summary>
		public void RemoveSelectedEntities()
		{
			List<Entity> selectedEntities=GetSelectedList();
			foreach (Entity entity in selectedEntities) 
			{
				entity.Remove();
			}
			
			// The entities are removed first and the undo action is recorded after. The list is
			// copied so that later changes to selectedEntities cannot touch the undo data.
			AddUserAction(new DeleteAction(new ArrayList(selectedEntities)));
			DoModified();
		}

		/// <summary>
		/// List of entities that contain point. Entities of active layer come first.
		/// </summary>
		public List<Entity> GetEntitiesContainingPoint(PointF point) 
		{
			List<Entity> list=new List<Entity>();
			foreach (Layer layer in layerList) 
			{
				if (layer.CanSelect) 
				{
					if (layer.Active) 
					{
						// Active layer hits go in front so they are picked first. Within the
						// group, the current layer's entities are inserted as one block at index
						// 0.
						list.InsertRange(0,layer.GetEntitiesContainingPoint(point));
					}
					else 
					{
						list.AddRange(layer.GetEntitiesContainingPoint(point));
					}
				}
			}
			return(list);
		}

		/// <summary>
		/// Update the color of all selected entities.
		/// </summary>
		/// <param name="newColorIndex">new index in color list.</param>
		/// <returns>True if something updated.</returns>
		public bool UpdateSelectedEntitiesColor(int newColorIndex) 
		{
			// First save all selected entities
			ArrayList oldEntities=new ArrayList();
			// Snapshots are taken before the layers change anything, so undo can restore the prior
			// state. Because GetSelectedList is read again after the update, both lists are
			// collected in the same layer order.
			foreach (Entity entity in GetSelectedList()) 
			{
				oldEntities.Add(entity.GetEntityData());
			}
			
			// Then update them
			bool didUpdate=false;
			foreach (Layer layer in layerList) 
			{
				if (layer.UpdateSelectedEntitiesColor(newColorIndex)) 
				{
					didUpdate=true;
				}
			}
			// Add to undolist, if entities were updated
			if (didUpdate) 
			{
				AddUserAction(
					new EditAction(new ArrayList(GetSelectedList()), oldEntities, 
								   string.Format(Settings.GetString("EntityColorChanged"), oldEntities.Count)));
			}
			return(didUpdate);
		}

		/// <summary>
		/// Update the line type of all selected entities.
		/// </summary>
		/// <param name="newLineTypeIndex">new index in line type list.</param>
		/// <returns>True if something updated.</returns>
		public bool UpdateSelectedEntitiesLineType(int newLineTypeIndex) 
		{
			// First save all selected entities
			ArrayList oldEntities=new ArrayList();
			// Snapshots are taken before the change, for the same reason as the color update.
			foreach (Entity entity in GetSelectedList()) 
			{
				oldEntities.Add(entity.GetEntityData());
			}
			
			// Then update them
			bool didUpdate=false;
			foreach (Layer layer in layerList) 
			{
				if (layer.UpdateSelectedEntitiesLineType(newLineTypeIndex)) 
				{
					didUpdate=true;
				}
			}
			// Add to undolist, if entities were updated
			if (didUpdate) 
			{
				AddUserAction(
					new EditAction(new ArrayList(GetSelectedList()), oldEntities, 
								   string.Format(Settings.GetString("EntityLineTypeChanged"), oldEntities.Count)));
			}
			return(didUpdate);
		}

		/// <summary>
		/// Unselect all entities in entitylist; remove all entities from selection buffer.
		/// </summary>
		public void UnSelectAll() 
		{
			foreach (Layer layer in layerList) 
			{
				layer.UnSelectAll();
			}
		}

		/// <summary>
		/// Draw highlited rows and columns crossing specified point.
		/// </summary>
		/// <param name="view">View context.</param>
		/// <param name="coordinates">Reference point.</param>
		public void DrawSector(ViewArea view, Point coordinates) 
		{
			foreach(Layer layer in layerList) 
			{
				if (layer.Visible) 
				{
					layer.DrawSector(view, coordinates);
				}
			}
		}


		/// <summary>
		/// Draw visible layers.
		/// </summary>
		/// <param name="view">View context.</param>
		/// <param name="invalidateRect">Drawing area in view coordinates.</param>
		/// <param name="optimized">True for quick draw.</param>
		public void Draw(ViewArea view, RectangleF invalidateRect, bool optimized) 
		{
			bool sectorsDrawn=false;

            // Performance Counter
            ViewArea.SectorEntitiesTested = 0;
        
			foreach(Layer layer in layerList) 
			{
				if (layer.Visible) 
				{
					// Sectors are drawn only once, with the first visible layer, because all
					// layers share one sector unit.
					if (Settings.DrawSectors && !sectorsDrawn) 
					{
						layer.DrawSectors(view);
                        sectorsDrawn = true;						// Should be on top of others
					}
					layer.Draw(view, invalidateRect, optimized);
				}
			}

			if (Settings.TestMode) 
			{
				// Draw drawing bouding rectangle
				Pen pen=new Pen(Color.Red);
				pen.DashStyle=System.Drawing.Drawing2D.DashStyle.DashDot;
				view.BackBuffer.DrawRectangle(pen, view.ModelToView(GetBoundingRectangle()));
			}
		}

		/// <summary>
		/// Print visible layers.
		/// </summary>
		/// <param name="printArea">Print context.</param>
		public void Print(PrintArea printArea) 
		{
			foreach(Layer layer in layerList) 
			{
				if (layer.Visible) 
				{
					layer.Print(printArea); 
				}
			}
		}

		
		/// <summary>
		/// Bounding rectangle of selected entities.
		/// </summary>
		/// <returns>Bounding rectangle in model coordinates.</returns>
		public RectangleF GetSelectionBounds() 
		{
			EntityList entityList=new EntityList();
			entityList.AddRange(GetSelectedList());
			return(entityList.GetBoundingRectangle());
		}

		/// <summary>
		/// Bounding rectangle of all entities in drawing.
		/// </summary>
		/// <returns>Bounding rectangle in model coordinates.</returns>
		public RectangleF GetBoundingRectangle() 
		{
			// Sentinels start at the extremes so the first visible layer sets them. If no layer is
			// visible, the result has X=float.MaxValue and a width of MinValue-MaxValue, so it is
			// not a valid rectangle.
			float dxLeft=float.MaxValue;
			float dxRight=float.MinValue;
			float dyTop=float.MaxValue;
			float dyBottom=float.MinValue;
			foreach(Layer layer in layerList) 
			{
				if (layer.Visible) 
				{
					RectangleF layerRect=layer.GetBoundingRectangle();
					dxLeft=Math.Min(dxLeft, layerRect.X);
					dxRight=Math.Max(dxRight, layerRect.X+layerRect.Width);
					dyTop=Math.Min(dyTop, layerRect.Y);
					dyBottom=Math.Max(dyBottom, layerRect.Y+layerRect.Height);
				}
			}
			// Example: a left edge of 10 and a right edge of 110 give a width of 100.
			return(new RectangleF(dxLeft, dyTop, dxRight-dxLeft, dyBottom-dyTop));
		}

		public Layer GetLayerByEntity(Entity entity) 
		{
			foreach (Layer layer in layerList) 
			{
				if (layer.ContainsEntity(entity)) 
				{
					return(layer);
				}
			}
			return(null);
		}


		/// <summary>
		/// Get a snapping point near the mouse cursor location.
		/// </summary>
		/// <param name="view">View context.</param>
		/// <param name="p">Specified mouse cursor location.</param>
		/// <param name="maxDistance">Maximum distance to search.</param>
		/// <param name="snapPoint">Optional snaping point.</param>
		/// <param name="type">Type of snaping point.</param>
		/// <param name="ent">Entity whose object/endpoint is being snapped.</param>
		/// <returns>True if a snap point was found.</returns>
		public bool GetSnapPoint(ViewArea view, PointF p, float maxDistance, 
			out PointF snapPoint, out SnapPointType type, out Entity ent) 
		{
			foreach (Layer layer in layerList) 
			{
				if (layer.CanSnap && layer.GetSnapPoint(view, p, maxDistance, out snapPoint, out type, out ent)) 
				{
					return(true);
				}
			}
			type=SnapPointType.None;
			snapPoint=new PointF(0,0);
			ent=null;
			return(false);
		}

		/// <summary>
		/// Attach an additional view area to this drawing; add view to views-array.
		/// </summary>
		/// <param name="view">View to attach.</param>
		public void AttachView(ViewArea view) 
		{
			// SortedList.Add throws on a duplicate key, so only one view of each ViewAreaType can
			// be attached.
			attachedViews.Add(view.Type, view);
			view.CurrentDrawing=this;
		}

		/// <summary>
		/// Get all attached views.
		/// </summary>
		public ArrayList GetAllViews() 
		{
			return(new ArrayList(attachedViews.Values));
		}

		/// <summary>
		/// Repaint all attached views.
		/// </summary>
		public void RepaintAttachedViews() 
		{
            Console.WriteLine("RepaintAttachedViews()");

            foreach (ViewArea view in attachedViews.Values)
            {
                // Only views that have an active tool are painted.
                if (view.ActiveTool != null) 
                {
                    view.DoPainting();
                }
            }
		}

		/// <summary>
		/// Refresh the bird view zoom window.
		/// </summary>
		public void RefreshBirdView() 
		{
			// The SortedList indexer returns null for a missing key, so a view that is not
			// attached reads as null rather than throwing.
			ViewArea birdView=(ViewArea)attachedViews[ViewAreaType.Bird];
			ViewArea mainView=(ViewArea)attachedViews[ViewAreaType.Main];

			if (birdView!=null && birdView.ActiveTool!=null) 
			{
				(birdView.ActiveTool as Tools.ToolBirdView).UpdateZoomWindow(mainView.ViewToModel(mainView.ClientRectangle));
			}
		}

		/// <summary>
		/// Get range of visible sectors that have entities in them, crossing specified rectangle.
		/// </summary>
		/// <param name="rect">Specified rectangle.</param>
		/// <param name="start">Starting sector Point.</param>
		/// <param name="end">Last sector Point.</param>
		/// <param name="sectorRect">Bounding rectangle of found sectors.</param>
		public void GetAffectedSectors(RectangleF rect, out Point start, out Point end, out RectangleF sectorRect) 
		{
			// We only calculate sectors in first visible layer, not for each layer;
			// All layers use the same sector unit.
			if (layerList.Count>0) 
			{
				layerList[0].GetAffectedSectors(rect, out start, out end, out sectorRect);
				return;
			}
			start=new Point(0,0);
			end=new Point(0,0);
			sectorRect=new Rectangle(0,0,0,0);
		}


		/// <summary>
		/// Load from DXF Editor XML stream.
		/// </summary>
		/// <param name="root">Root element.</param>
		/// <param name="progressBar">Progress bar, as import can take a while.</param>
		public void LoadFromStream(XmlElement root, XpProgressBar progressBar) 
		{
			if (root.Name!="DXFEditorDrawing") 
			{
				throw(new Exception(Settings.GetString("InvalidFileFormat")));
			}
			
			if (root.Attributes["entityCount"]!=null) 
			{
				// TotalEntities and CurrentEntityNumber are static, so they are shared by all
				// Drawing instances while a load is running.
				TotalEntities=int.Parse(root.Attributes["entityCount"].Value);
			}
			if (root.Attributes["projectName"]!=null) 
			{
				projectName=root.Attributes["projectName"].Value;
			}

			// Bounds rectangle
			CurrentEntityNumber=0;
			XmlNode node=root["bounds"];
			if (root["bounds"]!=null) 
			{
				// The bounds element must hold two point children, top-left first and then
				// bottom-right, in the order SaveToStream writes them.
				PointF p1=Entity.LoadPointFromStream(node.ChildNodes[0]);
				PointF p2=Entity.LoadPointFromStream(node.ChildNodes[1]);
				drawingBounds=new RectangleF(p1.X, p1.Y, p2.X-p1.X, p2.Y-p1.Y);
			}

			// Load line types
			if (root["lineTypes"]!=null) 
			{
				LineType type;
				foreach (XmlNode typeNode in root["lineTypes"].ChildNodes) 
				{
					// Line types whose names already exist, such as the four built-ins added by
					// the constructor, are skipped and not duplicated.
					type=new LineType(System.Drawing.Drawing2D.DashStyle.Solid);
					type.LoadFromStream(typeNode);
					if (lineTypeList.GetLineTypeIndex(type.Name)==-1) 
					{
						lineTypeList.Add(type);		// Add only new
					}
				}
			}
			Console.WriteLine("Line types read: "+lineTypeList.Count);
			
			// Read blocks
			if (root["blocks"]!=null) 
			{
				// Blocks are read before layers so that the block references in layers can resolve
				// against blockList. Within this loop, a block can only refer to blocks loaded
				// before it.
				Block block;
				foreach (XmlNode blockNode in root["blocks"].ChildNodes) 
				{
					block=new Block();
					block.LoadFromStream(blockNode, lineTypeList, blockList, progressBar);
					blockList.Add(block);
				}
			}
			Console.WriteLine("Blocks read: "+blockList.Count);
			Console.WriteLine("Entities read: "+CurrentEntityNumber+" out of "+TotalEntities);
			
			// Read layers
			if (root["layers"]!=null) 
			{
				Layer layer;
				foreach (XmlNode layerNode in root["layers"].ChildNodes) 
				{
					// The layer name comes from the stream; the empty name is only a placeholder.
					layer=new Layer("", this);
					layer.LoadFromStream(layerNode, lineTypeList, blockList, progressBar);
					layerList.Add(layer);
				}
			}
			Console.WriteLine("Layers read: "+layerList.Count);
			Console.WriteLine("Entities read: "+CurrentEntityNumber+" out of "+TotalEntities);
			// If the stream has no layers, activeLayer stays null, because this constructor adds
			// no default layer.
			if (layerList.Count>0) 
			{
				SetActiveLayer(layerList[0]);
			}
		}

		/// <summary>
		/// Write to DXF Editor XML stream.
		/// </summary>
		/// <param name="progressBar">Progress bar, as export can take a while.</param>
		public void SaveToStream(XmlTextWriter writer, XpProgressBar progressBar) 
		{
			CurrentEntityNumber=0;
			// This must be counted before writing so the entityCount attribute matches what a
			// later load reports as progress.
			TotalEntities=layerList.EntityCount+blockList.EntityCount;
			
			writer.WriteComment("This file contains a DXF Editor drawing data");
			writer.WriteStartElement("DXFEditorDrawing");
			writer.WriteAttributeString("entityCount", TotalEntities.ToString());
			
			if (projectName!=null) 
			{
				writer.WriteAttributeString("projectName", projectName);
			}
			// Write bounds rectangle
			writer.WriteStartElement("bounds");
			// Saving recomputes the bounds from the visible layers and also overwrites the stored
			// drawingBounds.
			drawingBounds=GetBoundingRectangle();
			Entity.SavePointToStream(writer, drawingBounds.Location);
			Entity.SavePointToStream(writer, new PointF(drawingBounds.Right, drawingBounds.Bottom));
			writer.WriteEndElement();
			
			// Write out line types
			writer.WriteStartElement("lineTypes");
			LineType type;
			for (int i=0; i<lineTypeList.Count; i++) 
			{
				type=lineTypeList[i]; 
				type.SaveToStream(writer);
			}
			writer.WriteEndElement();

			// Write blocks
			writer.WriteStartElement("blocks");
			// Blocks are written before layers to match the load order that block references need.
			foreach (Block block in blockList) 
			{
				block.SaveToStream(writer, lineTypeList, progressBar);
			}
			writer.WriteEndElement();

			// Write layers
			writer.WriteStartElement("layers");
			foreach (Layer layer in layerList) 
			{
				layer.SaveToStream(writer, lineTypeList, progressBar);
			}
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		public static void IncDrawPenStamp() 
		{
			// DrawPenStamp wraps to 0 once it passes 10000, so it stays in the range 0..10000.
			if (++DrawPenStamp>10000) 
			{	// When stamps becomes a lage number, reset it
				DrawPenStamp=0;
			}
		}

		/// <summary>
		/// Raise Modified event.
		/// </summary>
		public void DoModified() 
		{
			// The event fires only on the transition to modified, not on every edit.
			if (modified==false) 
			{
				modified=true;
				if (ModifiedEvent!=null) 
				{
					ModifiedEvent(this,null);
				}
			}
		}

		/// <summary>
		/// Get attached viewarea of a specified type.
		/// </summary>
		/// <param name="type">View type.</param>
		/// <returns>ViewArea.</returns>
		public ViewArea GetAttachedView(ViewAreaType type) 
		{
			return((ViewArea)attachedViews[type]);
		}

		/// <summary>
		/// Find layer using name.
		/// </summary>
		/// <param name="name">Specified name.</param>
		/// <returns>Layer with specified name.</returns>
		public Layer GetLayerByName(string name) 
		{
			foreach (Layer layer in layerList) 
			{
				if (layer.Name==name) 
				{
					return(layer);
				}
			}
			// Create a new one, if none found
			Layer newLayer=new Layer(name, this);
			layerList.Add(newLayer);
			DoLayerListChange();
			return(newLayer);
		}

		/// <summary>
		/// Get position for next legend entity.
		/// </summary>
		public PointF GetLegendPosition() 
		{
			if (legendEntities.Count>0) 
			{
				// Every legend entry is assumed to be an EntityText; each new one is placed
				// legendOffset above the top of the previous one.
				EntityText text=(EntityText)legendEntities[legendEntities.Count-1];
				RectangleF rect=text.GetBoundingRectangle();
				return(new PointF(text.Location.X, rect.Top-Settings.legendOffset));
			}
			else 
			{
				RectangleF rect=GetBoundingRectangle();
				// The first legend entry sits two offsets above the top of the drawing bounds.
				return(new PointF(rect.Left, rect.Top-Settings.legendOffset*2));
			}
		}

		/// <summary>
		/// Drawing bounding rectangle.
		/// </summary>
		public RectangleF Bounds 
		{
			get 
			{
				return(drawingBounds);
			}
		}

		public LayerList Layers 
		{
			get 
			{
				return(layerList);
			}
		}
		
		/// <summary>
		/// Currently active layer (containing the last added entities).
		/// </summary>
		public Layer ActiveLayer 
		{
			get 
			{
				return(activeLayer);
			}
			set 
			{
				activeLayer=value;
			}
		}
		
		/// <summary>
		/// Currently selected color number.
		/// </summary>
		public int CurrentColor 
		{
			get 
			{
				return(currentColor);
			}
			set 
			{
				currentColor=value;
			}
		}

		/// <summary>
		/// Currently selected line type number.
		/// </summary>
		public int CurrentLineType 
		{
			get 
			{
				return(currentLineType);
			}
			set 
			{
				currentLineType=value;
			}
		}

		/// <summary>
		/// List of predefined line types.
		/// </summary>
		public LineTypeList LineTypes 
		{
			get 
			{
				return(lineTypeList);
			}
		}

		/// <summary>
		/// Sector size in world coordinates.
		/// </summary>
		public SizeF SectorSize 
		{
			get 
			{
				// Sector size comes from the first layer, because all layers share it. It is zero
				// when there are no layers.
				if (layerList.Count>0) 
				{
					return(layerList[0].SectorSize);
				}
				else return(new Size(0,0));
			}
		}
		
		/// <summary>
		/// Main editing view.
		/// </summary>
		public ViewArea MainView 
		{
			get 
			{
				return((ViewArea)attachedViews[ViewAreaType.Main]);
			}
		}

		/// <summary>
		/// Magnify Window dialog.
		/// </summary>
		public ViewArea MagnifyWindow 
		{
			get 
			{
				return((ViewArea)attachedViews[ViewAreaType.MagnifyWindow]);
			}
		}

		/// <summary>
		/// Birdview.
		/// </summary>
		public ViewArea BirdView 
		{
			get 
			{
				return((ViewArea)attachedViews[ViewAreaType.Bird]);
			}
		}

		/// <summary>
		/// Magnify glass.
		/// </summary>
		public ViewArea MagnifyGlass 
		{
			get 
			{
				return((ViewArea)attachedViews[ViewAreaType.MagnifyGlass]);
			}
		}

		/// <summary>
		/// Source file for this drawing.
		/// </summary>
		public string SourceFile 
		{
			get 
			{
				return(sourceFile);
			}
			set 
			{
				sourceFile=value;
				// Setting the source also recomputes the DXF flag from the file name.
				isDXFSource=Utils.IsFileDXF(sourceFile);
			}
		}

		/// <summary>
		/// File name of the source file, without path.
		/// </summary>
		public string SourceFileShort 
		{
			get 
			{
				return(Path.GetFileName(sourceFile));
			}
		}
		/// <summary>
		/// Drawing title.
		/// </summary>
		public string Title 
		{
			get 
			{
				// Path.GetFileName returns null only for a null sourceFile, which is the case for
				// a new drawing.
				if (SourceFileShort==null) 
				{
					return(Settings.GetString("Untitled"));
				}
				return(SourceFileShort);
			}
		}

		/// <summary>
		/// Drawing is modified.
		/// </summary>
		public bool Modified 
		{
			get 
			{
				return(modified);
			}
			set 
			{
				// Any value assigned here only clears the modified flag.
				modified=false;
			}
		}

		/// <summary>
		/// Source file derived from a DXF file.
		/// </summary>
		public bool IsDXFSource 
		{
			get 
			{
				return(isDXFSource);
			}
		}

		/// <summary>
		/// List of entities in Legend area.
		/// </summary>
		public ArrayList Legend 
		{
			get 
			{
				return(legendEntities);
			}
		}

		/// <summary>
		/// Header label for print file.
		/// </summary>
		public string PrintHeaderText 
		{
			get 
			{
				if (projectName==null) 
				{
					return(Path.GetFileNameWithoutExtension(Title));
				}
				return(projectName);
			}
		}
		
		/**********************************************/
		#region eventManagement

		/// <summary>
		/// Event for signaling drawing being modified.
		/// </summary>
		public event DrawingModifiedEventHandler ModifiedEvent;

		/// <summary>
		/// Event for signaling undo/redo user action state change.
		/// </summary>
		public event UserActionEventHandler UserActionEvent;

		/// <summary>
		/// Event for signaling a change in the layer list.
		/// </summary>
		public event EventHandler LayerListChangeEvent;

		#endregion 
		/**********************************************/
		#region undo/ redo

		/// <summary>
		/// Reset and add action to userreaction list.
		/// </summary>
		/// <param name="action"></param>
		public void AddUserAction(UserAction action) 
		{
			// Adding after an undo discards the redo tail. Example: 5 actions with index 2 removes
			// entries 3 and 4 (count 5-2-1=2) before appending, so the new action lands at index
			// 3.
			if (userActionIndex+1<userActions.Count) 
			{	// Something was undone, remove everything beyond this point
				userActions.RemoveRange(userActionIndex+1, userActions.Count-userActionIndex-1);
			}
			// Each action gets a reference to the shared history list, not a copy.
			action.ActionList=userActions;
			userActions.Add(action);
			userActionIndex=userActions.Count-1;
			// Passes false: the caller has already changed and drawn the entities, so only the
			// modified flag and the undo/redo state need updating.
			DoUserAction(false);
		}

		/// <summary>
		/// Undo last action performed.
		/// </summary>
		public void Undo() 
		{
			((UserAction)userActions[userActionIndex]).Undo();
			// The index ends on the last action still applied, and -1 means nothing is left to
			// undo. There is no bounds check here, so callers must check first, for example with
			// GetUndoCaption returning non-null.
			userActionIndex--;
			DoUserAction(true);
		}

		/// <summary>
		/// Redo last action undone.
		/// </summary>
		public void Redo() 
		{
			((UserAction)userActions[userActionIndex+1]).Redo();
			// Redo applies the entry just after the index. Callers must check first, for example
			// with GetRedoCaption returning non-null.
			userActionIndex++;
			DoUserAction(true);
		}
		
		/// <summary>
		/// Undo button caption.
		/// </summary>
		public string GetUndoCaption() 
		{
			if (userActionIndex<0) 
			{
				return(null);
			}
			return(((UserAction)userActions[userActionIndex]).Caption);
		}
		
		/// <summary>
		/// Redo button caption.
		/// </summary>
		public string GetRedoCaption() 
		{
			// When the index is on the last entry there is nothing left to redo.
			if (userActionIndex>=(userActions.Count-1)) 
			{
				return(null);
			}
			return(((UserAction)userActions[userActionIndex+1]).Caption);
		}

		/// <summary>
		/// Do finishing user action requirements: mark drawing as modified and raise the user action event.
		/// </summary>
		public void DoUserAction(bool repaint) 
		{
			DoModified();
			if (UserActionEvent!=null) 
			{
				UserActionEvent(this, new UserActionEventArgs(repaint));
			}
		}

		#endregion
		/**********************************************/
		#region events

		public void DoLayerListChange() 
		{
			if (LayerListChangeEvent!=null) 
			{
				LayerListChangeEvent(this, null);
			}
		}
		#endregion
	}

	/// <summary>
	/// Event arguments for a UserActionEvent, specifying whether the inducing action requires the current view to be repainted.
	/// </summary>
	public class UserActionEventArgs: EventArgs 
	{
		public bool Repaint;

		public UserActionEventArgs(bool repaint) 
		{
			Repaint=repaint;
		}
	}
}
