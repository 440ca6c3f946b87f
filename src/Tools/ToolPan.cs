/*
 * Pan tool. A left-button press records the cursor; each move with the left button held pans by
 * the offset since the last recorded point and then records the new point. Any button release ends
 * the drag, and Cancel reports the tool finished with false.
 */
using System.Windows.Forms;

namespace DXFEditor.Tools
{
	public class ToolPan:Tool
	{
		public ToolPan(ViewArea view):base(view)
		{
			panActive = false;
			cursor = Settings.Cursors.Pan;
			SetCursor();
		}
		
		#region Implementation of Tool
		public override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				panActive = true;
				lastPoint = new System.Drawing.Point(e.X, e.Y);				
			}
		}
		
		public override void OnMouseMove(MouseEventArgs e)
		{
			if (panActive && e.Button == MouseButtons.Left)
			{
				viewArea.PanMove(new System.Drawing.Size(e.X-lastPoint.X, e.Y-lastPoint.Y));
				lastPoint = new System.Drawing.Point(e.X, e.Y);				
			}
		}
		
		public override void OnMouseUp(MouseEventArgs e)
		{
			panActive = false;
		}
		
		public override void Cancel()
		{
			DoToolFinishedEvent(false);
		}
		#endregion
		
		protected System.Drawing.Point lastPoint;
		protected bool panActive;
	}
}
