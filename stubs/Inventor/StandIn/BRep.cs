// Stands in for Autodesk Inventor: B-rep entities of a part (faces, edge loops, edges, vertices).
// Each entity is one object for its whole life, so the add-in can key tables on it.
using System;
using System.Collections.Generic;
using Inventor;

namespace InventorStandIn
{
    public class SFace : Face
    {
        static int _next;
        public readonly List<SEdgeLoop> Loops = new List<SEdgeLoop>();
        public SPlane PlaneGeometry;
        public double AreaValue;

        public SFace(PartFeature createdBy, SPlane plane, SurfaceTypeEnum type)
        {
            CreatedByFeature = createdBy;
            PlaneGeometry = plane;
            SurfaceType = type;
            InternalName = "Face" + (++_next);
        }

        public PartFeature CreatedByFeature { get; set; }
        public EdgeLoops EdgeLoops { get { return new SEdgeLoops(Loops.ConvertAll(l => (EdgeLoop)l)); } }

        public Edges Edges
        {
            get
            {
                List<Edge> all = new List<Edge>();
                foreach (SEdgeLoop l in Loops) all.AddRange(l.EdgeList);
                return new SEdges(all);
            }
        }

        /// <summary>
        /// Area here is only the stored AreaValue set by whoever builds the face, where Inventor
        /// computes it from the face's geometry.
        /// </summary>
        public SurfaceEvaluator Evaluator { get { return new SEvaluator(AreaValue); } }
        public object Geometry { get { return PlaneGeometry; } }
        public string InternalName { get; private set; }
        public SurfaceTypeEnum SurfaceType { get; private set; }

        /// <summary>
        /// Inventor gives the nearest point on the bounded face; this stub projects the input onto
        /// the face's unbounded plane, ignoring its edges, and returns an unchanged copy of the
        /// input for a face with no plane.
        /// </summary>
        public Point GetClosestPointTo(Point InputPoint)
        {
            if (PlaneGeometry == null) return new SPoint(InputPoint.X, InputPoint.Y, InputPoint.Z);
            double d = PlaneGeometry.DistanceTo(InputPoint);
            UnitVector n = PlaneGeometry.Normal;
            return new SPoint(InputPoint.X - d * n.X, InputPoint.Y - d * n.Y, InputPoint.Z - d * n.Z);
        }

        public SEdgeLoop AddLoop(bool outer, params SEdge[] edges)
        {
            SEdgeLoop loop = new SEdgeLoop(outer);
            foreach (SEdge e in edges)
            {
                loop.EdgeList.Add(e);
                if (!e.FaceList.Contains(this)) e.FaceList.Add(this);
            }
            Loops.Add(loop);
            return loop;
        }

        class SEvaluator : SurfaceEvaluator
        {
            public SEvaluator(double area) { Area = area; }
            public double Area { get; private set; }
        }
    }

    public class SEdgeLoop : EdgeLoop
    {
        public readonly List<Edge> EdgeList = new List<Edge>();
        public SEdgeLoop(bool outer) { IsOuterEdgeLoop = outer; }
        public Edges Edges { get { return new SEdges(EdgeList); } }
        public bool IsOuterEdgeLoop { get; private set; }

        public Box RangeBox
        {
            get
            {
                List<SPoint> pts = new List<SPoint>();
                foreach (SEdge e in EdgeList) pts.AddRange(e.Sample());
                return SBox.Of(pts);
            }
        }
    }

    public class SVertex : Vertex
    {
        public SVertex(Point p) { Point = p; }
        public Point Point { get; private set; }
        public void GetPoint(ref double[] Point) { Point = new double[] { this.Point.X, this.Point.Y, this.Point.Z }; }
    }

    public class SEdge : Edge
    {
        public readonly List<Face> FaceList = new List<Face>();
        readonly object _geometry;

        public SEdge(object geometry)
        {
            _geometry = geometry;
            if (geometry is LineSegment) GeometryType = CurveTypeEnum.kLineSegmentCurve;
            else if (geometry is Circle) GeometryType = CurveTypeEnum.kCircleCurve;
            else if (geometry is Arc3d) GeometryType = CurveTypeEnum.kCircularArcCurve;
            else GeometryType = CurveTypeEnum.kUnknownCurve;
        }

        public CurveTypeEnum CurveType { get { return GeometryType; } }
        public CurveTypeEnum GeometryType { get; private set; }
        public Faces Faces { get { return new SFaces(FaceList); } }
        public object Geometry { get { return _geometry; } }

        public Point PointOnEdge
        {
            get
            {
                List<SPoint> s = Sample();
                if (GeometryType == CurveTypeEnum.kLineSegmentCurve)
                    return new SPoint((s[0].X + s[1].X) / 2, (s[0].Y + s[1].Y) / 2, (s[0].Z + s[1].Z) / 2);
                return s[s.Count / 4];
            }
        }

        public Vertex StartVertex { get { List<SPoint> s = Sample(); return GeometryType == CurveTypeEnum.kCircleCurve ? null : new SVertex(s[0]); } }
        public Vertex StopVertex { get { List<SPoint> s = Sample(); return GeometryType == CurveTypeEnum.kCircleCurve ? null : new SVertex(s[s.Count - 1]); } }

        /// <summary>Points along the edge (two for a line, a polyline for circles and arcs).</summary>
        public List<SPoint> Sample()
        {
            List<SPoint> pts = new List<SPoint>();
            LineSegment line = _geometry as LineSegment;
            Circle circle = _geometry as Circle;
            Arc3d arc = _geometry as Arc3d;
            if (line != null)
            {
                pts.Add(new SPoint(line.StartPoint.X, line.StartPoint.Y, line.StartPoint.Z));
                pts.Add(new SPoint(line.EndPoint.X, line.EndPoint.Y, line.EndPoint.Z));
            }
            else if (circle != null)
            {
                for (int i = 0; i <= 32; i++)
                {
                    double a = 2 * Math.PI * i / 32;
                    // Circles are sampled in the plane of constant Z through the centre, whatever
                    // their Normal, so range boxes and points on edges are right only for circles
                    // normal to Z; Inventor's circles may lie in any plane.
                    pts.Add(new SPoint(circle.Center.X + circle.Radius * Math.Cos(a), circle.Center.Y + circle.Radius * Math.Sin(a), circle.Center.Z));
                }
            }
            else if (arc != null)
            {
                double s = arc.Normal.Z > 0 ? 1 : -1;
                for (int i = 0; i <= 16; i++)
                {
                    double a = s * (arc.StartAngle + arc.SweepAngle * i / 16);
                    pts.Add(new SPoint(arc.Center.X + arc.Radius * Math.Cos(a), arc.Center.Y + arc.Radius * Math.Sin(a), arc.Center.Z));
                }
            }
            return pts;
        }
    }
}
