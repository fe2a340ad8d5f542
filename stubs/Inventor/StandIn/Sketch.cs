// Stands in for Autodesk Inventor: work planes, planar sketches (points, lines, arcs, circles) and
// profiles, which the add-in draws and extrudes to build a tool body.
using System;
using System.Collections.Generic;
using Inventor;

namespace InventorStandIn
{
    public class SWorkPlane : WorkPlane
    {
        public readonly SMatrix ToModel;
        public SWorkPlane(SMatrix toModel) { ToModel = toModel; }

        public Plane Plane
        {
            get { return new SPlane(new SPoint(ToModel.M[0, 3], ToModel.M[1, 3], ToModel.M[2, 3]), SVector.Unit(ToModel.M[0, 2], ToModel.M[1, 2], ToModel.M[2, 2])); }
        }
    }

    /// <summary>Origin planes: 1 = YZ, 2 = XZ, 3 = XY.</summary>
    public class SWorkPlanes : Items<WorkPlane>, WorkPlanes
    {
        public SWorkPlanes()
        {
            List.Add(Plane(new SVector(0, 1, 0), new SVector(0, 0, 1), new SVector(1, 0, 0)));
            List.Add(Plane(new SVector(1, 0, 0), new SVector(0, 0, 1), new SVector(0, -1, 0)));
            List.Add(Plane(new SVector(1, 0, 0), new SVector(0, 1, 0), new SVector(0, 0, 1)));
        }

        static SWorkPlane Plane(SVector x, SVector y, SVector z)
        {
            SMatrix m = new SMatrix();
            m.SetCoordinateSystem(new SPoint(0, 0, 0), x, y, z);
            return new SWorkPlane(m);
        }

        /// <summary>
        /// Only a number is taken as the index here; a name string, which Inventor also accepts,
        /// fails in Convert.ToInt32 unless it reads as a number.
        /// </summary>
        public WorkPlane this[object Index] { get { return base[Convert.ToInt32(Index)]; } }
        /// <summary>
        /// This stub always throws, whereas Inventor creates a fixed work plane from the given
        /// origin and axes.
        /// </summary>
        public WorkPlane AddFixed(Point OriginPoint, UnitVector XAxis, UnitVector YAxis, bool Construction) { throw new NotImplementedException(); }
    }

    public class SPlanarSketches : Items<PlanarSketch>, PlanarSketches
    {
        /// <summary>
        /// UseFaceEdges is ignored in this stub, whereas Inventor projects the face's edges into
        /// the new sketch when it is true.
        /// </summary>
        public PlanarSketch Add(object PlanarEntity, bool UseFaceEdges = false)
        {
            SMatrix m;
            SWorkPlane wp = PlanarEntity as SWorkPlane;
            SFace face = PlanarEntity as SFace;
            if (wp != null) m = wp.ToModel.Copy();
            else if (face != null && face.PlaneGeometry != null) m = FrameOf(face.PlaneGeometry);
            else throw new ArgumentException("A sketch needs a work plane or a planar face.");
            SSketch s = new SSketch(this, "Sketch" + (List.Count + 1), m);
            List.Add(s);
            return s;
        }

        static SMatrix FrameOf(SPlane plane)
        {
            UnitVector n = plane.Normal;
            SVector x = Math.Abs(n.Z) > 0.9 ? new SVector(1, 0, 0) : SVector.Unit(-n.Y, n.X, 0);
            SVector y = new SVector(n.Y * x.Z - n.Z * x.Y, n.Z * x.X - n.X * x.Z, n.X * x.Y - n.Y * x.X);
            SMatrix m = new SMatrix();
            m.SetCoordinateSystem(plane.RootPoint, x, y, new SVector(n.X, n.Y, n.Z));
            return m;
        }
    }

    public class SSketch : PlanarSketch
    {
        readonly SPlanarSketches _owner;
        public readonly SMatrix ToModel;
        public readonly string Name;
        internal readonly SSketchPoints Points = new SSketchPoints();
        internal readonly SSketchLines Lines;
        internal readonly SSketchArcs Arcs;
        internal readonly SSketchCircles Circles;

        public SSketch(SPlanarSketches owner, string name, SMatrix toModel)
        {
            _owner = owner; Name = name; ToModel = toModel;
            Lines = new SSketchLines(this); Arcs = new SSketchArcs(this); Circles = new SSketchCircles(this);
        }

        public SVector Normal { get { return SVector.Unit(ToModel.M[0, 2], ToModel.M[1, 2], ToModel.M[2, 2]); } }
        public Profiles Profiles { get { return new SProfiles(this); } }
        public SketchArcs SketchArcs { get { return Arcs; } }
        public SketchCircles SketchCircles { get { return Circles; } }
        public SketchLines SketchLines { get { return Lines; } }
        public SketchPoints SketchPoints { get { return Points; } }
        public Matrix SketchToModelTransform { get { return ToModel.Copy(); } }
        public void Delete() { if (_owner != null) _owner.List.Remove(this); }

        public SSketchPoint AddPoint(double x, double y)
        {
            SSketchPoint p = new SSketchPoint(this, x, y);
            Points.List.Add(p);
            return p;
        }

        internal SSketchPoint Resolve(object point)
        {
            SSketchPoint sp = point as SSketchPoint;
            if (sp != null)
            {
                if (sp.Sketch != this) throw new ArgumentException("The sketch point belongs to another sketch.");
                return sp;
            }
            Point2d p = point as Point2d;
            if (p != null) return AddPoint(p.X, p.Y);
            throw new ArgumentException("A Point2d or a SketchPoint is needed.");
        }
    }

    public class SSketchPoint : SketchPoint
    {
        public readonly SSketch Sketch;
        public SSketchPoint(SSketch sketch, double x, double y) { Sketch = sketch; Geometry = new SPoint2d(x, y); }
        public Point2d Geometry { get; private set; }
        public object Parent { get { return Sketch; } }
    }

    public class SSketchPoints : Items<SketchPoint>, SketchPoints { }

    public class SSketchLine : SketchLine
    {
        public SSketchLine(SketchPoint s, SketchPoint e) { StartSketchPoint = s; EndSketchPoint = e; }
        public bool Centerline { get; set; }
        public SketchPoint StartSketchPoint { get; private set; }
        public SketchPoint EndSketchPoint { get; private set; }
    }

    public class SSketchLines : Items<SketchLine>, SketchLines
    {
        readonly SSketch _sketch;
        public SSketchLines(SSketch sketch) { _sketch = sketch; }

        public SketchLine AddByTwoPoints(object StartPoint, object EndPoint)
        {
            SSketchLine l = new SSketchLine(_sketch.Resolve(StartPoint), _sketch.Resolve(EndPoint));
            List.Add(l);
            return l;
        }
    }

    public class SSketchArc : SketchArc
    {
        public SSketchArc(SketchPoint c, SketchPoint s, SketchPoint e, bool ccw) { Center = c; StartSketchPoint = s; EndSketchPoint = e; CounterClockwise = ccw; }
        public SketchPoint Center;
        public bool CounterClockwise;
        public SketchPoint StartSketchPoint { get; private set; }
        public SketchPoint EndSketchPoint { get; private set; }
    }

    public class SSketchArcs : Items<SketchArc>, SketchArcs
    {
        readonly SSketch _sketch;
        public SSketchArcs(SSketch sketch) { _sketch = sketch; }

        /// <summary>Throws when start and end do not lie on one circle about the centre.</summary>
        public SketchArc AddByCenterStartEndPoint(object CenterPoint, object StartPoint, object EndPoint, bool CounterClockwise = true)
        {
            Point2d c = Geo(CenterPoint), s = Geo(StartPoint), e = Geo(EndPoint);
            double r1 = Dist(c, s), r2 = Dist(c, e);
            if (r1 < 1e-9 || Math.Abs(r1 - r2) > 1e-4 * Math.Max(1, r1))
                throw new ArgumentException("Start and end points are not on one arc about the centre.");
            SSketchArc a = new SSketchArc(_sketch.Resolve(CenterPoint), _sketch.Resolve(StartPoint), _sketch.Resolve(EndPoint), CounterClockwise);
            List.Add(a);
            return a;
        }

        static Point2d Geo(object p) { SketchPoint sp = p as SketchPoint; return sp != null ? sp.Geometry : (Point2d)p; }
        static double Dist(Point2d a, Point2d b) { return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y)); }
    }

    public class SSketchCircle : SketchCircle
    {
        public SSketchCircle(SketchPoint c, double r) { Center = c; Radius = r; }
        public SketchPoint Center;
        public double Radius;
    }

    public class SSketchCircles : Items<SketchCircle>, SketchCircles
    {
        readonly SSketch _sketch;
        public SSketchCircles(SSketch sketch) { _sketch = sketch; }

        public SketchCircle AddByCenterRadius(object CenterPoint, double Radius)
        {
            SSketchCircle c = new SSketchCircle(_sketch.Resolve(CenterPoint), Radius);
            List.Add(c);
            return c;
        }
    }

    public class SProfiles : Items<Profile>, Profiles
    {
        readonly SSketch _sketch;
        public SProfiles(SSketch sketch) { _sketch = sketch; }

        /// <summary>Joins the sketch curves into closed loops; throws when a curve is left open.</summary>
        public Profile AddForSolid(bool Combine = true, object ProfilePathSegments = null, object Reserved = null)
        {
            // Combine and ProfilePathSegments are ignored in this stub, so every circle, arc and
            // non-centreline line of the sketch goes into the profile, whereas Inventor uses
            // ProfilePathSegments to choose the curves.
            List<List<SPoint2d>> loops = new List<List<SPoint2d>>();
            foreach (SSketchCircle c in _sketch.Circles.List)
            {
                List<SPoint2d> loop = new List<SPoint2d>();
                // Circles become 32-sided polygons here and arcs become 16 segments, whereas
                // Inventor profiles keep the exact curves.
                for (int i = 0; i < 32; i++)
                {
                    double a = 2 * Math.PI * i / 32;
                    loop.Add(new SPoint2d(c.Center.Geometry.X + c.Radius * Math.Cos(a), c.Center.Geometry.Y + c.Radius * Math.Sin(a)));
                }
                loops.Add(loop);
            }
            List<List<SPoint2d>> open = new List<List<SPoint2d>>();
            foreach (SSketchLine l in _sketch.Lines.List)
                if (!l.Centerline) open.Add(new List<SPoint2d> { (SPoint2d)l.StartSketchPoint.Geometry, (SPoint2d)l.EndSketchPoint.Geometry });
            foreach (SSketchArc a in _sketch.Arcs.List) open.Add(ArcPoints(a));

            while (open.Count > 0)
            {
                List<SPoint2d> loop = new List<SPoint2d>(open[0]);
                open.RemoveAt(0);
                while (!Same(loop[0], loop[loop.Count - 1]))
                {
                    SPoint2d end = loop[loop.Count - 1];
                    int k = open.FindIndex(c => Same(c[0], end) || Same(c[c.Count - 1], end));
                    if (k < 0) throw new ArgumentException("The sketch has no closed profile.");
                    List<SPoint2d> next = open[k];
                    open.RemoveAt(k);
                    if (!Same(next[0], end)) next.Reverse();
                    loop.AddRange(next.GetRange(1, next.Count - 1));
                }
                loop.RemoveAt(loop.Count - 1);
                loops.Add(loop);
            }
            if (loops.Count == 0) throw new ArgumentException("The sketch has no closed profile.");
            return new SProfile(_sketch, loops);
        }

        static bool Same(Point2d a, Point2d b) { return Math.Abs(a.X - b.X) < 1e-4 && Math.Abs(a.Y - b.Y) < 1e-4; }

        static List<SPoint2d> ArcPoints(SSketchArc arc)
        {
            Point2d c = arc.Center.Geometry, s = arc.StartSketchPoint.Geometry, e = arc.EndSketchPoint.Geometry;
            double r = Math.Sqrt((s.X - c.X) * (s.X - c.X) + (s.Y - c.Y) * (s.Y - c.Y));
            double a0 = Math.Atan2(s.Y - c.Y, s.X - c.X), a1 = Math.Atan2(e.Y - c.Y, e.X - c.X);
            double sweep = arc.CounterClockwise ? a1 - a0 : a0 - a1;
            while (sweep <= 1e-9) sweep += 2 * Math.PI;
            if (!arc.CounterClockwise) sweep = -sweep;
            List<SPoint2d> pts = new List<SPoint2d> { (SPoint2d)s };
            for (int i = 1; i < 16; i++) pts.Add(new SPoint2d(c.X + r * Math.Cos(a0 + sweep * i / 16), c.Y + r * Math.Sin(a0 + sweep * i / 16)));
            pts.Add((SPoint2d)e);
            return pts;
        }
    }

    public class SProfile : Profile
    {
        public readonly SSketch Sketch;
        public readonly List<List<SPoint2d>> Loops;
        public SProfile(SSketch sketch, List<List<SPoint2d>> loops) { Sketch = sketch; Loops = loops; }

        public List<List<SPoint>> ModelLoops()
        {
            List<List<SPoint>> r = new List<List<SPoint>>();
            foreach (List<SPoint2d> loop in Loops)
                r.Add(loop.ConvertAll(p => { double[] q = Sketch.ToModel.Apply(p.X, p.Y, 0, 1); return new SPoint(q[0], q[1], q[2]); }));
            return r;
        }
    }
}
