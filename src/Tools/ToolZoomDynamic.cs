/*
 * Dynamic zoom tool. A left-button press records the cursor and the view's origin and zoom, and
 * each move with the left button held zooms by the vertical distance moved and repaints. The
 * release stores the view from before the drag, and Cancel reports finished with false.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DXFEditor.Tools
{
	public class ToolZoomDynamic:Tool
	{
		public ToolZoomDynamic(ViewArea view):base(view)
		{
			zoomDynamicActive = false;
			cursor = Settings.Cursors.ZoomDynamic;
			SetCursor();
		}
		
		#region Implementation of Tool
		public override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				zoomDynamicActive = true;
				lastPoint = new System.Drawing.Point(e.X, e.Y);
				// Each step of the drag is a zoom; Last zoom gives back the view from before the drag.
				startOrigin = viewArea.Origin;
				startZoom = viewArea.Zoom;
			}
		}
		
		public override void OnMouseMove(MouseEventArgs e)
		{
			if (zoomDynamicActive && e.Button == MouseButtons.Left)
			{
				// Moving up from y 120 to 117 passes (120 - 117) * 10 = 30; moving down passes a
				// negative value.
				viewArea.SetZoomLevel((lastPoint.Y - e.Y)*10);
				lastPoint = new System.Drawing.Point(e.X, e.Y);
				viewArea.DoPainting();
				viewArea.UpdateScrollBars();
			}
		}
		
		public override void OnMouseUp(MouseEventArgs e)
		{
			// A press and release with no zoom change adds nothing to the last-view record.
			if (zoomDynamicActive && viewArea.Zoom != startZoom)
				viewArea.KeepLastView(startOrigin, startZoom);
			zoomDynamicActive = false;
		}
		
		public override void Cancel()
		{
			DoToolFinishedEvent(false);
		}
		#endregion
		
		private System.Drawing.Point lastPoint;
		private bool zoomDynamicActive;
		private PointF startOrigin;
		private float startZoom;
	}
}
