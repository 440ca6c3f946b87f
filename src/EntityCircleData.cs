/*
 * Circle data: a radius added to the inherited point and the common entity style fields.
 */
using DXFEditor;

namespace DXFEditor
{
	public class EntityCircleData : EntityPointData
	{
		protected float radius;

		#region Properties
		public float Radius
		{
			get { return radius; }
			set { radius = value; }
		}
		
		#endregion
	}
}
