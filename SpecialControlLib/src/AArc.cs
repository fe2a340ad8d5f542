/*
 * Holds an arc given by centre, radius, start angle and sweep in radians, with y pointing up, and
 * implements the Element contract for it. Rotate, Scale and Offset change the stored geometry.
 * Draw and HitTest both turn it into screen terms by flipping y against the height of the
 * graphics' visible clip bounds and converting radians to negated degrees for GDI+. HitTest also
 * applies a scale and a base offset before testing a point against a narrow band around the arc.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PRIRALIA.SpecialControlLib
{
    /// <summary>
    /// 弧类
    /// </summary>   
    public class AArc : Element
    {
        /// <summary>
        /// 圆心坐标
        /// </summary>
        public APoint Center;

        /// <summary>
        /// 半径
        /// </summary>
        public double Radius;

        /// <summary>
        /// 起始角度
        /// </summary>
        public double StartAngle;

        /// <summary>
        /// 角度范围
        /// </summary>
        public double SweepAngle;
        
        private bool _Selected;

        /// <summary>
        /// Starts at -1 until a caller assigns the ID shared by all elements of one object.
        /// </summary>
        private int _ID = -1;

        public AArc()
        {
            Center = new APoint(0, 0);
            Radius = 0;
            StartAngle = 0;
            SweepAngle = 0;
        }

        /// <summary>
        /// 旋转图元
        /// </summary>
        /// <param name="angle"></param>
        public void Rotate(double angle)
        {
            Center = Center.Rotate(angle);
            // Only the start angle shifts with the rotation; the sweep and radius are unchanged.
            StartAngle += angle;
        }

        /// <summary>
        /// 缩放图元
        /// </summary>
        /// <param name="cof"></param>
        public void Scale(double cof)
        {
            Center = Center.Scale(cof);
            // Angles are unaffected by uniform scaling, so only the centre and radius change.
            Radius *= cof;
        }

        /// <summary>
        /// 平移图元
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public void Offset(double X, double Y)
        {
            Center = Center.Offset(X, Y);
        }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pen"></param>
        public void Draw(Graphics g, Pen pen)
        {
            RectangleF rv = g.VisibleClipBounds;
            // A zero-size rectangle at the y-flipped centre, inflated by the radius, gives the
            // bounding square; e.g. centre (10,20), radius 5, clip height 100 gives (5,75,10,10).
            RectangleF rect = new RectangleF((float)Center.X, (float)(rv.Height - Center.Y), 0, 0);
            rect.Inflate((float)Radius, (float)Radius);
            // A zero radius would give an empty rectangle, so it is grown by 0.01 on each side.
            if (rect.Width < 0.01)
            {
                rect.Inflate(0.01f, 0.01f);
            }

            // Angles are negated because screen y grows downward; e.g. StartAngle π/2 becomes
            // -90°.
            g.DrawArc(pen, rect, (float)(-1d * StartAngle * 180 / Math.PI), (float)(-1d * SweepAngle * 180 / Math.PI));
        }

        /// <summary>
        /// 单点点测试
        /// </summary>
        /// <param name="g"></param>
        /// <param name="dScale"></param>
        /// <param name="ptBase"></param>
        /// <param name="ptTest"></param>
        /// <returns></returns>
        public bool HitTest(Graphics g, double dScale, APoint ptBase, Point ptTest)
        {
            RectangleF rv = g.VisibleClipBounds;
            // Works on a fresh point built from the coordinates, so the stored Center is not
            // changed by the scaling below.
            APoint ptCenter = new APoint(this.Center.X, this.Center.Y);

            ptCenter = ptCenter.Scale(dScale);
            ptCenter = ptCenter.Offset(ptBase.X, ptBase.Y);
            double dRadius = this.Radius * dScale;
            // The hit band reaches 2 units beyond the scaled radius.
            double dOutRadius = dRadius + 2;

            // The inner edge sits 2 units inside the radius, but never below 1 for small radii.
            double dInRadius = ((dRadius - 2) > 0) ? (dRadius - 2) : 1;

            double dEndAngle = this.StartAngle + this.SweepAngle;
            using (GraphicsPath path = new GraphicsPath())
            {
                RectangleF rect = new RectangleF((float)ptCenter.X, (float)(rv.Height - ptCenter.Y), 0, 0);
                rect.Inflate((float)dOutRadius, (float)dOutRadius);

                path.AddArc(rect, -1f * (float)(StartAngle * 180 / Math.PI), -1f * (float)(SweepAngle * 180 / Math.PI));

                rect = new RectangleF((float)ptCenter.X, (float)(rv.Height - ptCenter.Y), 0, 0);
                rect.Inflate((float)dInRadius, (float)dInRadius);
                
                // The inner arc runs back from the end angle with the sign reversed, so together
                // with the outer arc it outlines one closed ring segment.
                path.AddArc(rect, -1f * (float)(dEndAngle * 180 / Math.PI), (float)(SweepAngle * 180 / Math.PI));

                // IsVisible tests the filled region of that segment, so only points within the
                // band count as hits.
                return path.IsVisible(ptTest);
            }
        }

        /// <summary>
        /// 克隆图元
        /// </summary>
        /// <returns></returns>
        public Element Clone()
        {
            AArc arc = new AArc();

            arc.Center = this.Center;

            arc.StartAngle = this.StartAngle;
            arc.SweepAngle = this.SweepAngle;
            arc.Radius = this.Radius;
            arc._Selected = this._Selected;

            return arc;
        }

        /// <summary>
        /// 选择标志
        /// </summary>
        public bool Selected
        {
            get
            {
                return _Selected;
            }
            set
            {
                _Selected = value;
            }
        }

        /// <summary>
        /// 图元长度
        /// </summary>
        public double Length
        {
            get 
            {
                // Arc length is radius times sweep in radians, made positive for negative sweeps;
                // e.g. radius 2, sweep -π gives 2π.
                return Math.Abs(Radius * SweepAngle);
            }
        }

        /// <summary>
        /// 图元的ID， 因为图元，比如矩形，需要多个弧组合，但是实际上他依然算作一个图元，
        /// 因此需要一个ID来方便判别， 当一个对象包含（多个）图元时， ID相同
        /// ID实际上是一个row编号，
        /// </summary>
        public int ID
        {
            set
            {
                _ID = value;
            }
            get
            {
                return _ID;
            }
        }

    }
}
