/*
 * Keeps one layer's entities in two structures. entityList is the full set, used for selection
 * state, bounds, saving and the snapping fallback. sectorMap is a grid over the drawing bounds
 * enlarged on each side, which drawing, printing, hit tests and grip lookup query by area. Draw
 * and DrawSector also record, per ViewArea, the entities they went through in entitiesToDraw.
 * PerformSelection, GetAffectedEntities, DrawGrips and the cached branch of GetSnapPoint read only
 * that record, so a view that has not been drawn gives them nothing. Changes to Name, Visible,
 * Color and LineTypeIndex reach the owning Drawing through DoModified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Framework.Controls;
using DXFEditor;
using DXFEditor.Forms;
using DXFEditor.Tools;
using DXFEditor.Entities;

namespace DXFEditor
{
	public class Layer 
	{
		/// <summary>
		/// ownerDrawing must already have its LineTypes and Bounds, because the solid line type and
		/// the sector map area come from them. Each side grows by layerInflateRatio times the width
		/// or height: bounds of 100 by 50 with a ratio of 0.1 grow by 10 and 5 per side, to 120 by
		/// 60.
		/// </summary>
		public Layer(string name, Drawing ownerDrawing)
		{
			layerName = name;
			drawing = ownerDrawing;
			visible = true;
			frozen = false;
			comment = "";
			color = DXFspec.COLOR_WHITE;
			lineTypeIndex = drawing.LineTypes.GetLineTypeIndex(DashStyle.Solid.ToString());
			lineType = drawing.LineTypes[DashStyle.Solid.ToString()];
			shouldBeDeleted = false;
			editedEntity = null;
			entityList = new EntityList();
			// Views are the keys, ordered by ViewAreaComparerClass; each value is the EntityList
			// last drawn for that view.
			entitiesToDraw = new SortedList(new ViewAreaComparerClass());
			SizeF inflateRatio = new SizeF(Settings.layerInflateRatio*drawing.Bounds.Width, Settings.layerInflateRatio*drawing.Bounds.Height);
			sectorMapBounds = RectangleF.Inflate(drawing.Bounds, inflateRatio.Width, inflateRatio.Height);
			sectorMap = new SectorMap(sectorMapBounds, new Size(32, 32));		
		}
		
		/// <summary>
		/// Draws every entity of one sector with no bounds test. Unlike Draw, it does not clear the
		/// view's recorded list first, so calls for several sectors add to it.
		/// </summary>
		public void DrawSector(ViewArea view, Point coordinates)
		{
			EntityList el;
			if (entitiesToDraw.ContainsKey(view))
			{
				el = (EntityList)entitiesToDraw[view];
			}
			else
			{
				entitiesToDraw.Add(view, el = new EntityList());
			}
			
			List<Entity> selected = new List<Entity>();
			EntityList sectorEntities = sectorMap[coordinates.X, coordinates.Y].Entities;
			if (sectorEntities != null)
			{
				foreach (Entity ent in sectorEntities)
				{
					ViewArea.SectorEntitiesTested++;
					if (ent.Selected)
					{
						selected.Add(ent);
					}
					if (ent.Draw(view))
					{
						ViewArea.Drawn++;
					}
					el.Add(ent);
				}
				if (view.ShowSelection)
				{
					foreach (Entity ent in selected)
					{
						if(ent.State != EntityState.Deleted) ent.DrawGrip(view);
					} 
				}
			}
		}
		
		/// <summary>
		/// Rebuilds the view's recorded list from the candidates it accepts, so selection and
		/// snapping afterwards see exactly those entities.
		/// </summary>
		public void Draw(ViewArea view, RectangleF invalidateRect, bool optimized)
		{
			EntityList el;
			if (entitiesToDraw.ContainsKey(view))
			{
				el = (EntityList)entitiesToDraw[view];
			}
			else
			{
				entitiesToDraw.Add(view, el = new EntityList());
			}
			el.Clear();
			
			List<Entity> selected = new List<Entity>();
			List<Entity> candidates = sectorMap.GetEntitiesInRectangle(invalidateRect);
			if (candidates != null)
			{
				// Takes the current counter as this pass's stamp and advances it. An entity met in
				// several sectors is handled once, because its stamp already matches the second
				// time. When the counter is at 10000, the stamp is 10000, the counter goes to
				// 10001 and is then reset to 0.
				int drawTest = Drawing.DrawTest++;
				if(Drawing.DrawTest > 10000) Drawing.DrawTest = 0;
				foreach (Entity ent in candidates)
				{
					if(ent.DrawTest != drawTest)
					{
						ent.DrawTest = drawTest;
					
						ViewArea.SectorEntitiesTested++;
						// Copy-style views accept every candidate. Otherwise an entity needs
						// bounds meeting invalidateRect, or the Edited state, which admits it
						// wherever its bounds lie.
						if (view.UseCopyStyle || ent.BoundsIntersectsWith(invalidateRect) || ent.State == EntityState.Edited)
						{
							if(ent.Selected)
							{
								selected.Add(ent);
							}
							// In optimized mode only entities with DrawOptimized are drawn, but
							// every accepted entity still joins the recorded list, so it stays
							// selectable and snappable.
							if (!optimized||(optimized && ent.DrawOptimized))
							{
								if (ent.Draw(view))
								{
									ViewArea.Drawn++;
								}
							}
							el.Add(ent);
						}
					}
				}
				if (view.ShowSelection)
				{
					foreach (Entity ent in selected)
					{
						if(ent.State != EntityState.Deleted) ent.DrawGrip(view);
					} 
				}
			}
		}
		
		/// <summary>
		/// Draws nothing for a view that has no recorded list.
		/// </summary>
		public void DrawGrips(ViewArea view)
		{
			if (view.ShowSelection && entitiesToDraw.ContainsKey(view))
			{
				EntityList el = (EntityList)entitiesToDraw[view];
				foreach (Entity ent in el)
				{
					if (ent.Selected && ent.State != EntityState.Deleted) 
					{
						ent.DrawGrip(view);
					}
				}
			}
		}
		
		public void DrawSectors(ViewArea view)
		{
			sectorMap.DrawSectors(view);
		}
		
		public void Print(PrintArea printArea)
		{
			List<Entity> list = sectorMap.GetEntitiesInRectangle(printArea.ModelRectangle);
			if (list != null)
			{
				foreach (Entity ent in list)
				{
					// Only entities in the Normal state are printed.
					if (ent.State == EntityState.Normal)
					{
						ent.Print(printArea);
					}
				}
			}
		}
		
		/// <summary>
		/// The entity joins both the full list and the sector map, with its path refreshed before
		/// placement and its layer set last.
		/// </summary>
		public void AddEntity(Entity entity)
		{
			entityList.Add(entity);
			entity.UpdateEntityPath();
			sectorMap.PlaceEntity(entity);
			entity.SetLayer(this);
		}
		
		/// <summary>
		/// Only the full entity list changes here; the sector map and the per-view lists are not
		/// touched.
		/// </summary>
		public void RemoveEntity(Entity entity)
		{
			entityList.RemoveEntity(entity);
		}
		
		public bool ContainsEntity(Entity entity)
		{
			return entityList.ContainsEntity(entity);
		}
		
		public void RemoveSelectedEntities()
		{
			List<Entity> selected = GetSelectedList();
			foreach (Entity ent in selected)
				RemoveEntity(ent);
		}
		
		/// <summary>
		/// Returns true when at least one entity is selected and false when none is; DoModified is
		/// not called.
		/// </summary>
		public bool UpdateSelectedEntitiesColor(int newColorIndex)
		{
			bool performed = false;
			List<Entity> selected = GetSelectedList();
			foreach (Entity ent in selected)
			{
				ent.Color = newColorIndex;
				performed = true;
			}
			return performed;
		}
		
		public bool UpdateSelectedEntitiesLineType(int newLineTypeIndex)
		{
			bool performed = false;
			List<Entity> selected = GetSelectedList();
			foreach (Entity ent in selected)
			{
				ent.LineType = newLineTypeIndex;
				performed = true;
			}
			return performed;
		}
		
		public void Relocate(Entity entity)
		{
			sectorMap.RelocateEntity(entity);
		}
		
		#region Selection
		/// <summary>
		/// The zero-size rectangle at the model point makes start the one sector that contains it,
		/// and only that sector's entities are tested, using the screen point. Returns -1 with a
		/// null entity when that sector is empty.
		/// </summary>
		public int HitTest(Point point, ViewArea view, out Entity entity)
		{
			entity = null;
			
			PointF p = view.ViewToModel(point);
			
			Point start, end;
			sectorMap.GetAffectedSectors(new RectangleF(p, new SizeF(0.0f, 0.0f)), out start, out end);
			
			EntityList list = sectorMap[start.X, start.Y].Entities;
			if (list.EntityCount > 0)
			{
				return list.HitTest(point, view, out entity);	
			}
			else
			{
				return -1;
			}	
		}
		
		public void PerformSelection(RectangleF rectangle, ViewArea view, bool shift)
		{
			if (entitiesToDraw.ContainsKey(view))
			{
				EntityList e = (EntityList)entitiesToDraw[view];
				e.PerformSelection(rectangle, shift);
			}
		}

		/// <summary>
		/// Returns null rather than an empty list for a view with no recorded list.
		/// </summary>
		public List<Entity> GetAffectedEntities(RectangleF rectangle, ViewArea view, bool crossing)
		{
			if (entitiesToDraw.ContainsKey(view))
			{
				EntityList e = (EntityList)entitiesToDraw[view];
				return e.GetAffectedEntities(rectangle, crossing);
			}
			return null;
		}
		
		public void UnSelectAll()
		{
			entityList.UnSelectAll();
		}

			/// <summary>
			/// Checks only selected entities in the point's sector and returns the first grip index
			/// above -1; IsPointInGrip gets the screen point, not the model point. Returns -1 and
			/// null when no grip matches.
			/// </summary>
			public int GetHighlightedGrip(Point point, ViewArea view, out Entity ent)
			{
				int result;
				PointF p = view.ViewToModel(point);
				
				Point start, end;
				sectorMap.GetAffectedSectors(new RectangleF(p, new SizeF(0.0f, 0.0f)), out start, out end);
				EntityList list = sectorMap[start.X, start.Y].Entities;
				foreach (Entity e in list)
				{
					if (e.Selected)
					{
						result = e.IsPointInGrip(point, view);
						if (result > -1)
						{
							ent = e;
							return result;
						}
					}
				}
				ent = null;
				return -1;
			}
		
		public List<Entity> GetSelectedList()
		{
			return entityList.GetSelectedList();
		}

		public List<Entity> GetEntitiesContainingPoint(PointF point)
		{
			return entityList.GetEntitiesContainingPoint(point);
		}
		#endregion
		
		public RectangleF GetBoundingRectangle()
		{
			// An empty layer reports the whole drawing bounds instead of an empty rectangle.
			if (entityList.EntityCount == 0) return drawing.Bounds;
			return entityList.GetBoundingRectangle();
		}
		
		#region Snapping
		public bool GetSnapPoint(ViewArea view, PointF p, float maxDistance, out PointF snapPoint, out SnapPointType type, out Entity ent)
		{
			// A drawn view searches only its recorded list and returns false on a miss without
			// trying entityList. The full list is searched only for a view never drawn.
			if (entitiesToDraw.ContainsKey(view))
			{
				EntityList e = (EntityList)entitiesToDraw[view];
				if(e.GetSnapPoint(p, maxDistance, out snapPoint, out type, out ent))
					return true;
			}
			else if (entityList.GetSnapPoint(p, maxDistance, out snapPoint, out type, out ent))
			{
				return true;
			}
			type = SnapPointType.None;
			snapPoint = new PointF(0.0f, 0.0f);
			ent = null;
			return false;
		}
		
		public void GetAffectedSectors(RectangleF rect, out Point start, out Point end, out RectangleF sectorRect)
		{
			sectorMap.GetAffectedSectors(rect, out start, out end, out sectorRect);
		}
		#endregion
		
		#region Editors
		/// <summary>
		/// For each polyline, in PolyLineSerialExtendsComparerClass order, adds to destLayer a
		/// number inside a circle on the diagonal of the polyline's bounds, with two segments from
		/// its corners, and adds a legend line. index is passed by reference and rises by one per
		/// polyline, so the caller can carry the numbering on.
		/// </summary>
		public void InsertIndexes(ref int index, string textPattern, float textHeight, int color, int lineType, FormIndexLayer.DiagonalDirection direction, Layer destLayer, Layer layerLegend)
		{
			ArrayList polylines = new ArrayList();
			foreach (Entity e in entityList)
			{
				if(e is EntityPolyLine)
					polylines.Add(e);
			}
			polylines.Sort(new PolyLineSerialExtendsComparerClass());
			foreach (EntityPolyLine e in polylines)
			{
				RectangleF polylineBound = e.GetPolylineBounds();
				PointF p0, p1;
				// dLeftToRight runs from (Left, Bottom) to (Right, Top); the other direction runs
				// from (Right, Bottom) to (Left, Top).
				if (direction == FormIndexLayer.DiagonalDirection.dLeftToRight)
				{
					p0 = new PointF(polylineBound.Left, polylineBound.Bottom);
					p1 = new PointF(polylineBound.Right, polylineBound.Top);
				}
				else
				{
					p0 = new PointF(polylineBound.Right, polylineBound.Bottom);
					p1 = new PointF(polylineBound.Left, polylineBound.Top);
				}
				EntityText text = new EntityText(new PointF(), new PointF(0.0f, 0.0f), "" + index, DXFspec.Justification.MiddleCenter, textHeight, 0.0f);
				text.Color = color;
				text.Layer = destLayer;
				text.State = EntityState.InsertedPassive;
				text.UpdateEntityPath();
				
				RectangleF textBounds = text.GetBoundingRectangle();
				// The radius is half the diagonal of the text bounds times circleTextRadiusCoef:
				// bounds of 6 by 8 give sqrt(9 + 16) = 5, then 5 times the coefficient.
				float circleRadius = (float)Math.Sqrt(Math.Pow(textBounds.Width/2, 2) + Math.Pow(textBounds.Height/2, 2)) * Settings.circleTextRadiusCoef;
				
				PointF center, point1, point2;
				Tools.ToolTextRefCircleDiag.calculatePoints(p0, p1, circleRadius, out center, out point1, out point2);
				
				EntityLine l1 = new EntityLine(p0, point1);
				l1.Color = color;
				l1.LineType = lineType;
				l1.Layer = destLayer;
				l1.State = EntityState.InsertedPassive;
				
				EntityLine l2 = new EntityLine(point2, p1);
				l2.Color = color;
				l2.LineType = lineType;
				l2.Layer = destLayer;
				l2.State = EntityState.InsertedPassive;
				
				EntityCircle circle = new EntityCircle(center, circleRadius);
				circle.Color = color;
				circle.LineType = lineType;
				circle.Layer = destLayer;
				circle.State = EntityState.InsertedPassive;
				
				text.MoveHandleTo(center, 2);
				text.EditingFinished();
				destLayer.AddEntity(text);
				l1.EditingFinished();
				destLayer.AddEntity(l1);
				l2.EditingFinished();
				destLayer.AddEntity(l2);
				circle.EditingFinished();
				destLayer.AddEntity(circle);
				
				// Placeholders take the form %name%, where name is a Settings string, and are
				// filled with the parent caption, serial and extends. The description puts the
				// index first, as in 7 - followed by the filled pattern.
				string legendText = textPattern.Replace(string.Format("%{0}%", Settings.GetString("Caption")), e.ParentCaption);
				legendText = legendText.Replace(string.Format("%{0}%", Settings.GetString("Serial")), e.ParentSerial);
				legendText = legendText.Replace(string.Format("%{0}%", Settings.GetString("Extends")), e.ParentExtends);
				string description = string.Format("{0} - {1}", index, legendText);
				EntityText legend = new EntityText(drawing.GetLegendPosition(), new PointF(0.0f, 0.0f), description, DXFspec.Justification.Left, Settings.legendTextHeight, 0.0f);
				
				legend.UpdateEntityPath();
				legend.EditingFinished();
				layerLegend.AddEntity(legend);
				drawing.Legend.Add(legend);
				
				index++;
			}
		}
		#endregion
		
		public override string ToString()
		{
			return layerName;
		}
		
		/// <summary>
		/// Elements missing from node leave the current values in place. Present values go through
		/// bool.Parse and int.Parse, which throw on malformed text.
		/// </summary>
		public void LoadFromStream(XmlNode node, LineTypeList lineTypeList, BlockList blockList, XpProgressBar progressBar)
		{
			if (node["name"] != null)
			{
				layerName = node["name"].InnerText;
			}
			if (node["internalName"] != null)
			{
				internalName = node["internalName"].InnerText;
			}
			if (node["visible"] != null)
			{
				visible = bool.Parse(node["visible"].InnerText);
			}
			if (node["frozen"] != null)
			{
				frozen = bool.Parse(node["frozen"].InnerText);
			}
			if (node["color"] != null)
			{
				color = int.Parse(node["color"].InnerText);
			}
			string ltName = "";
			if (node["lineType"] != null)
			{
				ltName = node["lineType"].InnerText;
			}
			
			// The property setter also re-reads lineType from drawing.LineTypes and calls
			// DoModified, so loading marks the drawing modified. A missing element looks up the
			// empty name, and the index is then clamped to at least 0.
			LineTypeIndex = lineTypeList.GetLineTypeIndex(ltName);
			LineTypeIndex = Math.Max(0, LineTypeIndex);
			if (node["entities"] != null)
			{
				LoadEntityList(node["entities"], this, lineTypeList, blockList, progressBar);
			}
		}
		
		/// <summary>
		/// Layer parents get AddEntity, which also places the entity in the sector map; EntityList
		/// parents get only Add. For any other parent, the loaded entity is not kept.
		/// </summary>
		public static void LoadEntityList(XmlNode node, object parent, LineTypeList lineTypeList, BlockList blockList, XpProgressBar progressBar)
		{
			foreach(XmlNode child in node)
			{
				// A child that matches no case, such as a comment, leaves ent null and is skipped.
				Entity ent = null;
				switch (child.Name)
				{
					case "EntityPolyLine":
						ent = new EntityPolyLine();
						break;
					case "EntityLine":
						ent = new EntityLine();
						break;
					case "EntityCircle":
						ent = new EntityCircle();
						break;
					case "EntityArc":
						ent = new EntityArc();
						break;
					case "EntityEllipse":
						ent = new EntityEllipse();
						break;
					case "EntityText":
						ent = new EntityText();
						break;
					case "EntityInsert":
						ent = new EntityInsert();
						break;
					case "EntityDimension":
						ent = new EntityDimension();
						break;
				}
				if (ent != null)
				{
					ent.LoadFromStream(child, lineTypeList);
					if (ent is EntityInsert)
					{
						// If no block has that name, the insert's Block stays unset.
						Block block = blockList.FindBlockByName(((EntityInsert)ent).BlockName);
						if (block != null)
						{
							((EntityInsert)ent).Block = block;
						}
					}
					if (parent is Layer)
					{
						((Layer)parent).AddEntity(ent);
					}
					else if (parent is EntityList)
					{
						((EntityList)parent).Add(ent);
					}
					
					// CurrentEntityNumber is a shared counter advanced once per entity, so it and
					// TotalEntities must be set before loading. Tag must hold a boxed int: 1 maps
					// progress to 70 to 100, and anything else maps it to 0 to 100. At entity 50
					// of 200 this gives 70 plus floor(7.5) = 77, or otherwise ceil(25) = 25.
					int progress;
					if((int)progressBar.Tag == 1)
					{
						float loadedShare = (float)(++Drawing.CurrentEntityNumber)/Drawing.TotalEntities;
						loadedShare = loadedShare * 30;
						progress = 70+(int)Math.Floor(loadedShare);
					}
					else
					{
						progress = (int)Math.Ceiling((float)(++Drawing.CurrentEntityNumber)/Drawing.TotalEntities * 100);
					}
					
					if(progressBar.Position != progress)
					{
						progressBar.Position = progress;
						progressBar.Update();
						Console.WriteLine("ProgressBar position: {0}, entity {1} out of {2}",progressBar.Position, Drawing.CurrentEntityNumber, Drawing.TotalEntities);
					}
				}
			}
		}
		
		/// <summary>
		/// Writes the element names that LoadFromStream reads, leaving out lineType when the index
		/// has no name. Active, Comment and ShouldBeDeleted are not saved.
		/// </summary>
		public void SaveToStream(XmlTextWriter writer, LineTypeList lineTypeList, XpProgressBar progressBar)
		{
			writer.WriteStartElement("layer");
			writer.WriteElementString("name", layerName);
			writer.WriteElementString("internalName", internalName);
			writer.WriteElementString("visible", visible.ToString());
			writer.WriteElementString("frozen", frozen.ToString());
			writer.WriteElementString("color", color.ToString());
			string name = lineTypeList.GetLineTypeName(LineTypeIndex);
			if (name != null)
			{
				writer.WriteElementString("lineType", name);
			}
			
			entityList.SaveToStream(writer, lineTypeList, progressBar);
			
			writer.WriteEndElement();
		}
		
		public void DoModified()
		{
			drawing.DoModified();
		}
		#region Properties
		public string Name
		{
			get { return layerName; }
			set { layerName = value; DoModified(); }
		}
		
		public string InternalName
			{get{return internalName;}}
		
		public bool Visible
		{
			get { return visible; }
			set { visible = value; DoModified(); }
		}
		
		/// <summary>
		/// Unlike Name, Visible and Color, setting Frozen, Active or Comment does not call
		/// DoModified.
		/// </summary>
		public bool Frozen
		{
			get { return frozen; }
			set { frozen = value; }
		}
		
		public int Color
		{
			get { return color; }
			set { color = value; DoModified(); }
		}
		
		public int LineTypeIndex
		{
			get { return lineTypeIndex; }
			set { lineTypeIndex = value; lineType = drawing.LineTypes[lineTypeIndex]; DoModified(); }
		}
		
		public LineType LineType
		{
			get { return lineType; }
		}
		
		public bool Active
		{
			get { return active; }
			set { active = value; }
		}
		
		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}
		
		public Drawing Drawing
		{
			get { return drawing; }
		}
		
		public bool CanSelect
		{
			get { return visible && !frozen; }
		}
		
		public bool CanSnap
		{
			get { return visible && !frozen; }
		}
		
		public Entity EditedEntity
		{
			set {editedEntity = value;}
		}
		
		public SizeF SectorSize
		{
			get { return sectorMap.SectorSize; }
		}
		
		public RectangleF SectorMapBounds
		{
			get {return sectorMapBounds;}
		}
		
		public int EntityCount
		{
			get {return entityList.EntityCount;}
		}
		
		public bool ShouldBeDeleted
		{
			get { return shouldBeDeleted; }
			set { shouldBeDeleted = value; }
		}
		#endregion
		
		private string layerName;
		private string internalName;
		private bool visible;
		private bool frozen;
		private int color;
		private int lineTypeIndex;
		private LineType lineType;
		private bool active;
		private bool shouldBeDeleted;
		private Drawing drawing;
		private EntityList entityList;
		private SortedList entitiesToDraw;
		private SectorMap sectorMap;
		private RectangleF sectorMapBounds;
		private string comment;
		private Entity editedEntity;
	}
	
	public class PolyLineSerialExtendsComparerClass : IComparer
	{
		/// <summary>
		/// Sorts by DBSerial, with null counted as empty, and for equal serials puts the larger
		/// width plus height first. Both arguments must be EntityPolyLine.
		/// </summary>
		int IComparer.Compare(object x, object y)
		{
			EntityPolyLine first = x as EntityPolyLine;
			EntityPolyLine second = y as EntityPolyLine;
			int result = (first.DBSerial ?? "").CompareTo(second.DBSerial ?? "");
			if (result == 0)
			{
				RectangleF firstBounds = first.GetPolylineBounds();
				RectangleF secondBounds = second.GetPolylineBounds();
				// The size gap is multiplied by 1000 and truncated: a first polyline at 2 + 3 = 5
				// against a second at 4 + 4 = 8 gives 3000, so the first sorts after the second.
				// Gaps under 0.001 become 0 and count as equal.
				return (int)(1000.0f * (secondBounds.Width + secondBounds.Height - (firstBounds.Width + firstBounds.Height)));
			}
			return result;
		}
	}
}
