/*
 * Text entity data: the inherited point and style fields, plus the string, a DXFspec
 * justification, a height, a rotation angle and a second point, all as unchecked get/set
 * properties.
 */
using System.Drawing;
using DXFEditor;

namespace DXFEditor
{
	public class EntityTextData : EntityPointData
	{
		protected string textValue;
		protected DXFspec.Justification justification;
		protected float height;
		protected float rotationAngle;
		/// <summary>
		/// Kept apart from the inherited point; nothing here ties the two points together.
		/// </summary>
		protected PointF secondPoint;

		#region Properties

		public PointF SecondPoint
		{
			get { return secondPoint; }
			set { secondPoint = value; }
		}
		
		public string TextValue
		{
			get { return textValue; }
			set { textValue = value; }
		}
		
		public DXFspec.Justification Justification
		{
			get { return justification; }
			set { justification = value; }
		}
		
		public float Height
		{
			get { return height; }
			set { height = value; }
		}
		
		public float RotationAngle
		{
			get { return rotationAngle; }
			set { rotationAngle = value; }
		}
		#endregion
	}
}
