using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Flobbster.Windows.Forms;
using System.Xml;

namespace DXFEditor.Entities
{
	/// <summary>
	/// Entitaet fuer eingefuegte Bloecke.
	/// </summary>
	public class EntityInsert : EntityPoint
	{
        #region Variables Declaration
            protected string blockName;
            protected Block block;
            protected float scaleX;
            protected float scaleY;
            protected float rotationAngle;
        #endregion

        #region Constructors

        /// <summary>
        /// Erzeugt eine neue EntityInsert.
        /// </summary>
        public EntityInsert()
		{
			entityName = "EntityInsert";
            this.block = null;
            // Both scales start at 1, so an insert loaded without scale elements keeps the
            // block's size.
            this.scaleX = 1;
            this.scaleY = 1;
            this.rotationAngle = 0;
		}

		public EntityInsert(PointF p) : base(p)
		{
			this.entityName = "EntityInsert";
			this.scaleX = 1;
			this.scaleY = 1;
		}
        #endregion

        #region Drawing
        /// <summary>
		/// Zeichnet ein Entity des Typs EntityInsert in der uebergebenen View-Area.
		/// </summary>
		/// <param name="view">Die ViewArea, in die das Entity gezeichnet werden soll.</param>
		/// <param name="graphics">Der BackBuffer, in den das Entity gezeichnet werden soll.</param>
		/// <returns>Gibt false, wenn das Entity nicht gezeichnet werden soll.</returns>
        public override bool Draw(ViewArea view, BackBuffer graphics)
        {
            // A null block draws nothing but still returns true, so the caller treats the entity
            // as drawn.
            if (block != null) // if block == null, no entities were found in it => draw nothing
            {
                if (!this.ShouldDraw(view))
                    return false;

                if (view.Type == ViewAreaType.Main)
                    this.lastDrawnOrigin = view.Origin; // store the current origin, for handling pans

                Pen drawPen = this.GetDrawPen(view.CurrentDrawing);

                foreach (Entity entity in block.Entities) // the entities is an EntityCollection
                {
                    // Each child is drawn with this entity's point, scales and rotation, so child
                    // geometry is relative to the insertion point.
                    entity.Draw(view, graphics, point, scaleX, scaleY, rotationAngle);
                }
            }
            return true;
        }
        #endregion

        #region Moving and Path

        /// <summary>
		/// Verschiebt ein Entity relativ zu seiner aktuellen Lage.
		/// </summary>
		/// <param name="deltaX">Der gewuenschte X-Versatz.</param>
		/// <param name="deltaY">Der gewuenschte Y-Versatz.</param>
        public override void Move(float deltaX, float deltaY)
        {
            this.point.X += deltaX;
            this.point.Y += deltaY;

            this.UpdateEntityPath();
        }

        /// <summary>
		/// Updates the path and the handle rectangles of the Entity.
		/// </summary>
		public override void UpdateEntityPath()
		{
			this.entityPath.Reset(); // delete the current path...

			if(block != null)
			{
				foreach(Entity entity in block.Entities) // add the bounds of every child entity
				{
	                entity.UpdateEntityPath();
	                RectangleF childBounds = entity.GetBoundingRectangle();
	                // Child bounds are relative to the insertion point, so each is shifted by it
	                // before being added.
	                childBounds.Offset(this.point); // the entity's relative point is contained by the boundingRectangle
					entityPath.AddRectangle(childBounds);
				}
			}
            // Rotated and scaled about the insertion point, as the children are drawn. Model y
            // grows up, so the angle is not negated here.
            Matrix rotationMatrix = new Matrix();
            rotationMatrix.RotateAt(this.rotationAngle, this.point);
            rotationMatrix.Translate(point.X, point.Y);
            rotationMatrix.Scale(scaleX, scaleY);
            rotationMatrix.Translate(-point.X, -point.Y);
            entityPath.Transform(rotationMatrix);
            rotationMatrix.Dispose();
		}

        #endregion

        #region Loading and Saving logic...
        /// <summary>
		/// Called when drawing is saved.
		/// </summary>
		/// <param name="writer">The XmlTextWriter that should write all data.
		/// </param>
		protected override void SaveDataToStream(XmlTextWriter writer, LineTypeList lineTypeList)
        {
            base.SaveDataToStream(writer, lineTypeList);
            writer.WriteElementString("blockName", this.blockName);
            writer.WriteElementString("scaleX", Utils.FloatToXml(this.scaleX));
            writer.WriteElementString("scaleY", Utils.FloatToXml(this.scaleY));
            writer.WriteElementString("rotationAngle", Utils.FloatToXml(this.rotationAngle));
        }

		protected override void LoadDataFromStream(XmlNode node, LineTypeList lineTypeList)
        {
            base.LoadDataFromStream(node, lineTypeList);

            // load the block name that's neccessary for calculating the path
            if (node["blockName"] != null)
            {
                this.blockName = node["blockName"].InnerText;
            }
            // Missing elements keep their current values, which are 1 for the scales and 0 for
            // the rotation from the default constructor.
            if (node["scaleX"] != null)
            {
                this.scaleX = Utils.ParseFloat(node["scaleX"].InnerText);
            }
            if (node["scaleY"] != null)
            {
                this.scaleY = Utils.ParseFloat(node["scaleY"].InnerText);
            }
            if (node["rotationAngle"] != null)
            {
                this.rotationAngle = Utils.ParseFloat(node["rotationAngle"].InnerText);
            }
        }
        #endregion

        #region Variables Access
        public string BlockName
        {
            get { return this.blockName; }
        }

        public Block Block
        {
            get { return this.block; }
            set { this.block = value; }
        }
        #endregion
    }
}
