// Stands in for SolidWorks' B-rep of a sheet-metal part: faces, edges, loops, vertices, curves,
// surfaces and sketches. Geometry is kept plain: planar faces are axis-aligned rectangles,
// cylindrical faces are vertical hole walls, edges are line segments or horizontal circles.
// Units are metres, as in the SolidWorks API.
using System;
using System.Collections.Generic;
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
        internal SwSurface(SwFace face) { this.face = face; }

        public object GetClosestPointOn(double X, double Y, double Z)
        {
            return face.ClosestPoint(X, Y, Z, false);
        }

        public object CreateTrimmedSheet4(object Curves, bool PreserveAnalyticCurves)
        {
            throw new NotImplementedException();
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

    public class SwCurve : Curve
    {
        private readonly SwEdge edge;
        internal SwCurve(SwEdge edge) { this.edge = edge; }

        public bool IsLine() { return edge != null && !edge.Circle; }

        public Curve CreateTrimmedCurve2(double X1, double Y1, double Z1, double X2, double Y2, double Z2)
        {
            throw new NotImplementedException();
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
            Doc.Selection.Add(this, SwSelectionMgr.SelSketchPoints, 0, new double[] { X, Y, Sketch.Z0 + Z }, Append);
            return true;
        }
    }

    public class SwSheetMetalFeatureData : SheetMetalFeatureData
    {
        public double Thickness { get; set; }
    }
}
