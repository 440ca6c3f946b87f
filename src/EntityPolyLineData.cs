/*
 * Polyline data: an untyped ArrayList of points and a closed flag. The getter hands out the list
 * itself, so callers can change it in place.
 */
namespace DXFEditor
{
	public class EntityPolyLineData : EntityData
	{
		private System.Collections.ArrayList points;
		private bool closed;

		#region Properties
		public System.Collections.ArrayList Points
		{
			get { return points; }
			set { points = value; }
		}
		
		public bool Closed
		{
			get { return closed; }
			set { closed = value; }
		}
		#endregion
	}
}
