using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Flobbster.Windows.Forms;
using DXFEditor.Tools;

namespace DXFEditor.Entities
{
	/// <summary>
	/// Class to store a circle.
	/// </summary>
	internal class EntityCircle : EntityPoint
	{
		#region Variables
		/// <summary>
		/// Saves the radius of the circle.
		/// </summary>
		protected float radius;
		#endregion
		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public EntityCircle()
		{
			entityName = "EntityCircle";
			radius = 0.0f;
		}
		/// <summary>
		/// Public constructor.
		/// </summary>
		/// <param name="p">Center of the circle</param>
		/// <param name="r">Radius of the circle</param>
		public EntityCircle(PointF p, float r) : base(p)
		{
			radius = r;
			entityName = "EntityCircle";
		}
		#endregion
		#region Functions
		/// <summary>
		/// Fills the internal property table.
		/// </summary>
		/// <param name="onlyBasic">Flag to only fill basic entity properties</param>
		protected override void FillPropertyTable(bool onlyBasic)
		{
			if (!onlyBasic)
			{
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Center") + " X", typeof(float), Settings.GetString("Geommetry"), Settings.GetString("CenterXHint"), point.X));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Center") + " Y", typeof(float), Settings.GetString("Geommetry"), Settings.GetString("CenterYHint"), point.Y));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Radius"), typeof(float), Settings.GetString("Geommetry"), null, radius));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Perimeter"), typeof(float), Settings.GetString("Geommetry"), null, 0) { Attributes = new Attribute[] { ReadOnlyAttribute.Yes } });
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Area"), typeof(float), Settings.GetString("Geommetry"), null, 0) { Attributes = new Attribute[] { ReadOnlyAttribute.Yes } });
			}
			// The circle-specific rows are added first and the base is then told to add only the
			// basic rows, so point rows are not duplicated.
			base.FillPropertyTable(true);
		}
		/// <summary>
		/// Updates and gets the internal property table.
		/// </summary>
		/// <returns></returns>
		public override PropertyTable GetProperties(LineTypeList lineTypes, bool onlyBasic)
		{
			if (!onlyBasic)
			{
				propertyTable[Settings.GetString("Center") + " X"] = point.X;
				propertyTable[Settings.GetString("Center") + " Y"] = point.Y;
				propertyTable[Settings.GetString("Radius")] = radius;
				// Perimeter and Area are written as formatted strings into float-typed read-only
				// rows. Example: a radius of 2 gives "12.566" and "12.566".
				propertyTable[Settings.GetString("Perimeter")] = ((float)(radius * 2.0 * Math.PI)).ToString("f3");
				propertyTable[Settings.GetString("Area")] = ((float)(Math.PI * Math.Pow(radius, 2))).ToString("f3");
			}

			return base.GetProperties(lineTypes, true);
		}
		/// <summary>
		/// Gives the internal property table to the children.
		/// </summary>
		/// <returns></returns>
		public override void SetProperties(bool onlyBasic)
		{
			if (!onlyBasic)
			{
				// The values are read back with an unboxing float cast, so the property grid must
				// store floats. UpdateEntityPath is then needed to rebuild the hit path.
				point.X = (float)propertyTable[Settings.GetString("Center") + " X"];
				point.Y = (float)propertyTable[Settings.GetString("Center") + " Y"];
				radius = (float)propertyTable[Settings.GetString("Radius")];
				UpdateEntityPath();
			}
			base.SetProperties(true);
		}
		/// <summary>
		/// Draws the circle into a graphics.
		/// </summary>
		/// <param name="graphics">graphics on which the circle will be drawn</param>
		public override bool Draw(ViewArea view, BackBuffer graphics)
		{
			if (!ShouldDraw(view))
				return false;
			if(view.Type == ViewAreaType.Main)
				lastDrawnOrigin = view.Origin;
			// Circles smaller than about a pixel are skipped, except while being inserted when the
			// radius is not yet meaningful.
			if (view.ModelToView(radius) > 1 || state == EntityState.Inserted)
			{
				Pen pen = GetDrawPen(view.CurrentDrawing);
				if (state != EntityState.Inserted)
				{
					if (selected && view.ShowSelection)
						pen.DashStyle = DashStyle.Dash;
					Rectangle bounds = view.ModelToView(entityPath.GetBounds());
					graphics.DrawEllipse(pen, bounds);

					GraphicsPath path;
					// One outline path is kept per view and reused via Reset, so hit testing in
					// each view matches what was last drawn there.
					if (recentlyDrawnPath.ContainsKey(view))
					{
						path = (GraphicsPath)recentlyDrawnPath[view];
						path.Reset();
					}
					else
					{
						path = new GraphicsPath();
						recentlyDrawnPath.Add(view, path);
					}
					path.AddEllipse(bounds);
				}
				if (state == EntityState.Edited && view.ActiveTool is ToolPointer)
				{
					Point center = view.ModelToView(point);
					Point editedCenter = view.ModelToView(editedHandlePos);
					// Handle 1 drags the center, so a same-radius preview is drawn at the new
					// position. Any other handle previews a new radius equal to the distance from
					// the center to the cursor.
					if (editedHandleNumber == 1)
					{
						graphics.DrawEllipse(pen, view.ModelToView(new RectangleF(new PointF(editedHandlePos.X - radius, editedHandlePos.Y - radius), new SizeF(2 * radius, 2 * radius))));
						graphics.DrawLine(Settings.EditLinePen, center.X, center.Y, editedCenter.X, editedCenter.Y);
					}
					else
					{
						float rad = (float)Math.Sqrt(Math.Pow(editedHandlePos.X - point.X, 2) + Math.Pow(editedHandlePos.Y - point.Y, 2));
						graphics.DrawEllipse(pen, view.ModelToView(new RectangleF(new PointF(point.X - rad, point.Y - rad), new SizeF(2 * rad, 2 * rad))));
						graphics.DrawLine(Settings.EditLinePen, center.X, center.Y, editedCenter.X, editedCenter.Y);
					}
				}
				else if (state == EntityState.Inserted)
				{
					float rad = (float)Math.Sqrt(Math.Pow(editedHandlePos.X - point.X, 2) + Math.Pow(editedHandlePos.Y - point.Y, 2));
					graphics.DrawEllipse(pen, view.ModelToView(new RectangleF(new PointF(point.X - rad, point.Y - rad), new SizeF(2 * rad, 2 * rad))));
					graphics.DrawLine(Settings.EditLinePen, view.ModelToView(point), view.ModelToView(editedHandlePos));
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Draws the circle into a graphics, with a scale factor.
		/// </summary>
		/// <param name="graphics">graphics on which the circle will be drawn</param>
		/// <param name="scale">stretching factor</param>
		public override bool Draw(ViewArea view, BackBuffer graphics, PointF insertPoint, float scaleX, float scaleY, float rotation)
		{
			GraphicsPath path = new GraphicsPath();
			Pen pen = Pens.White;
			RectangleF boundsF = new RectangleF(point.X + insertPoint.X - radius, point.Y + insertPoint.Y - radius, 2 * radius, 2 * radius);
			Rectangle bounds = view.ModelToView(boundsF);
			Point insertP = view.ModelToView(insertPoint);

			path.AddEllipse(bounds);

			Matrix matrix = new Matrix();
			// Rotated and scaled about the insert point. The rotation is negated as 360 - rotation
			// because view Y is flipped relative to world Y.
			matrix.RotateAt(360.0f - rotation, insertP);
			matrix.Translate(insertP.X, insertP.Y);
			matrix.Scale(scaleX, scaleY);
			matrix.Translate(-insertP.X, -insertP.Y);

			path.Transform(matrix);
			graphics.DrawPath(pen, path);
			return true;
		}
		/// <summary>
		/// Draws the circle on a given graphics for printing.
		/// </summary>
		/// <param name="graphics">reference where the circle will be printed</param>
		public override void Print(PrintArea printArea)
		{
			RectangleF bounds = printArea.ModelToView(entityPath.GetBounds());
			printArea.PrintDC.DrawEllipse(GetPrintPen(printArea), bounds);
		}
		/// <summary>
		/// Gets a handle of the circle.
		/// </summary>
		/// <param name="view">Active view</param>
		/// <param name="handleNumber">Number of handle</param>
		/// <returns></returns>
		public override Point GetHandle(ViewArea view, int handleNumber)
		{
			switch (handleNumber)
			{
				case 1: return view.ModelToView(point);
				case 2: return view.ModelToView(new PointF(point.X - radius, point.Y));
				case 3: return view.ModelToView(new PointF(point.X, point.Y - radius));
				case 4: return view.ModelToView(new PointF(point.X + radius, point.Y));
				case 5: return view.ModelToView(new PointF(point.X, point.Y + radius));
				default: return view.ModelToView(point);
			}
		}
		/// <summary>
		/// Performs the finish edit function on a handle.
		/// </summary>
		/// <param name="snapPointCaptured"></param>
		/// <param name="snapPoint"></param>
		public override void FinishEditing(bool snapPointCaptured, PointF snapPoint)
		{
			PointF editPoint;
			if (snapPointCaptured) editPoint = snapPoint;
			else editPoint = editedHandlePos;

			bool translate = false;
			// Only handle 1 translates the circle. Handles 2 to 5 all set the radius to the
			// distance from the center to the edit point.
			if ((editedHandleNumber) == 1) // center
			{
				this.point = editPoint;
				translate = true;
			}
			else
				radius = (float)Math.Sqrt(Math.Pow(editPoint.X - point.X, 2) + Math.Pow(editPoint.Y - point.Y, 2));
			EditingFinished(translate);
		}
		/// <summary>
		/// Moves the entity along X and Y axis.
		/// </summary>
		/// <param name="deltaX">Value in X axis</param>
		/// <param name="deltaY">Value in Y axis</param>
		public override void Move(float deltaX, float deltaY)
		{
			base.Move(deltaX, deltaY);
		}
		/// <summary>
		/// Moves the entity to a point.
		/// </summary>
		/// <param name="point">Point where the handle will be moved</param>
		/// <param name="handleNumber">Number of handle to move</param>
		public override void MoveHandleTo(PointF point, int handleNumber)
		{
			// Only the center handle moves here. Other handles only rebuild the path, with the
			// radius unchanged.
			if (handleNumber == 1)
				this.point = point;
			UpdateEntityPath();
		}
		/// <summary>
		/// Updates the entity path.
		/// </summary>
		public override void UpdateEntityPath()
		{
			DoModified();
			entityPath.Reset();
			entityPath.AddEllipse(new RectangleF(new PointF(point.X - radius, point.Y - radius), new SizeF(2 * radius, 2 * radius)));
		}
		/// <summary>
		/// Makes a hit test on the circle path to see if a point is on the outline path of the circle.
		/// </summary>
		/// <param name="path">Path to perform the hit testing</param>
		/// <param name="point">Point to perform the testing</param>
		/// <returns></returns>
		protected override bool PathHitTest(GraphicsPath path, Point point)
		{
			// A 5-pixel pen makes the outline clickable within a few pixels of the circle.
			return path.IsOutlineVisible(point, new Pen(System.Drawing.Color.White, 5.0f));
		}
		/// <summary>
		/// Evaluates if a circle intersects with a rectangle.
		/// </summary>
		/// <param name="rectangle">rectangle to evaluate</param>
		/// <param name="contained">true if the function should check if the entity is totally contained inside the rectangle</param>
		/// <returns></returns>
		public override bool IntersectsWith(RectangleF rectangle, bool contained)
		{
			// Coordinates are scaled by 1000 before building the region, so that small world sizes
			// are not lost to GDI+ region precision.
			float scale = 1000f;

			if (contained && IsContained(rectangle))
				return true;

			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(new RectangleF(new PointF((point.X - radius) * scale, (point.Y - radius) * scale),
				new SizeF(2 * radius * scale, 2 * radius * scale)));
			RectangleF scaledRectangle = new RectangleF(rectangle.X * scale, rectangle.Y * scale, rectangle.Width * scale, rectangle.Height * scale);
			// When contained is false, a rectangle touching the filled disc counts as
			// intersecting, not only the outline.
			bool visible = Utils.RegionIsVisible(path, scaledRectangle);
			path.Dispose();
			return visible;
		}
		/// <summary>
		/// Gets a snap point on the circle to another point.
		/// </summary>
		/// <param name="point">Point to evaluate</param>
		/// <param name="maxDistance">Radius in which to evaluate a snap point</param>
		/// <param name="snapPoint">Associated snap point</param>
		/// <param name="type">Type of snap point this is</param>
		public override bool GetSnapPoint(PointF p, float maxDistance, out PointF snapPoint,
			out SnapPointType type)
		{
			// Only the center is offered as a snap point, and only when Center snapping is
			// enabled.
			if ((Settings.snapMode & SnapPointType.Center) == SnapPointType.Center &&
				Utils.GetDistance(p, point) <= maxDistance)
			{
				type = SnapPointType.Center;
				snapPoint = point;
				return true;
			}
			type = SnapPointType.None;
			snapPoint = new PointF(0, 0);
			return false;
		}
		/// <summary>
		/// Writes the entity information to a XmlText File.
		/// </summary>
		/// <param name="writer">Xml text writer to save the entity information</param>
		protected override void SaveDataToStream(XmlTextWriter writer, LineTypeList lineTypeList)
		{
			base.SaveDataToStream(writer, lineTypeList);
			writer.WriteElementString("radius", Utils.FloatToXml(radius));
		}
		/// <summary>
		/// Reads the attributes of a circle from a Xml node.
		/// </summary>
		/// <param name="node">Xml node that represents the entity</param>
		protected override void LoadDataFromStream(XmlNode node, LineTypeList lineTypeList)
		{
			base.LoadDataFromStream(node, lineTypeList);
			if (node["radius"] != null)
			{
				radius = Utils.ParseFloat(node["radius"].InnerText);
			}
		}
		/// <summary>
		/// Loads the data of the entity to a object container.
		/// </summary>
		/// <param name="entityData">Reference to the object where the data will be loaded on</param>
		public override void GetEntityData(EntityData entityData)
		{
			// The cast requires an EntityCircleData. Any other EntityData subtype throws
			// InvalidCastException.
			base.GetEntityData(entityData);
			((EntityCircleData)entityData).Radius = radius;
		}
		/// <summary>
		/// Gets the entity data into a newly created object.
		/// </summary>
		/// <returns></returns>
		public override EntityData GetEntityData()
		{
			EntityCircleData entityData = new EntityCircleData();
			GetEntityData(entityData);
			return entityData;
		}
		/// <summary>
		/// Sets the data of the entity from an object container.
		/// </summary>
		/// <param name="entityData">Object container with the data to load</param>
		public override void SetEntityData(EntityData entityData)
		{
			base.SetEntityData(entityData);
			radius = ((EntityCircleData)entityData).Radius;
		}
		#endregion
		#region Properties
		/// <summary>
		/// Number of handles for the entity.
		/// </summary>
		public override int HandleCount
		{
			get
			{
				return 5;
			}
		}
		/// <summary>
		/// Gets the Radius of the circle.
		/// </summary>
		public float Radius
		{
			get
			{
				return radius;
			}
		}
		#endregion
	}
}
