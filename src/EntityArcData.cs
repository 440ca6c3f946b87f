/*
 * Arc data: the point and radius inherited from circle data, plus a start angle and a sweep angle.
 */
namespace DXFEditor
{
	public class EntityArcData : EntityCircleData
	{
		private float startAngle;
		private float sweepAngle;

		#region Properties
		public float StartAngle
		{
			get { return startAngle; }
			set { startAngle = value; }
		}
		
		public float SweepAngle
		{
			get { return sweepAngle; }
			set { sweepAngle = value; }
		}
		#endregion
	}
}
