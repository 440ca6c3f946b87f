/*
 * Ellipse stored as its centre (the inherited point), one end of its major axis and a ratio of
 * major to minor radius; the rotation angle and the major radius are derived from the two points.
 * UpdateEntityPath recomputes those derived values and rebuilds the model-space path, and Move,
 * SetProperties and EditAction's undo/redo call it. Draw renders the ellipse in each view and
 * previews handle drags or insertion from editedHandlePos. FinishEditing and FinishInserting turn
 * the final cursor or snap point into new geometry. Properties, XML and EntityData snapshots carry
 * the centre, end point and ratio.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Flobbster.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Xml;
using DXFEditor.Tools;

namespace DXFEditor.Entities
{
	public class EntityEllipse: EntityPoint
	{	private PointF endPoint;
		/// <summary>
		/// Major radius divided by minor radius, so the minor radius is majorDist/ratio; majorDist
		/// 10 and ratio 2 give a minor radius of 5.
		/// </summary>
		private float ratio;
		private float angle; // en grados!
		/// <summary>
		/// Cached centre-to-endPoint distance, refreshed in the constructor, UpdateEntityPath and
		/// IntersectsWith but not by SetEntityData.
		/// </summary>
		private float majorDist;

		public EntityEllipse()
		{	entityName = "EntityEllipse";
		}

		public EntityEllipse( PointF p, PointF end, float r ): base( p )
		{	endPoint = end;
			ratio = r;
			// The rotation is measured against a reference point 100 units left of the centre on
			// its horizontal line, then converted to degrees.
			angle = Utils.Rad2Deg( Utils.GetAngle( new PointF( point.X - 100, point.Y ), point, endPoint ) );
			// For end points with a smaller Y than the centre the angle becomes 360 minus it, so
			// end points on either side of the centre's horizontal line get different rotations.
			if( endPoint.Y < point.Y )
				angle = 360 - angle;
			majorDist = Utils.GetDistance( point, endPoint );
			entityName = "EntityEllipse";
		}

		/// <summary>
		/// Geometry rows are added only for the full table. The radii, perimeter and area rows are
		/// read-only placeholders that GetProperties fills in, and the base call passes true so the
		/// inherited part adds only its basic rows.
		/// </summary>
		protected override void FillPropertyTable(bool onlyBasic)
		{	if( !onlyBasic )
			{	propertyTable.Properties.Add( new PropertySpec( Settings.GetString( "StartPoint" ) + " X", typeof(float),
					Settings.GetString( "Geommetry" ), Settings.GetString( "StartPointXHint" ), point.X ) );
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString( "StartPoint" ) + " Y", typeof(float),
					Settings.GetString( "Geommetry" ), Settings.GetString( "StartPointYHint" ), point.Y ) );
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString( "EndPoint" ) + " X", typeof(float),
					Settings.GetString( "Geommetry" ), Settings.GetString( "EndPointXHint" ), endPoint.X ) );
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString( "EndPoint" ) + " Y", typeof(float),
					Settings.GetString( "Geommetry" ), Settings.GetString( "EndPointYHint" ), endPoint.Y ) );
				PropertySpec spec = new PropertySpec( Settings.GetString( "MajorRadius" ), typeof(float),
					Settings.GetString( "Geommetry" ), Settings.GetString( "MajorRadiusHint" ), 0 );
				spec.Attributes = new Attribute[] { System.ComponentModel.ReadOnlyAttribute.Yes };
				propertyTable.Properties.Add( spec );
				spec = new PropertySpec( Settings.GetString( "MinorRadius" ), typeof(float),
					Settings.GetString( "Geommetry" ), Settings.GetString( "MinorRadiusHint" ), 0 );
				spec.Attributes = new Attribute[] { System.ComponentModel.ReadOnlyAttribute.Yes };
				propertyTable.Properties.Add( spec );
				propertyTable.Properties.Add( new PropertySpec( Settings.GetString( "Ratio" ), typeof(float),
					Settings.GetString( "Geommetry" ), Settings.GetString( "RatioHint" ), ratio ) );
				spec = new PropertySpec( Settings.GetString( "Perimeter" ), typeof(float),
					Settings.GetString( "Geommetry" ), null, 0 );
				spec.Attributes = new Attribute[] { System.ComponentModel.ReadOnlyAttribute.Yes };
				propertyTable.Properties.Add( spec );
				spec = new PropertySpec( Settings.GetString( "Area" ), typeof(float),
					Settings.GetString( "Geommetry" ), null, 0 );
				spec.Attributes = new Attribute[] { System.ComponentModel.ReadOnlyAttribute.Yes };
				propertyTable.Properties.Add( spec );
			}
			base.FillPropertyTable( true );
		}

		public override PropertyTable GetProperties(LineTypeList lineTypes, bool onlyBasic)
		{	if( !onlyBasic )
			{	propertyTable[Settings.GetString( "StartPoint" ) + " X"] = point.X;
				propertyTable[Settings.GetString( "StartPoint" ) + " Y"] = point.Y;
				propertyTable[Settings.GetString( "EndPoint" ) + " X"] = endPoint.X;
				propertyTable[Settings.GetString( "EndPoint" ) + " Y"] = endPoint.Y;
				propertyTable[Settings.GetString( "Ratio" )] = ratio;
				// Example: majorDist 10 and ratio 2 give minorDist 5, a perimeter of π·15 ≈ 47.124
				// and an area of π·50 ≈ 157.080, both written as three-decimal strings.
				float minorDist = majorDist/ratio;
				propertyTable[Settings.GetString( "Perimeter" )] = ((float)(Math.PI*(majorDist + minorDist))).ToString( "f3" );
				propertyTable[Settings.GetString( "Area" )] = ((float)(Math.PI*majorDist*minorDist)).ToString( "f3" );
				// The centre-to-endpoint distance is the major radius, the majorDist used for
				// perimeter and area.
				float r = Utils.GetDistance( endPoint, point );
				propertyTable[Settings.GetString( "MajorRadius" )] = r.ToString( "f3" );
				propertyTable[Settings.GetString( "MinorRadius" )] = (r/ratio).ToString( "f3" );
			}
			return base.GetProperties ( lineTypes, true );
		}

		/// <summary>
		/// Only the two points and the ratio are read back. UpdateEntityPath then derives the new
		/// angle and major radius from the points, and the read-only rows are refreshed by the next
		/// GetProperties.
		/// </summary>
		public override void SetProperties(bool onlyBasic)
		{	if( !onlyBasic )
			{	point.X = (float)propertyTable[Settings.GetString( "StartPoint" ) + " X"];
				point.Y = (float)propertyTable[Settings.GetString( "StartPoint" ) + " Y"];
				endPoint.X = (float)propertyTable[Settings.GetString( "EndPoint" ) + " X"];
				endPoint.Y = (float)propertyTable[Settings.GetString( "EndPoint" ) + " Y"];
				ratio = (float)propertyTable[Settings.GetString( "Ratio" )];
				UpdateEntityPath();
			}
			base.SetProperties( true );
		}

		public override bool Draw(ViewArea view, BackBuffer graphics)
		{	if(!ShouldDraw(view))
				return false;

			// Only the main view records the origin it was last drawn at.
			if( view.Type == ViewAreaType.Main )
				lastDrawnOrigin = view.Origin;

			Pen pen = GetDrawPen( view.CurrentDrawing );
			// While inserting, the settled ellipse is skipped and only the preview further down is
			// drawn.
			if( state != EntityState.Inserted )
			{	if( selected && view.ShowSelection )
					pen.DashStyle = DashStyle.Dash;
				GraphicsPath path;
				// Each view keeps one path that is cleared and refilled by DrawEllipse on every
				// draw, so it matches what that view last showed.
				if( recentlyDrawnPath.ContainsKey( view ) )
				{	path = (GraphicsPath)recentlyDrawnPath[view];
					path.Reset();
				}
				else
				{	path = new GraphicsPath();
					recentlyDrawnPath.Add( view, path );
				}
				DrawEllipse( graphics, path, pen, view.ModelToView( point ), angle , view.ModelToView( majorDist ), view.ModelToView( majorDist/ratio ) );
			}

			// During a pointer-tool drag, a preview ellipse built from editedHandlePos is drawn
			// over the current one, using the same rules as FinishEditing.
			if( state == EntityState.Edited && view.ActiveTool is ToolPointer )
			{	if( editedHandleNumber == 1 ) //center point
				{	Point p = view.ModelToView( point );
					Point q = view.ModelToView( editedHandlePos );
					DrawEllipse( graphics, null, pen, q, angle, view.ModelToView( majorDist ),
						view.ModelToView( majorDist/ratio ) );
					graphics.DrawLine( pen, p.X, p.Y, q.X, q.Y );
				}
				else if( editedHandleNumber == 3 || editedHandleNumber == 5 ) //point 1
				{	float minorDist = Utils.PointLineDist( editedHandlePos, point, endPoint );
					Point p = view.ModelToView( point );
					Point q = view.ModelToView( editedHandlePos );
					DrawEllipse( graphics, null, pen, p, angle, view.ModelToView( majorDist ),
						view.ModelToView( minorDist ) );
					graphics.DrawLine( pen, p.X, p.Y, q.X, q.Y );
				}
				else if( editedHandleNumber == 2 || editedHandleNumber == 4 ) //point 2
				{	Vector v = new Vector( endPoint.X - point.X, endPoint.Y - point.Y, 0 );
					Vector w = v.CrossProduct( new Vector( 0, 0, 1 ) );
					float minorDist = majorDist/ratio;
					float newMajorDist = Utils.PointLineDist( editedHandlePos, point, new PointF( point.X + w.X, point.Y + w.Y ) );
					Point p = view.ModelToView( point );
					Point q = view.ModelToView( editedHandlePos );
					DrawEllipse( graphics, null, pen, p, angle, view.ModelToView( newMajorDist ),
						view.ModelToView( minorDist ) );
					graphics.DrawLine( pen, p.X, p.Y, q.X, q.Y );
				}
			}
			else if( state == EntityState.Inserted )
			{	float minorDist = Utils.GetDistance( editedHandlePos, point );
				Point p = view.ModelToView( point );
				Point q = view.ModelToView( editedHandlePos );
				DrawEllipse( graphics, null, pen, p, angle, view.ModelToView( majorDist ),
					view.ModelToView( minorDist ) );
				graphics.DrawLine( Settings.EditLinePen, p.X, p.Y, q.X, q.Y );
			}
			return true;
		}

		/// <summary>
		/// Builds an axis-aligned ellipse in view pixels with its bounding box centred on center,
		/// then rotates it by rotation degrees about center. A null path gets a throwaway
		/// GraphicsPath, as the previews use; a supplied path keeps the drawn shape for the caller.
		/// </summary>
		protected void DrawEllipse(BackBuffer graphics, GraphicsPath path, Pen pen, Point center, float rotation, int majorDist, int minorDist)
		{	Point p = new Point( center.X - majorDist, center.Y - minorDist );
			if( path == null )
				path = new GraphicsPath();
			path.AddEllipse( p.X, p.Y, majorDist * 2, minorDist * 2 );
			Matrix matrix = new Matrix();
			matrix.RotateAt( rotation, center );
			path.Transform( matrix );
			graphics.DrawPath( pen, path );
		}

		/// <summary>
		/// Repeats DrawEllipse's construction in print coordinates with float precision, building a
		/// new path on each call.
		/// </summary>
		public override void Print(PrintArea printArea)
		{	float majorDist = printArea.ModelToView( this.majorDist );
			float minorDist = printArea.ModelToView( this.majorDist/ratio );
			PointF c = printArea.ModelToView( point );
			PointF p = new PointF( c.X - majorDist, c.Y - minorDist );

			GraphicsPath path = new GraphicsPath();
			path.AddEllipse( p.X, p.Y, majorDist * 2, minorDist * 2 );
			Matrix matrix = new Matrix();
			matrix.RotateAt( angle, c );
			path.Transform( matrix );

			printArea.PrintDC.DrawPath( GetPrintPen(printArea), path );
		}

		public override Point GetHandle(ViewArea view, int handleNumber)
		{	Vector v = new Vector( endPoint.X - point.X, endPoint.Y - point.Y, 0 );
			Vector w = v.CrossProduct( new Vector( 0, 0, 1 ) );
			w.Set2DSize( majorDist/ratio );
			switch( handleNumber )
			{	case 1: return view.ModelToView( point );
				case 2: return view.ModelToView( endPoint );
				case 3: return view.ModelToView( new PointF( point.X + w.X, point.Y + w.Y ) );
				case 4: return view.ModelToView( new PointF(
					point.X - (endPoint.X - point.X), point.Y - (endPoint.Y - point.Y) ) );
				case 5: return view.ModelToView( new PointF( point.X - w.X, point.Y - w.Y ) );
				default: return view.ModelToView( point );
			}
		}

		/// <summary>
		/// Uses the captured snap point if there is one, else the last cursor position. Its
		/// distance from the centre becomes the minor radius, so majorDist 10 and a distance of 4
		/// give ratio 2.5.
		/// </summary>
		public void FinishInserting( bool snapPointCaptured, PointF snapPoint )
		{	PointF p;
			if( snapPointCaptured )
				p = snapPoint;
			else
				p = this.editedHandlePos;
			float newMinorDist = Utils.GetDistance( p, point );
			ratio = majorDist/newMinorDist;
			EditingFinished();
		}

		public override void FinishEditing(bool snapPointCaptured, PointF snapPoint)
		{	PointF p;
			if( snapPointCaptured )
				p = snapPoint;
			else
				p = this.editedHandlePos;

			// Only a centre drag is reported to EditingFinished as a moving handle.
			bool isMovingHandle = false;
			if( editedHandleNumber == 1 ) //center point
			{	SizeF diff = new SizeF( p.X - point.X, p.Y - point.Y );
				point = p;
				endPoint.X = endPoint.X + diff.Width;
				endPoint.Y = endPoint.Y + diff.Height;
				isMovingHandle = true;
			}
			else if( editedHandleNumber == 3 || editedHandleNumber == 5 ) //point 1
			{	float minorDist = Utils.PointLineDist( p, point, endPoint );
				ratio = majorDist/minorDist;
			}
			else if( editedHandleNumber == 2 || editedHandleNumber == 4 ) //point 2 stretch the ellipse
			{	Vector v = new Vector( endPoint.X - point.X, endPoint.Y - point.Y, 0 );
				Vector w = v.CrossProduct( new Vector( 0, 0, 1 ) );
				float minorDist = majorDist/ratio;
				float newMajorDist = Utils.PointLineDist( p, point,
					new PointF( point.X + w.X, point.Y + w.Y ) );
				v.Set2DSize( newMajorDist );
				endPoint.X = point.X + v.X;
				endPoint.Y = point.Y + v.Y;
				majorDist = newMajorDist;
				ratio = majorDist/minorDist;
			}
			EditingFinished( isMovingHandle );
		}

		public override void Move(float deltaX, float deltaY)
		{	point.X += deltaX;
			point.Y += deltaY;
			endPoint.X += deltaX;
			endPoint.Y += deltaY;
			UpdateEntityPath();
		}

		/// <summary>
		/// DoModified runs before the rebuild. Angle and major radius are recomputed from the
		/// current points, so callers that change point, endPoint or ratio call this afterwards, as
		/// Move and SetProperties do. The path is built in model coordinates, then rotated about
		/// the centre.
		/// </summary>
		public override void UpdateEntityPath()
		{	DoModified();
			entityPath.Reset();
			angle = Utils.Rad2Deg( Utils.GetAngle( new PointF( point.X - 100, point.Y ), point, endPoint ) );
			if( endPoint.Y < point.Y )
				angle = 360 - angle;
			majorDist = Utils.GetDistance( point, endPoint );
			entityPath.AddEllipse( point.X - majorDist, point.Y - majorDist/ratio, majorDist * 2, majorDist/ratio * 2);
			Matrix matrix = new Matrix();
			matrix.RotateAt( angle, point );
			entityPath.Transform( matrix );
		}

		/// <summary>
		/// Only the outline, widened by a 5-unit pen, is tested, so a point inside the ellipse but
		/// away from its curve does not hit; the pen colour plays no part.
		/// </summary>
		protected override bool PathHitTest(GraphicsPath path, Point point)
		{	using( Pen pen = new Pen(System.Drawing.Color.White, 5) )
				return path.IsOutlineVisible(point, pen);
		}

		/// <summary>
		/// Rebuilds the ellipse outside entityPath and overwrites angle and majorDist from the
		/// current points as a side effect. Ellipse and rectangle are both multiplied by 1000
		/// before the region test, so they share one scaled coordinate space.
		/// </summary>
		public override bool IntersectsWith(RectangleF rectangle, bool contained)
		{	if( contained && IsContained( rectangle ) ) return true;
			GraphicsPath path = new GraphicsPath();
			angle = Utils.Rad2Deg( Utils.GetAngle( new PointF( point.X - 100, point.Y ), point, endPoint ) );
			if( endPoint.Y < point.Y )
				angle = 360 - angle;
			majorDist = Utils.GetDistance( point, endPoint );
			path.AddEllipse( (point.X - majorDist)*1000, (point.Y - majorDist/ratio)*1000, majorDist * 2*1000,
				majorDist/ratio * 2 * 1000 );
			Matrix matrix = new Matrix();
			matrix.RotateAt( angle, new PointF( point.X*1000, point.Y*1000 ) );
			path.Transform( matrix );
			matrix.Dispose();
			RectangleF r = new RectangleF( rectangle.X * 1000, rectangle.Y * 1000, rectangle.Width * 1000,
				rectangle.Height * 1000 );
			bool visible = Utils.RegionIsVisible( path, r );
			path.Dispose();
			return visible;
		}

		/// <summary>
		/// Offers only the centre as a snap point, and only when centre snapping is on in
		/// Settings.snapMode and p lies within maxDistance; otherwise it reports None with an
		/// origin point.
		/// </summary>
		public override bool GetSnapPoint(PointF p, float maxDistance, out PointF snapPoint, out SnapPointType type)
		{	if( (Settings.snapMode & SnapPointType.Center) == SnapPointType.Center &&
				Utils.GetDistance( p, point ) <= maxDistance )
			{	type = SnapPointType.Center;
				snapPoint = point;
				return true;
			}
			type = SnapPointType.None;
			snapPoint = new PointF( 0, 0 );
			return false;
		}

		/// <summary>
		/// After the base data only the end point and ratio are written; angle and majorDist are
		/// derived from them.
		/// </summary>
		protected override void SaveDataToStream(XmlTextWriter writer, LineTypeList lineTypeList)
		{	base.SaveDataToStream(writer, lineTypeList);
			Entity.SavePointToStream(writer, endPoint, "endPoint");
			writer.WriteElementString( "ratio", Utils.FloatToXml( ratio ) );
		}

		protected override void LoadDataFromStream(XmlNode node, LineTypeList lineTypeList)
		{	base.LoadDataFromStream(node, lineTypeList);
			endPoint = Entity.LoadPointFromStream( node["endPoint"] );
			ratio = Utils.ParseFloat( node["ratio"].InnerText );
		}

		/// <summary>
		/// The argument has to be an EntityEllipseData for the casts; the parameterless overload
		/// creates one and fills it through this method.
		/// </summary>
		public override void GetEntityData(EntityData entityData)
		{	base.GetEntityData(entityData);
			((EntityEllipseData)entityData).Angle = angle;
			((EntityEllipseData)entityData).EndPoint = endPoint;
			((EntityEllipseData)entityData).Ratio = ratio;
		}

		public override EntityData GetEntityData()
		{	EntityEllipseData entityData = new EntityEllipseData();
			GetEntityData(entityData);
			return entityData;
		}

		/// <summary>
		/// majorDist is not restored here; EditAction calls UpdateEntityPath right after, which
		/// recomputes it and the angle from the points.
		/// </summary>
		public override void SetEntityData(EntityData entityData)
		{	base.SetEntityData(entityData);
			angle = ((EntityEllipseData)entityData).Angle;
			endPoint = ((EntityEllipseData)entityData).EndPoint;
			ratio = ((EntityEllipseData)entityData).Ratio;
		}

		/// <summary>
		/// Handles: 1 is the centre, 2 the major-axis end, 3 and 5 the minor-axis ends, and 4 the
		/// opposite major-axis end.
		/// </summary>
		public override int HandleCount
		{	get { return 5; }
		}
	}
}
