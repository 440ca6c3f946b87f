/*
 * Spatial index that splits the drawing bounds into a grid of equal rectangular sectors, each
 * holding the entities that touch it. SectorMap turns a rectangle into cell indices by subtracting
 * the drawing origin, dividing by the sector size and clamping to the grid. It uses those indices
 * both to place entities and to gather candidates for a query rectangle. An entity spanning
 * several sectors is stored in each of them. Sector.AddEntity skips entities it already holds and
 * calls IncreaseSectors on each real addition.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DXFEditor.Entities;

namespace DXFEditor
{
    public class Sector
    {
        private RectangleF boundingRectangle;
        private EntityList entityList;

        public Sector(RectangleF bounds)
        {
            boundingRectangle = new RectangleF(bounds.Location, bounds.Size);
            entityList = new EntityList();
        }

        public void AddEntity(Entity entity)
        {
            // An entity placed when its insertion finished is not added again with its layer.
            if (entityList.ContainsEntity(entity))
                return;
            entityList.Add(entity);
            // Called once per sector that takes the entity, so an entity spanning three sectors
            // gets three calls.
            entity.IncreaseSectors();
        }

        public bool IntersectsWith(RectangleF rectangle)
        {
            return boundingRectangle.IntersectsWith(rectangle);
        }

        /// <summary>
        /// Tests only the top-left and bottom-right corners, which for axis-aligned rectangles
        /// means full containment. RectangleF.Contains excludes the right and bottom edges, so a
        /// rectangle ending exactly on those edges is not contained.
        /// </summary>
        public bool Contains(RectangleF rectangle)
        {
            return boundingRectangle.Contains(rectangle.Location) &&
                boundingRectangle.Contains(new PointF(rectangle.Left + rectangle.Width, rectangle.Top + rectangle.Height));
        }

        /// <summary>
        /// Light blue marks a sector just explored and light green any other. The pen is made on
        /// each call and disposed after drawing on the view's back buffer in view coordinates.
        /// </summary>
        public void DrawOutline(ViewArea view, bool justExplored)
        {
            Pen rectPen;

            if (justExplored)
            {
                rectPen = new Pen(Color.LightBlue, 1f);
            }
            else
            {
                rectPen = new Pen(Color.LightGreen, 1f);
            }
            rectPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
            view.BackBuffer.DrawRectangle(rectPen, view.ModelToView(boundingRectangle));
            rectPen.Dispose();
        }

        public RectangleF BoundingRectangle
        {
            get
            {
                return boundingRectangle;
            }
        }

        public EntityList Entities
        {
            get
            {
                return entityList;
            }
        }
    }

    public class SectorMap
    {
        private RectangleF drawingBounds;
        private SizeF sectorSize;
        private Size arraySize;

        private Sector[,] sectorMap;

        public SectorMap(RectangleF bounds, Size aSize)
        {
            drawingBounds = bounds;
            arraySize = aSize;
            // Example: bounds 100 wide and 50 high split into a 10 by 5 grid give sectors 10 by
            // 10.
            sectorSize = new SizeF(drawingBounds.Width / arraySize.Width, drawingBounds.Height / arraySize.Height);

            sectorMap = new Sector[arraySize.Width, arraySize.Height];

            for (int i = 0; i < arraySize.Width; i++)
            {
                for (int j = 0; j < arraySize.Height; j++)
                {
                    sectorMap[i, j] = new Sector(new RectangleF(drawingBounds.Left + i * sectorSize.Width, drawingBounds.Top + j * sectorSize.Height, sectorSize.Width, sectorSize.Height));
                }
            }
        }

        /// <summary>
        /// Also returns the rectangle covering all affected sectors, from the start sector's
        /// top-left corner to the end sector's bottom-right corner.
        /// </summary>
        public void GetAffectedSectors(RectangleF rect, out Point start, out Point end, out RectangleF sectorRect)
        {
            GetAffectedSectors(rect, out start, out end);
            
            PointF startPoint, endPoint;

            startPoint = sectorMap[start.X, start.Y].BoundingRectangle.Location;

            endPoint = new PointF(sectorMap[end.X, end.Y].BoundingRectangle.Right, sectorMap[end.X, end.Y].BoundingRectangle.Bottom);

            sectorRect = new RectangleF(startPoint, new SizeF(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y));
        }

        public void GetAffectedSectors(RectangleF rect, out Point start, out Point end)
        {
            // Example: with drawing left 0 and sector width 10, rect.Left 25 gives floor(2.5) = 2,
            // and rect.Left -5 gives floor(-0.5) = -1, which is clamped to 0.
            start = new Point((int)Math.Floor((rect.Left - drawingBounds.Left) / sectorSize.Width), (int)Math.Floor((rect.Top - drawingBounds.Top) / sectorSize.Height));
            start.X = Math.Max(start.X, 0);
            start.Y = Math.Max(start.Y, 0);

            end = new Point((int)Math.Floor((rect.Right - drawingBounds.Left) / sectorSize.Width), (int)Math.Floor((rect.Bottom - drawingBounds.Top) / sectorSize.Height));
            end.X = Math.Min(end.X, arraySize.Width - 1);
            end.Y = Math.Min(end.Y, arraySize.Height - 1);

            // Clamping both indices at both ends keeps them inside the array even when the
            // rectangle lies wholly outside the drawing. A rectangle entirely to the right yields
            // start and end both on the last column, so the edge sectors are returned.
            start.X = Math.Min(start.X, arraySize.Width - 1);
            start.Y = Math.Min(start.Y, arraySize.Height - 1);

            end.X = Math.Max(end.X, 0);
            end.Y = Math.Max(end.Y, 0);
        }

        public List<Entity> GetEntitiesInRectangle(RectangleF rect)
        {
            List<Entity> list = new List<Entity>();
            Point start, end;

            GetAffectedSectors(rect, out start, out end);

            // An entity stored in several of these sectors is added once per sector, so the list
            // can hold duplicates and contains candidates rather than exact hits.
            for (int i = start.X; i <= end.X; i++)
            {
                for (int j = start.Y; j <= end.Y; j++)
                {
                    list.AddRange(sectorMap[i, j].Entities.Entities);
                }
            }

            return list;
        }

        public void PlaceEntity(Entity entity)
        {
            Point start, end;
            RectangleF rect = entity.GetBoundingRectangle();

            start = new Point((int)Math.Floor((rect.Left - drawingBounds.Left) / sectorSize.Width), (int)Math.Floor((rect.Top - drawingBounds.Top) / sectorSize.Height));
            start.X = Math.Max(start.X, 0);
            start.Y = Math.Max(start.Y, 0);

            end = new Point((int)Math.Floor((rect.Right - drawingBounds.Left) / sectorSize.Width), (int)Math.Floor((rect.Bottom - drawingBounds.Top) / sectorSize.Height));
            end.X = Math.Min(end.X, arraySize.Width - 1);
            end.Y = Math.Min(end.Y, arraySize.Height - 1);

            for (int i = start.X; i <= end.X; i++)
            {
                for (int j = start.Y; j <= end.Y; j++)
                {
                    // The index range comes from the bounding rectangle alone; the entity's own
                    // intersection test decides per sector whether it is stored there.
                    if (entity.IntersectsWith(sectorMap[i, j].BoundingRectangle, true))
                    {
                        sectorMap[i, j].AddEntity(entity);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the entity out of every sector, then places it again by its current bounds.
        /// </summary>
        public void RelocateEntity(Entity entity)
        {
            // Every sector is scanned because the entity's previous bounds are not kept.
            foreach (Sector sector in sectorMap)
                sector.Entities.Entities.Remove(entity);
            PlaceEntity(entity);
        }

        public void DrawSectors(ViewArea view)
        {
            for (int i = 0; i < arraySize.Width; i++)
            {
                for (int j = 0; j < arraySize.Height; j++)
                {
                    sectorMap[i, j].DrawOutline(view, false);
                }
            }
        }

        public SizeF SectorSize
        {
            get
            {
                return sectorSize;
            }
        }

        /// <summary>
        /// x is the column and y the row, as in the construction loop.
        /// </summary>
        public Sector this[int x, int y]
        {
            get
            {
                return sectorMap[x, y];
            }
        }
    }
}
