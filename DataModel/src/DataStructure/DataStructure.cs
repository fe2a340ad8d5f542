/*
 * Holds the settings and shapes for punching and nibbling work: per-process option flags and
 * clearance lists, angle choices for each tool shape, marking text settings, and three drawable
 * geometric elements. AdditionInfo keeps the options, and its sequence-related setters raise
 * AssignSequenceChanged for callers to read and reset. AngleSetting groups four ShapeAngle
 * instances and writes them to XML elements named Square, Rectangle, Obround and Other, then reads
 * them back. MarkingInfo owns a Hashtable of MarkingItem values keyed by their ID. TLine, TCircle
 * and TArc derive from ShapeElement; each draws itself from world coordinates shifted by a pixel
 * offset and reports its start and end points, with arc angles in radians.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using PRIRALIA.CommonUtilLib.General;
using PRIRALIA.CommonUtilLib.Win32;

namespace PRIRALIA.DataModel.DataStructure
{
    /// <summary>
    /// 附加参数
    /// </summary>
    public class AdditionInfo
    {
        #region -- 属性定义 
        //Adapter开启
        private bool _AdapterEnabled;
        //Nibble开启
        private bool _NibblingEnabled;
        //Single HIT开启(Cad-COM中用来作为出零件间的重新回归点的设置)
        private bool _SingleHit;
        //Y轴剪板开启
        private bool _YShear;
        //自动出模
        private bool _AutoIndex;
        //使用形状尺寸（冲裁区分）开启
        private bool _MatchToolShape;
        //被覆盖部分的面积
        private double _MaxLapAmount;
        //Nibble pitch开启
        private bool _NibblingPitchFlag;
        //冲切方式(Punch/Pierce)
        private bool _PunchPierce;
        //Nibble参数
        private double _NibblingPitch;
        //模具类型
        private string _PDCToolType;
        //角度值AngleSetting
        private ArrayList _Angles;
        //间隙值
        private ArrayList _Clearances;
        //C轴排序 OFF 开启
        private bool _CAxisSortOff;
        //脱料辅助
        private bool _EscapeFlag;
        //脱料辅助参数
        private double _EscapeValue;
        //起始点
        private string _StartPosition;
        //加工方向
        private string _ProcessDirection;
        //固定加工方向
        private bool _OneDirection;
        //分割数
        private int _DividNum;
        //sheetSaver 选中
        private double _SheetSaver;
        //曲线角度剪板
        private bool _ShearAngleEnabled;
        //曲线角度剪板值
        private double _ShearAngleValue;
        //分配顺序是否发生变化
        private bool _AssignSequenceChanged;
        /// <summary>
        /// End point as Start
        /// </summary>
        private bool _IsEnd;
        #endregion


        /// <summary>
        /// 是否作过增加冲Clearance的操作
        /// </summary>
        /// <returns></returns>
        public bool HasClearance()
        {
            // Each entry is judged by its text, so numbers and numeric strings both work; an entry
            // counts as a real clearance only when it is non-null and its text is not empty, "0"
            // or "100". For example, {0, 100, 12.5} returns true on 12.5, while a string "0.0"
            // also counts because only the exact text "0" is excluded.
            foreach (object clearance in this._Clearances)
            {
                if (clearance != null && clearance.ToString() != "" && clearance.ToString() != "0" && clearance.ToString() != "100")
                {
                    return true;
                }
            }
            // Reached for an empty list or when every entry is null, empty, "0" or "100".
            return false;
        }

        /// <summary>
        /// 交换方式
        /// </summary>
        private int m_PDCExchange = -1;

        /// <summary>
        /// 交换方式
        /// </summary>
        public int PDCExchange { get { return m_PDCExchange; } set { m_PDCExchange = value; } }

        /// <summary>
        /// NibblingOrPunch,Punch为0，Nibbling为1.(目前仅用在PDC工序)
        /// </summary>
        private string m_NibblingOrPunch;
        /// <summary>
        /// Stored as text, with "0" set by the constructor; nothing in this class checks the value.
        /// </summary>
        public string NibblingOrPunch { get { return m_NibblingOrPunch; } set { m_NibblingOrPunch = value; } }

        //断裂控制

        /// <summary>
        /// 是否断裂.
        /// </summary>
        private bool m_BreakPart = false;

        /// <summary>
        /// Unlike the other sequence-related setters, this one raises AssignSequenceChanged on
        /// every assignment, even when the value is unchanged.
        /// </summary>
        public bool BreakPart
        {
            get { return m_BreakPart; }
            set { m_BreakPart = value; AssignSequenceChanged = true; }
        }

        /// <summary>
        /// Dirty flag for the assignment order: the setters of BreakPart, StartPosition,
        /// ProcessDirection, OneDirection, DividNum and IsEndAsStart set it to true. Within this
        /// class only the constructor, this setter and Clone set it to any other value, so a caller
        /// has to clear it once it has acted on the change.
        /// </summary>
        public bool AssignSequenceChanged
        {
            get { return _AssignSequenceChanged; }
            set { _AssignSequenceChanged = value; }
        }

        public bool AdapterEnabled
        {
            get { return _AdapterEnabled; }
            set { _AdapterEnabled = value; }
        }

        public bool NibblingEnabled
        {
            get { return _NibblingEnabled; }
            set { _NibblingEnabled = value; }
        }

        public bool SingleHit
        {
            get { return _SingleHit; }
            set { _SingleHit = value; }
        }

        public bool YShear
        {
            get { return _YShear; }
            set { _YShear = value; }
        }

        public bool AutoIndex
        {
            get { return _AutoIndex; }
            set { _AutoIndex = value; }
        }

        public bool MatchToolShape
        {
            get { return _MatchToolShape; }
            set { _MatchToolShape = value; }
        }

        public double MaxLapAmount
        {
            get { return _MaxLapAmount; }
            set { _MaxLapAmount = value; }
        }

        public bool NibblingFlag
        {
            get { return _NibblingPitchFlag; }
            set { _NibblingPitchFlag = value; }
        }

        public bool PunchPierce
        {
            get { return _PunchPierce; }
            set { _PunchPierce = value; }
        }

        public double NibblingPitch
        {
            get { return _NibblingPitch; }
            set { _NibblingPitch = value; }
        }

        public string PDCToolType
        {
            get { return _PDCToolType; }
            set { _PDCToolType = value; }
        }

        /// <summary>
        /// The setter runs every assigned list through UtilityFunction.ToPositiveAngleList, but the
        /// getter hands back the stored list itself, so entries added to that list later do not go
        /// through that conversion.
        /// </summary>
        public ArrayList Angles
        {
            get { return _Angles; }
            set { _Angles = UtilityFunction.ToPositiveAngleList(value); }
        }

        public ArrayList Clearances
        {
            get { return _Clearances; }
            set { _Clearances = value; }
        }

        public bool CAxisSortOff
        {
            get { return _CAxisSortOff; }
            set { _CAxisSortOff = value; }
        }

        public bool EscapeFlag
        {
            get { return _EscapeFlag; }
            set { _EscapeFlag = value; }
        }

        public double EscapeValue
        {
            get { return _EscapeValue; }
            set { _EscapeValue = value; }
        }

        public string StartPosition
        {
            get
            {
                return _StartPosition;
            }

            set
            {
                // String equality compares content, so assigning the current value, such as "Auto"
                // on a new instance, leaves AssignSequenceChanged untouched.
                if (_StartPosition != value)
                {
                    _StartPosition = value;
                    AssignSequenceChanged = true;
                }
            }
        }

        public string ProcessDirection
        {
            get
            {
                return _ProcessDirection;
            }

            set
            {
                if (_ProcessDirection != value)
                {
                    _ProcessDirection = value;
                    AssignSequenceChanged = true;
                }
            }
        }

        public bool OneDirection
        {
            get
            {
                return _OneDirection;
            }

            set
            {
                // Only a real change of the flag marks the sequence as changed.
                if (_OneDirection != value)
                {
                    _OneDirection = value;
                    AssignSequenceChanged = true;
                }
            }
        }

        public int DividNum
        {
            get
            {
                return _DividNum;
            }

            set
            {
                // Setting the same division count again does not raise AssignSequenceChanged.
                if (_DividNum != value)
                {
                    _DividNum = value;
                    AssignSequenceChanged = true;
                }
            }
        }

        public double SheetSaver
        {
            get { return _SheetSaver; }
            set { _SheetSaver = value; }
        }

        public bool ShearAngleEnabled
        {
            get { return _ShearAngleEnabled; }
            set { _ShearAngleEnabled = value; }
        }

        public double ShearAngleValue
        {
            get { return _ShearAngleValue; }
            set { _ShearAngleValue = value; }
        }

        public bool IsEndAsStart
        {
            get
            {
                return _IsEnd;
            }
            set
            {
                // Backs IsEndAsStart; as with the other sequence options, only a real change
                // raises AssignSequenceChanged.
                if (_IsEnd != value)
                {
                    _IsEnd = value;
                    AssignSequenceChanged = true;
                }
            }
        }


        #region -- constructor
        /// <summary>
        /// Starts with AssignSequenceChanged false and with empty, non-null Angles and Clearances
        /// lists, which HasClearance and the clearance getters enumerate without a null check.
        /// </summary>
        public AdditionInfo()
        {
            _AdapterEnabled = false;        //Adapter开启
            _NibblingEnabled = false;       //Nibble开启
            _SingleHit = false;             //Single HIT开启
            _YShear = false;				//Y轴剪板开启
            _AutoIndex = false;             //自动出模

            _MatchToolShape = false;        //使用形状尺寸（冲裁区分）开启
            _MaxLapAmount = 50;             //被覆盖部分的面积
            _NibblingPitchFlag = false;     //Nibble pitch开启
            _PunchPierce = false;           //冲切方式(Punch/Pierce)
            _NibblingPitch = 0.8;           //Nibble参数
            _PDCToolType = "Ordinary";      //模具类型

            _Angles = new ArrayList();          //角度值AngleSetting
            _Clearances = new ArrayList();      //间隙值
            _CAxisSortOff = false;              //C轴排序 OFF 开启
            _EscapeFlag = false;                //脱料辅助
            _EscapeValue = 80;                  //脱料辅助参数

            _StartPosition = "Auto";            //起始点
            _ProcessDirection = "Auto";         //加工方向
            _OneDirection = false;              //固定加工方向

            _DividNum = 0;                      //分割数
            _SheetSaver = 0;                    //sheetSaver 选中
            _ShearAngleEnabled = false;         //曲线角度剪板
            _ShearAngleValue = 0.0;             //曲线角度剪板值
            _AssignSequenceChanged = false;     //分配顺序是否发生变化
            _IsEnd = false;     //终点开始
            m_PDCExchange = -1; //交换方式
            m_NibblingOrPunch = "0";//对于PDC是Punch or Nibbling
            m_BreakPart = false;//断裂控制
        }
        #endregion

        #region -- function
        /// <summary>
        /// Copies through the public setters, so values pass the same checks as normal assignment;
        /// the flag and field copies at the end depend on that order.
        /// </summary>
        public AdditionInfo Clone()
        {
            AdditionInfo o = new AdditionInfo();
            o.AdapterEnabled = AdapterEnabled;
            o.NibblingEnabled = NibblingEnabled;
            o.SingleHit = SingleHit;
            o.YShear = YShear;
            o.AutoIndex = AutoIndex;
            o.MatchToolShape = MatchToolShape;
            o.MaxLapAmount = MaxLapAmount;
            o.NibblingFlag = NibblingFlag;
            o.NibblingPitch = NibblingPitch;
            o.PunchPierce = PunchPierce;
            o.PDCToolType = PDCToolType;
            // ArrayList.Clone is shallow, giving the copy its own list of the same entries; the
            // Angles setter also runs the copied list through ToPositiveAngleList again.
            o.Angles = (ArrayList)Angles.Clone();
            o.Clearances = (ArrayList)Clearances.Clone();
            o.CAxisSortOff = CAxisSortOff;
            o.EscapeFlag = EscapeFlag;
            o.EscapeValue = EscapeValue;
            o.StartPosition = StartPosition;
            o.ProcessDirection = ProcessDirection;
            o.OneDirection = OneDirection;
            o.DividNum = DividNum;
            o.SheetSaver = SheetSaver;
            o.ShearAngleEnabled = ShearAngleEnabled;
            o.ShearAngleValue = ShearAngleValue;
            // Must follow the StartPosition, ProcessDirection, OneDirection and DividNum
            // assignments: each of those raises the new object's flag whenever the value differs
            // from the constructor default. For example, a source with StartPosition "Left" and a
            // false flag would otherwise give a copy whose flag is true.
            o.AssignSequenceChanged = AssignSequenceChanged;
            // Set directly on the fields so that the IsEndAsStart and BreakPart setters cannot
            // raise the flag that was just copied.
            o._IsEnd = this._IsEnd;
            o.m_PDCExchange = this.m_PDCExchange;
            o.m_NibblingOrPunch = this.m_NibblingOrPunch;

            o.m_BreakPart = this.m_BreakPart;

            return o;
        }

        /// <summary>
        /// 获取最大的Clearance
        /// </summary>
        /// <returns></returns>
        public double GetMaxClearance(double minClearanceLimit, double maxClearanceLimit)
        {
            // Starting at -1 means -1 comes back both for an empty or null list and when no entry
            // falls inside the limits.
            double max = -1d;
            if (this._Clearances == null || this._Clearances.Count == 0)
            {
                return -1;
            }

            for (int i = 0; i < this._Clearances.Count; i++)
            {
                try
                {
                    // An entry that cannot be converted throws here and is skipped by the empty
                    // catch; a null entry converts to 0 and is skipped just below.
                    double value = Convert.ToDouble(this._Clearances[i]);
                    // 0 and 100 are treated as unset values, as in HasClearance, even when they
                    // fall inside the limits.
                    if (value == 0 || value == 100)
                    {
                        continue;
                    }
                    // Both limits are inclusive. Example: {0, 5, "12", 100, "x"} with limits 1 to
                    // 10 gives 5, because 12 is out of range, "x" fails to convert, and 0 and 100
                    // are skipped.
                    if (value <= maxClearanceLimit && value >= minClearanceLimit && max < value)
                    {
                        max = value;
                    }
                }
                catch
                {
                }
            }

            return max;
        }

        /// <summary>
        /// 获取最小的Clearance
        /// </summary>
        /// <returns></returns>
        public double GetMinClearance(double minClearanceLimit, double maxClearanceLimit)
        {
            // Unlike GetMaxClearance, no qualifying entry returns 100 rather than -1, while an
            // empty or null list still returns -1. Example: {0, 100} gives 100, and {3, 7} with
            // limits 0 to 10 gives 3.
            double min = 100d;
            if (this._Clearances == null || this._Clearances.Count == 0)
            {
                return -1;
            }

            for (int i = 0; i < this._Clearances.Count; i++)
            {
                try
                {
                    double value = Convert.ToDouble(this._Clearances[i]);
                    // Inclusive limits, checked before the 0/100 exclusion; an unconvertible entry
                    // is skipped through the empty catch.
                    if (value > maxClearanceLimit || value < minClearanceLimit)
                    {
                        continue;
                    }
                    if (value == 0 || value == 100)
                    {
                        continue;
                    }
                    if (min > value)
                    {
                        min = value;
                    }
                }
                catch
                {
                }
            }

            return min;
        }
        #endregion
    }

    /// <summary>
    /// 形状角度
    /// </summary>
    public class ShapeAngle : ICloneable
    {
        //选中 angle
        private bool isChecked;
        //angle 0
        private bool is0;
        //angle 45
        private bool is45;
        //angle 90
        private bool is90;

        public bool IsChecked
        {
            get { return this.isChecked; }
            set { this.isChecked = value; }
        }

        public bool Is0
        {
            get { return this.is0; }
            set { this.is0 = value; }
        }

        public bool Is45
        {
            get { return this.is45; }
            set { this.is45 = value; }
        }

        public bool Is90
        {
            get { return this.is90; }
            set { this.is90 = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ShapeAngle()
        {
            this.isChecked = false;
            this.is0 = false;
            this.is90 = false;
            this.is45 = false;
        }

        /// <summary>
        /// 初始化为全选状态
        /// </summary>
        public void SetTrue()
        {
            this.isChecked = true;
            this.is0 = true;
            this.is90 = true;
            this.is45 = true;
        }

        /// <summary>
        /// 初始化为全部不选状态
        /// </summary>
        public void SetFalse()
        {
            this.isChecked = false;
            this.is0 = false;
            this.is90 = false;
            this.is45 = false;
        }

        /// <summary>
        /// 判断两个类的状态是否相同
        /// </summary>
        /// <param name="shapeangle"> 要比较的类 </param>
        /// <returns> 相同返回true，否则返回false </returns>
        public bool IsEqual(ShapeAngle shapeangle)
        {
            // All four flags must match, IsChecked included, so two settings with the same angles
            // but a different checked state are not equal.
            return (shapeangle.is0 == this.is0) &&
                (shapeangle.Is45 == this.Is45) &&
                (shapeangle.Is90 == this.Is90) &&
                (shapeangle.IsChecked == this.IsChecked);
        }

        /// <summary>
        /// 赋值
        /// </summary>
        /// <returns> 返回赋值后的类 </returns>
        public object Clone()
        {
            // The four flags are value types, so this copy shares no state with the source.
            ShapeAngle shapeAngle = new ShapeAngle();
            shapeAngle.IsChecked = IsChecked;
            shapeAngle.Is90 = Is90;
            shapeAngle.Is45 = Is45;
            shapeAngle.is0 = this.is0;
            return shapeAngle;
        }
    }

    /// <summary>
    /// 角度参数
    /// </summary>
    public class AngleSetting : ICloneable
    {
        //四角形
        private ShapeAngle square;
        //矩形
        private ShapeAngle rectangle;
        //曲型
        private ShapeAngle obround;
        //其他形状
        private ShapeAngle other;

        public ShapeAngle Square
        {
            get { return this.square; }
            set { this.square = value; }
        }

        public ShapeAngle Rectangle
        {
            get { return this.rectangle; }
            set { this.rectangle = value; }
        }

        public ShapeAngle Obround
        {
            get { return this.obround; }
            set { this.obround = value; }
        }

        public ShapeAngle Other
        {
            get { return this.other; }
            set { this.other = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AngleSetting()
        {
            this.Init();
        }

        /// <summary>
        /// Each shape gets its own ShapeAngle, so changing one shape's flags never affects another.
        /// </summary>
        private void Init()
        {
            this.square = new ShapeAngle();
            this.rectangle = new ShapeAngle();
            this.obround = new ShapeAngle();
            this.other = new ShapeAngle();
        }

        /// <summary>
        /// Marks every shape as checked with all three angles on; the constructor alone leaves them
        /// all off.
        /// </summary>
        public void Initdefault()
        {
            this.SetTrue();
        }

        /// <summary>
        /// 全部设为选中状态
        /// </summary>
        private void SetTrue()
        {
            this.square.SetTrue();
            this.rectangle.SetTrue();
            this.obround.SetTrue();
            this.other.SetTrue();
        }

        /// <summary>
        /// 全部设为不选中状态
        /// </summary>
        public void SetFalse()
        {
            this.square.SetFalse();
            this.rectangle.SetFalse();
            this.obround.SetFalse();
            this.other.SetFalse();
        }

        /// <summary>
        /// 判断两个类的状态是否相同
        /// </summary>
        /// <param name="anglesetting"> 要比较的类 </param>
        /// <returns> 相同返回true，否则返回false </returns>
        public bool IsEqual(AngleSetting anglesetting)
        {
            // Compares shape by shape through ShapeAngle.IsEqual; the argument's four ShapeAngle
            // members must be non-null.
            return (this.Square.IsEqual(anglesetting.Square))
                && (this.rectangle.IsEqual(anglesetting.rectangle))
                && (this.obround.IsEqual(anglesetting.obround))
                && (this.other.IsEqual(anglesetting.Other));
        }

        /// <summary>
        /// 加载角度参数
        /// </summary>
        /// <param name="node"> XML文档中的节点 </param>
        public void Load(XmlNode node)
        {
            // Dispatches on each child node's Name. Any name other than the three listed,
            // including the "Other" element written by Save and non-element children such as
            // comments, loads into the other shape. Loading only sets flags to true, so shapes
            // missing from the XML keep their current state.
            foreach (XmlNode shapeNode in node)
            {
                switch (shapeNode.Name)
                {
                    case "Square":
                        this.LoadAngle(this.square, shapeNode);
                        break;
                    case "Rectangle":
                        this.LoadAngle(this.rectangle, shapeNode);
                        break;
                    case "Obround":
                        this.LoadAngle(this.obround, shapeNode);
                        break;
                    default:
                        //读取Angle
                        this.LoadAngle(this.other, shapeNode);
                        break;
                }
            }
        }

        /// <summary>
        /// 加载Angle
        /// </summary>
        /// <param name="angle"> 加载角度参数的类 </param>
        /// <param name="node"> XML文档中的节点 </param>
        private void LoadAngle(ShapeAngle angle, XmlNode node)
        {
            // A shape's element being present is enough to mark it checked; only the names of its
            // children matter, and their content is ignored. An absent angle element leaves that
            // flag as it was rather than clearing it.
            angle.IsChecked = true;
            foreach (XmlNode childNode in node)
            {
                switch (childNode.Name)
                {
                    case "Is0":
                        angle.Is0 = true;
                        break;
                    case "Is45":
                        angle.Is45 = true;
                        break;
                    case "Is90":
                        angle.Is90 = true;
                        break;
                    default: break;
                }
            }

        }

        /// <summary>
        /// 保存角度参数
        /// </summary>
        /// <param name="Elem"></param>
        /// <param name="Doc"></param>
        public void Save(XmlElement Elem, XmlDocument Doc)
        {
            // Only checked shapes are written, each with a fixed set of angles: Square writes Is0
            // and Is45, while Rectangle, Obround and Other write Is0 and Is90. A Square with Is90
            // set therefore reloads with Is90 false. Doc must be the document that owns Elem,
            // because XmlNode.AppendChild rejects nodes from another document.
            if (this.square.IsChecked)
            {
                XmlElement SquareElem = Doc.CreateElement("Square");

                if (this.square.Is0)
                {
                    XmlElement AngleZero = Doc.CreateElement("Is0");
                    SquareElem.AppendChild(AngleZero);
                }

                if (this.square.Is45)
                {
                    XmlElement Angle45 = Doc.CreateElement("Is45");
                    SquareElem.AppendChild(Angle45);
                }

                // Appended even when no angle flag is set; Load then marks the shape checked with
                // all angles off.
                Elem.AppendChild(SquareElem);
            }
            if (this.rectangle.IsChecked)
            {
                XmlElement RectangleElem = Doc.CreateElement("Rectangle");

                if (this.rectangle.Is0)
                {
                    XmlElement AngleZero = Doc.CreateElement("Is0");
                    RectangleElem.AppendChild(AngleZero);
                }

                if (this.rectangle.Is90)
                {
                    XmlElement Angle90 = Doc.CreateElement("Is90");
                    RectangleElem.AppendChild(Angle90);
                }

                Elem.AppendChild(RectangleElem);
            }
            if (this.obround.IsChecked)
            {
                XmlElement ObroundElem = Doc.CreateElement("Obround");
                if (this.obround.Is0)
                {
                    XmlElement AngleZero = Doc.CreateElement("Is0");
                    ObroundElem.AppendChild(AngleZero);
                }

                if (this.obround.Is90)
                {
                    XmlElement Angle90 = Doc.CreateElement("Is90");
                    ObroundElem.AppendChild(Angle90);
                }

                Elem.AppendChild(ObroundElem);
            }
            if (this.other.IsChecked)
            {
                XmlElement OtherElem = Doc.CreateElement("Other");

                if (this.other.Is0)
                {
                    XmlElement AngleZero = Doc.CreateElement("Is0");
                    OtherElem.AppendChild(AngleZero);
                }

                if (this.other.Is90)
                {
                    XmlElement Angle90 = Doc.CreateElement("Is90");
                    OtherElem.AppendChild(Angle90);
                }

                Elem.AppendChild(OtherElem);
            }
        }

        /// <summary>
        /// 赋值
        /// </summary>
        /// <returns> 返回赋值后的类 </returns>
        public object Clone()
        {
            // The constructor's new ShapeAngle instances are replaced at once by clones, giving a
            // deep copy with no shared ShapeAngle objects.
            AngleSetting anglesettingcopy = new AngleSetting();
            anglesettingcopy.square = (ShapeAngle)this.square.Clone();
            anglesettingcopy.obround = (ShapeAngle)this.obround.Clone();
            anglesettingcopy.rectangle = (ShapeAngle)this.rectangle.Clone();
            anglesettingcopy.Other = (ShapeAngle)this.Other.Clone();
            return anglesettingcopy;
        }
    }


    /// <summary>
    /// Summary description for MarkingItem.
    /// </summary>
    public class MarkingItem : ICloneable
    {
        private int _ID;
        private double _Angle;
        private double _OffsetX;
        private double _OffsetY;
        private string _Char;

        #region default construct
        /// <summary>
        /// An ID of -1 marks an item whose ID has not been assigned.
        /// </summary>
        public MarkingItem()
        {
            _ID = -1;
            _Angle = 0;
            _OffsetX = 0;
            _OffsetY = 0;
            _Char = "";
        }

        #endregion
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public double Angle
        {
            get { return _Angle; }
            set { _Angle = value; }
        }

        public double OffsetX
        {
            get { return _OffsetX; }
            set { _OffsetX = value; }
        }

        public double OffsetY
        {
            get { return _OffsetY; }
            set { _OffsetY = value; }
        }

        public string Char
        {
            get { return _Char; }
            set { _Char = value; }
        }

        #region function
        /// <summary>
        /// Every field is a value type or an immutable string, so this field-by-field copy is
        /// independent of the source.
        /// </summary>
        public object Clone()
        {
            MarkingItem newMarkingItem = new MarkingItem();
            newMarkingItem._ID = this._ID;
            newMarkingItem._Angle = this._Angle;
            newMarkingItem._OffsetX = this._OffsetX;
            newMarkingItem._OffsetY = this._OffsetY;
            newMarkingItem._Char = this._Char;
            return newMarkingItem;
        }
        public override bool Equals(object obj)
        {
            // Casts without a type check: an argument of another type throws InvalidCastException,
            // and null throws NullReferenceException on the ID access. Angles and offsets are
            // compared with exact double equality.
            MarkingItem o = (MarkingItem)obj;
            if (o.ID == this._ID
                && o.Angle == this._Angle
                && o._OffsetX == this._OffsetX
                && o._OffsetY == this._OffsetY
                && o._Char == this._Char)
            {
                return true;
            }
            return false;
        }
        #endregion

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

    }


    /// <summary>
    /// Summary description for MarkingInfo.
    /// 记号附加信息
    /// </summary>
    public class MarkingInfo : ICloneable
    {
        private string _Type;
        private double _CharHeight;
        private double _CharWidth;
        //MarkingItem
        private Hashtable _MarkingItems;

        /// <summary>
        /// New instances use single-character marking with a 5 by 5 character size and an empty
        /// item table.
        /// </summary>
        public MarkingInfo()
        {
            _Type = "OneChar"; //记号模式
            _CharHeight = 5;    //字符高度
            _CharWidth = 5;   //字符宽度
            _MarkingItems = new Hashtable();    //记号列表
        }

        public string MarkingType
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public double CharHeight
        {
            get { return _CharHeight; }
            set { _CharHeight = value; }
        }

        public double CharWidth
        {
            get { return _CharWidth; }
            set { _CharWidth = value; }
        }

        public Hashtable MarkingItems
        {
            get { return _MarkingItems; }
            set { _MarkingItems = value; }
        }

        #region function
        /// <summary>
        /// Items are cloned and re-keyed by their own ID rather than by their key in the source
        /// table. An entry keyed "a" whose item has ID 3 is stored under 3 in the copy. Two items
        /// with the same ID make Hashtable.Add throw ArgumentException, and a value that is not a
        /// MarkingItem fails the cast.
        /// </summary>
        public object Clone()
        {
            MarkingInfo newMarkingInfo = new MarkingInfo();
            newMarkingInfo._Type = this._Type;
            newMarkingInfo._CharHeight = this._CharHeight;
            newMarkingInfo._CharWidth = this._CharWidth;
            newMarkingInfo._MarkingItems.Clear();
            foreach (object key in this._MarkingItems.Keys)
            {
                MarkingItem markingItem = (MarkingItem)this._MarkingItems[key];
                newMarkingInfo._MarkingItems.Add(markingItem.ID, markingItem.Clone());
            }
            return newMarkingInfo;
        }

        public override bool Equals(object obj)
        {
            return false;
        }
        #endregion

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

    }


    /// <summary>
    /// 直线
    /// </summary>
    public class TLine : ShapeElement
    {
        /// <summary>
        /// start point of the line
        /// </summary>
        public double _startX;	//!< the start x point
        public double _startY;	//!< the start y point

        /// <summary>
        /// end point of the line
        /// </summary>
        public double _endX;	//!< the end x point
        public double _endY;	//!< the end y point

        #region construct
        /// <summary>
        /// Coordinates are stored as given; start and end may be equal, giving a zero-length line.
        /// </summary>
        public TLine(double sx, double sy, double ex, double ey)
        {
            _startX = sx;
            _startY = sy;
            _endX = ex;
            _endY = ey;
        }
        #endregion

        /// <summary>
        /// Converts both ends to integer view points through gdi, then shifts them by the pixel
        /// offset, so the offset is applied after conversion and is not scaled.
        /// </summary>
        public void DrawShape(GDIXOR gdi, Graphics g, int moveX, int moveY)
        {
            Point p1 = gdi.ConvertToView(_startX, _startY);
            Point p2 = gdi.ConvertToView(_endX, _endY);
            p1.X = p1.X + moveX;
            p1.Y = p1.Y + moveY;
            p2.X = p2.X + moveX;
            p2.Y = p2.Y + moveY;
            gdi.DrawLine(g, p1, p2, false);
        }

        /// <summary>
        /// Float-precision drawing path: the scale and view height go to
        /// UtilityFunction.WordToView, and the offset is added in view units afterwards.
        /// </summary>
        public void DrawShape(Graphics g, Pen pen, double scalar, double viewHeight, int moveX, int moveY)
        {
            PointF p1 = UtilityFunction.WordToView(_startX, _startY, scalar, viewHeight);
            PointF p2 = UtilityFunction.WordToView(_endX, _endY, scalar, viewHeight);
            p1.X = p1.X + moveX;
            p1.Y = p1.Y + moveY;
            p2.X = p2.X + moveX;
            p2.Y = p2.Y + moveY;
            g.DrawLine(pen, p1, p2);
        }

        /// <summary>
        /// Swaps the end points, so StartX and EndX, and StartY and EndY, trade values, and the
        /// line is traced the other way.
        /// </summary>
        public void Inverse()
        {
            double tempX = _startX;
            double tempY = _startY;
            _startX = _endX;
            _startY = _endY;
            _endX = tempX;
            _endY = tempY;
        }

        /// <summary>
        /// Read-only views of the public fields; writing the fields directly bypasses them.
        /// </summary>
        public double StartX { get { return _startX; } }
        public double StartY { get { return _startY; } }
        public double EndX { get { return _endX; } }
        public double EndY { get { return _endY; } }
    }

    /// <summary>
    /// 圆
    /// </summary>
    public class TCircle : ShapeElement
    {
        /// <summary>
        /// center of the circle
        /// </summary>
        public double _centerX;	//!< the center x point
        public double _centerY;	//!< the center y point
        public double _radius;  //!< the radius				

        #region construct
        public TCircle(double cx, double cy, double radius)
        {
            _centerX = cx;
            _centerY = cy;
            _radius = radius;
        }
        #endregion

        /// <summary>
        /// The view radius is truncated to an integer when the bounding corners are built; a view
        /// radius of 3.7 draws as 3.
        /// </summary>
        public void DrawShape(GDIXOR gdi, Graphics g, int moveX, int moveY)
        {
            Point center = gdi.ConvertToView(_centerX, _centerY);
            double radius = gdi.ConvertToView(_radius);
            center.X = center.X + moveX;
            center.Y = center.Y + moveY;
            gdi.DrawEllipse(g, new Point(center.X - (int)radius, center.Y - (int)radius), new Point(center.X + (int)radius, center.Y + (int)radius), false);
        }

        /// <summary>
        /// The radius is scaled by the same factor as the center, and the ellipse is drawn in a
        /// square of side 2r around the shifted center.
        /// </summary>
        public void DrawShape(Graphics g, Pen pen, double scalar, double viewHeight, int moveX, int moveY)
        {
            PointF center = UtilityFunction.WordToView(_centerX, _centerY, scalar, viewHeight);
            double radius = _radius * scalar;
            center.X = center.X + moveX;
            center.Y = center.Y + moveY;

            g.DrawEllipse(pen, new RectangleF((float)(center.X - radius),
                (float)(center.Y - radius), (float)radius * 2, (float)radius * 2));

        }

        /// <summary>
        /// Leaves the circle unchanged, since its start and end points coincide.
        /// </summary>
        public void Inverse()
        {
        }

        /// <summary>
        /// Start and end are both the rightmost point, at angle 0; Mid is the leftmost. For center
        /// (10, 0) and radius 2, start and end are (12, 0) and mid is (8, 0).
        /// </summary>
        public double StartX { get { return _centerX + _radius; } }
        public double StartY { get { return _centerY; } }
        public double EndX { get { return _centerX + _radius; } }
        public double EndY { get { return _centerY; } }

        public double MidX { get { return _centerX - _radius; } }
        public double MidY { get { return _centerY; } }

        /// <summary>
        /// True only when the center distance strictly exceeds the sum of the radii. Touching,
        /// overlapping or nested circles all return false: centers 5 apart with radii 2 and 3 give
        /// 5 &gt; 5, which is false.
        /// </summary>
        public bool IsNoRelated(TCircle circle)
        {
            double centerDis = Math.Sqrt((this._centerX - circle._centerX) * (this._centerX - circle._centerX) + (this._centerY - circle._centerY) * (this._centerY - circle._centerY));
            if (centerDis > this._radius + circle._radius) //两圆相离 
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 圆弧
    /// </summary>
    public class TArc : ShapeElement
    {
        /// <summary>
        /// center of the arc
        /// </summary>
        public double _centerX;	//!< the center x point
        public double _centerY;	//!< the center y point
        public double _radius;  //!< the radius			

        /// <summary>
        /// 起始点角度。
        /// </summary>
        public double _startAngle;

        /// <summary>
        /// 角度范围
        /// </summary>
        public double _sweepAngle;

        #region construct
        /// <summary>
        /// Both angles are in radians, measured from the positive x-axis as StartX and EndX apply
        /// them; a negative sweep runs toward decreasing angles from the start.
        /// </summary>
        public TArc(double cx, double cy, double radius, double startAngle, double sweepAngle)
        {
            _centerX = cx;
            _centerY = cy;
            _radius = radius;
            _startAngle = startAngle;
            _sweepAngle = sweepAngle;
        }
        #endregion

        /// <summary>
        /// Both angles are negated and passed on in radians together with the view radius from gdi;
        /// the center is shifted by the pixel offset after conversion.
        /// </summary>
        public void DrawShape(GDIXOR gdi, Graphics g, int moveX, int moveY)
        {
            Point center = gdi.ConvertToView(_centerX, _centerY);
            double startAngle = -this._startAngle;
            double sweepAngle = -this._sweepAngle;
            double radius = gdi.ConvertToView(_radius);
            center.X += moveX;
            center.Y += moveY;
            gdi.DrawAngleArc(g, center.X, center.Y, radius, startAngle, sweepAngle, false);
        }

        public void DrawShape(Graphics g, Pen pen, double scalar, double viewHeight, int moveX, int moveY)
        {
            PointF center = UtilityFunction.WordToView(_centerX, _centerY, scalar, viewHeight);
            // Graphics.DrawArc takes degrees measured clockwise from the x-axis, so the radian
            // angles are converted and negated.
            double startAngle = -this._startAngle * 180 / Math.PI;
            double sweepAngle = -this._sweepAngle * 180 / Math.PI;
            double radius = _radius * scalar;
            center.X = center.X + moveX;
            center.Y = center.Y + moveY;
            // Skips arcs too small to draw: a view radius of at most 0.1, or an arc length in view
            // units (sweep in radians times view radius) under 0.05. A view radius of 10 with a
            // sweep of 0.004 gives 0.04 and is skipped.
            if (radius <= 0.1 || Math.Abs(this._sweepAngle * radius) < 0.05)
            {
                return;
            }

            g.DrawArc(pen, new RectangleF((float)(center.X - radius), (float)(center.Y - radius), (float)radius * 2, (float)radius * 2),
                (float)startAngle, (float)sweepAngle);
        }

        public void Inverse()
        {
            // The old end angle becomes the new start and the sweep runs back, so the same points
            // are traced in reverse. Start π/2 with sweep π/2 becomes start π with sweep -π/2,
            // ending at the old start π/2.
            this._startAngle = NormalizeRadian(this._startAngle + _sweepAngle);
            this._sweepAngle = -this._sweepAngle;
            return;
        }

        /// <summary>
        /// Maps any angle into [0, 2π), with NaN and infinities treated as 0. Examples: -π/2 gives
        /// 3π/2 and 5π gives π. Only values within 1e-5 of 0 or of 2π are snapped to 0 before
        /// reduction, so 2π + 1e-6 gives 0 while 4π + 1e-6 reduces to about 1e-6.
        /// </summary>
        public static double NormalizeRadian(double angle)
        {
            if (Double.IsNaN(angle) || Double.IsInfinity(angle))
                angle = 0;
            //规定精度范围之内认为等于2PI或0,按0处理
            if (Math.Abs(angle - 2 * Math.PI) <= 1e-5 || Math.Abs(angle - 0) <= 1e-5)
            {
                angle = 0;
            }
            //规范到小于2PI
            while (angle >= 2 * Math.PI)
            {
                angle -= 2 * Math.PI;
            }
            while (angle < 0)
            {
                angle += 2 * Math.PI;
            }
            return angle;
        }

        /// <summary>
        /// The box is built from the start, end and mid-sweep points and from each axis extreme
        /// that lies within the sweep.
        /// </summary>
        public void GetLimitPoint(out double minX, out double minY, out double maxX, out double maxY)
        {
            // The zero defaults are always overwritten below.
            minX = 0;
            minY = 0;
            maxX = 0;
            maxY = 0;

            // The point at half the sweep lies on the arc itself, so it is included even when no
            // axis extreme falls inside the sweep.
            double midX = _centerX + _radius * Math.Cos(_startAngle + _sweepAngle / 2);
            double midY = _centerY + _radius * Math.Sin(_startAngle + _sweepAngle / 2);

            // The start and end points, which always lie on the arc, form the first box.
            if (StartX < EndX)
            {
                minX = StartX;
                maxX = EndX;
            }
            else
            {
                minX = EndX;
                maxX = StartX;
            }

            if (StartY < EndY)
            {
                minY = StartY;
                maxY = EndY;
            }
            else
            {
                minY = EndY;
                maxY = StartY;
            }

            // Grow the box to take in the mid-sweep point.
            if (minX > midX)
                minX = midX;

            if (maxX < midX)
                maxX = midX;

            if (minY > midY)
                minY = midY;

            if (maxY < midY)
                maxY = midY;

            // An axis extreme (0, π/2, π, 3π/2) inside the sweep bounds the arc as well. Example:
            // start π/4, sweep π passes π/2 and π, so maxY and minX reach the radius.
            double from = _sweepAngle < 0 ? _startAngle + _sweepAngle : _startAngle;
            // `from` is the lower end of the sweep whatever its sign, so the arc covers from to
            // from + |sweep|, and NormalizeRadian(k·π/2 − from) measures how far along the sweep
            // an axis angle lies. Start π/4 with sweep -π/2 gives from = -π/4; for k = 0 that
            // distance is π/4 ≤ π/2, so maxX grows to centerX + radius. A sweep of 2π or more
            // takes in all four extremes.
            for (int k = 0; k < 4; k++)
            {
                if (NormalizeRadian(k * Math.PI / 2 - from) > Math.Abs(_sweepAngle))
                    continue;
                minX = Math.Min(minX, _centerX + _radius * Math.Cos(k * Math.PI / 2));
                maxX = Math.Max(maxX, _centerX + _radius * Math.Cos(k * Math.PI / 2));
                minY = Math.Min(minY, _centerY + _radius * Math.Sin(k * Math.PI / 2));
                maxY = Math.Max(maxY, _centerY + _radius * Math.Sin(k * Math.PI / 2));
            }
        }

        /// <summary>
        /// End points are computed from the angles every time, so they follow any change to the
        /// public fields or a call to Inverse.
        /// </summary>
        public double StartX { get { return _centerX + _radius * Math.Cos(_startAngle); } }
        public double StartY { get { return _centerY + _radius * Math.Sin(_startAngle); } }
        public double EndX { get { return _centerX + _radius * Math.Cos(_startAngle + _sweepAngle); } }
        public double EndY { get { return _centerY + _radius * Math.Sin(_startAngle + _sweepAngle); } }
    }
}
