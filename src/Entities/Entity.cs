/*
 * Defines the abstract base for drawing entities. It holds style (color, line type, width),
 * selection and editing state, database captions, and a property table for a property grid.
 * Per-view caches keyed by ViewArea decide whether to redraw (ShouldDraw), are shifted when the
 * view origin moves (Synchronize), and are used for hit testing. When State becomes Edited,
 * GetEntityData is snapshotted into oldEntityData; EditingFinished then records that snapshot as
 * an undo action on the layer's drawing and returns to Normal. XML persistence runs through
 * SaveToStream/LoadFromStream, with subclasses extending SaveDataToStream/LoadDataFromStream to
 * add their own elements.
 */
using System;
using System.Collections;
using System.Xml;
using System.ComponentModel;
using Flobbster.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DXFEditor.Entities
{
	public abstract class Entity
	{
		protected bool selected;
		protected int color;
		protected int lineWidth;
		protected int lineType;
		protected string dbSerial;
		protected string dbCaption;
		protected string parentSerial;
		protected string parentCaption;
		protected string parentExtends;
		protected GraphicsPath entityPath;
		/// <summary>
		/// The three per-view caches hold, for each ViewArea: the grip rectangles (an ArrayList of
		/// Rectangle), the last drawn GraphicsPath, and the generation signature the entity was
		/// last drawn at.
		/// </summary>
		protected SortedList recentlyDrawnGrips;
		protected SortedList recentlyDrawnPath;
		protected SortedList generationSignatures;
		protected int drawTest;
		protected string entityName;					// filled by inherited classes

		/// <summary>
		/// drawPen is cached together with the Drawing.DrawPenStamp it was built under; a different
		/// global stamp or a null pen makes GetDrawPen rebuild it.
		/// </summary>
		protected System.Drawing.Pen drawPen;
		protected int drawPenStamp;

		/// <summary>
		/// Records the view origin at the last draw in a main view; Synchronize shifts the cached
		/// geometry by the difference from the current origin.
		/// </summary>
		protected PointF lastDrawnOrigin;
		/// <summary>
		/// Counter raised by IncreaseSectors; it is shown only as a test-mode property.
		/// </summary>
		protected int sectors;

		protected EntityState state;
		/// <summary>
		/// Handle being dragged; DrawGrip fills it red while the state is Edited.
		/// </summary>
		protected int editedHandleNumber;
		protected PointF editedHandlePos;
		protected EntityData oldEntityData;			// used to support the "undo" operation

		protected Layer layer;
		protected PropertyTable propertyTable;

		public Entity()
		{
			sectors = 0;
			color = DXFspec.COLOR_BYLAYER;
			lineType = DXFspec.LINETYPE_BYLAYER;
			lineWidth = 1;
			selected = false;
			entityName = "Entity";

			recentlyDrawnGrips = new SortedList(new ViewAreaComparerClass());
			recentlyDrawnPath = new SortedList(new ViewAreaComparerClass());
			generationSignatures = new SortedList(new ViewAreaComparerClass());
			entityPath = new GraphicsPath();

			state = EntityState.Normal;

			//***Flobbster***
			propertyTable = new PropertyTable(this);
			// FillPropertyTable is virtual, so an override runs here before the derived
			// constructor body has set its own fields.
			if (!(this is EntityPolyLine)) FillPropertyTable(false);
			//***Flobbster***
			
			drawTest = -1;
			// -1 marks that no pen has been built yet; GetDrawPen compares this stamp with
			// Drawing.DrawPenStamp.
			drawPenStamp = -1;
		}

		/// <summary>
		/// On the first lookup for a view, -1 is registered, so the later indexer assignment in
		/// ShouldDraw updates an existing entry.
		/// </summary>
		protected long GetGenerationSignature (ViewArea view)
		{
			if (generationSignatures.ContainsKey (view))
				return (long)generationSignatures [view];
			else
			{
				generationSignatures.Add (view, -1);
				return -1;
			}
		}

		/// <summary>
		/// Deleted entities are never drawn, and inserted or edited ones are drawn on every call
		/// because they change while the user works. Any other entity is drawn once per view
		/// generation. For example, with view.GenerationSignature 5, the first call stores 5 and
		/// returns true, and a second call in the same generation returns false.
		/// </summary>
		protected bool ShouldDraw(ViewArea view)
		{
			if (state == EntityState.Deleted)
			{
				return false;
			}
			if (state == EntityState.Inserted)
			{
				return true;
			}
			if (state == EntityState.InsertedPassive)
			{
				return true;
			}
			if (state == EntityState.Edited)
			{
				return true;
			}
			else
			{
				long signature = GetGenerationSignature (view);

				if (signature == view.GenerationSignature)
				{
					return false;	// entity already drawn in this view
				}
				else
				{
					generationSignatures [view] = view.GenerationSignature;
					return true;
				}
			}
		}
		
		public void IncreaseSectors()
		{
			sectors ++;
		}
		
		/// <summary>
		/// Row names come from Settings.GetString and must match the keys used in GetProperties and
		/// SetProperties. Every row except Color is read-only, and the Sectors row exists only when
		/// TestMode was on at construction.
		/// </summary>
		protected virtual void FillPropertyTable(bool onlyBasic)
		{
			propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Color"),
				typeof(int), Settings.GetString("Common"), Settings.GetString("ColorHint"), DXFspec.COLOR_BYLAYER));
			PropertySpec prop;
			prop = new PropertySpec(Settings.GetString("LineType"), typeof(string), Settings.GetString("Common"),
				null, "");
			prop.Attributes = new Attribute[] {ReadOnlyAttribute.Yes};
			propertyTable.Properties.Add(prop);
			prop = new PropertySpec(Settings.GetString("Layer"), typeof(string), Settings.GetString("Common"),
				null, "");
			prop.Attributes = new Attribute[] {ReadOnlyAttribute.Yes};
			propertyTable.Properties.Add(prop);
			prop = new PropertySpec(Settings.GetString("EntityType"), typeof(string), Settings.GetString("Common"),
				null, "");
			prop.Attributes = new Attribute[] {ReadOnlyAttribute.Yes};
			propertyTable.Properties.Add(prop);
			if (Settings.TestMode)
			{
				prop = new PropertySpec("Sectors", typeof(int), Settings.GetString("Common"),
					null, "");
				prop.Attributes = new Attribute[] {ReadOnlyAttribute.Yes};
				propertyTable.Properties.Add(prop);
			}
			prop = new PropertySpec(Settings.GetString("Serial"), typeof(string), Settings.GetString("Database"),
				null, "");
			prop.Attributes = new Attribute[] {ReadOnlyAttribute.Yes};
			propertyTable.Properties.Add(prop);
			prop = new PropertySpec(Settings.GetString("Caption"), typeof(string), Settings.GetString("Database"),
				null, "");
			prop.Attributes = new Attribute[] {ReadOnlyAttribute.Yes};
			propertyTable.Properties.Add(prop);
		}

		//***Flobbster***
		public virtual PropertyTable GetProperties(LineTypeList lineTypes, bool onlyBasic) 
		{
			// prepare property table
			propertyTable[Settings.GetString("Color")] = color;
			// Refreshes the table from the fields before it is shown; layer must be set, and null
			// database strings display as empty.
			propertyTable[Settings.GetString("Layer")] = layer.ToString();
			propertyTable[Settings.GetString("LineType")] = lineTypes.GetLineTypeName(lineType);
			propertyTable[Settings.GetString("EntityType")] = EntityType;
			propertyTable[Settings.GetString("Serial")] = (dbSerial == null ? "" : dbSerial);
			propertyTable[Settings.GetString("Caption")] = (dbCaption == null ? "" : dbCaption);
			// This key exists only if FillPropertyTable also ran under TestMode.
			if (Settings.TestMode)
			{
				propertyTable["Sectors"] = sectors;
			}
			
			return propertyTable;
		}

		/// <summary>
		/// Only Color is read back, since every other row is read-only.
		/// </summary>
		public virtual void SetProperties(bool onlyBasic) 
		{
			// get properties from Hashtable
			color = (int)propertyTable[Settings.GetString("Color")];
			// Clearing the cached pen makes the next GetDrawPen rebuild it with the new color.
			drawPen = null;
		}
		//***Flobbster***

		public virtual bool Draw (ViewArea view)
		{
			return Draw(view, view.BackBuffer);
		}

		/// <summary>
		/// The base draws nothing and returns false; subclasses return true when they actually
		/// drew.
		/// </summary>
		public virtual bool Draw (ViewArea view, BackBuffer graphics)
		{
			return false;
		}

		public virtual bool Draw (ViewArea view, BackBuffer graphics, PointF insertPoint, Single scaleX, Single scaleY, Single rotation)
		{
			return false;
		}

		public virtual void Print (PrintArea printArea)
		{
		}

		/// <summary>
		/// Applies only to main views. The origin change since the last draw is converted to view
		/// units and applied to the cached path and grip rectangles, so they follow the view
		/// without being regenerated. lastDrawnOrigin is then updated so the next call applies only
		/// newer movement.
		/// </summary>
		public void Synchronize(ViewArea view)
		{
			if (view.Type == ViewAreaType.Main)
			{
				if (recentlyDrawnPath.ContainsKey(view))
				{
					GraphicsPath path;
					path = (GraphicsPath)recentlyDrawnPath[view];
					Matrix matrix = new Matrix();
					matrix.Translate(view.ModelToView(view.Origin.X - lastDrawnOrigin.X),
						-view.ModelToView(view.Origin.Y - lastDrawnOrigin.Y));
					path.Transform(matrix);
					matrix.Dispose();
				}

				if (recentlyDrawnGrips.ContainsKey(view))
				{
					ArrayList arrayList;
					arrayList = (ArrayList)recentlyDrawnGrips[view];
					for (int i = 0; i < arrayList.Count; i ++)
					{
						Rectangle r = (Rectangle)arrayList[i];
						// Rectangle is a struct held boxed in the ArrayList, so the offset copy
						// must be stored back at the same index.
						Rectangle r1 = new Rectangle(r.Location, r.Size);
						r1.Offset(-view.ModelToView(view.Origin.X - lastDrawnOrigin.X),
							view.ModelToView(view.Origin.Y - lastDrawnOrigin.Y));
						arrayList[i] = r1;
					}
				}

				lastDrawnOrigin = view.Origin;
			}
		}

		/// <summary>
		/// Uses the bounds of entityPath, so UpdateEntityPath must have run since the last geometry
		/// change.
		/// </summary>
		public virtual bool BelongsToSector(Sector sector)
		{
			return sector.IntersectsWith(entityPath.GetBounds());
		}

		public bool BoundsIntersectsWith(RectangleF rectangle)
		{
			return entityPath.GetBounds().IntersectsWith(rectangle);
		}

		public virtual bool IntersectsWith(RectangleF rectangle, bool contained)
		{
			return entityPath.GetBounds().IntersectsWith(rectangle);
		}

		/// <summary>
		/// True only if the whole bounding rectangle lies inside the given rectangle, not just an
		/// overlap.
		/// </summary>
		public bool IsContained(RectangleF rectangle)
		{
			return rectangle.Contains(GetBoundingRectangle());
		}

		/// <summary>
		/// Returns -1 for a miss or a deleted entity, a 1-based handle number when a grip is hit,
		/// and 0 for a hit on the body. Grips are tested first, so a grip wins over the body
		/// beneath it.
		/// </summary>
		public int HitTest(Point point, ViewArea view)
		{
			if (state == EntityState.Deleted)
			{
				return -1;
			}
			int handleNumber;
			handleNumber = IsPointInGrip (point, view);
			if (handleNumber > -1)
			{
				return handleNumber;
			}
			// The body test uses the path cached for this view, not entityPath.
			if (recentlyDrawnPath.Contains(view) &&
				PathHitTest ((GraphicsPath)recentlyDrawnPath[view], point))
			{
				return 0;
			}
			return -1;
		}
		
		protected virtual bool PathHitTest(GraphicsPath path, Point point)
		{
			return false;
		}

		/// <summary>
		/// Rebuilds the path first, so the test reflects the current geometry.
		/// </summary>
		public virtual bool RegionContainsPoint(PointF point)
		{
			UpdateEntityPath();
			return Utils.RegionIsVisible(entityPath, point);
		}

		public virtual RectangleF GetBoundingRectangle()
		{
			return entityPath.GetBounds();
		}
				
		public virtual Point GetHandle(ViewArea view, int handleNumber)
		{
			return new Point (0, 0);
		}

		/// <summary>
		/// Builds a square centered on the handle; with HandleHalfSize 3 and a handle at (10,20),
		/// the result is x 7, y 17, width 6, height 6.
		/// </summary>
		public virtual Rectangle GetHandleRectangle(int handleNumber, ViewArea view)
		{
			Point p;
			p = GetHandle (view, handleNumber);
			return new Rectangle(p.X - Settings.HandleHalfSize, p.Y - Settings.HandleHalfSize,
				Settings.HandleHalfSize * 2, Settings.HandleHalfSize * 2);
		}

		public virtual void DrawGrip(ViewArea view)
		{
			DrawGrip(view, view.BackBuffer);
		}

		/// <summary>
		/// Draws only for selected entities. Synchronize runs first so the cached geometry matches
		/// the current origin. Handles are numbered from 1 to HandleCount.
		/// </summary>
		public virtual void DrawGrip(ViewArea view, BackBuffer backBuffer)
		{
			if (!Selected)
			{
				return;
			}
			Pen penBlue;
			SolidBrush brushBlue;
			Rectangle rectangle;

			penBlue = new Pen (System.Drawing.Color.Blue, 2);
			brushBlue = new SolidBrush (System.Drawing.Color.LightBlue);
			Synchronize (view);
			for (int i = 1; i <= HandleCount; i ++)
			{
				rectangle = GetHandleRectangle(i, view);
				if ((state == EntityState.Edited) && (i == editedHandleNumber))
				{
					// The edited grip is filled red.
					using (SolidBrush brushRed = new SolidBrush(System.Drawing.Color.Red))
					{
						backBuffer.FillRectangle (brushRed, rectangle);
					}
				}
				else
				{
					if (backBuffer != null)
					{
						backBuffer.FillRectangle (brushBlue, rectangle);
						backBuffer.DrawRectangle (penBlue, rectangle);
					}
				}
			}
			penBlue.Dispose();
			brushBlue.Dispose();
		}

		/// <summary>
		/// Returns the first 1-based handle whose rectangle contains the point, or -1 when the
		/// entity is unselected or no grip is hit.
		/// </summary>
		public int IsPointInGrip(Point point, ViewArea view)
		{
			Rectangle rectangle;

			if (selected)
			{
				for (int i = 1; i <= HandleCount; i ++)
				{
					rectangle = GetHandleRectangle(i, view);
					if (rectangle.Contains(point))
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// A plain click only selects and a shift click only deselects; for example, an unselected
		/// entity clicked with shift stays unselected.
		/// </summary>
		public void Select (bool shift)
		{
			if (selected)
			{
				if (shift)
				{
					selected = false;
				}
			}
			else
			{
				if (!shift)
				{
					selected = true;
				}
			}
		}

		public Rectangle GetGripRectangle(ViewArea view, int index)
		{
			return GetHandleRectangle(index, view);
		}

		public virtual void UpdateEntityPath()
		{
		}

		public virtual void Move (float deltaX, float deltaY)
		{
		}

		public virtual void MoveHandleTo (PointF point, int handleNumber)
		{
		}

		/// <summary>
		/// Only stores the position; no geometry changes here.
		/// </summary>
		public void MoveEditedHandle (PointF point)
		{
			editedHandlePos = point;
		}

		/// <summary>
		/// Returns to Normal and rebuilds the path so the layer can relocate the entity; no undo
		/// action is recorded here.
		/// </summary>
		public virtual void FinishEditing(bool snapPointCaptured, PointF snapPoint)
		{
			state = EntityState.Normal;
			UpdateEntityPath();
			if (layer != null)
			{
				layer.Relocate(this);
			}
		}

		public void EditingFinished ()
		{
			EditingFinished(false);
		}

		/// <summary>
		/// Rebuilds the path and relocates the entity before recording. Edited entities produce an
		/// EditAction holding the snapshot taken when State became Edited, labeled by whether this
		/// was a move. Inserted entities produce an InsertAction. Both cases need layer set.
		/// </summary>
		public void EditingFinished (bool movement)
		{
			UpdateEntityPath();
			if (layer != null)
			{
				layer.Relocate(this);
			}
			if (state == EntityState.Edited)
			{
				// add user action
				ArrayList entityDataList = new ArrayList();
				entityDataList.Add(oldEntityData);
				ArrayList entityList = new ArrayList();
				entityList.Add(this);
				if (movement)
				{
					layer.Drawing.AddUserAction(new EditAction(entityList, entityDataList, Settings.GetString("EntityMoved")));
				}
				else
				{
					layer.Drawing.AddUserAction(new EditAction(entityList, entityDataList, Settings.GetString("EntityShapeChanged")));
				}
			}
			else if ((state == EntityState.Inserted) || (state == EntityState.InsertedPassive))
			{
				layer.Drawing.AddUserAction(new InsertAction(this));
			}
			// Set through the field, so the State setter's layer side effects do not run here.
			state = EntityState.Normal;
		}

		public void SetLayer (Layer lay)
		{
			layer = lay;
		}

		public virtual bool GetSnapPoint(PointF p, Single maxDistance, out PointF snapPoint, out SnapPointType type)
		{
			// return false if no snap point found in the area (Distance)
			type = SnapPointType.None;
			snapPoint = new PointF(0.0F, 0.0f);
			return false;
		}

		/// <summary>
		/// Deleted entities are left out of the file; the element is named by entityName, which
		/// subclasses set.
		/// </summary>
		public void SaveToStream(XmlTextWriter writer, LineTypeList lineTypeList)
		{
			if (state != EntityState.Deleted)
			{
				writer.WriteStartElement(entityName);
				SaveDataToStream(writer, lineTypeList);
				writer.WriteEndElement();
			}
		}

		protected virtual void SaveDataToStream(XmlTextWriter writer, LineTypeList lineTypeList)
		{
			writer.WriteElementString("color", color.ToString());
			writer.WriteElementString("lineWidth", lineWidth.ToString());
			string lineTypeString = lineTypeList.GetLineTypeName(lineType);
			// A line type without a name is omitted; on load it is then looked up as an empty
			// name.
			if (lineTypeString != null) writer.WriteElementString("lineType", lineTypeString);
			writer.WriteElementString("dbSerial", dbSerial);
			writer.WriteElementString("dbCaption", dbCaption);
			writer.WriteElementString("parentSerial", parentSerial);
			writer.WriteElementString("parentCaption", parentCaption);
			writer.WriteElementString("parentExtends", parentExtends);
		}

		public virtual void LoadFromStream(XmlNode node, LineTypeList lineTypeList)
		{
			LoadDataFromStream(node, lineTypeList);
		}

		/// <summary>
		/// Each field is read only when its element is present; otherwise the current value stays.
		/// A malformed number makes int.Parse throw.
		/// </summary>
		protected virtual void LoadDataFromStream(XmlNode node, LineTypeList lineTypeList)
		{
			if (node["color"] != null)
			{
				color = int.Parse(node["color"].InnerText);
			}
			if (node["lineWidth"] != null)
			{
				lineWidth = int.Parse(node["lineWidth"].InnerText);
			}
			string lineTypeString = "";
			if (node["lineType"] != null)
			{
				lineTypeString = node["lineType"].InnerText;
			}
			lineType = lineTypeList.GetLineTypeIndex(lineTypeString);
			// An unknown name falls back to BYLAYER, except "byblock" in any letter case, which
			// maps to BYBLOCK; for example, "ByBlock" missing from the list gives BYBLOCK.
			if (lineType < 0)
			{
				lineType = DXFspec.LINETYPE_BYLAYER;
				System.Collections.CaseInsensitiveComparer cic = new System.Collections.CaseInsensitiveComparer();
				if (cic.Compare(lineTypeString, "bylayer") == 0)
				{
					lineType = DXFspec.LINETYPE_BYLAYER;
				}
				if (cic.Compare(lineTypeString, "byblock") == 0)
				{
					lineType = DXFspec.LINETYPE_BYBLOCK;
				}
			}
			if (node["dbSerial"] != null)
			{
				dbSerial = node["dbSerial"].InnerText;
			}
			if (node["dbCaption"] != null)
			{
				dbCaption = node["dbCaption"].InnerText;
			}
			if (node["parentSerial"] != null)
			{
				parentSerial = node["parentSerial"].InnerText;
			}
			if (node["parentCaption"] != null)
			{
				parentCaption = node["parentCaption"].InnerText;
			}
			if (node["parentExtends"] != null)
			{
				parentExtends = node["parentExtends"].InnerText;
			}
		}

		public static void SavePointToStream(XmlTextWriter writer, PointF p)
		{
			SavePointToStream(writer, p, "point");
		}

		public static void SavePointToStream(XmlTextWriter writer, PointF p, string name)
		{
			writer.WriteStartElement(name);
			writer.WriteAttributeString("x", Utils.FloatToXml(p.X));
			writer.WriteAttributeString("y", Utils.FloatToXml(p.Y));
			writer.WriteEndElement();
		}

		/// <summary>
		/// A null node yields (0,0). A present node needs both x and y attributes, since a missing
		/// one makes the indexer return null.
		/// </summary>
		public static PointF LoadPointFromStream(XmlNode node)
		{
			if (node != null)
			{
				string valueX = node.Attributes["x"].InnerText;
				string valueY = node.Attributes["y"].InnerText;
				return new PointF(Utils.ParseFloat(valueX), Utils.ParseFloat(valueY));
			}
			else
			{
				return new PointF (0, 0);
			}
		}

		/// <summary>
		/// The cached pen is reused while its stamp equals the global Drawing.DrawPenStamp.
		/// Otherwise the line type is resolved: BYLAYER takes the layer's, BYBLOCK takes entry 0,
		/// and any other value is an index. Callers get a clone, which they must dispose and which
		/// cannot alter the cache.
		/// </summary>
		public System.Drawing.Pen GetDrawPen (Drawing drawing)
		{
			if (drawPenStamp == Drawing.DrawPenStamp)
			{
				if (drawPen != null)
				{
					return (System.Drawing.Pen)drawPen.Clone();
				}
			}

			LineType lt;
			if (lineType == DXFspec.LINETYPE_BYLAYER)
			{
				lt = layer.LineType;
			}
			else if (lineType == DXFspec.LINETYPE_BYBLOCK)
			{
				lt = drawing.LineTypes[0];
			}
			else
			{
				lt = drawing.LineTypes[lineType];
			}
			drawPen = lt.Pen;
			drawPen.Color = DrawColor;
			drawPen.Width = lineWidth;
			drawPenStamp = Drawing.DrawPenStamp;

			return (System.Drawing.Pen)drawPen.Clone();
		}

		/// <summary>
		/// Resolves the line type the same way as GetDrawPen, but with no caching and no color or
		/// width applied.
		/// </summary>
		public System.Drawing.Pen GetPrintPen (PrintArea printArea)
		{
			LineType lt;
			if (lineType == DXFspec.LINETYPE_BYLAYER)
			{
				lt = layer.LineType;
			}
			else if (lineType == DXFspec.LINETYPE_BYBLOCK)
			{
				lt = printArea.CurrentDrawing.LineTypes[0];
			}
			else
			{
				lt = printArea.CurrentDrawing.LineTypes[lineType];
			}
			return lt.Pen;
		}

		/// <summary>
		/// Fills only the common fields; subclasses add their own fields after calling this.
		/// </summary>
		public virtual void GetEntityData (EntityData entityData)
		{
			entityData.Color = color;
			entityData.LineType = lineType;
			entityData.LineWidth = lineWidth;
			entityData.Layer = layer;
		}

		/// <summary>
		/// The State setter takes its undo snapshot from this, so subclasses need to override it to
		/// give undo a real snapshot.
		/// </summary>
		public virtual EntityData GetEntityData ()
		{
			return null;
		}

		/// <summary>
		/// Layer is stored by GetEntityData but not restored here; the cached pen is cleared so
		/// style changes show.
		/// </summary>
		public virtual void SetEntityData (EntityData entityData)
		{
			color = entityData.Color;
			lineType = entityData.LineType;
			lineWidth = entityData.LineWidth;
			drawPen = null;
		}

		protected virtual void DoModified()
		{
			if (layer != null)
			{
				layer.DoModified();
			}
		}

		/// <summary>
		/// Soft delete: the entity stays in its collections, but ShouldDraw, HitTest and
		/// SaveToStream skip it.
		/// </summary>
		public virtual void Remove()
		{
			state = EntityState.Deleted;
			selected = false;
		}

		public Layer Layer
		{
			get
			{
				return layer;
			}
			set
			{
				layer = value;
			}
		}

		public int LineType
		{
			get
			{
				return lineType;
			}
			set
			{
				lineType = value;
			}
		}
		
		[
		Browsable (true),
		Description("The color of entity"),
		Category("Common")
		]		
		public int Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		[
		Browsable (false)
		]
		public bool Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value;
			}
		}

		public bool Deleted
		{
			get
			{
				return state == EntityState.Deleted;
			}
		}

		[
		Browsable (false)
		]
		public EntityState State
		{
			get
			{
				return state;
			}
			// Normal and Edited both touch layer, so it must be set. Entering Edited registers
			// this entity with the layer and snapshots its data for undo.
			set
			{
				state = value;
				if (state == EntityState.Normal)
				{
					layer.EditedEntity = null;
				}
				else if (state == EntityState.Edited)
				{
					layer.EditedEntity = this;
					oldEntityData = GetEntityData();
				}
			}
		}

		[
		Browsable (false)
		]
		public int EditedHandleNumber
		{
			get
			{
				return editedHandleNumber;
			}
			set
			{
				editedHandleNumber = value;
			}
		}

		[
		Browsable (false)
		]
		public virtual int HandleCount
		{
			get
			{
				return 0;
			}
		}

		[
		Browsable (false)
		]
		public virtual bool DrawOptimized
		{
			get
			{
				return true;
			}
		}

		[
		Browsable (false)
		]
		public System.Drawing.Color DrawColor
		{
			// BYLAYER takes the layer's color, or white without a layer, and BYBLOCK gives white.
			// Any value above BYLAYER is reset to 0 in the field itself before indexing.
			get 
			{ 
				if (color == DXFspec.COLOR_BYLAYER) 
				{
					if (layer != null) 
					{
						return DXFspec.CADcolor[layer.Color];
					}
					else 
					{
						return DXFspec.CADcolor[DXFspec.COLOR_WHITE];
					}
				}
				else if (color == DXFspec.COLOR_BYBLOCK) 
				{
					return DXFspec.CADcolor[DXFspec.COLOR_WHITE];
				}
				else 
				{
					if (color > DXFspec.COLOR_BYLAYER) 
					{
						color = 0;
					}
					return DXFspec.CADcolor[color];
				}
			}
		}

		public string EntityName
		{
			get
			{
				return entityName;
			}
		}

		public string EntityType
		{
			get
			{
				// Localized display name looked up by entityName; GetProperties shows it in the
				// EntityType row.
				return Settings.GetString(entityName);
			}
		}

		public int DrawTest
		{
			get
			{
				return drawTest;
			}
			set
			{
				drawTest = value;
			}
		}

		public string DBSerial
		{
			get
			{
				return dbSerial;
			}
		}

		public string DBCaption
		{
			get
			{
				return dbCaption;
			}
		}

		public string ParentSerial
		{
			get
			{
				return parentSerial;
			}
		}

		public string ParentCaption
		{
			get
			{
				return parentCaption;
			}
		}

		public string ParentExtends
		{
			get
			{
				return parentExtends;
			}
		}

	}
}
