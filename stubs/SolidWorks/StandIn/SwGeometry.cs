// Stands in for SolidWorks' B-rep of a sheet-metal part: faces, edges, loops, vertices, curves,
// surfaces and sketches, and the modeler's curves and planes that loops of trimmed curves cut into
// sheets. Geometry is kept plain: planar faces are axis-aligned rectangles, cylindrical faces are
// vertical hole walls, edges are line segments or horizontal circles.
// Units are metres, as in the SolidWorks API.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;

namespace SolidWorksStandIn
{
    public class SwFace : Face2, Entity
    {
        public SwFeature Feature { get; internal set; }
        internal double[] Min, Max;           // planar: the rectangle's corners (one axis equal)
        internal double[] NormalVector;       // planar: unit normal; cylinder: zero, as SolidWorks gives
        internal bool Cylinder;
        internal double[] Center;             // cylinder: axis point (x, y) and radius
        internal double Radius;
        public readonly List<SwEdge> Edges = new List<SwEdge>();
        internal readonly List<SwLoop> Loops = new List<SwLoop>();
        public string Label;

        public static SwFace Plane(SwFeature feature, string label, double[] min, double[] max, double[] normal)
        {
            return new SwFace { Feature = feature, Label = label, Min = min, Max = max, NormalVector = normal };
        }

        public static SwFace CylinderWall(SwFeature feature, string label, double x, double y, double r, double z0, double z1)
        {
            return new SwFace { Feature = feature, Label = label, Cylinder = true, Center = new double[] { x, y }, Radius = r,
                Min = new double[] { x - r, y - r, z0 }, Max = new double[] { x + r, y + r, z1 }, NormalVector = new double[3] };
        }

        public object GetFeature() { return Feature; }
        public object GetEdges() { return Edges.ToArray(); }
        public object GetLoops() { return Loops.ToArray(); }
        public int GetLoopCount() { return Loops.Count; }
        public object GetSurface() { return new SwSurface(this); }

        public object Normal
        {
            get { return (double[])NormalVector.Clone(); }
            set { throw new NotImplementedException(); }
        }

        public double GetArea()
        {
            if (Cylinder)
                return 2 * Math.PI * Radius * (Max[2] - Min[2]);
            double a = 1;
            for (int i = 0; i < 3; i++)
                if (Max[i] - Min[i] > 0) a *= Max[i] - Min[i];
            return a;
        }

        public object GetClosestPointOn(double X, double Y, double Z)
        {
            return ClosestPoint(X, Y, Z, true);
        }

        internal double[] ClosestPoint(double x, double y, double z, bool bounded)
        {
            if (Cylinder)
            {
                double dx = x - Center[0], dy = y - Center[1], l = Math.Sqrt(dx * dx + dy * dy);
                if (l == 0) { dx = 1; l = 1; }
                double cz = bounded ? Math.Min(Math.Max(z, Min[2]), Max[2]) : z;
                return new double[] { Center[0] + Radius * dx / l, Center[1] + Radius * dy / l, cz };
            }
            double[] p = { x, y, z };
            for (int i = 0; i < 3; i++)
            {
                if (Max[i] == Min[i]) p[i] = Min[i];
                else if (bounded) p[i] = Math.Min(Math.Max(p[i], Min[i]), Max[i]);
            }
            return p;
        }

        public object FindAttribute(object AttributeDef, int WhichOne)
        {
            return Feature.Doc.FindAttribute(this, (SwAttributeDef)AttributeDef, WhichOne);
        }

        public override string ToString() { return Feature.Name + ": " + Label; }
    }

    public class SwSurface : Surface
    {
        private readonly SwFace face;
        internal double[] Root, PlaneNormal;   // a plane made by the modeler
        internal SwSurface(SwFace face) { this.face = face; }
        internal SwSurface(double[] root, double[] normal) { Root = root; PlaneNormal = SwCurve.Unit(normal); }

        public object GetClosestPointOn(double X, double Y, double Z)
        {
            return face.ClosestPoint(X, Y, Z, false);
        }

        /// <summary>
        /// A sheet of this plane inside the loops of trimmed curves (a null between loops). Null
        /// when there is no loop, a curve is unbounded or off the plane, or a loop is open: every
        /// curve end must meet another curve end (a full circle meets itself).
        /// </summary>
        public object CreateTrimmedSheet4(object Curves, bool PreserveAnalyticCurves)
        {
            List<List<SwCurve>> loops = new List<List<SwCurve>> { new List<SwCurve>() };
            foreach (object c in (Array)Curves)
            {
                if (c == null) loops.Add(new List<SwCurve>());
                else loops[loops.Count - 1].Add((SwCurve)c);
            }
            loops.RemoveAll(l => l.Count == 0);
            // A surface taken from a face has no PlaneNormal, so it always gives null here,
            // whereas SolidWorks also trims the surface of a face. PreserveAnalyticCurves is
            // ignored.
            if (PlaneNormal == null || loops.Count == 0) return null;
            foreach (List<SwCurve> loop in loops)
            {
                if (loop.Any(c => c.StartPoint == null)) return null;
                List<double[]> ends = loop.SelectMany(c => new[] { c.StartPoint, c.EndPoint }).ToList();
                if (ends.Any(p => Math.Abs(SwCurve.Dot(SwCurve.Sub(p, Root), PlaneNormal)) > SwCurve.Tolerance)) return null;
                if (ends.Any(p => ends.Count(q => SwCurve.Dist(p, q) <= SwCurve.Tolerance) < 2)) return null;
            }
            return new SwBody(loops);
        }
    }

    public class SwEdge : Edge
    {
        internal double[] Start, End;      // line
        internal bool Circle;
        internal double[] Center;          // circle: centre (x, y, z)
        internal double Radius;
        internal SwFace[] Faces;
        private SwVertex startVertex, endVertex;
        public string Label;

        public static SwEdge Line(string label, double[] start, double[] end, SwFace a, SwFace b)
        {
            SwEdge e = new SwEdge { Label = label, Start = start, End = end, Faces = new[] { a, b } };
            a.Edges.Add(e); b.Edges.Add(e);
            return e;
        }

        public static SwEdge Round(string label, double x, double y, double z, double r, SwFace a, SwFace b)
        {
            SwEdge e = new SwEdge { Label = label, Circle = true, Center = new[] { x, y, z }, Radius = r, Faces = new[] { a, b },
                Start = new[] { x + r, y, z }, End = new[] { x + r, y, z } };
            a.Edges.Add(e); b.Edges.Add(e);
            return e;
        }

        public object GetTwoAdjacentFaces2() { return new Face2[] { Faces[0], Faces[1] }; }
        public object GetCurve() { return new SwCurve(this); }

        /// <summary>
        /// For a circle this stub gives a vertex at the point of greatest x, and GetEndVertex
        /// returns that same vertex; SolidWorks gives null for a closed edge such as a full circle.
        /// </summary>
        public object GetStartVertex()
        {
            return startVertex ?? (startVertex = new SwVertex(Start));
        }

        public object GetEndVertex()
        {
            if (Circle) return GetStartVertex();
            return endVertex ?? (endVertex = new SwVertex(End));
        }

        public object GetClosestPointOn(double X, double Y, double Z)
        {
            if (Circle)
            {
                double dx = X - Center[0], dy = Y - Center[1], l = Math.Sqrt(dx * dx + dy * dy);
                if (l == 0) { dx = 1; l = 1; }
                return new double[] { Center[0] + Radius * dx / l, Center[1] + Radius * dy / l, Center[2] };
            }
            double[] d = { End[0] - Start[0], End[1] - Start[1], End[2] - Start[2] };
            double dd = d[0] * d[0] + d[1] * d[1] + d[2] * d[2];
            double t = dd == 0 ? 0 : ((X - Start[0]) * d[0] + (Y - Start[1]) * d[1] + (Z - Start[2]) * d[2]) / dd;
            t = Math.Min(Math.Max(t, 0), 1);
            return new double[] { Start[0] + t * d[0], Start[1] + t * d[1], Start[2] + t * d[2] };
        }

        public override string ToString() { return Label; }
    }

    /// <summary>
    /// A line (a point and a unit direction) or a circle (centre, unit axis, radius), unbounded or
    /// trimmed between two points on it. A trimmed circle runs counter-clockwise about its axis
    /// from start to end; equal ends make the full circle.
    /// </summary>
    public class SwCurve : Curve
    {
        /// <summary>Distance (metres) within which two points are the same.</summary>
        internal const double Tolerance = 1e-5;
        internal double[] Root, Direction;
        internal double[] Center, Axis;
        internal double Radius;
        public double[] StartPoint { get; private set; }
        public double[] EndPoint { get; private set; }

        internal SwCurve(SwEdge edge)
        {
            if (edge.Circle) { Center = edge.Center; Axis = new double[] { 0, 0, 1 }; Radius = edge.Radius; }
            else { Root = edge.Start; Direction = Unit(Sub(edge.End, edge.Start)); }
        }

        internal SwCurve() { }

        public bool IsLine() { return Direction != null; }

        public Curve CreateTrimmedCurve2(double X1, double Y1, double Z1, double X2, double Y2, double Z2)
        {
            double[] s = Project(new[] { X1, Y1, Z1 }), e = Project(new[] { X2, Y2, Z2 });
            if (s == null || e == null) return null;
            return new SwCurve { Root = Root, Direction = Direction, Center = Center, Axis = Axis, Radius = Radius, StartPoint = s, EndPoint = e };
        }

        private double[] Project(double[] p)
        {
            if (Direction != null)
                return Add(Root, Scale(Direction, Dot(Sub(p, Root), Direction)));
            double[] d = Sub(p, Center);
            double[] radial = Sub(d, Scale(Axis, Dot(d, Axis)));
            double l = Math.Sqrt(Dot(radial, radial));
            return l == 0 ? null : Add(Center, Scale(radial, Radius / l));
        }

        /// <summary>Points along the trimmed curve from start to end.</summary>
        public List<double[]> Sample()
        {
            if (Direction != null) return new List<double[]> { StartPoint, EndPoint };
            double[] u = Unit(Sub(StartPoint, Center));
            double[] v = Cross(Axis, u);
            double[] e = Sub(EndPoint, Center);
            double sweep = Math.Atan2(Dot(e, v), Dot(e, u));
            if (sweep <= Tolerance / Radius) sweep += 2 * Math.PI;
            int n = Math.Max(2, (int)(sweep / (Math.PI / 36)) + 1);
            List<double[]> points = new List<double[]>();
            for (int i = 0; i <= n; i++)
            {
                double t = sweep * i / n;
                points.Add(Add(Center, Add(Scale(u, Radius * Math.Cos(t)), Scale(v, Radius * Math.Sin(t)))));
            }
            return points;
        }

        internal static double[] Add(double[] a, double[] b) { return new[] { a[0] + b[0], a[1] + b[1], a[2] + b[2] }; }
        internal static double[] Sub(double[] a, double[] b) { return new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] }; }
        internal static double[] Scale(double[] a, double s) { return new[] { a[0] * s, a[1] * s, a[2] * s }; }
        internal static double Dot(double[] a, double[] b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
        internal static double Dist(double[] a, double[] b) { double[] d = Sub(a, b); return Math.Sqrt(Dot(d, d)); }
        internal static double[] Cross(double[] a, double[] b) { return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] }; }

        /// <summary>The unit vector, or null for a zero or undefined one.</summary>
        internal static double[] Unit(double[] a)
        {
            double l = Math.Sqrt(Dot(a, a));
            return l > 0 && !double.IsNaN(l) && !double.IsInfinity(l) ? Scale(a, 1 / l) : null;
        }
    }

    public class SwLoop : Loop2
    {
        internal readonly List<SwEdge> Edges = new List<SwEdge>();
        internal bool Outer;

        public object GetEdges() { return Edges.ToArray(); }
        public int GetEdgeCount() { return Edges.Count; }
        public bool IsOuter() { return Outer; }
    }

    public class SwVertex : Vertex
    {
        private readonly double[] point;
        internal SwVertex(double[] point) { this.point = point; }
        public object GetPoint() { return (double[])point.Clone(); }
    }

    /// <summary>A sketch lying on a horizontal plane at height Z0, referenced to a face.</summary>
    public class SwSketch : Sketch
    {
        internal double Z0;
        internal object Reference;
        internal int ReferenceType;
        internal readonly List<SwSketchPoint> Points = new List<SwSketchPoint>();
        internal readonly List<double[]> Lines = new List<double[]>();   // type, start xyz, end xyz (sketch space)

        public object GetSketchPoints2() { return Points.ToArray(); }
        public int GetSketchPointsCount2() { return Points.Count; }
        public int GetLineCount2(short CrossHatchOption) { return Lines.Count; }

        // Twelve values a line: [1] the line type, [6..8] the start and [9..11] the end.
        public object GetLines2(short CrossHatchOption)
        {
            // Only the type and the two end points are filled in; the other slots stay zero here,
            // while SolidWorks puts values there such as the line's colour, style and weight.
            double[] r = new double[Lines.Count * 12];
            for (int i = 0; i < Lines.Count; i++)
            {
                r[i * 12 + 1] = Lines[i][0];
                Array.Copy(Lines[i], 1, r, i * 12 + 6, 6);
            }
            return r;
        }

        public object GetReferenceEntity(ref int LEntityType)
        {
            LEntityType = ReferenceType;
            return Reference;
        }

        public MathTransform ModelToSketchTransform
        {
            get
            {
                SwMathTransform t = SwMathTransform.Identity();
                t.M[11] = -Z0;
                return t;
            }
            set { throw new NotImplementedException(); }
        }
    }

    public class SwSketchPoint : SketchPoint
    {
        internal SwSketch Sketch;
        internal SwModelDoc Doc;
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public bool Select4(bool Append, SelectData Data)
        {
            // Data is ignored and the mark is always 0, unlike SolidWorks, which takes the mark
            // from Data. The call always reports success, and the point is recorded with Z0 added
            // to its Z.
            Doc.Selection.Add(this, SwSelectionMgr.SelSketchPoints, 0, new double[] { X, Y, Sketch.Z0 + Z }, Append);
            return true;
        }
    }

    public class SwSheetMetalFeatureData : SheetMetalFeatureData
    {
        public double Thickness { get; set; }
    }
}
