/*
 * Dimension data that derives straight from EntityData rather than EntityPointData, so it declares
 * its own point field next to secondPoint and lineDefPoint. It also carries a text override and a
 * rotation angle, all as plain get/set properties with no checks.
 */
using DXFEditor;
using System.Drawing;

namespace DXFEditor
{
	public class EntityDimensionData : EntityData
	{
		protected PointF point;
		protected PointF secondPoint;
		protected PointF lineDefPoint;
		protected string textOverride;
		protected float rotationAngle;

		#region Properties
		public PointF Point
		{
			get { return point; }
			set { point = value; }
		}
		
		public PointF SecondPoint
		{
			get { return secondPoint; }
			set { secondPoint = value; }
		}
		
		public PointF LineDefPoint
		{
			get { return lineDefPoint; }
			set { lineDefPoint = value; }
		}
		
		public string TextOverride
		{
			get { return textOverride; }
			set { textOverride = value; }
		}
		
		public float RotationAngle
		{
			get { return rotationAngle; }
			set { rotationAngle = value; }
		}
		#endregion
	}
}
