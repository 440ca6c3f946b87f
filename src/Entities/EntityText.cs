/*
 * Represents a text entity whose anchor is point for Left justification and secondPoint for all
 * others. Draw builds a per-view glyph outline cached in recentlyDrawnPath and, after drawing,
 * replaces it with the outline's bounds for hit testing. UpdateEntityPath does the same in model
 * units inside entityPath. Property editing goes through three steps: FillPropertyTable creates
 * the specs, GetProperties refreshes their values, and SetProperties reads them back and rebuilds
 * the path. State is also saved to XML and copied to and from EntityTextData snapshots.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Flobbster.Windows.Forms;
using static DXFEditor.DXFspec;

namespace DXFEditor.Entities
{
	/// <summary>
	/// Summary description for EntityText.
	/// </summary>
	public class EntityText : EntityPoint
	{
		protected string textValue;
		protected float fontSize;
		protected FontFamily fontFamily;
		protected float rotationAngle;
		/// <summary>
		/// The text height in model units; it is converted to pixels when drawn or printed.
		/// </summary>
		protected float height;
		/// <summary>
		/// oblique and widthFactor are read and written in XML here but do not affect drawing.
		/// </summary>
		protected float oblique;
		protected float widthFactor;
		protected Justification justification;
		protected int generationFlag;


		/// <summary>
		/// The anchor for every justification except Left.
		/// </summary>
		protected PointF secondPoint;
		/// <summary>
		/// Written by Draw while the entity is being edited, in model units. The X term is handle
		/// minus origin and the Y term is origin minus handle. FinishEditing subtracts it from the
		/// dropped handle position to place the anchor.
		/// </summary>
		private SizeF originToHandle;

		public EntityText() :
			base()
		{
			this.entityName = "EntityText";
			this.fontFamily = Settings.fontFamily;
			this.generationFlag = 0;
			this.justification = Justification.Left;
		}

		public EntityText(PointF p, PointF sPoint, String text, Justification just, float size, float rotation) :
			base(p)
		{
			secondPoint = sPoint;
			textValue = text;
			height = size;
			fontFamily = Settings.fontFamily;
			rotationAngle = rotation;
			generationFlag = 0;
			justification = just;
			entityName = "EntityText";
		}

		/// <summary>
		/// With onlyBasic false, the text and geometry specs are added, and then the base class is
		/// asked for its basic specs only.
		/// </summary>
		protected override void FillPropertyTable(bool onlyBasic)
		{
			if (!onlyBasic)
			{
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Location") + " X", typeof(float), Settings.GetString("Geommetry"), Settings.GetString("LocationXHint"), this.point.X));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Location") + " Y", typeof(float), Settings.GetString("Geommetry"), Settings.GetString("LocationYHint"), this.point.Y));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("TextHeight"), typeof(float), Settings.GetString("Text"), Settings.GetString("TextHeightHint"), this.height));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("TextRotation"), typeof(float), Settings.GetString("Text"), Settings.GetString("TextRotationHint"), this.rotationAngle));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("TextValue"), typeof(string), Settings.GetString("Text"), Settings.GetString("TextValueHint"), this.textValue));
				propertyTable.Properties.Add(new PropertySpec(Settings.GetString("Justification"), typeof(Justification), Settings.GetString("Text"), Settings.GetString("JustificationHint"), this.justification));
				// Left text anchors at point, so the second point is shown read-only.
				if (justification == Justification.Left)
				{
					PropertySpec p1 = new PropertySpec(Settings.GetString("SecondPoint") + " X", typeof(float), Settings.GetString("Text"), Settings.GetString("SecondPointXHint"), this.secondPoint.X);
					p1.Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
					propertyTable.Properties.Add(p1);
					p1 = new PropertySpec(Settings.GetString("SecondPoint") + " Y", typeof(float), Settings.GetString("Text"), Settings.GetString("SecondPointYHint"), this.secondPoint.Y);
					p1.Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
					propertyTable.Properties.Add(p1);
				}
				else
				{
					propertyTable.Properties.Add(new PropertySpec(Settings.GetString("SecondPoint") + " X", typeof(float), Settings.GetString("Text"), Settings.GetString("SecondPointXHint"), this.secondPoint.X));
					propertyTable.Properties.Add(new PropertySpec(Settings.GetString("SecondPoint") + " Y", typeof(float), Settings.GetString("Text"), Settings.GetString("SecondPointYHint"), this.secondPoint.Y));
				}
			}
			// Always passes true, so the base class never adds its own non-basic specs after
			// these.
			base.FillPropertyTable(true);
		}

		public override Flobbster.Windows.Forms.PropertyTable GetProperties(LineTypeList lineTypes, bool onlyBasic)
		{
			if (!onlyBasic)
			{
				// The keys must match the names created in FillPropertyTable, or the indexer
				// cannot find the entries.
				propertyTable[Settings.GetString("Location") + " X"] = this.point.X;
				propertyTable[Settings.GetString("Location") + " Y"] = this.point.Y;
				propertyTable[Settings.GetString("TextHeight")] = this.height;
				propertyTable[Settings.GetString("TextRotation")] = this.rotationAngle;
				propertyTable[Settings.GetString("TextValue")] = this.textValue;
				propertyTable[Settings.GetString("Justification")] = this.justification;
				propertyTable[Settings.GetString("SecondPoint") + " X"] = this.secondPoint.X;
				propertyTable[Settings.GetString("SecondPoint") + " Y"] = this.secondPoint.Y;
				propertyTable[Settings.GetString("EntityType")] = Settings.GetString("EntityText");
			}
			return base.GetProperties(lineTypes, true); //we do not want to display nonbasic properties for the base class
		}

		public override void SetProperties(bool onlyBasic)
		{
			if (!onlyBasic)
			{
				Justification origJust = this.justification;
				this.point.X = (float)propertyTable[Settings.GetString("Location") + " X"];
				this.point.Y = (float)propertyTable[Settings.GetString("Location") + " Y"];
				this.height = (float)propertyTable[Settings.GetString("TextHeight")];
				this.rotationAngle = (float)propertyTable[Settings.GetString("TextRotation")];
				this.textValue = (string)propertyTable[Settings.GetString("TextValue")];
				this.justification = (Justification)propertyTable[Settings.GetString("Justification")];
				this.secondPoint.X = (float)propertyTable[Settings.GetString("SecondPoint") + " X"];
				this.secondPoint.Y = (float)propertyTable[Settings.GetString("SecondPoint") + " Y"];
				// When the text was Left, secondPoint was not the anchor. The new anchor therefore
				// starts at the old insertion point so the text stays in place.
				if (origJust == Justification.Left && justification != origJust)
				{ //previous text was left, now someone changed it
					secondPoint = point;
				}
				// Rebuilds the hit-test rectangle. For non-Left text this also moves point to the
				// rectangle's corner.
				UpdateEntityPath();
			}
			base.SetProperties(true);
		}

		public override bool Draw(ViewArea view, BackBuffer graphics)
		{
			if (!ShouldDraw(view)) return false;
			if(view.Type == ViewAreaType.Main)
			{
				// Only the main view updates lastDrawnOrigin.
				lastDrawnOrigin = view.Origin;
			}
			Console.WriteLine(" lastDrawnOrigin: {0}", lastDrawnOrigin.ToString());
			float hDraw = view.ModelToView(height);
			// A height below one pixel is not drawn, but the method still reports the entity as
			// drawn. The font uses pixel units, so hDraw is the pixel height.
			if (hDraw >= 1)
			{
				Font font = new Font(fontFamily, hDraw, GraphicsUnit.Pixel);
				SizeF sizeF = graphics.MeasureString(textValue, font);
				Brush brush;
				if (this.selected && view.ShowSelection)
				{
					brush = new HatchBrush(HatchStyle.ZigZag, this.DrawColor);
				}
				else
				{
					brush = new SolidBrush(this.DrawColor);
				}
				GraphicsPath path;
				// One path per view is cached and reused. GetHandle reads it and hit testing
				// relies on it, so it must exist after drawing.
				if (recentlyDrawnPath.ContainsKey(view))
				{ //reuse exising path object
					path = (GraphicsPath)recentlyDrawnPath[view];
					path.Reset();
				}
				else
				{ //add new path object
					path = new GraphicsPath();
					recentlyDrawnPath.Add(view, path);
				}
				Point origin;
				if (justification == Justification.Left)
				{
					origin = view.ModelToView(point);
				}
				else
				{
					origin = view.ModelToView(secondPoint);
				}
				StringFormat strFormat = GetStringFormat(justification);
				// The glyph outline is built at the same anchor and format as the text itself.
				path.AddString(textValue, fontFamily, 0, hDraw, origin, strFormat);
				Matrix rotate = new Matrix();
				// Both the path and DrawString rotate by 360 minus the angle about the same
				// anchor, so the outline and the drawn text coincide.
				rotate.RotateAt(360 - rotationAngle, origin);
				path.Transform(rotate);
				graphics.DrawString(textValue, font, brush, origin, strFormat, 360 - rotationAngle);
				// The bounds are taken before any edit translation, so the cached hit rectangle
				// stays at the entity's committed position.
				RectangleF rect = path.GetBounds();
				if (this.state == EntityState.Edited && view.ActiveTool is Tools.ToolPointer)
				{
					Point origHandle = GetHandle(view, editedHandleNumber);
					Point editHandle = view.ModelToView(editedHandlePos);
					rotate.Reset();
					// Shifts the outline by the distance the handle has been dragged, giving a
					// preview at the new spot.
					rotate.Translate(editHandle.X - origHandle.X, editHandle.Y - origHandle.Y);
					path.Transform(rotate);
					using (Pen editPen = new Pen(this.DrawColor))
					{
						graphics.DrawPath(editPen, path);
					}
					this.originToHandle = new SizeF(
						view.ViewToModel(origHandle.X - origin.X),
						view.ViewToModel(origin.Y - origHandle.Y)
					);
					graphics.DrawLine(Settings.EditLinePen, origHandle.X, origHandle.Y, editHandle.X, editHandle.Y);
				}
				path.Reset();
				// The cached path becomes just the rotated bounds, which hit tests and GetHandle
				// use until the next draw.
				path.AddRectangle(rect);
				rotate.Dispose();
				strFormat.Dispose();
				brush.Dispose();
				font.Dispose();
			}
			if (Settings.TestMode) graphics.DrawRectangle(Pens.Blue, view.ModelToView(GetBoundingRectangle()));
			return true;
		}

		/// <summary>
		/// Printing fills the glyph outline instead of calling DrawString, using the print pen's
		/// color.
		/// </summary>
		public override void Print(PrintArea printArea)
		{
			float hDraw = printArea.ModelToView(height);
			if (hDraw >= 1)
			{
				Brush brush = new SolidBrush(this.GetPrintPen(printArea).Color);
				
				
				GraphicsPath path = new GraphicsPath();
				PointF origin;
				if (justification == Justification.Left)
				{
					origin = printArea.ModelToView(point);
				}
				else
				{
					origin = printArea.ModelToView(secondPoint);
				}
				StringFormat strFormat = GetStringFormat(justification);
				path.AddString(textValue, fontFamily, 0, hDraw, origin, strFormat);
				Matrix rotate = new Matrix();
				rotate.RotateAt(360 - rotationAngle, origin);
				path.Transform(rotate);
				printArea.PrintDC.FillPath(brush, path);
				rotate.Dispose();
				strFormat.Dispose();
				path.Dispose();
				brush.Dispose();
			}
		}

		/// <summary>
		/// Maps a justification to GDI+ alignment. Left, Center, Right and the Bottom cases put the
		/// text's bottom at the anchor (LineAlignment Far). Middle cases center it vertically, and
		/// Top cases hang the text below the anchor. Any unlisted value falls back to the Left
		/// layout.
		/// </summary>
		private StringFormat GetStringFormat(DXFspec.Justification justify)
		{
			StringFormat strFormat = new StringFormat();
			switch (justify)
			{
				case DXFspec.Justification.Left:
					strFormat.Alignment = StringAlignment.Near;
					strFormat.LineAlignment = StringAlignment.Far;
					break;
				case DXFspec.Justification.Center:
					strFormat.Alignment = StringAlignment.Center;
					strFormat.LineAlignment = StringAlignment.Far;
					break;
				case DXFspec.Justification.Right:
					strFormat.Alignment = StringAlignment.Far;
					strFormat.LineAlignment = StringAlignment.Far;
					break;
				case DXFspec.Justification.Middle:
					strFormat.Alignment = StringAlignment.Center;
					strFormat.LineAlignment = StringAlignment.Center;
					break;
				case DXFspec.Justification.BottomLeft:
					strFormat.Alignment = StringAlignment.Near;
					strFormat.LineAlignment = StringAlignment.Far;
					break;
				case DXFspec.Justification.BottomCenter:
					strFormat.Alignment = StringAlignment.Center;
					strFormat.LineAlignment = StringAlignment.Far;
					break;
				case DXFspec.Justification.BottomRight:
					strFormat.Alignment = StringAlignment.Far;
					strFormat.LineAlignment = StringAlignment.Far;
					break;
				case DXFspec.Justification.MiddleLeft:
					strFormat.Alignment = StringAlignment.Near;
					strFormat.LineAlignment = StringAlignment.Center;
					break;
				case DXFspec.Justification.MiddleCenter:
					strFormat.Alignment = StringAlignment.Center;
					strFormat.LineAlignment = StringAlignment.Center;
					break;
				case DXFspec.Justification.MiddleRight:
					strFormat.Alignment = StringAlignment.Far;
					strFormat.LineAlignment = StringAlignment.Center;
					break;
				case DXFspec.Justification.TopLeft:
					strFormat.Alignment = StringAlignment.Near;
					strFormat.LineAlignment = StringAlignment.Near;
					break;
				case DXFspec.Justification.TopCenter:
					strFormat.Alignment = StringAlignment.Center;
					strFormat.LineAlignment = StringAlignment.Near;
					break;
				case DXFspec.Justification.TopRight:
					strFormat.Alignment = StringAlignment.Far;
					strFormat.LineAlignment = StringAlignment.Near;
					break;
				default:
					strFormat.Alignment = StringAlignment.Near;
					strFormat.LineAlignment = StringAlignment.Far;
					break;
			}
			return strFormat;
		}

		public override Point GetHandle(ViewArea view, int handleNumber)
		{
			// The handle number is clamped to 1 or 2.
			if (handleNumber < 1) handleNumber = 1;
			if (handleNumber > 2) handleNumber = 2;
			// If this view has never drawn the entity, there is no cached path and (0,0) is
			// returned.
			if (recentlyDrawnPath.ContainsKey(view))
			{
				RectangleF rect = ((GraphicsPath)(recentlyDrawnPath[view])).GetBounds();
				switch (handleNumber)
				{
					case 1:
						return view.ModelToView(point);
					case 2:
						return view.ModelToView(secondPoint);
					default:
						return new Point((int)rect.Left, (int)rect.Bottom);
				}
			}
			else
			{
				return new Point(0, 0);
			}
		}

		public override void Move(float deltaX, float deltaY)
		{
			this.point.X = point.X + deltaX;
			this.point.Y = point.Y + deltaY;
			this.secondPoint.X = secondPoint.X + deltaX;
			this.secondPoint.Y = secondPoint.Y + deltaY;
			UpdateEntityPath();
		}

		/// <summary>
		/// Both anchors keep their offset, so dragging either handle moves the whole text. For
		/// example, point (0,0), secondPoint (10,0) and handle 2 moved to (15,5) give point (5,5).
		/// Other handle numbers only rebuild the path.
		/// </summary>
		public override void MoveHandleTo(PointF point, int handleNumber)
		{
			SizeF vector = new SizeF(secondPoint.X - this.point.X, secondPoint.Y - this.point.Y);
			if (handleNumber == 1)
			{
				this.point = point;
				secondPoint = new PointF(point.X + vector.Width, point.Y + vector.Height);
			}
			else if (handleNumber == 2)
			{
				secondPoint = point;
				this.point = new PointF(point.X - vector.Width, point.Y - vector.Height);
			}
			UpdateEntityPath();
		}

		public override void UpdateEntityPath()
		{
			// Raises the modified notification before the path is replaced.
			DoModified();
			entityPath.Reset();
			PointF origin;
			if (justification == Justification.Left)
			{
				origin = point;
			}
			else
			{
				origin = secondPoint;
			}
			StringFormat strFormat = GetStringFormat(justification);
			// The path is built in model units with height as the em size, anchored like Draw.
			entityPath.AddString(textValue, fontFamily, 0, height, origin, strFormat);
			if (rotationAngle != 0)
			{
				Matrix rotate = new Matrix();
				// Rotation is around the origin, as in Draw, so the rectangle is mirrored about
				// the point it turns around.
				rotate.RotateAt(360 -rotationAngle, origin);
				entityPath.Transform(rotate);
			}
			RectangleF rect = entityPath.GetBounds();
			// Mirrors the bounds about the anchor's Y. For example, with origin.Y=10 and bounds
			// spanning Y 2..10, yDiff is 0, so rect.Y becomes 10 and the rectangle spans 10..18.
			float yDiff = rect.Bottom - origin.Y;
			rect.Y = origin.Y - yDiff;
			entityPath.Reset();
			if (justification == Justification.Left)
			{
				// For Left text, secondPoint is reset to (0,0). Otherwise point is set to the
				// mirrored rectangle's top-left location.
				secondPoint = new PointF(0, 0);
			}
			else
			{
				point = rect.Location;
			}
			// Once rebuilt, the entity path holds only this rectangle.
			entityPath.AddRectangle(rect);
		}

		protected override bool PathHitTest(GraphicsPath path, Point point)
		{
			// Tests containment rather than nearness to an outline, so a click anywhere inside the
			// text's rectangle is a hit.
			return path.IsVisible(point);
		}

		public override void FinishEditing(bool snapPointCaptured, PointF snapPoint)
		{
			PointF p;
			// A captured snap point takes precedence over the dragged handle position.
			if (snapPointCaptured)
			{
				p = snapPoint;
			}
			else
			{
				p = editedHandlePos;
			}
			// Only the active anchor is moved; for Left text secondPoint is left as it was.
			if (justification == Justification.Left)
			{
				this.point = p - originToHandle;
			}
			else
			{
				this.secondPoint = p - originToHandle;
			}
			EditingFinished(true);
		}

		protected override void SaveDataToStream(XmlTextWriter writer, LineTypeList lineTypeList)
		{
			base.SaveDataToStream(writer, lineTypeList);
			writer.WriteElementString("text", textValue);
			// The justification is stored as its integer value and parsed back with a cast on
			// load.
			writer.WriteElementString("justification", ((int)justification).ToString());
			writer.WriteElementString("height", Utils.FloatToXml(height));
			writer.WriteElementString("rotationAngle", Utils.FloatToXml(rotationAngle));
			writer.WriteElementString("widthFactor", Utils.FloatToXml(widthFactor));
			writer.WriteElementString("oblique", Utils.FloatToXml(oblique));
			writer.WriteElementString("generationFlag", generationFlag.ToString());
			Entity.SavePointToStream(writer, secondPoint, "secondPoint");
		}

		protected override void LoadDataFromStream(XmlNode node, LineTypeList lineTypeList)
		{
			// Each element is optional on load, and a missing one leaves the current value
			// unchanged. A malformed integer makes int.Parse throw.
			base.LoadDataFromStream(node, lineTypeList);
			if (node["text"] != null)
			{
				textValue = node["text"].InnerText;
			}
			if (node["justification"] != null) 
			{
				justification = (DXFspec.Justification)int.Parse(node["justification"].InnerText);
			}
			if (node["height"] != null)
			{
				height = Utils.ParseFloat(node["height"].InnerText);
			}
			if (node["rotationAngle"] != null)
			{
				rotationAngle = Utils.ParseFloat(node["rotationAngle"].InnerText);
			}
			if (node["widthFactor"] != null)
			{
				widthFactor = Utils.ParseFloat(node["widthFactor"].InnerText);
			}
			if (node["oblique"] != null)
			{
				oblique = Utils.ParseFloat(node["oblique"].InnerText);
			}
			if (node["generationFlag"] != null)
			{
				generationFlag = int.Parse(node["generationFlag"].InnerText);
			}
			if (node["secondPoint"] != null)
			{
				secondPoint = Entity.LoadPointFromStream(node["secondPoint"]);
			}
		}

		public override void GetEntityData(EntityData entityData)
		{
			// Requires an EntityTextData; any other EntityData subtype causes an
			// InvalidCastException.
			base.GetEntityData(entityData);
			((EntityTextData)entityData).SecondPoint = this.secondPoint;
			((EntityTextData)entityData).Justification = this.justification;
			((EntityTextData)entityData).Height = this.height;
			((EntityTextData)entityData).RotationAngle = this.rotationAngle;
			((EntityTextData)entityData).TextValue = this.textValue;
		}

		public override EntityData GetEntityData()
		{
			// The snapshot carries the anchors, justification, height, rotation and text, but not
			// oblique, width factor or generation flag.
			EntityTextData entityData = new EntityTextData();
			GetEntityData(entityData);
			return entityData;
		}

		/// <summary>
		/// The path is not rebuilt here.
		/// </summary>
		public override void SetEntityData(EntityData entityData)
		{
			base.SetEntityData(entityData);
			this.secondPoint = ((EntityTextData)entityData).SecondPoint;
			this.justification = ((EntityTextData)entityData).Justification;
			this.height = ((EntityTextData)entityData).Height;
			this.rotationAngle = ((EntityTextData)entityData).RotationAngle;
			this.textValue = ((EntityTextData)entityData).TextValue;
		}

		public override int HandleCount
		{
			get
			{
				// Left text exposes only its insertion point as a handle; every other
				// justification also exposes secondPoint.
				if (this.justification == Justification.Left)
				{
					return 1;
				}
				else
				{
					return 2;
				}
			}
		}

		public override bool DrawOptimized
		{
			get
			{
				return false;
			}
		}
	}
}
