/*
 * Models a straight segment from the inherited point, which is the start, to endPoint, and
 * implements the entity operations the editor calls: drawing to a view or as part of an insert,
 * printing, handle editing, hit and snap tests, property-grid exchange, and XML and data-object
 * persistence. Three handles are exposed: 1 is the start, 2 the midpoint and 3 the end. While a
 * handle is dragged, Draw previews the result from editedHandlePos, and FinishEditing applies the
 * same rule to the stored points. Each override handles the end point and passes the rest to
 * EntityPoint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Xml;
using Flobbster.Windows.Forms;
using DXFEditor.Tools;

namespace DXFEditor.Entities
{
	/// <summary>
	/// A entity representing a linear line.
	/// </summary>
	public class EntityLine : EntityPoint
	{
		/// <summary>
		/// Second end of the segment in model coordinates; the first end is the inherited point
		/// field.
		/// </summary>
		protected PointF endPoint;

		public EntityLine() 
		{
			entityName = "EntityLine";
		}

		public EntityLine(PointF p, PointF p2) : base(p)
		{
			endPoint = p2;
			entityName = "EntityLine";
		}

		#region Properties

		[Category("Geommetry"), Description("The start point"), Browsable(true)]
		public PointF StartPoint
		{
			get {
				return point;
			}
			set {
				point = value;
			}
		}

		[Category("Geommetry"), Description("The end point"), Browsable(true)]
		public PointF EndPoint
		{
			get {
				return endPoint;
			}
			set {
				endPoint = value;
			}
		}

		[Category("Geommetry"), Description("The delta"), Browsable(true)]
		public SizeF Delta
		{
			get {
				// End minus start; a start of (1, 2) and an end of (4, 6) give (3, 4).
				return new SizeF(endPoint.X - point.X, endPoint.Y - point.Y);
			}
		}

		[Category("Geommetry"), Description("The length"), Browsable(true)]
		public float Length
		{
			get {
				return Utils.GetDistance(point, endPoint);
			}
		}

		#endregion // Properties

		/// <summary>
		/// Adds each endpoint as separate X and Y float entries, plus read-only Delta and Length
		/// entries. The keys are built from Settings.GetString, so GetProperties and SetProperties
		/// must build the same keys to find them. The base call always gets true.
		/// </summary>
		protected override void FillPropertyTable(bool onlyBasic)
		{
			if(!onlyBasic)
			{
				propertyTable.Properties.Add(
					new PropertySpec(Settings.GetString("StartPoint") + " X", typeof(float), 
						Settings.GetString("Geommetry"), 
						Settings.GetString("StartPointXHint"), 
						point.X));
				propertyTable.Properties.Add(
					new PropertySpec(Settings.GetString("StartPoint") + " Y", typeof(float), 
						Settings.GetString("Geommetry"), 
						Settings.GetString("StartPointYHint"), 
						point.Y));
				propertyTable.Properties.Add(
					new PropertySpec(Settings.GetString("EndPoint") + " X", typeof(float), 
						Settings.GetString("Geommetry"), 
						Settings.GetString("EndPointXHint"), 
						endPoint.X));
				propertyTable.Properties.Add(
					new PropertySpec(Settings.GetString("EndPoint") + " Y", typeof(float), 
						Settings.GetString("Geommetry"), 
						Settings.GetString("EndPointYHint"), 
						endPoint.Y));
				propertyTable.Properties.Add(
					new PropertySpec(Settings.GetString("Delta"), typeof(System.Drawing.SizeF), 
						Settings.GetString("Geommetry"), 
						null,
						Delta) { Attributes = new System.Attribute[]{ReadOnlyAttribute.Yes}});
				propertyTable.Properties.Add(
					new PropertySpec(Settings.GetString("Length"), typeof(float),
						Settings.GetString("Geommetry"), 
						null,
						Length) { Attributes = new System.Attribute[]{ReadOnlyAttribute.Yes}});
			}

			base.FillPropertyTable(true);
		}

		public override PropertyTable GetProperties(LineTypeList lineTypes, bool onlyBasic)
		{
			if(!onlyBasic)
			{
				// Copies the current geometry into the entries FillPropertyTable created; Length
				// is stored as text with three decimals.
				propertyTable[Settings.GetString("StartPoint") + " X"] = point.X;
				propertyTable[Settings.GetString("StartPoint") + " Y"] = point.Y;
				propertyTable[Settings.GetString("EndPoint") + " X"] = endPoint.X;
				propertyTable[Settings.GetString("EndPoint") + " Y"] = endPoint.Y;
				propertyTable[Settings.GetString("Delta")] = Delta;
				propertyTable[Settings.GetString("Length")] = Length.ToString("f3");
			}

			return base.GetProperties(lineTypes, true);
		}

		public override void SetProperties(bool onlyBasic)
		{
			if(!onlyBasic)
			{
				// Only the four coordinates are read back, because Delta and Length are derived
				// and their entries are read-only. The casts require the table values to be boxed
				// floats.
				point.X = (float)propertyTable[Settings.GetString("StartPoint") + " X"];
				point.Y = (float)propertyTable[Settings.GetString("StartPoint") + " Y"];
				endPoint.X = (float)propertyTable[Settings.GetString("EndPoint") + " X"];
				endPoint.Y = (float)propertyTable[Settings.GetString("EndPoint") + " Y"];
			}
			base.SetProperties(true);
		}

		public override bool Draw(ViewArea view, BackBuffer graphics)
		{
			if(!ShouldDraw(view))
				return false;

			// Only the main view records its origin in lastDrawnOrigin.
			if(view.Type == ViewAreaType.Main)
				lastDrawnOrigin = view.Origin;

			Pen pen = GetDrawPen(view.CurrentDrawing);

			// While the line is being inserted, the stored line is not drawn; only the rubber band
			// from the start to editedHandlePos further down is drawn.
			if(state != EntityState.Inserted)
			{
				if(selected && view.ShowSelection)
					pen.DashStyle = DashStyle.Dash;

				GraphicsPath path;
				// The view-space path is cached per view and reused after Reset, so it holds only
				// the latest segment drawn in that view.
				if(recentlyDrawnPath.ContainsKey(view))
				{
					path = (GraphicsPath)recentlyDrawnPath[view];
					path.Reset();
				}
				else
				{
					path = new GraphicsPath();
					recentlyDrawnPath.Add(view, path);
				}

				Point start = view.ModelToView(point);
				Point end = view.ModelToView(endPoint);
				graphics.DrawLine(pen, start, end);
				path.AddLine(start, end);	
			}

			// when edited, draw line that moves with mouse from the other endpoint to mouse position
			if((state == EntityState.Edited) && (view.ActiveTool is ToolPointer))
			{
				// draw edited line
				if(editedHandleNumber == 1)
				{
					// Dragging the start: the preview runs from the fixed end to the mouse, and an
					// edit line joins the old start to the mouse.
					Point start = view.ModelToView(endPoint);
					Point end = view.ModelToView(editedHandlePos);
					graphics.DrawLine(pen, start, end);
					graphics.DrawLine(Settings.EditLinePen, view.ModelToView(point), view.ModelToView(editedHandlePos));
				}
				else if(editedHandleNumber == 3)
				{
					// Dragging the end mirrors the case above, pivoting on the start.
					Point start = view.ModelToView(point);
					Point end = view.ModelToView(editedHandlePos);
					graphics.DrawLine(pen, start, end);
					graphics.DrawLine(Settings.EditLinePen, view.ModelToView(endPoint), view.ModelToView(editedHandlePos));
				}
				else
				{
					// Any other handle moves the whole line by the offset from the old midpoint to
					// the mouse. For a start of (0, 0) and an end of (4, 2), the midpoint is (1
					// plus 1, 1) = (2, 1); with the mouse at (5, 5) the offset is (3, 4), so the
					// preview runs from (3, 4) to (7, 6).
					PointF oldMiddle = new PointF(point.X + (endPoint.X - point.X) / 2, point.Y + (endPoint.Y - point.Y) / 2);

					Point start = view.ModelToView(new PointF(point.X + editedHandlePos.X - oldMiddle.X, point.Y + editedHandlePos.Y - oldMiddle.Y));
					Point end = view.ModelToView(new PointF(endPoint.X + editedHandlePos.X - oldMiddle.X, endPoint.Y + editedHandlePos.Y - oldMiddle.Y));
					graphics.DrawLine(pen, start, end);
					graphics.DrawLine(Settings.EditLinePen, view.ModelToView(oldMiddle), view.ModelToView(editedHandlePos));
				}
			}
			else if(state == EntityState.Inserted)
			{
				Point start = view.ModelToView(point);
				Point end = view.ModelToView(editedHandlePos);
				graphics.DrawLine(pen, start, end);
			}

			return true;
		}

		public override bool Draw(ViewArea view, BackBuffer graphics, PointF insertPoint, float scaleX, float scaleY, float rotation)
		{
			// The path is built in view pixels after both points are shifted by the insert point,
			// and is then transformed about the insert point's view position.
			GraphicsPath insertPath = new GraphicsPath();
			Pen pen = Pens.White;

			Point ins = view.ModelToView(insertPoint);
			int insertPointY = view.ModelToView(insertPoint.Y);

			Point start =  view.ModelToView(new PointF(point.X + insertPoint.X, point.Y + insertPoint.Y));
			Point end = view.ModelToView(new PointF(endPoint.X + insertPoint.X, endPoint.Y + insertPoint.Y));
			insertPath.AddLine(start, end);

			// A short red tick marks the insert point.
			graphics.DrawLine(Pens.Red, ins, new Point(ins.X + 2, ins.Y));

			// Rotated and scaled about the insert point; the angle is negated as view y is flipped.
			Matrix matrix = new Matrix();
			matrix.RotateAt(360 - rotation, ins);
			matrix.Translate(ins.X, ins.Y);
			matrix.Scale(scaleX, scaleY);
			matrix.Translate(-ins.X, -ins.Y);
			insertPath.Transform(matrix);

			graphics.DrawPath(pen, insertPath);
			matrix.Dispose();
			insertPath.Dispose();

			return true;
		}

		public override void Print(PrintArea printArea)
		{
			// Printing uses the print area's own model-to-view mapping and pen, not any view's.
			printArea.PrintDC.DrawLine(GetPrintPen (printArea), 
				printArea.ModelToView(point), 
				printArea.ModelToView(endPoint));
		}

		public override Point GetHandle(ViewArea view, int handleNumber)
		{
			// Handle numbers match HandleCount: 1 is the start, 2 the midpoint and 3 the end; any
			// other number falls back to the start.
			switch(handleNumber)
			{
				case 1:
					return view.ModelToView(point);
				case 2:
					PointF middle = new PointF(point.X + (endPoint.X - point.X) / 2, point.Y + (endPoint.Y - point.Y) / 2);
					return view.ModelToView(middle);
				case 3:
					return view.ModelToView(endPoint);
				default:
					return view.ModelToView(point);
			}
		}

		public override void Move(float deltaX, float deltaY)
		{
			// Both ends shift by the same amount, so Delta is unchanged; UpdateEntityPath then
			// raises the modified notice and rebuilds the model path.
			point.X += deltaX;
			point.Y += deltaY;
			endPoint.X += deltaX;
			endPoint.Y += deltaY;

			this.UpdateEntityPath();
		}

		public override void MoveHandleTo(PointF point, int handleNumber)
		{
			// Only the two endpoint handles move a point; the midpoint handle or any other number
			// leaves the line as it is.
			if(handleNumber == 1)
				this.point = point;
			else if(handleNumber == 3)
				this.endPoint = point;
			else
			{
				return;
			}
		}

		public override void FinishEditing(bool snapPointCaptured, PointF snapPoint)
		{
			PointF p;
			// A captured snap point takes precedence over the raw mouse position.
			if(snapPointCaptured)
				p = snapPoint;
			else
				p = editedHandlePos;

			switch(editedHandleNumber)
			{
				case 1:
					point = p;
					break;
				case 2:
					// Midpoint handle: both ends shift by the offset from the old midpoint to p,
					// which keeps the direction and Delta.
					PointF oldMiddle = Utils.GetLineMidPoint(point, endPoint);
					point = new PointF(point.X + p.X - oldMiddle.X, point.Y + p.Y - oldMiddle.Y);
					endPoint = new PointF(endPoint.X + p.X - oldMiddle.X, endPoint.Y + p.Y - oldMiddle.Y);
					break;
				case 3:
					endPoint = p;
					break;
					
			}
			// Called for every handle number, including numbers that changed nothing.
			EditingFinished();
		}

		public override void UpdateEntityPath()
		{
			// entityPath holds model coordinates, unlike the per-view pixel paths built in Draw.
			DoModified();

			entityPath.Reset();
			entityPath.AddLine(point, endPoint);
		}

		protected override bool PathHitTest(GraphicsPath path, Point point)
		{
			// Tests against an outline 5 pixels wide, so a point within about 2.5 pixels of the
			// segment counts as a hit.
			return path.IsOutlineVisible(point, new Pen(System.Drawing.Color.White, 5f));
		}

		/// <summary>
		/// With contained set, a line lying wholly inside the rectangle returns at once; in every
		/// other case the segment-rectangle intersection test decides.
		/// </summary>
		public override bool IntersectsWith(RectangleF rectangle, bool contained)
		{
			// optimized solution if the line is completly inside rectangle
			if(contained)
				if(IsContained(rectangle))
					return true;

			// normal intersect test
			if(Utils.IsRectangleLineIntersection(point, endPoint, rectangle))
				return true;

			return false;
		}

		public override bool GetSnapPoint(PointF p, float maxDistance, out PointF snapPoint, out SnapPointType type)
		{
			// Endpoint snapping checks the start before the end, so when both are in range the
			// start wins. Midpoint snapping is tried only if no endpoint matched.
			if((Settings.snapMode & SnapPointType.Endpoint) == SnapPointType.Endpoint)
			{
				// Set before the distance checks; if nothing matches, it is overwritten with None
				// further down.
				type = SnapPointType.Endpoint;
				if(Utils.GetDistance(p, point) <= maxDistance)
				{
					snapPoint = point;
					return true;
				}
				else if(Utils.GetDistance(p, endPoint) <= maxDistance)
				{
					snapPoint = endPoint;
					return true;
				}
			}

			if((Settings.snapMode & SnapPointType.Midpoint) == SnapPointType.Midpoint)
			{
				PointF middle = Utils.GetLineMidPoint(point, endPoint);
				if(Utils.GetDistance(p, middle) <= maxDistance)
				{
					type = SnapPointType.Midpoint;
					snapPoint = middle;
					return true;
				}
			}

			// When nothing matches, both out values are still assigned, with a zero point.
			type = SnapPointType.None;
			snapPoint = new PointF(0, 0);
			return false;
		}

		// saving data to stream
		protected override void SaveDataToStream(XmlTextWriter writer, LineTypeList lineTypeList)
		{
			// Base data is written first, then the end point as an element named endPoint, which
			// LoadDataFromStream looks up by that name.
			base.SaveDataToStream(writer, lineTypeList);

			// save local
			SavePointToStream(writer, endPoint, "endPoint");
		}

		protected override void LoadDataFromStream(XmlNode node, LineTypeList lineTypeList)
		{
			base.LoadDataFromStream(node, lineTypeList);
			
			endPoint = LoadPointFromStream(node["endPoint"]);
		}

		public override void GetEntityData(EntityData entityData)
		{
			// The caller must pass an EntityLineData; any other type fails the cast below after
			// the base fields have already been copied.
			base.GetEntityData(entityData);

			((EntityLineData)entityData).EndPoint = endPoint;
		}

		public override EntityData GetEntityData()
		{
			EntityLineData entityLineData = new EntityLineData();
			this.GetEntityData(entityLineData);

			return entityLineData;
		}

		public override void SetEntityData(EntityData entityData)
		{
			base.SetEntityData (entityData);

			// Same rule as GetEntityData: entityData must be an EntityLineData.
			this.endPoint = ((EntityLineData)entityData).EndPoint;
		}

		public override int HandleCount
		{
			// Matches the three handle numbers used by GetHandle, MoveHandleTo and FinishEditing.
			get {return 3;}
		}
	}
}
