/*
 * Point data: a single PointF on top of the color, line and layer fields of EntityData.
 */
using System.Drawing;
using DXFEditor;

namespace DXFEditor
{
	public class EntityPointData : EntityData
	{
		protected PointF point;

		#region Properties
		public PointF Point
		{
			get { return point; }
			set { point = value; }
		}
		
		#endregion
	}
}
