/*
 * Builds and holds the outline of a tool shape as a list of line, arc and circle elements, then
 * measures and draws it. A shape comes from one of three sources. The first is an XML node read
 * as-is. The second is a shape code with sizes X, Y and R, which Init scales by _inch and turns
 * into fixed geometry around the origin. The third, for codes SP, SE and TR, is custom elements
 * from an XML string or a SptoolShapeInfo list, which Sort then chains into closed loops. Sort
 * runs DeleteRepeat first and rewrites _loopIndex, so LoopIndexs reports more than one loop only
 * after it has run. GetAxisAlignedBox and both DrawShape overloads read the finished list, and the
 * drawing methods also use _centerX and _centerY to move the shape's punch point onto a given
 * panel position.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using PRIRALIA.CommonUtilLib.General;
using PRIRALIA.CommonUtilLib.Win32;

namespace PRIRALIA.DataModel.DataStructure {
    public class TShape {
        /// <summary>
        /// Tolerance for treating two endpoints as the same in Sort and DeleteRepeat. X and Y are
        /// tested separately, so (0, 0) and (0.00005, 0.00009) match while (0, 0) and (0.0002, 0)
        /// do not.
        /// </summary>
        private const double DETECT_ERROR = 0.0001;
        /// <summary>
        /// Scale factor that Init multiplies into every size, coordinate and radius it reads, but
        /// never into angles. The constructors without an inch argument pass this same value, and
        /// the XmlNode constructor never applies it.
        /// </summary>
        public double _inch = 0.03937007874015748;
        /// <summary>
        /// Ordered outline elements. Sort may reorder them and call Inverse on some, and the
        /// drawing and bounding-box methods skip null entries.
        /// </summary>
        private List<ShapeElement> _shapeList = new List<ShapeElement>();
        /// <summary>
        /// Punch position read from PunchX/PunchY. The built-in codes and the SptoolShapeInfo path
        /// leave it at 0, 0, and only the DrawShape methods use it.
        /// </summary>
        private double _centerX;
        private double _centerY;
        /// <summary>
        /// Start index, in Shapes, of each closed loop: a built-in shape is one loop from index 0;
        /// Sort finds the loops of the others.
        /// </summary>
        private List<int> _loopIndex = new List<int>() { 0 };

        /// <summary>
        /// Returns the live list itself, so changes made by a caller show up in drawing and in the
        /// bounding box.
        /// </summary>
        public List<ShapeElement> Shapes {
            get {
                return _shapeList;
            }
        }

        /// <summary>
        /// Returns the live list. It holds just 0 until Sort finds further loops.
        /// </summary>
        public List<int> LoopIndexs
        {
            get { return _loopIndex; }
        }

        /// <summary>
        /// True only when there are at least two elements, every one is a TCircle, and each circle
        /// after the first passes IsNoRelated against the first one. Later circles are never
        /// compared with each other, and an empty shape or a single circle gives false.
        /// </summary>
        public bool IsMultiplyCircle
        {
            get
            {
                if (_shapeList.Count <= 1)
                {
                    return false;
                }
                foreach (ShapeElement se in _shapeList)
                {
                    if (!(se is TCircle))
                    {
                        return false;
                    }
                }
                TCircle TopCircle = _shapeList[0] as TCircle;
                for (Int32 i = 1; i < _shapeList.Count; i++)
                {
                    TCircle tempCircle = _shapeList[i] as TCircle;
                    if (!TopCircle.IsNoRelated(tempCircle))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Reads elements straight from an XML node with no scaling and no Sort, so _loopIndex
        /// stays { 0 } and _inch keeps its default. A null node gives an empty shape centred at 0,
        /// 0. Each child's first child names the element type, compared through ToUpper so case
        /// does not matter, and unknown types are skipped.
        /// </summary>
        public TShape(XmlNode xmlShape) {
            if (xmlShape == null) {
                return;
            }
            // double.Parse uses the current culture, so the attribute text must follow its number
            // format. A missing attribute throws before anything is added.
            _centerX = double.Parse(xmlShape.Attributes["PunchX"].Value);
            _centerY = double.Parse(xmlShape.Attributes["PunchY"].Value);
            foreach (XmlNode xn in xmlShape) {
                switch (xn.FirstChild.Name.ToUpper()) {
                    case "LINE": {
                            double startX = 0;
                            double startY = 0;
                            double endX = 0;
                            double endY = 0;
                            // A missing Start or End child leaves that endpoint at 0, 0. Other
                            // child names are ignored.
                            foreach (XmlNode xnInner in xn.FirstChild.ChildNodes) {
                                switch (xnInner.Name) {
                                    case "Start": {
                                            startX = double.Parse(xnInner.Attributes["X"].Value);
                                            startY = double.Parse(xnInner.Attributes["Y"].Value);
                                        }
                                        break;
                                    case "End": {
                                            endX = double.Parse(xnInner.Attributes["X"].Value);
                                            endY = double.Parse(xnInner.Attributes["Y"].Value);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // Each LINE entry adds one TLine, even when neither Start nor End was
                            // found.
                            _shapeList.Add(new TLine(startX, startY, endX, endY));
                        }
                        break;
                    case "ARC": {
                            XmlNode center = xn.FirstChild.SelectSingleNode("Center");
                            double centerX = double.Parse(center.Attributes["X"].Value);
                            double centerY = double.Parse(center.Attributes["Y"].Value);
                            // Angles are passed to TArc unchanged, in whatever unit the XML holds.
                            double startAngle = double.Parse(xn.FirstChild.Attributes["StartAngle"].Value);
                            double sweepangle = double.Parse(xn.FirstChild.Attributes["SweepAngle"].Value);
                            double radius = double.Parse(xn.FirstChild.Attributes["Radius"].Value);
                            _shapeList.Add(new TArc(centerX, centerY, radius, startAngle, sweepangle)); ;
                        }
                        break;
                    case "CIRCLE": {
                            XmlNode center = xn.FirstChild.SelectSingleNode("Center");
                            double centerX = double.Parse(center.Attributes["X"].Value);
                            double centerY = double.Parse(center.Attributes["Y"].Value);
                            double radius = double.Parse(xn.FirstChild.Attributes["Radius"].Value);
                            _shapeList.Add(new TCircle(centerX, centerY, radius));
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the default scale factor; Init handles the shape codes.
        /// </summary>
        public TShape(string Shape, double X, double Y, double R, string ShapeXml) {
            Init(0.03937007874015748, Shape, X, Y, R, ShapeXml);
        }

        /// <summary>
        /// Turns a shape code into elements around the origin. X, Y and R are scaled by inch first,
        /// so every size below is already scaled; only KI and the CP crosses use fixed numbers
        /// instead. An unknown code, or SP/SE/TR with a blank ShapeXml, leaves the list empty.
        /// Built-in codes are not passed through Sort, so each keeps its listed order and
        /// _loopIndex keeps its single 0.
        /// </summary>
        private void Init(double inch, string Shape, double X, double Y, double R, string ShapeXml) {
            _inch = inch;
            _centerX = 0;
            _centerY = 0;
            X *= _inch;
            Y *= _inch;
            R *= _inch;
            switch (Shape) {
                case "RE":
                // Rectangle X wide and Y high, drawn as four lines that run counter-clockwise from
                // the bottom-left corner, each starting where the previous one ends. For X = 10
                // and Y = 4 the corners are (±5, ±2). SQ copies X into Y to make a square.
                case "SQ": {
                        if (Shape == "SQ") {
                            Y = X;
                        }
                        _shapeList.Add(new TLine(X * -0.5, Y * -0.5, X * 0.5, Y * -0.5));
                        _shapeList.Add(new TLine(X * 0.5, Y * -0.5, X * 0.5, Y * 0.5));
                        _shapeList.Add(new TLine(X * 0.5, Y * 0.5, X * -0.5, Y * 0.5));
                        _shapeList.Add(new TLine(X * -0.5, Y * 0.5, X * -0.5, Y * -0.5));
                    }
                    break;
                case "RO": {
                        // Circle of diameter X centred on the origin.
                        _shapeList.Add(new TCircle(0, 0, X * 0.5));
                    }
                    break;
                case "OB": {
                        // Obround X long and Y high, with straight sides at y = ±Y/2 and two
                        // half-circle ends of radius Y/2 centred at x = ±(X - Y)/2. Arc angles are
                        // in radians: the right end starts at 3π/2 and sweeps π up to the top. For
                        // X = 30 and Y = 10 the lines run from x = -10 to 10 and the arcs have
                        // radius 5 about (±10, 0).
                        _shapeList.Add(new TLine(X * -0.5 + Y * 0.5, Y * -0.5, X * 0.5 - Y * 0.5, Y * -0.5));
                        _shapeList.Add(new TArc(X * 0.5 - Y * 0.5, 0, Y * 0.5, Math.PI * 3 / 2, Math.PI));
                        _shapeList.Add(new TLine(X * 0.5 - Y * 0.5, Y * 0.5, X * -0.5 + Y * 0.5, Y * 0.5));
                        _shapeList.Add(new TArc(X * -0.5 + Y * 0.5, 0, Y * 0.5, Math.PI * 0.5, Math.PI));
                    }
                    break;
                case "RR": {
                        // Rectangle with corners rounded by R. Each edge is shortened by R at both
                        // ends, and a quarter arc with sweep π/2 fills each corner, in
                        // counter-clockwise order. For X = 20, Y = 10 and R = 2 the bottom line
                        // runs from (-8, -5) to (8, -5), and the first arc is centred at (8, -3),
                        // starting at 3π/2 and ending at (10, -3), where the right edge begins.
                        _shapeList.Add(new TLine(X * -0.5 + R, Y * -0.5, X * 0.5 - R, Y * -0.5));
                        _shapeList.Add(new TArc(X * 0.5 - R, Y * -0.5 + R, R, Math.PI * 3 / 2, Math.PI * 0.5));
                        _shapeList.Add(new TLine(X * 0.5, Y * -0.5 + R, X * 0.5, Y * 0.5 - R));
                        _shapeList.Add(new TArc(X * 0.5 - R, Y * 0.5 - R, R, 0, Math.PI * 0.5));
                        _shapeList.Add(new TLine(X * 0.5 - R, Y * 0.5, X * -0.5 + R, Y * 0.5));
                        _shapeList.Add(new TArc(X * -0.5 + R, Y * 0.5 - R, R, Math.PI * 0.5, Math.PI * 0.5));
                        _shapeList.Add(new TLine(X * -0.5, Y * 0.5 - R, X * -0.5, Y * -0.5 + R));
                        _shapeList.Add(new TArc(X * -0.5 + R, Y * -0.5 + R, R, Math.PI, Math.PI * 0.5));
                    }
                    break;
                case "CP":
                    // The cross markers use a fixed size of ±5 and ignore X, so they do not scale
                    // with _inch. Y == 1, before the scaling above, draws a diagonal cross. Any
                    // other Y draws an upright one.
                    if (Y / _inch == 1) {
                        _shapeList.Add(new TLine(-5, -5, 5, 5));
                        _shapeList.Add(new TLine(-5, 5, 5, -5));
                    }
                    else {
                        _shapeList.Add(new TLine(0, -5, 0, 5));
                        _shapeList.Add(new TLine(-5, 0, 5, 0));
                    }
                    break;
                case "TP":
                    // Circle of diameter X with a vertical and a horizontal diameter drawn across
                    // it.
                    _shapeList.Add(new TCircle(0, 0, X * 0.5));
                    _shapeList.Add(new TLine(0, X * 0.5, 0, X * -0.5));
                    _shapeList.Add(new TLine(X * -0.5, 0, X * 0.5, 0));
                    break;
                case "BR": {
                        // Two concentric circles of radius 0.5X and 0.4X around an equilateral
                        // triangle whose corners lie 0.38X from the centre.
                        _shapeList.Add(new TCircle(0, 0, X * 0.5));
                        _shapeList.Add(new TCircle(0, 0, X * 0.4));
                        double length = 0.38;
                        // Y == 0 puts the triangle's point at the bottom (corners at 30°, 150° and
                        // 270°). Any other Y mirrors it so the point is at the top. For X = 10 and
                        // Y = 0 the corners are about (-3.29, 1.9), (3.29, 1.9) and (0, -3.8).
                        if (Y == 0) {
                            _shapeList.Add(new TLine(X * -1 * length * Math.Cos(Math.PI * 30 / 180), X * length * Math.Sin(Math.PI * 30 / 180),
                                 X * length * Math.Cos(Math.PI * 30 / 180), X * length * Math.Sin(Math.PI * 30 / 180)));
                            _shapeList.Add(new TLine(X * length * Math.Cos(Math.PI * 30 / 180), X * length * Math.Sin(Math.PI * 30 / 180),
                                0, X * -1 * length));
                            _shapeList.Add(new TLine(0, X * -1 * length, X * -1 * length * Math.Cos(Math.PI * 30 / 180),
                                X * length * Math.Sin(Math.PI * 30 / 180)));
                        }
                        else {
                            _shapeList.Add(new TLine(X * -1 * length * Math.Cos(Math.PI * 30 / 180), X * -1 * length * Math.Sin(Math.PI * 30 / 180),
                                 X * length * Math.Cos(Math.PI * 30 / 180), X * -1 * length * Math.Sin(Math.PI * 30 / 180)));
                            _shapeList.Add(new TLine(X * length * Math.Cos(Math.PI * 30 / 180), X * -1 * length * Math.Sin(Math.PI * 30 / 180),
                                0, X * length));
                            _shapeList.Add(new TLine(0, X * length, X * -1 * length * Math.Cos(Math.PI * 30 / 180),
                                X * -1 * length * Math.Sin(Math.PI * 30 / 180)));
                        }
                    }
                    break;
                case "SD": {
                        // A circle of diameter X cut off by a horizontal chord Y above its bottom
                        // edge. With r = X/2 the chord lies at y = Y - r and cos d = (Y - r)/r.
                        // The arc starts at π/2 - d and sweeps clockwise (a negative sweep) by 2π
                        // - 2d, round the bottom, to the other end of the chord. For X = 10 and Y
                        // = 8: cos d = 0.6, d ≈ 0.927, and the chord runs from (-4, 3) to (4, 3).
                        // A Y outside 0 to X makes Math.Acos return NaN.
                        double d = Math.Acos((Y - 0.5 * X) / (0.5 * X));
                        _shapeList.Add(new TArc(0, 0, X * 0.5, Math.PI * 0.5 - d, -Math.PI * 2 + d * 2));
                        _shapeList.Add(new TLine(X * -0.5 * Math.Sin(d), Y - X * 0.5, X * 0.5 * Math.Sin(d), Y - X * 0.5));
                    }
                    break;
                case "DD": {
                        // A circle of diameter X with two flats Y apart, at y = ±Y/2, where cos d
                        // = Y/X. The right arc starts at -π/2 + d and the left at π/2 + d, each
                        // sweeping π - 2d from one flat to the other. For X = 10 and Y = 6: d ≈
                        // 0.927, the flats run from x = -4 to 4, the right arc starts at (4, -3)
                        // and the left at (-4, 3). Elements are listed arc, line, arc, line, and
                        // both lines run left to right.
                        double d = Math.Acos(Y / X);
                        _shapeList.Add(new TArc(0, 0, X * 0.5, -Math.PI * 0.5 + d, Math.PI - d * 2));
                        _shapeList.Add(new TLine(X * -0.5 * Math.Sin(d), Y * -0.5, X * 0.5 * Math.Sin(d), Y * -0.5));
                        _shapeList.Add(new TArc(0, 0, X * 0.5, Math.PI * 0.5 + d, Math.PI - d * 2));
                        _shapeList.Add(new TLine(X * -0.5 * Math.Sin(d), Y * 0.5, X * 0.5 * Math.Sin(d), Y * 0.5));
                    }
                    break;
                case "CR": {
                        // A cross: a square X wide, using only X for both directions, with a Y by
                        // Y notch cut from each corner and the notch's inner corner rounded by a
                        // quarter arc of radius R. Around each corner the outline goes: arm edge,
                        // a vertical run of Y - R, the arc, a horizontal run of Y - R, then the
                        // next arm edge. For X = 20, Y = 5 and R = 2, the bottom edge runs from
                        // (-5, -10) to (5, -10), the run goes up to (5, -7), the arc is centred at
                        // (7, -7), and the run out ends at (10, -5).
                        _shapeList.Add(new TLine(X * -0.5 + Y, X * -0.5, X * 0.5 - Y, X * -0.5));
                        // When Y equals R the straight runs would have zero length, so they are
                        // left out and the arc meets the arm edges directly.
                        if (Y != R) {
                            _shapeList.Add(new TLine(X * 0.5 - Y, X * -0.5, X * 0.5 - Y, X * -0.5 + Y - R));
                        }
                        // This arc sweeps from π/2 to π, so it runs from the start of the
                        // horizontal run back to the end of the vertical run, against the
                        // direction of the lines around it. This shape is not passed through Sort.
                        _shapeList.Add(new TArc(X * 0.5 - Y + R, X * -0.5 + Y - R, R, Math.PI * 0.5, Math.PI * 0.5));
                        if (Y != R) {
                            _shapeList.Add(new TLine(X * 0.5 - Y + R, X * -0.5 + Y, X * 0.5, X * -0.5 + Y));
                        }
                        // The right arm's outer edge runs the full height between the notches,
                        // from y = -X/2 + Y to X/2 - Y.
                        _shapeList.Add(new TLine(X * 0.5, X * -0.5 + Y, X * 0.5, X * 0.5 - Y));
                        if (Y != R) {
                            _shapeList.Add(new TLine(X * 0.5, X * 0.5 - Y, X * 0.5 - Y + R, X * 0.5 - Y));
                        }
                        _shapeList.Add(new TArc(X * 0.5 - Y + R, X * 0.5 - Y + R, R, Math.PI, Math.PI * 0.5));
                        if (Y != R) {
                            _shapeList.Add(new TLine(X * 0.5 - Y, X * 0.5 - Y + R, X * 0.5 - Y, X * 0.5));
                        }
                        _shapeList.Add(new TLine(X * 0.5 - Y, X * 0.5, X * -0.5 + Y, X * 0.5));
                        if (Y != R) {
                            _shapeList.Add(new TLine(X * -0.5 + Y, X * 0.5, X * -0.5 + Y, X * 0.5 - Y + R));
                        }
                        _shapeList.Add(new TArc(X * -0.5 + Y - R, X * 0.5 - Y + R, R, -Math.PI * 0.5, Math.PI * 0.5));
                        if (Y != R) {
                            _shapeList.Add(new TLine(X * -0.5 + Y - R, X * 0.5 - Y, X * -0.5, X * 0.5 - Y));
                        }
                        _shapeList.Add(new TLine(X * -0.5, X * 0.5 - Y, X * -0.5, X * -0.5 + Y));
                        if (Y != R) {
                            _shapeList.Add(new TLine(X * -0.5, X * -0.5 + Y, X * -0.5 + Y - R, X * -0.5 + Y));
                        }
                        _shapeList.Add(new TArc(X * -0.5 + Y - R, X * -0.5 + Y - R, R, 0, Math.PI * 0.5));
                        if (Y != R) {
                            _shapeList.Add(new TLine(X * -0.5 + Y, X * -0.5 + Y - R, X * -0.5 + Y, X * -0.5));
                        }
                    }
                    break;
                case "SP":
                case "SE":
                case "TR": {
                        // A null or blank ShapeXml leaves the shape empty and skips Sort. Unlike
                        // the XmlNode constructor, this path scales the punch point and every
                        // coordinate and radius by _inch, while angles stay as read. Children with
                        // no inner element are skipped. LoadXml throws on malformed text.
                        if (ShapeXml != null && ShapeXml.Trim() != "") {
                            XmlDocument shapeDoc = new XmlDocument();
                            shapeDoc.LoadXml(ShapeXml);
                            XmlNode xmlShape = shapeDoc.DocumentElement;
                            _centerX = double.Parse(xmlShape.Attributes["PunchX"].Value) * _inch;
                            _centerY = double.Parse(xmlShape.Attributes["PunchY"].Value) * _inch;
                            foreach (XmlNode xn in xmlShape) {
                                if (xn.FirstChild == null) {
                                    continue;
                                }
                                switch (xn.FirstChild.Name.ToUpper()) {
                                    case "LINE": {
                                            double startX = 0;
                                            double startY = 0;
                                            double endX = 0;
                                            double endY = 0;
                                            foreach (XmlNode xnInner in xn.FirstChild.ChildNodes) {
                                                switch (xnInner.Name) {
                                                    case "Start": {
                                                            startX = double.Parse(xnInner.Attributes["X"].Value) * _inch;
                                                            startY = double.Parse(xnInner.Attributes["Y"].Value) * _inch;
                                                        }
                                                        break;
                                                    case "End": {
                                                            endX = double.Parse(xnInner.Attributes["X"].Value) * _inch;
                                                            endY = double.Parse(xnInner.Attributes["Y"].Value) * _inch;
                                                        }
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                            _shapeList.Add(new TLine(startX, startY, endX, endY));
                                        }
                                        break;
                                    case "ARC": {

                                            XmlNode center = xn.FirstChild.SelectSingleNode("Center");
                                            double centerX = double.Parse(center.Attributes["X"].Value) * _inch;
                                            double centerY = double.Parse(center.Attributes["Y"].Value) * _inch;
                                            double startAngle = double.Parse(xn.FirstChild.Attributes["StartAngle"].Value);
                                            double sweepangle = double.Parse(xn.FirstChild.Attributes["SweepAngle"].Value);
                                            double radius = double.Parse(xn.FirstChild.Attributes["Radius"].Value) * _inch;
                                            _shapeList.Add(new TArc(centerX, centerY, radius, startAngle, sweepangle)); ;
                                        }
                                        break;
                                    case "CIRCLE": {
                                            XmlNode center = xn.FirstChild.SelectSingleNode("Center");
                                            double centerX = double.Parse(center.Attributes["X"].Value) * _inch;
                                            double centerY = double.Parse(center.Attributes["Y"].Value) * _inch;
                                            double radius = double.Parse(xn.FirstChild.Attributes["Radius"].Value) * _inch;
                                            _shapeList.Add(new TCircle(centerX, centerY, radius));
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // Chains the custom elements into loops and fills _loopIndex; the
                            // built-in codes above do not run this.
                            Sort();
                        }
                    }
                    break;
                case "KI": {
                        // Fixed-size figure that ignores X, Y, R and the scale factor. It draws a
                        // vertical line at x = -12 from y = -20 to 20 and one at x = 9 (24 ×
                        // 0.375), each with short horizontal ticks at its ends. It also draws two
                        // diagonals from (0, ±20) to (-12, 0), with ±1 ticks at (0, ±20).
                        double d_KinH = 24;
                        double d_KinW = 40;
                        _shapeList.Add(new TLine(d_KinH * -0.5, d_KinW * -0.5, d_KinH * -0.5, d_KinW * 0.5));
                        _shapeList.Add(new TLine(d_KinH * -0.5 - 1, d_KinW * -0.5, d_KinH * -0.5 + 1, d_KinW * -0.5));
                        _shapeList.Add(new TLine(d_KinH * -0.5 - 1, d_KinW * 0.5, d_KinH * -0.5 + 1, d_KinW * 0.5));
                        _shapeList.Add(new TLine(0, d_KinW * 0.5, d_KinH * -0.5, 0));
                        _shapeList.Add(new TLine(-1, d_KinW * 0.5, 1, d_KinW * 0.5));
                        _shapeList.Add(new TLine(0, d_KinW * -0.5, d_KinH * -0.5, 0));
                        _shapeList.Add(new TLine(-1, d_KinW * -0.5, 1, d_KinW * -0.5));
                        _shapeList.Add(new TLine(d_KinH * 0.375, d_KinW * -0.5, d_KinH * 0.375, d_KinW * 0.5));
                        _shapeList.Add(new TLine(d_KinH * 0.375 - 2, d_KinW * -0.5, d_KinH * 0.375 + 2, d_KinW * -0.5));
                        _shapeList.Add(new TLine(d_KinH * 0.375 - 2, d_KinW * 0.5, d_KinH * 0.375 + 2, d_KinW * 0.5));
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same as the string constructor above, but with a caller-chosen scale factor.
        /// </summary>
        public TShape(double inch, string Shape, double X, double Y, double R, string ShapeXml) {
            Init(inch, Shape, X, Y, R, ShapeXml);
        }

        /// <summary>
        /// 得到最小轴对齐包围盒
        /// </summary>
        /// <param name="minX">左边线</param>
        /// <param name="minY">下边线</param>
        /// <param name="maxX">右边线</param>
        /// <param name="maxY">上边线</param>
        public void GetAxisAlignedBox(out double minX, out double minY, out double maxX, out double maxY) {
            // All four outputs are 0 for an empty shape. Otherwise each element adds one candidate
            // per side: a line adds its endpoints in sorted order, an arc adds whatever
            // GetLimitPoint reports, and a circle adds its centre ± radius. Other element types
            // and null entries add nothing. The box is in the shape's own coordinates and is not
            // moved by the punch point.
            minX = 0;
            minY = 0;
            maxX = 0;
            maxY = 0;
            if (_shapeList.Count == 0) {
                return;
            }
            List<double> listMaxX = new List<double>();
            List<double> listMinX = new List<double>();
            List<double> listMaxY = new List<double>();
            List<double> listMinY = new List<double>();
            TArc tempArc = null;
            TLine tempLine = null;
            TCircle tempCircle = null;
            double arcMinX, arcMinY, arcMaxX, arcMaxY;
            foreach (ShapeElement se in _shapeList) {
                if (se != null) {
                    if (se is TLine) {
                        tempLine = se as TLine;
                        if (tempLine.StartX < tempLine.EndX) {
                            listMinX.Add(tempLine.StartX);
                            listMaxX.Add(tempLine.EndX);
                        }
                        else {
                            listMaxX.Add(tempLine.StartX);
                            listMinX.Add(tempLine.EndX);
                        }
                        if (tempLine.StartY < tempLine.EndY) {
                            listMinY.Add(tempLine.StartY);
                            listMaxY.Add(tempLine.EndY);
                        }
                        else {
                            listMaxY.Add(tempLine.StartY);
                            listMinY.Add(tempLine.EndY);
                        }
                    }
                    else if (se is TArc) {
                        tempArc = se as TArc;
                        tempArc.GetLimitPoint(out arcMinX, out arcMinY, out arcMaxX, out arcMaxY);
                        listMinX.Add(arcMinX);
                        listMaxX.Add(arcMaxX);
                        listMaxY.Add(arcMaxY);
                        listMinY.Add(arcMinY);
                    }
                    else if (se is TCircle) {
                        tempCircle = se as TCircle;
                        listMinX.Add(tempCircle._centerX - tempCircle._radius);
                        listMaxX.Add(tempCircle._centerX + tempCircle._radius);
                        listMaxY.Add(tempCircle._centerY + tempCircle._radius);
                        listMinY.Add(tempCircle._centerY - tempCircle._radius);
                    }
                }
            }
            // Sorting each list ascending and taking the first of each min list and the last of
            // each max list gives the overall extremes. For the 10 × 4 rectangle the result is
            // minX = -5, minY = -2, maxX = 5, maxY = 2.
            listMinX.Sort();
            listMaxX.Sort();
            listMaxY.Sort();
            listMinY.Sort();
            minX = listMinX[0];
            minY = listMinY[0];
            maxX = listMaxX[listMaxX.Count - 1];
            maxY = listMaxY[listMaxY.Count - 1];
        }

        /// <summary>
        /// Reorders elements in place into head-to-tail chains and records where each closed chain
        /// starts. After DeleteRepeat it walks i from 0 to count - 2. If element i ends at the
        /// start of the current chain (startPos), that chain is closed and i + 1 begins a new one.
        /// Otherwise it looks for a successor at i + 1: a start matching i's end is kept, a
        /// matching end gets Inverse, and any other element is moved to the back of the list and
        /// the next one is tried.
        /// </summary>
        public void Sort() {
            DeleteRepeat();
            // count is read after DeleteRepeat, so the indices below match the shortened list.
            int count = _shapeList.Count;
            // _loopIndex is reset only when there is something to index; an empty list keeps its
            // old entries.
            if (count > 0) {
                _loopIndex.Clear();
                _loopIndex.Add(0);
            }
            if (count <= 1) {
                return;
            }
            //reference index
            int refIndex = 1;
            int startPos = 0;
            // The last element is never tested for closing its chain, because the walk only places
            // elements up to index count - 1.
            for (int i = 0; i < count - 1; i++) {
                if (Math.Abs(_shapeList[startPos].StartX - _shapeList[i].EndX) <= DETECT_ERROR &&
                     Math.Abs(_shapeList[startPos].StartY - _shapeList[i].EndY) <= DETECT_ERROR) {
                    if (i < count - 1) {
                        startPos = i + 1;
                        _loopIndex.Add(startPos);
                    }
                    continue;
                }
                // k counts the candidates tried for slot i + 1. Once i + k reaches count - 1,
                // every remaining element has been looked at, so the one now at i + 1 stays there
                // unmatched and the walk goes on from it. Trace: take A (0,0)→(1,0), C (1,1)→(0,0)
                // and B (1,0)→(1,1). At i = 0, C is moved to the back and B then matches. At i =
                // 1, C's start matches B's end. The result is A, B, C with _loopIndex = { 0 }.
                int k = 0;
                do {
                    refIndex = i + 1;
                    k++;
                    if (Math.Abs(_shapeList[i].EndX - _shapeList[refIndex].StartX) <= DETECT_ERROR &&
                         Math.Abs(_shapeList[i].EndY - _shapeList[refIndex].StartY) <= DETECT_ERROR) {
                        break;
                    }
                    if (Math.Abs(_shapeList[i].EndX - _shapeList[refIndex].EndX) <= DETECT_ERROR &&
                         Math.Abs(_shapeList[i].EndY - _shapeList[refIndex].EndY) <= DETECT_ERROR) {
                        // An element whose end, rather than its start, meets the end of element i
                        // gets Inverse and is accepted at i + 1.
                        _shapeList[refIndex].Inverse();
                        break;
                    }
                    if (i + k == count - 1) {
                        break;
                    }

                    // Moving the rejected candidate to the back shifts the next untried one into i
                    // + 1 without changing count.
                    ShapeElement candidate = _shapeList[refIndex];
                    _shapeList.RemoveAt(refIndex);
                    _shapeList.Add(candidate);
                } while (true);
            }
        }

        /// <summary>
        /// Removes an element whose start and end both match those of the next element still in
        /// the list, wrapping from the last to the first, so one of a set of copies stays. It also
        /// removes any non-circle element whose start equals its end, which has zero length. The
        /// comparison runs over a snapshot, so removals do not shift the indices being tested. With
        /// fewer than two elements the list is left unchanged.
        /// </summary>
        private void DeleteRepeat() {
            int count = _shapeList.Count;
            if (count < 2) {
                return;
            }
            List<ShapeElement> list = new List<ShapeElement>();
            list.AddRange(_shapeList);
            // Take two identical lines A and A2. At i = 0, A matches A2 and is removed. At i = 1,
            // the wrapped neighbour A is no longer in _shapeList, so A2 is kept. Without the
            // Contains check both copies would go.
            int neighborIndex = 0;
            for (int i = 0; i < count; i++) {
                neighborIndex = (i + 1) % count;
                if (_shapeList.Contains(list[neighborIndex]) &&
                    Math.Abs(list[i].StartX - list[neighborIndex].StartX) <= DETECT_ERROR &&
                    Math.Abs(list[i].StartY - list[neighborIndex].StartY) <= DETECT_ERROR &&
                    Math.Abs(list[i].EndX - list[neighborIndex].EndX) <= DETECT_ERROR &&
                    Math.Abs(list[i].EndY - list[neighborIndex].EndY) <= DETECT_ERROR) {
                    _shapeList.Remove(list[i]);
                    continue;
                }
                // TCircle is exempt from this test, so a circle is never removed as zero length.
                if (!(list[i] is TCircle) && Math.Abs(list[i].StartX - list[i].EndX) <= DETECT_ERROR &&
                        Math.Abs(list[i].StartY - list[i].EndY) <= DETECT_ERROR) {
                    _shapeList.Remove(list[i]);
                    continue;
                }
            }
        }

        /// <summary>
        /// 绘制自身
        /// </summary>
        /// <param name="gdi">设备</param>
        /// <param name="g">绘图句柄</param>
        /// <param name="location">panel上的位置</param>
        public void DrawShape(GDIXOR gdi, Graphics g, Point location) {
            // The punch point is converted to view coordinates, and its difference from location
            // is passed to every element, so the punch point lands on location and the rest keeps
            // its offset from it. If the punch point maps to (40, 30) and location is (100, 80),
            // each element is drawn shifted by (60, 50). InitPenAndBrush runs before the elements
            // draw and gdi.Dispose(g) after them, on every call.
            Point tempPutPos = gdi.ConvertToView(_centerX, _centerY);
            Int32 wDeltaX = location.X - tempPutPos.X;
            Int32 wDeltaY = location.Y - tempPutPos.Y;
            gdi.InitPenAndBrush(g);
            foreach (ShapeElement se in _shapeList) {
                if (se != null) {
                    se.DrawShape(gdi, g, wDeltaX, wDeltaY);
                }
            }
            gdi.Dispose(g);
        }

        /// <summary>
        /// 自绘
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pen"></param>
        /// <param name="scalar"></param>
        /// <param name="viewHeight"></param>
        /// <param name="location"></param>
        public void DrawShape(Graphics g, Pen pen, double scalar, double viewHeight, Point location) {
            // Same placement as the GDIXOR overload, but the view point comes from
            // UtilityFunction.WordToView with scalar and viewHeight and is truncated toward zero
            // by the Int32 cast. The caller's pen is used, and nothing is set up or disposed here.
            PointF tempPutPos = UtilityFunction.WordToView(_centerX, _centerY, scalar, viewHeight);
            Int32 wDeltaX = location.X - (Int32)tempPutPos.X;
            Int32 wDeltaY = location.Y - (Int32)tempPutPos.Y;
            foreach (ShapeElement se in _shapeList) {
                if (se != null) {
                    se.DrawShape(g, pen, scalar, viewHeight, wDeltaX, wDeltaY);
                }
            }
        }

        /// <summary>
        /// Builds from SptoolShapeInfo lists instead of XML, with the default scale factor.
        /// </summary>
        public TShape(String Shape, double X, double Y, double R, List<SptoolShapeInfo> list_sptoolshape)
        {
            _shapeList.Clear();
            Init(0.03937007874015748, Shape, X, Y, R, list_sptoolshape);
        }
        /// <summary>
        /// Same as the overload above, with a caller-chosen scale factor.
        /// </summary>
        public TShape(double inch, String Shape, double X, double Y, double R, List<SptoolShapeInfo> list_sptoolshape)
        {
            _shapeList.Clear();
            Init(inch, Shape, X, Y, R, list_sptoolshape);
        }
        /// <summary>
        /// Same shape codes and geometry as the ShapeXml overload; only SP, SE and TR differ,
        /// reading elements from list_sptoolshape instead of XML. On every path of this overload
        /// the punch point stays at 0, 0, and built-in shapes are not sorted.
        /// </summary>
        private void Init(double inch, String Shape, double X, double Y, double R, List<SptoolShapeInfo> list_sptoolshape)
        {
            _inch = inch;
            _centerX = 0;
            _centerY = 0;
            X *= _inch;
            Y *= _inch;
            R *= _inch;
            switch (Shape)
            {
                case "RE":
                case "SQ":
                    {
                        if (Shape == "SQ")
                        {
                            Y = X;
                        }
                        // Same counter-clockwise rectangle. For SQ with X = 6 the corners are (±3,
                        // ±3).
                        _shapeList.Add(new TLine(X * -0.5, Y * -0.5, X * 0.5, Y * -0.5));
                        _shapeList.Add(new TLine(X * 0.5, Y * -0.5, X * 0.5, Y * 0.5));
                        _shapeList.Add(new TLine(X * 0.5, Y * 0.5, X * -0.5, Y * 0.5));
                        _shapeList.Add(new TLine(X * -0.5, Y * 0.5, X * -0.5, Y * -0.5));
                    }
                    break;
                case "RO":
                    {
                        _shapeList.Add(new TCircle(0, 0, X * 0.5));
                    }
                    break;
                case "OB":
                    {
                        // Same obround. For X = 20 and Y = 8 the straight sides run from x = -6 to
                        // 6 at y = ±4, and the end arcs have radius 4 about (±6, 0).
                        _shapeList.Add(new TLine(X * -0.5 + Y * 0.5, Y * -0.5, X * 0.5 - Y * 0.5, Y * -0.5));
                        _shapeList.Add(new TArc(X * 0.5 - Y * 0.5, 0, Y * 0.5, Math.PI * 3 / 2, Math.PI));
                        _shapeList.Add(new TLine(X * 0.5 - Y * 0.5, Y * 0.5, X * -0.5 + Y * 0.5, Y * 0.5));
                        _shapeList.Add(new TArc(X * -0.5 + Y * 0.5, 0, Y * 0.5, Math.PI * 0.5, Math.PI));
                    }
                    break;
                case "RR":
                    {
                        // Same rounded rectangle. R = 0 still adds four arcs, each of radius 0,
                        // between the plain edges.
                        _shapeList.Add(new TLine(X * -0.5 + R, Y * -0.5, X * 0.5 - R, Y * -0.5));
                        _shapeList.Add(new TArc(X * 0.5 - R, Y * -0.5 + R, R, Math.PI * 3 / 2, Math.PI * 0.5));
                        _shapeList.Add(new TLine(X * 0.5, Y * -0.5 + R, X * 0.5, Y * 0.5 - R));
                        _shapeList.Add(new TArc(X * 0.5 - R, Y * 0.5 - R, R, 0, Math.PI * 0.5));
                        _shapeList.Add(new TLine(X * 0.5 - R, Y * 0.5, X * -0.5 + R, Y * 0.5));
                        _shapeList.Add(new TArc(X * -0.5 + R, Y * 0.5 - R, R, Math.PI * 0.5, Math.PI * 0.5));
                        _shapeList.Add(new TLine(X * -0.5, Y * 0.5 - R, X * -0.5, Y * -0.5 + R));
                        _shapeList.Add(new TArc(X * -0.5 + R, Y * -0.5 + R, R, Math.PI, Math.PI * 0.5));
                    }
                    break;
                case "CP":
                    if (Y / _inch == 1)
                    {
                        _shapeList.Add(new TLine(-5, -5, 5, 5));
                        _shapeList.Add(new TLine(-5, 5, 5, -5));
                    }
                    else
                    {
                        _shapeList.Add(new TLine(0, -5, 0, 5));
                        _shapeList.Add(new TLine(-5, 0, 5, 0));
                    }
                    break;
                case "TP":
                    _shapeList.Add(new TCircle(0, 0, X * 0.5));
                    _shapeList.Add(new TLine(0, X * 0.5, 0, X * -0.5));
                    _shapeList.Add(new TLine(X * -0.5, 0, X * 0.5, 0));
                    break;
                case "BR":
                    {
                        // Same rings and triangle. The Y == 0 test again picks the triangle with
                        // its point at the bottom.
                        _shapeList.Add(new TCircle(0, 0, X * 0.5));
                        _shapeList.Add(new TCircle(0, 0, X * 0.4));
                        double length = 0.38;
                        if (Y == 0)
                        {
                            _shapeList.Add(new TLine(X * -1 * length * Math.Cos(Math.PI * 30 / 180), X * length * Math.Sin(Math.PI * 30 / 180),
                                 X * length * Math.Cos(Math.PI * 30 / 180), X * length * Math.Sin(Math.PI * 30 / 180)));
                            _shapeList.Add(new TLine(X * length * Math.Cos(Math.PI * 30 / 180), X * length * Math.Sin(Math.PI * 30 / 180),
                                0, X * -1 * length));
                            _shapeList.Add(new TLine(0, X * -1 * length, X * -1 * length * Math.Cos(Math.PI * 30 / 180),
                                X * length * Math.Sin(Math.PI * 30 / 180)));
                        }
                        else
                        {
                            _shapeList.Add(new TLine(X * -1 * length * Math.Cos(Math.PI * 30 / 180), X * -1 * length * Math.Sin(Math.PI * 30 / 180),
                                 X * length * Math.Cos(Math.PI * 30 / 180), X * -1 * length * Math.Sin(Math.PI * 30 / 180)));
                            _shapeList.Add(new TLine(X * length * Math.Cos(Math.PI * 30 / 180), X * -1 * length * Math.Sin(Math.PI * 30 / 180),
                                0, X * length));
                            _shapeList.Add(new TLine(0, X * length, X * -1 * length * Math.Cos(Math.PI * 30 / 180),
                                X * -1 * length * Math.Sin(Math.PI * 30 / 180)));
                        }
                    }
                    break;
                case "SD":
                    {
                        // Same chord cut. Y = X gives d = 0: the chord shrinks to a point at the
                        // top and the arc sweeps the full -2π.
                        double d = Math.Acos((Y - 0.5 * X) / (0.5 * X));
                        _shapeList.Add(new TArc(0, 0, X * 0.5, Math.PI * 0.5 - d, -Math.PI * 2 + d * 2));
                        _shapeList.Add(new TLine(X * -0.5 * Math.Sin(d), Y - X * 0.5, X * 0.5 * Math.Sin(d), Y - X * 0.5));
                    }
                    break;
                case "DD":
                    {
                        // Same double flat. Y = X gives d = 0: both arcs become half circles, and
                        // the flats shrink to points at the top and bottom.
                        double d = Math.Acos(Y / X);
                        _shapeList.Add(new TArc(0, 0, X * 0.5, -Math.PI * 0.5 + d, Math.PI - d * 2));
                        _shapeList.Add(new TLine(X * -0.5 * Math.Sin(d), Y * -0.5, X * 0.5 * Math.Sin(d), Y * -0.5));
                        _shapeList.Add(new TArc(0, 0, X * 0.5, Math.PI * 0.5 + d, Math.PI - d * 2));
                        _shapeList.Add(new TLine(X * -0.5 * Math.Sin(d), Y * 0.5, X * 0.5 * Math.Sin(d), Y * 0.5));
                    }
                    break;
                case "CR":
                    {
                        // Same notched cross, with the short runs again skipped when Y equals R.
                        _shapeList.Add(new TLine(X * -0.5 + Y, X * -0.5, X * 0.5 - Y, X * -0.5));
                        if (Y != R)
                        {
                            _shapeList.Add(new TLine(X * 0.5 - Y, X * -0.5, X * 0.5 - Y, X * -0.5 + Y - R));
                        }
                        _shapeList.Add(new TArc(X * 0.5 - Y + R, X * -0.5 + Y - R, R, Math.PI * 0.5, Math.PI * 0.5));
                        if (Y != R)
                        {
                            _shapeList.Add(new TLine(X * 0.5 - Y + R, X * -0.5 + Y, X * 0.5, X * -0.5 + Y));
                        }
                        _shapeList.Add(new TLine(X * 0.5, X * -0.5 + Y, X * 0.5, X * 0.5 - Y));
                        if (Y != R)
                        {
                            _shapeList.Add(new TLine(X * 0.5, X * 0.5 - Y, X * 0.5 - Y + R, X * 0.5 - Y));
                        }
                        _shapeList.Add(new TArc(X * 0.5 - Y + R, X * 0.5 - Y + R, R, Math.PI, Math.PI * 0.5));
                        if (Y != R)
                        {
                            _shapeList.Add(new TLine(X * 0.5 - Y, X * 0.5 - Y + R, X * 0.5 - Y, X * 0.5));
                        }
                        _shapeList.Add(new TLine(X * 0.5 - Y, X * 0.5, X * -0.5 + Y, X * 0.5));
                        if (Y != R)
                        {
                            _shapeList.Add(new TLine(X * -0.5 + Y, X * 0.5, X * -0.5 + Y, X * 0.5 - Y + R));
                        }
                        _shapeList.Add(new TArc(X * -0.5 + Y - R, X * 0.5 - Y + R, R, -Math.PI * 0.5, Math.PI * 0.5));
                        if (Y != R)
                        {
                            _shapeList.Add(new TLine(X * -0.5 + Y - R, X * 0.5 - Y, X * -0.5, X * 0.5 - Y));
                        }
                        _shapeList.Add(new TLine(X * -0.5, X * 0.5 - Y, X * -0.5, X * -0.5 + Y));
                        if (Y != R)
                        {
                            _shapeList.Add(new TLine(X * -0.5, X * -0.5 + Y, X * -0.5 + Y - R, X * -0.5 + Y));
                        }
                        _shapeList.Add(new TArc(X * -0.5 + Y - R, X * -0.5 + Y - R, R, 0, Math.PI * 0.5));
                        if (Y != R)
                        {
                            _shapeList.Add(new TLine(X * -0.5 + Y, X * -0.5 + Y - R, X * -0.5 + Y, X * -0.5));
                        }
                    }
                    break;
                case "SP":
                case "SE":
                case "TR":
                    {
                        // Every SptoolShapeInfo contributes all its inner entries in order. Type
                        // names must be exactly "line", "arc" or "circle" in lower case, and
                        // anything else is skipped. Coordinates and radii are scaled by _inch,
                        // angles are not.
                        foreach (SptoolShapeInfo ssi in list_sptoolshape)
                        {
                            foreach (SptoolShapeInfo.OneSptoolShapeInfo o_ssi in ssi.list_SptoolShapeInfo)
                            {
                                switch (o_ssi.type)
                                {
                                    case "line":
                                        {
                                            double startX = 0;
                                            double startY = 0;
                                            double endX = 0;
                                            double endY = 0;
                                            startX = o_ssi.StartX * _inch;
                                            startY = o_ssi.StartY * _inch;
                                            endX = o_ssi.EndX * _inch;
                                            endY = o_ssi.EndY * _inch;
                                            _shapeList.Add(new TLine(startX, startY, endX, endY));
                                        }
                                        break;
                                    case "arc":
                                        {
                                            double centerX = o_ssi.CenterX * _inch;
                                            double centerY = o_ssi.CenterY * _inch;
                                            double startAngle = o_ssi.StartAng;
                                            double sweepangle = o_ssi.SweepAng;
                                            double radius = o_ssi.Radius * _inch;
                                            _shapeList.Add(new TArc(centerX, centerY, radius, startAngle, sweepangle)); ;
                                        }
                                        break;
                                    case "circle":
                                        {
                                            double centerX = o_ssi.CenterX * _inch;
                                            double centerY = o_ssi.CenterY * _inch;
                                            double radius = o_ssi.Radius * _inch;
                                            _shapeList.Add(new TCircle(centerX, centerY, radius));
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        // Sort runs even when the lists yield nothing; a fresh shape then keeps
                        // _loopIndex as { 0 }.
                        Sort();
                    }
                    break;
                case "KI":
                    {
                        // Same fixed-size figure as in the ShapeXml overload, unaffected by X, Y,
                        // R or the scale factor.
                        double d_KinH = 24;
                        double d_KinW = 40;
                        _shapeList.Add(new TLine(d_KinH * -0.5, d_KinW * -0.5, d_KinH * -0.5, d_KinW * 0.5));
                        _shapeList.Add(new TLine(d_KinH * -0.5 - 1, d_KinW * -0.5, d_KinH * -0.5 + 1, d_KinW * -0.5));
                        _shapeList.Add(new TLine(d_KinH * -0.5 - 1, d_KinW * 0.5, d_KinH * -0.5 + 1, d_KinW * 0.5));
                        _shapeList.Add(new TLine(0, d_KinW * 0.5, d_KinH * -0.5, 0));
                        _shapeList.Add(new TLine(-1, d_KinW * 0.5, 1, d_KinW * 0.5));
                        _shapeList.Add(new TLine(0, d_KinW * -0.5, d_KinH * -0.5, 0));
                        _shapeList.Add(new TLine(-1, d_KinW * -0.5, 1, d_KinW * -0.5));
                        _shapeList.Add(new TLine(d_KinH * 0.375, d_KinW * -0.5, d_KinH * 0.375, d_KinW * 0.5));
                        _shapeList.Add(new TLine(d_KinH * 0.375 - 2, d_KinW * -0.5, d_KinH * 0.375 + 2, d_KinW * -0.5));
                        _shapeList.Add(new TLine(d_KinH * 0.375 - 2, d_KinW * 0.5, d_KinH * 0.375 + 2, d_KinW * 0.5));
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
