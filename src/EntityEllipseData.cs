/*
 * Ellipse data built on line data: it keeps the inherited point and end point and adds a ratio and
 * an angle.
 */
using DXFEditor;

namespace DXFEditor
{
	public class EntityEllipseData : EntityLineData
	{
		private float ratio;
		private float angle;

		#region Properties
		public float Ratio
		{
			get { return ratio; }
			set { ratio = value; }
		}
		
		public float Angle
		{
			get { return angle; }
			set { angle = value; }
		}
		#endregion
	}
}
