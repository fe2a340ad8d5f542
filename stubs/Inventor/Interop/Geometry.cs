// Stands in for Autodesk Inventor's interop (Autodesk.Inventor.Interop): transient geometry and objects,
// curves, surfaces and transient B-rep, declared plainly with the members the add-in calls.
namespace Inventor
{
    public interface TransientGeometry
    {
        Matrix CreateMatrix();
        Point CreatePoint(double XCoord = 0, double YCoord = 0, double ZCoord = 0);
        Point2d CreatePoint2d(double XCoord = 0, double YCoord = 0);
        Vector CreateVector(double XCoord = 0, double YCoord = 0, double ZCoord = 0);
    }

    public interface TransientObjects
    {
        Color CreateColor(byte Red, byte Green, byte Blue, double Opacity = 1.0);
    }

    public interface TransientBRep
    {
        SurfaceBody Copy(object Entity);
        void Transform(SurfaceBody SurfaceBody, Matrix Transform);
    }

    public interface Color
    {
        byte Red { get; }
        byte Green { get; }
        byte Blue { get; }
        double Opacity { get; }
    }

    public interface Point
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        bool IsEqualTo(Point Point, double Tolerance = 0);
        void TransformBy(Matrix Matrix);
    }

    public interface Point2d
    {
        double X { get; }
        double Y { get; }
    }

    public interface Vector
    {
        double X { get; }
        double Y { get; }
        double Z { get; }
        double Length { get; }
        double AngleTo(Vector Argument);
        void Normalize();
    }

    public interface UnitVector
    {
        double X { get; }
        double Y { get; }
        double Z { get; }
    }

    public interface Box
    {
        Point MinPoint { get; }
        Point MaxPoint { get; }
    }

    public interface Plane
    {
        Point RootPoint { get; }
        UnitVector Normal { get; }
        double DistanceTo(Point Point);
    }

    /// <summary>
    /// Members here, like those of SurfaceTypeEnum below, number from zero by C# default, unlike
    /// Inventor's enums, whose members carry their own fixed values, so curve or surface types kept
    /// as integers do not match Inventor's.
    /// </summary>
    public enum CurveTypeEnum
    {
        kUnknownCurve,
        kLineCurve,
        kLineSegmentCurve,
        kCircleCurve,
        kCircularArcCurve,
        kEllipseFullCurve,
        kEllipticalArcCurve,
        kBSplineCurve,
        kPolylineCurve
    }

    public enum SurfaceTypeEnum
    {
        kUnknownSurface,
        kPlaneSurface,
        kCylinderSurface,
        kConeSurface,
        kTorusSurface,
        kSphereSurface,
        kBSplineSurface
    }

    public interface Circle
    {
        Point Center { get; }
        UnitVector Normal { get; }
        double Radius { get; }
    }

    public interface Arc3d
    {
        Point Center { get; }
        UnitVector Normal { get; }
        /// <summary>Typed Vector (as the add-in reads it), not UnitVector.</summary>
        Vector ReferenceVector { get; }
        double Radius { get; }
        double StartAngle { get; }
        double SweepAngle { get; }
        Point StartPoint { get; }
        Point EndPoint { get; }
    }

    public interface EllipseFull
    {
        Point Center { get; }
        Vector MajorAxisVector { get; }
        double MinorMajorRatio { get; }
    }

    public interface BSplineCurve
    {
        /// <summary>Pole at a 1-based index.</summary>
        Point this[int Index] { get; }
        void GetBSplineInfo(out int Order, out int NumPoles, out int NumKnots, out bool IsRational, out bool IsPeriodic, out bool IsClosed, out bool IsPlanar, ref double[] PlaneVector);
        void GetBSplineData(ref double[] Poles, ref double[] Knots, ref double[] Weights);
    }
}
