/*
 * Represents a point entity at a single model coordinate. It draws as a zero-length line at the
 * view position, keeps a 1x1 rectangle as its path for bounds tests, writes one extra point
 * element to XML, and uses EntityPointData for undo snapshots.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DXFEditor.Entities
{
	public class EntityPoint : Entity
	{
		protected PointF point;

		/// <summary>
		/// The point keeps its default of (0,0).
		/// </summary>
		public EntityPoint()
		{
			entityName = "EntityPoint";
		}

		public EntityPoint(PointF p)
		{
			entityName = "EntityPoint";
			point = p;
		}

		public override bool Draw(ViewArea view, BackBuffer graphics)
		{
			// Returns false without drawing when the entity is deleted or was already drawn in
			// this view generation.
			if (!ShouldDraw(view))
			{
				return false;
			}
			if (view.Type == ViewAreaType.Main)
			{
				// Recorded so that Synchronize later shifts cached geometry by the right amount.
				lastDrawnOrigin = view.Origin;
			}
			// This pen is a clone of the cached one, so it is disposed here.
			System.Drawing.Pen pen = GetDrawPen(view.CurrentDrawing);
			Point p = view.ModelToView(point);
			// A zero-length line makes the point visible at the pen's width.
			graphics.DrawLine(pen, p, p);
			pen.Dispose();
			return true;
		}
		
		public override void Move (float deltaX, float deltaY)
		{
			point.X += deltaX;
			point.Y += deltaY;
			// UpdateEntityPath also calls DoModified, so moving marks the layer modified.
			UpdateEntityPath();
		}

		public override void UpdateEntityPath()
		{
			DoModified();
			entityPath.Reset();
			// A 1x1 rectangle gives the point nonzero bounds for sector and intersection tests.
			entityPath.AddRectangle (new RectangleF(point, new SizeF(1, 1)));
		}

		protected override void SaveDataToStream(XmlTextWriter writer, LineTypeList lineTypeList)
		{
			base.SaveDataToStream (writer, lineTypeList);
			SavePointToStream (writer, point);
		}

		protected override void LoadDataFromStream(XmlNode node, LineTypeList lineTypeList)
		{
			base.LoadDataFromStream (node, lineTypeList);
			point = LoadPointFromStream (node["point"]);
		}

		/// <summary>
		/// The argument must be an EntityPointData, or the cast throws InvalidCastException.
		/// </summary>
		public override void GetEntityData (EntityData entityData)
		{
			base.GetEntityData (entityData);
			((EntityPointData)entityData).Point = point;
		}

		/// <summary>
		/// Supplies the undo snapshot taken when State becomes Edited.
		/// </summary>
		public override EntityData GetEntityData ()
		{
			EntityPointData entityData = new EntityPointData();
			GetEntityData (entityData);
			return entityData;
		}

		public override void SetEntityData (EntityData entityData)
		{
			base.SetEntityData (entityData);
			point = ((EntityPointData)entityData).Point;
		}

		public virtual PointF Location
		{
			get
			{
				return point;
			}
		}
	}
}
