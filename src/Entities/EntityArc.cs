using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Flobbster.Windows.Forms;
using DXFEditor.Tools;
using System.Xml;

namespace DXFEditor.Entities
{
	/// <summary>
	/// Entitaet fuer dargestellten Kreisbogen.
	/// </summary>
	class EntityArc : EntityCircle
	{
		private float startAngle;
		private float sweepAngle;

		/// <summary>
		/// Erzeugt einen neuen EntityArc.
		/// </summary>
		public EntityArc()
		{
			entityName = "EntityArc";
			startAngle = 0;
			sweepAngle = 0;
		}

		/// <summary>
		/// Erzeugt einen neuen EntityArc mit den uebergebenen Parametern.
		/// </summary>
		/// <param name="p">EntityArc-Mittelpunkt in Modell-Koordinaten.</param>
		/// <param name="r">EntityArc-Radius in Modell-Einheiten</param>
		/// <param name="sa">Zeichenwinkel, bei dem die Zeichnung beginnt</param>
		/// <param name="ea">Zeichenwinkel, bei dem die Zeichnung endet</param>
		public EntityArc(PointF p, float r, float sa, float ea) : base(p, r)
		{
			entityName = "EntityArc";
			startAngle = sa;
			// The stored form is a start angle plus a sweep, so the end angle given here becomes a
			// difference. Example: sa 30, ea 120 gives sweep 90. An end below the start, as in an
			// arc crossing zero, is wrapped into 0 to 360: sa 350, ea 10 gives sweep 20.
			sweepAngle = ea - sa;
			if(sweepAngle < 0)
				sweepAngle = 360.0f + sweepAngle;
		}

		protected override void FillPropertyTable(bool onlyBasic)
		{
			if(!onlyBasic) // fill the property table with EntityArc properties
			{
				//Geometrie
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Center") + " X", typeof(System.Single), Settings.GetString("Geommetry"), Settings.GetString("CenterXHint"), point.X));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Center") + " Y", typeof(System.Single), Settings.GetString("Geommetry"), Settings.GetString("CenterYHint"), point.Y));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Radius"), typeof(System.Single), Settings.GetString("Geommetry"), null, radius));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("StartAngle"), typeof(System.Single), Settings.GetString("Geommetry"), null, startAngle));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("SweepAngle"), typeof(System.Single), Settings.GetString("Geommetry"), null, sweepAngle));
				PropertySpec prop = new PropertySpec(Settings.GetString("Perimeter"), typeof(System.Single), Settings.GetString("Geommetry"), null, 0);
				prop.Attributes = new System.Attribute[]{ReadOnlyAttribute.Yes};
				propertyTable.Properties.Add(prop);
			} // fill the propertyTable with generic Entity properties
			base.FillPropertyTable(true);
		}

		public override PropertyTable GetProperties(LineTypeList lineTypes, bool onlyBasic)
		{
			if(!onlyBasic)
			{
				propertyTable[Settings.GetString("Center") + " X"] = this.point.X;
				propertyTable[Settings.GetString("Center") + " Y"] = this.point.Y;
				propertyTable[Settings.GetString("Radius")] = this.radius;
				propertyTable[Settings.GetString("StartAngle")] = this.startAngle;
				propertyTable[Settings.GetString("SweepAngle")] = this.sweepAngle;
				propertyTable[Settings.GetString("Perimeter")] = ((float)(2 * Math.PI * radius * sweepAngle / 360.0)).ToString("f3");
			}
			return base.GetProperties(lineTypes, true);
		}

		public override void SetProperties(bool onlyBasic)
		{
			if(!onlyBasic)
			{
				this.point.X = (float)propertyTable[Settings.GetString("Center") + " X"];
				this.point.Y = (float)propertyTable[Settings.GetString("Center") + " Y"];
				this.radius = (float)propertyTable[Settings.GetString("Radius")];
				this.startAngle = (float)propertyTable[Settings.GetString("StartAngle")];
				this.sweepAngle = (float)propertyTable[Settings.GetString("SweepAngle")];
				this.UpdateEntityPath(); // update the entityPath after settings the properties
			}
			base.SetProperties(true);
		}

		public override bool Draw(ViewArea view, BackBuffer graphics)
		{
			if(!this.ShouldDraw(view))
				return false;

			if(view.Type == ViewAreaType.Main)
				this.lastDrawnOrigin = view.Origin; // store the current origin, for handling pans

			// An arc one view unit across or smaller is skipped unless it is being inserted, so a
			// new arc stays visible while it is sized.
			if((view.ModelToView(radius) > 1 || this.state == EntityState.Inserted) == false) // check if the EntityArc is large enough to be drawn
				return false; // it's too small... don't draw it!

			RectangleF circle = new RectangleF(new PointF(point.X - radius, point.Y - radius), new SizeF(2*radius, 2*radius));
			Rectangle transformedCircle = view.ModelToView(circle); // transformedCircle = bounding rectangle of the EntityArc in view cooridinates

			Pen drawPen = this.GetDrawPen(view.CurrentDrawing);

			if(state == EntityState.Normal)
			{
				if(selected && view.ShowSelection)
					drawPen.DashStyle = DashStyle.Dash;
				// draw the arc
				graphics.DrawArc(drawPen, transformedCircle, 360.0f - (startAngle + sweepAngle), sweepAngle);

				// save the EntityArc's path in the recentlyDrawnPath hashtable for very fast hit tests...
				GraphicsPath path;
				// One path is kept per view so a redraw reuses it; Reset empties the stored object
				// itself, so the table entry needs no replacing.
				if(recentlyDrawnPath.ContainsKey(view)) // Is there already a path?
				{
					// okay - get the path, but reset it's contents before (reset will work because it's a reference)
					path = (GraphicsPath)recentlyDrawnPath[view];
					path.Reset();
				}
				else // no used yet - create a new path
				{
					path = new System.Drawing.Drawing2D.GraphicsPath();
					recentlyDrawnPath.Add(view, path);
				}
				// add the current path to it
				if(circle.Width > 0 && circle.Height > 0 && sweepAngle > 0.1)
					path.AddArc(transformedCircle, 360.0f - (startAngle + sweepAngle), sweepAngle);
			}

			if(state != EntityState.Edited || !(view.ActiveTool is ToolPointer))
			{
				if(state == EntityState.Inserted)
				{
					float alpha;
					// The angle from the positive X axis comes back in 0 to 180, so points below
					// the center are mirrored to cover 0 to 360. Example: 90 below the center
					// becomes 270.
					alpha = Utils.Rad2Deg(Utils.GetAngle(new PointF(point.X + 1, point.Y), point, this.editedHandlePos));
					if(this.editedHandlePos.Y < point.Y)
						alpha = 360.0f - alpha; // correct alpha
					// calculate sweepAngle depending on the clockwise direction of the creation
					float sweep;
					// During insertion the preview runs from the cursor angle back to the fixed
					// start angle, matching the sweep that FinishInserting stores.
					sweep = Utils.GetClockwiseAngleDistance(alpha, startAngle);
					// draw the arc
					graphics.DrawArc(drawPen, transformedCircle, 360.0f - alpha, sweep);
					graphics.DrawLine(Settings.EditLinePen, view.ModelToView(point), view.ModelToView(this.editedHandlePos));
				}
			} // if not Edited && !ToolPointer
			else // if Edited && ToolPointer
			{
				Pen p = new Pen(System.Drawing.Color.Red, lineWidth);
				Pen editPen = new Pen(Settings.EditLinePen.Color, Settings.EditLinePen.Width);
				editPen.DashStyle = DashStyle.Dot;
				Point center = view.ModelToView(this.point);
				Point handlePos = view.ModelToView(this.editedHandlePos);
				if(editedHandleNumber == 1)
				{
					// draw the arc
					graphics.DrawArc(drawPen, view.ModelToView(new RectangleF(new PointF(editedHandlePos.X - radius, editedHandlePos.Y - radius), new SizeF(2*radius, 2*radius))), 360.0f - (startAngle + sweepAngle), sweepAngle);
					// draw the edit lines
					graphics.DrawLine(Settings.EditLinePen, center.X, center.Y, handlePos.X, handlePos.Y);
				}
				else if(editedHandleNumber == 2)
				{
					// draw the edit arc
					graphics.DrawArc(editPen, transformedCircle, 360.0f - (startAngle + sweepAngle), sweepAngle);
					// set new draw start angle
					float drawStartAngle = 360.0f - (startAngle + sweepAngle);
					if(drawStartAngle < 0)
						drawStartAngle = drawStartAngle + 360.0f;

					// set new startAngle
					float newStartAngle = Utils.Rad2Deg(Utils.GetAngle(new PointF(point.X + 1, point.Y), point, editedHandlePos));
					if(editedHandlePos.Y < point.Y)
						newStartAngle = 360 - newStartAngle;
					// calculate new sweep angle
					float newSweepAngle = Utils.GetClockwiseAngleDistance(360.0f - drawStartAngle, newStartAngle);
					Console.WriteLine("DrawStart: " + drawStartAngle + ", NewAngle: " + newStartAngle + ", Sweep: " + newSweepAngle);
					// draw the arc
					graphics.DrawArc(p, transformedCircle, drawStartAngle, newSweepAngle); // do not multiply with 360, because sweepAngle is angle!!!
					// draw the edit lines
					graphics.DrawLine(Settings.EditLinePen, center.X, center.Y, handlePos.X, handlePos.Y);
				} // editedHandleNumber == 2
				else if(editedHandleNumber == 3)
				{
					// draw the edit arc
					graphics.DrawArc(editPen, transformedCircle, 360.0f - (startAngle + sweepAngle), sweepAngle);
					// set new endAngle
					float newEndAngle = Utils.Rad2Deg(Utils.GetAngle(new PointF(point.X + 1, point.Y), point, editedHandlePos));
					if(editedHandlePos.Y < point.Y)
						newEndAngle = 360 - newEndAngle;
					// calculate new sweep angle
					float newSweepAngle = Utils.GetClockwiseAngleDistance(newEndAngle, startAngle);
					Console.WriteLine("startAnel: " + startAngle + ", NewAngle: " + newEndAngle + ", Sweep: " + newSweepAngle);
					// draw the arc
					graphics.DrawArc(p, transformedCircle, 360.0f - newEndAngle, newSweepAngle);
					// draw the edit lines
					graphics.DrawLine(Settings.EditLinePen, center.X, center.Y, handlePos.X, handlePos.Y);
				} // editedHandleNumber == 3
				else // Handle 4 is selected
				{
					// stretching the circle should not affect the start- and endAngle...
					float newRadius = (float)Math.Sqrt(Math.Pow(editedHandlePos.X - point.X, 2) + Math.Pow(editedHandlePos.Y - point.Y, 2));
					// draw the arc
					graphics.DrawArc(drawPen, view.ModelToView(new RectangleF(new PointF(point.X - newRadius, point.Y - newRadius), new SizeF(2*newRadius, 2*newRadius))), 360.0f - (startAngle + sweepAngle), sweepAngle);
					graphics.DrawLine(Settings.EditLinePen, center.X, center.Y, handlePos.X, handlePos.Y);
				}
				p.Dispose();
				editPen.Dispose();
			} // if Edited && ToolPointer

			return true;
		}

		/// <summary>
		/// Prints the EntityArc in current state using the specified pen in the printArea.
		/// </summary>
		public override void Print(PrintArea printArea) 
		{
			// creat a rectangle in model coordinates
			RectangleF model = new RectangleF(new PointF(point.X - radius, point.Y - radius), new SizeF(2*radius, 2*radius));
			// convert the rectangle to view coordinates
			RectangleF transformedRect = printArea.ModelToView(model);
			// draw the EntityArc in printDC
			printArea.PrintDC.DrawArc(this.GetPrintPen(printArea), transformedRect, 360.0f - (startAngle + sweepAngle), sweepAngle);
		}

		/// <summary>
		/// Gets the EntityArc's handle with the specified number in view coordinates.
		/// </summary>
		public override Point GetHandle(ViewArea view, int handleNumber) 
		{
			switch(handleNumber)
			{
				case 1:
					return view.ModelToView(point); // Handle 1: EntityArc's point coordinate
				case 2:
					// Handle 2 sits on the start of the arc, handle 3 on its end and handle 4 at
					// mid sweep, which is where radius drags begin.
					return view.ModelToView(new PointF(point.X + radius * (float)Math.Cos(Utils.Deg2Rad(this.startAngle)), point.Y + radius * (float)Math.Sin(Utils.Deg2Rad(this.startAngle))));
				case 3:
					return view.ModelToView(new PointF(point.X + radius * (float)Math.Cos(Utils.Deg2Rad(this.startAngle + sweepAngle)), point.Y + radius * (float)Math.Sin(Utils.Deg2Rad(this.startAngle + sweepAngle))));
				case 4:
					return view.ModelToView(new PointF(point.X + radius * (float)Math.Cos(Utils.Deg2Rad(this.startAngle + sweepAngle / 2)), point.Y + radius * (float)Math.Sin(Utils.Deg2Rad(this.startAngle + sweepAngle / 2))));
				default:
					return view.ModelToView(point);
			}
		}

		/// <summary>
		/// Called after the user finished specifying the new handle position while inserting.
		/// </summary>
		public void FinishInserting(bool snapPointCaptured, PointF snapPoint)
		{
			PointF endPoint;
			if(snapPointCaptured)
				endPoint = snapPoint;
			else
				endPoint = this.editedHandlePos;

			float alpha;
			alpha = Utils.Rad2Deg(Utils.GetAngle(new PointF(point.X + 1, point.Y), point, endPoint));
			if(endPoint.Y < point.Y)
				alpha = 360.0f - alpha; // correct alpha
			// calculate sweepAngle depending on the clockwise direction of the creation
			sweepAngle = alpha - startAngle;
			if(sweepAngle < 0)
				sweepAngle = 360.0f + sweepAngle;

			this.EditingFinished();
		}

		/// <summary>
		/// Called after the user finished specifying the new handle position.
		/// </summary>
		public override void FinishEditing(bool snapPointCaptured, PointF snapPoint)
		{
			PointF endPoint;
			if(snapPointCaptured)
				endPoint = snapPoint;
			else
				endPoint = this.editedHandlePos;

            // Only a moved center asks the controller for reapplication; angle and radius edits
            // keep the center in place.
            bool centerMoved = false;
			if(editedHandleNumber == 1) // if handle1 was moved, update the EntityArc's point coordinate
			{
				point = endPoint;
                centerMoved = true;
			}
			else if(editedHandleNumber == 2) // if handle2 was moved, update the EntityArc's start angle
			{
				// set new refference line angle
				float newStartAngle = Utils.Rad2Deg(Utils.GetAngle(new PointF(point.X + 1, point.Y), point, endPoint));
				if(endPoint.Y < point.Y)
					newStartAngle = 360 - newStartAngle;
				
				// The end angle is taken before startAngle is overwritten, because the sweep is
				// then rebuilt from the old end. Example: start 30, sweep 90, new start 60 gives
				// end 120 and sweep 60.
				float endAngle = (startAngle + sweepAngle) % 360.0f;
				this.startAngle = newStartAngle; // save the new value
				// calculate new sweep angle
				this.sweepAngle = endAngle - startAngle;
				if(sweepAngle < 0)
					sweepAngle = 360.0f + sweepAngle;
			} // if handle2 was moved
			else if(editedHandleNumber == 3) // if handle3 ist selcted
			{
				// calculate new sweep angle
				float newEndAngle = Utils.Rad2Deg(Utils.GetAngle(new PointF(point.X + 1, point.Y), point, endPoint));
				if(endPoint.Y < point.Y)
					newEndAngle = 360 - newEndAngle;
				// The start stays fixed and the sweep is wrapped into 0 to 360.
				this.sweepAngle = newEndAngle - startAngle;
				if(sweepAngle < 0)
					sweepAngle = 360.0f + sweepAngle;
			}
			else if(editedHandleNumber == 4) // if handle4 ist selected
			{
				// calculate new radius
				this.radius = (float)Math.Sqrt(Math.Pow(endPoint.X - point.X, 2) + Math.Pow(endPoint.Y - point.Y, 2));
			}
			this.EditingFinished(centerMoved); // Notify the EntityAreaController that the editing process is finished...
		}

		/// <summary>
		/// Updates the EntityArc's entityPath poperty (which is used for hit tests).
		/// </summary>
		public override void UpdateEntityPath()
		{
			this.entityPath.Reset();
			// The hit-test path uses model angles without the 360 minus form used on screen; these
			// are model coordinates, not view coordinates.
			this.entityPath.AddArc(new RectangleF(new PointF(point.X - radius, point.Y - radius), new SizeF(2*radius, 2*radius)), this.startAngle, this.sweepAngle);
		}

		/// <summary>
		/// Gets the EntityArc's bounding rectangle in model coordinates.
		/// </summary>
		public override RectangleF GetBoundingRectangle() 
		{
			RectangleF arcRect = this.entityPath.GetBounds();
			// A 1 by 1 rectangle at the center is added, so the bounds include the center even for
			// a short arc far from it.
			return RectangleF.Union(arcRect, new RectangleF(this.point, new SizeF(1, 1))); // the center must also be counted...
		}

		public override bool IntersectsWith(RectangleF rectangle, bool contained)
		{
			// With contained set, full containment is a match on its own; otherwise a touch of the
			// path or the center is enough.
			if(contained) // if it's a crossing-algorithm, check containing first
			{
				if(this.IsContained(rectangle))
					return true; // rectangle contains the EntityArc wholly
			}

			// A Region built from an open arc path closes it, so the whole segment between chord
			// and arc counts as hit.
			return (Utils.RegionIsVisible(entityPath, rectangle) || rectangle.Contains(point));
			// check if part is within range or the center is within the rectangle
		}

		/// <summary>
		/// Called when drawing is saved.
		/// </summary>
		/// <param name="writer">The XmlTextWriter that should write all data.
		/// </param>
		protected override void SaveDataToStream(XmlTextWriter writer, LineTypeList lineTypeList)
		{
			base.SaveDataToStream(writer, lineTypeList);
			writer.WriteElementString("startAngle", Utils.FloatToXml(this.startAngle));
			// The file holds the end angle rather than the sweep; LoadDataFromStream turns it back
			// into a sweep.
			writer.WriteElementString("endAngle", Utils.FloatToXml(this.startAngle + this.sweepAngle));
		}

		protected override void LoadDataFromStream(XmlNode node, LineTypeList lineTypeList)
		{
			base.LoadDataFromStream(node, lineTypeList);
			if(node["startAngle"] != null)
			{
				this.startAngle = Utils.ParseFloat(node["startAngle"].InnerText);
			}
			if(node["endAngle"] != null)
			{
				float endAngle = Utils.ParseFloat(node["endAngle"].InnerText);
				// This uses the startAngle loaded just above, or the current value when that
				// element is missing. An end below the start is wrapped into 0 to 360.
				this.sweepAngle = endAngle - startAngle;
				if(sweepAngle < 0)
					sweepAngle = 360.0f + sweepAngle;
			}
		}

		#region XML Serialization

		public override void GetEntityData(EntityData entityData) 
		{
			base.GetEntityData(entityData);
			((EntityArcData)entityData).StartAngle = this.startAngle;
			((EntityArcData)entityData).SweepAngle = this.sweepAngle;
		}

		public override EntityData GetEntityData() 
		{
			EntityArcData entityData = new EntityArcData();
			this.GetEntityData(entityData);
			return entityData;
		}

		#endregion

		#region Variables Settings

		/// <summary>
		/// The recommended number of handles for resizing.
		/// </summary>
		public override int HandleCount 
		{
			get 
			{
				return 4;
			}
		}
		#endregion
	}
}
