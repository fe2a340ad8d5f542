/*
 * Turns one special-tool geometry record into drawable primitives measured in millimetres.
 * GetSptoolShapeInfo reads the record's type code and drops any code GetEdgeType does not name.
 * For pin, circle, linear, arc and codes 3 and 14 it appends point, circle, line or arc entries to
 * list_SptoolShapeInfo. It scales positions and lengths from inches by 25.4. The four-sided shapes
 * are built from corners whose polar angles come from GetAngle; each angle is then offset by the
 * record's rotation. Entries pile up across calls, since nothing here clears the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;



namespace PRIRALIA.DataModel.DataStructure
{
    /// <summary>
    /// list_SptoolShapeInfo starts empty in the constructor and collects the primitives of every
    /// GetSptoolShapeInfo call on this instance.
    /// </summary>
    public class SptoolShapeInfo
    {
        public SptoolShapeInfo()
        {
            list_SptoolShapeInfo = new List<OneSptoolShapeInfo>();
        }

        /// <summary>
        /// Which fields matter depends on type. A "point" uses StartX/StartY, a "circle" uses
        /// Center and Radius, a "line" uses Start and End, and an "arc" uses Center, Radius and the
        /// three angles.
        /// </summary>
        public class OneSptoolShapeInfo
        {
            public OneSptoolShapeInfo()
            {
                type = "";
                StartX = 0;
                StartY = 0;
                EndX = 0;
                EndY = 0;
                CenterX = 0;
                CenterY = 0;
                StartAng = 0;
                SweepAng = 0;
                Radius = 0;
                EndAng = 0;
            }
            public double StartX;
            public double StartY;
            public double EndX;
            public double EndY;
            public double CenterX;
            public double CenterY;
            public double StartAng;
            public double SweepAng;
            public double Radius;
            public double EndAng;
            public string type = "";
        };
        //数据
        public List<OneSptoolShapeInfo> list_SptoolShapeInfo;

        /// <summary>
        /// spFilepath is marshalled as an ANSI string; the ref parameters receive values written by
        /// the native function, so callers pass variables, not constants.
        /// </summary>
        [DllImport("OldFWIO.dll", EntryPoint = "OpenSpecialToolFile")]
        public static extern int OpenSpecialToolFile([MarshalAs(UnmanagedType.LPStr)]string spFilepath,
                ref int OpenSucess, ref float stationSize, ref float toolSize, ref float dimX, ref float dimY, ref float dimZ,
                ref int nKeyCount, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5, ref float a6
                , ref int nDieCount, ref float d1, ref float d2, ref float d3, ref float d4, ref float d5, ref float d6,
                ref float deadZoneX, ref float deadZoneY, string flag);
        /// <summary>
        /// Reports through ref floats the type code, origin and four parameters of the shape at
        /// atIndex.
        /// </summary>
        [DllImport("OldFWIO.dll", EntryPoint = "GetShapeAt")]
        public static extern void GetShapeAt(int atIndex, ref int shapeType, ref float originX, ref float originY, ref float parm0, ref float parm1, ref float parm2, ref float parm3);

        /// <summary>
        /// Returns the polar angle of (x, y) in radians, in the range [0, 2π). Axis cases are
        /// handled first, which keeps Atan(y / x) from dividing by zero.
        /// </summary>
        double GetAngle(double x, double y)
        {
            double ang = 0.0;
            // y within 1e-5 of zero gives 0 for positive x and π otherwise; the origin itself
            // therefore yields π.
            if (Math.Abs(y) < 1e-5)
            {
                if (x > 0)
                {
                    return ang = 0;
                }
                else
                {
                    return ang = Math.PI;
                }
            }
            else if (Math.Abs(x) < 1e-5)
            {
                if (y >= 0)
                {
                    return ang = Math.PI / 2;
                }
                else
                {
                    return ang = Math.PI * 1.5;
                }
            }
            // Atan alone gives only (-π/2, π/2), so the sign of y picks the half-plane. For
            // example, (-1, 1) gives -π/4, corrected to 3π/4, while (-1, -1) gives π/4, corrected
            // to 5π/4.
            ang = Math.Atan(y / x);
            if (y > 0)
            {
                if (ang > 0)
                {
                    return ang;
                }
                else
                {
                    ang = Math.PI + ang;
                }
            }
            else
            {
                if (ang > 0)
                {
                    ang = Math.PI + ang;
                }
                else
                {
                    ang = 2 * Math.PI + ang;
                }
            }
            return ang;
        }
        /// <summary>
        /// Maps native type codes to names and returns "" for any code not listed;
        /// GetSptoolShapeInfo uses only the empty/non-empty result as a gate.
        /// </summary>
        private string GetEdgeType(int EdgeType)
        {
            switch (EdgeType)
            {
                case 1: //FORM_TOOL_CIRCLE
                    return "Circle";
                case 4: //FORM_TOOL_LINEAR
                    return "Line";
                case 5: //FORM_TOOL_ARC
                    return "ARC";
                case 6: //FORM_TOOL_OBROUND
                    return "OBROUND";
                case 15: //FORM_TOOL_SINGLED
                    return "SINGLED";
                case 16: //FORM_TOOL_DOUBLED
                    return "DOUBLED";
                case 21: //FORM_TOOL_TRIANGLE
                    return "TRIANGLE";
                case 20: //FORM_TOOL_RCRECT
                    return "RCRECT";
                case 25:
                    return "ELLIPSE";
                case 17: //FORM_TOOL_PIN
                    return "PIN";
                case 2:
                    return "RADSLOT"; //徑向槽
                case 3:
                    return "Line";
                case 11:
                    return "Grid";
                case 14:
                    return "Line";
            }
            return "";
        }

        /// <summary>
        /// Coordinates arrive already in millimetres; only the four end values and the "line" type
        /// are set.
        /// </summary>
        OneSptoolShapeInfo CreatLine(double sX, double sY, double eX, double eY)
        {
            OneSptoolShapeInfo info = new OneSptoolShapeInfo();
            info.StartX = sX;
            info.StartY = sY;
            info.EndX = eX;
            info.EndY = eY;
            info.type = "line";
            return info;
        }
        /// <summary>
        /// endangle is stored as given and is not checked against startangle plus sweepangle.
        /// </summary>
        OneSptoolShapeInfo CreateArc(double centerX, double centerY, double radius,
            double startangle, double endangle, double sweepangle)
        {
            OneSptoolShapeInfo oneinfo = new OneSptoolShapeInfo();
            oneinfo.CenterX = centerX;
            oneinfo.CenterY = centerY;
            oneinfo.Radius = radius;
            oneinfo.StartAng = startangle;
            oneinfo.SweepAng = sweepangle;
            oneinfo.EndAng = endangle;
            oneinfo.type = "arc";
            return oneinfo;
        }

        /// <summary>
        /// Appends the primitives of one record to list_SptoolShapeInfo and returns true on every
        /// path, including codes that add nothing.
        /// </summary>
        public bool GetSptoolShapeInfo(CGeometryClass pSptoolInfo)
        {
            // Applied to positions and lengths but never to angles; e.g. an origin of 0.5 in
            // becomes 12.7 mm.
            double inchToMm = 25.4;
            // Used only by the single-primitive cases; the four-line cases build their entries
            // with CreatLine instead.
            OneSptoolShapeInfo info = new OneSptoolShapeInfo();//成员
            int nShapeType = pSptoolInfo.m_cType;
            // Codes that GetEdgeType does not map are skipped here.
            if (GetEdgeType(nShapeType).Trim()=="")
            {
                return true;
            }
            // Scratch corner values: first local offsets for angle lookup, then overwritten with
            // rotated, scaled positions.
            double s1x = 0, s1y = 0, s2x = 0, s2y = 0;
            double e1x = 0, e1y = 0, e2x = 0, e2y = 0;
            double eX = 0, eY = 0;
            switch (pSptoolInfo.m_cType)
            {
                case 17:						// FORM_TOOL_PIN 针形模具
                    info.StartX = pSptoolInfo.m_fOriginX * inchToMm;
                    info.StartY = pSptoolInfo.m_fOriginY * inchToMm;
                    info.type = "point";
                    list_SptoolShapeInfo.Add(info);
                    break;
                case 1:						// FORM_TOOL_CIRCLE圆形
                    info.CenterX = pSptoolInfo.m_fOriginX * inchToMm;
                    info.CenterY = pSptoolInfo.m_fOriginY * inchToMm;
                    info.Radius = pSptoolInfo[0] * inchToMm; //*半径
                    info.type = "circle";
                    list_SptoolShapeInfo.Add(info);
                    break;

                case 11:						// FORM_TOOL_GRID  网格

                    // Grid passes the name check but adds no primitive.
                    break;

                case 4:                        // FORM_TOOL_LINEAR线性

                    info.StartX = pSptoolInfo.m_fOriginX * inchToMm;
                    info.StartY = pSptoolInfo.m_fOriginY * inchToMm;
                    // [0] and [1] are offsets from the origin in inches. For example, origin (1,
                    // 2) with offsets (0.5, 0) gives a line from (25.4, 50.8) to (38.1, 50.8) mm.
                    info.EndX = (pSptoolInfo.m_fOriginX + pSptoolInfo[0]) * inchToMm;
                    info.EndY = (pSptoolInfo.m_fOriginY + pSptoolInfo[1]) * inchToMm;
                    info.type = "line";
                    list_SptoolShapeInfo.Add(info);
                    break;

                case 5:							// FORM_TOOL_ARC  弧
                    info.CenterX = pSptoolInfo.m_fOriginX * inchToMm;
                    info.CenterY = pSptoolInfo.m_fOriginY * inchToMm;
                    info.Radius = pSptoolInfo[0] * inchToMm;
                    // Angles are copied unscaled and EndAng is start plus sweep; e.g. 0.5 and 1.0
                    // give 1.5.
                    info.StartAng = pSptoolInfo[1];
                    info.SweepAng = pSptoolInfo[2];
                    info.EndAng = pSptoolInfo[1] + pSptoolInfo[2];
                    info.type = "arc";
                    list_SptoolShapeInfo.Add(info);
                    break;

                case 3:						// FORM_TOOL_RADSLOT 径向槽
                    // Treats [0] as width and [1] as height of a rectangle whose corner sits at
                    // the origin; rectdiff is the distance to the far corner. For width 3 and
                    // height 4, rectdiff is 5.
                    double rectdiff = Math.Sqrt(pSptoolInfo[0] * pSptoolInfo[0] + pSptoolInfo[1] * pSptoolInfo[1]);
                    s1x = 0d;
                    s1y = 0d;
                    s2x = 0d;
                    s2y = pSptoolInfo[1];
                    e1x = pSptoolInfo[0];
                    e1y = pSptoolInfo[1];
                    e2x = pSptoolInfo[0];
                    e2y = 0d;
                    eX = 0d;
                    eY = 0d;
                    // For width 3 and height 4, the corner angles are a1 = π/2, a2 ≈ 0.927 and a3
                    // = 0.
                    double a1 = GetAngle(s2x, s2y);
                    double a2 = GetAngle(e1x, e1y);
                    double a3 = GetAngle(e2x, e2y);
                    // Each corner is rebuilt as origin plus radius times the direction of its
                    // angle plus the rotation [2], then scaled. Abs keeps the radius positive
                    // because any sign is already carried by the angle.
                    s1x = pSptoolInfo.m_fOriginX * inchToMm;
                    s1y = pSptoolInfo.m_fOriginY * inchToMm;
                    s2x = (pSptoolInfo.m_fOriginX + Math.Abs(pSptoolInfo[1]) * Math.Cos(a1 + pSptoolInfo[2])) * inchToMm;
                    s2y = (pSptoolInfo.m_fOriginY + Math.Abs(pSptoolInfo[1]) * Math.Sin(a1 + pSptoolInfo[2])) * inchToMm;
                    e1x = (pSptoolInfo.m_fOriginX + rectdiff * Math.Cos(a2 + pSptoolInfo[2])) * inchToMm;
                    e1y = (pSptoolInfo.m_fOriginY + rectdiff * Math.Sin(a2 + pSptoolInfo[2])) * inchToMm;
                    eX = (pSptoolInfo.m_fOriginX + Math.Abs(pSptoolInfo[0]) * Math.Cos(a3 + pSptoolInfo[2])) * inchToMm;
                    eY = (pSptoolInfo.m_fOriginY + Math.Abs(pSptoolInfo[0]) * Math.Sin(a3 + pSptoolInfo[2])) * inchToMm;
                    // Four lines close the outline: origin, then (0, h), then (w, h), then (w, 0),
                    // then back to the origin, all before rotation.
                    list_SptoolShapeInfo.Add(this.CreatLine(s1x, s1y, s2x, s2y));
                    list_SptoolShapeInfo.Add(this.CreatLine(s2x, s2y, e1x, e1y));
                    list_SptoolShapeInfo.Add(this.CreatLine(e1x, e1y, eX, eY));
                    list_SptoolShapeInfo.Add(this.CreatLine(eX, eY, s1x, s1y));
                    break;

                case 14:                        // FORM_TOOL_OBROUND   矩形

                    // Here the rectangle is centred on the origin, and rectdiff2 is its
                    // half-diagonal. For width 4 and height 2, rectdiff2 ≈ 2.236; the corner (-2,
                    // -1) has angle ≈ 3.605 rad and maps back to (-2, -1) when the rotation is 0.
                    double rectdiff2 = Math.Sqrt(pSptoolInfo[0] * pSptoolInfo[0] + pSptoolInfo[1] * pSptoolInfo[1]) / 2;
                    s1x = -pSptoolInfo[0] / 2;
                    s1y = -pSptoolInfo[1] / 2;
                    s2x = pSptoolInfo[0] / 2;
                    s2y = -pSptoolInfo[1] / 2;
                    e1x = pSptoolInfo[0] / 2;
                    e1y = pSptoolInfo[1] / 2;
                    e2x = -pSptoolInfo[0] / 2;
                    // eY holds the top-left corner's y and pairs with e2x; e2y plays no part in
                    // this case.
                    eY = pSptoolInfo[1] / 2;
                    double ao1 = GetAngle(s1x, s1y);
                    double ao2 = GetAngle(e1x, e1y);
                    double ao3 = GetAngle(s2x, s2y);
                    double ao4 = GetAngle(e2x, eY);
                    s1x = (pSptoolInfo.m_fOriginX + (rectdiff2 * Math.Cos(ao1 + pSptoolInfo[2]))) * inchToMm;
                    s1y = (pSptoolInfo.m_fOriginY + (rectdiff2 * Math.Sin(ao1 + pSptoolInfo[2]))) * inchToMm;
                    s2x = (pSptoolInfo.m_fOriginX + (rectdiff2 * Math.Cos(ao3 + pSptoolInfo[2]))) * inchToMm;
                    s2y = (pSptoolInfo.m_fOriginY + (rectdiff2 * Math.Sin(ao3 + pSptoolInfo[2]))) * inchToMm;
                    e1x = (pSptoolInfo.m_fOriginX + (rectdiff2 * Math.Cos(ao2 + pSptoolInfo[2]))) * inchToMm;
                    e1y = (pSptoolInfo.m_fOriginY + (rectdiff2 * Math.Sin(ao2 + pSptoolInfo[2]))) * inchToMm;
                    e2x = (pSptoolInfo.m_fOriginX + (rectdiff2 * Math.Cos(ao4 + pSptoolInfo[2]))) * inchToMm;
                    eY = (pSptoolInfo.m_fOriginY + (rectdiff2 * Math.Sin(ao4 + pSptoolInfo[2]))) * inchToMm;
                    // Lines run bottom-left, bottom-right, top-right, top-left and back,
                    // counter-clockwise before rotation.
                    list_SptoolShapeInfo.Add(this.CreatLine(s1x, s1y, s2x, s2y));
                    list_SptoolShapeInfo.Add(this.CreatLine(s2x, s2y, e1x, e1y));
                    list_SptoolShapeInfo.Add(this.CreatLine(e1x, e1y, e2x, eY));
                    list_SptoolShapeInfo.Add(this.CreatLine(e2x, eY, s1x, s1y));
                    break;
                // Named codes without a case here, such as 2, 6 or 20, fall through and add
                // nothing.
                default:
                    break;
            }
            return true;
        }

    }
}
