using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PRIRALIA.SpecialControlLib
{
    /// <summary>
    /// 圆
    /// </summary>   
     public class ACircle : Element
     {
         /// <summary>
         /// 圆心
         /// </summary>
         public APoint Center;

         /// <summary>
         /// 半径
         /// </summary>
         public double Radius;

         private bool _Selected;

         private int _ID = -1;

         public ACircle()
         {
             Center = new APoint(0, 0);
             Radius = 0;
          
         }

         /// <summary>
         /// 旋转
         /// </summary>
         /// <param name="angle"></param>
         public void Rotate(double angle)
         {
             // A full circle has no start angle, so only the centre turns.
             Center = Center.Rotate(angle);
         }

         /// <summary>
         /// 缩放
         /// </summary>
         /// <param name="cof"></param>
         public void Scale(double cof)
         {
             Center = Center.Scale(cof);
             Radius *= cof;
         }

         /// <summary>
         /// 平移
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
             // Y is flipped against the visible height so model Y grows upward, matching
             // AArc.Draw.
             RectangleF rect = new RectangleF((float)Center.X, (float)(rv.Height - Center.Y), 0, 0);
             rect.Inflate((float)Radius, (float)Radius);
             // A zero radius gives an empty rectangle, so it is widened slightly to keep the
             // ellipse drawable.
             if (rect.Width < 0.01)
             {
                 rect.Inflate(0.01f, 0.01f);
             }
             g.DrawEllipse(pen,rect);
         }

         /// <summary>
         /// 点测试
         /// </summary>
         /// <param name="g"></param>
         /// <param name="dScale"></param>
         /// <param name="ptBase"></param>
         /// <param name="ptTest"></param>
         /// <returns></returns>
         public bool HitTest(Graphics g, double dScale, APoint ptBase, Point ptTest)
         {
             // This always returns false, so clicks never select a circle through this method.
             return false;
         }

         /// <summary>
         /// 克隆图元
         /// </summary>
         /// <returns></returns>
         public Element Clone()
         {
             ACircle circle = new ACircle();

             // The clone copies only centre and radius; Selected stays false and ID stays -1.
             circle.Center = this.Center;    
             circle.Radius = this.Radius;

             return circle;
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
                 // The length is the full circumference, 2πr; a radius of 10 gives about 62.8.
                 return (2 * Math.PI *Radius);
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
