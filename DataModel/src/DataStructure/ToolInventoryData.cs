/*
 * Keeps a tool inventory in memory and fills it from XML files, CSV files, native inventory files
 * read through an external DLL, or special-tool files handled by ReadSPtools. Every import turns
 * its input into ToolInformation objects and passes them to AddTool, which updates the ID-keyed
 * store and the name-to-ID index together. The XML and CSV imports then rebuild the name index
 * with GenerateToolNameList and repair link groups with DeleteInvalidTool. ImportInv rebuilds the
 * name index after its special tools are read. The ImportUnit and DisplayUnit factors scale
 * lengths only on the native-file paths, while _maxID supplies the next free IDs.
 */
namespace PRIRALIA.DataModel.DataStructure
{
  using System;
  using System.Linq;
  using System.Collections;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Windows.Forms;
  using System.IO;
  using System.Xml;

  using PRIRALIA.CommonUtilLib;
  using PRIRALIA.CommonUtilLib.General;
  using PRIRALIA.CommonUtilLib.Win32;

  public class ToolInventoryData
  {
    /// <summary>
    /// Factor multiplied into every length read by ImportInv and ImportInvOld. ImportUnit sets it
    /// to 25.4 for "Inch" and to 1 for any other string, so a raw 2 is stored as 50.8 or as 2. The
    /// XML and CSV imports store their values as read and do not apply it.
    /// </summary>
    double _inch = 25.4;
    /// <summary>
    /// Factor used only when the native imports build description text for tool names. DisplayUnit
    /// sets it to 1/25.4 for "Inch" and to 1 otherwise, so a stored 50.8 is written as 2 in the
    /// description when the display unit is "Inch".
    /// </summary>
    double _disInch = 1 / 25.4;
    /// <summary>
    /// Primary store, keyed by ToolInformation.ID. ToolStock hands out this same instance, so
    /// changes made through it bypass _toolNameStock, which stays unchanged until AddTool or
    /// GenerateToolNameList touches it.
    /// </summary>
    Dictionary<int, ToolInformation> _toolStock = new Dictionary<int, ToolInformation>();
    /// <summary>
    /// Index from tool name to ID. It holds only non-blank names and keeps the first ID registered
    /// for a name. A later tool with the same name is stored in _toolStock but is not indexed.
    /// </summary>
    Dictionary<string, int> _toolNameStock = new Dictionary<string, int>();
    /// <summary>
    /// The meaning of this counter differs by import. ImportXml keeps the highest ID seen.
    /// ImportCsv keeps one past the highest ID, so its next automatic ID is free. The native
    /// imports reset it to 0 and pre-increment it, so their IDs start at 1.
    /// </summary>
    int _maxID = 0;
    /// <summary>
    /// Filled from an "AngleSetting" element during ImportXml through AngleSetting.Load.
    /// </summary>
    AngleSetting _angleinfo = new AngleSetting();
    /// <summary>
    /// Folder prefix for special-tool file paths, replaced in the constructor. Paths are joined by
    /// plain string concatenation ahead of the tool code and ".spt", so the value must end with a
    /// path separator for the file to land inside the folder.
    /// </summary>
    string _specFolder = @"C:\FabriWIN\SPECTOOL\";
    /// <summary>
    /// The unit strings start as "Inch", matching the initial 25.4 and 1/25.4 factors above. The
    /// setters keep a string and its factor in step.
    /// </summary>
    string _importUnit = "Inch";
    string _displayUnit = "Inch";

    /// <summary>
    /// Opens a native inventory file and reports its tool count through iCount. Both native imports
    /// call it first and then read indexes 0 to iCount-1 with GetOldToolInventoryInformation. Its
    /// return value is ignored.
    /// </summary>
    [DllImport("OldFWIO.dll")]
    public static extern int LoadOldToolInventoryForCount(string invFilepath, ref int iCount);
    /// <summary>
    /// Fills the values for one tool index through ref parameters: the shape name into the
    /// StringBuilder (callers give it capacity 128), three dimensions, a tool size, angles with
    /// their count in acount, and clearances with their count in dcount. Callers use at most five
    /// angles and five clearances, and counts outside 1 to 5 add nothing.
    /// </summary>
    [DllImport("OldFWIO.dll")]
    public static extern void GetOldToolInventoryInformation(int atIndex, StringBuilder strShape, ref float iDimX,
                           ref float iDimY, ref float iDimZ, ref float iToolSize, ref int acount, ref float ia1, ref float ia2,
                           ref float ia3, ref float ia4, ref float ia5, ref float ia6, ref int dcount, ref float id1, ref float id2, ref float id3, ref float id4, ref float id5, ref float id6);


    /// <summary>
    /// 不能使用自动设置初始值,ToolStock.Clear()会清除所有信息
    /// </summary>
    public Dictionary<int, ToolInformation> ToolStock
    {
      // Clearing the dictionary through this property leaves _toolNameStock and _maxID as they
      // were, unlike Clear(), which resets all three.
      get { return _toolStock; }
    }

    /// <summary>
    /// 清除导入的ToolStock信息
    /// </summary>
    public void Clear()
    {
      // All three are reset together, so the next CSV import numbers automatic IDs from 0 and the
      // next XML import takes its counter from the file. The unit settings and _angleinfo are
      // kept.
      _toolStock.Clear();
      _toolNameStock.Clear();
      _maxID = 0;
    }

    /// <summary>
    /// 导入工艺卡的刀具尺寸
    /// </summary>
    public string ImportUnit
    {
      get { return _importUnit; }
      set
      {
        _importUnit = value;

        // The comparison is exact and case-sensitive, so "inch" selects factor 1. Changing the
        // unit does not rescale tools that were already imported.
        if (_importUnit == "Inch")
          _inch = 25.4;
        else
          _inch = 1;
      }
    }

    /// <summary>
    /// 刀具库显示尺寸
    /// </summary>
    public string DisplayUnit
    {
      get { return _displayUnit; }
      set
      {
        _displayUnit = value;

        // As with ImportUnit, only the exact string "Inch" selects 1/25.4. Descriptions already
        // built into tool names are not regenerated.
        if (_displayUnit == "Inch")
          _disInch = 1 / 25.4;
        else
          _disInch = 1;
      }
    }

    public ToolInventoryData()
    {
      // The default folder is replaced by the folder the WindowsAPI helper returns for this key.
      _specFolder = WindowsAPI.GetFabriWinFolder("MSF_DEFAULT_SPECIAL_TOOL_PATH");
    }

    /// <summary>
    /// Public access to the ID counter. A value set here between imports changes the automatic IDs
    /// the next CSV import assigns and the starting point that ImportXml raises from.
    /// </summary>
    public int MaxID
    {
      get
      {
        return _maxID;
      }
      set
      {
        _maxID = value;
      }
    }

    /// <summary>
    /// 加入UI界面和刀具编制界面添加刀具名称
    /// </summary>
    /// <param name="sName">添加刀具名称</param>
    public static string MakeToolNameValid(string sName)
    {
      // Null and empty names are returned as given, so null reaches neither Replace nor ToUpper.
      if (sName == null || sName == "")
        return sName;

      // _fromFile starts true and selects the first symbol set, which keeps spaces and periods.
      // For example, "ab c_1.5" loses "_" and becomes "AB C1.5". The other branch also removes
      // spaces and periods and then filters the characters through the two helpers.
      if (_fromFile)
      {
        string[] invalidChars = { "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "{", "}", "[", "]", "<", ">", ",", "/", "?", "~", "`", "_" };
        for (int i = 0; i < invalidChars.Length; i++)
          sName = sName.Replace(invalidChars[i], "");
      }
      else
      {
        // These symbols are stripped before the helpers run, so CheckStringValid sees only what is
        // left.
        string[] invalidChars = { " ", "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "{", "}", "[", "]", "<", ">", ",", ".", "/", "?", "~", "`", "_" };

        for (int i = 0; i < invalidChars.Length; i++)
          sName = sName.Replace(invalidChars[i], "");

        UtilityFunction.CheckStringHasHalfCode(ref sName);
        CheckStringValid(ref sName);
      }

      // The name is upper-cased on every non-empty path, so _toolNameStock keys built from
      // imported names are upper-case, and lookups there are case-sensitive.
      return sName.ToUpper();
    }

    /// <summary>
    /// Rebuilds the string, keeping only characters in the range 0 to 255 that are letters or
    /// digits, plus '-'. For example, "A-1 b€" becomes "A-1b": the space is not alphanumeric, and
    /// '€' lies above 255.
    /// </summary>
    public static void CheckStringValid(ref string str)
    {
      char[] objChar = str.ToCharArray();
      StringBuilder sb = new StringBuilder();

      foreach (char c in objChar)
      {
        // This range test drops every character above U+00FF, including full-width forms. Accented
        // Latin letters such as 'é' pass it and are kept as letters.
        if (c >= 0 && c <= 255)//以下三行是去掉全角字符
        {
          //Unicode包括半形跟ASCII，也就是包括英數字元號，甚至中文符或者註音符號
          if (!char.IsLetterOrDigit(c))//Unicode空白會被isLetterOrDigit為false
          {
            // '-' is the only non-alphanumeric character kept. Spaces and all other punctuation
            // are dropped.
            if (c == '-')//保留負號
              sb.Append(c);
          }
          else
          {
            sb.Append(c);
          }
        }
      }

      // The caller's variable is replaced through ref with the filtered text.
      str = sb.ToString();
    }

    /// <summary>
    /// 判断是否有不可用字符
    /// </summary>
    public static bool HasInvalidChar(string sName)
    {
      if (sName == null || sName == "")
        return false;

      // A name counts as invalid whenever normalization changes it, and that includes case. "abc"
      // becomes "ABC" and returns true, while "T-1" is unchanged and returns false.
      string sNewStr = MakeToolNameValid(sName);
      return (sNewStr != sName);
    }

    public void ImportXml(string xmlFile)
    {
      // A missing file and a file XmlDocument cannot load both surface as plain Exceptions that
      // name the file.
      if (!File.Exists(xmlFile))
        throw new Exception(xmlFile + " does not exist");

      XmlDocument doc = new XmlDocument();

      try
      {
        doc.Load(xmlFile);
      }
      catch
      {
        throw new Exception("Application does not support the format of " + xmlFile);
      }

      XmlNode root = doc.DocumentElement;

      if (root == null)
        return;

      // The MaxID attribute only seeds the counter, and tool IDs above it raise it later. The
      // store is not cleared first, so a tool whose ID already exists replaces the stored one
      // through AddTool.
      if (root.Attributes["MaxID"] != null)
        _maxID = Convert.ToInt32(root.Attributes["MaxID"].Value);

      // Only "Tool" and "AngleSetting" elements are read, and any other child element is skipped.
      foreach (XmlNode node in root.ChildNodes)
      {
        switch (node.Name)
        {
          case "Tool":
            // Each required attribute is read directly. If one is missing, Attributes[...] yields
            // null and .Value throws, which ends the import with earlier tools already stored and
            // without the name rebuild or group repair at the end.
            ToolInformation info = new ToolInformation();

            //Basic information
            info.ID = Convert.ToInt32(node.Attributes["ToolID"].Value);

            // This keeps the highest ID rather than one past it. With MaxID="3" and tools 2 and 7,
            // the counter ends at 7.
            if (info.ID > _maxID)
              _maxID = info.ID;

            info.RealID = Convert.ToInt32(node.Attributes["ToolRealId"].Value);
            info.Name = node.Attributes["ToolName"].Value.Trim();
            // The file name is normalized, so "t-1 #a" is stored as "T-1 A".
            info.Name = MakeToolNameValid(info.Name);
            info.Shape = node.Attributes["Shape"].Value;
            info.Range = node.Attributes["RangeSize"].Value;
            info.X = UtilityFunction.ToDouble(node.Attributes["SizeX"].Value);
            info.Y = UtilityFunction.ToDouble(node.Attributes["SizeY"].Value);
            info.R = UtilityFunction.ToDouble(node.Attributes["SizeR"].Value);
            info.SizeChanged = false;
            info.Type = Convert.ToInt32(node.Attributes["ToolType"].Value);
            info.AirBlower = Convert.ToBoolean(node.Attributes["AirBlow"].Value);
            info.SubCode = node.Attributes["ShapeSubCode"].Value;
            info.NEX = Convert.ToBoolean(node.Attributes["EnergySaving"].Value);
            info.Comment = node.Attributes["Comment"].Value;

            //brother Information
            info.BrotherNum = Convert.ToInt32(node.Attributes["BrotherNum"].Value);
            // The comma list is kept as strings. For example, "4,5" becomes ArrayList ["4","5"],
            // and DeleteInvalidTool later converts the entries with Convert.ToInt32. An empty
            // attribute leaves BrotherIDs as ToolInformation created it.
            string brotherIDList = node.Attributes["BrotherIDs"].Value;
            if (brotherIDList != "")
            {
              string[] brotherIDs = brotherIDList.Split(',');
              ArrayList brothers = new ArrayList();
              for (int i = 0; i < brotherIDs.Length; i++)
              {
                brothers.Add(brotherIDs[i]);
              }
              info.BrotherIDs = brothers;
            }

            //Shape information
            XmlNode shapeNode = node.SelectSingleNode("Shape");
            // The whole <Shape> element, including its own tag, is kept as one XML string.
            if (shapeNode != null)
              info.SPXml = shapeNode.OuterXml;


            //AssignSequence information
            XmlNode assignNode = node.SelectSingleNode("ToolAssign");

            if (assignNode != null)
            {
              foreach (XmlNode child in assignNode.ChildNodes)
              {
                switch (child.Name)
                {
                  case "KeyAngles":
                    foreach (XmlNode kNode in child.ChildNodes)
                    {
                      switch (kNode.Name)
                      {
                        case "Angle":
                          // The value -1 returned by ToPositiveAngle is skipped, and so are
                          // duplicates. Clearances are added as read, with no such filtering.
                          double angle = UtilityFunction.ToPositiveAngle(kNode.InnerText);

                          if (info.AssignSequence.Angles.Contains(angle) || angle == -1)
                            continue;

                          info.AssignSequence.Angles.Add(angle);
                          break;
                        case "Clearance":
                          info.AssignSequence.Clearances.Add(UtilityFunction.ToDouble(kNode.InnerText));
                          break;
                      }
                    }
                    break;
                  case "AdapterEnabled":
                    info.AssignSequence.AdapterEnabled = Convert.ToBoolean(child.InnerText);
                    break;
                  case "NibblingEnabled":
                    info.AssignSequence.NibblingEnabled = Convert.ToBoolean(child.InnerText);
                    break;
                  case "PunchPierce":
                    info.AssignSequence.PunchPierce = Convert.ToBoolean(child.InnerText);
                    break;
                  case "SingleHit":
                    info.AssignSequence.SingleHit = Convert.ToBoolean(child.InnerText);
                    break;
                  case "AutoIndex":
                    info.AssignSequence.AutoIndex = Convert.ToBoolean(child.InnerText);
                    break;
                  case "MatchToolShape":
                    info.AssignSequence.MatchToolShape = Convert.ToBoolean(child.InnerText);
                    break;
                  case "RectangleYShear-Proof":
                    info.AssignSequence.YShear = Convert.ToBoolean(child.InnerText);
                    break;
                  case "MaxLapAmount":
                    info.AssignSequence.MaxLapAmount = UtilityFunction.ToDouble(child.InnerText);
                    break;
                  case "NibblingPitchFlag":
                    info.AssignSequence.NibblingFlag = Convert.ToBoolean(child.InnerText);
                    break;
                  case "NibblingPitchValue":
                    info.AssignSequence.NibblingPitch = UtilityFunction.ToDouble(child.InnerText);
                    break;
                  case "ShearAngleEnabled":
                    info.AssignSequence.ShearAngleEnabled = Convert.ToBoolean(child.InnerText);
                    break;
                  case "ShearAngleValue":
                    info.AssignSequence.ShearAngleValue = UtilityFunction.ToDouble(child.InnerText);
                    break;
                }
              }
            }


            //Sequence
            XmlNode seqNode = node.SelectSingleNode("Sequence");

            if (seqNode != null)
            {
              foreach (XmlNode child in seqNode.ChildNodes)
              {
                switch (child.Name)
                {
                  case "CaxissortOff":
                    info.AssignSequence.CAxisSortOff = Convert.ToBoolean(child.InnerText);
                    break;
                  case "EscapingoperationFlag":
                    info.AssignSequence.EscapeFlag = Convert.ToBoolean(child.InnerText);
                    break;
                  case "EscapingoperationValue":
                    info.AssignSequence.EscapeValue = UtilityFunction.ToDouble(child.InnerText);
                    break;
                  case "StartingQuadrant":
                    info.AssignSequence.StartPosition = child.InnerText;
                    break;
                  case "ProcessingDirection":
                    info.AssignSequence.ProcessDirection = child.InnerText;
                    break;
                  case "Onedirection":
                    info.AssignSequence.OneDirection = Convert.ToBoolean(child.InnerText);
                    break;
                  case "BreakPart":
                    // BreakPart alone treats empty text as false. The other boolean elements go
                    // through Convert.ToBoolean, which throws FormatException on empty text.
                    if (child.InnerText == string.Empty)
                      info.AssignSequence.BreakPart = false;
                    else
                      info.AssignSequence.BreakPart = Convert.ToBoolean(child.InnerText);
                    break;
                  case "DividNum":
                    info.AssignSequence.DividNum = Convert.ToInt32(child.InnerText);
                    break;
                  case "NestingTool":
                    // Unlike its sibling elements, this one carries its value in a "Value"
                    // attribute rather than in its text, and it is stored as SheetSaver.
                    info.AssignSequence.SheetSaver = UtilityFunction.ToDouble(child.Attributes["Value"].Value);
                    break;
                  case "NibblingOrPunch":
                    info.AssignSequence.NibblingOrPunch = child.InnerText;
                    break;
                }
              }
            }

            // Sorting runs before the padding so that only numeric values are compared. Each list
            // is then padded with "" up to five slots, so angles [90, 0] become [0, 90, "", "",
            // ""]. A list that already holds five or more values is left at its length.
            info.AssignSequence.Angles.Sort();
            for (int i = info.AssignSequence.Angles.Count; i < 5; i++)
            {
              info.AssignSequence.Angles.Add("");
            }

            info.AssignSequence.Clearances.Sort();
            for (int i = info.AssignSequence.Clearances.Count; i < 5; i++)
            {
              info.AssignSequence.Clearances.Add("");
            }

            //Laser Cutting marking
            XmlNode markingNode = node.SelectSingleNode("Marking");

            if (markingNode != null)
            {
              // The three marking attributes are required once a <Marking> element exists. Each
              // child becomes a MarkingItem keyed by its ID attribute.
              info.Marking.MarkingType = markingNode.Attributes["MarkingType"].Value;
              info.Marking.CharWidth = UtilityFunction.ToDouble(markingNode.Attributes["CharWidth"].Value);
              info.Marking.CharHeight = UtilityFunction.ToDouble(markingNode.Attributes["CharHeight"].Value);

              foreach (XmlNode itemNode in markingNode.ChildNodes)
              {
                MarkingItem item = new MarkingItem();
                item.ID = Convert.ToInt32(itemNode.Attributes["ID"].Value);
                item.Angle = UtilityFunction.ToDouble(itemNode.Attributes["Angle"].Value);
                item.OffsetX = UtilityFunction.ToDouble(itemNode.Attributes["OffsetX"].Value);
                item.OffsetY = UtilityFunction.ToDouble(itemNode.Attributes["OffsetY"].Value);
                item.Char = itemNode.Attributes["Char"].Value;

                info.Marking.MarkingItems.Add(item.ID, item);
              }
            }

            // AddTool stores a new ID or replaces the tool already stored under that ID.
            this.AddTool(info);
            break;

          case "AngleSetting":
            _angleinfo.Load(node);
            break;
        }
      }

      // The name index is rebuilt before the groups are repaired, so it can still include tools
      // that DeleteInvalidTool later changes.
      this.GenerateToolNameList();
      this.DeleteInvalidTool();
    }

    public void ImportCsv(string csvFile)
    {
      #region Limit for try

      // Single quotes are trimmed from header names, so a header written as 'NAME' matches the
      // NAME column.
      string strtemp = "'";
      char[] trimChar = strtemp.ToCharArray();

      // Cells are split on commas, with the double quote as the quoting character, by
      // UtilityFunction.SplitCSV.
      string str = ",";
      string Sep = "\"";
      char[] delimiters = str.ToCharArray();
      char sep = ' ';
      if (Sep != "")
      {
        sep = Sep.ToCharArray()[0];
      }

      // tableID holds the IDs accepted from this file so far and is how a repeated ID in a later
      // row is detected.
      Hashtable tableID = new Hashtable();
      Hashtable tableName = new Hashtable();

      #endregion

      StreamReader sr = null;

      try
      {
        sr = new StreamReader(csvFile);
        // The first line is the header. Column names are matched case-insensitively after
        // upper-casing, and unknown names are ignored.
        string strHeads = sr.ReadLine();

        List<string> arrColumnNames = UtilityFunction.SplitCSV(strHeads, delimiters, sep);

        string strLine = sr.ReadLine();

        // Any parse error on a row ends the import and is passed on to the caller.
        try
        {
          while (strLine != null)
          {
            List<string> arrlines = UtilityFunction.SplitCSV(strLine, delimiters, sep);
            ToolInformation info = new ToolInformation();

            // Column meaning comes from the header row by position. If a row has more cells than
            // the header, the index goes out of range and the import fails.
            for (int i = 0; i < arrlines.Count; i++)
            {
              switch (arrColumnNames[i].ToString().ToUpper().Trim(trimChar))
              {
                case "ID":
                  // A blank ID becomes -1, which sends the row to automatic numbering below.
                  if (arrlines[i] == null || arrlines[i].ToString() == "")
                    info.ID = -1;
                  else
                    info.ID = Convert.ToInt32(arrlines[i]);
                  break;
                case "NAME":
                  info.Name = MakeToolNameValid(arrlines[i].ToString());
                  break;
                case "SHAPE":
                  info.Shape = arrlines[i].ToString();
                  break;
                case "RANGE":
                  info.Range = arrlines[i].ToString();
                  break;
                case "X":
                  info.X = Convert.ToDouble(arrlines[i]);
                  break;
                case "Y":
                  info.Y = Convert.ToDouble(arrlines[i]);
                  break;
                case "R":
                  info.R = Convert.ToDouble(arrlines[i]);
                  break;
                case "TYPE":
                  info.Type = Convert.ToInt32(arrlines[i]);
                  break;
                case "AIRBLOWER":
                  info.AirBlower = Convert.ToBoolean(arrlines[i]);
                  break;
                case "SUBCODE":
                  info.SubCode = arrlines[i].ToString();
                  break;
                case "NEX":
                  info.NEX = Convert.ToBoolean(arrlines[i]);
                  break;
                case "COMMENT":
                  info.Comment = arrlines[i].ToString();
                  break;
                case "SPSHAPE":
                  // The shape XML is stored with '*' in place of '"' so that it does not collide
                  // with the CSV quoting character. Replacing them restores the attribute quotes.
                  info.SPXml = arrlines[i].ToString().Replace("*", "\"");
                  break;
                case "ADAPTER":
                  info.AssignSequence.AdapterEnabled = Convert.ToBoolean(arrlines[i]);
                  break;
                case "SHEAR":
                  info.AssignSequence.ShearAngleEnabled = Convert.ToBoolean(arrlines[i]);
                  break;
                case "SHEARANGLE":
                  info.AssignSequence.ShearAngleValue = Convert.ToDouble(arrlines[i]);
                  break;
                case "YSHEAR":
                  info.AssignSequence.YShear = Convert.ToBoolean(arrlines[i]);
                  break;
                case "MAXOVERLAP":
                  info.AssignSequence.MaxLapAmount = Convert.ToDouble(arrlines[i]);
                  break;
                case "SHEETSAVER":
                  info.AssignSequence.SheetSaver = Convert.ToDouble(arrlines[i]);
                  break;
                case "NIBBLING":
                  info.AssignSequence.NibblingEnabled = Convert.ToBoolean(arrlines[i]);
                  break;
                case "DEFINEPITCH":
                  info.AssignSequence.NibblingFlag = Convert.ToBoolean(arrlines[i]);
                  break;
                case "PITCH":
                  info.AssignSequence.NibblingPitch = Convert.ToDouble(arrlines[i]);
                  break;
                case "PIERCE":
                  info.AssignSequence.PunchPierce = Convert.ToBoolean(arrlines[i]);
                  break;
                case "SINGLEHIT":
                  info.AssignSequence.SingleHit = Convert.ToBoolean(arrlines[i]);
                  break;
                case "AUTOINDEX":
                  info.AssignSequence.AutoIndex = Convert.ToBoolean(arrlines[i]);
                  break;
                case "CLEAR1":
                  // Blank clearance and angle cells are skipped, and the rest are appended in
                  // column order. Unlike ImportXml, nothing here sorts, deduplicates or pads these
                  // lists.
                  if (arrlines[i].ToString() == string.Empty) break;
                  info.AssignSequence.Clearances.Add(Convert.ToDouble(arrlines[i]));
                  break;
                case "CLEAR2":
                  if (arrlines[i].ToString() == string.Empty) break;
                  info.AssignSequence.Clearances.Add(Convert.ToDouble(arrlines[i]));
                  break;
                case "CLEAR3":
                  if (arrlines[i].ToString() == string.Empty) break;
                  info.AssignSequence.Clearances.Add(Convert.ToDouble(arrlines[i]));
                  break;
                case "CLEAR4":
                  if (arrlines[i].ToString() == string.Empty) break;
                  info.AssignSequence.Clearances.Add(Convert.ToDouble(arrlines[i]));
                  break;
                case "CLEAR5":
                  if (arrlines[i].ToString() == string.Empty) break;
                  info.AssignSequence.Clearances.Add(Convert.ToDouble(arrlines[i]));
                  break;
                case "ANGLE1":
                  if (arrlines[i].ToString() == string.Empty) break;
                  info.AssignSequence.Angles.Add(Convert.ToDouble(arrlines[i]));
                  break;
                case "ANGLE2":
                  if (arrlines[i].ToString() == string.Empty) break;
                  info.AssignSequence.Angles.Add(Convert.ToDouble(arrlines[i]));
                  break;
                case "ANGLE3":
                  if (arrlines[i].ToString() == string.Empty) break;
                  info.AssignSequence.Angles.Add(Convert.ToDouble(arrlines[i]));
                  break;
                case "ANGLE4":
                  if (arrlines[i].ToString() == string.Empty) break;
                  info.AssignSequence.Angles.Add(Convert.ToDouble(arrlines[i]));
                  break;
                case "ANGLE5":
                  if (arrlines[i].ToString() == string.Empty) break;
                  info.AssignSequence.Angles.Add(Convert.ToDouble(arrlines[i]));
                  break;
                case "CAXIS":
                  info.AssignSequence.CAxisSortOff = Convert.ToBoolean(arrlines[i]);
                  break;
                case "ESCAPE":
                  info.AssignSequence.EscapeFlag = Convert.ToBoolean(arrlines[i]);
                  break;
                case "ESCAPEVALUE":
                  info.AssignSequence.EscapeValue = Convert.ToDouble(arrlines[i]);
                  break;
                case "START":
                  info.AssignSequence.StartPosition = arrlines[i].ToString();
                  break;
                case "DIRECTION":
                  info.AssignSequence.ProcessDirection = arrlines[i].ToString();
                  break;
                case "ONEDIRECTION":
                  info.AssignSequence.OneDirection = Convert.ToBoolean(arrlines[i]);
                  break;
                case "ZONECOUNT":
                  info.AssignSequence.DividNum = Convert.ToInt32(arrlines[i]);
                  break;
                case "PDC":
                  info.AssignSequence.PDCToolType = arrlines[i].ToString();
                  break;
                case "LINKID":
                  // Link IDs are separated by '|'. Each one passes through int and back to string,
                  // so "07|8" becomes ["7","8"], and empty pieces such as a trailing '|' are
                  // skipped.
                  if (string.Empty != arrlines[i].ToString())
                  {
                    //Sequence Linking string
                    string[] brotherIDs = arrlines[i].ToString().Split('|');
                    for (int linkID = 0; linkID < brotherIDs.Length; linkID++)
                    {
                      if (brotherIDs[linkID] != string.Empty)
                      {
                        info.BrotherIDs.Add(Convert.ToInt32(brotherIDs[linkID]).ToString());
                      }
                    }
                  }
                  break;
                case "LINKCOUNT":
                  info.BrotherNum = Convert.ToInt32(arrlines[i]);
                  break;
                case "PARENTID":
                  // PARENTID becomes RealID, which DeleteInvalidTool uses to check that a linked
                  // member's head exists.
                  info.RealID = Convert.ToInt32(arrlines[i]);
                  break;
                case "MATCHSHAPE":
                  info.AssignSequence.MatchToolShape = Convert.ToBoolean(arrlines[i]);
                  break;

              }
            }

            // A blank or repeated ID takes the counter value, and then the counter is incremented.
            // Starting from 0, a blank row gets ID 0 and leaves the counter at 1. The link data is
            // cleared, so a renumbered row stands alone.
            if (info.ID < 0 || tableID[info.ID] != null)
            {
              info.ID = _maxID++;
              info.RealID = info.ID;
              info.BrotherIDs.Clear();
              info.BrotherNum = 1;
            }

            // The counter is kept one past the largest ID: a row with ID 9 and counter 3 sets it
            // to 10. Because of this, an automatic ID is always above every ID this file has
            // added, so tableID.Add below never meets a duplicate key.
            if (_maxID <= info.ID)
            {
              _maxID = info.ID + 1;
            }

            this.AddTool(info);
            // An ID that matches a tool from an earlier import, and not one from this file, is not
            // renumbered. AddTool then replaces the earlier tool.
            tableID.Add(info.ID, info);

            strLine = sr.ReadLine();
          }
        }
        catch
        {
          throw;
        }

        // This runs only after every row has parsed. If a row fails, the rows before it remain in
        // _toolStock, but the name index is not rebuilt and the groups are not repaired.
        this.GenerateToolNameList();
        this.DeleteInvalidTool();
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        // The reader is disposed whether the import succeeds or throws.
        if (sr != null)
        {
          sr.Dispose();
          sr.Close();
        }
      }
    }

    public void ImportInvOld(string invFile)
    {
      // Counts how many tools share each description so that names get -1, -2 suffixes.
      Hashtable nameList = new Hashtable();
      string description = "";


      int iCount = 0;
      LoadOldToolInventoryForCount(invFile, ref iCount);

      StringBuilder strShape = new StringBuilder(128);
      int acount = 0;
      int dcount = 0;
      float iDimX = 0;
      float iDimY = 0;
      float iDimZ = 0;
      float iToolSize = 0;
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

      // The counter restarts at 0 but the store is not cleared, so this file's IDs 1, 2 and so on
      // replace any tools already stored under those numbers.
      _maxID = 0;
      List<string> SPTToolPaths = new List<string>();

      for (int i = 0; i < iCount; i++)
      {
        GetOldToolInventoryInformation(i, strShape, ref iDimX, ref iDimY, ref iDimZ, ref iToolSize, ref acount, ref a1, ref a2, ref a3, ref a4, ref a5, ref a6, ref dcount, ref d1, ref d2, ref d3, ref d4, ref d5, ref d6);
        ToolInformation info = new ToolInformation();
        // GetShapeName always returns at least two characters ("SP-" for an empty name), so
        // Substring(0, 2) cannot go out of range. Unrecognised shapes start with "SP" and take the
        // special-tool branch.
        info.Shape = this.GetShapeName(strShape.ToString().Trim());

        if (info.Shape.Substring(0, 2) != "SP")
        {
          // Round and square tools carry one dimension, which is copied to Y so that Y is set and
          // described too.
          if (info.Shape == "RO" || info.Shape == "SQ")
            iDimY = iDimX;


          if (iDimX > 0)
          {
            // For every shape except TR, X takes the larger dimension and Y the smaller. With
            // iDimX = 1, iDimY = 2 and factor 25.4, X = 50.8 and Y = 25.4. TR keeps the order as
            // read.
            if (info.Shape != "TR")
            {
              if (iDimY > iDimX)
                info.X = iDimY * _inch;
              else
                info.X = iDimX * _inch;
            }
            else
              info.X = iDimX * _inch;

            description = (info.X * _disInch).TrimValue(5);
          }

          if (iDimY > 0)
          {
            if (info.Shape != "TR")
            {
              if (iDimY > iDimX)
                info.Y = iDimX * _inch;
              else
                info.Y = iDimY * _inch;
            }
            else
              info.Y = iDimY * _inch;

            description = description + " X " + (info.Y * _disInch).TrimValue(5);
          }
          if (iDimZ > 0)
          {
            info.R = iDimZ * _inch;
            description = description + " X " + (info.R * _disInch).TrimValue(5);
          }

          // R is zeroed for these shapes after iDimZ has already been appended to the description,
          // so the name can show a value that is not stored.
          if (info.Shape == "DD" || info.Shape == "OB" || info.Shape == "TR")
            info.R = 0;

          double toolSize;
          // The size is scaled by _inch and then classed by GetRange. For example, 0.75 with
          // factor 25.4 gives 19.05 and range "B". Size is stored in the same scaled unit.
          if (double.TryParse(iToolSize.ToString().Trim(), out toolSize))
          {
            info.Range = this.GetRange(Convert.ToString(iToolSize * _inch));
            info.Size = toolSize * _inch;
          }
          else
            info.Range = iToolSize.ToString().Trim();

          // Round tools get no angles at all.
          if (info.Shape != "RO")
          {
            // Angles arrive in radians and are rounded to whole degrees, so π/2 becomes 90. For
            // SD, 180 is added and values of 360 or more are wrapped: π/2 becomes 270, and 3π/2
            // becomes 450 - 360 = 90. A count of 0 or above 5 adds nothing.
            switch (acount)
            {
              case 1:
                info.AssignSequence.Angles.Add(Math.Round(a1 * 180 / Math.PI, 0));
                if (info.Shape == "SD")
                  if (Math.Round(a1 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0);
                break;
              case 2:
                info.AssignSequence.Angles.Add(Math.Round(a1 * 180 / Math.PI, 0));
                info.AssignSequence.Angles.Add(Math.Round(a2 * 180 / Math.PI, 0));
                if (info.Shape == "SD")
                {
                  if (Math.Round(a1 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0);

                  if (Math.Round(a2 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0);
                }
                break;
              case 3:
                info.AssignSequence.Angles.Add(Math.Round(a1 * 180 / Math.PI, 0));
                info.AssignSequence.Angles.Add(Math.Round(a2 * 180 / Math.PI, 0));
                info.AssignSequence.Angles.Add(Math.Round(a3 * 180 / Math.PI, 0));
                if (info.Shape == "SD")
                {
                  if (Math.Round(a1 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0);

                  if (Math.Round(a2 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0);

                  if (Math.Round(a3 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0);
                }

                break;
              case 4:
                info.AssignSequence.Angles.Add(Math.Round(a1 * 180 / Math.PI, 0));
                info.AssignSequence.Angles.Add(Math.Round(a2 * 180 / Math.PI, 0));
                info.AssignSequence.Angles.Add(Math.Round(a3 * 180 / Math.PI, 0));
                info.AssignSequence.Angles.Add(Math.Round(a4 * 180 / Math.PI, 0));

                if (info.Shape == "SD")
                {
                  if (Math.Round(a1 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0);

                  if (Math.Round(a2 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0);

                  if (Math.Round(a3 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0);

                  if (Math.Round(a4 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[3] = Math.Round(a4 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[3] = Math.Round(a4 * 180 / Math.PI + 180, 0);
                }
                break;
              case 5:
                info.AssignSequence.Angles.Add(Math.Round(a1 * 180 / Math.PI, 0));
                info.AssignSequence.Angles.Add(Math.Round(a2 * 180 / Math.PI, 0));
                info.AssignSequence.Angles.Add(Math.Round(a3 * 180 / Math.PI, 0));
                info.AssignSequence.Angles.Add(Math.Round(a4 * 180 / Math.PI, 0));
                info.AssignSequence.Angles.Add(Math.Round(a5 * 180 / Math.PI, 0));

                if (info.Shape == "SD")
                {
                  if (Math.Round(a1 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0);

                  if (Math.Round(a2 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0);

                  if (Math.Round(a3 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0);

                  if (Math.Round(a4 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[3] = Math.Round(a4 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[3] = Math.Round(a4 * 180 / Math.PI + 180, 0);

                  if (Math.Round(a5 * 180 / Math.PI + 180, 0) >= 360)
                    info.AssignSequence.Angles[4] = Math.Round(a5 * 180 / Math.PI + 180, 0) - 360;
                  else
                    info.AssignSequence.Angles[4] = Math.Round(a5 * 180 / Math.PI + 180, 0);
                }
                break;
            }
          }


          #region Get Number of Clearances
          // Only the first dcount clearances are stored, each scaled by _inch. A count of 0 or
          // above 5 stores none.
          switch (dcount)
          {
            case 1:
              info.AssignSequence.Clearances.Add(d1 * _inch);
              break;
            case 2:
              info.AssignSequence.Clearances.Add(d1 * _inch);
              info.AssignSequence.Clearances.Add(d2 * _inch);
              break;
            case 3:
              info.AssignSequence.Clearances.Add(d1 * _inch);
              info.AssignSequence.Clearances.Add(d2 * _inch);
              info.AssignSequence.Clearances.Add(d3 * _inch);
              break;
            case 4:
              info.AssignSequence.Clearances.Add(d1 * _inch);
              info.AssignSequence.Clearances.Add(d2 * _inch);
              info.AssignSequence.Clearances.Add(d3 * _inch);
              info.AssignSequence.Clearances.Add(d4 * _inch);
              break;
            case 5:
              info.AssignSequence.Clearances.Add(d1 * _inch);
              info.AssignSequence.Clearances.Add(d2 * _inch);
              info.AssignSequence.Clearances.Add(d3 * _inch);
              info.AssignSequence.Clearances.Add(d4 * _inch);
              info.AssignSequence.Clearances.Add(d5 * _inch);
              break;
          }
          #endregion

          // The name is the shape code, the description and a counter, so two tools described "RE
          // 2 X 1" are named "RE 2 X 1-1" and "RE 2 X 1-2". These names do not go through
          // MakeToolNameValid.
          description = info.Shape + " " + description.Trim();

          if (nameList.Contains(description))
          {
            nameList[description] = (int)nameList[description] + 1;
            info.Name = description + "-" + nameList[description].ToString();
          }
          else
          {
            nameList.Add(description, 1);
            info.Name = description + "-" + "1";
          }

          // A triangle's shape XML is generated from its stored X and Y by ReadTRtools.
          if (info.Shape == "TR")
          {
            ReadTRtools trRead = new ReadTRtools(info.X, info.Y);
            info.SPXml = trRead.AppendToolShap();
          }

          // The counter is incremented before it is used, so the first standard tool gets ID 1.
          this._maxID++;
          info.ID = _maxID;
          this.AddTool(info);
        }
        else
        {
          // Special tools are not added here. Only their file path is collected: shape "SP-ABC"
          // gives the folder followed by "ABC.spt". ReadSPtools reads them after the loop, using
          // the fixed factor 25.4 regardless of ImportUnit.
          SPTToolPaths.Add(_specFolder + info.Shape.Substring(3) + ".spt");
        }
      }

      if (SPTToolPaths.Count > 0)
      {
        ReadSPtools sptread = new ReadSPtools();
        // This method does not rebuild the name index or repair groups afterwards, unlike
        // ImportInv and the XML and CSV imports.
        sptread.ReadSPtool(25.4, SPTToolPaths.ToArray(), this);
      }
    }

    /// <summary>
    /// Like ImportInvOld, except that special tools are numbered and stored in read order with
    /// their range, angles and clearances. Their IDs are then handed to ReadSPtools together with
    /// their file paths, so the tools are completed in place.
    /// </summary>
    public void ImportInv(string invFile)
    {
      Hashtable nameList = new Hashtable();
      string description = "";

      int iCount = 0;
      LoadOldToolInventoryForCount(invFile, ref iCount);

      StringBuilder strShape = new StringBuilder(128);
      int acount = 0;
      int dcount = 0;
      float iDimX = 0;
      float iDimY = 0;
      float iDimZ = 0;
      float iToolSize = 0;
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

      _maxID = 0;
      Dictionary<int, string> spToolList = new Dictionary<int, string>(); // Id(index), path

      for (int i = 0; i < iCount; i++)
      {
        GetOldToolInventoryInformation(i, strShape, ref iDimX, ref iDimY, ref iDimZ, ref iToolSize, ref acount, ref a1, ref a2, ref a3, ref a4, ref a5, ref a6, ref dcount, ref d1, ref d2, ref d3, ref d4, ref d5, ref d6);
        ToolInformation info = new ToolInformation();
        info.Shape = this.GetShapeName(strShape.ToString().Trim());

        // Only standard shapes take dimensions. Special tools keep X, Y and R as ToolInformation
        // created them, and their description is replaced further down.
        if (info.Shape.Substring(0, 2) != "SP")
        {
          if (info.Shape == "RO" || info.Shape == "SQ")
            iDimY = iDimX;


          if (iDimX > 0)
          {
            if (info.Shape != "TR")
            {
              if (iDimY > iDimX)
                info.X = iDimY * _inch;
              else
                info.X = iDimX * _inch;
            }
            else
              info.X = iDimX * _inch;

            description = (info.X * _disInch).TrimValue(5);
          }

          if (iDimY > 0)
          {
            if (info.Shape != "TR")
            {
              if (iDimY > iDimX)
                info.Y = iDimX * _inch;
              else
                info.Y = iDimY * _inch;
            }
            else
              info.Y = iDimY * _inch;

            description = description + " X " + (info.Y * _disInch).TrimValue(5);
          }
          if (iDimZ > 0)
          {
            info.R = iDimZ * _inch;
            description = description + " X " + (info.R * _disInch).TrimValue(5);
          }

          if (info.Shape == "DD" || info.Shape == "OB" || info.Shape == "TR")
            info.R = 0;
        }

        // The range is also needed for special tools
        double toolSize;
        if (double.TryParse(iToolSize.ToString().Trim(), out toolSize))
        {
          info.Range = this.GetRange(Convert.ToString(iToolSize * _inch));
          info.Size = toolSize * _inch;
        }
        else
          info.Range = iToolSize.ToString().Trim();

        // Unlike ImportInvOld, special tools also receive angles here, with the same degree
        // conversion. The SD flip does not apply to them because their shape starts with "SP".
        if (info.Shape != "RO")
        {
          switch (acount)
          {
            case 1:
              info.AssignSequence.Angles.Add(Math.Round(a1 * 180 / Math.PI, 0));
              if (info.Shape == "SD")
                if (Math.Round(a1 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0);
              break;
            case 2:
              info.AssignSequence.Angles.Add(Math.Round(a1 * 180 / Math.PI, 0));
              info.AssignSequence.Angles.Add(Math.Round(a2 * 180 / Math.PI, 0));
              if (info.Shape == "SD")
              {
                if (Math.Round(a1 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0);

                if (Math.Round(a2 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0);
              }
              break;
            case 3:
              info.AssignSequence.Angles.Add(Math.Round(a1 * 180 / Math.PI, 0));
              info.AssignSequence.Angles.Add(Math.Round(a2 * 180 / Math.PI, 0));
              info.AssignSequence.Angles.Add(Math.Round(a3 * 180 / Math.PI, 0));
              if (info.Shape == "SD")
              {
                if (Math.Round(a1 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0);

                if (Math.Round(a2 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0);

                if (Math.Round(a3 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0);
              }

              break;
            case 4:
              info.AssignSequence.Angles.Add(Math.Round(a1 * 180 / Math.PI, 0));
              info.AssignSequence.Angles.Add(Math.Round(a2 * 180 / Math.PI, 0));
              info.AssignSequence.Angles.Add(Math.Round(a3 * 180 / Math.PI, 0));
              info.AssignSequence.Angles.Add(Math.Round(a4 * 180 / Math.PI, 0));

              if (info.Shape == "SD")
              {
                if (Math.Round(a1 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0);

                if (Math.Round(a2 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0);

                if (Math.Round(a3 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0);

                if (Math.Round(a4 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[3] = Math.Round(a4 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[3] = Math.Round(a4 * 180 / Math.PI + 180, 0);
              }
              break;
            case 5:
              info.AssignSequence.Angles.Add(Math.Round(a1 * 180 / Math.PI, 0));
              info.AssignSequence.Angles.Add(Math.Round(a2 * 180 / Math.PI, 0));
              info.AssignSequence.Angles.Add(Math.Round(a3 * 180 / Math.PI, 0));
              info.AssignSequence.Angles.Add(Math.Round(a4 * 180 / Math.PI, 0));
              info.AssignSequence.Angles.Add(Math.Round(a5 * 180 / Math.PI, 0));

              if (info.Shape == "SD")
              {
                if (Math.Round(a1 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[0] = Math.Round(a1 * 180 / Math.PI + 180, 0);

                if (Math.Round(a2 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[1] = Math.Round(a2 * 180 / Math.PI + 180, 0);

                if (Math.Round(a3 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[2] = Math.Round(a3 * 180 / Math.PI + 180, 0);

                if (Math.Round(a4 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[3] = Math.Round(a4 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[3] = Math.Round(a4 * 180 / Math.PI + 180, 0);

                if (Math.Round(a5 * 180 / Math.PI + 180, 0) >= 360)
                  info.AssignSequence.Angles[4] = Math.Round(a5 * 180 / Math.PI + 180, 0) - 360;
                else
                  info.AssignSequence.Angles[4] = Math.Round(a5 * 180 / Math.PI + 180, 0);
              }
              break;
          }
        }


        #region Get Number of Clearances
        switch (dcount)
        {
          case 1:
            info.AssignSequence.Clearances.Add(d1 * _inch);
            break;
          case 2:
            info.AssignSequence.Clearances.Add(d1 * _inch);
            info.AssignSequence.Clearances.Add(d2 * _inch);
            break;
          case 3:
            info.AssignSequence.Clearances.Add(d1 * _inch);
            info.AssignSequence.Clearances.Add(d2 * _inch);
            info.AssignSequence.Clearances.Add(d3 * _inch);
            break;
          case 4:
            info.AssignSequence.Clearances.Add(d1 * _inch);
            info.AssignSequence.Clearances.Add(d2 * _inch);
            info.AssignSequence.Clearances.Add(d3 * _inch);
            info.AssignSequence.Clearances.Add(d4 * _inch);
            break;
          case 5:
            info.AssignSequence.Clearances.Add(d1 * _inch);
            info.AssignSequence.Clearances.Add(d2 * _inch);
            info.AssignSequence.Clearances.Add(d3 * _inch);
            info.AssignSequence.Clearances.Add(d4 * _inch);
            info.AssignSequence.Clearances.Add(d5 * _inch);
            break;
        }
        #endregion

        // Special tools are named only by their shape code. The description may still hold text
        // from the previous tool, which is why the shape-only name is set here.
        if (info.Shape.Substring(0, 2) != "SP")
        {
          description = info.Shape + " " + description.Trim();
        }
        else
        {
          description = info.Shape;
        }

        // Tools with the same description get numbered suffixes -1, -2 and so on, as in
        // ImportInvOld.
        if (nameList.Contains(description))
        {
          nameList[description] = (int)nameList[description] + 1;
          info.Name = description + "-" + nameList[description].ToString();
        }
        else
        {
          nameList.Add(description, 1);
          info.Name = description + "-" + "1";
        }

        if (info.Shape == "TR")
        {
          ReadTRtools trRead = new ReadTRtools(info.X, info.Y);
          info.SPXml = trRead.AppendToolShap();
        }

        // Every tool, standard or special, is numbered in file order, so the tool at index i gets
        // ID i + 1 and nothing is skipped.
        this._maxID++;
        info.ID = _maxID;
        this.AddTool(info);

        if (info.Shape.Substring(0, 2) == "SP")
        {
          // The key is the ID just assigned, so ReadSPtool can find the placeholder tool it has to
          // complete.
          spToolList.Add(info.ID, _specFolder + info.Shape.Substring(3) + ".spt");
        }
      }

      // Read spt tools
      if (spToolList.Count > 0)
      {
        ReadSPtools sptread = new ReadSPtools();
        // This overload takes the ID-to-path map rather than a plain path list.
        sptread.ReadSPtool(25.4, spToolList, this);
      }

      // ReadSPtool renames the special tools in place, so the name index is built again.
      this.GenerateToolNameList();
    }

    /// <summary>
    /// Reads the special-tool files from a folder into this inventory with the fixed factor 25.4.
    /// The name index is not rebuilt afterwards.
    /// </summary>
    public void ImportSpt(string spFolder)
    {
      PRIRALIA.DataModel.DataStructure.ReadSPtools read = new ReadSPtools();
      read.ReadSPtool(25.4, spFolder, this);
    }

    /// <summary>
    /// Same as the folder overload, but with an explicit list of files.
    /// </summary>
    public void ImportSpt(string[] spFiles)
    {
      PRIRALIA.DataModel.DataStructure.ReadSPtools read = new ReadSPtools();
      read.ReadSPtool(25.4, spFiles, this);
    }

    #region private functions
    /// <summary>
    /// Maps full shape names and two-letter codes to a two-letter code. "ROUND" gives "RO", "RC"
    /// gives "RR" and "GR" is kept. Matching is case-sensitive, so "round" falls to the default and
    /// becomes "SP-round", and a name such as "HEX" becomes "SP-HEX".
    /// </summary>
    private string GetShapeName(string str)
    {
      switch (str.Trim())
      {
        case "ROUND":
          return "RO";
        case "OBROUND":
          return "OB";
        case "RECTANGLE":
          return "RE";
        case "SQUARE":
          return "SQ";
        case "SINGLE D":
          return "SD";
        case "DOUBLE D":
          return "DD";
        case "CORNORR":
          return "CR";
        case "CORNERR":
          return "CR";
        case "C RADIUS":
          return "CR";
        case "ROUNDED C":
          return "RR";
        case "TRIANGLE":
          return "TR";
        case "RIGHT ANGLE SHEAR":
          return "SH";
        case "LASER CUTTING TOOL":
          return "LA";
        case "RO":
          return str.Trim().ToUpper();
        case "OB":
          return str.Trim().ToUpper();
        case "RE":
          return str.Trim().ToUpper();
        case "SQ":
          return str.Trim().ToUpper();
        case "SD":
          return str.Trim().ToUpper();
        case "DD":
          return str.Trim().ToUpper();
        case "CR":
          return str.Trim().ToUpper();
        case "RC":
          return "RR";
        case "TR":
          return str.Trim().ToUpper();
        case "GR":
          return str.Trim().ToUpper();
        case "LA":
          return str.Trim().ToUpper();
        case "SH":
          return str.Trim().ToUpper();
        default:
          return "SP-" + str;
      }
    }
    /// <summary>
    /// Text that does not parse as a number under the current culture is returned unchanged.
    /// Otherwise the first upper bound the value does not exceed picks a letter: "19.05" gives "B",
    /// "200" gives "M", and a negative value gives "A". Values above the last bound come back as
    /// the original text, so "30000" returns "30000".
    /// </summary>
    private string GetRange(string Range)
    {
      try
      {
        double.Parse(Range);
      }
      catch
      {
        return Range;
      }
      if (double.Parse(Range) <= 12.70005) return "A";
      if (double.Parse(Range) <= 31.750124999999997) return "B";
      if (double.Parse(Range) <= 50.8002) return "C";
      if (double.Parse(Range) <= 88.90034999999999) return "D";
      if (double.Parse(Range) <= 114.30045) return "E";
      if (double.Parse(Range) <= 152.4006) return "F";
      if (double.Parse(Range) <= 25400.0745999) return "M";
      return Range;
    }


    /// <summary>
    /// A new ID is stored and, when its name is non-blank, not yet indexed and BrotherNum is not
    /// -1, its name is indexed. Linked members, which have BrotherNum -1, therefore stay out of the
    /// name index.
    /// </summary>
    public void AddTool(ToolInformation info)
    {
      if (!_toolStock.ContainsKey(info.ID))
      {
        _toolStock.Add(info.ID, info);

        if (info.Name.Trim() != "" && !_toolNameStock.ContainsKey(info.Name) && info.BrotherNum > -1)
          _toolNameStock.Add(info.Name, info.ID);
      }
      else
      {
        // For an existing ID the stored tool is replaced. When tool 5 is renamed from "A" to "B",
        // "A" leaves the index and "B" is added if free.
        string oldName = _toolStock[info.ID].Name;

        _toolStock[info.ID] = info;

        // The old name is dropped when the tool no longer has it.
        if (oldName.Trim() != "" && oldName != info.Name)
          _toolNameStock.Remove(oldName);

        if (info.Name != "" && !_toolNameStock.ContainsKey(info.Name) && info.BrotherNum > -1)
          _toolNameStock.Add(info.Name, info.ID);
      }
    }

    /// <summary>
    /// This rebuilds the index from scratch in the store's enumeration order, and the first tool
    /// met with a name keeps it. Unlike AddTool, it also indexes linked members whose BrotherNum is
    /// -1.
    /// </summary>
    public void GenerateToolNameList()
    {
      _toolNameStock.Clear();

      foreach (int id in _toolStock.Keys)
      {
        ToolInformation info = _toolStock[id];

        if (info.Name.Trim() != "" && !_toolNameStock.ContainsKey(info.Name))
          _toolNameStock.Add(info.Name, info.ID);
      }
    }

    /// <summary>
    /// Enforces the link-group shape. A head has BrotherNum equal to the group size and BrotherIDs
    /// listing the other members. Each member has BrotherNum -1, an empty list and RealID set to
    /// the head's ID. A standalone tool has BrotherNum 1 and RealID equal to its own ID.
    /// </summary>
    public void DeleteInvalidTool()
    {
      List<int> invalidTools = new List<int>();

      foreach (int id in _toolStock.Keys)
      {
        ToolInformation ainfo = _toolStock[id];
        if (ainfo.BrotherNum == 1)
          ainfo.RealID = ainfo.ID;

        if (ainfo.BrotherNum == -1)
          ainfo.BrotherIDs.Clear();

        // A head whose count does not match its list is marked for reset. A member is left alone
        // when its head exists, and a member whose RealID is missing is also reset.
        if (ainfo.BrotherNum != (ainfo.BrotherIDs.Count + 1))
        {
          if (ainfo.BrotherNum == -1 && ainfo.BrotherIDs.Count == 0 && _toolStock.ContainsKey(ainfo.RealID))
            continue;
          else
            invalidTools.Add(ainfo.ID);
        }
        else
        {
          List<object> deletList = new List<object>();
          foreach (object ID in ainfo.BrotherIDs)
          {
            // For a valid head, missing IDs are dropped and the count is lowered to match, while
            // IDs that exist are turned into members pointing at this head. Head 3 with count 3
            // and list ["4","9"], where 9 is absent, ends with count 2 and list ["4"], and tool 4
            // gets BrotherNum -1 and RealID 3.
            if (!this._toolStock.ContainsKey(Convert.ToInt32(ID.ToString())))
            {
              ainfo.BrotherNum--;
              deletList.Add(ID);
            }
            else
            {
              _toolStock[Convert.ToInt32(ID.ToString())].BrotherNum = -1;
              _toolStock[Convert.ToInt32(ID.ToString())].BrotherIDs.Clear();
              _toolStock[Convert.ToInt32(ID.ToString())].RealID = ainfo.ID;
            }
          }

          // The removal is done after the loop because the list cannot change while it is being
          // enumerated. The entries found missing are removed as they are stored.
          foreach (object ID in deletList)
          {
            ainfo.BrotherIDs.Remove(ID);
          }
        }
      }

      // The resets run after the whole walk, so they override any membership a head assigned to
      // the same tool during the walk. Each reset tool becomes standalone.
      foreach (int id in invalidTools)
      {
        ToolInformation ainfo = _toolStock[id];
        ainfo.BrotherNum = 1;
        ainfo.BrotherIDs.Clear();
        ainfo.RealID = ainfo.ID;
      }


    }
    /// <summary>
    /// 获取形状刀具库里特殊刀具名称
    /// </summary>
    public List<string> GetSptNames()
    {
      // Collects the indexed names of tools whose Shape is exactly "SP". Tools with no name, or
      // not in the index, are never listed.
      List<string> sptNameList = new List<string>();

      if (this._toolNameStock.Count > 0)
      {
        foreach (KeyValuePair<string, int> item in this._toolNameStock)
        {
          ToolInformation info = new ToolInformation();
          int sptID = this._toolNameStock[item.Key];

          if (this._toolStock.Count > 0)
          {
            // The store's indexer throws if the name index holds an ID that is no longer in
            // _toolStock, for example after a caller removed it through ToolStock.
            info = this._toolStock[sptID];

            if (info.Shape == "SP")
            {
              sptNameList.Add(item.Key);
            }
          }
        }
      }

        return sptNameList;
    }
    /// <summary>
    /// 依据特殊刀具名称获取刀具信息
    /// </summary>
    public ToolInformation GetToolInfoBySptName(string sptName)
    {
      // A new ToolInformation is returned when the name index is empty. Otherwise the dictionary
      // indexer throws KeyNotFoundException for a name that is not indexed.
      ToolInformation info = new ToolInformation();        

      if (this._toolNameStock.Count > 0)
      {        
        int sptID = this._toolNameStock[sptName];

        if (this._toolStock.Count > 0)
        {
          info = this._toolStock[sptID];  
        }

      }

      return info;
    }
    #endregion

    /// <summary>
    /// Static, and shared by every instance, because the static MakeToolNameValid reads it. It
    /// starts true and selects which symbol set that method removes.
    /// </summary>
    static bool _fromFile = true;    
  }
}
