using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using Framework.Controls;

namespace DXFEditor.Entities
{
	/// <summary>
	/// Class to store and control a list of entities.
	/// </summary>
	public class EntityList
	{
		#region Variables
		/// <summary>
		/// Generic list to store the entities.
		/// </summary>
		private List<Entity> entityList;
		#endregion
		#region Constructor
		/// <summary>
		/// Public constructor for the entity list.
		/// </summary>
		public EntityList()
		{
			entityList = new List<Entity>();
		}
		#endregion
		#region Functions
		/// <summary>
		/// Clears the entity list.
		/// </summary>
		public void Clear()
		{
			entityList.Clear();
		}
		/// <summary>
		/// Adds a new entity to the list.
		/// </summary>
		/// <param name="entity">Entity to add</param>
		public void Add(Entity entity)
		{
			entityList.Add(entity);
		}
		/// <summary>
		/// Adds a range of entities to the list.
		/// </summary>
		/// <param name="entities">Entities to add</param>
		public void AddRange(Array entities)
		{
			foreach (Entity entity in entities)
				Add(entity);
		}
		/// <summary>
		/// Adds a range of entities to the list.
		/// </summary>
		/// <param name="entities">Entities to add</param>
		public void AddRange(List<Entity> entities)
		{
			foreach (Entity entity in entities)
				Add(entity);
		}
		/// <summary>
		/// Removes a specified entity from the list.
		/// </summary>
		/// <param name="entity">Entity to remove</param>
		public void RemoveEntity(Entity entity)
		{
			// The entity marks itself removed but stays in the list, which is why other members
			// check Deleted and Count includes such entities.
			entity.Remove();
		}
		/// <summary>
		/// Returns if an entity is in the list or not.
		/// </summary>
		/// <param name="entity">Entity to verify</param>
		public bool ContainsEntity(Entity entity)
		{
			return entityList.Contains(entity);
		}
		/// <summary>
		/// Performs hit test on the selected entities.
		/// </summary>
		/// <param name="point">Point to do hit testing</param>
		/// <param name="view">Eye of the observer</param>
		/// <param name="ent">Hitted entity if any</param>
		/// <returns></returns>
		public int HitTest(Point point, ViewArea view, out Entity ent)
		{
			ent = null;
			// Selected entities are tested first, so an entity's handles win over an unselected
			// entity lying on top of it. Deleted entities in the selected list are still tested
			// here.
			foreach (Entity entity in GetSelectedList())
			{
				entity.Synchronize(view);
				int handle = entity.HitTest(point, view);
				if (handle > -1)
				{
					ent = entity;
					return handle;
				}
			}
			foreach (Entity entity in entityList)
			{
				entity.Synchronize(view);
				// Selected entities were already tested in the first loop, so they are skipped
				// here. Synchronize still runs for every entity, including deleted ones.
				if (!entity.Deleted && !entity.Selected)
				{
					int handle = entity.HitTest(point, view);
					if (handle > -1)
					{
						ent = entity;
						return handle;
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Performs selection on all entities contained or that cross with a given rectangle.
		/// </summary>
		/// <param name="rectangle">Rectangle to use for selection</param>
		/// <param name="shift">Flag to indicate shift key pressed</param>
		public void PerformSelection(RectangleF rectangle, bool shift)
		{
			foreach (Entity entity in entityList)
			{
				if (!entity.Deleted && entity.IsContained(rectangle))
					entity.Select(shift);
			}
		}
		/// <summary>
		/// Returns the list of entities affected by a certain rectangle.
		/// </summary>
		/// <param name="rectangle">Rectangle of selection</param>
		/// <param name="crossing">Flag to select also entities that intersect with the selection</param>
		/// <returns></returns>
		public List<Entity> GetAffectedEntities(RectangleF rectangle, bool crossing)
		{
			List<Entity> result = new List<Entity>();
			foreach (Entity entity in entityList)
			{
				if (!entity.Deleted)
				{
					if (entity.IsContained(rectangle))
						result.Add(entity);
					else if (crossing && entity.IntersectsWith(rectangle, true))
						result.Add(entity);
				}
			}
			return result;
		}
		/// <summary>
		/// Returns the list of selected entities.
		/// </summary>
		/// <returns></returns>
		public List<Entity> GetSelectedList()
		{
			List<Entity> list = new List<Entity>();
			foreach (Entity entity in entityList)
			{
				if (entity.Selected)
					list.Add(entity);
			}
			return list;
		}
		/// <summary>
		///  Gets a list of entities whose regions contain a point.
		/// </summary>
		/// <param name="point">Point to verify.</param>
		/// <returns></returns>
		public List<Entity> GetEntitiesContainingPoint(PointF point)
		{
			List<Entity> list = new List<Entity>();
			foreach (Entity entity in entityList)
			{
				if (!entity.Deleted && entity.RegionContainsPoint(point))
					list.Add(entity);
			}
			return list;
		}
		/// <summary>
		/// Gets the bounding rectangle of the entity list.
		/// </summary>
		/// <returns></returns>
		public RectangleF GetBoundingRectangle()
		{
			// An empty list returns a rectangle with MaxValue corners and a negative size. Deleted
			// entities are included in the bounds.
			float minX = Single.MaxValue, maxX = Single.MinValue, minY = Single.MaxValue, maxY = Single.MinValue;
			foreach (Entity ent in entityList)
			{
				RectangleF rect = ent.GetBoundingRectangle();
				minX = Math.Min(minX, rect.X);
				maxX = Math.Max(maxX, rect.X + rect.Width);
				minY = Math.Min(minY, rect.Y);
				maxY = Math.Max(maxY, rect.Y + rect.Height);
			}
			return new RectangleF(minX, minY, maxX - minX, maxY - minY);
		}
		/// <summary>
		/// Gets the snap point closest to a given point.
		/// </summary>
		/// <param name="p">Point to evaluate</param>
		/// <param name="maxDistance">Radius in which find a snap point</param>
		/// <param name="snapPoint">Closest snap point</param>
		/// <param name="type">Type of snap point</param>
		/// <param name="ent">Entity that contains the snap point</param>
		public bool GetSnapPoint(PointF p, float maxDistance,
			out PointF snapPoint, out SnapPointType type, out Entity ent)
		{
			// The first entity in list order within maxDistance wins, not the closest one.
			foreach (Entity entity in entityList)
			{
				if (!entity.Deleted)
					if (entity.GetSnapPoint(p, maxDistance, out snapPoint, out type))
					{
						ent = entity;
						return true;
					}
			}
			type = SnapPointType.None;
			snapPoint = new PointF(0, 0);
			ent = null;
			return false;
		}
		/// <summary>
		/// Selects all the entities in the list.
		/// </summary>
		public void SelectAll()
		{
			foreach (Entity entity in entityList)
				entity.Selected = true;
		}
		/// <summary>
		/// Unselects all the entities in the list.
		/// </summary>
		public void UnSelectAll()
		{
			foreach (Entity entity in entityList)
				entity.Selected = false;
		}
		/// <summary>
		/// Implementation of IEnumerator.
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return entityList.GetEnumerator();
		}
		/// <summary>
		/// Writes the entity information to a XmlText File.
		/// </summary>
		/// <param name="writer">Xml text writer to save the entity information</param>
		public void SaveToStream(XmlTextWriter writer, LineTypeList lineTypeList, XpProgressBar progressBar)
		{
			writer.WriteStartElement("entities");
			foreach (Entity entity in entityList)
			{
				entity.SaveToStream(writer, lineTypeList);
				int progressSaved = 0;
				// A Tag of 1 means saving is one phase of a larger job, so entities fill only the
				// 0 to 30 range (floored). Otherwise they fill 0 to 100 (ceiling). Example: entity
				// 15 of 50 gives 9 or 30. The Tag must be a boxed int.
				if ((int)progressBar.Tag == 1)
				{
					// CurrentEntityNumber is a shared static counter. It must be reset and
					// TotalEntities set nonzero before saving.
					float progress = (((float)(++Drawing.CurrentEntityNumber) / (float)Drawing.TotalEntities) * 30.0f);
					progressSaved = (int)Math.Floor(progress);
				}
				else
					progressSaved = (int)Math.Ceiling( (((float)(++Drawing.CurrentEntityNumber) / (float)Drawing.TotalEntities) * 100.0f ));
				// Updating only when the value changes avoids repainting the bar once per entity.
				if(progressBar.Position != progressSaved) 
				{
					progressBar.Position = progressSaved;
					progressBar.Update();
					Console.WriteLine(progressBar.Position.ToString());
				}
			}
			writer.WriteEndElement();
		}
		#endregion
		#region Properties
		/// <summary>
		/// Returns the number of real entities distinct from deleted ones.
		/// </summary>
		public int EntityCount
		{
			get
			{
				int count = 0;
				foreach (Entity entity in entityList)
					if (!entity.Deleted)
						count++;
				return count;
			}
		}
		/// <summary>
		/// Returns the total number of entities in the list, deleted included.
		/// </summary>
		public int Count
		{
			get
			{
				return entityList.Count;
			}
		}
		/// <summary>
		/// Returns the entity contained in an index.
		/// </summary>
		/// <param name="index">Index of the entity</param>
		/// <returns></returns>
		public Entity this[int index]
		{
			get
			{
				if (index < 0 || index >= entityList.Count) return null;
				return entityList[index];
			}
		}
		/// <summary>
		/// Returns a list with all the entities in the entity list.
		/// </summary>
		public List<Entity> Entities
		{
			get
			{
				// This returns the live internal list, so callers' changes affect it directly.
				return entityList;
			}
		}
		#endregion
	}
}
