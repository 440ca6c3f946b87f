/*
 * Abstract base of the entity data classes. It holds the color, line width and line type as ints
 * and the owning Layer, each behind an unchecked get/set property; name has no property.
 */
using DXFEditor;

namespace DXFEditor
{
	public abstract class EntityData
	{
		protected string name;
		protected int color;
		protected int lineWidth;
		protected int lineType;
		protected Layer layer;

		#region Properties
		public int Color
		{
			get { return color; }
			set { color = value; }
		}
		
		public int LineWidth
		{
			get { return lineWidth; }
			set { lineWidth = value; }
		}
		
		public int LineType
		{
			get { return lineType; }
			set { lineType = value; }
		}

		public Layer Layer
		{
			get { return layer; }
			set { layer = value; }
		}
		#endregion
	}
}
