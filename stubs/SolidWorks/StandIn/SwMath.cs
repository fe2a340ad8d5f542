// Stands in for SolidWorks' math utility (MathUtility, MathPoint, MathVector, MathTransform).
// Transforms follow SolidWorks' 16-value layout: [0..8] the 3x3 rotation (rows are the images of
// the x, y and z axes), [9..11] the translation, [12] the scale, [13..15] unused. A point p maps
// to (p * R) * scale + T; a.Multiply(b) applies a first, then b.
using System;
using SolidWorks.Interop.sldworks;

namespace SolidWorksStandIn
{
    public class SwMathUtility : MathUtility
    {
        public object CreatePoint(object ArrayDataIn)
        {
            return new SwMathPoint((double[])ArrayDataIn);
        }

        public object CreateVector(object ArrayDataIn)
        {
            return new SwMathVector((double[])ArrayDataIn);
        }

        public MathTransform ComposeTransform(MathVector XVec, MathVector YVec, MathVector ZVec, MathVector TransVec, double Scale)
        {
            double[] x = ((SwMathVector)XVec).Data, y = ((SwMathVector)YVec).Data, z = ((SwMathVector)ZVec).Data, t = ((SwMathVector)TransVec).Data;
            return new SwMathTransform(new double[] { x[0], x[1], x[2], y[0], y[1], y[2], z[0], z[1], z[2], t[0], t[1], t[2], Scale, 0, 0, 0 });
        }

        // Rotation by Angle about the axis through the point (Rodrigues' formula).
        public object CreateTransformRotateAxis(object PointObjIn, object VectorObjIn, double Angle)
        {
            double[] p = ((SwMathPoint)PointObjIn).Data;
            double[] a = ((SwMathVector)((SwMathVector)VectorObjIn).Normalise()).Data;
            double c = Math.Cos(Angle), s = Math.Sin(Angle), k = 1 - c;
            // Row i is the image of axis i (row-vector convention).
            double[] r = {
                c + a[0] * a[0] * k,        a[0] * a[1] * k + a[2] * s, a[0] * a[2] * k - a[1] * s,
                a[1] * a[0] * k - a[2] * s, c + a[1] * a[1] * k,        a[1] * a[2] * k + a[0] * s,
                a[2] * a[0] * k + a[1] * s, a[2] * a[1] * k - a[0] * s, c + a[2] * a[2] * k };
            double[] m = new double[16];
            Array.Copy(r, m, 9);
            double[] pr = SwMathTransform.Rotate(p, m);
            m[9] = p[0] - pr[0]; m[10] = p[1] - pr[1]; m[11] = p[2] - pr[2];
            m[12] = 1;
            return new SwMathTransform(m);
        }
    }

    public class SwMathPoint : MathPoint
    {
        internal double[] Data;

        public SwMathPoint(double[] data)
        {
            Data = new double[] { data[0], data[1], data[2] };
        }

        public object ArrayData
        {
            get { return (double[])Data.Clone(); }
            set { Data = (double[])((double[])value).Clone(); }
        }

        public object ConvertToVector()
        {
            return new SwMathVector(Data);
        }

        public object MultiplyTransform(object TransformObjIn)
        {
            return new SwMathPoint(((SwMathTransform)TransformObjIn).Apply(Data));
        }
    }

    public class SwMathVector : MathVector
    {
        internal double[] Data;

        public SwMathVector(double[] data)
        {
            Data = new double[] { data[0], data[1], data[2] };
        }

        public MathVector Normalise()
        {
            double l = Math.Sqrt(Data[0] * Data[0] + Data[1] * Data[1] + Data[2] * Data[2]);
            if (l == 0)
                return new SwMathVector(Data);
            return new SwMathVector(new double[] { Data[0] / l, Data[1] / l, Data[2] / l });
        }
    }

    public class SwMathTransform : MathTransform
    {
        internal double[] M;

        public SwMathTransform(double[] m)
        {
            M = (double[])m.Clone();
        }

        public static SwMathTransform Identity()
        {
            return new SwMathTransform(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 });
        }

        public object ArrayData
        {
            get { return (double[])M.Clone(); }
            set { M = (double[])((double[])value).Clone(); }
        }

        internal static double[] Rotate(double[] p, double[] m)
        {
            return new double[] {
                p[0] * m[0] + p[1] * m[3] + p[2] * m[6],
                p[0] * m[1] + p[1] * m[4] + p[2] * m[7],
                p[0] * m[2] + p[1] * m[5] + p[2] * m[8] };
        }

        public double[] Apply(double[] p)
        {
            double[] r = Rotate(p, M);
            return new double[] { r[0] * M[12] + M[9], r[1] * M[12] + M[10], r[2] * M[12] + M[11] };
        }

        public object Inverse()
        {
            // R is orthonormal, so its inverse is its transpose; p = ((q - T) / s) * R^T.
            double[] m = new double[16];
            m[0] = M[0]; m[1] = M[3]; m[2] = M[6];
            m[3] = M[1]; m[4] = M[4]; m[5] = M[7];
            m[6] = M[2]; m[7] = M[5]; m[8] = M[8];
            double s = M[12] == 0 ? 1 : M[12];
            double[] t = Rotate(new double[] { -M[9] / s, -M[10] / s, -M[11] / s }, m);
            m[9] = t[0]; m[10] = t[1]; m[11] = t[2];
            m[12] = 1 / s;
            return new SwMathTransform(m);
        }

        public object Multiply(object TransformObjIn)
        {
            double[] b = ((SwMathTransform)TransformObjIn).M;
            double[] m = new double[16];
            for (int i = 0; i < 3; i++)
            {
                double[] row = Rotate(new double[] { M[i * 3], M[i * 3 + 1], M[i * 3 + 2] }, b);
                m[i * 3] = row[0]; m[i * 3 + 1] = row[1]; m[i * 3 + 2] = row[2];
            }
            // The rotations multiply and the scales multiply; the translation is T_a mapped by b.
            double s = M[12] * b[12];
            double[] t = ((SwMathTransform)TransformObjIn).Apply(new double[] { M[9], M[10], M[11] });
            m[9] = t[0]; m[10] = t[1]; m[11] = t[2];
            m[12] = s;
            return new SwMathTransform(m);
        }
    }
}
