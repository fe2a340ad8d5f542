// Stands in for SolidWorks' modeler (Modeler) and its temporary bodies (Body2): lines, circles and
// planes, and a sheet body cut from a plane by loops of trimmed curves. A temporary body is placed
// by its transform and, once displayed, drawn in the document's graphics view until its display
// is disabled. Units are metres, as in the SolidWorks API.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;

namespace SolidWorksStandIn
{
    public class SwModeler : Modeler
    {
        public object CreatePlanarSurface2(object VRootPoint, object VNormal, object VRef)
        {
            double[] normal = SwCurve.Unit((double[])VNormal);
            return normal == null ? null : new SwSurface((double[])VRootPoint, normal);
        }

        /// <summary>An unbounded line; null for a zero or undefined direction.</summary>
        public object CreateLine(object RootPoint, object Direction)
        {
            double[] direction = SwCurve.Unit((double[])Direction);
            return direction == null ? null : new SwCurve { Root = (double[])RootPoint, Direction = direction };
        }

        /// <summary>The full circle; CreateTrimmedCurve2 bounds it between the start and end points.</summary>
        public object CreateArc(object Center, object Axis, double Radius, object StartPoint, object EndPoint)
        {
            double[] axis = SwCurve.Unit((double[])Axis);
            if (axis == null || !(Radius > 0)) return null;
            return new SwCurve { Center = (double[])Center, Axis = axis, Radius = Radius };
        }
    }

    /// <summary>A temporary sheet body: its loops of curves, placed by its transform.</summary>
    public class SwBody : Body2
    {
        public readonly List<List<SwCurve>> Loops;
        public SwMathTransform Transform { get; private set; }
        /// <summary>The document whose view shows the body; null while it is not displayed.</summary>
        public SwModelDoc Doc { get; private set; }
        /// <summary>The display colour as a COLORREF (0x00BBGGRR).</summary>
        public int Color { get; private set; }
        public bool WireFrame { get; private set; }
        // red, green, blue, ambient, diffuse, specular, shininess, transparency, emission
        private double[] material = { 0.8, 0.8, 0.8, 1, 1, 0.5, 0.4, 0, 0 };

        internal SwBody(List<List<SwCurve>> loops)
        {
            Loops = loops;
            Transform = SwMathTransform.Identity();
        }

        public double Transparency { get { return material[7]; } }

        public bool ApplyTransform(MathTransform Xform)
        {
            Transform = (SwMathTransform)Transform.Multiply(Xform);
            Redraw();
            return true;
        }

        /// <summary>A copy of the body, not displayed.</summary>
        public object Copy()
        {
            return new SwBody(Loops) { Transform = new SwMathTransform(Transform.M), material = (double[])material.Clone() };
        }

        public int Display3(object Component, int Color, int Option)
        {
            Show((SwModelDoc)Component, Color, false);
            return 0;
        }

        public void DisplayWireFrameXOR(object Part, int Color)
        {
            Show((SwModelDoc)Part, Color, true);
        }

        private void Show(SwModelDoc doc, int color, bool wireFrame)
        {
            if (Doc != null && Doc != doc) DisableDisplay = true;
            Doc = doc;
            Color = color;
            WireFrame = wireFrame;
            if (!doc.Bodies.Contains(this)) doc.Bodies.Add(this);
            Redraw();
        }

        /// <summary>Setting true takes the body out of the view it is displayed in.</summary>
        public bool DisableDisplay
        {
            get { return Doc == null; }
            set
            {
                if (!value || Doc == null) return;
                Doc.Bodies.Remove(this);
                Redraw();
                Doc = null;
            }
        }

        public object MaterialPropertyValues2
        {
            get { return material.Clone(); }
            set { material = (double[])((double[])value).Clone(); }
        }

        private void Redraw()
        {
            if (Doc != null && Doc.View.EnableGraphicsUpdate && Doc.View.Control != null) Doc.View.Control.Invalidate();
        }

        /// <summary>The loops in model space, each as a closed polygon.</summary>
        public List<List<double[]>> Outline()
        {
            List<List<double[]>> outline = new List<List<double[]>>();
            foreach (List<SwCurve> loop in Loops)
            {
                List<double[]> points = new List<double[]>();
                foreach (SwCurve c in loop)
                {
                    List<double[]> s = c.Sample();
                    // The curves of a loop may run either way.
                    if (points.Count > 0 && SwCurve.Dist(points[points.Count - 1], s[0]) > SwCurve.Dist(points[points.Count - 1], s[s.Count - 1]))
                        s.Reverse();
                    points.AddRange(s);
                }
                outline.Add(points.Select(p => Transform.Apply(p)).ToList());
            }
            return outline;
        }
    }
}
