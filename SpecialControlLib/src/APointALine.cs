/*
 * Represents points and line segments in a plane with Y pointing up, and transforms them about the
 * origin. APoint's Rotate, Offset and Scale return new points, except that Rotate returns the
 * point itself when it sits at the origin. ALine transforms by replacing both endpoints with those
 * results. Draw and HitTest flip Y against the height of the Graphics clip bounds to reach screen
 * rows, and HitTest also applies its own scale and base offset, so it takes the endpoints as they
 * are before those steps.
 */
using System;
using System.Drawing;
namespace PRIRALIA.SpecialControlLib
{
    public class APoint
    {
        public double X, Y;
        public APoint(double dX, double dY)
        {
            X = dX; Y = dY;
        }

        /// <summary>
        /// Rotates counter-clockwise about the origin by Angle radians, using polar form; (1, 0)
        /// rotated by π/2 gives about (0, 1), with a tiny floating-point residue.
        /// </summary>
        public APoint Rotate(double Angle)
        {
            double r = Math.Sqrt(X * X + Y * Y);
            // A point at the origin cannot move, so the same instance is returned rather than a
            // new one; writing to the result then also changes this point.
            if (r == 0.0)
            {
                return this;
            }
            double w = Math.Atan2(Y, X);
            double newAngle = w + Angle;
            double x = r * Math.Cos(newAngle);
            double y = r * Math.Sin(newAngle);
            return new APoint(x, y);
        }

        public APoint Offset(double dX, double dY)
        {
            APoint pt = new APoint(this.X, this.Y);
            pt.X += dX;
            pt.Y += dY;
            return pt;
        }

        public APoint Scale(double cof)
        {
            APoint pt = new APoint(X, Y);
            pt.X *= cof;
            pt.Y *= cof;
            return pt;
        }
    }

    public class ALine : Element
    {
        public APoint StartPoint;
        public APoint EndPoint;
        public ALine()
        {
            StartPoint = new APoint(0.0, 0.0);
            EndPoint = new APoint(0.0, 0.0);
        }
        /// <summary>
        /// Both ends turn about the origin, not about the line's midpoint, so a line must be
        /// rotated before it is moved off the origin if it should turn in place.
        /// </summary>
        public void Rotate(double angle)
        {
            this.StartPoint = this.StartPoint.Rotate(angle);
            this.EndPoint = this.EndPoint.Rotate(angle);
        }
        public void Scale(double cof)
        {            
            this.StartPoint = this.StartPoint.Scale(cof);
            this.EndPoint = this.EndPoint.Scale(cof);
        }
        public void Offset(double X, double Y)
        {
            this.StartPoint = this.StartPoint.Offset(X, Y);
            this.EndPoint = this.EndPoint.Offset(X, Y);
        }

        /// <summary>
        /// Each Y is subtracted from the clip height, so with height 100 a Y of 10 is drawn at row
        /// 90; apart from that flip, X and Y are used directly as pixels.
        /// </summary>
        public void Draw(Graphics g, Pen pen)
        {
            RectangleF rect = g.VisibleClipBounds;
            PointF ptS = new PointF((float)StartPoint.X, (float)(rect.Height - StartPoint.Y));
            PointF ptE = new PointF((float)EndPoint.X, (float)(rect.Height - EndPoint.Y));
            g.DrawLine(pen, ptS, ptE);
        }
        
        /// <summary>
        /// Tests whether ptTest falls in a 12-pixel-wide band along the drawn line. The ends are
        /// scaled, moved by ptBase and flipped as in Draw, then shifted 6 pixels each way along the
        /// perpendicular (adj + π/2) to form a rectangle. For example, ends (0,0) and (10,0) with
        /// scale 1, base (0,0) and height 100 give x 0 to 10 and y 94 to 106, so (5,103) hits.
        /// </summary>
        public bool HitTest(Graphics g,double dScale, APoint ptBase,Point ptTest)
        {
            RectangleF rect = g.VisibleClipBounds;
            APoint pS = new APoint(StartPoint.X, StartPoint.Y); 
            APoint pE = new APoint(EndPoint.X, EndPoint.Y);
            pS = pS.Scale(dScale);
            pE = pE.Scale(dScale);
            pS = pS.Offset(ptBase.X, ptBase.Y);
            pE = pE.Offset(ptBase.X, ptBase.Y);
            APoint ptS = new APoint(pS.X, rect.Height - pS.Y);
            APoint ptE = new APoint(pE.X, rect.Height - pE.Y);

            double dx = ptE.X - ptS.X;
            double dy = ptE.Y - ptS.Y;
            double adj = Math.Atan2(dy, dx);

            double rx = 6 * Math.Cos(adj + Math.PI * 0.5);
            double ry = 6 * Math.Sin(adj + Math.PI * 0.5);

            APoint S1 = ptS.Offset(rx, ry);
            APoint S2 = ptS.Offset(-rx, -ry);
            APoint E1 = ptE.Offset(rx, ry);
            APoint E2 = ptE.Offset(-rx, -ry);

            bool bHit = false;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddLine((float)S1.X, (float)S1.Y, (float)S2.X, (float)S2.Y);
            path.AddLine((float)S2.X, (float)S2.Y, (float)E2.X, (float)E2.Y);
            path.AddLine((float)E2.X, (float)E2.Y, (float)E1.X, (float)E1.Y);
            path.AddLine((float)E1.X, (float)E1.Y, (float)S1.X, (float)S1.Y);
            bHit = path.IsVisible(ptTest);
            path.Dispose();
            path = null;
            return bHit;
        }

        /// <summary>
        /// Offset(0, 0) yields new endpoint objects, so moving the clone leaves this line
        /// unchanged; Selected is copied but ID is not, so the clone starts at -1.
        /// </summary>
        public Element Clone()
        {
            ALine l = new ALine();
            l.StartPoint = this.StartPoint.Offset(0, 0);
            l.EndPoint = this.EndPoint.Offset(0, 0);
            l._Selected = this._Selected;
            return l;
        }

        private bool _Selected ;
        public bool Selected
        {
            get 
            {
                return _Selected;
            }
            set {
                _Selected = value;
            } 
        }

        public double Length 
        {
            get 
            {
                double dx=this.EndPoint.X-this.StartPoint.X;
                double dy=this.EndPoint.Y-this.StartPoint.Y;
                return Math.Sqrt(dx*dx+dy*dy);
            }
        }

        private int _ID = -1;
        public int ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
    }
}
