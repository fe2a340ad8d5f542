/*
 * Builds and extends a tool inventory XML file, SPTools.xml in the user's local application data
 * folder, that describes punch tool shapes as lists of edges. Each public method loads or creates
 * the whole file, changes it and saves it again, so calls share nothing in memory. They share only
 * the file on disk and the values given to the constructor. A caller writes the ToolInventory root
 * first, then adds a Tool with one empty Shape, then appends edges to that Shape one geometry at a
 * time. AppendToolShap turns a geometry type code and its parameters into Line, Arc, Circle or
 * Point edges, scaling lengths and positions by dInch, and uses CreateLine, CreateArc,
 * CreateCircle, GetAngle and GetEdgeType to write edges, find corner directions and name types.
 */
using System;
using System.Xml;

namespace PRIRALIA.DataModel.DataStructure
{
    /// <summary>
    /// Each constructor sets a different subset of the fields. The one-argument form sets only
    /// MaxID. The two-argument form adds ToolID. Only the five-argument form supplies the geometry,
    /// EdgeID and scale that AppendToolShap reads.
    /// </summary>
    public class WriteSPxml
    {
        /// <summary>
        /// Its members number 0, 1 and 2 in declaration order. The optional field stores the int
        /// form, and the constructors set it to 0 or 1.
        /// </summary>
        enum _Optional
        {
            CreateInventory,
            AddNewTool,
            AddNewShape
        }

        /// <summary>
        /// This is the geometry that AppendToolShap writes. It stays null unless the five-argument
        /// constructor runs, and AppendToolShap reads its type code before anything else.
        /// </summary>
        CGeometryClass cGeometry = null;
        int optional;
        /// <summary>
        /// CreatNewXML writes this as the MaxID attribute of the root element.
        /// </summary>
        int maxid = 0;
        /// <summary>
        /// AppendTool writes this as the ToolID of a new Tool. AppendToolShap compares it, as text,
        /// with each Tool's ToolID attribute.
        /// </summary>
        int toolid = 0;
        /// <summary>
        /// Every EveryEdge element created by one AppendToolShap call gets this same EdgeID,
        /// including extra sides, arcs and grid copies.
        /// </summary>
        int edgeid = 0;
        /// <summary>
        /// AppendToolShap multiplies every length and coordinate it writes by this factor, but
        /// writes angles unscaled. It stays 0.0 unless the five-argument constructor sets it.
        /// </summary>
        double dinch = 0.0;
        /// <summary>
        /// Every method uses this fixed path. CreatNewXML overwrites the file, and the other
        /// methods expect it to exist and to hold a ToolInventory root.
        /// </summary>
        string strXML = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\SPTools.xml";

        /// <summary>
        /// Constructor for creating SPtooling.xml
        /// </summary>
        /// <param name="_maxid"></param>
        public WriteSPxml(int _maxid)
        {
            // Only MaxID is given here. The ids stay 0, cGeometry stays null and dinch stays 0.0,
            // which is enough for CreatNewXML.
            this.optional = 0;
            this.maxid = _maxid;
        }

        /// <summary>
        /// Constructor for AppendShapeToSPXML
        /// </summary>
        /// <param name="_maxid"></param>
        /// <param name="_toolid"></param>
        public WriteSPxml(int _maxid, int _toolid)
        {
            // This sets the tool id that AppendTool needs. EdgeID, the geometry and the scale keep
            // their defaults.
            this.optional = 1;
            this.maxid = _maxid;
            this.toolid = _toolid;
        }

        /// <summary>
        /// Constructor for the Graphics
        /// </summary>
        /// <param name="_cGeometry"></param>
        /// <param name="_maxid"></param>
        /// <param name="_toolid"></param>
        /// <param name="_edgeid"></param>
        public WriteSPxml(CGeometryClass _cGeometry, int _maxid, int _toolid, int _edgeid, double dInch)
        {
            this.optional = 1;
            // Only this constructor supplies the geometry and scale factor that every branch of
            // AppendToolShap reads.
            this.CGeometry = _cGeometry;
            this.maxid = _maxid;
            this.toolid = _toolid;
            this.edgeid = _edgeid;
            this.dinch = dInch;
        }

        /// <summary>
        /// These private properties wrap the fields one to one. Code below mixes dInch with dinch
        /// and CGeometry with cGeometry, and each pair reads the same value.
        /// </summary>
        private double dInch
        {
            get { return this.dinch; }
            set { this.dinch = value; }
        }

        private CGeometryClass CGeometry
        {
            get { return this.cGeometry; }
            set { this.cGeometry = value; }
        }

        private int MaxID
        {
            get { return this.maxid; }
            set { this.maxid = value; }
        }

        private int ToolID
        {
            get { return this.toolid; }
            set { this.toolid = value; }
        }

        private int EdgeID
        {
            get { return this.edgeid; }
            set { this.edgeid = value; }
        }

        /// <summary>
        /// 新建一个SPXML Inventory
        /// </summary>
        public void CreatNewXML()
        {
            // xdoc is declared outside the try so that the catch can clear it. The bare throw then
            // rethrows the original exception with its stack.
            XmlDocument xdoc;
            try
            {
                xdoc = new XmlDocument();
                // CreateNode with XmlNodeType.XmlDeclaration gives a version 1.0 declaration. It
                // has to be appended before the root element, because XmlDocument only accepts a
                // declaration as the first node.
                XmlNode node = xdoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                xdoc.AppendChild(node);

                // AppendTool and AppendToolShap look up the root by the name ToolInventory, so the
                // two must match.
                XmlElement elem = xdoc.CreateElement("ToolInventory");
                elem.SetAttribute("MaxID", MaxID.ToString());
                xdoc.AppendChild(elem);
                // Save replaces any file already at strXML, so tools written earlier are lost.
                xdoc.Save(strXML);
            }
            catch
            {
                xdoc = null;
                throw;
            }
        }

        /// <summary>
        /// Adds a Tool with default attributes and one empty Shape child under the root, then saves
        /// the file. It appends every time, even when a Tool with the same ToolID already exists,
        /// and AppendToolShap later fills only the first such Tool.
        /// </summary>
        public void AppendTool()
        {
            XmlDocument xdoc = new XmlDocument();
            // Load throws if the file is missing or is not well-formed XML, so CreatNewXML must
            // have run first.
            xdoc.Load(strXML);

            // SelectSingleNode with a bare name is evaluated from the document node, so it finds
            // the root element. If the root is absent, node is null and AppendChild below throws a
            // NullReferenceException.
            XmlNode node = xdoc.SelectSingleNode("ToolInventory");
            XmlElement elem_NewTool = xdoc.CreateElement("Tool");
            elem_NewTool.SetAttribute("ToolID", ToolID.ToString());
            elem_NewTool.SetAttribute("ToolRealId", "");
            elem_NewTool.SetAttribute("ToolName", "SP");     //ToolName
            elem_NewTool.SetAttribute("Shape", "");
            elem_NewTool.SetAttribute("RangeSize", "");
            elem_NewTool.SetAttribute("SizeX", "");
            elem_NewTool.SetAttribute("SizeY", "");
            elem_NewTool.SetAttribute("SizeR", "");
            elem_NewTool.SetAttribute("ToolType", "");
            elem_NewTool.SetAttribute("AirBlow", "False");
            elem_NewTool.SetAttribute("ShapeSubCode", "");
            elem_NewTool.SetAttribute("EnergySaving", "False");
            elem_NewTool.SetAttribute("Comment", "False");
            elem_NewTool.SetAttribute("FormingHeight", "0");
            elem_NewTool.SetAttribute("BrotherNum", "1");
            elem_NewTool.SetAttribute("BrotherID", "");
            node.AppendChild(elem_NewTool);

            // AppendToolShap finds this Shape element by name and fills it with EveryEdge
            // children. Nothing in this class updates its bounds attributes after they are written
            // as 0 here.
            XmlElement elem_NewShape = xdoc.CreateElement("Shape");
            elem_NewShape.SetAttribute("ToolFileName", "");
            elem_NewShape.SetAttribute("PunchX", "0.0");
            elem_NewShape.SetAttribute("PunchY", "0.0");
            elem_NewShape.SetAttribute("Outer", "True");
            elem_NewShape.SetAttribute("Inner", "True");
            elem_NewShape.SetAttribute("Acute", "True");
            elem_NewShape.SetAttribute("MinX", "0");
            elem_NewShape.SetAttribute("MaxX", "0");
            elem_NewShape.SetAttribute("MinY", "0");
            elem_NewShape.SetAttribute("MaxY", "0");
            elem_NewShape.SetAttribute("MultiPath", "False");
            elem_NewTool.AppendChild(elem_NewShape);
            xdoc.Save(strXML);
        }

        /// <summary>
        /// Appends edges for this.CGeometry to the Shape of the first Tool whose ToolID matches,
        /// saves the file and returns the Shape's outer XML. basepSI is read only for grid pairs,
        /// where a Circle (type 1) meets a Grid (type 11). A matching Tool with a Shape child has
        /// to exist. With no match, ShapeNode stays null and OuterXml throws after the file has
        /// already been saved.
        /// </summary>
        public string AppendToolShap(CGeometryClass basepSI)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(strXML);

            XmlNode node = xdoc.SelectSingleNode("ToolInventory");
            XmlNodeList ToolList = node.SelectNodes("Tool");
            XmlNode ShapeNode = null;
            foreach (XmlNode Toolnode in ToolList)
            {
                XmlElement toolElement;
                toolElement = (XmlElement)Toolnode;
                // The ids are compared as strings, so an attribute written as "05" does not match
                // ToolID 5.
                if (toolElement.GetAttribute("ToolID") == ToolID.ToString())
                {
                    // SelectSingleNode takes the first Shape child, and AppendTool writes exactly
                    // one.
                    ShapeNode = toolElement.SelectSingleNode("Shape");
                    XmlElement elem_everyedge;
                    elem_everyedge = xdoc.CreateElement("EveryEdge");
                    elem_everyedge.SetAttribute("EdgeID", EdgeID.ToString());
                    elem_everyedge.SetAttribute("EdgeType", GetEdgeType(this.CGeometry.m_cType));

                    // Any code that GetEdgeType does not name leaves the loop before anything is
                    // appended, but the file is still saved and the Shape is returned unchanged.
                    // GetEdgeType and the switch below cover the same 14 codes, so the default
                    // branch is not reached from here.
                    if (GetEdgeType(this.CGeometry.m_cType).Trim() == "") { break; }
                    // This EveryEdge carries the type name. For Circle, Line, ARC, Point and type
                    // 3, the geometry goes inside it. The other types leave it empty and write
                    // their edges as sibling EveryEdge elements through the Create helpers.
                    ShapeNode.AppendChild(elem_everyedge);

                    // Every case multiplies positions and lengths by dInch. Angles, including the
                    // CGeometry[2] rotation, pass through in radians, as Math.Cos and Math.Sin
                    // expect.
                    switch (this.CGeometry.m_cType)
                    {
                        case 1:
                            XmlElement elem_Circle;
                            elem_Circle = xdoc.CreateElement("Circle");
                            // CGeometry[0] is the radius. Indexes 0 to 3 hold whatever parameters
                            // the current type code uses.
                            elem_Circle.SetAttribute("Radius", (this.CGeometry[0] * this.dInch).ToString("F14"));
                            elem_everyedge.AppendChild(elem_Circle);

                            XmlElement elem_CirleCenter;
                            elem_CirleCenter = xdoc.CreateElement("Center");
                            elem_CirleCenter.SetAttribute("X", (this.CGeometry.m_fOriginX * this.dInch).ToString("F14"));
                            elem_CirleCenter.SetAttribute("Y", (this.CGeometry.m_fOriginY * this.dInch).ToString("F14"));
                            elem_Circle.AppendChild(elem_CirleCenter);
                            // For a grid base, basepSI[0] and [1] are the X and Y pitch, and [2]
                            // and [3] are the column and row counts. The int cast truncates the
                            // counts, so 2.9 becomes 2.
                            if (basepSI.m_cType == 11)
                            {
                                for (int i = 0; i < (int)basepSI[2]; i++)
                                {
                                    for (int j = 0; j < (int)basepSI[3]; j++)
                                    {
                                        // Node (0,0) is the circle already written above, so it is
                                        // skipped. A 3 by 2 grid adds 5 more Circle edges.
                                        if (i != 0 || j != 0)
                                        {
                                            CreateCircle(ShapeNode, (this.CGeometry.m_fOriginX + i * basepSI[0]) * this.dInch, (this.CGeometry.m_fOriginY + j * basepSI[1]) * this.dInch, this.CGeometry[0] * this.dInch);
                                        }
                                    }
                                }
                            }
                            break;
                        case 4:
                            XmlElement elem_Line;
                            elem_Line = xdoc.CreateElement("Line");
                            elem_everyedge.AppendChild(elem_Line);

                            XmlElement elem_LineStart;
                            elem_LineStart = xdoc.CreateElement("Start");
                            elem_LineStart.SetAttribute("X", (this.CGeometry.m_fOriginX * this.dInch).ToString("F14"));
                            elem_LineStart.SetAttribute("Y", (this.CGeometry.m_fOriginY * this.dInch).ToString("F14"));
                            elem_Line.AppendChild(elem_LineStart);

                            XmlElement elem_LineEnd;
                            elem_LineEnd = xdoc.CreateElement("End");
                            // End is the origin plus the offset CGeometry[0], CGeometry[1], not an
                            // absolute point. For example, origin (1,2) with offset (3,0) ends at
                            // (4,2) before scaling.
                            elem_LineEnd.SetAttribute("X", ((this.CGeometry.m_fOriginX + this.CGeometry[0]) * this.dInch).ToString("F14"));
                            elem_LineEnd.SetAttribute("Y", ((this.CGeometry.m_fOriginY + this.CGeometry[1]) * this.dInch).ToString("F14"));
                            elem_Line.AppendChild(elem_LineEnd);
                            break;
                        case 5:
                            XmlElement elem_ARC;
                            elem_ARC = xdoc.CreateElement("ARC");
                            // Only the radius and centre are scaled. StartAngle and SweepAngle are
                            // copied, and EndAngle is their sum. This child element is named ARC,
                            // while CreateArc names its child Arc.
                            elem_ARC.SetAttribute("Radius", (this.CGeometry[0] * this.dinch).ToString("F14"));
                            elem_ARC.SetAttribute("StartAngle", this.CGeometry[1].ToString("F14"));
                            elem_ARC.SetAttribute("EndAngle", (this.CGeometry[1] + this.CGeometry[2]).ToString("F14"));
                            elem_ARC.SetAttribute("SweepAngle", this.CGeometry[2].ToString("F14"));
                            elem_ARC.SetAttribute("Direction", "");
                            elem_everyedge.AppendChild(elem_ARC);

                            XmlElement elem_ARCCenter;
                            elem_ARCCenter = xdoc.CreateElement("Center");
                            elem_ARCCenter.SetAttribute("X", (this.CGeometry.m_fOriginX * this.dInch).ToString("F14"));
                            elem_ARCCenter.SetAttribute("Y", (this.CGeometry.m_fOriginY * this.dInch).ToString("F14"));
                            elem_ARC.AppendChild(elem_ARCCenter);
                            break;
                        case 17:
                            XmlElement elem_Point;
                            elem_Point = xdoc.CreateElement("Point");
                            // A Point edge stores only the scaled origin.
                            elem_Point.SetAttribute("X", (this.CGeometry.m_fOriginX * this.dInch).ToString("F14"));
                            elem_Point.SetAttribute("Y", (this.CGeometry.m_fOriginY * this.dInch).ToString("F14"));
                            elem_everyedge.AppendChild(elem_Point);
                            break;
                        // This is a rectangle of CGeometry[0] by CGeometry[1] with one corner at
                        // the origin, turned by CGeometry[2] about that corner. Its sides go from
                        // the origin corner, up along [1], to the far corner, back along [0], and
                        // close at the origin.
                        case 3:
                            double x1 = 0.0;
                            double y1 = 0.0;
                            double x2 = 0.0;
                            double y2 = 0.0;
                            double x3 = 0.0;
                            double y3 = 0.0;
                            double x4 = 0.0;
                            double y4 = 0.0;
                            double hx = 0.0;

                            // hx is the diagonal, the distance from the origin corner to the far
                            // corner.
                            hx = Math.Sqrt(this.CGeometry[0] * this.CGeometry[0] + this.CGeometry[1] * this.CGeometry[1]);

                            // These are the unrotated corner offsets. They are used only to find
                            // each corner's direction.
                            x1 = 0.0;
                            y1 = 0.0;
                            x2 = 0.0;
                            y2 = this.CGeometry[1];

                            x3 = this.CGeometry[0];
                            y3 = this.CGeometry[1];
                            x4 = this.CGeometry[0];
                            y4 = 0.0;

                            double angle1 = 0.0;
                            double angle2 = 0.0;
                            double angle3 = 0.0;

                            // GetAngle gives each corner's direction from the origin corner in [0,
                            // 2PI). Adding the rotation and stepping out by that corner's distance
                            // turns the corner about the origin. For example, width 4 and height 3
                            // with no rotation give hx 5 and angle2 atan(3/4), about 0.6435, so
                            // corner 3 lands at (4, 3).
                            angle1 = GetAngle(x2, y2);
                            angle2 = GetAngle(x3, y3);
                            angle3 = GetAngle(x4, y4);

                            x1 = this.CGeometry.m_fOriginX * this.dInch;
                            y1 = this.CGeometry.m_fOriginY * this.dInch;
                            // The origin is added before multiplying by dInch, so the offset is
                            // scaled along with it. Abs keeps each distance positive because the
                            // angle already carries the sign: a width of -4 gives angle PI and
                            // distance 4.
                            x2 = (this.CGeometry.m_fOriginX + Math.Abs(this.CGeometry[1]) * Math.Cos(angle1 + this.CGeometry[2])) * this.dInch;
                            y2 = (this.CGeometry.m_fOriginY + Math.Abs(this.CGeometry[1]) * Math.Sin(angle1 + this.CGeometry[2])) * this.dInch;
                            x3 = (this.CGeometry.m_fOriginX + hx * Math.Cos(angle2 + this.CGeometry[2])) * this.dInch;
                            y3 = (this.CGeometry.m_fOriginY + hx * Math.Sin(angle2 + this.CGeometry[2])) * this.dInch;
                            x4 = (this.CGeometry.m_fOriginX + Math.Abs(this.CGeometry[0]) * Math.Cos(angle3 + this.CGeometry[2])) * this.dInch;
                            y4 = (this.CGeometry.m_fOriginY + Math.Abs(this.CGeometry[0]) * Math.Sin(angle3 + this.CGeometry[2])) * this.dInch;

                            // The first side goes inside the EveryEdge created before the switch.
                            // The other three become separate edges.
                            XmlElement elem_Line1;
                            elem_Line1 = xdoc.CreateElement("Line");
                            elem_everyedge.AppendChild(elem_Line1);

                            XmlElement elem_LineStart1;
                            elem_LineStart1 = xdoc.CreateElement("Start");
                            elem_LineStart1.SetAttribute("X", x1.ToString("F14"));
                            elem_LineStart1.SetAttribute("Y", y1.ToString("F14"));
                            elem_Line1.AppendChild(elem_LineStart1);

                            XmlElement elem_LineEnd1;
                            elem_LineEnd1 = xdoc.CreateElement("End");
                            elem_LineEnd1.SetAttribute("X", x2.ToString("F14"));
                            elem_LineEnd1.SetAttribute("Y", y2.ToString("F14"));
                            elem_Line1.AppendChild(elem_LineEnd1);

                            // The other three sides are added as separate EveryEdge elements
                            // after the first Line edge.
                            CreateLine(ShapeNode, x2, y2, x3, y3);
                            CreateLine(ShapeNode, x3, y3, x4, y4);
                            CreateLine(ShapeNode, x4, y4, x1, y1);

                            break;
                        // This is an obround of overall length CGeometry[0] and width
                        // CGeometry[1], turned by CGeometry[2] radians.
                        case 6:
                            double MajorAxis = this.CGeometry[0] * this.dinch;
                            double MinorAxis = this.CGeometry[1] * this.dinch;
                            double Rotation = this.CGeometry[2];

                            // The obround is two straight sides joined by half circles of radius
                            // MinorAxis/2. The straight part is MajorAxis - MinorAxis long. For
                            // example, 10 by 4 gives sides 6 long, with end centres 3 each side of
                            // the origin.
                            double x11 = this.CGeometry.m_fOriginX * this.dInch - (MajorAxis / 2.0 - MinorAxis / 2.0);
                            double y11 = this.CGeometry.m_fOriginY * this.dInch + MinorAxis / 2.0;
                            double x22 = this.CGeometry.m_fOriginX * this.dInch + (MajorAxis / 2.0 - MinorAxis / 2.0);
                            double y22 = this.CGeometry.m_fOriginY * this.dInch + MinorAxis / 2.0;
                            double x33 = this.CGeometry.m_fOriginX * this.dInch - (MajorAxis / 2.0 - MinorAxis / 2.0);
                            double y33 = this.CGeometry.m_fOriginY * this.dInch - MinorAxis / 2.0;
                            double x44 = this.CGeometry.m_fOriginX * this.dInch + (MajorAxis / 2.0 - MinorAxis / 2.0);
                            double y44 = this.CGeometry.m_fOriginY * this.dInch - MinorAxis / 2.0;

                            // The rotation is applied to the absolute, already scaled coordinates,
                            // so each point turns about (0,0) rather than about the shape's
                            // origin. With Rotation 0 the points are unchanged.
                            double X1 = ((x11) * Math.Cos((Rotation)) - (y11) * Math.Sin((Rotation)));
                            double Y1 = ((x11) * Math.Sin((Rotation)) + (y11) * Math.Cos((Rotation)));
                            double X2 = ((x22) * Math.Cos((Rotation)) - (y22) * Math.Sin((Rotation)));
                            double Y2 = ((x22) * Math.Sin((Rotation)) + (y22) * Math.Cos((Rotation)));

                            double X3 = ((x33) * Math.Cos((Rotation)) - (y33) * Math.Sin((Rotation)));
                            double Y3 = ((x33) * Math.Sin((Rotation)) + (y33) * Math.Cos((Rotation)));
                            double X4 = ((x44) * Math.Cos((Rotation)) - (y44) * Math.Sin((Rotation)));
                            double Y4 = ((x44) * Math.Sin((Rotation)) + (y44) * Math.Cos((Rotation)));

                            // The top side is written first, then the bottom side, and both run
                            // from left to right before rotation.
                            CreateLine(ShapeNode, X1, Y1, X2, Y2);
                            CreateLine(ShapeNode, X3, Y3, X4, Y4);

                            // The left cap is centred at the left end of the straight part, at the
                            // origin's height.
                            double cx11 = x11;
                            double cy11 = this.CGeometry.m_fOriginY * this.dInch;
                            // The left cap runs from Rotation+PI/2 to Rotation+3PI/2, which is the
                            // half facing negative X before rotation.
                            CreateArc(ShapeNode, cx11 * Math.Cos((Rotation)) - (cy11) * Math.Sin((Rotation)), cx11 * Math.Sin((Rotation)) + (cy11) * Math.Cos((Rotation)), MinorAxis / 2, Rotation + Math.PI / 2, Rotation + Math.PI * 3 / 2, Math.PI);

                            double cx22 = x22;
                            double cy22 = this.CGeometry.m_fOriginY * this.dInch;
                            // The right cap starts at Rotation+3PI/2 and ends at Rotation+PI/2, so
                            // its EndAngle is PI below its StartAngle while SweepAngle is written
                            // as PI. With no rotation that is about 4.712 to 1.571.
                            CreateArc(ShapeNode, cx22 * Math.Cos((Rotation)) - (cy22) * Math.Sin((Rotation)), cx22 * Math.Sin((Rotation)) + (cy22) * Math.Cos((Rotation)), MinorAxis / 2, Rotation + Math.PI * 3 / 2, Rotation + Math.PI / 2, Math.PI);

                            break;
                        // This is a circle of radius CGeometry[0] cut by one flat chord
                        // CGeometry[1] below its centre.
                        case 15:
                            double MajorAxis15 = this.CGeometry[0] * this.dinch;
                            double MinorAxis15 = this.CGeometry[1] * this.dinch;
                            double Rotation15 = this.CGeometry[2];

                            // ta15 is the angle whose sine is MinorAxis15/MajorAxis15. The ratio
                            // must stay within [-1, 1], or Asin returns NaN and every coordinate
                            // written becomes NaN.
                            double ta15 = Math.Asin(MinorAxis15 / MajorAxis15);

                            // The chord ends are MajorAxis15*cos(ta15) either side of the centre
                            // and MinorAxis15 below it, so they lie on the circle of radius
                            // MajorAxis15.
                            double x111 = this.CGeometry.m_fOriginX * this.dInch - MajorAxis15 * Math.Cos(ta15);
                            double y111 = this.CGeometry.m_fOriginY * this.dInch - MinorAxis15;
                            double x222 = this.CGeometry.m_fOriginX * this.dInch + MajorAxis15 * Math.Cos(ta15);
                            double y222 = this.CGeometry.m_fOriginY * this.dInch - MinorAxis15;

                            // These points are rotated about (0,0), as in the obround case.
                            double X115 = ((x111) * Math.Cos((Rotation15)) - (y111) * Math.Sin((Rotation15)));
                            double Y115 = ((x111) * Math.Sin((Rotation15)) + (y111) * Math.Cos((Rotation15)));
                            double X215 = ((x222) * Math.Cos((Rotation15)) - (y222) * Math.Sin((Rotation15)));
                            double Y215 = ((x222) * Math.Sin((Rotation15)) + (y222) * Math.Cos((Rotation15)));

                            // The flat is written from its left end to its right end before
                            // rotation.
                            CreateLine(ShapeNode, X115, Y115, X215, Y215);

                            double cx15 = this.CGeometry.m_fOriginX * this.dInch;
                            double cy15 = this.CGeometry.m_fOriginY * this.dInch;
                            // For example, radius 5 and flat distance 3 give ta15 = asin(0.6),
                            // about 0.6435, and chord ends (-4,-3) and (4,-3). The arc then runs
                            // counter-clockwise over the top from -0.6435, the right end, to
                            // PI+0.6435, the left end, a sweep of about 4.4286.
                            CreateArc(ShapeNode, cx15 * Math.Cos((Rotation15)) - (cy15) * Math.Sin((Rotation15)), cx15 * Math.Sin((Rotation15)) + (cy15) * Math.Cos((Rotation15)), MajorAxis15, -ta15 + Rotation15, Math.PI + Rotation15 + ta15, Math.PI + 2 * ta15);

                            break;
                        // This is a circle of radius CGeometry[0] with two flats, at plus and
                        // minus CGeometry[1] from its centre.
                        case 16:
                            double MajorAxis16 = this.CGeometry[0] * this.dinch;
                            double MinorAxis16 = this.CGeometry[1] * this.dinch;
                            double Rotation16 = this.CGeometry[2];

                            // ta16 is measured from the vertical, and its cosine is the flat
                            // distance over the radius. That ratio has to lie in [-1, 1], or Acos
                            // returns NaN. For example, radius 5 and distance 3 give ta16 about
                            // 0.9273 and flat ends at x plus or minus 4.
                            double ta16 = Math.Acos(this.CGeometry[1] * this.dinch / MajorAxis16);

                            // The two flats are chords at +MinorAxis16 and -MinorAxis16 from the
                            // centre. Their ends sit MajorAxis16*sin(ta16) either side.
                            double x1111 = this.CGeometry.m_fOriginX * this.dInch - MajorAxis16 * Math.Sin(ta16);
                            double y1111 = this.CGeometry.m_fOriginY * this.dInch + this.CGeometry[1] * this.dinch;
                            double x2222 = this.CGeometry.m_fOriginX * this.dInch + MajorAxis16 * Math.Sin(ta16);
                            double y2222 = this.CGeometry.m_fOriginY * this.dInch + this.CGeometry[1] * this.dinch;

                            double x3333 = this.CGeometry.m_fOriginX * this.dInch - MajorAxis16 * Math.Sin(ta16);
                            double y3333 = this.CGeometry.m_fOriginY * this.dInch - this.CGeometry[1] * this.dinch;
                            double x4444 = this.CGeometry.m_fOriginX * this.dInch + MajorAxis16 * Math.Sin(ta16);
                            double y4444 = this.CGeometry.m_fOriginY * this.dInch - this.CGeometry[1] * this.dinch;

                            double X116 = ((x1111) * Math.Cos((Rotation16)) - (y1111) * Math.Sin((Rotation16)));
                            double Y116 = ((x1111) * Math.Sin((Rotation16)) + (y1111) * Math.Cos((Rotation16)));
                            double X216 = ((x2222) * Math.Cos((Rotation16)) - (y2222) * Math.Sin((Rotation16)));
                            double Y216 = ((x2222) * Math.Sin((Rotation16)) + (y2222) * Math.Cos((Rotation16)));

                            double X31 = ((x3333) * Math.Cos((Rotation16)) - (y3333) * Math.Sin((Rotation16)));
                            double Y31 = ((x3333) * Math.Sin((Rotation16)) + (y3333) * Math.Cos((Rotation16)));
                            double X41 = ((x4444) * Math.Cos((Rotation16)) - (y4444) * Math.Sin((Rotation16)));
                            double Y41 = ((x4444) * Math.Sin((Rotation16)) + (y4444) * Math.Cos((Rotation16)));

                            // The top flat is written first, then the bottom flat, each from left
                            // to right before rotation.
                            CreateLine(ShapeNode, X116, Y116, X216, Y216);
                            CreateLine(ShapeNode, X31, Y31, X41, Y41);

                            // The left arc runs from PI/2+ta16, at the top-left flat end, to
                            // 3PI/2-ta16, at the bottom-left end, and sweeps PI-2*ta16. With ta16
                            // = 0.9273 that is about 2.498 to 3.785, a sweep of 1.287.
                            double angle1D = Math.PI / 2 + ta16 + Rotation16;
                            double angle2D = 3 * Math.PI / 2 - ta16 + Rotation16;
                            double angle3D = Math.PI - ta16 * 2;

                            // The arc centre is scaled and rotated like the flats above.
                            double cx16 = this.CGeometry.m_fOriginX * this.dInch;
                            double cy16 = this.CGeometry.m_fOriginY * this.dInch;
                            double X16 = cx16 * Math.Cos((Rotation16)) - (cy16) * Math.Sin((Rotation16));
                            double Y16 = cx16 * Math.Sin((Rotation16)) + (cy16) * Math.Cos((Rotation16));
                            CreateArc(ShapeNode, X16, Y16, MajorAxis16, angle1D, angle2D, angle3D);

                            // The right arc runs from 3PI/2+ta16, at the bottom-right end, to
                            // PI/2-ta16, at the top-right end. It crosses 2PI, so EndAngle is
                            // smaller than StartAngle while the sweep stays PI-2*ta16.
                            angle1D = Math.PI * 3 / 2 + ta16 + Rotation16;
                            angle2D = Math.PI / 2 - ta16 + Rotation16;
                            angle3D = Math.PI - ta16 * 2;

                            CreateArc(ShapeNode, X16, Y16, MajorAxis16, angle1D, angle2D, angle3D);
                            break;
                        // This ellipse is drawn as straight segments. CGeometry[0] and [1] are
                        // halved before use, so they are full axis lengths, and CGeometry[2] turns
                        // the points about (0,0).
                        case 25:
                            double MajorRadius = this.CGeometry[0] * this.dinch;
                            double MinorRadius = this.CGeometry[1] * this.dinch;
                            double Rotation2 = this.CGeometry[2];
                            // These are 60 steps of tt = 2PI/60, which is 6 degrees each. The loop
                            // below writes two Line edges per step, 120 in all.
                            int interP = 60;
                            double tt = 2.0 * Math.PI / interP;

                            double centX = this.CGeometry.m_fOriginX * this.dinch;
                            double centY = this.CGeometry.m_fOriginY * this.dinch;
                            // The first point sits half a step, 3 degrees, past the major axis. It
                            // is rotated with the centre already included, and x1r holds the new X
                            // so that the Y formula still reads the unrotated x1s.
                            double x1s = centX + MajorRadius / 2.0 * Math.Cos(tt / 2.0);
                            double y1s = centY + MinorRadius / 2.0 * Math.Sin(tt / 2.0);
                            double x1r = x1s * Math.Cos(Rotation2) - y1s * Math.Sin(Rotation2);
                            y1s = x1s * Math.Sin(Rotation2) + y1s * Math.Cos(Rotation2);
                            x1s = x1r;

                            double x2s;
                            double y2s;
                            double x3s;
                            double y3s;
                            double angle = 0.0;
                            // Each pass writes two segments, from the previous point to angle+tt
                            // and on to angle+3tt/2, so the 60 passes end where the first began.
                            // The loop stops half a step short of 2PI, so the floating-point sum
                            // adds no 61st pass.
                            while (angle < 2 * Math.PI - tt / 2.0)
                            {
                                // This is the point at angle+tt, rotated the same way. x2r keeps
                                // the rotated X until y2s has been computed from the old x2s.
                                x2s = centX + MajorRadius / 2.0 * Math.Cos(angle + tt);
                                y2s = centY + MinorRadius / 2.0 * Math.Sin(angle + tt);
                                double x2r = x2s * Math.Cos(Rotation2) - y2s * Math.Sin(Rotation2);
                                y2s = x2s * Math.Sin(Rotation2) + y2s * Math.Cos(Rotation2);
                                x2s = x2r;
                                CreateLine(ShapeNode, x1s, y1s, x2s, y2s);

                                // This is the half-step point at angle+1.5tt. It ends this pass
                                // and starts the next one.
                                x3s = centX + MajorRadius / 2.0 * Math.Cos(angle + tt * 1.5);
                                y3s = centY + MinorRadius / 2.0 * Math.Sin(angle + tt * 1.5);
                                double x3r = x3s * Math.Cos(Rotation2) - y3s * Math.Sin(Rotation2);
                                y3s = x3s * Math.Sin(Rotation2) + y3s * Math.Cos(Rotation2);
                                x3s = x3r;

                                // The next segment starts at this pass's last point.
                                x1s = x3s;
                                y1s = y3s;
                                CreateLine(ShapeNode, x2s, y2s, x3s, y3s);
                                // The angle only ever grows by whole steps, so each pass starts
                                // where the previous one ended.
                                angle = angle + tt;
                            }
                            break;
                        // This is a triangle with a base of CGeometry[0] centred on the origin
                        // along X and an apex CGeometry[1] above the origin. CGeometry[2] turns it
                        // about (0,0).
                        case 21:
                            double AA21 = this.CGeometry[0] * this.dinch;
                            double BB21 = this.CGeometry[1] * this.dinch;
                            double Rotation21 = this.CGeometry[2];

                            double ta21 = Math.Atan((BB21 / AA21) / 2);

                            // These are the base ends, half the base either side of the origin, at
                            // the origin's height.
                            double x1111A = this.CGeometry.m_fOriginX * this.dInch - AA21 / 2.0;
                            double y1111A = this.CGeometry.m_fOriginY * this.dInch;
                            double x2222A = this.CGeometry.m_fOriginX * this.dInch + AA21 / 2.0;
                            double y2222A = this.CGeometry.m_fOriginY * this.dInch;

                            double x3333A = this.CGeometry.m_fOriginX * this.dInch;
                            double y3333A = this.CGeometry.m_fOriginY * this.dInch + BB21;

                            double X116A = ((x1111A) * Math.Cos((Rotation21)) - (y1111A) * Math.Sin((Rotation21)));
                            double Y116A = ((x1111A) * Math.Sin((Rotation21)) + (y1111A) * Math.Cos((Rotation21)));
                            double X216A = ((x2222A) * Math.Cos((Rotation21)) - (y2222A) * Math.Sin((Rotation21)));
                            double Y216A = ((x2222A) * Math.Sin((Rotation21)) + (y2222A) * Math.Cos((Rotation21)));

                            double X31A = ((x3333A) * Math.Cos((Rotation21)) - (y3333A) * Math.Sin((Rotation21)));
                            double Y31A = ((x3333A) * Math.Sin((Rotation21)) + (y3333A) * Math.Cos((Rotation21)));

                            // The sides are written as the base, then left end to apex, then apex
                            // to right end.
                            CreateLine(ShapeNode, X116A, Y116A, X216A, Y216A);
                            CreateLine(ShapeNode, X116A, Y116A, X31A, Y31A);
                            CreateLine(ShapeNode, X31A, Y31A, X216A, Y216A);
                            break;
                        // This is a rectangle of length CGeometry[0] and width CGeometry[1] with
                        // corners rounded to radius CGeometry[3], turned by CGeometry[2] about
                        // (0,0).
                        case 20:
                            double SLOTLEN = this.CGeometry[0] * this.dinch;
                            double SLOTWIDTH = this.CGeometry[1] * this.dinch;
                            double Rotation20 = this.CGeometry[2];
                            double SLOTR = this.CGeometry[3] * this.dinch;

                            // The top and bottom sides stop SLOTR short of each end, and the left
                            // and right sides stop SLOTR short of top and bottom. For example, 10
                            // by 6 with radius 1 gives horizontal sides from x -4 to 4 at y plus
                            // or minus 3, vertical sides from y -2 to 2 at x plus or minus 5, and
                            // corner centres at (plus or minus 4, plus or minus 2).
                            double x1111A2 = this.CGeometry.m_fOriginX * this.dInch - (SLOTLEN / 2.0 - SLOTR);
                            double y1111A2 = this.CGeometry.m_fOriginY * this.dInch + SLOTWIDTH / 2.0;
                            double x2222A2 = this.CGeometry.m_fOriginX * this.dInch + (SLOTLEN / 2.0 - SLOTR);
                            double y2222A2 = this.CGeometry.m_fOriginY * this.dInch + SLOTWIDTH / 2.0;
                            double x3333A2 = this.CGeometry.m_fOriginX * this.dInch - (SLOTLEN / 2.0 - SLOTR);
                            double y3333A2 = this.CGeometry.m_fOriginY * this.dInch - SLOTWIDTH / 2.0;
                            double x4444A2 = this.CGeometry.m_fOriginX * this.dInch + (SLOTLEN / 2.0 - SLOTR);
                            double y4444A2 = this.CGeometry.m_fOriginY * this.dInch - SLOTWIDTH / 2.0;

                            double x5555A2 = (this.CGeometry.m_fOriginX) * this.dInch - (SLOTLEN / 2.0);
                            double y5555A2 = (this.CGeometry.m_fOriginY) * this.dInch + (SLOTWIDTH / 2.0 - SLOTR);
                            double x6666A2 = (this.CGeometry.m_fOriginX) * this.dInch - (SLOTLEN / 2.0);
                            double y6666A2 = (this.CGeometry.m_fOriginY) * this.dInch - (SLOTWIDTH / 2.0 - SLOTR);
                            double x7777A2 = (this.CGeometry.m_fOriginX) * this.dInch + (SLOTLEN / 2.0);
                            double y7777A2 = (this.CGeometry.m_fOriginY) * this.dInch + (SLOTWIDTH / 2.0 - SLOTR);
                            double x8888A2 = (this.CGeometry.m_fOriginX) * this.dInch + (SLOTLEN / 2.0);
                            double y8888A2 = (this.CGeometry.m_fOriginY) * this.dInch - (SLOTWIDTH / 2.0 - SLOTR);

                            double X116A2 = ((x1111A2) * Math.Cos((Rotation20)) - (y1111A2) * Math.Sin((Rotation20)));
                            double Y116A2 = ((x1111A2) * Math.Sin((Rotation20)) + (y1111A2) * Math.Cos((Rotation20)));
                            double X216A2 = ((x2222A2) * Math.Cos((Rotation20)) - (y2222A2) * Math.Sin((Rotation20)));
                            double Y216A2 = ((x2222A2) * Math.Sin((Rotation20)) + (y2222A2) * Math.Cos((Rotation20)));

                            double X31A2 = ((x3333A2) * Math.Cos((Rotation20)) - (y3333A2) * Math.Sin((Rotation20)));
                            double Y31A2 = ((x3333A2) * Math.Sin((Rotation20)) + (y3333A2) * Math.Cos((Rotation20)));
                            double X41A2 = ((x4444A2) * Math.Cos((Rotation20)) - (y4444A2) * Math.Sin((Rotation20)));
                            double Y41A2 = ((x4444A2) * Math.Sin((Rotation20)) + (y4444A2) * Math.Cos((Rotation20)));

                            double X51A2 = ((x5555A2) * Math.Cos((Rotation20)) - (y5555A2) * Math.Sin((Rotation20)));
                            double Y51A2 = ((x5555A2) * Math.Sin((Rotation20)) + (y5555A2) * Math.Cos((Rotation20)));
                            double X61A2 = ((x6666A2) * Math.Cos((Rotation20)) - (y6666A2) * Math.Sin((Rotation20)));
                            double Y61A2 = ((x6666A2) * Math.Sin((Rotation20)) + (y6666A2) * Math.Cos((Rotation20)));

                            double X71A2 = ((x7777A2) * Math.Cos((Rotation20)) - (y7777A2) * Math.Sin((Rotation20)));
                            double Y71A2 = ((x7777A2) * Math.Sin((Rotation20)) + (y7777A2) * Math.Cos((Rotation20)));
                            double X81A2 = ((x8888A2) * Math.Cos((Rotation20)) - (y8888A2) * Math.Sin((Rotation20)));
                            double Y81A2 = ((x8888A2) * Math.Sin((Rotation20)) + (y8888A2) * Math.Cos((Rotation20)));
                            // The sides are written as top, left, bottom, then right.
                            CreateLine(ShapeNode, X116A2, Y116A2, X216A2, Y216A2);
                            CreateLine(ShapeNode, X51A2, Y51A2, X61A2, Y61A2);
                            CreateLine(ShapeNode, X31A2, Y31A2, X41A2, Y41A2);
                            CreateLine(ShapeNode, X71A2, Y71A2, X81A2, Y81A2);
                            // The corners go counter-clockwise from top-right, each a quarter
                            // turn: top-right 0 to PI/2, top-left PI/2 to PI, bottom-left PI to
                            // 3PI/2, and bottom-right 3PI/2 to 2PI, all plus Rotation20.
                            double x2222A3 = (this.CGeometry.m_fOriginX) * this.dInch + (SLOTLEN / 2.0 - SLOTR);
                            double y2222A3 = (this.CGeometry.m_fOriginY) * this.dInch + (SLOTWIDTH / 2.0 - SLOTR);

                            // The corner arc centres are rotated like the sides, and Rotation20 is
                            // added to their angles.
                            CreateArc(ShapeNode, x2222A3 * Math.Cos((Rotation20)) - (y2222A3) * Math.Sin((Rotation20)), x2222A3 * Math.Sin((Rotation20)) + (y2222A3) * Math.Cos((Rotation20)), SLOTR, Rotation20, Math.PI / 2 + Rotation20, Math.PI / 2);

                            double x1111A3 = (this.CGeometry.m_fOriginX) * this.dInch - (SLOTLEN / 2.0 - SLOTR);
                            double y1111A3 = (this.CGeometry.m_fOriginY) * this.dInch + (SLOTWIDTH / 2.0 - SLOTR);

                            CreateArc(ShapeNode, x1111A3 * Math.Cos((Rotation20)) - (y1111A3) * Math.Sin((Rotation20)), x1111A3 * Math.Sin((Rotation20)) + (y1111A3) * Math.Cos((Rotation20)), SLOTR, Math.PI / 2 + Rotation20, Math.PI + Rotation20, Math.PI / 2);

                            double x3333A3 = (this.CGeometry.m_fOriginX) * this.dInch - (SLOTLEN / 2.0 - SLOTR);
                            double y3333A3 = (this.CGeometry.m_fOriginY) * this.dInch - (SLOTWIDTH / 2.0 - SLOTR);

                            CreateArc(ShapeNode, x3333A3 * Math.Cos((Rotation20)) - (y3333A3) * Math.Sin((Rotation20)), x3333A3 * Math.Sin((Rotation20)) + (y3333A3) * Math.Cos((Rotation20)), SLOTR, Math.PI + Rotation20, Math.PI * 3 / 2 + Rotation20, Math.PI / 2);

                            double x4444A3 = (this.CGeometry.m_fOriginX) * this.dInch + (SLOTLEN / 2.0 - SLOTR);
                            double y4444A3 = (this.CGeometry.m_fOriginY) * this.dInch - (SLOTWIDTH / 2.0 - SLOTR);

                            CreateArc(ShapeNode, x4444A3 * Math.Cos((Rotation20)) - (y4444A3) * Math.Sin((Rotation20)), x4444A3 * Math.Sin((Rotation20)) + (y4444A3) * Math.Cos((Rotation20)), SLOTR, Math.PI * 3 / 2 + Rotation20, 2 * Math.PI + Rotation20, Math.PI / 2);

                            break;
                        // This is a curved slot of width CGeometry[3] following an arc of radius
                        // CGeometry[0] about the origin, from StartAngle through SweepAngle, with
                        // half-circle ends. No rotation step is applied; the angles alone place
                        // it.
                        case 2:
                            double RADIUS = this.CGeometry[0] * this.dInch;
                            double StartAngle = this.CGeometry[1];
                            // SweepAngle is the slot's sweep; the end angle is StartAngle +
                            // SweepAngle.
                            double SweepAngle = this.CGeometry[2];
                            double SLOTR2 = this.CGeometry[3] * this.dInch;

                            // The outer and inner edges lie at the centreline radius plus and
                            // minus half the width. For example, radius 10, width 2, start 0 and
                            // sweep PI/2 give arcs of radius 11 and 9 and end caps of radius 1
                            // centred at (10,0) and (0,10) from the origin.
                            CreateArc(ShapeNode, CGeometry.m_fOriginX * this.dInch, CGeometry.m_fOriginY * this.dInch, RADIUS + SLOTR2 / 2.0, StartAngle, StartAngle + SweepAngle, SweepAngle);
                            CreateArc(ShapeNode, CGeometry.m_fOriginX * this.dInch, CGeometry.m_fOriginY * this.dInch, RADIUS - SLOTR2 / 2.0, StartAngle, StartAngle + SweepAngle, SweepAngle);

                            double centX2 = this.CGeometry.m_fOriginX * this.dInch + RADIUS * Math.Cos(StartAngle);
                            double centY2 = this.CGeometry.m_fOriginY * this.dInch + RADIUS * Math.Sin(StartAngle);
                            // The start cap runs from StartAngle+PI to StartAngle+2PI. With start
                            // 0 it goes from the inner edge at (9,0), round behind the start
                            // through (10,-1), to the outer edge at (11,0).
                            CreateArc(ShapeNode, centX2, centY2, SLOTR2 / 2.0, Math.PI + StartAngle, Math.PI * 2 + StartAngle, Math.PI);

                            centX2 = this.CGeometry.m_fOriginX * this.dInch + RADIUS * Math.Cos(StartAngle + SweepAngle);
                            centY2 = this.CGeometry.m_fOriginY * this.dInch + RADIUS * Math.Sin(StartAngle + SweepAngle);
                            // The end cap runs from the end angle to the end angle+PI, that is,
                            // from the outer edge round the far side to the inner edge.
                            CreateArc(ShapeNode, centX2, centY2, SLOTR2 / 2.0, StartAngle + SweepAngle, Math.PI + StartAngle + SweepAngle, Math.PI);
                            break;
                        // This is a rectangle of CGeometry[0] by CGeometry[1] centred on the
                        // origin and turned by CGeometry[2] about it. hx14 is the half diagonal,
                        // the distance from the centre to every corner.
                        case 14:
                            double hx14 = Math.Sqrt(this.CGeometry[0] * this.CGeometry[0] + this.CGeometry[1] * this.CGeometry[1]) / 2.0;

                            // These are the corner offsets before rotation, counter-clockwise from
                            // bottom-left. The 2.0f literal still yields a double quotient, and
                            // only each offset's direction is kept.
                            double x114 = -this.CGeometry[0] / 2.0f;
                            double y114 = -this.CGeometry[1] / 2.0f;
                            double x214 = this.CGeometry[0] / 2.0f;
                            double y214 = -this.CGeometry[1] / 2.0f;
                            double x314 = this.CGeometry[0] / 2.0f;
                            double y314 = this.CGeometry[1] / 2.0f;
                            double x414 = -this.CGeometry[0] / 2.0f;
                            double y414 = this.CGeometry[1] / 2.0f;

                            // For example, a 4 by 2 rectangle gives hx14 about 2.236 and
                            // GetAngle(-2,-1) = PI+atan(0.5), about 3.6052, whose cosine and sine
                            // times 2.236 give back (-2,-1).
                            double angle1F = GetAngle(x114, y114);
                            double angle2F = GetAngle(x214, y214);
                            double angle3F = GetAngle(x314, y314);
                            double angle4F = GetAngle(x414, y414);

                            // Here each corner turns about the shape's own origin, unlike the
                            // obround, D, ellipse, triangle and rounded-rectangle cases, and the
                            // offset is scaled together with the origin as in case 3.
                            x114 = (this.CGeometry.m_fOriginX + hx14 * Math.Cos(angle1F + this.CGeometry[2])) * this.dInch;
                            y114 = (this.CGeometry.m_fOriginY + hx14 * Math.Sin(angle1F + this.CGeometry[2])) * this.dInch;
                            x214 = (this.CGeometry.m_fOriginX + hx14 * Math.Cos(angle2F + this.CGeometry[2])) * this.dInch;
                            y214 = (this.CGeometry.m_fOriginY + hx14 * Math.Sin(angle2F + this.CGeometry[2])) * this.dInch;
                            x314 = (this.CGeometry.m_fOriginX + hx14 * Math.Cos(angle3F + this.CGeometry[2])) * this.dInch;
                            y314 = (this.CGeometry.m_fOriginY + hx14 * Math.Sin(angle3F + this.CGeometry[2])) * this.dInch;
                            x414 = (this.CGeometry.m_fOriginX + hx14 * Math.Cos(angle4F + this.CGeometry[2])) * this.dInch;
                            y414 = (this.CGeometry.m_fOriginY + hx14 * Math.Sin(angle4F + this.CGeometry[2])) * this.dInch;

                            // The four sides close the loop from corner to corner and back to the
                            // first.
                            CreateLine(ShapeNode, x114, y114, x214, y214);
                            CreateLine(ShapeNode, x214, y214, x314, y314);
                            CreateLine(ShapeNode, x314, y314, x414, y414);
                            CreateLine(ShapeNode, x414, y414, x114, y114);
                            break;
                        // This is the grid case with the roles of case 1 reversed: this.CGeometry
                        // is the grid, with pitch [0] and [1] and counts [2] and [3], and basepSI
                        // is the shape to repeat. Only a Circle base is copied; other base types
                        // write nothing here.
                        case 11:
                            for (int i = 0; i < (int)this.CGeometry[2]; i++)
                            {
                                for (int j = 0; j < (int)this.CGeometry[3]; j++)
                                {
                                    // Node (0,0), at the base circle's own position, is skipped,
                                    // so a 2 by 2 grid writes 3 circles.
                                    if (i != 0 || j != 0)
                                    {
                                        if (basepSI.m_cType == 1)
                                        {
                                            CreateCircle(ShapeNode, (basepSI.m_fOriginX + i * this.CGeometry[0]) * this.dInch, (basepSI.m_fOriginY + j * this.CGeometry[1]) * this.dInch, basepSI[0] * this.dInch);
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    // Only the first Tool with a matching ToolID changes; any later Tool with the
                    // same id is left as it is.
                    break;
                }
            }
            // The file is saved even when nothing was appended.
            xdoc.Save(strXML);
            return ShapeNode.OuterXml;
        }

        /// <summary>
        /// Appends one Circle EveryEdge under the given Shape node. Coordinates and radius arrive
        /// already scaled by the caller.
        /// </summary>
        private void CreateCircle(XmlNode xShap, double centerX, double centerY, double radius)
        {
            XmlElement elem_everyedge;
            // Elements are created through the Shape node's OwnerDocument because
            // XmlNode.AppendChild rejects a node created by a different document.
            elem_everyedge = xShap.OwnerDocument.CreateElement("EveryEdge");
            elem_everyedge.SetAttribute("EdgeID", EdgeID.ToString());
            elem_everyedge.SetAttribute("EdgeType", "Circle");
            xShap.AppendChild(elem_everyedge);

            XmlElement elem_Circle;
            elem_Circle = xShap.OwnerDocument.CreateElement("Circle");
            // F14 writes 14 decimals, using the current culture's decimal separator.
            elem_Circle.SetAttribute("Radius", radius.ToString("F14"));
            elem_everyedge.AppendChild(elem_Circle);

            XmlElement elem_CirleCenter;
            elem_CirleCenter = xShap.OwnerDocument.CreateElement("Center");
            elem_CirleCenter.SetAttribute("X", centerX.ToString("F14"));
            elem_CirleCenter.SetAttribute("Y", centerY.ToString("F14"));
            elem_Circle.AppendChild(elem_CirleCenter);
        }

        /// <summary>
        /// Appends one arc edge. Angles are written as given, in radians, and EndAngle and
        /// SweepAngle both come from the caller without being checked against each other. Direction
        /// is always empty.
        /// </summary>
        private void CreateArc(XmlNode xShap, double centerX, double centerY, double radius, double startangle, double endangle, double sweepangle)
        {
            XmlElement elem_everyedge;
            elem_everyedge = xShap.OwnerDocument.CreateElement("EveryEdge");
            elem_everyedge.SetAttribute("EdgeID", EdgeID.ToString());
            elem_everyedge.SetAttribute("EdgeType", "ARC");
            xShap.AppendChild(elem_everyedge);

            XmlElement elem_ARC;
            // The child element is named Arc, while its EdgeType is ARC.
            elem_ARC = xShap.OwnerDocument.CreateElement("Arc");
            elem_ARC.SetAttribute("Radius", radius.ToString("F14"));
            elem_ARC.SetAttribute("StartAngle", startangle.ToString("F14"));
            elem_ARC.SetAttribute("EndAngle", endangle.ToString("F14"));
            elem_ARC.SetAttribute("SweepAngle", sweepangle.ToString("F14"));
            elem_ARC.SetAttribute("Direction", "");
            elem_everyedge.AppendChild(elem_ARC);

            XmlElement elem_CirleCenter;
            elem_CirleCenter = xShap.OwnerDocument.CreateElement("Center");
            elem_CirleCenter.SetAttribute("X", centerX.ToString("F14"));
            elem_CirleCenter.SetAttribute("Y", centerY.ToString("F14"));
            elem_ARC.AppendChild(elem_CirleCenter);
        }

        /// <summary>
        /// Appends one straight edge, keeping start and end in the order passed, which is how
        /// callers chain sides from corner to corner.
        /// </summary>
        private void CreateLine(XmlNode xShap, double startX, double startY, double endX, double endY)
        {
            XmlElement elem_everyedge;
            elem_everyedge = xShap.OwnerDocument.CreateElement("EveryEdge");
            elem_everyedge.SetAttribute("EdgeID", EdgeID.ToString());
            elem_everyedge.SetAttribute("EdgeType", "Line");
            xShap.AppendChild(elem_everyedge);

            XmlElement elem_Line;
            elem_Line = xShap.OwnerDocument.CreateElement("Line");
            elem_everyedge.AppendChild(elem_Line);

            XmlElement elem_LineStart;
            elem_LineStart = xShap.OwnerDocument.CreateElement("Start");
            elem_LineStart.SetAttribute("X", startX.ToString("F14"));
            elem_LineStart.SetAttribute("Y", startY.ToString("F14"));
            elem_Line.AppendChild(elem_LineStart);

            XmlElement elem_LineEnd;
            elem_LineEnd = xShap.OwnerDocument.CreateElement("End");
            elem_LineEnd.SetAttribute("X", endX.ToString("F14"));
            elem_LineEnd.SetAttribute("Y", endY.ToString("F14"));
            elem_Line.AppendChild(elem_LineEnd);
        }

        /// <summary>
        /// Returns the direction of the point (x,y) from the origin in radians, in [0, 2PI). Points
        /// within 0.00001 of an axis snap to 0, PI/2, PI or 3PI/2, which also keeps the division
        /// below away from x near zero.
        /// </summary>
        private double GetAngle(double x, double y)
        {
            double angle = 0.0;

            // y is tested first, so (0,0), and any point near the negative X axis, returns PI. A
            // point near both axes never reaches the x test.
            if (Math.Abs(y) < 0.00001)
            {
                if (x > 0)
                {
                    return 0;
                }
                else
                {
                    return Math.PI;
                }
            }
            else if (Math.Abs(x) < 0.00001)
            {
                if (y > 0)
                {
                    return Math.PI / 2.0;
                }
                else
                {
                    return 3 * Math.PI / 2.0;
                }
            }

            // Atan returns a value in (-PI/2, PI/2), so the branches below recover the quadrant
            // from the signs of y and of the result.
            angle = Math.Atan(y / x);

            if (y > 0)
            {
                if (angle > 0)
                {
                    return angle;
                }
                else
                {
                    // This is the second quadrant: (-1, 1) gives -PI/4 + PI = 3PI/4.
                    angle = Math.PI + angle;
                }
            }
            else
            {
                if (angle > 0)
                {
                    // This is the third quadrant: (-1,-1) gives PI/4 + PI = 5PI/4.
                    angle = Math.PI + angle;
                }
                else
                {
                    // This is the fourth quadrant: (1,-1) gives -PI/4 + 2PI = 7PI/4.
                    angle = Math.PI * 2 + angle;
                }
            }

            return angle;
        }

        /// <summary>
        /// Maps a geometry type code to its EdgeType text. Codes 3 and 14 both give Line, matching
        /// how those rectangles are written. Any other code gives an empty string, which makes
        /// AppendToolShap stop without appending.
        /// </summary>
        private string GetEdgeType(int EdgeType)
        {
            switch (EdgeType)
            {
                case 1:
                    return "Circle";
                case 4:
                    return "Line";
                case 5:
                    return "ARC";
                case 17:
                    return "Point";
                case 6:
                    return "OBROUND";
                case 15:
                    return "SINGLED";
                case 16:
                    return "DOUBLED";
                case 21:
                    return "TRIANGLE";
                case 20:
                    return "RCRECT";
                case 25:
                    return "ELLIPSE";
                case 2:
                    return "RADSLOT";
                case 3:
                    return "Line";
                case 14:
                    return "Line";
                case 11:
                    return "Grid";
                default:
                    return "";
            }
        }
    }
}
