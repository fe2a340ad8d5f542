/*
 * Draws lines, ellipses and arcs with GDI+ in a Y-down view, mapping world values by a fixed
 * scale. Call InitPenAndBrush before drawing and Dispose after; each draw's erase flag picks a new
 * pen in the plain colour, otherwise the pen from InitPenAndBrush is used, or a new plain-colour
 * pen when there is none.
 */
using System;
using System.Drawing;

namespace PRIRALIA.CommonUtilLib.Win32
{
    /// <summary>
    /// 以异或方式绘图: 同一图形画两次即擦除. 世界坐标按比例映射到视图(Y轴向下)
    /// </summary>
    public class GDIXOR
    {
        private double _scalar;
        private double _viewHeight;
        private Color _color;
        private Pen _pen;

        public GDIXOR(double scalar, double viewHeight, Color color)
        {
            _scalar = scalar;
            _viewHeight = viewHeight;
            _color = color;
        }

        public Point ConvertToView(double x, double y)
        {
            // Y is flipped and truncated to int: scalar 2, height 100, (10, 5) gives (20, 90).
            return new Point((int)(x * _scalar), (int)(_viewHeight - y * _scalar));
        }

        public double ConvertToView(double length)
        {
            return length * _scalar;
        }

        public void InitPenAndBrush(Graphics g)
        {
            // XOR against the background colour, as the GDI R2_XORPEN mix mode would.
            _pen = new Pen(Color.FromArgb(_color.ToArgb() ^ 0x00FFFFFF));
        }

        public void Dispose(Graphics g)
        {
            if (_pen != null)
            {
                _pen.Dispose();
                // Cleared so later draws fall back to a plain-colour pen.
                _pen = null;
            }
        }

        public void DrawLine(Graphics g, Point p1, Point p2, bool erase)
        {
            g.DrawLine(CurrentPen(erase), p1, p2);
        }

        public void DrawEllipse(Graphics g, Point topLeft, Point bottomRight, bool erase)
        {
            // Size is the corner difference, so bottomRight needs the larger view X and Y.
            g.DrawEllipse(CurrentPen(erase), topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
        }

        /// <summary>
        /// 圆弧: 角度为弧度, 逆时针为正(视图中已取反)
        /// </summary>
        public void DrawAngleArc(Graphics g, int x, int y, double radius, double startAngle, double sweepAngle, bool erase)
        {
            if (radius <= 0)
                return;
            // Radians become degrees: a start of PI/2 is 90.
            g.DrawArc(CurrentPen(erase), (float)(x - radius), (float)(y - radius), (float)(2 * radius), (float)(2 * radius),
                (float)(startAngle * 180 / Math.PI), (float)(sweepAngle * 180 / Math.PI));
        }

        private Pen CurrentPen(bool erase)
        {
            if (erase)
                return new Pen(Color.FromArgb(_color.ToArgb()));
            return _pen ?? new Pen(_color);
        }
    }
}
