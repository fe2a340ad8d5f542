/*
 * Turns special-tool files into tool-inventory entries. Each file path goes to the native OldFWIO
 * library, which reports the tool's sizes, angle keys, die clearances and dead zone, then returns
 * its shapes one index at a time. Each shape is written out through WriteSPxml together with the
 * shape read just before it, and the string returned for the last shape becomes the tool's shape
 * XML. Lengths are scaled by dInch, angles go from radians to whole degrees, and the scaled
 * station size picks a letter range through GetRange. One overload creates new tools with fresh
 * IDs; the other refreshes tools already in the inventory under given keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using PRIRALIA.CommonUtilLib;

namespace PRIRALIA.DataModel.DataStructure
{
    /// <summary>
    /// Holds no state of its own; every per-file value lives in locals of the ReadSPtool overloads,
    /// so one instance can read any number of batches.
    /// </summary>
    class ReadSPtools
    {
        /// <summary>
        /// Opens one special-tool file in the native library and fills the ref arguments. Callers
        /// treat OpenSucess as the number of shapes in the file, and take zero or less as nothing
        /// to read. They use nKeyCount and nDieCount as the number of a-values and d-values to
        /// take.
        /// </summary>
        [DllImport("OldFWIO.dll")]
        public static extern int OpenSpecialToolFile([MarshalAs(UnmanagedType.LPStr)]string spFilepath,//(路径名，
                                              ref int OpenSucess,//是否打开成功
                                              ref float stationSize,//标记安装站位占位直径
                                              ref float toolSize,//刀具占位直径
                                              ref float dimX,//刀具Dim_X
                                              ref float dimY,//刀具Dim_Y
                                              ref float dimZ,//刀具Dim_Z
                                              ref int nKeyCount,//Angle Key个数
                                              ref float a1,//angle1
                                              ref float a2,//angle2
                                              ref float a3,
                                              ref float a4,
                                              ref float a5,
                                              ref float a6,
                                              ref int   nDieCount,
                                              ref float d1,
                                              ref float d2,
                                              ref float d3,
                                              ref float d4,
                                              ref float d5,
                                              ref float d6,
                                              ref float deadZoneX,//刀具安全区，X方向
                                              ref float deadZoneY,//Y方向
                                              string flag);//最后的参数是将组成Shape数据流的xml写到flag里

        /// <summary>
        /// Takes only an index and no file path, so callers use it right after OpenSpecialToolFile
        /// in the same iteration, for indexes 0 to OpenSucess − 1. It yields a shape type, an
        /// origin and four parameters, which fill slots 0–3 of a CGeometryClass.
        /// </summary>
        [DllImport("OldFWIO.dll")]
        public static extern void GetShapeAt(int atIndex,
                                             ref int shapeType,//图形类型
                                             ref float originX,
                                             ref float originY,
                                             ref float parm0,//对于圆弧，分别为Q1,Q2,Q3,Q4；对于线段，分别为x1,y1,x2,y2；对于倒角和圆，分别为x,y,dLeg/dia,0.0
                                             ref float parm1,
                                             ref float parm2,
                                             ref float parm3);

        /// <summary>
        /// Reads every *.spt file directly inside sptoolFolder, without searching subfolders, by
        /// passing the paths to the array overload.
        /// </summary>
        public void ReadSPtool(Double dInch,String sptoolFolder,ToolInventoryData toolStock)
        {
            // Directory.GetFiles promises no order, and the array position of each path becomes
            // the tool index given to WriteSPxml.
            String[] strSPtools = Directory.GetFiles(sptoolFolder, "*.spt");
            ReadSPtool(dInch, strSPtools, toolStock);
                      
        }

        /// <summary>
        /// Adds one new tool to toolStock for each path whose file opens with at least one shape. A
        /// file that reports no shapes, or that throws, adds nothing, and the loop moves on to the
        /// next path.
        /// </summary>
        public void ReadSPtool(Double dInch,String[] strSPtools, ToolInventoryData toolStock)
        {
            // This object is renewed for each file, so the first shape of each file sees an empty
            // predecessor and not the last shape of the file before it.
            CGeometryClass shapObj = new CGeometryClass();

            int openSucess = 0;
            int nKeyCount = 0;
            int nDieCount = 0;
            float stationSize = 0;
            float toolSize = 0;
            float dim_x = 0;
            float dim_y = 0;
            float dim_z = 0;
            float a1 = 0;
            float a2 = 0;
            float a3 = 0;
            float a4 = 0;
            float a5 = 0;
            float a6 = 0;
            float d1 = 0;
            float d2 = 0;
            float d3 = 0;
            float d4 = 0;
            float d5 = 0;
            float d6 = 0;
            float dz_x = 0;
            float dz_y = 0;
            String s = "";
            String sp = "";
            // The sizes, angles, clearances and dead zones are reset at the top of each pass, so a
            // file the native call leaves unfilled cannot inherit them from the previous file.
            for (int i = 0; i <= strSPtools.Length - 1; i++)
            {
                // A new XML is created for each file before the file is even opened.
                WriteSPxml inventoryWriter = new WriteSPxml(1);
                inventoryWriter.CreatNewXML();
                shapObj = new CGeometryClass();
                openSucess = 0;
                stationSize = 0;
                toolSize = 0;
                dim_x = 0;
                dim_y = 0;
                dim_z = 0;
                a1 = 0;
                a2 = 0;
                a3 = 0;
                a4 = 0;
                a5 = 0;
                a6 = 0;
                d1 = 0;
                d2 = 0;
                d3 = 0;
                d4 = 0;
                d5 = 0;
                d6 = 0;
                dz_x = 0;
                dz_y = 0;
                s = "";
                // Everything from the native call to AddTool sits in one try, so a failure in one
                // file is reported and the remaining files are still read.
                try
                {
                   OpenSpecialToolFile(strSPtools[i],
                            ref openSucess,
                            ref stationSize,
                            ref toolSize,
                            ref dim_x,
                            ref dim_y,
                            ref dim_z,
                            ref nKeyCount,
                            ref a1,
                            ref a2,
                            ref a3,
                            ref a4,
                            ref a5,
                            ref a6,
                            ref nDieCount,
                            ref d1,
                            ref d2,
                            ref d3,
                            ref d4,
                            ref d5,
                            ref d6,
                            ref dz_x,
                            ref dz_y,//把刀回退到它本身的矩形方向内
                            s);
                    // A positive count means the file opened with that many shapes; for example, 3
                    // reads shapes 0, 1 and 2.
                    if (openSucess > 0)
                    {
                        // The tool entry is appended under index i before any of its shapes, and
                        // the shapes are written under the same i.
                        WriteSPxml toolWriter = new WriteSPxml(1, i);
                        toolWriter.AppendTool();

                        // lastObj carries the shape read on the previous pass. For j = 0 it copies
                        // the freshly built shapObj, so the first shape is paired with type 0,
                        // origin (0, 0) and zero parameters.
                        CGeometryClass lastObj = new CGeometryClass();
                        for (int j = 0; j <= openSucess - 1; j++)
                        {
                            int shapeType = 0;
                            float originX = 0f;
                            float originY = 0f;
                            float parm0 = 0f;
                            float parm1 = 0f;
                            float parm2 = 0f;
                            float parm3 = 0f;

                            GetShapeAt(j, ref shapeType, ref originX, ref originY, ref parm0, ref parm1, ref parm2, ref parm3);
                                                      
                            //暂存filevalue
                            lastObj.m_cType = shapObj.m_cType;
                            // Only the type, the origin and parameter slots 0–3 are copied.
                            // Nothing here writes the other parameter slots, so they stay at zero
                            // in both objects.
                            lastObj.m_fOriginX = shapObj.m_fOriginX;
                            lastObj.m_fOriginY = shapObj.m_fOriginY;
                            lastObj[0] = shapObj[0];
                            lastObj[1] = shapObj[1];
                            lastObj[2] = shapObj[2];
                            lastObj[3] = shapObj[3];
                            //读取的新shape赋值
                            shapObj.m_cType = shapeType;
                            shapObj.m_fOriginX = originX;
                            shapObj.m_fOriginY = originY;
                            shapObj[0] = parm0;
                            shapObj[1] = parm1;
                            shapObj[2] = parm2;
                            shapObj[3] = parm3;

                            // The writer is built on shapObj itself, which the next pass
                            // overwrites, so it is used at once: i names the tool, j the shape and
                            // dInch the scale.
                            WriteSPxml shapeWriter = new WriteSPxml(shapObj, 1, i, j, dInch);
                            // sp is replaced on every pass, so after the loop it holds only the
                            // string returned for the last shape, and that string becomes the
                            // tool's SPXml.
                            sp = shapeWriter.AppendToolShap(lastObj);
                        }

                        // After the loop shapObj still holds the last shape; the tool data is
                        // copied onto it, and ti.X and ti.Y below are read back from DimX and DimY
                        // as set here.
                        shapObj.StationSize = stationSize;
                        shapObj.ToolSize = toolSize;
                        shapObj.DimX = toolSize;
                        shapObj.DimY = toolSize;
                        shapObj.DimZ = dim_z;
                        shapObj.A1 = a1;
                        shapObj.A2 = a2;
                        shapObj.A3 = a3;
                        shapObj.A4 = a4;
                        shapObj.A5 = a5;
                        shapObj.A6 = a6;
                        shapObj.D1 = d1;
                        shapObj.D2 = d2;
                        shapObj.D3 = d3;
                        shapObj.D4 = d4;
                        shapObj.D5 = d5;
                        shapObj.D6 = d6;
                        shapObj.DeadZoneX = dz_x;
                        shapObj.DeadZoneY = dz_y;

                        // A brand-new ToolInformation is filled for each file, whereas the
                        // dictionary overload updates one already in the inventory.
                        ToolInformation ti = new ToolInformation();
                        ti.Shape = "SP";

                        Double size;
                        // The float station size passes through its string form to become a
                        // double, so 1.1F turns into 1.1 rather than 1.10000002384. The else
                        // branch runs only if that string does not parse.
                        if (Double.TryParse(stationSize.ToString().Trim(), out size))
                        {
                            // Range and Size use the scaled value. With a station size of 1 and
                            // dInch 25.4, the value 25.4 is above 12.7 and within 31.75, so Range
                            // is "B" and Size is 25.4.
                            ti.Range = GetRange(Convert.ToString(size * dInch), dInch);
                            ti.Size = size * dInch;
                        }
                        else
                        {
                            ti.Range = toolSize.ToString().Trim();
                        }

                        // The footprint is scaled like every other length; with DimX 2 and dInch
                        // 25.4, X becomes 50.8.
                        ti.X = shapObj.DimX * dInch;
                        ti.Y = shapObj.DimY * dInch;

                        // nKeyCount picks how many of a1–a5 become angles, in order. Each is in
                        // radians and is stored as whole degrees, so 1.5708 becomes 90 and 0.7854
                        // becomes 45. Counts outside 1–5 add no angle, and a6 is never taken.
                        switch (nKeyCount)
                        {
                            case 1:
                               ti.AssignSequence.Angles.Add(System.Math.Round(a1 * 180 / Math.PI, 0));
                               break;
                            case 2:
                               ti.AssignSequence.Angles.Add(System.Math.Round(a1 * 180 / Math.PI, 0));
                               ti.AssignSequence.Angles.Add(System.Math.Round(a2 * 180 / Math.PI, 0));
                               break;
                            case 3:
                               ti.AssignSequence.Angles.Add(System.Math.Round(a1 * 180 / Math.PI, 0));
                               ti.AssignSequence.Angles.Add(System.Math.Round(a2 * 180 / Math.PI, 0));
                               ti.AssignSequence.Angles.Add(System.Math.Round(a3 * 180 / Math.PI, 0));
                               break;
                            case 4:
                               ti.AssignSequence.Angles.Add(System.Math.Round(a1 * 180 / System.Math.PI, 0));
                               ti.AssignSequence.Angles.Add(System.Math.Round(a2 * 180 / System.Math.PI, 0));
                               ti.AssignSequence.Angles.Add(System.Math.Round(a3 * 180 / System.Math.PI, 0));
                               ti.AssignSequence.Angles.Add(System.Math.Round(a4 * 180 / System.Math.PI, 0));
                               break;
                            case 5:
                               ti.AssignSequence.Angles.Add(System.Math.Round(a1 * 180 / Math.PI, 0));
                               ti.AssignSequence.Angles.Add(System.Math.Round(a2 * 180 / Math.PI, 0));
                               ti.AssignSequence.Angles.Add(System.Math.Round(a3 * 180 / Math.PI, 0));
                               ti.AssignSequence.Angles.Add(System.Math.Round(a4 * 180 / Math.PI, 0));
                               ti.AssignSequence.Angles.Add(System.Math.Round(a5 * 180 / Math.PI, 0));
                               break;
                        }
                        // nDieCount picks how many of d1–d5 become clearances, in the same way;
                        // counts outside 1–5 add none, and d6 is never taken.
                        switch (nDieCount)
                        {
                            case 1:
                                // Each clearance goes from float to text to double, so 0.1F
                                // becomes exactly 0.1 before it is multiplied by dInch.
                                ti.AssignSequence.Clearances.Add(double.Parse(d1.ToString().Trim()) * dInch);
                                break;
                            case 2:
                                ti.AssignSequence.Clearances.Add(double.Parse(d1.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d2.ToString().Trim()) * dInch);
                                break;
                            case 3:
                                ti.AssignSequence.Clearances.Add(double.Parse(d1.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d2.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d3.ToString().Trim()) * dInch);
                                break;
                            case 4:
                                ti.AssignSequence.Clearances.Add(double.Parse(d1.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d2.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d3.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d4.ToString().Trim()) * dInch);
                                break;
                            case 5:
                                ti.AssignSequence.Clearances.Add(double.Parse(d1.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d2.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d3.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d4.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d5.ToString().Trim()) * dInch);
                                break;
                        }
                        // The tool name is the file name with the last four characters removed and
                        // any remaining dots turned into underscores, so "a.b.spt" becomes "a_b".
                        ti.Name = strSPtools[i].Split('\\', '/')[strSPtools[i].Split('\\', '/').Length - 1];
                        // A file name shorter than four characters makes Substring throw; the
                        // catch below reports it and the tool is not added.
                        ti.Name = ti.Name.Substring(0, ti.Name.Length - 4);
                        ti.Name = ti.Name.Replace(".", "_");
                        ti.SPXml = sp;
                        // MaxID is raised before use, so IDs continue from the inventory's
                        // highest: MaxID 7 gives this tool ID 8 and leaves MaxID at 8.
                        toolStock.MaxID = toolStock.MaxID + 1;
                        ti.ID = toolStock.MaxID;
                        toolStock.AddTool(ti);
                    }
                }
                catch (Exception ex)
                {
                    // The message shows the exception text, the failing path and the stack trace;
                    // it blocks until dismissed, then the next file is read.
                    MessageBox.Show(ex.Message + "\nFile: " + strSPtools[i] + "\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Refreshes tools already in toolStock.ToolStock; each key names an existing tool and maps
        /// to its file path. The key takes the place of the array index as the writer's tool index.
        /// A key missing from ToolStock throws inside the try and is reported like any other
        /// failure.
        /// </summary>
        public void ReadSPtool(Double dInch, Dictionary<int, string> strSPtools, ToolInventoryData toolStock)
        {
            CGeometryClass shapObj = new CGeometryClass();

            int openSucess = 0;
            int nKeyCount = 0;
            int nDieCount = 0;
            float stationSize = 0;
            float toolSize = 0;
            float dim_x = 0;
            float dim_y = 0;
            float dim_z = 0;
            float a1 = 0;
            float a2 = 0;
            float a3 = 0;
            float a4 = 0;
            float a5 = 0;
            float a6 = 0;
            float d1 = 0;
            float d2 = 0;
            float d3 = 0;
            float d4 = 0;
            float d5 = 0;
            float d6 = 0;
            float dz_x = 0;
            float dz_y = 0;
            String s = "";
            String sp = "";
            // Keys are visited in the dictionary's enumeration order.
            foreach(int key in strSPtools.Keys)
            {
                // sp is cleared per key, so a file without shapes cannot pick up the XML of the
                // tool read before it.
                sp = "";
                WriteSPxml inventoryWriter = new WriteSPxml(1);
                inventoryWriter.CreatNewXML();
                shapObj = new CGeometryClass();
                openSucess = 0;
                stationSize = 0;
                toolSize = 0;
                dim_x = 0;
                dim_y = 0;
                dim_z = 0;
                a1 = 0;
                a2 = 0;
                a3 = 0;
                a4 = 0;
                a5 = 0;
                a6 = 0;
                d1 = 0;
                d2 = 0;
                d3 = 0;
                d4 = 0;
                d5 = 0;
                d6 = 0;
                dz_x = 0;
                dz_y = 0;
                s = "";
                try
                {
                    OpenSpecialToolFile(strSPtools[key],//来自于itmz
                             ref openSucess,
                             ref stationSize,
                             ref toolSize,
                             ref dim_x,
                             ref dim_y,
                             ref dim_z,
                             ref nKeyCount,
                             ref a1,
                             ref a2,
                             ref a3,
                             ref a4,
                             ref a5,
                             ref a6,
                             ref nDieCount,
                             ref d1,
                             ref d2,
                             ref d3,
                             ref d4,
                             ref d5,
                             ref d6,
                             ref dz_x,
                             ref dz_y,//把刀回退到它本身的矩形方向内
                             s);//"s"是dllimport中那个string类型的参数
                    // The tool is fetched before the shape check, so the name, path and AddTool
                    // steps after the if still run when the file reports no shapes.
                    ToolInformation ti = toolStock.ToolStock[key];
                    if (openSucess > 0)
                    {
                        WriteSPxml toolWriter = new WriteSPxml(1, key);
                        toolWriter.AppendTool();

                        CGeometryClass lastObj = new CGeometryClass();
                        for (int j = 0; j <= openSucess - 1; j++)
                        {
                            int shapeType = 0;
                            float originX = 0f;
                            float originY = 0f;
                            float parm0 = 0f;
                            float parm1 = 0f;
                            float parm2 = 0f;
                            float parm3 = 0f;

                            GetShapeAt(j, ref shapeType, ref originX, ref originY, ref parm0, ref parm1, ref parm2, ref parm3);
                            //暂存filevalue
                            lastObj.m_cType = shapObj.m_cType;
                            lastObj.m_fOriginX = shapObj.m_fOriginX;
                            lastObj.m_fOriginY = shapObj.m_fOriginY;
                            lastObj[0] = shapObj[0];
                            lastObj[1] = shapObj[1];
                            lastObj[2] = shapObj[2];
                            lastObj[3] = shapObj[3];
                            //读取的新shape赋值
                            shapObj.m_cType = shapeType;
                            shapObj.m_fOriginX = originX;
                            shapObj.m_fOriginY = originY;
                            shapObj[0] = parm0;
                            shapObj[1] = parm1;
                            shapObj[2] = parm2;
                            shapObj[3] = parm3;
                            //写xml
                            WriteSPxml shapeWriter = new WriteSPxml(shapObj, 1, key, j, dInch);
                            // As in the array overload, only the string returned for the last
                            // shape is kept.
                            sp = shapeWriter.AppendToolShap(lastObj);
                        }

                        shapObj.StationSize = stationSize;
                        shapObj.ToolSize = toolSize;
                        shapObj.DimX = toolSize;
                        shapObj.DimY = toolSize;
                        shapObj.DimZ = dim_z;
                        shapObj.A1 = a1;
                        shapObj.A2 = a2;
                        shapObj.A3 = a3;
                        shapObj.A4 = a4;
                        shapObj.A5 = a5;
                        shapObj.A6 = a6;
                        shapObj.D1 = d1;
                        shapObj.D2 = d2;
                        shapObj.D3 = d3;
                        shapObj.D4 = d4;
                        shapObj.D5 = d5;
                        shapObj.D6 = d6;
                        shapObj.DeadZoneX = dz_x;
                        shapObj.DeadZoneY = dz_y;

                        ti.Shape = "SP";

                        Double size;
                        if (Double.TryParse(stationSize.ToString().Trim(), out size))
                        {
                            ti.Range = GetRange(Convert.ToString(size * dInch), dInch);
                            ti.Size = size * dInch;
                        }
                        else
                        {
                            ti.Range = toolSize.ToString().Trim();
                        }

                        ti.X = shapObj.DimX * dInch;
                        ti.Y = shapObj.DimY * dInch;

                        // Angles are cleared before being refilled, so re-reading a file replaces
                        // the old list rather than extending it; a count outside 1–5 leaves the
                        // list empty.
                        ti.AssignSequence.Angles.Clear();
                        switch (nKeyCount)
                        {
                            case 1:
                                ti.AssignSequence.Angles.Add(System.Math.Round(a1 * 180 / Math.PI, 0));
                                break;
                            case 2:
                                ti.AssignSequence.Angles.Add(System.Math.Round(a1 * 180 / Math.PI, 0));
                                ti.AssignSequence.Angles.Add(System.Math.Round(a2 * 180 / Math.PI, 0));
                                break;
                            case 3:
                                ti.AssignSequence.Angles.Add(System.Math.Round(a1 * 180 / Math.PI, 0));
                                ti.AssignSequence.Angles.Add(System.Math.Round(a2 * 180 / Math.PI, 0));
                                ti.AssignSequence.Angles.Add(System.Math.Round(a3 * 180 / Math.PI, 0));
                                break;
                            case 4:
                                ti.AssignSequence.Angles.Add(System.Math.Round(a1 * 180 / System.Math.PI, 0));
                                ti.AssignSequence.Angles.Add(System.Math.Round(a2 * 180 / System.Math.PI, 0));
                                ti.AssignSequence.Angles.Add(System.Math.Round(a3 * 180 / System.Math.PI, 0));
                                ti.AssignSequence.Angles.Add(System.Math.Round(a4 * 180 / System.Math.PI, 0));
                                break;
                            case 5:
                                ti.AssignSequence.Angles.Add(System.Math.Round(a1 * 180 / Math.PI, 0));
                                ti.AssignSequence.Angles.Add(System.Math.Round(a2 * 180 / Math.PI, 0));
                                ti.AssignSequence.Angles.Add(System.Math.Round(a3 * 180 / Math.PI, 0));
                                ti.AssignSequence.Angles.Add(System.Math.Round(a4 * 180 / Math.PI, 0));
                                ti.AssignSequence.Angles.Add(System.Math.Round(a5 * 180 / Math.PI, 0));
                                break;
                        }
                        // Clearances are cleared for the same reason, so a count outside 1–5
                        // leaves that list empty too.
                        ti.AssignSequence.Clearances.Clear();
                        switch (nDieCount)
                        {
                            case 1:
                                ti.AssignSequence.Clearances.Add(double.Parse(d1.ToString().Trim()) * dInch);
                                break;
                            case 2:
                                ti.AssignSequence.Clearances.Add(double.Parse(d1.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d2.ToString().Trim()) * dInch);
                                break;
                            case 3:
                                ti.AssignSequence.Clearances.Add(double.Parse(d1.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d2.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d3.ToString().Trim()) * dInch);
                                break;
                            case 4:
                                ti.AssignSequence.Clearances.Add(double.Parse(d1.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d2.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d3.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d4.ToString().Trim()) * dInch);
                                break;
                            case 5:
                                ti.AssignSequence.Clearances.Add(double.Parse(d1.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d2.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d3.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d4.ToString().Trim()) * dInch);
                                ti.AssignSequence.Clearances.Add(double.Parse(d5.ToString().Trim()) * dInch);
                                break;
                        }
                    }
                    // The name and file path are set and the tool is added again even when the
                    // file opened with no shapes; its XML is replaced only when shapes were read.
                    ti.Shape = "SP";
                    // Unlike the array overload, the path is split only on backslashes, and dots
                    // in the name are left as they are.
                    ti.Name = strSPtools[key].Split('\\')[strSPtools[key].Split('\\').Length - 1];
                    ti.Name = ti.Name.Substring(0, ti.Name.Length - 4);
                    // The source path is stored on the tool, which the array overload does not do.
                    ti.SpToolFile = strSPtools[key];
                    if (openSucess > 0)
                        ti.SPXml = sp;

                    // AddTool is called with the tool taken from ToolStock, even when the file had
                    // no shapes and only the name and path changed.
                    toolStock.AddTool(ti);
                }
                catch (Exception ex)
                {
                    // A failure for one key is shown with its path, and the loop goes on to the
                    // next key.
                    MessageBox.Show(ex.Message + "\nFile: " + strSPtools[key] + "\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Maps a length that is already scaled by dInch to a size letter, using the first bound it
        /// does not exceed. The bounds 0.5, 1.25, 2.0, 3.5, 4.5, 6.0 and 999.999 times dInch give A
        /// to F and then M. Text that is not a number, such as a fractional inch form, comes back
        /// unchanged.
        /// </summary>
        private string GetRange(string Range, Double dInch)
        {
            //注意传进来的参数单位已经是mm了
            try
            {
                // This parse only tests the text; the value is parsed again for each comparison
                // below.
                Double.Parse(Range);
            }
            catch
            {
                return Range;//如果是1/2"这样的表达方式
            }
            // Bounds are inclusive: with dInch 25.4, exactly 12.7 gives "A" and 12.71 gives "B".
            if (Double.Parse(Range) <= 0.5 * dInch)//原来以为是0.25in，实际是0.5in
            {
                return "A";
            }
            if (Double.Parse(Range) <= 1.25 * dInch)
            {
                return "B";
            }
            if (Double.Parse(Range) <= 2.0 * dInch)
            {
                return "C";
            }
            if (Double.Parse(Range) <= 3.5 * dInch)
            {
                return "D";
            }
            if (Double.Parse(Range) <= 4.5 * dInch)
            {
                return "E";
            }
            if (Double.Parse(Range) <= 6.0 * dInch)
            {
                return "F";
            }
            // With dInch 25.4, anything above 152.4 and up to about 25400 gives "M".
            if (Double.Parse(Range) <= 999.999 * dInch)
            {
                return "M";
            }
            // Beyond the last bound, the scaled number itself is returned as the range text.
            return Range;
        }
    }
}
