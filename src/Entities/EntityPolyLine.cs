using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Flobbster.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using DXFEditor.Tools;

namespace DXFEditor.Entities
{
	/// <summary>
	/// Polline entity
	/// </summary>
	public class EntityPolyLine : Entity
	{
		/// <summary>
		/// List of points in the polyline
		/// </summary>
		private ArrayList points;

		/// <summary>
		/// Flags whether polyline is closed
		/// </summary>
		private bool closed;

        private int flag = 0;

		/// <summary>
		/// Is this a rectangle polyline
		/// </summary>
		private bool isRectangle = false;

		/// <summary>
		/// Polyline total length
		/// </summary>
		private float totalLength = 0f;

		/// <summary>
		/// Default class CTOR
		/// </summary>
		public EntityPolyLine()
		{
			points = new ArrayList();
			closed = false;
			entityName = "EntityPolyLine";
		}
		
		/// <summary>
		/// CTOR to initialize polyline as a rectangle
		/// </summary>
		/// <param name="rectangle">Rectangle</param>
		public EntityPolyLine(RectangleF rectangle)
		{
			points = new ArrayList();
			closed = true;
			entityName = "EntityPolyLine";

			isRectangle = true;

			points.Add(new PointF(rectangle.Left, rectangle.Top));
			points.Add(new PointF(rectangle.Right, rectangle.Top));
			points.Add(new PointF(rectangle.Right, rectangle.Bottom));
			points.Add(new PointF(rectangle.Left, rectangle.Bottom));
		}

		/// <summary>
		/// Add a point to the polyline
		/// </summary>
		/// <param name="p">Point to add</param>
		public void AddPoint(PointF p)
		{
			points.Add(p);
		}

		/// <summary>
		/// Initializes property table
		/// </summary>
		/// <param name="onlyBasic">Flags whether to add rarely changeable properties</param>
		protected override void FillPropertyTable(bool onlyBasic)
		{
			if (!onlyBasic)
			{
				// Property names are built from localized strings, so GetProperties and
				// SetProperties must build exactly the same keys, such as "Point 2 X" for the
				// second point.
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Closed"), typeof(bool), Settings.GetString("Geommetry"), Settings.GetString("ClosedHint"), closed));
				// PointCount and Length are read-only and are only filled in by GetProperties, so
				// their starting value here is 0.
				PropertySpec p = new PropertySpec(Settings.GetString("PointCount"), typeof(float), Settings.GetString("Geommetry"), Settings.GetString("PointCountHint"), 0);
				p.Attributes = new Attribute[] {ReadOnlyAttribute.Yes};
				propertyTable.Properties.Add(p);
				int i;
				for (i = 0; i < points.Count; i++)
				{
					propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Point") + " " + (i + 1).ToString() + " X", typeof(float), Settings.GetString("Geommetry"), null, ((PointF)points[i]).X));
					propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Point") + " " + (i + 1).ToString() + " Y", typeof(float), Settings.GetString("Geommetry"), null, ((PointF)points[i]).Y));
				}
				p = new PropertySpec(Settings.GetString("Length"), typeof(float), Settings.GetString("Geommetry"), Settings.GetString("TotalLengthHint"), 0);
				p.Attributes = new Attribute[] {ReadOnlyAttribute.Yes};
				propertyTable.Properties.Add(p);
			}

			// Passing true makes the base class add only its basic properties, because the
			// polyline-specific ones were already added above.
			base.FillPropertyTable(true);
		}

		/// <summary>
		/// Returns property table
		/// </summary>
		/// <param name="lineTypes">Drawing line type list</param>
		/// <param name="onlyBasic">True if rarely changeable properties should be skipped</param>
		/// <returns>Property table</returns>
		public override PropertyTable GetProperties(LineTypeList lineTypes, bool onlyBasic)
		{
			if (!onlyBasic)
			{
				propertyTable[Settings.GetString("Closed")] = this.closed;
				propertyTable[Settings.GetString("PointCount")] = points.Count;
				for (int i = 0; i < points.Count; i++)
				{
					propertyTable[Settings.GetString("Point") + " " + (i + 1).ToString() + " X"] = ((PointF)points[i]).X;
					propertyTable[Settings.GetString("Point") + " " + (i + 1).ToString() + " Y"] = ((PointF)points[i]).Y;
				}
				propertyTable[Settings.GetString("Length")] = totalLength;
			}
			return base.GetProperties(lineTypes, true);
		}

		/// <summary>
		/// Sets entity properties according to property table data
		/// </summary>
		/// <param name="onlyBasic">True if rarely changeable properties should be skipped</param>
		public override void SetProperties(bool onlyBasic)
		{
			if (!onlyBasic)
			{
				closed = (bool)propertyTable[Settings.GetString("Closed")];
				// Only existing points are rewritten; the point count never changes through the
				// property table.
				for (int i = 0; i < points.Count; i++)
				{
					points[i] = new PointF((Single)propertyTable[Settings.GetString("Point") + " " + (i + 1).ToString() + " X"], (Single)propertyTable[Settings.GetString("Point") + " " + (i + 1).ToString() + " Y"]);
				}
				UpdateEntityPath();
			}
			base.SetProperties(true);
		}

		/// <summary>
		/// Updates entity path
		/// </summary>
		public override void UpdateEntityPath()
		{
			DoModified();
			entityPath.Reset();

			// Length is rebuilt from scratch here on every call, so every geometry change must end
			// up calling this method or the Length property goes stale.
			float curX = 0, curY = 0, x, y;
			totalLength = 0f;
			PointF firstPt = new PointF(0, 0);
			IEnumerator enumerator = points.GetEnumerator();
			if (enumerator.MoveNext())
			{
				PointF p = (PointF)enumerator.Current;
				curX = p.X; curY = p.Y;
				firstPt = p;
			}

			// Each segment joins the previous point to the next one; with zero or one point no
			// line is added and the length stays 0.
			while (enumerator.MoveNext())
			{
				PointF p = (PointF)enumerator.Current;
				x = p.X; y = p.Y;
				entityPath.AddLine(curX, curY, x, y);
				totalLength += Utils.GetDistance(new PointF(curX, curY), new PointF(x, y));

				curX = x; curY = y;
			}
			if (closed)
			{
				// The closing segment runs from the last point back to the first; for a unit
				// square 0,0 1,0 1,1 0,1 the open length is 3 and closed is 4.
				entityPath.CloseFigure();
				totalLength += Utils.GetDistance(new PointF(curX, curY), firstPt);
			}
		}

		/// <summary>
		/// Does drawing of the entity
		/// </summary>
		/// <param name="view">View of the model</param>
		/// <param name="graphics">Graphics object to draw with</param>
		/// <returns>True if entity has been actually drawn, False otherwise</returns>
		public override bool Draw(ViewArea view, BackBuffer graphics)
		{
			if (!ShouldDraw(view)) return false;

            // The origin is remembered only for the model view, not for other view types.
            if (view.Type == ViewAreaType.Main) lastDrawnOrigin = view.Origin;

			int curX = 0, curY = 0;
			int firstX = 0, firstY = 0;
			int x = 0, y = 0;

			Point viewPoint = new Point(0, 0);
			Pen p = GetDrawPen(view.CurrentDrawing);

			if (state != EntityState.Inserted)
			{
				if (selected && view.ShowSelection) p.DashStyle = DashStyle.Dash;

				GraphicsPath path;
				// One cached path is kept per view and reused, so hit tests in a view match what
				// was last drawn in that view.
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

				IEnumerator enumerator = points.GetEnumerator();
				if (enumerator.MoveNext())
				{
					viewPoint = view.ModelToView((PointF)enumerator.Current);
					curX = viewPoint.X; curY = viewPoint.Y;
					firstX = viewPoint.X; firstY = viewPoint.Y;
				}

				while (enumerator.MoveNext())
				{
					viewPoint = view.ModelToView((PointF)enumerator.Current);
					x = viewPoint.X; y = viewPoint.Y;
					graphics.DrawLine(p, curX, curY, x, y);
					path.AddLine(curX, curY, x, y);
					curX = x; curY = y;
				}
				// The closing line is drawn explicitly because segments are drawn one by one
				// rather than as a single figure.
				if (closed) 
				{
					graphics.DrawLine(p, curX, curY, firstX, firstY);
					path.AddLine(curX, curY, firstX, firstY);
				}
			}

			if (state == EntityState.Edited && view.ActiveTool is ToolPointer)
			{
				Point mouse = view.ModelToView(editedHandlePos);
				Point handle;

				// Handle numbers are 1-based. Handle 1 of a closed polyline links back to the last
				// point, and in an open one it has no previous neighbour, so -1 skips the line.
				int hn = editedHandleNumber - 1;
				if (hn == 0)
				{
					if (closed) hn = points.Count;
					else hn = -1;
				}
				if (hn >= 1 && hn <= points.Count)
				{
					handle = GetHandle(view, hn);
					graphics.DrawLine(p, handle.X, handle.Y, mouse.X, mouse.Y);
				}

				// Likewise the last handle of a closed polyline links forward to handle 1.
				hn = editedHandleNumber + 1;
				if (hn == points.Count + 1)
				{
					if (closed) hn = 1;
					else hn = -1;
				}
				if (hn >= 1 && hn <= points.Count)
				{
					handle = GetHandle(view, hn);
					graphics.DrawLine(p, handle.X, handle.Y, mouse.X, mouse.Y);
				}

				handle = GetHandle(view, editedHandleNumber);
				graphics.DrawLine(Settings.EditLinePen, handle.X, handle.Y, mouse.X, mouse.Y);
			}
			else if (state == EntityState.Inserted)
			{
				// A rectangle in progress is drawn from its first corner to the cursor, with min
				// and max applied so a drag in any direction still gives a positive width and
				// height.
				if (isRectangle)
				{
					Point p1 = view.ModelToView((PointF)points[0]);
					Point p2 = view.ModelToView(editedHandlePos);
					int left, top, right, bottom;
					left = Math.Min(p1.X, p2.X);
					top = Math.Min(p1.Y, p2.Y);
					right = Math.Max(p1.X, p2.X);
					bottom = Math.Max(p1.Y, p2.Y);

					graphics.DrawRectangle(p, new Rectangle(left, top, right - left, bottom - top));
				}
				else
				{
					int i;
					Point p1, p2;
					for (i = 0; i < points.Count - 1; i++)
					{
						p1 = view.ModelToView((PointF)points[i]);
						p2 = view.ModelToView((PointF)points[i + 1]);
						graphics.DrawLine(p, p1.X, p1.Y, p2.X, p2.Y);
					}
					// After the loop, i equals Count - 1, so this draws the rubber-band line from
					// the last placed point to the cursor.
					p1 = view.ModelToView((PointF)points[i]);
					p2 = view.ModelToView(editedHandlePos);
					graphics.DrawLine(p, p1.X, p1.Y, p2.X, p2.Y);
				}
			}

			return true;
		}

		/// <summary>
		/// Does printing of the entity
		/// </summary>
		/// <param name="printArea">Print area drawing to</param>
		public override void Print(PrintArea printArea)
		{
			Pen p = GetPrintPen(printArea);

			float curX = 0, curY = 0;
			float firstX = 0, firstY = 0;
			float x = 0, y = 0;

			PointF viewPoint = new PointF(0, 0);
			IEnumerator enumerator = points.GetEnumerator();
			if (enumerator.MoveNext())
			{
				viewPoint = printArea.ModelToView((PointF)enumerator.Current);
				curX = viewPoint.X; curY = viewPoint.Y;
				firstX = viewPoint.X; firstY = viewPoint.Y;
			}

			while (enumerator.MoveNext())
			{
				viewPoint = printArea.ModelToView((PointF)enumerator.Current);
				x = viewPoint.X; y = viewPoint.Y;
				printArea.PrintDC.DrawLine(p, curX, curY, x, y);
				curX = x; curY = y;
			}
			if (closed) printArea.PrintDC.DrawLine(p, curX, curY, firstX, firstY);
		}

		/// <summary>
		/// Finishes inserting of the entity; a rectangle takes the point as its second corner,
		/// while the tools add the points of other polylines themselves
		/// </summary>
		/// <param name="close">Flags whether polyline should be alsoe closed</param>
		/// <param name="snapPointCaptured">Flags whether point is snapped</param>
		/// <param name="snapPoint">Snap point position (if snapped)</param>
		public void FinishInserting(bool close, bool snapPointCaptured, PointF snapPoint)
		{
			PointF p;
			if (snapPointCaptured) p = snapPoint;
			else p = editedHandlePos;

			// The rectangle is normalised so that point 0 is always top-left and the rest follow
			// clockwise in screen coordinates. This relies on the four points added by the
			// rectangle constructor.
			if (isRectangle)
			{
				PointF p1 = (PointF)points[0];
				float left, top, right, bottom;
				left = Math.Min(p1.X, p.X);
				top = Math.Min(p1.Y, p.Y);
				right = Math.Max(p1.X, p.X);
				bottom = Math.Max(p1.Y, p.Y);

				points[0] = new PointF(left, top);
				points[1] = new PointF(right, top);
				points[2] = new PointF(right, bottom);
				points[3] = new PointF(left, bottom);
			}
			// A polyline closed before, as by the polyline tool's right click, stays closed.
			if (close) closed = true;

			FillPropertyTable(false);
			EditingFinished();
		}

		/// <summary>
		/// Finishes editing of the entity (stops inserting new vertext points)
		/// </summary>
		/// <param name="snapPointCaptured">Flags whether point is snapped</param>
		/// <param name="snapPoint">Snap point position (if snapped)</param>
		public override void FinishEditing(bool snapPointCaptured, PointF snapPoint)
		{
			PointF p;
			if (snapPointCaptured) p = snapPoint;
			else p = editedHandlePos;

			// editedHandleNumber is 1-based, so it is turned into a list index here.
			points[editedHandleNumber - 1] = p;
			EditingFinished();
		}

		/// <summary>
		/// Returns handle position on screen
		/// </summary>
		/// <param name="view">ViewArea</param>
		/// <param name="handleNumber">Requested handle number</param>
		/// <returns>Point on the screen</returns>
		public override Point GetHandle(ViewArea view, int handleNumber)
		{
			// Out-of-range handle numbers are clamped to the first or last point instead of
			// throwing.
			if (handleNumber < 1) handleNumber = 1;
			if (handleNumber > points.Count) handleNumber = points.Count;
			return view.ModelToView((PointF)points[handleNumber - 1]);
		}

		/// <summary>
		/// Moves entity
		/// </summary>
		/// <param name="deltaX">X movement distance</param>
		/// <param name="deltaY">Y movement distance</param>
		public override void Move(float deltaX, float deltaY)
		{
			PointF p;
			for (int i = 0; i < points.Count; i++)
			{
				p = (PointF)points[i];
				points[i] = new PointF(p.X + deltaX, p.Y + deltaY);
			}

			UpdateEntityPath();
		}

		/// <summary>
		/// Moves one of the points in the polyline
		/// </summary>
		/// <param name="point">Point to move to</param>
		/// <param name="handleNumber">Number of the polyline point</param>
		public override void MoveHandleTo(PointF point, int handleNumber)
		{
			// The clamp happens after the base call, so the base class still gets the original
			// handle number.
			base.MoveHandleTo(point, handleNumber);
			if (handleNumber < 1) handleNumber = 1;
			if (handleNumber > points.Count) handleNumber = points.Count;
			points[handleNumber - 1] = point;
			
			UpdateEntityPath();
		}

		/// <summary>
		/// Standard hit test for polyline
		/// </summary>
		/// <param name="path">Path to check</param>
		/// <param name="point">Point to check hit for</param>
		/// <returns>True if hit, false otherwise</returns>
		protected override bool PathHitTest(GraphicsPath path, Point point)
		{
            // The 5-pixel pen widens the outline, so a click within about 2 pixels of a segment
            // counts as a hit.
            return path.IsOutlineVisible(point, new Pen(System.Drawing.Color.White, 5));
		}

		/// <summary>
		/// Tests whether entity intesects a rectangle
		/// </summary>
		/// <param name="rectangle">Rectangle to test</param>
		/// <param name="contained">Entity should be contained in the rectangle</param>
		/// <returns>True if intersects, False otherwise</returns>
		public override bool IntersectsWith(RectangleF rectangle, bool contained)
		{
			// In contained mode, any vertex inside the rectangle or any segment crossing it also
			// counts as a hit.
			if (contained && IsContained(rectangle)) return true;

			float curX = 0, curY = 0;
			float x, y;
			PointF firstPt = new PointF(0, 0);
			IEnumerator enumerator = points.GetEnumerator();
			if (enumerator.MoveNext())
			{
				PointF p = (PointF)enumerator.Current;
				curX = p.X; curY = p.Y;
				firstPt = new PointF(curX, curY);
				if (contained && rectangle.Contains(new PointF(curX, curY)))
					return true;
			}

			while (enumerator.MoveNext())
			{
				PointF p = (PointF)enumerator.Current;
				x = p.X; y = p.Y;
				if (contained && rectangle.Contains(new PointF(x, y)))
					return true;
				if (Utils.IsRectangleLineIntersection(new PointF(curX, curY), new PointF(x, y), rectangle))
					return true;

				curX = x; curY = y;
			}
			if (closed)
				if (Utils.IsRectangleLineIntersection(firstPt, new PointF(curX, curY), rectangle))
					return true;

			return false;
		}

		/// <summary>
		/// Tests whether point lies within entity region
		/// </summary>
		/// <param name="point">Point to test</param>
		/// <returns>True if point is within entity region</returns>
		public override bool RegionContainsPoint(PointF point)
		{
			// An open polyline has no region. An exact vertex match is accepted before the polygon
			// test, so corner points count as inside.
			if (!closed) return false;
			foreach (PointF pt in points)
			{
				if (pt == point) return true;
			}
			return Utils.PointInsidePolygon(points, point);
		}

		/// <summary>
		/// Gets snap point
		/// </summary>
		/// <param name="p">Model point to snap</param>
		/// <param name="maxDistance">Maximum snap distance</param>
		/// <param name="snapPoint">Snapped point</param>
		/// <param name="type">Snap type</param>
		/// <returns>True if snapped</returns>
		public override bool GetSnapPoint(PointF p, float maxDistance, out PointF snapPoint, out SnapPointType type)
		{
			// Endpoints are checked before midpoints, and the first match within maxDistance wins,
			// not the nearest one.
			if ((Settings.snapMode & SnapPointType.Endpoint) == SnapPointType.Endpoint)
			{
				foreach (PointF pt in points)
				{
					if (Utils.GetDistance(p, pt) <= maxDistance)
					{
						snapPoint = pt;
						type = SnapPointType.Endpoint;
						return true;
					}
				}
			}
			if ((Settings.snapMode & SnapPointType.Midpoint) == SnapPointType.Midpoint)
			{
				PointF prev, point;
				for (int i = 0; i < points.Count - 1; i++)
				{
					prev = (PointF)points[i];
					point = (PointF)points[i + 1];
					PointF mid = Utils.GetLineMidPoint(prev, point);
					if (Utils.GetDistance(p, mid) <= maxDistance)
					{
						type = SnapPointType.Midpoint;
						snapPoint = mid;
						return true;
					}
				}
				if (closed)
				{
					// The closing segment's midpoint is between the first and last points.
					PointF mid = Utils.GetLineMidPoint((PointF)points[0], (PointF)points[points.Count - 1]);
					if (Utils.GetDistance(p, mid) <= maxDistance)
					{
						type = SnapPointType.Midpoint;
						snapPoint = mid;
						return true;
					}
				}
			}
			type = SnapPointType.None;
			snapPoint = new PointF(0f, 0f);
			return false;
		}

		/// <summary>
		/// Returns specified point
		/// </summary>
		/// <param name="index">Point number</param>
		/// <returns>Point with specified number</returns>
		public PointF GetPoint(int index)
		{
			return (PointF)points[index];
		}

		/// <summary>
		/// Returns polyline bounds
		/// </summary>
		/// <returns>Bounds</returns>
		public RectangleF GetPolylineBounds()
		{
			// With no points the bounds come out inverted, with left at MaxValue and right at
			// MinValue, giving a negative width.
			float left = float.MaxValue;
			float top = float.MaxValue;
			float right = float.MinValue;
			float bottom = float.MinValue;
			foreach (PointF p in points)
			{
				left = Math.Min(left, p.X);
				top = Math.Min(top, p.Y);
				right = Math.Max(right, p.X);
				bottom = Math.Max(bottom, p.Y);
			}
			return new RectangleF(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// Saves additional entity data to stream
		/// </summary>
		/// <param name="writer">Stream writer</param>
		/// <param name="lineTypeList">Line types list</param>
		protected override void SaveDataToStream(XmlTextWriter writer, LineTypeList lineTypeList)
		{
			base.SaveDataToStream(writer, lineTypeList);
			writer.WriteElementString("closed", closed.ToString());
            // Once the polyline is closed, flag is set to 1 and stays 1 even if it is later
            // opened.
            if (closed) flag = 1;
            writer.WriteElementString("flag", flag.ToString());
			writer.WriteStartElement("points");
			foreach (PointF p in points)
				SavePointToStream(writer, p);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Loads additional entity data to stream
		/// </summary>
		/// <param name="node">Node in the XML tree</param>
		/// <param name="lineTypeList">Line types list</param>
		protected override void LoadDataFromStream(XmlNode node, LineTypeList lineTypeList)
		{
			base.LoadDataFromStream(node, lineTypeList);
			if (node["closed"] != null)
				this.closed = Boolean.Parse(node["closed"].InnerText);
            // Each element is optional, so files without it keep the default values.
            if (node["flag"] != null)
                this.flag = Int32.Parse(node["flag"].InnerText);
			if (node["points"] != null)
			{
				// Points are appended to the existing list, so loading assumes the list starts
				// empty.
				foreach (XmlNode point in node["points"])
					AddPoint(LoadPointFromStream(point));
			}
			// The property table is rebuilt so it has one X/Y pair for each loaded point.
			FillPropertyTable(false);
		}

		/// <summary>
		/// Returns entity data structured
		/// </summary>
		/// <param name="entityData">Entity data structure to be updated</param>
		public override void GetEntityData(EntityData entityData)
		{
			base.GetEntityData(entityData);
			((EntityPolyLineData)entityData).Points = new ArrayList();
			// Copies of the points are stored, so later edits do not change saved data.
			foreach (PointF p in points)
				((EntityPolyLineData)entityData).Points.Add(new PointF(p.X, p.Y));
			((EntityPolyLineData)entityData).Closed = closed;
		}

		/// <summary>
		/// Returns entity data structure
		/// </summary>
		/// <returns>Entity data structure</returns>
		public override EntityData GetEntityData()
		{
			EntityPolyLineData entityData = new EntityPolyLineData();
			GetEntityData(entityData);
			return entityData;
		}

		/// <summary>
		/// Sets entity data loaded previously
		/// </summary>
		/// <param name="entityData">Entity data to set</param>
		public override void SetEntityData(EntityData entityData)
		{
			base.SetEntityData(entityData);
			// The data's list is used directly rather than copied, and the path is not rebuilt
			// here.
			points = ((EntityPolyLineData)entityData).Points;
			closed = ((EntityPolyLineData)entityData).Closed;
		}

		/// <summary>
		/// Property tells number of handles in the entity
		/// </summary>
		public override int HandleCount { get { return points.Count; } }

		/// <summary>
		/// Determines whether current polyline is a rectangle
		/// </summary>
		[Browsable(false)]
		public bool IsRectangle { get { return isRectangle; } set { isRectangle = value; } }

		/// <summary>
		/// Determines whether polyline is closed
		/// </summary>
		[Browsable(true)]
		[Category("Geommetry")]
		[Description("Determines whether polyline is closed")]
		public bool Closed { get { return closed; } set { closed = value; } }
	}
}
