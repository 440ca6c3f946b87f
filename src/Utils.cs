using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

namespace DXFEditor
{
    /*****************************************************************************/
    public class Utils
    {

        /*****************************************************************************/
        public static void ShowError(string message, Exception E)
        {
            MessageBox.Show(message, "DXFEditorError", MessageBoxButtons.OK, MessageBoxIcon.Error);

#if TRACE
            Trace.Indent();
            Trace.TraceError("[" + DateTime.Now.ToString() + "] : " + message);
            Trace.WriteLine("******************* Stack Trace ********************");
            Trace.WriteLine(Environment.StackTrace);
            Trace.WriteLine("******************* End of Stack Trace ********************");
            Trace.WriteLine("******************* Operation system info ********************");

            OperatingSystem operatingSystemInfo = Environment.OSVersion;

            Trace.WriteLine("OS Version: " + operatingSystemInfo.Version.ToString());
            Trace.WriteLine("OS Platoform: " + operatingSystemInfo.Platform.ToString());
            Trace.WriteLine("OS SP: " + operatingSystemInfo.ServicePack.ToString());
            Trace.WriteLine("OS Version String: " + operatingSystemInfo.VersionString.ToString());
            Trace.WriteLine("******************* End of Operation system info ********************");
            Trace.WriteLine(String.Empty);
            Trace.Unindent();
#endif

        }
        /*****************************************************************************/
        public static bool IsFileDXF(string fileName)
        {
            return new CaseInsensitiveComparer().Compare(Path.GetExtension(fileName), ".dxf") == 0;

        }
        /*****************************************************************************/
        public static string GetRecentFileString(string fileName)
        {
            const int MaxLength = 45;
            if (fileName.Length < MaxLength)
                return fileName;

            int FileNameLengh = Path.GetFileName(fileName).Length;
            int searchLength = MaxLength - FileNameLengh;

            string[] parts = fileName.Split(new Char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            string beginingStr = "";
            foreach (string part in parts)
            {
                if ((beginingStr + part + '\\').Length > searchLength)
                {
                    break;
                }
                else
                {
                    beginingStr += part + '\\';
                }
            }
            return beginingStr + @"...\" + Path.GetFileName(fileName);

        }
        /*****************************************************************************/
        /// <summary>
        /// Get normalized rectangle
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="y1"></param>
        /// <param name="y2"></param>
        /// <returns></returns>
        public static RectangleF GetValidRectangle(float x1, float x2, float y1, float y2)
        {
            float Left = Math.Min(x1, x2);
            float Top = Math.Min(y1, y2);
            float Right = Math.Max(x1, x2);
            float Bottom = Math.Max(y1, y2);
            return new RectangleF(Left, Top, Right - Left, Bottom - Top);
        }
        /*****************************************************************************/
        /// <summary>
        /// Convert angle measure from Radian to degree
        /// </summary>
        /// <param name="rad">angle in Radian</param>
        /// <returns></returns>
        public static float Rad2Deg(float rad)
        {
            return rad / (float)Math.PI * 180;
        }
        /*****************************************************************************/
        public static float Deg2Rad(float deg)
        {
            return (float)(deg * (Math.PI / 180.0));
        }
        /*****************************************************************************/
        public static float GetDistance(PointF p1, PointF p2)
        {
            return (float)(Math.Sqrt((Math.Pow((p1.X - p2.X), 2) + Math.Pow((p1.Y - p2.Y), 2))));
        }
        /*****************************************************************************/
        /// <summary>
        /// Tells whether the filled path touches the rectangle. The test runs on a copy of the path
        /// scaled to 1000 units across, as libgdiplus turns a region into a bitmap of limited size.
        /// </summary>
        public static bool RegionIsVisible(System.Drawing.Drawing2D.GraphicsPath path, RectangleF rect)
        {
            PointF[] corners = { rect.Location, new PointF(rect.Right, rect.Bottom) };
            using (Region region = ScaledRegion(path, corners))
                return region.IsVisible(RectangleF.FromLTRB(corners[0].X, corners[0].Y, corners[1].X, corners[1].Y));
        }
        /*****************************************************************************/
        public static bool RegionIsVisible(System.Drawing.Drawing2D.GraphicsPath path, PointF point)
        {
            PointF[] points = { point };
            using (Region region = ScaledRegion(path, points))
                return region.IsVisible(points[0]);
        }
        /*****************************************************************************/
        private static Region ScaledRegion(System.Drawing.Drawing2D.GraphicsPath path, PointF[] points)
        {
            RectangleF bounds = path.GetBounds();
            float scale = 1000f / Math.Max(Math.Max(bounds.Width, bounds.Height), 0.001f);
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Scale(scale, scale);
            matrix.Translate(-bounds.X, -bounds.Y);
            matrix.TransformPoints(points);
            System.Drawing.Drawing2D.GraphicsPath scaled = (System.Drawing.Drawing2D.GraphicsPath)path.Clone();
            scaled.Transform(matrix);
            return new Region(scaled);
        }
        /*****************************************************************************/
        public static PointF GetLineMidPoint(PointF p1, PointF p2)
        {
            return new PointF(p1.X + (p2.X - p1.X) / 2, p1.Y + (p2.Y - p1.Y) / 2);
        }
        /*****************************************************************************/
        public static bool IsRectangleLineIntersection(PointF a, PointF b, RectangleF r)
        {
            if (r.Contains(a) && r.Contains(b))
                return false;

            if ((r.Contains(a) && !r.Contains(b)) || (r.Contains(b) && !r.Contains(a)))
                return true;

            return LineIntersection(a, b, new PointF(r.Left, r.Top), new PointF(r.Right, r.Top))
                    || LineIntersection(a, b, new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom))
                    || LineIntersection(a, b, new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom))
                    || LineIntersection(a, b, new PointF(r.Left, r.Bottom), new PointF(r.Left, r.Top));
        }
        /*****************************************************************************/
        public static float PointLineDist(PointF point, PointF a, PointF b)
        {
            float Dist = 0;

            // compute gradient m and constant c describing the line
            float dx = b.X - a.X;
            float dy = b.Y - a.Y;

            // 2D-PROJECTIV-DIST requires m^2+1 to be != 0
            float m2_plus_1 = dx * dx + dy * dy;

            float m_dist = (float)Math.Sqrt(m2_plus_1);
            float numerator = dx * (point.Y - a.Y) - dy * (point.X - a.X);

            Dist = numerator / m_dist;
            return Math.Abs(Dist);
        }
        /*****************************************************************************/
        public static float GetClockwiseAngleDistance(float start, float end)
        {
            if (start > end)
                return start - end;

            if (start < end)
                return start + 360 - end;

            return 0;
        }
        /*****************************************************************************/
        public static bool IsAngleInInterval(float angle, float start, float end)
        {
            if (end > start)
                return ((angle >= start) && (angle <= end));
            else
                return !((angle <= start) && (angle >= end));
        }
        /*****************************************************************************/
        public static float GetAngle(PointF p1, PointF p2, PointF p3)
        {
            float dx1 = p1.X - p2.X;
            float dx2 = p3.X - p2.X;
            float dy1 = p1.Y - p2.Y;
            float dy2 = p3.Y - p2.Y;
            float length1 = (float)Math.Sqrt(dx1 * dx1 + dy1 * dy1);
            float length2 = (float)Math.Sqrt(dx2 * dx2 + dy2 * dy2);
            float cosine = (dx1 * dx2 + dy1 * dy2) / (length1 * length2);
            return (float)Math.Acos(cosine);
        }
        /*****************************************************************************/
        public static float ParseFloat(string input)
        {
            return float.Parse(input.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
        }
        /*****************************************************************************/
        //----------------------------------------------------------------------------
        public static string FloatToXml(float input)
        {
            // Prvne prevede do stringu a zformatuje
            string intermediate = input.ToString("F");
            // Nasledne zamenim carku za tecku (nutne)
            return intermediate.Replace(",", ".");
        }
        //----------------------------------------------------------------------------
        private static float SMALL_NUM = 0.00000001f;
        private static float dot(PointF u, PointF v)
        {
            return u.X * v.X + u.Y * v.Y;
        }
        private static float perp(PointF u, PointF v)
        {
            return u.X * v.Y - u.Y * v.X;
        }
        private static bool inSegment(PointF p, PointF a, PointF b)
        {
            if (a.X != b.X)
            {    // S is not  vertical
                if (a.X <= p.X && p.X <= b.X) return true;
                if (a.X >= p.X && p.X >= b.X) return true;
            }
            else
            {    // S is vertical, so test y  coordinate
                if (a.Y <= p.Y && p.Y <= b.Y) return true;
                if (a.Y >= p.Y && p.Y >= b.Y) return true;
            }
            return false;
        }

        public static bool LineIntersection(PointF a1, PointF b1, PointF a2, PointF b2)
        {
            // http://geomalgorithms.com/a05-_intersect-1.html#intersect2D_Segments()
            PointF I0;
            PointF I1;
            int res = intersect2D_Segments(a1, b1, a2, b2, out I0, out I1);
            // 0 = no intersection
            // 1 = intersection in a single point
            // 2 = collinear segments overlap
            return (res > 0);
        }

        private static int intersect2D_Segments(
            PointF a1, PointF b1,   // line 1 start and end points
            PointF a2, PointF b2,    // line 2 start and end points
            out PointF I0,          // intersection point, when segments intersect in a point
            out PointF I1           // intersection end point, when segments are collinear and overlap
            )
        {
            I0 = new PointF(0, 0);
            I1 = new PointF(0, 0);
            
            PointF S1 = new PointF(b1.X - a1.X, b1.Y - a1.Y);     // S1 = b1 - a1;
            PointF S2 = new PointF(b2.X - a2.X, b2.Y - a2.Y);     // S2 = b2 - a2;
            PointF S3 = new PointF(a1.X - a2.X, a1.Y - a2.Y);     // S = a1 - a2;

            float D = perp(S1, S2);

            if (Math.Abs(D) < SMALL_NUM)                // segments are parallel or collinear
            {
                // Check if they are collinear.
                if (perp(S1, S3) != 0 || perp(S2, S3) != 0)
                    return 0;                           // they are not collinear
                // they are collinear or degenerate
                // check if they are degenerate points
                float du = dot(S1, S1);
                float dv = dot(S2, S2);
                if (du == 0 && dv == 0)                    // Обе линии выродились в точки			
                {
                    if (a1 != a2)              // a1 != a2
                        return 0;
                    I0 = a1;                          // a1 = a2
                    return 1;
                }
                if (du == 0)	  // S1 is a single point
                {
                    if (!inSegment(a1, a2, b2))// a1 not in S2
                        return 0;
                    I0 = a1;
                    return 1;
                }
                if (dv == 0)	  // Вторая линия выродилась в точку
                {
                    if (!inSegment(a2, a1, b1))// a2 не принадл. S1
                        return 0;
                    I0 = a2;
                    return 1;
                }

                // they are collinear but not degenerate
                PointF w2 = new PointF(b1.X - a2.X, b1.Y - a2.Y);      // w2 = b1 - a2;
                float t0, t1, tmp;

                if (S2.X != 0)                   // вычислим t,определящий порядок коллинерных точек
                {
                    t0 = S3.X / S2.X;
                    t1 = w2.X / S2.X;
                }
                else
                {
                    t0 = S3.Y / S2.Y;
                    t1 = w2.Y / S2.Y;
                }
                if (t0 > t1)                   // должно быть t0<t1
                {
                    tmp = t0;
                    t0 = t1;
                    t1 = tmp;
                }
                if (t0 > 1 || t1 < 0)
                {
                    return 0;      // no overlap
                }
                t0 = t0 < 0 ? 0 : t0;               // Обрежем: t0 = 0.0 if t0 < 0
                t1 = t1 > 1 ? 1 : t1;               // to avoid rounding errors

                if (t0 == t1)                  // Линии пересекаются в одной точке
                {
                    I0 = new PointF(a2.X + t0 * S2.X, a2.Y + t0 * S2.Y);           // I0 = S2.P0 + t0 * S2.v;
                    return 1;
                }

                // They overlap in a valid subsegment
                I0 = new PointF(a2.X + t0 * S2.X, a2.Y + t0 * S2.Y);
                I1 = new PointF(a2.X + t1 * S2.X, a2.Y + t1 * S2.Y);
                return 2;
            }

            // the segments are skewed and may intersect in a point
            // get the intersect parameter for S1
            float sI = perp(S2, S3) / D;
            
            if (sI < 0 || sI > 1)
                return 0;                   // Ни какой части не принадл. S1
            // get the intersect parameter for S2
            float tI = perp(S1, S3) / D;
            if (tI < 0 || tI > 1)
                return 0;                   // Ни какой части не принадл. S2

            I0 = new PointF( a1.X + sI * S1.X, a1.Y +sI*S1.Y);    // compute segment1 intersect point
            return 1;
        }
        //----------------------------------------------------------------------------
        public static bool PointInsidePolygon(ArrayList points, PointF p)
        {
            int i, j;
            PointF p1, p2;
            bool Result = false;

            j = points.Count - 1;
            for (i = 0; i < points.Count; i++)
            {
                p1 = (PointF)points[i];
                p2 = (PointF)points[j];
                if ((((p1.Y <= p.Y) && (p.Y < p2.Y)) || ((p2.Y <= p.Y) && (p.Y < p1.Y))) && (p.X < (p2.X - p1.X) * (p.Y - p1.Y) / (p2.Y - p1.Y) + p1.X))
                {
                    Result = !Result;
                }
                j = i;
            }
            return Result;
        }

    }

    /*****************************************************************************/
    public class Vector
    {

        private float x;

        private float y;

        private float z;

        public Vector(float xVal, float yVal, float zVal)
        {
            x = xVal;
            y = yVal;
            z = zVal;
        }

        //Get 2 dimensional size of vector
        public float Get2DSize()
        {
            return (float)Math.Sqrt((x * x) + (y * y));
        }

        //Set 2 dimensional size of vector by size arguemnt
        public void Set2DSize(float val)
        {
            float size = Get2DSize();
            x /= size;
            y /= size;

            x *= val;
            y *= val;
        }

        public Vector CrossProduct(Vector v)
        {
            return new Vector(y * v.Z - z * v.Y, z * v.X - x * v.Z, x * v.Y - y * v.X);
        }

        public float X
        {
            get
            {
                return x;
            }
        }

        public float Y
        {
            get
            {
                return y;
            }
        }

        public float Z
        {
            get
            {
                return z;
            }
        }
    }
}
