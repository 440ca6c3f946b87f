/*
 * Shows a Drawing in a WinForms control by mapping model coordinates to pixels through an origin,
 * the model point at the bottom-left corner, and a zoom in pixels per model unit, with y flipped.
 * Full paints render into a BackBuffer and then blit it. In copy style that buffer spans a whole
 * block of sectors, so a pan either just shifts the blit or reuses the old pixels and draws only
 * newly uncovered sectors. Zoom, pan and scroll methods change origin and zoom, refresh the bird
 * view and keep attached scrollbars in step. Mouse and key events go to the active tool and the
 * second tool.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tools = DXFEditor.Tools;
using DXFEditor;
using System.Drawing;
using DXFEditor.Entities;

namespace DXFEditor
{
    /// <summary>
    /// Decides what the Show* properties allow, whether UseCopyStyle can be true (Main only), and
    /// the bird-view steps in DoPainting and OnResize.
    /// </summary>
    public enum ViewAreaType
    {
        Main = 0,
        Bird = 1,
        MagnifyGlass = 2,
        MagnifyWindow = 3,
    }
    public delegate void UserActionEventHandler(object sender, UserActionEventArgs e);
    public delegate void ZoomValueChangeEventHandler(object sender, ZoomValueChangeEventArgs e);
    public delegate void SelectionChangeEventHandler(object sender, SelectionChangeEventArgs e);

    public class ViewArea : UserControl
    {
        /// <summary>
        /// Only ever incremented, once by each constructor, so IDs follow creation order and
        /// ViewAreaComparerClass sorts views that way.
        /// </summary>
        private static int idcounter = 0;				//for counting instances of ViewArea
        private int id;								//Instance index of the ViewArea

        private float originX;							//World x of the bottom-left corner of screen
        private float originY;							//World y of the bottom-left corner of screen
        private float zoom;								//Scaling factor from World units to Screen pixels
        /// <summary>
        /// SetZoomLevel clamps to both limits; ZoomToRectangle applies only the upper one, and
        /// ZoomLast and the Zoom setter apply neither.
        /// </summary>
        private static float minZoomValue = 0.001f;
        private static float maxZoomValue = 5000;
        private PointF lastOrigin;						//Origin before the last zoom, for ZoomLast
        private float lastZoom;							//Zoom before the last zoom; 0 while there was none

        private Drawing drawing;
        private Tools.Tool activeTool;					// Tool for handling MouseMove/Click events
        private Tools.Tool secondTool;					// A tool may work together with a Second tool, like ToolScreenMove, it can't be the second tool or can't be paused
        /// <summary>
        /// Only stored and returned through PausedTool; no handler here forwards input to it.
        /// </summary>
        private Tools.Tool pausedTool;

        /// <summary>
        /// May stay null: every status-text and cursor update in this class checks it first.
        /// </summary>
        public DXFEditor.Controls.EditorControl mainForm;

        private ViewAreaType viewAreaType;
        /// <summary>
        /// Null until the first DoPainting; each full paint disposes the current buffer and builds
        /// a new one, and a copy-style pan may replace it too.
        /// </summary>
        private BackBuffer backBuffer;
        /// <summary>
        /// Created in the constructor, then disposed and recreated at the start of every OnPaint;
        /// PerformSelection hands it to the back buffer's RestoreView.
        /// </summary>
        private Graphics directDC;

        private PropertyGrid propertyGrid;
        private DateTime lastPaint;
        /// <summary>
        /// Incremented by each full paint and each copy-style pan, wrapping from 1001 back to 0, so
        /// it stays within 0 to 1000.
        /// </summary>
        public long GenerationSignature;
        private ScrollBar verticalScroll;
        private ScrollBar horizontalScroll;
        /// <summary>
        /// Static, so one counter is shared by all views; it is reset to 0 before each draw pass
        /// and shown in the status bar in test mode.
        /// </summary>
        public static int Drawn;
        public static int SectorEntitiesTested;

        /// Constructors -------------------------------------------------
        public ViewArea()
        {
            drawing = null;
            activeTool = null;
            pausedTool = null;
            // Post-increment: the first view gets ID 0, the next 1, and so on.
            id = idcounter++;
            GenerationSignature = 0;
            InitializeComponent();
            // Origin and zoom are set before the Graphics is created; tools and the drawing stay
            // null until assigned through the properties.
            Reset();
            directDC = this.CreateGraphics();
        }
        /// <summary>
        /// Wires the control's own events to the handlers below; KeyDown, not KeyPress, is the
        /// event that reaches the tools.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ViewArea
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "ViewArea";
            this.MouseWheel += new MouseEventHandler(OnMouseWheel);
            this.MouseDown += new MouseEventHandler(OnMouseDown);
            this.MouseMove += new MouseEventHandler(OnMouseMove);
            this.Resize += new EventHandler(OnResize);
            this.KeyPress += new KeyPressEventHandler(OnKeyPress);
            this.Paint += new PaintEventHandler(OnPaint);
            this.MouseLeave += new EventHandler(OnMouseLeave);
            this.MouseUp += new MouseEventHandler(OnMouseUp);
            this.KeyDown += new KeyEventHandler(ViewArea_KeyDown);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Puts the origin at model (0,0) with zoom 500, so one model unit spans 500 pixels; the
        /// view kept for ZoomLast is left as it was.
        /// </summary>
        public void Reset()
        {
            originX = 0;
            originY = 0;
            zoom = 500;
        }

        /// Methods ------------------------------------------------------
        ///PAINTING ...........................................................
        ///
        public void DoPainting() 
        {
            DoPainting(false);
        }
        /// <summary>
        /// Builds a fresh back buffer, clears it, outlines the first layer's sector-map bounds,
        /// lets the drawing render the visible model rectangle, stores that view, adds the active
        /// tool's overlay and blits the result. Returns at once when no drawing is attached.
        /// </summary>
        public void DoPainting(bool optimized)
        {
            if (drawing == null)
                return;

            // The bird view shows a busy status and a wait cursor while it repaints; both are
            // reset near the end.
            if (Type == ViewAreaType.Bird)
            {
                if (mainForm != null)
                {
                    mainForm.SetStatusText(5, "Refreshing bird view... ");
                    mainForm.Cursor = Cursors.WaitCursor;
                }
            }
            // This local shadows the lastPaint field and only times this pass; the field itself is
            // set on the last line.
            DateTime lastPaint = DateTime.Now;
            GenerationSignature++;
            if (GenerationSignature > 1000)
                GenerationSignature = 0;
            Graphics graphics = this.CreateGraphics();
            if (backBuffer != null)
                backBuffer.Dispose();
            Point upperLeftSector, lowerRightSector;
            RectangleF zoomOutViewRectangle;
            // In copy style the buffer covers the whole block of sectors touching the view, which
            // can be larger than the screen, so PanMove can reuse it; otherwise it is just the
            // client size.
            if (UseCopyStyle)
            {
                drawing.GetAffectedSectors(GetViewRectangle(), out upperLeftSector, out lowerRightSector, out zoomOutViewRectangle);
                Rectangle viewing = ModelToView(zoomOutViewRectangle);
                backBuffer = new BackBuffer(upperLeftSector, lowerRightSector, viewing, zoomOutViewRectangle, this.ClientSize);
            } 
            else
                backBuffer = new BackBuffer(this.ClientSize);

            backBuffer.Clear(BackColor);

            Pen pen = new Pen(Color.White, 1);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
            // Outline of layer 0's sector-map bounds in white dash-dot, converted to pixels like
            // any model rectangle.
            backBuffer.DrawRectangle(pen, ModelToView(drawing.Layers[0].SectorMapBounds));
            pen.Dispose();

            Drawn = 0;
            drawing.Draw(this, GetViewRectangle(), optimized);

            // Stored before the active tool draws, so the stored image holds no tool overlay.
            backBuffer.StoreView(BackColor);
            if (activeTool != null)
                activeTool.Draw();

            backBuffer.Flush();
            PaintBackBuffer();
            graphics.Dispose();
            DateTime now = DateTime.Now;
            TimeSpan timeSpan = now - lastPaint;
            // Test mode reports the draw count in status slot 3 and the elapsed milliseconds in
            // slot 4, for the main view only.
            if (Type == ViewAreaType.Main)
                if (Settings.TestMode)
                {
                    if (mainForm != null)
                        mainForm.SetStatusText(3, "Drawn: " + Drawn.ToString());
                    if (mainForm != null)
                        mainForm.SetStatusText(4, "Delay: " + timeSpan.TotalMilliseconds.ToString() + " ms");
                    System.Console.WriteLine("Delay: " + timeSpan.TotalMilliseconds.ToString() + " ms");
                }
            // For the bird view, clears status slot 5 and restores the default cursor, then asks
            // the drawing to refresh the bird view.
            if (Type == ViewAreaType.Bird)
            {

                if (Type == ViewAreaType.Bird)
                {
                    if (mainForm != null)
                    {
                        mainForm.SetStatusText(5, "");
                        mainForm.Cursor = Cursors.Default;
                    }
                }
                drawing.RefreshBirdView();
            }
            this.lastPaint = DateTime.Now;
        }
        public void Clear(bool withBackBuffer)
        {
            // Clears the screen to BackColor at once; the back buffer is cleared only when asked,
            // otherwise a later PaintBackBuffer brings the old image back.
            Graphics graphics = this.CreateGraphics();
            graphics.Clear(BackColor);
            if (withBackBuffer && backBuffer != null)
                backBuffer.Clear(BackColor);
        }
        /// <summary>
        /// Does nothing before the first DoPainting; otherwise flushes the buffer and copies it to
        /// a new Graphics of this control, leaving the buffer's content as it is.
        /// </summary>
        public void PaintBackBuffer()
        {
            if (backBuffer != null)
            {
                Graphics graphics = this.CreateGraphics();
                backBuffer.Flush();
                backBuffer.Paint(graphics, BackColor);
                graphics.Dispose();
            }
        }
        /// <summary>
        /// Only redraws entities on the rectangle to the viewing
        /// </summary>
        /// <param name="rectangle"></param>
        public void InvalidateDrawing(RectangleF rectangle)
        {
            // Draws only the entities in the given model rectangle into this view, without
            // clearing, storing or blitting the buffer; a drawing must be attached.
            Drawn = 0;
            drawing.Draw(this, rectangle, false);
        }
        /// GENERAL ............................................................
        public RectangleF GetViewRectangle()
        {
            // The client area in model units: its bottom-left pixel maps to the rectangle's X and
            // Y, so Y is the model's lower edge.
            return ViewToModel(this.ClientRectangle);
        }

        /// CONVERSIONS ........................................................

        public int ModelToView(float val)
        {
            // Length only, with no origin: at zoom 500, 0.25 model units become 125 pixels.
            return (int)Math.Round(val * zoom);
        }

        public Point ModelToView(PointF point)
        {
            // Shifts by the origin, scales, and flips y because screen y grows downward: with
            // height 400, origin (0,0) and zoom 100, model (1,1) maps to pixel (100,300).
            return new Point((int)Math.Round((point.X - originX) * zoom), this.ClientRectangle.Height - (int)Math.Round((point.Y - originY) * zoom));
        }

        public Rectangle ModelToView(RectangleF rectangle)
        {
            // The model rectangle's upper edge is Y + Height, which maps to the screen rectangle's
            // top-left corner; width and height are scaled without offset.
            return new Rectangle(ModelToView(new PointF(rectangle.X, rectangle.Y + rectangle.Height)), new Size(ModelToView(rectangle.Width), ModelToView(rectangle.Height)));
        }

        public float ViewToModel(float val)
        {
            // Inverse of ModelToView(float): at zoom 500, 125 pixels give 0.25 model units.
            return val / zoom;
        }

        public PointF ViewToModel(Point point)
        {
            // Inverse of ModelToView(PointF): with height 400, origin (0,0) and zoom 100, pixel
            // (100,300) maps back to model (1,1); the forward path rounds, so round trips agree
            // only to within a pixel.
            return new PointF(originX + point.X / zoom, originY + (this.ClientRectangle.Height - point.Y) / zoom);
        }

        public RectangleF ViewToModel(Rectangle rectangle)
        {
            // Uses the screen rectangle's bottom-left corner, so the model rectangle's Y is its
            // lower edge, matching GetViewRectangle.
            return new RectangleF(ViewToModel(new Point(rectangle.X, rectangle.Y + rectangle.Height)), new SizeF(ViewToModel(rectangle.Width), ViewToModel(rectangle.Height)));
        }

        /// Zoom ///////////////////////////////////////////////////////////////

        public void SetZoomLevel(int delta)
        {
            // Saves the current view for ZoomLast before changing anything. The zoom grows by
            // delta/1500 of itself: at zoom 500, delta 100 gives 533.33 and delta -100 gives
            // 466.67. The result is clamped, then the origin is recomputed so the model point
            // under the center pixel stays there. Nothing is repainted here, so callers paint
            // afterwards.
            KeepLastView(this.Origin, this.zoom);
            Point center = new Point(this.ClientRectangle.Width / 2, this.ClientRectangle.Height / 2);
            PointF modelCenter = ViewToModel(new Point(center.X, center.Y));
            this.zoom = this.zoom + zoom / 3 * delta / 500;
            this.zoom = Math.Max(minZoomValue, zoom);
            this.zoom = Math.Min(maxZoomValue, zoom);
            this.originX = modelCenter.X - center.X / this.zoom;
            this.originY = modelCenter.Y - center.Y / this.zoom;
            drawing.RefreshBirdView();

            DoZoomValueChangeEvent(this.zoom, this.viewAreaType);
        }
        /// <summary>
        /// A step of 100 raises the zoom by one fifteenth, about 6.7%, and repaints.
        /// </summary>
        public void ZoomIn()
        {
            SetZoomLevel(100);
            DoPainting();
        }
        /// <summary>
        /// Lowers the zoom by one fifteenth of its current value and repaints, so zooming in and
        /// then out doesn't return exactly: 500 becomes 533.33 and then 497.78.
        /// </summary>
        public void ZoomOut()
        {
            SetZoomLevel(-100);
            DoPainting();
        }
        /// <summary>
        /// Converts the pixel rectangle to model units with the current view and fits it; it
        /// neither repaints nor updates the scrollbars.
        /// </summary>
        public void ZoomToWindow(Rectangle rectangle)
        {
            ZoomToRectangle(ViewToModel(rectangle));
        }
        /// <summary>
        /// Fits the rectangle the drawing's GetBoundingRectangle returns, then repaints and updates
        /// the scrollbars.
        /// </summary>
        public void ZoomExtents()
        {
            ZoomBounds(drawing.GetBoundingRectangle());
        }
        public void ZoomBounds()
        {
            ZoomBounds(true);
        }
        /// <summary>
        /// Does nothing when no drawing is attached; otherwise fits drawing.Bounds.
        /// </summary>
        public void ZoomBounds(bool repaint)
        {
            if (drawing != null)
                ZoomBounds(drawing.Bounds, repaint);
        }
        public void ZoomBounds(RectangleF bounds)
        {
            ZoomBounds(bounds, true);
        }
        /// <summary>
        /// The scrollbars are updated even when repaint is false.
        /// </summary>
        public void ZoomBounds(RectangleF bounds, bool repaint)
        {
            ZoomToRectangle(bounds);
            if (repaint)
                DoPainting();
            UpdateScrollBars();
        }
        /// <summary>
        /// Leaves the view unchanged when nothing is selected.
        /// </summary>
        public void ZoomToSelection()
        {
            if (drawing.GetSelectedList().Count > 0)
            {
                ZoomToRectangle(drawing.GetSelectionBounds());
                DoPainting();
                UpdateScrollBars();
            }
            return;
        }
        /// <summary>
        /// Fits the rectangle into the client area, leaving a margin. A zero width and height (one
        /// point) make both ratios infinite, and then the zoom is clamped to maxZoomValue.
        /// </summary>
        private void ZoomToRectangle(RectangleF rectangle)
        {
            KeepLastView(this.Origin, this.zoom);
            // Starts from the smaller of the two pixels-per-unit ratios, so one side usually fills
            // the client area exactly.
            this.zoom = Math.Min(this.ClientSize.Height / rectangle.Height, this.ClientSize.Width / rectangle.Width);
            bool stepped = false;
            while (rectangle.Height * this.zoom < this.ClientSize.Height && rectangle.Width * this.zoom < this.ClientSize.Width)
            {
                this.zoom = this.zoom + 0.05f;
                stepped = true;
            }
            // If zoom steps were taken, the last one let a side reach the client edge, so it is
            // undone; if none were, 10% is taken off as a margin. Example: a client of 800x600 and
            // a 100x50 rectangle give ratios 8 and 12; zoom 8 fills the width exactly, no step
            // runs, and the zoom becomes 7.2, giving a 720x360 pixel rectangle.
            if (stepped)
                this.zoom = Math.Min(maxZoomValue, zoom - 0.05f);
            else
                this.zoom = Math.Min(maxZoomValue, zoom * 0.9f);
            Rectangle viewRectangle = this.ModelToView(rectangle);
            // Centers the rectangle: continuing the example, (800 - 720) / 2 = 40 pixels, which is
            // 40/7.2 model units, are left on the left, and (600 - 360) / 2 = 120 pixels below it,
            // since Top is the model's lower edge.
            this.originX = rectangle.Left - (this.ViewToModel((this.ClientSize.Width - viewRectangle.Width) / 2));
            this.originY = rectangle.Top - (this.ViewToModel((this.ClientSize.Height - viewRectangle.Height) / 2));
            this.drawing.RefreshBirdView();
            this.DoZoomValueChangeEvent(this.zoom, this.viewAreaType);
        }

        /// <summary>
        /// Keeps the view that ZoomLast gives back.
        /// </summary>
        public void KeepLastView(PointF origin, float zoom)
        {
            // Only one view is kept; each zoom overwrites it, and panning does not.
            this.lastOrigin = origin;
            this.lastZoom = zoom;
        }
        /// <summary>
        /// Gives back the view from before the last zoom. Does nothing before the first zoom.
        /// </summary>
        public void ZoomLast()
        {
            if (lastZoom == 0)
                return;
            // Restores without clamping and leaves the kept view in place, so calling again
            // returns to the same view.
            this.Origin = lastOrigin;
            this.zoom = lastZoom;
            this.drawing.RefreshBirdView();
            this.DoZoomValueChangeEvent(this.zoom, this.viewAreaType);
            DoPainting();
            UpdateScrollBars();
        }

        /// Pan ///////////////////////////////////////////////////////////////

        public void PanMove(Size delta)
        {
            // Converts a pixel drag to a model shift: dragging 50 pixels right and 20 down at zoom
            // 10 moves the origin 5 units left and 2 up, so the content follows the pointer.
            this.PanMove(new SizeF(-delta.Width / this.zoom, -delta.Height / this.zoom));
        }
        /// <summary>
        /// Width is added to origin x and Height is subtracted from origin y, so a positive Height
        /// moves the view down the model.
        /// </summary>
        public void PanMove(System.Drawing.SizeF delta)
        {
            this.originX = this.originX + delta.Width;
            this.originY = this.originY - delta.Height;

            // Copy style reuses buffered pixels; otherwise the whole view is repainted.
            if (UseCopyStyle)
            {
                GenerationSignature++;
                if (GenerationSignature > 1000)
                    GenerationSignature = 0;
                Drawn = 0;

                DateTime begin = DateTime.Now;
                Point sectorPoint1, sectorPoint2;
                RectangleF sectorRectangle;
                drawing.GetAffectedSectors(this.GetViewRectangle(), out sectorPoint1, out sectorPoint2, out sectorRectangle);
                // When the new sector block lies inside the buffered one, nothing is drawn: the
                // blit offset is set to the negative screen position of the buffered block, and
                // the buffer is blitted again.
                if (sectorPoint1.X >= this.backBuffer.SectorStart.X && sectorPoint1.Y >= this.backBuffer.SectorStart.Y && 
                    sectorPoint2.X <= this.backBuffer.SectorEnd.X && sectorPoint2.Y <= this.backBuffer.SectorEnd.Y)
                {
                    this.backBuffer.Offset = new Size(-this.ModelToView(this.backBuffer.SectorRect).X, -this.ModelToView(this.backBuffer.SectorRect).Y);
                    DateTime stepNow = DateTime.Now;
                    TimeSpan stepDelay = stepNow - begin;
                    System.Console.WriteLine();
                    System.Console.WriteLine("After setting offset, Drawn: " + Drawn.ToString() + ", Delay: " + stepDelay.TotalMilliseconds.ToString() + " ms");

                    PaintBackBuffer();
                    stepNow = DateTime.Now;
                    stepDelay = stepNow - begin;
                    System.Console.WriteLine("After PaintBackBuffer, Drawn: " + Drawn.ToString() + ", Delay: " + stepDelay.TotalMilliseconds.ToString() + " ms");
                }
                else
                {
                    // The old pixels are copied to a new Bitmap before the old buffer is disposed
                    // below, so they are still there for the DrawImage step.
                    Bitmap modelBitmap = new Bitmap(this.backBuffer.BackBufferBitmap);
                    Point modelSectorStart = this.backBuffer.SectorStart;
                    Point modelSectorEnd = this.backBuffer.SectorEnd;
                    Size modelOffset = this.backBuffer.Offset;
                    RectangleF modelSectorRectangle = this.backBuffer.SectorRect;


                    Rectangle viewing = ModelToView(sectorRectangle);

                    if (this.backBuffer != null)
                        this.backBuffer.Dispose();
                    this.backBuffer = new BackBuffer(sectorPoint1, sectorPoint2, viewing, sectorRectangle, this.ClientSize);
                    DateTime stepNow = DateTime.Now;
                    TimeSpan stepDelay = stepNow - begin;
                    System.Console.WriteLine();
                    System.Console.WriteLine("After backBuffer construction, Drawn: " + Drawn.ToString() + ", Delay: " + stepDelay.TotalMilliseconds.ToString() + " ms");
                    this.backBuffer.Clear(this.BackColor);
                    // Draws only the sectors outside the old block: with an old x range of 2 to 5,
                    // a new one of 3 to 6 and equal y ranges, only column 6 is drawn.
                    for (int x = sectorPoint1.X; x <= sectorPoint2.X; x++)
                        for (int y = sectorPoint1.Y; y <= sectorPoint2.Y; y++)
                        {
                            if (x < modelSectorStart.X || x > modelSectorEnd.X || y < modelSectorStart.Y || y > modelSectorEnd.Y)
                                drawing.DrawSector(this, new Point(x, y));
                        }
                    

                    stepNow = DateTime.Now;
                    stepDelay = stepNow - begin;
                    System.Console.WriteLine("After DrawSector, Drawn: " + Drawn.ToString() + ", Delay: " + stepDelay.TotalMilliseconds.ToString() + " ms");

                    // Bottom is Y + Height, the old block's upper model edge, so this is its
                    // top-left pixel, where the old image is pasted over the fresh buffer.
                    Point splitPoint = this.ModelToView(new PointF(modelSectorRectangle.Left, modelSectorRectangle.Bottom));
                    this.backBuffer.DrawImage(modelBitmap, splitPoint.X, splitPoint.Y, true);
                    modelBitmap.Dispose();

                    stepNow = DateTime.Now;
                    stepDelay = stepNow - begin;
                    System.Console.WriteLine("After DrawImage, Drawn: " + Drawn.ToString() + ", Delay: " + stepDelay.TotalMilliseconds.ToString() + " ms");
                    
                    this.backBuffer.Flush();
                    PaintBackBuffer();

                    stepNow = DateTime.Now;
                    stepDelay = stepNow - begin;
                    System.Console.WriteLine("After PaintBackBuffer, Drawn: " + Drawn.ToString() + ", Delay: " + stepDelay.TotalMilliseconds.ToString() + " ms");
                }

                DateTime now = DateTime.Now;
                TimeSpan timeSpan = now - begin;
                // Status and console timing are written only when something was drawn and test
                // mode is on.
                if (Drawn > 0 && Settings.TestMode)
                {
                    if (mainForm != null)
                        mainForm.SetStatusText(3, "Drawn: " + Drawn.ToString());
                    if (mainForm != null)
                        mainForm.SetStatusText(4, "Delay: " + timeSpan.TotalMilliseconds.ToString() + " ms");
                    System.Console.WriteLine("Drawn: " + Drawn.ToString() + ", Delay: " + timeSpan.TotalMilliseconds.ToString() + " ms");
                }
            }
            else
            {
                DoPainting();
            }

            // Both paths end by refreshing the bird view and the scrollbars.
            this.drawing.RefreshBirdView();
            this.UpdateScrollBars();
        }


        /// Convenient Operations ///////////////////////////////////////////////

        public void SetOrigin(float x, float y)
        {
            // Sets the origin without repainting, updating the scrollbars or keeping a view for
            // ZoomLast.
            this.originX = x;
            this.originY = y;
        }

        /// <summary>
        /// Called on a secondary view: the clicked pixel, converted with this view's transform,
        /// becomes the main view's bottom-left origin, and the main view repaints.
        /// </summary>
        public void ZoomWindowPlace(Point location)
        {
            ViewArea mainView = this.drawing.MainView;
            mainView.Origin = this.ViewToModel(location);
            mainView.DoPainting();
            mainView.UpdateScrollBars();
            this.drawing.RefreshBirdView();
        }

        /// <summary>
        /// The pixel delta is scaled with this view's zoom, not the main view's, and passed without
        /// a sign change, so the main view's origin moves by that model distance.
        /// </summary>
        public void ZoomWindowMove(Size delta)
        {
            ViewArea mainView = this.drawing.MainView;
            mainView.PanMove(new SizeF(this.ViewToModel(delta.Width), this.ViewToModel(delta.Height)));
        }
        /// <summary>
        /// Changes the main view's zoom by the same rule as SetZoomLevel, repaints it, then
        /// refreshes the bird view.
        /// </summary>
        public void ZoomWindowZoom(int delta)
        {
            ViewArea mainView = this.drawing.MainView;
            mainView.SetZoomLevel(delta);
            mainView.DoPainting();
            this.drawing.RefreshBirdView();
        }
        public Point GetCenter()
        {
            // Integer center of the client area: a width of 401 gives x 200.
            return new Point(this.ClientSize.Width / 2, this.ClientSize.Height / 2);
        }
        public void PerformSelection(Rectangle rectangle, bool shift, bool crossing)
        {
            // The drawing reports whether the selection changed; if it did, the view repaints and
            // listeners get the new count, otherwise no draw pass runs and the back buffer's
            // RestoreView is called on directDC.
            if (this.drawing.PerformSelection(this.ViewToModel(rectangle), this, shift, crossing))
            {
                DoPainting();
                DoSelectionChangeEvent(null);
            }
            else
                this.backBuffer.RestoreView(directDC, this.ClientRectangle);
        }
        public override string ToString()
        {
            // The ID as text.
            return id.ToString();
        }
        /// <summary>
        /// Either bar may be null; UpdateScrollBars skips a missing one, but ScrollVertical reads
        /// the vertical bar's Maximum.
        /// </summary>
        public void ConnectScrollBars(ScrollBar v_s, ScrollBar h_s)
        {
            this.verticalScroll = v_s;
            this.horizontalScroll = h_s;
        }
        public void UpdateScrollBars()
        {
            int hValue;
            if (this.horizontalScroll != null)
            {

                // The scroll range is the drawing's width in model units. The value is origin x
                // less the drawing's left edge, clamped to [0, Maximum].
                this.horizontalScroll.Maximum = (int)this.drawing.Bounds.Width;
                hValue = (int)(originX - drawing.Bounds.Left);
                if (hValue < 0)
                    hValue = 0;
                if (hValue > this.horizontalScroll.Maximum)
                    hValue = this.horizontalScroll.Maximum;
                horizontalScroll.Value = hValue;
                // LargeChange is 1% of the range with integer division, so a drawing narrower than
                // 100 units gets 0; SmallChange is about 10 pixels in model units, for example 1
                // at zoom 500 and 20 at zoom 0.5.
                horizontalScroll.LargeChange = horizontalScroll.Maximum / 100;
                horizontalScroll.SmallChange = (int)Math.Ceiling(10 / zoom);
            }

            int vValue;
            if (this.verticalScroll != null)
            {
                verticalScroll.Maximum = (int)drawing.Bounds.Height;
                // Vertical bars grow downward while model y grows upward, so the value is
                // inverted: with a height of 1000 and the origin 200 above Top, the rectangle's Y,
                // the value is 800.
                vValue = (int)(verticalScroll.Maximum - (originY - drawing.Bounds.Top));
                if (vValue < 0)
                    vValue = 0;
                if (vValue > verticalScroll.Maximum)
                    vValue = verticalScroll.Maximum;
                verticalScroll.Value = vValue;
                verticalScroll.LargeChange = verticalScroll.Maximum / 100;
                verticalScroll.SmallChange = (int)Math.Ceiling(10 / zoom);
            }
        }
        /// <summary>
        /// Inverse of the horizontal mapping in UpdateScrollBars: the bar value is the origin's
        /// distance from the drawing's left edge. The event type is not used.
        /// </summary>
        public void ScrollHorizontal(float h_s, ScrollEventType type)
        {
            this.originX = drawing.Bounds.Left + h_s;
            this.DoPainting();
            this.drawing.RefreshBirdView();
        }
        public void ScrollVertical(float v_s, ScrollEventType type)
        {
            // Inverse of the vertical mapping in UpdateScrollBars; it reads the connected vertical
            // bar's Maximum.
            this.originY = drawing.Bounds.Top + verticalScroll.Maximum - v_s;
            this.DoPainting();
            this.drawing.RefreshBirdView();
        }
        /// EVENT HANDLERS .....................................................
        /// 
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // The active tool gets each event before the second tool, except in OnMouseMove, where
            // the order is reversed.
            if (activeTool != null)
                activeTool.OnMouseWheel(e);
            if (secondTool != null)
                secondTool.OnMouseWheel(e);
        }

        /// <summary>
        /// The second tool sees the move first here; afterwards the pointer's model position goes
        /// to status slot 1 with three decimals.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (secondTool != null)
                secondTool.OnMouseMove(e);
            if (activeTool != null)
                activeTool.OnMouseMove(e);

            if (mainForm != null)
            {
                PointF modelPoint = this.ViewToModel(new Point(e.X, e.Y));
                mainForm.SetStatusText(1, "[" + modelPoint.X.ToString("f3") + ", " + modelPoint.Y.ToString("f3") + "]");
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (activeTool != null)
                activeTool.OnMouseDown(e);
            if (secondTool != null)
                secondTool.OnMouseDown(e);
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (activeTool != null)
                activeTool.OnMouseUp(e);
            if (secondTool != null)
                secondTool.OnMouseUp(e);
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            if (activeTool != null)
                activeTool.OnMouseLeave(e);
            if (secondTool != null)
                secondTool.OnMouseLeave(e);
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            // A fresh Graphics is made on each paint, so a DirectDC reference taken earlier points
            // to a disposed object.
            this.directDC.Dispose();
            this.directDC = this.CreateGraphics();

            // Nothing is painted without a drawing; if there is no buffer yet, a full paint runs.
            if (drawing != null)
                if (backBuffer != null)
                {
                    Rectangle bufferRectangle = new Rectangle(0, 0, backBuffer.ViewSize.Width, backBuffer.ViewSize.Height);
                    // If the invalid area extends past the buffer (for example after a resize), it
                    // does a full repaint; otherwise it just re-blits. The bird view's rectangle is
                    // not in the buffer, so it is drawn again either way.
                    if (!bufferRectangle.Contains(e.ClipRectangle))
                    {
                        DoPainting();
                        drawing.RefreshBirdView();
                    }
                    else
                    {
                        PaintBackBuffer();
                        drawing.RefreshBirdView();
                    }
                }
                else
                {
                    DoPainting();
                    drawing.RefreshBirdView();
                }
        }

        /// <summary>
        /// Marks Page Up, Page Down and the arrow keys as input keys so they reach KeyDown instead
        /// of moving focus; keyData includes modifiers, so Shift+Up and the like return false.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Prior:
                case Keys.Next:
                case Keys.Down:
                case Keys.Up:
                case Keys.Left:
                case Keys.Right:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Does nothing; key input reaches the tools through ViewArea_KeyDown.
        /// </summary>
        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            return;
        }

        /// <summary>
        /// Passes the key code as an int to the active and second tools and marks every key
        /// handled, whether or not a tool exists.
        /// </summary>
        private void ViewArea_KeyDown(object sender, KeyEventArgs e)
        {
            if (activeTool != null)
                activeTool.OnKeyPress((int)e.KeyCode);
            if (secondTool != null)
                secondTool.OnKeyPress((int)e.KeyCode);

            e.Handled = true;
        }

        /// <summary>
        /// With null args, builds them from the drawing's current selection count; the selected
        /// list is fetched only when there is a subscriber.
        /// </summary>
        public void DoSelectionChangeEvent(SelectionChangeEventArgs e)
        {
            if (this.SelectionChangeEvent != null)
            {
                List<Entity> selectedList = this.drawing.GetSelectedList();
                if (e == null)
                    this.SelectionChangeEvent(this, new SelectionChangeEventArgs(selectedList.Count));
                else
                    this.SelectionChangeEvent(this, e);
            }
        }

        /// <summary>
        /// Only the bird view refits to the drawing bounds and repaints; other views keep their
        /// origin and zoom, so a resize leaves the bottom-left corner in place.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            if (this.Type == ViewAreaType.Bird)
                ZoomBounds();
        }
        /// Properties ---------------------------------------------------------

        public int ID
        {
            get { return id; }
        }

        public ViewAreaType Type
        {
            get { return viewAreaType; }
            set { viewAreaType = value; }
        }

        public Drawing CurrentDrawing
        {
            get { return drawing; }
            set { drawing = value; }
        }

        public Tools.Tool ActiveTool
        {
            get { return activeTool; }
            set { activeTool = value; }
        }

        public Tools.Tool SecondTool
        {
            get { return secondTool; }
            set { secondTool = value; }
        }

        public Tools.Tool PausedTool
        {
            get { return pausedTool; }
            set { pausedTool = value; }
        }

        public BackBuffer BackBuffer
        {
            get { return backBuffer; }
        }

        /// <summary>
        /// The setter applies no clamp, no repaint and no change event.
        /// </summary>
        public float Zoom
        {
            get { return zoom; }
            set { zoom = value; }
        }

        public PropertyGrid PropertiesGrid
        {
            get { return propertyGrid; }
            set { propertyGrid = value; }
        }

        public DateTime LastPaint
        {
            get { return lastPaint; }
        }

        /// <summary>
        /// Setting the origin doesn't repaint; callers such as ZoomWindowPlace paint afterwards.
        /// </summary>
        public PointF Origin
        {
            get { return new PointF(originX, originY); }
            set
            {
                originX = value.X;
                originY = value.Y;
            }
        }

        /// <summary>
        /// True only when the setting is on, this is the main view and the view covers more than 32
        /// sectors' area: with 10x10 sectors the view must exceed 3200 square model units. Needs an
        /// attached drawing.
        /// </summary>
        public bool UseCopyStyle
        {
            get
            {
                RectangleF view = GetViewRectangle();
                float area = view.Width * view.Height;
                if (Settings.UseCopyStyle && Type == ViewAreaType.Main)
                    return area > 32 * (drawing.SectorSize.Width * drawing.SectorSize.Height);
                else
                    return false;
            }
        }
        public Graphics DirectDC
        {
            get
            {
                return directDC;
            }
        }

        /// <summary>
        /// Selection shows in every view type except the bird view; a value outside the enum gives
        /// false.
        /// </summary>
        public bool ShowSelection
        {
            get
            {
                switch (Type)
                {
                    case ViewAreaType.Main:
                        return true;
                    case ViewAreaType.Bird:
                        return false;
                    case ViewAreaType.MagnifyGlass:
                        return true;
                    case ViewAreaType.MagnifyWindow:
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Grips, like inserting and snap below, show only in the main view and the magnify window.
        /// </summary>
        public bool ShowGrip
        {
            get
            {
                switch (Type)
                {
                    case ViewAreaType.Main:
                        return true;
                    case ViewAreaType.Bird:
                        return false;
                    case ViewAreaType.MagnifyGlass:
                        return false;
                    case ViewAreaType.MagnifyWindow:
                        return true;
                }
                return false;
            }
        }
        public bool ShowInserting
        {
            get
            {
                switch (Type)
                {
                    case ViewAreaType.Main:
                        return true;
                    case ViewAreaType.Bird:
                        return false;
                    case ViewAreaType.MagnifyGlass:
                        return false;
                    case ViewAreaType.MagnifyWindow:
                        return true;
                }
                return false;
            }
        }
        public bool ShowSnap
        {
            get
            {
                switch (Type)
                {
                    case ViewAreaType.Main:
                        return true;
                    case ViewAreaType.Bird:
                        return false;
                    case ViewAreaType.MagnifyGlass:
                        return false;
                    case ViewAreaType.MagnifyWindow:
                        return true;
                }
                return false;
            }
        }

        public event SelectionChangeEventHandler SelectionChangeEvent;

        /// <summary>
        /// Sends the new zoom and this view's type, and only when there is a subscriber.
        /// </summary>
        protected void DoZoomValueChangeEvent(float newValue, ViewAreaType type)
        {
            if (this.ZoomValueChangeEvent != null)
                this.ZoomValueChangeEvent(this, new ZoomValueChangeEventArgs(newValue, type));
        }

        public event ZoomValueChangeEventHandler ZoomValueChangeEvent;
    }
    public class SelectionChangeEventArgs : System.EventArgs
    {
        public int SelectionCount;
        public SelectionChangeEventArgs(int count)
        {
            SelectionCount = count;
        }
    }
    public class ZoomValueChangeEventArgs : System.EventArgs
    {
        public float NewValue;
        public ViewAreaType Type;
        public ZoomValueChangeEventArgs(float val, ViewAreaType type)
        {
            NewValue = val;
            Type = type;
        }
    }
    /// <summary>
    /// Orders views by ID, that is by creation order; both arguments must be ViewArea instances.
    /// </summary>
    public class ViewAreaComparerClass : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(Object x, Object y)
        {
            return (x as ViewArea).ID - (y as ViewArea).ID;
        }
    }
}
