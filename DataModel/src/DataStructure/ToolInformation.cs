/*
 * Describes one tool as a mutable record: a shape code, a station range letter, dimensions X, Y, R
 * and Size, flags, an SP geometry XML string, and an AdditionInfo holding angles and clearances.
 * The Shape, Range and dimension setters raise SizeChanged only when the value really changes, and
 * nothing here clears it, so callers decide when a change has been handled. Shape-code strings
 * drive the classification helpers, the perimeter formulas and the two matching methods. Those
 * methods compare name, shape, subcode, and the range or its sibling, then dimensions to four
 * decimals. Range mapping depends on a machine check and on AdapterEnabled in AssignSequence.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Collections;
using QUALAREX.DataModel;
using System.IO;
using PRIRALIA.CommonUtilLib.General;
namespace PRIRALIA.DataModel.DataStructure
{
    public class ToolInformation
    {
        private int id;
        private string name;
        private string shape;
        private string range;
        private double x;
        private double y;
        private double r;
        private double _size; //40766, 40767
        private int type;
        private bool energySave;
        private string comment;
        private bool airBlow; //50041
        private string shapeSubCode;
        private string spxml;
        /// <summary>
        /// Filled by the ID setter while either id or realID is still negative, so it keeps the
        /// first ID the tool received; the RealID setter overwrites it directly.
        /// </summary>
        private int realID;

        private int trueID;

        private AdditionInfo addInfo;
        private double FormingHeight;//formingform  drawheight

        private int brotherNum; //For forming tool
        private ArrayList brotherIDs;  //For forming tool

        /// <summary>
        /// Raised by the Shape, Range, X, Y, R and Size setters; copied by Clone and cleared only
        /// through the public SizeChanged setter.
        /// </summary>
        private bool _SizeChanged;
        /// <summary>
        /// MCode, MCode2 and AxisSpeed start at -1 in the constructor, and Clone leaves the copy's
        /// values at that -1.
        /// </summary>
        private int _MCode;
        private int _MCode2;
        private int _AxisSpeed;

        private MarkingInfo _MarkingInfo = null;

        /// <summary>
        /// Clone copies neither this path nor list_sptoolshape; a clone gets an empty string and a
        /// new empty list.
        /// </summary>
        public string SpToolFile = "";

        public List<SptoolShapeInfo> list_sptoolshape;
        public int ID
        {
            get { return id; }
            set
            {

                // Tested before id is overwritten. On a fresh tool (id -1, realID -1), setting ID
                // to 5 also sets realID to 5. A later ID of 7 changes only id, and realID stays 5
                // unless it was made negative.
                if (id < 0 || realID < 0)
                {
                    realID = value;
                }
                id = value;
            }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Shape
        {
            get { return shape; }
            set
            {
                // Plain string inequality: assigning the same text leaves SizeChanged as it was,
                // while any different text, even one differing only in case, raises it.
                if (shape != value)
                {
                    shape = value;
                    this.SizeChanged = true;
                }

            }
        }
        public string Range
        {
            get { return range; }
            set
            {
                if (range != value)
                {
                    range = value;
                    this.SizeChanged = true;
                }
            }
        }
        public double X
        {
            get { return x; }
            set
            {
                // Values that UtilityFunction.DoubleCompare judges equal within 0.0001 neither
                // overwrite x nor raise SizeChanged; Y, R and Size use the same test.
                if (UtilityFunction.DoubleCompare(x, value, 0.0001) != 0)
                {
                    x = value;
                    this.SizeChanged = true;
                }
            }
        }

        public double Y
        {
            get { return y; }
            set
            {
                if (UtilityFunction.DoubleCompare(y, value, 0.0001) != 0)
                {
                    y = value;
                    this.SizeChanged = true;
                }
            }
        }
        public double R
        {
            get { return r; }
            set
            {

                if (UtilityFunction.DoubleCompare(r, value, 0.0001) != 0)
                {
                    r = value;
                    this.SizeChanged = true;

                }
            }
        }
        /// <summary>
        /// 40766, 40767
        /// </summary>    
        public double Size
        {
            get { return _size; }
            set
            {
                if (UtilityFunction.DoubleCompare(_size, value, 0.0001) != 0)
                {
                    _size = value;
                    this.SizeChanged = true;
                }
            }
        }
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        public bool NEX
        {
            get { return energySave; }
            set { energySave = value; }
        }
        public bool AirBlower//50041
        {
            get { return airBlow; }
            set { airBlow = value; }
        }
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
        public string SubCode
        {
            get { return shapeSubCode; }
            set { shapeSubCode = value; }
        }
        public string SPXml
        {
            get { return spxml; }
            set { spxml = value; }
        }
        public int RealID
        {
            get { return realID; }
            set { realID = value; }
        }
        // with sequence infomation
        public int TrueID
        {
            get { return trueID; }
            set { trueID = value; }
        }

        public AdditionInfo AssignSequence
        {
            get { return addInfo; }
            set { addInfo = value; }
        }
        public double FormingH
        {
            get { return FormingHeight; }
            set { FormingHeight = value; }
        }
        // the parameter is about multi
        public int BrotherNum
        {
            get { return brotherNum; }
            set { brotherNum = value; }
        }

        public ArrayList BrotherIDs
        {
            get { return brotherIDs; }
            set { brotherIDs = value; }
        }


        /// <summary>
        /// Sets id, realID, trueID and type to -1, which the ID setter relies on to seed realID.
        /// BrotherNum starts at 1, and every reference field gets a fresh object, so
        /// AssignSequence, BrotherIDs, Marking and list_sptoolshape are not null right after
        /// construction.
        /// </summary>
        public ToolInformation()
        {
            id = -1;
            name = "";
            shape = "";
            range = "";
            x = 0.0;
            y = 0.0;
            r = 0.0;
            _size = 0.0;
            type = -1;
            energySave = false;

            comment = "";
            airBlow = false;//50041
            shapeSubCode = "";

            spxml = "";
            realID = -1;
            trueID = -1;


            FormingHeight = 0;
            addInfo = new AdditionInfo();

            brotherNum = 1;
            brotherIDs = new ArrayList();
            _MCode = -1;
            _MCode2 = -1;
            _AxisSpeed = -1;
            _MarkingInfo = new MarkingInfo();
            list_sptoolshape = new List<SptoolShapeInfo>();
        }
        public bool IsAITool()
        {
            bool isAITool = false;

            // True only for shape "KI", which IsForming also counts as forming.
            if (this.shape == "KI")
                isAITool = true;

            return isAITool;
        }

        public bool IsForming()
        {
            bool isForming = false;

            // Five forming shapes: BR, TP, CP, SE and KI. SE is also an SP shape for IsSP, so code
            // branching on both sees SE in each.
            if (this.shape == "BR" || this.shape == "TP" || this.shape == "CP" || this.shape == "SE" || this.shape == "KI")
                isForming = true;

            return isForming;
        }


        public bool IsSP()
        {
            return shape == "SP" || shape == "SE" || shape == "TR";
        }
        public bool IsMPTTool()
        {
            if (shapeSubCode == "MPT-TP-CUT" || shapeSubCode == "MPT-TP-Form")
                return true;
            return false;
        }
        /// <summary>
        /// The rules apply in order. RO, CP, BR and TP never need a key. SP and SE skip it for
        /// subcode NoKeyed or Deburring(RO). TR and KI skip it only for NoKeyed. Every other shape,
        /// including codes not named here, needs one. Example: TR with Deburring(RO) returns true,
        /// while SE with it returns false.
        /// </summary>
        public bool NeedKey()
        {
            if (shape == "RO" || shape == "CP" || shape == "BR" || shape == "TP")
                return false;

            if (shape == "SP" || shape == "SE")
                if (shapeSubCode == "NoKeyed" || shapeSubCode == "Deburring(RO)")
                    return false;

            if (shape == "TR" && shapeSubCode == "NoKeyed")
                return false;
            if (shape == "KI" && shapeSubCode == "NoKeyed")
                return false;

            return true;
        }

        public bool IsDeburringTool
        {
            get
            {
                // Case-sensitive substring test, so both Deburring and Deburring(RO) match; a null
                // subcode gives false instead of throwing.
                return (shapeSubCode != null && shapeSubCode.IndexOf("Deburring") != -1);
            }
        }

        public ToolInformation Clone()
        {
            // Starts from a constructed tool and copies fields over, so anything not assigned here
            // keeps the constructor default. AssignSequence is copied through its own Clone.
            // BrotherIDs is copied through ArrayList.Clone, which makes a new list sharing the
            // same element objects. A null Marking leaves the clone's fresh MarkingInfo in place.
            ToolInformation tInfo = new ToolInformation();

            tInfo.id = id;
            tInfo.name = name;
            tInfo.shape = shape;
            tInfo.range = range;
            tInfo.x = x;
            tInfo.y = y;
            tInfo.r = r;
            tInfo._size = _size;
            tInfo.type = type;
            tInfo.energySave = energySave;
            tInfo.comment = comment;
            tInfo.airBlow = airBlow;//50041
            tInfo.shapeSubCode = shapeSubCode;
            tInfo.SPXml = SPXml;
            tInfo.RealID = RealID;
            tInfo.FormingHeight = FormingHeight;
            tInfo.AssignSequence = AssignSequence.Clone();//34397 : assignsequence and toolinfo Copy
            tInfo.BrotherNum = 1;//50131
            tInfo.BrotherNum = brotherNum;
            tInfo.BrotherIDs = (ArrayList)this.brotherIDs.Clone();
            tInfo.SizeChanged = this.SizeChanged;
            //50324
            if (this.Marking != null)
            {
                tInfo.Marking = (MarkingInfo)this.Marking.Clone();
            }
            return tInfo;
        }

        public string GetSibblingRange()
        {
            // When UtilityFunction.CheckIsFenvilinMachine returns false, the range is its own
            // sibling. Otherwise A to F pair with L, G, H, I, J and K in that order, and the
            // mapping runs both ways, so C gives H and H gives C. Anything else, M included, gives
            // M.
            if (UtilityFunction.CheckIsFenvilinMachine() == false)
            {
                return range;
            }
            switch (this.range)
            {
                case "A":
                    return "L";

                case "B":
                    return "G";

                case "C":
                    return "H";

                case "D":
                    return "I";

                case "E":
                    return "J";

                case "F":
                    return "K";

                case "L":
                    return "A";

                case "G":
                    return "B";

                case "H":
                    return "C";

                case "I":
                    return "D";

                case "J":
                    return "E";

                case "K":
                    return "F";

                default:
                    return "M";
            }
        }

        public string GetAdapterRange()
        {
            // The adapter check comes first: without an adapter the own range is returned even
            // when the machine check is true. With an adapter, each letter and its sibling move to
            // the next of A to F, so A or L gives B, and F or K gives M, as does any unknown
            // letter. When the machine check is false, the own range is returned.
            if (AssignSequence.AdapterEnabled == true)
            {
                if (UtilityFunction.CheckIsFenvilinMachine() == false)
                {
                    return range;
                }
                switch (this.range)
                {
                    case "A":
                    case "L":
                        return ("B");

                    case "B":
                    case "G":
                        return ("C");

                    case "C":
                    case "H":
                        return ("D");

                    case "D":
                    case "I":
                        return ("E");

                    case "E":
                    case "J":
                        return ("F");

                    case "F":
                    case "K":
                        return ("M");
                    default:
                        return ("M");
                }
            }
            return this.range;
        }

        public string GetAdapterSibblingRange()
        {
            // With an adapter this pairing skips the machine check and differs from
            // GetSibblingRange: A to E pair with G to K, so A gives G here but L there. F, L, M
            // and unknown letters return the own range. Without an adapter it defers to
            // GetSibblingRange.
            if (AssignSequence.AdapterEnabled == true)
            {
                switch (this.range)
                {
                    case "A":
                        return ("G");

                    case "B":
                        return ("H");

                    case "C":
                        return ("I");

                    case "D":
                        return ("J");

                    case "E":
                        return ("K");

                    case "G":
                        return ("A");

                    case "H":
                        return ("B");

                    case "I":
                        return ("C");

                    case "J":
                        return ("D");

                    case "K":
                        return ("E");

                    default:
                        return this.range;
                }
            }
            return GetSibblingRange();
        }

        public bool MultiPath
        {

            get
            {
                // Non-SP shapes always report true. For SP, SE and TR, the first node read from
                // SPXml must carry a MultiPath attribute whose text System.Convert.ToBoolean
                // accepts, such as True or False. The XML is parsed again on every read, with
                // external resolution switched off.
                if (this.IsSP())
                {
                    StringReader sr = new StringReader(SPXml);
                    XmlTextReader reader = new XmlTextReader(sr);
                    reader.XmlResolver = null;
                    reader.Read();
                    reader.MoveToAttribute("MultiPath");
                    string str_MultiPath = reader.Value;
                    return System.Convert.ToBoolean(str_MultiPath);
                }
                else
                { 
                    return true;
                }


            }
        }
        // perimeter of the tool
        public double perimeter
        {
            get
            {
                double per = 0;
                // Shapes without a case here, such as BR, TP, CP and KI, give 0.
                switch (this.shape)
                {
                    case "RO"://40763
                        // Treats X as a diameter: X = 10 gives 31.42.
                        per = X * Math.PI;
                        break;
                    case "SQ"://40763
                        // Square of side X: X = 10 gives 40.
                        per = X * 4;
                        break;
                    case "RE":
                        // X = 20, Y = 10 gives 60.
                        per = (X + Y) * 2;
                        break;
                    case "OB":
                        // Two straight sides of X - Y plus two half circles of diameter Y: X = 20,
                        // Y = 10 gives 2 * (10 + 15.71) = 51.42.
                        per = (X - Y + Math.PI * Y / 2) * 2;
                        break;
                    case "DD":
                        double beta = Math.Acos(Y / X);
                        double larc = 2 * beta * X;
                        double line = X * Math.Sin(Math.PI / 2 - beta) * 2;
                        per = larc + line;
                        break;
                    case "SD":
                        // This local r is the ratio of Y to half of X, and it hides the field r
                        // within this case. Below 1, the formula treats X as a chord under an arc
                        // of height Y, with ry the radius from chord and height. Example: X = 10,
                        // Y = 2.5 gives ry 6.25, result 0.927, arc 11.59 and a perimeter of 21.59.
                        double r = Y / (X * 0.5);
                        double rx = X * 0.5;
                        double ry = 0;
                        if (r < 1)
                        {
                            ry = (Y * Y + 0.25 * X * X) / (2 * Y);
                            double result = Math.Acos((ry - Y) / ry);
                            double larc1 = result * 2 * ry;
                            double line1 = X;
                            per = larc1 + line1;
                        }
                        else
                        {
                            double result = Math.PI - Math.Acos((Y - 0.5 * X) / rx);
                            double larc1 = 2 * result * rx;
                            double line1 = rx * Math.Sin(Math.PI - result) * 2;
                            per = larc1 + line1;
                        }
                        break;
                    case "RR":
                        // Four sides each shortened by two corner radii, plus four quarter
                        // circles: X = 20, Y = 10, R = 2 gives 44 + 12.57 = 56.57.
                        per = 2 * (X + Y - 4 * R) + 2 * Math.PI * R;
                        break;
                    case "CR":
                        // Example with Y different from R: X = 20, Y = 5, R = 2 gives 4 * 10 + 8 *
                        // 3 + 2 * pi * 2 = 76.57.
                        if (Y != R)
                            per = (X - 2 * Y) * 4 + (Y - R) * 2 * 4 + R * Math.PI / 2 * 4;
                        else
                            per = (X - 2 * Y) * 4 + Y * Math.PI / 2 * 4;
                        break;
                    case "SP":
                    case "SE":
                    case "TR":
                        // A missing geometry string gives 0 before MultiPath would try to parse
                        // it.
                        if (SPXml == string.Empty || SPXml == null)
                            return 0;
                        // Multi-path tools use the bounding box from the first node's MinX, MaxX,
                        // MinY and MaxY, so a 30 by 20 box gives 100.
                        if (MultiPath == true)
                        {
                            StringReader smallSr = new StringReader(SPXml);
                            XmlTextReader smallReader = new XmlTextReader(smallSr);
                            smallReader.XmlResolver = null;
                            smallReader.Read();
                            double minX = 0;
                            double MaxX = 0;
                            double minY = 0;
                            double MaxY = 0;
                            minX = UtilityFunction.ToDouble(smallReader.GetAttribute("MinX"));
                            MaxX = UtilityFunction.ToDouble(smallReader.GetAttribute("MaxX"));
                            minY = UtilityFunction.ToDouble(smallReader.GetAttribute("MinY"));
                            MaxY = UtilityFunction.ToDouble(smallReader.GetAttribute("MaxY"));
                            per = 2 * ((MaxX - minX) + (MaxY - minY)); 
                        }
                        else
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.XmlResolver = null;
                            doc.LoadXml(SPXml);
                            per = 0;
                            // Sums every child of the root element, reading only the first child
                            // of each one; an empty child, as the SP XML writer leaves before a
                            // composite shape's edges, adds nothing.
                            foreach (XmlNode node in doc.FirstChild.ChildNodes)
                            {
                                if (node.ChildNodes.Count == 0) continue;
                                XmlNode childNode = node.ChildNodes[0];
                                // Element names are compared in upper case, so Line and LINE both
                                // match; any other name adds nothing.
                                switch (childNode.Name.ToUpper())
                                {
                                    case "LINE":
                                        XmlNode nodeStart = childNode.SelectSingleNode("Start");
                                        XmlNode nodeEnd = childNode.SelectSingleNode("End");

                                        double startX = UtilityFunction.ToDouble(nodeStart.Attributes["X"].Value);
                                        double startY = UtilityFunction.ToDouble(nodeStart.Attributes["Y"].Value);

                                        double endX = UtilityFunction.ToDouble(nodeEnd.Attributes["X"].Value);
                                        double endY = UtilityFunction.ToDouble(nodeEnd.Attributes["Y"].Value);

                                        per = per + Math.Sqrt((endX - startX) * (endX - startX) + (endY - startY) * (endY - startY));
                                        break;

                                    // The product is taken as absolute, so a negative sweep still
                                    // adds length: 1.5708 and radius 10 add 15.71.
                                    case "ARC":
                                        double angle = UtilityFunction.ToDouble(childNode.Attributes["SweepAngle"].Value);
                                        double aradius = UtilityFunction.ToDouble(childNode.Attributes["Radius"].Value);
                                        per = per + Math.Abs(angle * aradius);
                                        break;

                                    case "CIRCLE":
                                        double circleRadius = UtilityFunction.ToDouble(childNode.Attributes["Radius"].Value);
                                        per = per + 2 * Math.PI * circleRadius;
                                        break;
                                }
                            }
                        }
                        break;
                }
                return per;
            }
        }

        public void SetSP2Size()
        {
            // Takes the bounding box from the first node of SPXml, so MinX -5 and MaxX 15 set X to
            // 20. Forming shapes, SE and KI among them, keep their Y, and R is set to 0. Writing
            // through the properties raises SizeChanged whenever a value differs.
            using (StringReader sr = new StringReader(SPXml))
            {
                XmlTextReader reader = new XmlTextReader(sr);
                reader.XmlResolver = null;
                reader.Read();
                double minX = 0;
                double MaxX = 0;
                double minY = 0;
                double MaxY = 0;
                minX = UtilityFunction.ToDouble(reader.GetAttribute("MinX"));
                MaxX = UtilityFunction.ToDouble(reader.GetAttribute("MaxX"));
                minY = UtilityFunction.ToDouble(reader.GetAttribute("MinY"));
                MaxY = UtilityFunction.ToDouble(reader.GetAttribute("MaxY"));

                X = (MaxX - minX);//Ext 34327
                if (IsForming() == false)
                {
                    Y = (MaxY - minY);
                }
                R = 0;
            }
        }

        public string AngleListString
        {
            get
            {
                // Skips entries whose text is empty and ends every kept entry with a bar: angles 0
                // and 90 give 0|90|, and an empty list gives an empty string.
                string s = "";
                for (int i = 0; i < AssignSequence.Angles.Count; i++)
                {
                    if (AssignSequence.Angles[i].ToString() != "")
                    {
                        s = s + AssignSequence.Angles[i].ToString() + "|";
                    }
                }
                return s;
            }
        }

        public string ClearListString
        {
            get
            {
                // Always starts with 0| before the stored clearances, so clearances 0.1 and 0.2
                // give 0|0.1|0.2|, and an empty list gives 0|.
                string s = "0|";
                for (int i = 0; i < AssignSequence.Clearances.Count; i++)
                {
                    if (AssignSequence.Clearances[i].ToString() != "")
                    {
                        s = s + AssignSequence.Clearances[i].ToString() + "|";
                    }
                }
                return s;
            }
        }

        public bool SizeChanged
        {
            set
            {
                _SizeChanged = value;
            }
            get
            {
                return _SizeChanged;
            }
        }

        /// <summary>
        /// Get nest tool type
        /// </summary>
        ///34433:Check Condition For Nesting and Slot3 Info
        public int NestingToolType
        {
            get
            {
                // A Nesting or Slot3 subcode counts only when AssignSequence.SheetSaver is above
                // 0; otherwise, and for every other subcode, the type is Normal.
                if (SubCode == "Nesting" && AssignSequence.SheetSaver > 0)
                {
                    return (int)PathWorkType.Nesting;
                }
                else if (SubCode == "Slot3" && AssignSequence.SheetSaver > 0)
                {
                    return (int)PathWorkType.Slot3;
                }
                return (int)PathWorkType.Normal;
            }
        }

        /// <summary>
        /// MCode
        /// </summary>
        public int MCode
        {
            get
            {
                return _MCode;
            }
            set
            {
                _MCode = value;
            }
        }

        /// <summary>
        /// Second Mcode
        /// </summary>
        public int MCode2
        {
            get
            {
                return _MCode2;
            }
            set
            {
                _MCode2 = value;
            }
        }

        /// <summary>
        /// Axis Speed
        /// </summary>
        public int AxisSpeed
        {
            get
            {
                return _AxisSpeed;
            }
            set
            {
                _AxisSpeed = value;
            }
        }
        private bool DblCmp(double a, double b)
        {
            // Scales the gap by 10000 and truncates toward zero, so gaps below 0.0001 count as
            // equal: 1.00005 against 1.0 gives 0 and true, while 1.0002 against 1.0 gives 2 and
            // false.
            int diff = (int)(System.Math.Abs(a - b) * 10000);
            if (diff == 0)
            {
                return true;//same
            }
            else
            {
                return false;//change
            }
        }

        public bool BeSameTool(ToolInformation tInfo)
        {
            if (this == tInfo)
            {
                return true;
            }
            ToolInformation source = this;
            // For SP-like shapes and KI, a name match alone decides. Only tInfo's name is trimmed
            // in this test; the later name check trims both.
            if (tInfo.IsSP() || tInfo.Shape == "KI")
            {
                if (tInfo.Name.Trim() == source.Name)
                {
                    //40772 need for sp tool name is unique
                    return true;
                }
            }
            // Every other path requires equal trimmed names, unlike BeSameTool2.
            if (tInfo.Name.Trim() != source.Name.Trim())
            {
                return false;
            }
            if (tInfo.Shape == source.Shape && SubCodeCompare(tInfo.SubCode, source.SubCode) == true) //34399
            {
                // The range may match directly or through tInfo's sibling range, so when the
                // machine check is true, a tool in L matches this tool in A.
                if ((tInfo.Range == source.Range) || (tInfo.GetSibblingRange() == source.Range))
                {
                    // Dimensions are compared with DblCmp to four decimals; shapes not listed in
                    // this switch never match.
                    switch (source.Shape)
                    {
                        case "RO":
                        case "SQ": //40763
                            if (DblCmp(tInfo.X, source.X) == true)
                            {
                                return true;
                            }
                            break;

                        case "BR":
                        case "TP":
                        case "CP":
                            if (DblCmp(tInfo.X, source.X) && DblCmp(tInfo.Y, source.Y))
                            {
                                return true;
                            }
                            break;

                        case "RE":
                        case "OB":
                        case "DD":
                        case "SD":
                            if (DblCmp(tInfo.X, source.X) && DblCmp(tInfo.Y, source.Y))
                            {
                                return true;
                            }
                            break;

                        case "RR":
                        case "CR":
                            if (DblCmp(tInfo.X, source.X) && DblCmp(tInfo.Y, source.Y) && DblCmp(tInfo.R, source.R))
                            {
                                return true;
                            }
                            break;

                        case "SP":
                        case "SE":
                        case "TR":
                        case "KI":
                            // The names already matched above, so these shapes match once shape,
                            // subcode and range agree.
                            if (tInfo.Name.Trim() == source.Name.Trim())
                            {
                                return true;
                            }
                            break;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Same steps as BeSameTool but without the name requirement. Two RO tools named
        /// differently, both with X = 10 in the same range, match here but not in BeSameTool.
        /// SP-like shapes and KI match on shape, subcode and range alone, whatever their names.
        /// </summary>
        public bool BeSameTool2(ToolInformation tInfo)
        {
            if (this == tInfo)
            {
                return true;
            }
            ToolInformation source = this;
            if (tInfo.IsSP() || tInfo.Shape == "KI")
            {
                if (tInfo.Name.Trim() == source.Name)//40772 need for sp tool name is unique
                {
                    return true;
                }
            }
            // Shape and subcode must agree, with an empty subcode and "Normal" counting as the same.
            if ((tInfo.Shape == source.Shape) &&
                (SubCodeCompare(tInfo.SubCode, source.SubCode) == true))//34399
            {
                if ((tInfo.Range == source.Range) || (tInfo.GetSibblingRange() == source.Range))
                {
                    switch (source.Shape)
                    {
                        case "RO":
                        case "SQ":// 40763
                            if (DblCmp(tInfo.X, source.X) == true)
                            {
                                return true;
                            }
                            break;

                        case "BR":
                        case "TP":
                        case "CP":
                            if (DblCmp(tInfo.X, source.X) && DblCmp(tInfo.Y, source.Y))
                            {
                                return true;
                            }
                            break;

                        case "RE":
                        case "OB":
                        case "DD":
                        case "SD":
                            if (DblCmp(tInfo.X, source.X) && DblCmp(tInfo.Y, source.Y))
                            {
                                return true;
                            }
                            break;

                        case "RR":
                        case "CR":
                            if (DblCmp(tInfo.X, source.X) && DblCmp(tInfo.Y, source.Y) && DblCmp(tInfo.R, source.R))
                            {
                                return true;
                            }
                            break;

                        case "SP":
                        case "SE":
                        case "TR":
                        case "KI":
                            //40755 : SP2 by tool name in same station
                            return true;
                    }

                }

            }
            return false;
        }
        /// <summary>
        /// For subcode compare, if subcode 
        /// </summary>
        /// <param name="Code1">subcode1</param>
        /// <param name="Code2">subcode2</param>
        /// <returns>same or not</returns>
        public bool SubCodeCompare(string Code1, string Code2)
        {
            // Exact, case-sensitive match, except that an empty string and Normal count as equal.
            // Null is not treated as empty, so null against Normal gives false.
            if (Code1 == Code2)
            {
                return true;
            }
            if (Code1 == "" && Code2 == "Normal")
            {
                return true;
            }
            if (Code1 == "Normal" && Code2 == "")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts null; Clone then leaves the copy with its own new MarkingInfo.
        /// </summary>
        public MarkingInfo Marking
        {
            set
            {
                _MarkingInfo = value;
            }
            get
            {
                return _MarkingInfo;
            }
        }

        public void UpdateMarkingXml()
        {
        }
        public void AddClearance(double clearance)
        {  
            // Values already present are ignored. With zero entries the value is appended;
            // otherwise it fills the first entry whose text is empty. It appends only when none is
            // empty, except at exactly five entries, where a full list drops the value. Example:
            // 0.1, empty, 0.3 plus 0.2 gives 0.1, 0.2, 0.3.
            if (!addInfo.Clearances.Contains(clearance))
            {
                int nCount = addInfo.Clearances.Count;
                switch (nCount)
                {
                    case 0:
                        addInfo.Clearances.Add(clearance);
                        break;
                   
                    case 5:
                        for (int i = 0; i < addInfo.Clearances.Count; i++)
                        {
                            if (addInfo.Clearances[i].ToString() == "")
                            {
                                addInfo.Clearances[i] = clearance;
                                break;
                            }
                        }
                       
                        break;

                    default:
                        bool bAddNew = true;
                        for (int i = 0; i < addInfo.Clearances.Count; i++)
                        {
                            if (addInfo.Clearances[i].ToString() == "")
                            {
                                addInfo.Clearances[i] = clearance;
                                bAddNew = false;
                                break;
                            }
                        }
                        if (bAddNew == true)
                        {
                            addInfo.Clearances.Add(clearance);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// True only for the exact, case-sensitive codes B20 and B6.
        /// </summary>
        public static bool IsSPCMCode(string codeName)
        {
            if (codeName == "B20")
                return true;
            if (codeName == "B6")
                return true;
            return false;
        }
        /// <summary>
        /// Whether the tool has an angle
        /// </summary>
        /// <returns></returns>
        public bool HasToolAngle()
        {
            if (addInfo != null && addInfo.Angles != null && addInfo.Angles.Count != 0)
            {
                double d;
                for (int i = 0; i < addInfo.Angles.Count; i++)
                {
                    object o = addInfo.Angles[i];
                    try
                    {
                        d = System.Convert.ToDouble(o);
                        return true;
                    }
                    catch
                    { }
                }
            }
            return false;
        }
    }
}
