using System.Drawing;
using System.Drawing.Drawing2D;

namespace PRIRALIA.SpecialControlLib
{
     /// <summary>
     /// 基础图元
     /// </summary>   
     public interface Element
     {
        /// <summary>
        /// 选择标志
        /// </summary>
        bool Selected { set; get; }

        /// <summary>
        /// 图元长度
        /// </summary>
        double Length { get; }

        /// <summary>
        /// 图元的ID， 因为图元，比如矩形，需要多个弧组合，但是实际上他依然算作一个图元，
        /// 因此需要一个ID来方便判别， 当一个对象包含（多个）图元时， ID相同
        /// ID实际上是一个row编号，
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// 旋转
        /// </summary>
        /// <param name="angle"></param>
        void Rotate(double angle);

        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="cof"></param>
        void Scale(double cof);

        /// <summary>
        /// 平移
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        void Offset(double X, double Y);
      
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pen"></param>
        void Draw(Graphics g, Pen pen);    

        /// <summary>
        /// 单点点测试
        /// </summary>
        /// <param name="g"></param>
        /// <param name="dScale"></param>
        /// <param name="ptBase"></param>
        /// <param name="ptTest"></param>
        /// <returns></returns>
        bool HitTest(Graphics g, double dScale, APoint ptBase, Point ptTest);

        /// <summary>
        /// 克隆图元
        /// </summary>
        /// <returns></returns>
        Element Clone();
    }
}
