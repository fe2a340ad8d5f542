/*
 * Draws a tool's outline in white on a black square sized from the control's Width. A
 * ToolInformation supplies a shape code, X, Y and R sizes, a range code and, for some shapes, XML.
 * GetToolEdge turns these into lines, arcs and circles centred on the origin; DrawTool rotates
 * them by the stored angle, scales them by the GetCof factor and moves them to the centre, and
 * each element then draws itself. The tool and angle are shared state, set through Tool or
 * SetToolInfo and reused by Paint, UpdateDrawing and the bitmap overload. m_MaxMinDis carries the
 * last parsed XML span from GetToolEdge into GetCof.
 */
using System;
using System.Collections;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using PRIRALIA.DataModel.DataStructure;

namespace PRIRALIA.SpecialControlLib
{
    public class ToolDisplay : UserControl
    {
        /// <summary>
        /// Tool to draw; when it is null, DrawTool paints only the black background.
        /// </summary>
        private ToolInformation m_ToolInfo;
        /// <summary>
        /// The setter only stores the tool, and nothing is redrawn until UpdateDrawing, a
        /// SetToolInfo call or the next Paint.
        /// </summary>
        public ToolInformation Tool
        {
            set { m_ToolInfo = value; }
            get { return m_ToolInfo; }
        }
        /// <summary>
        /// Rotation in degrees for the shapes that follow the angle; the Rotate helper converts it
        /// to radians.
        /// </summary>
        double m_ToolAngle;
        private System.ComponentModel.IContainer components = null;
        public ToolDisplay()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Stores the tool and angle, then draws at once on a temporary Graphics; that drawing is
        /// not retained, but later Paint events redraw from the stored values.
        /// </summary>
        public void SetToolInfo(ToolInformation t, double ToolAngle)
        {
            
            m_ToolInfo = t;
            m_ToolAngle = ToolAngle;
            using (Graphics g = this.CreateGraphics())
                this.DrawTool(g);
        }

        /// <summary>
        /// Draws onto the given bitmap instead of the screen, but still replaces the control's
        /// stored tool and angle, and still sizes the drawing from the control's Width rather than
        /// the bitmap's size.
        /// </summary>
        public void SetToolInfo(ref Bitmap img, ToolInformation t, double ToolAngle)
        {
            
            m_ToolInfo = t;
            m_ToolAngle = ToolAngle;
            using (Graphics g = Graphics.FromImage(img))
                DrawTool(g);
            
        }

        /// <summary>
        /// Redraws the stored tool immediately, for example after a new tool has been assigned
        /// through Tool, which does not redraw on its own.
        /// </summary>
        public void UpdateDrawing()
        {

            using (Graphics g = this.CreateGraphics())
                this.DrawTool(g);
        }

        /// <summary>
        /// MaxX minus MinX of the last XML-defined shape parsed by GetToolEdge. It keeps that value
        /// across later tools and is read only by GetCof's "NONE" case, which scales the parsed
        /// outline's X span to the available width.
        /// </summary>
        private double m_MaxMinDis = 1.0;
        /// <summary>
        /// Returns the pixels-per-unit factor for the tool's range code. Lettered ranges divide the
        /// available width by a fixed span, so width 92 with "F" gives 92 / 200 = 0.46. "M" uses
        /// 0.3 whatever the width, and any other code, including null, leaves sizes at 1.0.
        /// </summary>
        private double GetCof(double dWid, string Range)
        {
            switch (Range)
            {
                case "A":
                    return dWid / 25.9;
                case "B":
                    return dWid / 47.825;
                case "C":
                    return dWid / 69.835;
                case "D":
                    return dWid / 111.11;
                case "E":
                    return dWid / 133.33;
                case "F":
                    return dWid / 200.0;
                case "M":
                    return 0.3;
                case "NONE":
                    // With a parsed span of 20 and width 92 the factor is 4.6, so the outline's X
                    // range just fills the inset square.
                    return dWid / m_MaxMinDis;
                default:
                    return 1.0;
            }
        }
        /// <summary>
        /// Scales each element in place about the origin; the list must hold only Element items, or
        /// the foreach cast throws.
        /// </summary>
        private void Scale(ArrayList preEdges, double cof)
        {
            foreach (Element ele in preEdges)
            {
                ele.Scale(cof);
            }
        }

        /// <summary>
        /// Moves each element in place by (X, Y).
        /// </summary>
        private void Offset(ArrayList preEdges, double X, double Y)
        {
            foreach (Element ele in preEdges)
            {
                ele.Offset(X, Y);
            }
        }

        /// <summary>
        /// Turns each element about the origin, taking the angle in degrees; 90 becomes π/2.
        /// </summary>
        private void Rotate(ArrayList preEdges, double angle)
        {
            angle = angle * Math.PI / 180.0; //转换为弧度值。          
            foreach (Element ele in preEdges)
            {
                ele.Rotate(angle);

            }
        }
        /// <summary>
        /// Builds a tool outline as a list of elements centred on the origin, in the tool's own
        /// units with Y up, from the shape code and its X, Y and R sizes. What X, Y and R mean
        /// differs per shape, and some shapes ignore them. An unknown code yields an empty list,
        /// which draws nothing. XML-defined shapes also update m_MaxMinDis.
        /// </summary>
        private ArrayList GetToolEdge(string Shape, double X, double Y, double R, string ShapeXml)
        {
            ArrayList preEdges = new ArrayList();
            switch (Shape)
            {
                // Rectangle X wide and Y high, built from four sides starting at the lower-left
                // corner; X 10 and Y 4 give corners at (±5, ±2).
                case "RE":
                case "SQ":
                    // A square reuses the rectangle code with Y forced to X, so any incoming Y is
                    // ignored.
                    if (Shape == "SQ")
                        Y = X;
                    ALine side1 = new ALine();
                    side1.StartPoint = new APoint(X * (-0.5), Y * (-0.5));
                    side1.EndPoint = new APoint(X * (0.5), Y * (-0.5));
                    preEdges.Add(side1);
                    ALine side2 = new ALine();
                    side2.StartPoint = new APoint(X * (0.5), Y * (-0.5));
                    side2.EndPoint = new APoint(X * (0.5), Y * (0.5));
                    preEdges.Add(side2);
                    ALine side3 = new ALine();
                    side3.StartPoint = new APoint(X * (0.5), Y * (0.5));
                    side3.EndPoint = new APoint(X * (-0.5), Y * (0.5));
                    preEdges.Add(side3);
                    ALine side4 = new ALine();
                    side4.StartPoint = new APoint(X * (-0.5), Y * (0.5));
                    side4.EndPoint = new APoint(X * (-0.5), Y * (-0.5));
                    preEdges.Add(side4);
                    break;
                // Circle of diameter X; Y and R are unused.
                case "RO":
                    ACircle ce1 = new ACircle();
                    ce1.Center.X = 0.0;
                    ce1.Center.Y = 0.0;
                    ce1.Radius = X * 0.5;
                    preEdges.Add(ce1);
                    break;
                // Two straight edges at y = ±Y/2 joined by half-circle ends of radius Y/2, centred
                // at x = ±(X/2 − Y/2). X 10 and Y 4 give edges from x −3 to 3 and end centres at
                // (±3, 0). The arc angles here are in radians.
                case "OB":
                    ALine l11 = new ALine();
                    l11.StartPoint = new APoint(X * (-0.5) + Y * 0.5, Y * (-0.5));
                    l11.EndPoint = new APoint(X * (0.5) - Y * 0.5, Y * (-0.5));
                    preEdges.Add(l11);
                    AArc a1 = new AArc();
                    a1.Center = new APoint(X * (0.5) - Y * 0.5, 0);
                    a1.StartAngle = Math.PI * 3.0 / 2.0;
                    a1.SweepAngle = Math.PI;
                    a1.Radius = Y * 0.5;
                    preEdges.Add(a1);
                    ALine l21 = new ALine();
                    l21.StartPoint = new APoint(X * (0.5) - Y * 0.5, Y * (0.5));
                    l21.EndPoint = new APoint(X * (-0.5) + Y * 0.5, Y * 0.5);
                    preEdges.Add(l21);
                    AArc a2 = new AArc();
                    a2.Center = new APoint(X * (-0.5) + Y * 0.5, 0);
                    a2.StartAngle = Math.PI / 2.0;
                    a2.SweepAngle = Math.PI;
                    a2.Radius = Y * 0.5;
                    preEdges.Add(a2);
                    break;
                // X by Y rectangle with its corners rounded to radius R: four edges shortened by R
                // at each end, plus four quarter arcs centred R in from each corner. X 10, Y 6 and
                // R 1 give a bottom edge from x −4 to 4 at y −3 and a first corner centre at (4,
                // −2).
                case "RR":
                    {
                        ALine l1 = new ALine();
                        l1.StartPoint = new APoint(X * (-0.5) + R, Y * (-0.5));
                        l1.EndPoint = new APoint(X * (0.5) - R, Y * (-0.5));
                        preEdges.Add(l1);
                        AArc a = new AArc();
                        a.Center = new APoint(X * (0.5) - R, Y * (-0.5) + R);
                        a.StartAngle = Math.PI * 3.0 / 2.0;
                        a.SweepAngle = Math.PI * 0.5;
                        a.Radius = R;
                        preEdges.Add(a);
                        ALine l2 = new ALine();
                        l2.StartPoint = new APoint(X * (0.5), Y * (-0.5) + R);
                        l2.EndPoint = new APoint(X * (0.5), Y * (0.5) - R);
                        preEdges.Add(l2);
                        AArc a0 = new AArc();
                        a0.Center = new APoint(X * (0.5) - R, Y * (0.5) - R);
                        a0.StartAngle = 0.0;
                        a0.SweepAngle = Math.PI * 0.5;
                        a0.Radius = R;
                        preEdges.Add(a0);
                        ALine l3 = new ALine();
                        l3.StartPoint = new APoint(X * (0.5) - R, Y * (0.5));
                        l3.EndPoint = new APoint(X * (-0.5) + R, Y * (0.5));
                        preEdges.Add(l3);
                        AArc apc = new AArc();
                        apc.Center = new APoint(X * (-0.5) + R, Y * (0.5) - R);
                        apc.StartAngle = Math.PI / 2.0;
                        apc.SweepAngle = Math.PI * 0.5;
                        apc.Radius = R;
                        preEdges.Add(apc);
                        ALine l4 = new ALine();
                        l4.StartPoint = new APoint(X * (-0.5), Y * (0.5) - R);
                        l4.EndPoint = new APoint(X * (-0.5), Y * (-0.5) + R);
                        preEdges.Add(l4);
                        AArc apd = new AArc();
                        apd.Center = new APoint(X * (-0.5) + R, Y * (-0.5) + R);
                        apd.StartAngle = Math.PI;
                        apd.SweepAngle = Math.PI * 0.5;
                        apd.Radius = R;
                        preEdges.Add(apd);
                    }
                    break;
                // Fixed 10-unit cross that ignores X and R; Y == 1 draws it as diagonals, and any
                // other Y as horizontal and vertical strokes. DrawTool neither rotates nor scales
                // this shape, so it is always 10 pixels across.
                case "CP":
                    if (Y == 1)
                    {
                        ALine l12 = new ALine();
                        l12.StartPoint = new APoint(-5, -5);
                        l12.EndPoint = new APoint(5, 5);
                        preEdges.Add(l12);
                        ALine l22 = new ALine();
                        l22.StartPoint = new APoint(-5, 5);
                        l22.EndPoint = new APoint(5, -5);
                        preEdges.Add(l22);
                    }
                    else
                    {
                        ALine l5 = new ALine();
                        l5.StartPoint = new APoint(0, -5);
                        l5.EndPoint = new APoint(0, 5);
                        preEdges.Add(l5);
                        ALine l6 = new ALine();
                        l6.StartPoint = new APoint(-5, 0);
                        l6.EndPoint = new APoint(5, 0);
                        preEdges.Add(l6);
                    }
                    break;
                // Circle of diameter X with a horizontal and a vertical diameter drawn through it.
                case "TP":
                    {
                        ACircle ce = new ACircle();
                        ce.Center.X = 0.0;
                        ce.Center.Y = 0.0;
                        ce.Radius = X * 0.5;
                        preEdges.Add(ce);
                        ALine l7 = new ALine();
                        l7.StartPoint = new APoint(0, X * 0.5);
                        l7.EndPoint = new APoint(0, X * -0.5);
                        preEdges.Add(l7);
                        ALine l8 = new ALine();
                        l8.StartPoint = new APoint(X * -0.5, 0.0);
                        l8.EndPoint = new APoint(X * 0.5, 0.0);
                        preEdges.Add(l8);
                    }
                    break;
                // Two concentric circles of radius 0.5X and 0.4X around a triangle whose corners
                // lie at radius 0.38X, spaced 120° apart.
                case "BR":

                    ACircle cir1 = new ACircle();
                    cir1.Center.X = 0.0;
                    cir1.Center.Y = 0.0;
                    cir1.Radius = X * 0.5;
                    preEdges.Add(cir1);
                    ACircle cir2 = new ACircle();
                    cir2.Center.X = 0.0;
                    cir2.Center.Y = 0.0;
                    cir2.Radius = X * 0.4;
                    preEdges.Add(cir2);

                    double br = 0.38;
                    // Y == 0 puts the flat side at y = 0.19X (0.38X · sin 30°) and the apex at (0,
                    // −0.38X), so the triangle points toward −Y; any other Y mirrors it to point
                    // toward +Y.
                    if (Y == 0)
                    {
                        ALine l5 = new ALine();
                        l5.StartPoint = new APoint(X * -1.0 * br * Math.Cos(Math.PI / 6.0), X * br * Math.Sin(Math.PI / 6.0));
                        l5.EndPoint = new APoint(X * br * Math.Cos(Math.PI / 6.0), X * br * Math.Sin(Math.PI / 6.0));
                        preEdges.Add(l5);
                        ALine l6 = new ALine();
                        l6.StartPoint = new APoint(X * br * Math.Cos(Math.PI / 6.0), X * br * Math.Sin(Math.PI / 6.0));
                        l6.EndPoint = new APoint(0, X * -br);
                        preEdges.Add(l6);
                        ALine l7 = new ALine();
                        l7.StartPoint = new APoint(0, X * -1.0 * br);
                        l7.EndPoint = new APoint(X * -1.0 * br * Math.Cos(Math.PI / 6.0), X * br * Math.Sin(Math.PI / 6.0));
                        preEdges.Add(l7);
                    }
                    else
                    {
                        ALine l5 = new ALine();
                        l5.StartPoint = new APoint(X * -1.0 * br * Math.Cos(Math.PI / 6.0), X * -1.0 * br * Math.Sin(Math.PI / 6.0));
                        l5.EndPoint = new APoint(X * br * Math.Cos(Math.PI / 6.0), X * -1.0 * br * Math.Sin(Math.PI / 6.0));
                        preEdges.Add(l5);
                        ALine l7 = new ALine();
                        l7.StartPoint = new APoint(X * br * Math.Cos(Math.PI / 6.0), X * -1.0 * br * Math.Sin(Math.PI / 6.0));
                        l7.EndPoint = new APoint(0, X * br);
                        preEdges.Add(l7);
                        ALine l6 = new ALine();
                        l6.StartPoint = new APoint(0, X * br);
                        l6.EndPoint = new APoint(X * -1.0 * br * Math.Cos(Math.PI / 6.0), X * -1.0 * br * Math.Sin(Math.PI / 6.0));
                        preEdges.Add(l6);
                    }
                    break;
                // Circle of diameter X cut by a flat chord at y = Y − X/2, so Y is the height from
                // the circle's bottom up to the flat. angleS is the cut's half-angle from the +Y
                // axis. X 10 and Y 8 give cos 3/5, so angleS ≈ 0.927, a chord at y 3 with
                // half-length 4, and an arc sweeping 2π − 1.855 with a negative sign. A Y outside
                // 0..X makes Acos return NaN.
                case "SD":
                    double angleS = Math.Acos((Y - 0.5 * X) / (0.5 * X));
                    AArc ar1 = new AArc();
                    ar1.Center = new APoint(0, 0.0);
                    ar1.Radius = X * 0.5;
                    ar1.StartAngle = Math.PI / 2.0 - angleS;
                    ar1.SweepAngle = -1.0 * Math.PI * 2 + angleS * 2;
                    preEdges.Add(ar1);
                    ALine l = new ALine();
                    l.StartPoint = new APoint(X * (-0.5) * Math.Sin(angleS), Y - X * 0.5);
                    l.EndPoint = new APoint(X * 0.5 * Math.Sin(angleS), Y - X * 0.5);
                    preEdges.Add(l);
                    break;
                // Circle of diameter X cut by two flats at y = ±Y/2, so Y is the distance across
                // the flats; angleD = acos(Y/X) is each cut's half-angle from the vertical. X 10
                // and Y 6 give angleD ≈ 0.927, flats of half-length 4, and right and left arcs of
                // π − 1.855 each. A Y greater than X makes Acos return NaN.
                case "DD":
                    {
                        double angleD = Math.Acos(Y / X);
                        AArc ar = new AArc();
                        ar.Center = new APoint(0, 0.0);
                        ar.Radius = X * 0.5;
                        ar.StartAngle = -1.0 * Math.PI / 2.0 + angleD;
                        ar.SweepAngle = Math.PI - angleD * 2;
                        preEdges.Add(ar);
                        AArc ar2 = new AArc();
                        ar2.Center = new APoint(0, 0.0);
                        ar2.Radius = X * 0.5;
                        ar2.StartAngle = Math.PI / 2.0 + angleD;
                        ar2.SweepAngle = Math.PI - angleD * 2;
                        preEdges.Add(ar2);
                        ALine l1 = new ALine();
                        l1.StartPoint = new APoint(X * (-0.5) * Math.Sin(angleD), Y * (-0.5));
                        l1.EndPoint = new APoint(X * 0.5 * Math.Sin(angleD), Y * (-0.5));
                        preEdges.Add(l1);
                        ALine l2 = new ALine();
                        l2.StartPoint = new APoint(X * (-0.5) * Math.Sin(angleD), Y * (0.5));
                        l2.EndPoint = new APoint(X * 0.5 * Math.Sin(angleD), Y * 0.5);
                        preEdges.Add(l2);
                    }
                    break;
                // Plus-shaped outline X across, made by cutting a Y by Y square from each corner,
                // so each arm is X − 2Y wide and the inner corners are rounded to radius R. X 10,
                // Y 3 and R 1 give arm edges at ±2 and a first fillet centred at (3, −3).
                case "CR":
                    {
                        ALine l3 = new ALine();
                        l3.StartPoint = new APoint(X * (-0.5) + Y, X * (-0.5));
                        l3.EndPoint = new APoint(X * (0.5) - Y, X * (-0.5));
                        preEdges.Add(l3);
                        // When Y equals R, the fillet fills the whole cut and these short straight
                        // pieces would have zero length, so they are left out; the same test
                        // guards each short piece below.
                        if (Y != R)
                        {
                            ALine l31 = new ALine();
                            l31.StartPoint = new APoint(X * (0.5) - Y, X * (-0.5));
                            l31.EndPoint = new APoint(X * (0.5) - Y, X * (-0.5) + Y - R);
                            preEdges.Add(l31);
                        }
                        AArc pca = new AArc();
                        pca.Center = new APoint(X * (0.5) - Y + R, X * (-0.5) + Y - R);
                        pca.Radius = R;
                        pca.StartAngle = Math.PI / 2.0;
                        pca.SweepAngle = Math.PI / 2.0;
                        preEdges.Add(pca);
                        if (Y != R)
                        {
                            ALine l4 = new ALine();
                            l4.StartPoint = new APoint(X * (0.5) - Y + R, X * (-0.5) + Y);
                            l4.EndPoint = new APoint(X * (0.5), X * (-0.5) + Y);
                            preEdges.Add(l4);
                        }

                        ALine l5 = new ALine();
                        l5.StartPoint = new APoint(X * (0.5), X * (-0.5) + Y);
                        l5.EndPoint = new APoint(X * (0.5), X * (0.5) - Y);
                        preEdges.Add(l5);
                        if (Y != R)
                        {
                            ALine l51 = new ALine();
                            l51.StartPoint = new APoint(X * (0.5), X * (0.5) - Y);
                            l51.EndPoint = new APoint(X * (0.5) - Y + R, X * (0.5) - Y);
                            preEdges.Add(l51);
                        }
                        AArc pca2 = new AArc();
                        pca2.Center = new APoint(X * (0.5) - Y + R, X * (0.5) - Y + R);
                        pca2.Radius = R;
                        pca2.StartAngle = Math.PI;
                        pca2.SweepAngle = Math.PI / 2.0;
                        preEdges.Add(pca2);
                        if (Y != R)
                        {
                            ALine l6 = new ALine();
                            l6.StartPoint = new APoint(X * (0.5) - Y, X * (0.5) - Y + R);
                            l6.EndPoint = new APoint(X * (0.5) - Y, X * (0.5));
                            preEdges.Add(l6);
                        }
                        ALine l7 = new ALine();
                        l7.StartPoint = new APoint(X * (0.5) - Y, X * (0.5));
                        l7.EndPoint = new APoint(X * (-0.5) + Y, X * (0.5));
                        preEdges.Add(l7);
                        if (Y != R)
                        {
                            ALine l71 = new ALine();
                            l71.StartPoint = new APoint(X * (-0.5) + Y, X * (0.5));
                            l71.EndPoint = new APoint(X * (-0.5) + Y, X * (0.5) - Y + R);
                            preEdges.Add(l71);
                        }
                        AArc pca3 = new AArc();
                        pca3.Center = new APoint(X * (-0.5) + Y - R, X * (0.5) - Y + R);
                        pca3.Radius = R;
                        pca3.StartAngle = -1.0 * Math.PI / 2.0;
                        pca3.SweepAngle = Math.PI / 2.0;
                        preEdges.Add(pca3);
                        if (Y != R)
                        {
                            ALine l8 = new ALine();
                            l8.StartPoint = new APoint(X * (-0.5) + Y - R, X * (0.5) - Y);
                            l8.EndPoint = new APoint(X * (-0.5), X * (0.5) - Y);
                            preEdges.Add(l8);
                        }
                        ALine l9 = new ALine();
                        l9.StartPoint = new APoint(X * (-0.5), X * (0.5) - Y);
                        l9.EndPoint = new APoint(X * (-0.5), X * (-0.5) + Y);
                        preEdges.Add(l9);
                        if (Y != R)
                        {
                            ALine l91 = new ALine();
                            l91.StartPoint = new APoint(X * (-0.5), X * (-0.5) + Y);
                            l91.EndPoint = new APoint(X * (-0.5) + Y - R, X * (-0.5) + Y);
                            preEdges.Add(l91);
                        }
                        AArc pca4 = new AArc();
                        pca4.Center = new APoint(X * (-0.5) + Y - R, X * (-0.5) + Y - R);
                        pca4.StartAngle = 0.0;
                        pca4.SweepAngle = Math.PI / 2.0;
                        pca4.Radius = R;
                        preEdges.Add(pca4);
                        if (Y != R)
                        {
                            ALine l10 = new ALine();
                            l10.StartPoint = new APoint(X * (-0.5) + Y, X * (-0.5) + Y - R);
                            l10.EndPoint = new APoint(X * (-0.5) + Y, X * (-0.5));
                            preEdges.Add(l10);
                        }
                    }
                    break;
                // These shapes come from ShapeXml; a null or blank string yields no edges and
                // leaves m_MaxMinDis unchanged.
                case "SP":
                case "SE":
                case "TR":
                    if (ShapeXml != null && ShapeXml.Trim() != "")
                    {
                        XmlDocument doc = new XmlDocument();
                        // With no resolver set, external entities and DTDs that the XML refers to
                        // are not fetched.
                        doc.XmlResolver = null;
                        doc.LoadXml(ShapeXml);
                        m_MaxMinDis = Convert.ToDouble(doc.FirstChild.Attributes["MaxX"].Value) - Convert.ToDouble(doc.FirstChild.Attributes["MinX"].Value);
                        // Each child wraps one element whose name, in any case, picks Line, Arc or
                        // Circle; other names and empty children are skipped. A missing Start, End,
                        // Center or attribute throws.
                        foreach (XmlNode node in doc.FirstChild.ChildNodes)
                        {
                            if (node.FirstChild == null) continue;
                            switch (node.FirstChild.Name.ToUpper())
                            {
                                case "LINE":
                                    ALine line = new ALine();
                                    XmlNode start = node.FirstChild.SelectSingleNode("Start");
                                    XmlNode end = node.FirstChild.SelectSingleNode("End");
                                    line.StartPoint = new APoint(Convert.ToDouble(start.Attributes["X"].Value), Convert.ToDouble(start.Attributes["Y"].Value));
                                    line.EndPoint = new APoint(Convert.ToDouble(end.Attributes["X"].Value), Convert.ToDouble(end.Attributes["Y"].Value));
                                    preEdges.Add(line);
                                    break;
                                case "ARC":
                                    AArc arc = new AArc();
                                    XmlNode center = node.FirstChild.SelectSingleNode("Center");
                                    arc.Center = new APoint(Convert.ToDouble(center.Attributes["X"].Value), Convert.ToDouble(center.Attributes["Y"].Value));
                                    arc.Radius = Convert.ToDouble(node.FirstChild.Attributes["Radius"].Value);
                                    arc.StartAngle = Convert.ToDouble(node.FirstChild.Attributes["StartAngle"].Value);
                                    arc.SweepAngle = Convert.ToDouble(node.FirstChild.Attributes["SweepAngle"].Value);
                                    preEdges.Add(arc);
                                    break;
                                case "CIRCLE":
                                    ACircle circle = new ACircle();
                                    XmlNode cen = node.FirstChild.SelectSingleNode("Center");
                                    circle.Center = new APoint(Convert.ToDouble(cen.Attributes["X"].Value), Convert.ToDouble(cen.Attributes["Y"].Value));
                                    circle.Radius = Convert.ToDouble(node.FirstChild.Attributes["Radius"].Value);
                                    preEdges.Add(circle);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    break;
                // Fixed drawing about 24 by 40 (CBL across, CBW high) that ignores X, Y and R. It
                // has a vertical bar at x −12 and another at x 9 (3/8 of 24), each capped with
                // short ticks, plus two slanted lines from (0, ±20) to (−12, 0). DrawTool neither
                // rotates nor scales it, so it is drawn in pixels.
                case "KI":
                    double CBL = 24, CBW = 40;
                    ALine ki1 = new ALine();
                    ki1.StartPoint = new APoint(CBL * (-0.5), CBW * (-0.5));
                    ki1.EndPoint = new APoint(CBL * (-0.5), CBW * (0.5));
                    preEdges.Add(ki1);

                    ALine ki2 = new ALine();
                    ki2.StartPoint = new APoint(CBL * (-0.5) - 1.0, CBW * (-0.5));
                    ki2.EndPoint = new APoint(CBL * (-0.5) + 1.0, CBW * (-0.5));
                    preEdges.Add(ki2);

                    ALine ki3 = new ALine();
                    ki3.StartPoint = new APoint(CBL * (-0.5) - 1.0, CBW * (0.5));
                    ki3.EndPoint = new APoint(CBL * (-0.5) + 1.0, CBW * (0.5));
                    preEdges.Add(ki3);

                    ALine ki4 = new ALine();
                    ki4.StartPoint = new APoint(0, CBW * (0.5));
                    ki4.EndPoint = new APoint(CBL * (-0.5), 0);
                    preEdges.Add(ki4);

                    ALine ki5 = new ALine();
                    ki5.StartPoint = new APoint(-1.0, CBW * (0.5));
                    ki5.EndPoint = new APoint(1.0, CBW * (0.5));
                    preEdges.Add(ki5);

                    ALine ki6 = new ALine();
                    ki6.StartPoint = new APoint(0, CBW * (-0.5));
                    ki6.EndPoint = new APoint(CBL * (-0.5), 0);
                    preEdges.Add(ki6);

                    ALine ki7 = new ALine();
                    ki7.StartPoint = new APoint(-1.0, CBW * (-0.5));
                    ki7.EndPoint = new APoint(1.0, CBW * (-0.5));
                    preEdges.Add(ki7);

                    ALine ki8 = new ALine();
                    ki8.StartPoint = new APoint(CBL * (3.0 / 8.0), CBW * (-0.5));
                    ki8.EndPoint = new APoint(CBL * (3.0 / 8.0), CBW * (0.5));
                    preEdges.Add(ki8);

                    ALine ki9 = new ALine();
                    ki9.StartPoint = new APoint(CBL * (3.0 / 8.0) - 2.0, CBW * (-0.5));
                    ki9.EndPoint = new APoint(CBL * (3.0 / 8.0) + 2.0, CBW * (-0.5));
                    preEdges.Add(ki9);

                    ALine ki10 = new ALine();
                    ki10.StartPoint = new APoint(CBL * (3.0 / 8.0) - 2.0, CBW * (0.5));
                    ki10.EndPoint = new APoint(CBL * (3.0 / 8.0) + 2.0, CBW * (0.5));
                    preEdges.Add(ki10);

                    break;
                default:
                    break;
            }
            return preEdges;
        }

        /// <summary>
        /// Paints the black background, then the current tool. Order matters here: GetToolEdge
        /// builds at the origin, Rotate and Scale both work about the origin, and only then does
        /// Offset move the result to the centre. Offsetting first would make rotation and scaling
        /// swing the outline around the surface corner.
        /// </summary>
        private void DrawTool(Graphics g)
        {

            // Both coordinates come from Width, so the area is treated as a Width-sided square,
            // and integer division drops half a pixel on odd widths.
            PointF cenPt = new PointF(this.Width / 2, this.Width / 2);//坐标原点
            // An empty rectangle at the centre, inflated by Width/2 each way, covers (0, 0) to
            // (Width, Width).
            RectangleF limit = new RectangleF(this.Width / 2, this.Width / 2, 0, 0);
            limit.Inflate(this.Width / 2, this.Width / 2);
            g.FillRectangle(Brushes.Black, limit);
            // The 4-pixel inset gives the width that GetCof scales to, so Width 100 gives 92.
            limit.Inflate(-4, -4);

            ToolInformation tool = m_ToolInfo;
            // The background is painted before this check, so a missing tool still shows a black
            // square.
            if (tool == null) return;
            ArrayList edge = GetToolEdge(tool.Shape, tool.X, tool.Y, tool.R, tool.SPXml);
            // After GetToolEdge, so that "NONE" scales by this tool's parsed span.
            double cof = GetCof(limit.Width, tool.Range);
            // Only shapes other than RO, CP, BR, TP and KI follow the tool angle.
            if (tool.Shape != "RO" && tool.Shape != "CP" && tool.Shape != "BR" && tool.Shape != "TP" && tool.Shape!="KI")
                Rotate(edge, m_ToolAngle);
            // CP and KI keep their fixed unit sizes, which become pixels.
            if (tool.Shape != "CP" && tool.Shape!="KI")
                this.Scale(edge, cof);
            // Element.Draw then flips Y against the surface's clip height, so the centre lands
            // mid-height only when that height equals Width.
            Offset(edge, cenPt.X, cenPt.Y);
            foreach (Element ele in edge)
            {
                ele.Draw(g, Pens.White);
            }
        }

        /// <summary>
        /// Redraws from the stored tool on every paint, so outlines drawn earlier through
        /// CreateGraphics come back after the control is covered or invalidated.
        /// </summary>
        private void ToolDisplay_Paint(object sender, PaintEventArgs e)
        {
            this.DrawTool(e.Graphics);
        }

        private void ToolDisplay_Resize(object sender, EventArgs e)
        {
            // Invalidating makes the next paint recompute the square, the inset and the scale
            // factor for the new Width.
            Invalidate();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from the
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ToolDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ToolDisplay";
            this.Resize += new System.EventHandler(this.ToolDisplay_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ToolDisplay_Paint);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
