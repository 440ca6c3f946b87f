/*
 * Line data: an end point added to the point inherited from EntityPointData.
 */
using System.Drawing;

namespace DXFEditor
{
	public class EntityLineData : EntityPointData
	{
		protected PointF endPoint;

		#region Properties
		public PointF EndPoint
		{
			get { return endPoint; }
			set { endPoint = value; }
		}
		
		#endregion
	}
}
