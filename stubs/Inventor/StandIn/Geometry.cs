// Stands in for Autodesk Inventor: transient geometry (points, vectors, matrices, curves, planes),
// colours and transient B-rep bodies, computed plainly in memory.
using System;
using System.Collections.Generic;
using Inventor;

namespace InventorStandIn
{
    public class SPoint : Point
    {
        public SPoint(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public bool IsEqualTo(Point Point, double Tolerance = 0)
        {
            double dx = X - Point.X, dy = Y - Point.Y, dz = Z - Point.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz) <= Math.Max(Tolerance, 1e-9);
        }

        public void TransformBy(Matrix Matrix)
        {
            double[] p = ((SMatrix)Matrix).Apply(X, Y, Z, 1);
            X = p[0]; Y = p[1]; Z = p[2];
        }

        public SPoint Copy() { return new SPoint(X, Y, Z); }
        public override string ToString() { return string.Format("({0:0.###}, {1:0.###}, {2:0.###})", X, Y, Z); }
    }

    public class SPoint2d : Point2d
    {
        public SPoint2d(double x, double y) { X = x; Y = y; }
        public double X { get; private set; }
        public double Y { get; private set; }
    }

    /// <summary>
    /// One class serves as both Vector and UnitVector, and its constructor does not normalize, so a
    /// UnitVector here can have any length, while Inventor keeps unit vectors at length 1. The
    /// components also cannot be set from outside, unlike Inventor's Vector.
    /// </summary>
    public class SVector : Vector, UnitVector
    {
        public SVector(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }

        public double AngleTo(Vector Argument)
        {
            double l = Length * Argument.Length;
            if (l == 0) return 0;
            double c = (X * Argument.X + Y * Argument.Y + Z * Argument.Z) / l;
            return Math.Acos(Math.Max(-1, Math.Min(1, c)));
        }

        public void Normalize()
        {
            double l = Length;
            if (l == 0) return;
            X /= l; Y /= l; Z /= l;
        }

        public static SVector Unit(double x, double y, double z)
        {
            SVector v = new SVector(x, y, z);
            v.Normalize();
            return v;
        }
    }

    /// <summary>4x4 matrix acting on column vectors: p' = M p. TransformBy(B) makes this B·this (this first, then B).</summary>
    public class SMatrix : Matrix
    {
        public double[,] M = new double[4, 4];

        public SMatrix() { for (int i = 0; i < 4; i++) M[i, i] = 1; }

        public double[] Apply(double x, double y, double z, double w)
        {
            double[] r = new double[3];
            for (int i = 0; i < 3; i++) r[i] = M[i, 0] * x + M[i, 1] * y + M[i, 2] * z + M[i, 3] * w;
            return r;
        }

        public void SetCoordinateSystem(Point Origin, Vector XAxis, Vector YAxis, Vector ZAxis)
        {
            Vector[] axes = { XAxis, YAxis, ZAxis };
            for (int c = 0; c < 3; c++)
            {
                M[0, c] = axes[c].X; M[1, c] = axes[c].Y; M[2, c] = axes[c].Z; M[3, c] = 0;
            }
            M[0, 3] = Origin.X; M[1, 3] = Origin.Y; M[2, 3] = Origin.Z; M[3, 3] = 1;
        }

        public void SetToRotation(double Angle, Vector Axis, Point Center)
        {
            SVector a = SVector.Unit(Axis.X, Axis.Y, Axis.Z);
            double c = Math.Cos(Angle), s = Math.Sin(Angle), t = 1 - c;
            double[,] r =
            {
                { t * a.X * a.X + c, t * a.X * a.Y - s * a.Z, t * a.X * a.Z + s * a.Y },
                { t * a.X * a.Y + s * a.Z, t * a.Y * a.Y + c, t * a.Y * a.Z - s * a.X },
                { t * a.X * a.Z - s * a.Y, t * a.Y * a.Z + s * a.X, t * a.Z * a.Z + c }
            };
            M = new double[4, 4];
            M[3, 3] = 1;
            for (int i = 0; i < 3; i++)
            {
                double shift = 0;
                for (int j = 0; j < 3; j++)
                {
                    M[i, j] = r[i, j];
                    shift += r[i, j] * (j == 0 ? Center.X : j == 1 ? Center.Y : Center.Z);
                }
                M[i, 3] = (i == 0 ? Center.X : i == 1 ? Center.Y : Center.Z) - shift;
            }
        }

        public void SetTranslation(Vector Translation, bool ResetRotation = false)
        {
            if (ResetRotation)
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++) M[i, j] = i == j ? 1 : 0;
            M[0, 3] = Translation.X; M[1, 3] = Translation.Y; M[2, 3] = Translation.Z;
        }

        public void TransformBy(Matrix Matrix)
        {
            double[,] b = ((SMatrix)Matrix).M, r = new double[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++) r[i, j] += b[i, k] * M[k, j];
            M = r;
        }

        public SMatrix Copy()
        {
            SMatrix m = new SMatrix();
            m.M = (double[,])M.Clone();
            return m;
        }
    }

    /// <summary>
    /// Channels and opacity are fixed at construction here, while Inventor's Color lets them be
    /// changed afterwards.
    /// </summary>
    public class SColor : Color
    {
        public SColor(byte r, byte g, byte b, double opacity) { Red = r; Green = g; Blue = b; Opacity = opacity; }
        public byte Red { get; private set; }
        public byte Green { get; private set; }
        public byte Blue { get; private set; }
        public double Opacity { get; private set; }
    }

    public class SBox : Box
    {
        public SBox(Point min, Point max) { MinPoint = min; MaxPoint = max; }
        public Point MinPoint { get; private set; }
        public Point MaxPoint { get; private set; }

        public static SBox Of(IEnumerable<SPoint> points)
        {
            double[] lo = { double.MaxValue, double.MaxValue, double.MaxValue }, hi = { double.MinValue, double.MinValue, double.MinValue };
            foreach (SPoint p in points)
            {
                lo[0] = Math.Min(lo[0], p.X); lo[1] = Math.Min(lo[1], p.Y); lo[2] = Math.Min(lo[2], p.Z);
                hi[0] = Math.Max(hi[0], p.X); hi[1] = Math.Max(hi[1], p.Y); hi[2] = Math.Max(hi[2], p.Z);
            }
            return new SBox(new SPoint(lo[0], lo[1], lo[2]), new SPoint(hi[0], hi[1], hi[2]));
        }
    }

    public class SPlane : Plane
    {
        public SPlane(SPoint root, SVector normal) { RootPoint = root; Normal = normal; }
        public Point RootPoint { get; private set; }
        public UnitVector Normal { get; private set; }

        public double DistanceTo(Point Point)
        {
            return (Point.X - RootPoint.X) * Normal.X + (Point.Y - RootPoint.Y) * Normal.Y + (Point.Z - RootPoint.Z) * Normal.Z;
        }
    }

    public class SLineSegment : LineSegment
    {
        public SLineSegment(Point start, Point end) { StartPoint = start; EndPoint = end; }
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public UnitVector Direction
        {
            get { return SVector.Unit(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y, EndPoint.Z - StartPoint.Z); }
        }
    }

    public class SCircle : Circle
    {
        public SCircle(Point center, UnitVector normal, double radius) { Center = center; Normal = normal; Radius = radius; }
        public Point Center { get; private set; }
        public UnitVector Normal { get; private set; }
        public double Radius { get; private set; }
    }

    /// <summary>An arc in a plane parallel to XY (angles measured from +X, counter-clockwise about Normal).</summary>
    public class SArc : Arc3d
    {
        public SArc(Point center, double radius, double startAngle, double sweepAngle, bool normalUp)
        {
            Center = center; Radius = radius; StartAngle = startAngle; SweepAngle = sweepAngle;
            Normal = new SVector(0, 0, normalUp ? 1 : -1);
        }
        public Point Center { get; private set; }
        public UnitVector Normal { get; private set; }
        public Vector ReferenceVector { get { return new SVector(1, 0, 0); } }
        public double Radius { get; private set; }
        public double StartAngle { get; private set; }
        public double SweepAngle { get; private set; }
        public Point StartPoint { get { return At(StartAngle); } }
        public Point EndPoint { get { return At(StartAngle + SweepAngle); } }

        Point At(double a)
        {
            double s = Normal.Z > 0 ? 1 : -1;
            return new SPoint(Center.X + Radius * Math.Cos(s * a), Center.Y + Radius * Math.Sin(s * a), Center.Z);
        }
    }

    public class STransientGeometry : TransientGeometry
    {
        public Matrix CreateMatrix() { return new SMatrix(); }
        public Point CreatePoint(double XCoord = 0, double YCoord = 0, double ZCoord = 0) { return new SPoint(XCoord, YCoord, ZCoord); }
        public Point2d CreatePoint2d(double XCoord = 0, double YCoord = 0) { return new SPoint2d(XCoord, YCoord); }
        public Vector CreateVector(double XCoord = 0, double YCoord = 0, double ZCoord = 0) { return new SVector(XCoord, YCoord, ZCoord); }
    }

    public class STransientObjects : TransientObjects
    {
        public Color CreateColor(byte Red, byte Green, byte Blue, double Opacity = 1.0) { return new SColor(Red, Green, Blue, Opacity); }
    }

    /// <summary>A solid made by extruding closed planar loops along a vector.</summary>
    public class SBody : SurfaceBody
    {
        public List<List<SPoint>> Loops = new List<List<SPoint>>();
        public SVector Extrusion = new SVector(0, 0, 0);

        public SBody Copy()
        {
            SBody b = new SBody();
            foreach (List<SPoint> loop in Loops) b.Loops.Add(loop.ConvertAll(p => p.Copy()));
            b.Extrusion = new SVector(Extrusion.X, Extrusion.Y, Extrusion.Z);
            return b;
        }

        public void Transform(SMatrix m)
        {
            foreach (List<SPoint> loop in Loops)
                foreach (SPoint p in loop) p.TransformBy(m);
            double[] v = m.Apply(Extrusion.X, Extrusion.Y, Extrusion.Z, 0);
            Extrusion = new SVector(v[0], v[1], v[2]);
        }
    }

    public class STransientBRep : TransientBRep
    {
        public SurfaceBody Copy(object Entity) { return ((SBody)Entity).Copy(); }
        public void Transform(SurfaceBody SurfaceBody, Matrix Transform) { ((SBody)SurfaceBody).Transform((SMatrix)Transform); }
    }
}
