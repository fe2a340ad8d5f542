/*
 * Defines shared model types: an enum of entity kinds with fixed numbers, such as loops, bend
 * lines, punch tools and lead-in/lead-out. A struct carries a forming tool's name, position,
 * angle, element IDs and coordinate. An interface is what renderable elements implement to draw
 * themselves, reverse their direction and report their start and end points.
 */
using PRIRALIA.CommonUtilLib.Win32;
using System.Drawing;
using System.Windows.Forms;

namespace PRIRALIA.DataModel.DataStructure
{
    /// <summary>
    /// Each member has an explicit value, so stored numbers keep meaning the same kind even if
    /// members are reordered.
    /// </summary>
    public enum EntityType
    {
        None = 0,
        UnfoldSubline = 1,//展开外框
        OuterLoop = 2,//外圈
        InnerLoop = 3,//内圈
        OpenPath = 4,//开放曲线
        IntegratedLoop = 5,//一体环
        BendLine = 6,//弯边线
        InternalTab = 7,//内凸耳
        PunchTool = 8,//冲切工具
        LeadIn = 9,//引线模式-引入
        LeadOut = 10 //引线模式-引出
    };

    public struct SFormingToolInfo
    {
        public string name;
        public double[] pos;
        public double angle;
        public long ID;
        public long faceID;
        public long edgeID;
        public long vertexID;
        public SCoordinate coord;
    };

 
    //图形内核中所有可渲染图元
    public interface ShapeElement
    {
        //画图
        void DrawShape(GDIXOR gdi, Graphics g, int moveX, int moveY);
        void DrawShape(Graphics g, Pen pen, double scalar, double viewHeight, int moveX, int moveY);
        //方向取反
        void Inverse();
        double StartX { get; }
        double StartY { get; }
        double EndX { get; }
        double EndY { get; }
    }
}
