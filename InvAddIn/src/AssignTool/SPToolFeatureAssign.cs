using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using System.IO;
using Microsoft.Win32;
using PRIRALIA.CommonUtilLib.Win32;
using Inventor;
using System.Management;

using PRIRALIA.InvAddIn.AssignTool;
using System.Reflection;
using PRIRALIA.InvAddIn.Browser;
using Microsoft.VisualBasic.Compatibility.VB6;
using PRIRALIA.CommonUtilLib.General;
using System.Xml;
using PRIRALIA.DataModel.DataStructure;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using Application = Inventor.Application;
using Attribute = Inventor.Attribute;
using Color = Inventor.Color;
using Point = Inventor.Point;
using Path = System.IO.Path;
using File = System.IO.File;

namespace PRIRALIA.InvAddIn.AssignTool
{
	public partial class SPToolFeatureAssign
	{
		#region Dll

		/// <summary>
		/// Native writer behind SaveAsPrt: InitFwPart starts a part with its size and thickness,
		/// the Add calls append geometry, bend and punch records, and SaveFwPart writes the result
		/// to the given path. SaveAsPrt calls InitFwPart before any Add call and SaveFwPart last.
		/// </summary>
		[DllImport("OldFWIO.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern void InitFwPart(float width, float height, float thickness,
		   short quantity, string pProductName, string pAssembleName, string materialName,
		   string pMachineName, string pInventorName,
		  string pMaterialFileName);

		/// <summary>
		/// Takes a start or center point relative to the flat pattern's lower-left corner, a type
		/// byte and a parameter array whose slots depend on that type. The callers in this class
		/// fill nine floats and pass zeros and null for the tool arguments.
		/// </summary>
		[DllImport("OldFWIO.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int AddPatternToFwPart(float coordinateX, float coordinateY, Byte type, int flags, float[] parm,
			 int toolFlags, float toolAngle, float ptXOnToolEdge, float ptYOnToolEdge, float firstOriginX, float firstOriginY,
		   string pSpToolName, short nPunchOutGridRow, short nPunchOutGridCol, float xSpace, float ySpace);

		/// <summary>
		/// Adds a punch record at a position and angle that names a special tool; GetInfoOfPunch
		/// calls it once for each punch that has an assigned tool.
		/// </summary>
		[DllImport("OldFWIO.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int AddGroupPatIntoFwPart(float coordinateX, float coordinateY, float toolAngle, string pSpToolName);

		[DllImport("OldFWIO.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern Int16 AddPatIntoGroupPat(int GroupId, float coordinateX, float coordinateY, Byte type, int flags, float[] parm);

		[DllImport("OldFWIO.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern Int64 SaveFwPart(string pFullPath, Int16 vers);
		#endregion

		/// <summary>
		/// Raised by OnUnSelect when the browser reports a selection with an empty node name, so
		/// listeners can drop their current tool.
		/// </summary>
		public event UnSelectToolHandler UnSelectToolEvent;
		public delegate void UnSelectToolHandler();

		/// <summary>
		/// When true, a PartFeature passed as the selection is ignored by the assign methods and by
		/// GetSelectedFeatFace, and AssignSPToolInFlat adds the browser node. When false, the
		/// feature itself is used.
		/// </summary>
		public bool AllwaysDisplay = true;
		/// <summary>
		/// Scale from Inventor's internal centimetres to output units: 0.3937 inches per
		/// centimetre. The XML and BMF exports multiply it by 25.4 for their duration, which gives
		/// 10, so 2.5 cm is written as 25. SaveDataToXml and the private SaveAsBmf restore the
		/// saved value afterwards.
		/// </summary>
		float _ratio = 39.37007874f / 100f;		//mm
		/// <summary>
		/// Client id for the tool graphics being created. The CAMAttributeID setter keeps it
		/// unique, while GetToolBodysfromDoc sets it directly to a stored attribute set name.
		/// </summary>
		string _camAttrbute = "";
		int _displayToolName = 1;
		bool _displayToolImage = true;
		/// <summary>
		/// Maps flat-pattern edges to folded-model edges for hole and punch features and is filled
		/// by BuildMapOfFeatures. Lookups from flat selections and from GetFeatureBy find nothing
		/// until that method has run.
		/// </summary>
		Dictionary<Edge, Edge> _edgeMap = new Dictionary<Edge, Edge>();
		/// <summary>
		/// Same mapping for faces. GetPartFeatureOfFlatPatternFace searches its keys by internal
		/// name.
		/// </summary>
		Dictionary<Face, Face> _faceMap = new Dictionary<Face, Face>();

		private Document _document;
		private Application _inventorApplication;
		protected BrowserControl _BrowserControl = null;
		/// <summary>
		/// When true, AssignSPTool and AssignSPToolInFlat return null without doing anything.
		/// </summary>
		private bool _stopSelectEvent = false;


		private int _id = 0;
		/// <summary>
		/// Lower-left corner of the flat pattern's outer loop, set by GetSizeofPart. Every FwPart
		/// coordinate is taken relative to it, so GetSizeofPart must run before the Fetch methods
		/// in the FwPart route.
		/// </summary>
		Point _leftDown = null;
		/// <summary>
		/// Face used by the one-argument DynamicGetToolBodyTransform. While it is null, that call
		/// gives a plain translation.
		/// </summary>
		Face _dymSelFace = null;
		private bool _highlight = false;
		private bool _isFlatMode = false;
		/// <summary>
		/// Direction of the last flat punch matched in GetPunchPoints. GetRotateTrans(norm, atFlat)
		/// flips the tool on the flat pattern when it is true, and IsFlip reads it.
		/// </summary>
		private bool _isPunchUp = false;
		public SurfaceBody _toolBody;
		/// <summary>
		/// When true, the XML and BMF exports keep _ratio in inches instead of scaling it by 25.4,
		/// the header unit reads "2" instead of "1", and the converter gets unit 1 instead of 0.
		/// </summary>
		private bool _isSDDJInch = false;


		/// <summary>
		/// Keeps the document and application, then rebuilds and shows the tool bodies already
		/// stored on the part's features. Both fields must be set first because GetToolBodysfromDoc
		/// uses them.
		/// </summary>
		public SPToolFeatureAssign(Document document, Application inventorApplication)
		{
			_document = document;
			_inventorApplication = inventorApplication;
			_leftDown = _inventorApplication.TransientGeometry.CreatePoint(0, 0, 0);
			GetToolBodysfromDoc();
		}

		/// <summary>
		/// Returns the part's flat pattern, unfolding the sheet metal first if none exists, so
		/// reading this property can change the document. The cast assumes a part document with a
		/// sheet-metal definition.
		/// </summary>
		public FlatPattern SheetFlatPattern
		{
			get
			{
				PartDocument document = (PartDocument)_document;
				SheetMetalComponentDefinition sheetMetalComponentDef =
						document.ComponentDefinition as SheetMetalComponentDefinition;
				if (!sheetMetalComponentDef.HasFlatPattern)
					sheetMetalComponentDef.Unfold();
				return sheetMetalComponentDef.FlatPattern;
			}
		}

		/// <summary>
		/// Snapshot list of the flat pattern's client graphics, rebuilt on every read. The folded
		/// model's collection is not included.
		/// </summary>
		public List<ClientGraphics> BothClientGraphicsCollection
		{
			get
			{
				PartDocument document = _document as PartDocument;
				PartComponentDefinition partDef = document.ComponentDefinition;

				List<ClientGraphics> c = new List<ClientGraphics>();
				foreach (ClientGraphics cg in this.SheetFlatPattern.ClientGraphicsCollection)
				{
					c.Add(cg);
				}
				return c;
			}
		}

		/// <summary>
		/// Setting stores value + "-1", then looks for a flat-pattern graphic with that id and, on
		/// a clash, retries with value + "-" + x for increasing x. Example: with "T-1" taken, x
		/// becomes 1 and "T-1" is tried again, then x = 2 gives "T-2". Each pass rebuilds the
		/// graphics list.
		/// </summary>
		public string CAMAttributeID
		{
			get { return _camAttrbute; }
			set
			{
				string pValue = value + "-" + "1";
				_camAttrbute = pValue;
				bool idInUse = true;
				int x = 0;
				// The inner loop leaves idInUse true only when it breaks on a match. Finishing the
				// loop without a match, or finding an empty collection, ends the retries.
				while (idInUse)
				{
					if (BothClientGraphicsCollection.Count == 0)
					{
						idInUse = false;
					}
					foreach (ClientGraphics cg in BothClientGraphicsCollection)
					{
						if (cg.ClientId == _camAttrbute)
						{
							idInUse = true;
							x++;
							_camAttrbute = value + "-" + x.ToString();
							break;
						}
						idInUse = false;
					}
				}
			}
		}

		/// <summary>
		/// Each read increments the counter and returns it, so two reads give different values.
		/// SaveDataToXml resets it to 0, so the first XML object id is 1.
		/// </summary>
		public int ID
		{
			get
			{
				_id++;
				return _id;

			}
			set
			{
				_id = value;
			}
		}

		/// <summary>
		/// Each non-null assignment adds handlers for the control's select and delete events.
		/// </summary>
		public BrowserControl FenvilinCAMControl
		{
			get { return _BrowserControl; }
			set
			{
				_BrowserControl = value;
				if (_BrowserControl != null)
				{
					_BrowserControl.SelecteNodeEvent += new BrowserControl.SelectNodeHandler(this._BrowserControl_SelecteNodeEvent);
					_BrowserControl.DeleteNodeEvent += new BrowserControl.DeleteNodeHandler(this._BrowserControl_DeleteNodeEvent);
				}
			}
		}

		public bool Highlight
		{
			get
			{
				return _highlight;
			}
			set
			{
				_highlight = value;
			}
		}

		public Face DymSelFace
		{
			get { return _dymSelFace; }
		}

		public int DisplayToolName
		{
			get { return _displayToolName; }
			set
			{
				_displayToolName = value;
				SetSPTDisplayFlag();
			}
		}

		/// <summary>
		/// An unchanged value returns at once. Turning the display off deletes every client graphic
		/// on both the flat pattern and the folded model. Turning it on rebuilds the graphics from
		/// the stored attributes. Either way the view is redrawn.
		/// </summary>
		public bool DisplayToolImage
		{
			get { return _displayToolImage; }
			set
			{
				if (_displayToolImage == value)
				{
					return;
				}
				_displayToolImage = value;
				if (!_displayToolImage)
				{
					HideSPTool();
				}
				else
				{
					GetToolBodysfromDoc();
				}
				_inventorApplication.ActiveView.Update();
			}
		}

		public bool IsFlatMode
		{
			get { return _isFlatMode; }
			set
			{
				_isFlatMode = value;
			}
		}

		/// <summary>
		/// Builds the export XML and hands it to the IGA parser COM object, which writes the file.
		/// Parser failures are shown in a message box rather than thrown, but errors raised while
		/// building the XML propagate to the caller.
		/// </summary>
		public void SaveAsIGA(string fileName)
		{
			XmlDocument xmlDoc = SaveDataToXml(fileName);
			try
			{
				IGAWrapperExLib.IIGAParserEx IGAEparser = new IGAWrapperExLib.IGAParserExClass();
				IGAEparser.SaveIGA(fileName, xmlDoc.OuterXml);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// FwPart route: dimensions come out in inches because _ratio is not scaled here. The order
		/// matters: GetSizeofPart sets _leftDown and InitFwPart starts the part, then the maps are
		/// built and the null-parent Fetch, bend and punch calls append records, and SaveFwPart
		/// writes last.
		/// </summary>
		public void SaveAsPrt(string fileName)
		{
			double thic = GetThicknessOfSheetMetal() * _ratio;
			string partName = System.IO.Path.GetFileNameWithoutExtension(fileName);
			double[] sizeOfPart = GetSizeofPart();
			InitFwPart((float)sizeOfPart[0], (float)sizeOfPart[1], (float)thic, 1, partName, null, null, null, null, null);
			BuildMapOfFeatures();
			FetchDataFromFlatPattern(null);
			GetInfoOfBendLine(null);
			GetInfoOfPunch(null);
			SaveFwPart(fileName, (Int16)140);
		}

		/// <summary>
		/// Writes a temporary IGA in the user's local application data folder, deleting an older
		/// copy of that name first. It converts to BMF only if the IGA file exists afterwards.
		/// </summary>
		public void SaveAsBmf(string fileName)
		{
			string tempFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			string filename = tempFilePath + @"\" + Path.GetFileNameWithoutExtension(fileName) + ".iga";
			if (File.Exists(filename))
			{
				File.Delete(filename);
			}
			SaveAsIGA(filename);
			if (File.Exists(filename))
			{
				SaveAsBmf(fileName, filename);
			}
		}

		/// <summary>
		/// Writes PRT, IGA and BMF side by side with the same base name. The BMF step reads the IGA
		/// just written, so the IGA save must come before it.
		/// </summary>
		public void SaveAll(string fileName)
		{
			string onlyFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
			string path = System.IO.Path.GetDirectoryName(fileName);
			string onlyFilePath = path + @"\" + onlyFileName;

			SaveAsPrt(onlyFilePath + ".prt");
			SaveAsIGA(onlyFilePath + ".iga");
			SaveAsBmf(onlyFilePath + ".bmf", onlyFilePath + ".iga");
		}

		/// <summary>
		/// Reports the flat-pattern width, height and thickness in inches, since _ratio is unscaled
		/// here. As a side effect, GetSizeofPart updates _leftDown.
		/// </summary>
		public void GetPartInfo(ref double x, ref double y, ref double thickness)
		{
			thickness = GetThicknessOfSheetMetal() * _ratio;
			double[] sizeOfPart = GetSizeofPart();
			x = sizeOfPart[0];
			y = sizeOfPart[1];
		}
		/// <summary>
		/// Runs the external converter on an IGA file. _ratio is scaled to millimetres unless inch
		/// mode is set, so the thickness argument matches the XML. The registry unit and BMF
		/// version are swapped in before the run and swapped back after it, and _ratio is restored
		/// at the end.
		/// </summary>
		private void SaveAsBmf(string fileName, string igaFile)
		{
			float savedRatio = _ratio;
			_ratio = _isSDDJInch ? _ratio : _ratio * 25.4f;
			double thic = GetThicknessOfSheetMetal() * _ratio;
			string partName = Path.GetFileNameWithoutExtension(fileName);

			string igaToBmfPath = GetIgaToBmfPath();
			if (!File.Exists(igaToBmfPath))
			{
				throw new Exception("The module which save bmf file is error!");
			}
			string path2D = Path.GetDirectoryName(fileName) + "\\B2D" + partName + ".bmp";
			string path3D = Path.GetDirectoryName(fileName) + "\\B3D" + partName + ".bmp";
			// Arguments form one string with each field preceded by "*": the IGA path, the
			// thickness, the two bitmap paths built next to the output, the output path, then
			// fixed values passed through as they stand. The thickness uses the invariant culture,
			// so its decimal separator is always '.'.
			string paramters = "*" + igaFile + "*" + thic.ToString(CultureInfo.InvariantCulture) + "*" + path2D + "*" + path3D + "*" + fileName
					+ "*0*0*0*178*171*191*178*171*191*300*300*1*";
			int unit = _isSDDJInch ? 1 : 0;
			string ver = "3.2";
			// The first call writes the wanted unit and version and hands back the previous ones
			// through the ref arguments. The second call, after the run, writes those previous
			// values back.
			SetASISNetworkUnitAndBMFVer(ref ver, ref unit);

			ProcessStartInfo process = new ProcessStartInfo(igaToBmfPath);
			process.Arguments = paramters;
			process.WindowStyle = ProcessWindowStyle.Normal;
			Process p = Process.Start(process);
			// Blocks until the converter exits, so any BMF the converter produced exists when this
			// method returns.
			p.WaitForExit();
			p.Close();

			SetASISNetworkUnitAndBMFVer(ref ver, ref unit);
			_ratio = savedRatio;
		}

		public bool IsSDDJInch
		{
			get { return _isSDDJInch; }
			set { _isSDDJInch = value; }
		}

		/// <summary>
		/// Folder of the assembly that contains this class.
		/// </summary>
		private string GetAddinPath()
		{
			System.Reflection.Assembly assem = System.Reflection.Assembly.GetAssembly(this.GetType());
			string dllPath = assem.Location;
			return (System.IO.Path.GetDirectoryName(dllPath));
		}

		/// <summary>
		/// Tries the converter under the add-in folder, then under that folder's parent, and
		/// finally under the folder returned for the named setting. The last candidate is returned
		/// without checking that it exists; the caller checks.
		/// </summary>
		private string GetIgaToBmfPath()
		{
			string addInPath = GetAddinPath();
			string dir = addInPath + @"\";
			string filePath = dir + @"IgaToBmf\BendView\dt_IgatoBmf.exe";
			if (!File.Exists(filePath))
			{
				dir = Path.GetDirectoryName(addInPath) + @"\";
				filePath = dir + @"IgaToBmf\BendView\dt_IgatoBmf.exe";
				if (!File.Exists(filePath))
				{
					dir = WindowsAPI.GetFabriWinFolder("MSF_DEFAULT_APP_PATH");
				}
			}
			return dir + @"IgaToBmf\BendView\dt_IgatoBmf.exe";
		}

		/// <summary>
		/// Swaps the CAD unit and BMF version values under HKLM, choosing the WOW6432Node branch
		/// when that branch's product key exists. On success the ref arguments come back holding
		/// the old values, so a second call restores them. If either key is missing the method
		/// returns early without updating the ref arguments. All exceptions are swallowed.
		/// </summary>
		private void SetASISNetworkUnitAndBMFVer(ref string version, ref int unit)
		{
			bool isExtended = false;
			RegistryKey isExtendedRegKey;
			try
			{
				isExtendedRegKey = Registry.LocalMachine;
				isExtendedRegKey = isExtendedRegKey.OpenSubKey("SOFTWARE\\Wow6432Node\\ASISNetwork");
				// A missing key makes OpenSubKey return null; the Close call on it then throws,
				// and the empty catch leaves isExtended false.
				isExtended = !(isExtendedRegKey == null);
				isExtendedRegKey.Close();
			}
			catch
			{
			}

			string unitPath = isExtended ? "SOFTWARE\\Wow6432Node\\ASISNetwork\\CAD" : "SOFTWARE\\ASISNetwork\\CAD";
			string unitKey = "CAD_UNIT";

			string verPath = isExtended ? "SOFTWARE\\Wow6432Node\\ASISNetwork\\Common\\SystemInformation" : "SOFTWARE\\ASISNetwork\\Common\\SystemInformation";
			string verKey = "BMFVer";

			//unit
			RegistryKey regKey = Registry.LocalMachine;
			try
			{
				// The key is opened for writing. Lacking rights to write HKLM throws here, and the
				// catch leaves both values and the arguments unchanged.
				regKey = regKey.OpenSubKey(unitPath, true);
				if (regKey == null)
				{
					return;
				}
				int oldUnit = Convert.ToInt32(regKey.GetValue(unitKey));
				regKey.SetValue(unitKey, unit, RegistryValueKind.DWord);
				regKey.Close();

				//version
				regKey = Registry.LocalMachine.OpenSubKey(verPath, true);
				if (regKey == null)
				{
					return;
				}
				string oldVersion = (string)regKey.GetValue(verKey);
				regKey.SetValue(verKey, version, RegistryValueKind.String);
				regKey.Close();

				version = oldVersion;
				unit = oldUnit;
			}
			catch
			{
			}
		}

		// 建立特征和平板下对应的特征的映射.
		private void BuildMapOfFeatures()
		{
			// Rebuilds both maps from scratch. It unfolds the part if needed, maps every
			// unsuppressed hole and punch feature of the folded model, then does the same for the
			// flat pattern's features, whose enumeration errors are swallowed. Keys are
			// flat-pattern entities, and the first mapping of an entity wins.
			_edgeMap.Clear();
			_faceMap.Clear();
			SheetMetalComponentDefinition sheetMetalComponentDef =
					((PartDocument)_document).ComponentDefinition as SheetMetalComponentDefinition;
			if (!sheetMetalComponentDef.HasFlatPattern)
				sheetMetalComponentDef.Unfold();
			FlatPattern flat = sheetMetalComponentDef.FlatPattern;

			foreach (PartFeature feature in sheetMetalComponentDef.Features)
			{
				if (feature.Suppressed)
					continue;
				BuildMapOfFeature(feature, flat);
			}

			try
			{
				foreach (PartFeature feature in flat.Features)
				{
					if (feature.Suppressed)
						continue;
					BuildMapOfFeature(feature, flat);
				}
			}
			catch (Exception e)
			{
			}


		}

		/// <summary>
		/// Only hole and punch features contribute. Each face and its edges are translated through
		/// GetFlatPatternEntity. Entities without a flat counterpart come back null and are
		/// skipped, as are edges with unknown curve geometry.
		/// </summary>
		private void BuildMapOfFeature(PartFeature foldFeature, FlatPattern flat)
		{
			ObjectTypeEnum foldFeaType = foldFeature.Type;
			if (foldFeaType == ObjectTypeEnum.kPunchToolFeatureObject ||
					foldFeaType == ObjectTypeEnum.kHoleFeatureObject)
			{
				foreach (Face foldFace in foldFeature.Faces)
				{
					Face flatFace = flat.GetFlatPatternEntity(foldFace) as Face;
					if (flatFace != null && !_faceMap.ContainsKey(flatFace))
						_faceMap.Add(flatFace, foldFace);
					foreach (Edge foldEdge in foldFace.Edges)
					{
						if (foldEdge.GeometryType == CurveTypeEnum.kUnknownCurve)
							continue;

						Edge flatEdge = flat.GetFlatPatternEntity(foldEdge) as Edge;
						if (flatEdge != null && !_edgeMap.ContainsKey(flatEdge))
							_edgeMap.Add(flatEdge, foldEdge);
					}
				}
			}
		}
		/// <summary>
		/// True if the face is one of the faces adjoining the edge.
		/// </summary>
		private bool IsOnFace(Edge edge, Face face)
		{
			foreach (Face face1 in edge.Faces)
			{
				if (face1 == face)
				{
					return (true);
				}
			}
			return (false);
		}

		/// <summary>
		/// Returns the given edge only when it bounds the face and is a key of _edgeMap; otherwise
		/// returns null.
		/// </summary>
		private Edge GetEdgeOnFace(Edge edge, Face face)
		{
			foreach (Edge edge1 in face.Edges)
			{
				if (_edgeMap.ContainsKey(edge1) == true && edge1 == edge)
				{
					return (edge);
				}
			}
			return null;
		}

		/// <summary>
		/// Finds a map key by position rather than by identity: the first key whose PointOnEdge
		/// lies within 0.0001 cm of the given edge's PointOnEdge. If two keys share that point,
		/// whichever comes first is returned.
		/// </summary>
		private Edge GetEdgeInMap(Edge edge)
		{
			foreach (Edge edge1 in _edgeMap.Keys)
			{
				if (edge1.PointOnEdge.IsEqualTo(edge.PointOnEdge, 0.0001))
				{
					return (edge1);
				}
			}
			return null;
		}

		// 获取压平件上面边所在的零件孔特征.
		private PartFeature GetPartFeatureOfFlatPatternEdge(Edge pEdge)
		{
			// Traces a flat-pattern edge back to its folded edge, then returns the first creating
			// feature of its two adjoining faces that is a punch or a hole. This needs
			// BuildMapOfFeatures to have run.
			SheetMetalComponentDefinition sheetMetalComponentDef =
					((PartDocument)_document).ComponentDefinition as SheetMetalComponentDefinition;
			if (!sheetMetalComponentDef.HasFlatPattern)
				sheetMetalComponentDef.Unfold();
			FlatPattern flat = sheetMetalComponentDef.FlatPattern;

			Edge flatEdge = GetEdgeInMap(pEdge);
			//判断该边是否属于孔特征或者冲切特征
			if (flatEdge == null)
				return null;
			if (_edgeMap.ContainsKey(flatEdge) == true)
			{
				Edge foldEdge = _edgeMap[flatEdge];
				// Face collections are 1-based. An edge of a solid has two adjoining faces, read
				// here as items 1 and 2.
				PartFeature per1 = foldEdge.Faces[1].CreatedByFeature;
				PartFeature per2 = foldEdge.Faces[2].CreatedByFeature;

				if (per1 != null)
				{
					if (per1.Type == ObjectTypeEnum.kPunchToolFeatureObject ||
							per1.Type == ObjectTypeEnum.kHoleFeatureObject)
					{
						return per1;
					}
				}
				if (per2 != null)
				{
					if (per2.Type == ObjectTypeEnum.kPunchToolFeatureObject ||
							per2.Type == ObjectTypeEnum.kHoleFeatureObject)
					{
						return per2;
					}
				}
			}
			return null;
		}

		// 获取压平件上面面所在的零件孔特征.
		private PartFeature GetPartFeatureOfFlatPatternFace(Face pFace)
		{
			// Matches keys by InternalName, not by reference, and returns the feature that created
			// the corresponding folded face.
			foreach (Face face1 in _faceMap.Keys)
			{
				if (face1.InternalName == pFace.InternalName)
				{
					Face foldFace = _faceMap[face1];
					return foldFace.CreatedByFeature;
				}
			}
			return null;
		}
		#region IFenvilinCAMAddIn 成员
		/// <summary>
		/// Removes the graphics of every tool whose id contains camName, on both the flat and
		/// folded views, and refreshes the browser tree. The stored attribute set is kept.
		/// </summary>
		public void DeleteCAMInfor(string camName)
		{
			DeleteClientGraphics(camName);
			if (_BrowserControl != null)
			{
				_BrowserControl.RefreshTreeView();
			}
		}

		/// <summary>
		/// Does the same as DeleteCAMInfor and also deletes the feature's tool attribute set, so
		/// the assignment is gone once the tree refreshes.
		/// </summary>
		public void UndateCAMInfor(string camName, PartFeature feat)
		{
			DeleteClientGraphics(camName);
			DeleteSpecificFeatureCAM(feat);
			if (_BrowserControl != null)
			{
				_BrowserControl.RefreshTreeView();
			}
		}
		// 显示刀具实体
		private void DisplayToolBody(SurfaceBody tempTool, string toolNameID, bool atFlat)
		{
			// Chooses the flat pattern's graphics collection when atFlat is true, otherwise the
			// folded part's, and places the body there under toolNameID. The atFlat case assumes a
			// sheet-metal definition with a flat pattern.
			if (tempTool == null)
			{
				return;
			}
			// 更新图形的显示.

			PartDocument document = _document as PartDocument;
			PartComponentDefinition partDef = document.ComponentDefinition;

			ClientGraphicsCollection graphicsCollection;
			if (atFlat)
			{
				graphicsCollection = ((SheetMetalComponentDefinition)partDef).FlatPattern.ClientGraphicsCollection;
			}
			else
			{
				graphicsCollection = partDef.ClientGraphicsCollection;
			}
			PutSPToolAtClientGraphicsCollection(tempTool, toolNameID, graphicsCollection);
		}

		/// <summary>
		/// Deletes every client graphic in both collections, including any that are not tool
		/// bodies.
		/// </summary>
		private void HideSPTool()
		{
			PartDocument document = _document as PartDocument;
			PartComponentDefinition partDef = document.ComponentDefinition;
			ClearClientImage(((SheetMetalComponentDefinition)partDef).FlatPattern.ClientGraphicsCollection);
			ClearClientImage(partDef.ClientGraphicsCollection);
		}

		private void ClearClientImage(ClientGraphicsCollection graphicsColl)
		{
			foreach (ClientGraphics graphics in graphicsColl)
			{
				graphics.Delete();
			}
		}

		//把刀具图形放到要显示的图形集合里面
		private void PutSPToolAtClientGraphicsCollection(SurfaceBody tempTool, string toolNameID, ClientGraphicsCollection graphicsColl)
		{
			// Does nothing while tool images are hidden. An existing entry with the same id is
			// deleted first, so each id names one graphic. The new body gets node id 1 and a
			// single surface graphic, the layout the update methods read through graphics[1][1].
			// New bodies are red at half opacity.
			if (!_displayToolImage)		//不显示刀具图片
			{
				return;
			}
			foreach (ClientGraphics graphics in graphicsColl)
			{
				if (graphics.ClientId == toolNameID)
				{
					graphics.Delete();
				}
			}
			// 创建刀具实体
			ClientGraphics clientGraphics = graphicsColl.Add(toolNameID);
			GraphicsNode graphicsNode = clientGraphics.AddNode(1);
			SurfaceGraphics sg = graphicsNode.AddSurfaceGraphics(tempTool);

			if (sg != null)
			{
				Color newColor = _inventorApplication.TransientObjects.CreateColor(255, 0, 0, 0.5);
				if (!IsEqual(sg.Color, newColor))		//颜色没变的话不刷新图形
				{
					sg.Color = newColor;
				}
			}
		}

		//更新已经显示的刀具实体
		private void UpdateDisplayedToolBody(PartFeature feat, string camName)
		{
			// Recolours the tools on both views in feature mode: ids containing camName turn blue,
			// all others green.
			UpdateDisplayedToolBody(true, camName, true);
			UpdateDisplayedToolBody(true, camName, false);
		}

		/// <summary>
		/// Recolours both views by tool name: graphics whose stored tool name equals tempName turn
		/// red, all others green. Passing "" turns them all green.
		/// </summary>
		public void UpdateDisplayedToolBody(string tempName)
		{
			UpdateDisplayedToolBody(tempName, true);
			UpdateDisplayedToolBody(tempName, false);
		}

		private void UpdateDisplayedToolBody(string tempName, bool atFlat)
		{
			PartDocument document = _document as PartDocument;
			PartComponentDefinition partDef = document.ComponentDefinition;

			ClientGraphicsCollection graphicsCollection;
			if (atFlat)
			{
				SheetMetalComponentDefinition sheetMetalComponentDef = (SheetMetalComponentDefinition)partDef;
				// Without a flat pattern, nothing is recoloured for the flat view.
				if (sheetMetalComponentDef == null || sheetMetalComponentDef.FlatPattern == null)
				{
					return;
				}
				graphicsCollection = sheetMetalComponentDef.FlatPattern.ClientGraphicsCollection;
			}
			else
			{
				graphicsCollection = partDef.ClientGraphicsCollection;
			}
			UpdateSPToolAtClientGraphicsCollection(tempName, graphicsCollection);
		}

		private void UpdateDisplayedToolBody(bool infeat, string camName, bool atFlat)
		{
			PartDocument document = _document as PartDocument;
			PartComponentDefinition partDef = document.ComponentDefinition;

			ClientGraphicsCollection graphicsCollection;
			if (atFlat)
			{
				graphicsCollection = ((SheetMetalComponentDefinition)partDef).FlatPattern.ClientGraphicsCollection;
			}
			else
			{
				graphicsCollection = partDef.ClientGraphicsCollection;
			}
			UpdateSPToolAtClientGraphicsCollection(infeat, camName, graphicsCollection);
		}

		// 设置已经显示的刀具颜色
		private void UpdateSPToolAtClientGraphicsCollection(string tempName, ClientGraphicsCollection graphicsColl)
		{
			// For each graphic, looks up the tool name of the attribute set whose name the
			// graphic's client id contains, then colours it red on a match with tempName and green
			// otherwise. Assumes each graphic has node 1 holding a surface graphic at index 1, as
			// PutSPToolAtClientGraphicsCollection builds them.
			foreach (ClientGraphics graphics in graphicsColl)
			{
				SurfaceGraphics sf = graphics[1][1] as SurfaceGraphics;
				string sptName = GetSPToolNamefromCamAttributName(graphics.ClientId);
				Color color;
				if (tempName == sptName)
				{
					color = _inventorApplication.TransientObjects.CreateColor(255, 0, 0, 0.5);
				}
				else
				{
					color = _inventorApplication.TransientObjects.CreateColor(0, 255, 0, 0.5);
				}
				if (!IsEqual(sf.Color, color))		//颜色没变的话不刷新图形
				{
					sf.Color = color;
				}
			}
		}

		/// <summary>
		/// Compares red, green, blue and opacity one by one. A null on either side counts as
		/// different, so the colour is then assigned.
		/// </summary>
		bool IsEqual(Color color1, Color color2)
		{
			if (color1 == null || color2 == null)
				return false;
			if (color1.Blue != color2.Blue || color1.Green != color2.Green ||
					color1.Red != color2.Red || color1.Opacity != color2.Opacity)
			{
				return false;
			}
			return true;
		}

		// 设置已经显示的刀具颜色
		private void UpdateSPToolAtClientGraphicsCollection(bool infeature, string camName, ClientGraphicsCollection graphicsColl)
		{
			// Feature mode: ids containing camName turn blue and the rest green. The substring
			// test also catches the suffixed ids made from the same attribute set. Otherwise it
			// works like the string overload, with red where the stored tool name equals camName.
			if (infeature)
			{
				foreach (ClientGraphics graphics in graphicsColl)
				{
					SurfaceGraphics sf = graphics[1][1] as SurfaceGraphics;
					Color color;
					if (graphics.ClientId.Contains(camName))
					{
						color = _inventorApplication.TransientObjects.CreateColor(0, 0, 255, 0.5);
					}
					else
					{
						color = _inventorApplication.TransientObjects.CreateColor(0, 255, 0, 0.5);
					}
					if (!IsEqual(sf.Color, color))		//颜色没变的话不刷新图形
					{
						sf.Color = color;
					}
				}
			}
			else
			{
				foreach (ClientGraphics graphics in graphicsColl)
				{
					SurfaceGraphics sf = graphics[1][1] as SurfaceGraphics;
					string sptName = GetSPToolNamefromCamAttributName(graphics.ClientId);
					Color color;
					if (camName == sptName)
					{
						color = _inventorApplication.TransientObjects.CreateColor(255, 0, 0, 0.5);
					}
					else
					{
						color = _inventorApplication.TransientObjects.CreateColor(0, 255, 0, 0.5);
					}
					if (!IsEqual(sf.Color, color))		//颜色没变的话不刷新图形
					{
						sf.Color = color;
					}
				}
			}
		}

		/// <summary>
		/// Matches by substring, so one call removes every suffixed id made from the same set name.
		/// For example, camName "fcpCAMAttribute-P1-1" removes both "fcpCAMAttribute-P1-1" and
		/// "fcpCAMAttribute-P1-1-1".
		/// </summary>
		private void DeleteSPToolAtClientGraphicsCollection(string camName, ClientGraphicsCollection graphicsColl)
		{
			foreach (ClientGraphics graphics in graphicsColl)
			{
				if (graphics.ClientId.Contains(camName))
				{
					graphics.Delete();
				}
			}
		}

		// 创建刀具实体
		public SurfaceBody CreateToolBody(TShape toolShape)
		{
			// Builds a tool solid from a TShape outline. It draws the outline's loops in a new
			// sketch on the part's third work plane, extrudes the profile by the sheet thickness
			// as a new body, copies that body to a transient body and deletes the extrusion.
			// Returns null when an arc cannot be drawn, when the extrusion yields no body, or when
			// anything in the profile and extrude stage throws.
			PartDocument document = _document as PartDocument;
			double thickness = GetThicknessOfSheetMetal();

			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			PartComponentDefinition partDef = document.ComponentDefinition;
			PlanarSketch oSketch = partDef.Sketches.Add(partDef.WorkPlanes[3], false);
			SketchPoint startPoint = null, prePoint = null;
			List<SketchEntity> list = new List<SketchEntity>();
			int loopIndex = 0;

			for (int k = 0; k < toolShape.Shapes.Count; k++)
			{
				ShapeElement shapeElem = toolShape.Shapes[k];
				TLine line = shapeElem as TLine;
				TCircle circle = shapeElem as TCircle;
				TArc arc = shapeElem as TArc;
				// LoopIndexs holds the shape index at which each loop starts, and reaching one
				// advances loopIndex. For every loop after the first, a null separator goes into
				// the list and the chain points reset, so the new loop does not connect to the
				// previous one.
				if (loopIndex < toolShape.LoopIndexs.Count && k == toolShape.LoopIndexs[loopIndex])
				{//new loop
					loopIndex++;
					if (k != 0)//判断是否不是第一个循环
					{
						list.Add(null);
						startPoint = null;
						prePoint = null;
					}
				}

				if (line != null)
				{
					// A degenerate line, with both coordinate differences within 0.001, is skipped
					// entirely; for example, start (1, 2) with end (1.0005, 2.0008).
					if (Math.Abs(line._startX - line._endX) <= 0.0010
									&& Math.Abs(line._startY - line._endY) <= 0.0010)
					{//两个点离得太近则繼續
						continue;
					}
					SketchLine sketchLine = null;
					// The closing element of a loop is drawn from the previous chain point back to
					// the loop's first sketch point, so the loop shares its end points and closes
					// exactly. A null line from either branch breaks out of the shape loop, and
					// the profile is made from what was drawn so far.
					if (k == toolShape.Shapes.Count - 1 ||
							(loopIndex < toolShape.LoopIndexs.Count && k == toolShape.LoopIndexs[loopIndex]))
					{//the last point
						if (prePoint != null && startPoint != null)
							sketchLine = oSketch.SketchLines.AddByTwoPoints(prePoint, startPoint);
					}
					else
					{
						sketchLine = CreatLine(transGeometry, oSketch, line._startX, line._startY, line._endX, line._endY, ref prePoint);
					}
					if (sketchLine == null)
					{
						break;
					}
					// The first element of a loop records its start sketch point, so the closing
					// element can reconnect to it.
					if (k == toolShape.LoopIndexs[loopIndex - 1])
					{
						startPoint = sketchLine.StartSketchPoint;
					}
					list.Add(sketchLine as SketchEntity);//线
				}

				if (circle != null)
				{
					SketchEntity circleEntity = oSketch.SketchCircles.
							AddByCenterRadius(transGeometry.CreatePoint2d(circle._centerX, circle._centerY), circle._radius) as SketchEntity;
					list.Add(circleEntity);
				}

				if (arc != null)
				{
					SketchArc sketchArc = null;
					// A negative sweep means clockwise; such arcs are added with the
					// counterclockwise flag set to false.
					bool cCW = arc._sweepAngle < 0 ? false : true;
					if (k == toolShape.Shapes.Count - 1 ||
							(loopIndex < toolShape.LoopIndexs.Count && k == toolShape.LoopIndexs[loopIndex]))
					{//the last point
						// Closing arc: it first tries to join prePoint to startPoint around the
						// given center. If the API rejects that, the arc is drawn from its own
						// coordinates and is not joined to the chain.
						try
						{
							sketchArc = oSketch.SketchArcs.AddByCenterStartEndPoint(
									transGeometry.CreatePoint2d(arc._centerX, arc._centerY),
									prePoint, startPoint, cCW);
						}
						catch (Exception e)
						{
							sketchArc = CreateArc(transGeometry, oSketch, arc.StartX, arc.StartY, arc.EndX, arc.EndY,
										arc._centerX, arc._centerY, arc._radius, cCW);
						}
					}
					else
					{
						sketchArc = CreateArc(transGeometry, oSketch, arc.StartX, arc.StartY, arc.EndX, arc.EndY,
													arc._centerX, arc._centerY, arc._radius, cCW, ref prePoint);
					}
					if (sketchArc == null)
					{
						return null;
					}
					// For a loop's first arc, the end that starts the chain depends on the
					// direction: the start point when counterclockwise, the end point when
					// clockwise. This mirrors how CreateArc advances prePoint.
					if (k == toolShape.LoopIndexs[loopIndex - 1])
					{
						if (cCW)
						{
							startPoint = sketchArc.StartSketchPoint;
						}
						else
						{
							startPoint = sketchArc.EndSketchPoint;
						}
					}
					list.Add(sketchArc as SketchEntity);//弧          
				}
			}

			// Multiple-circle tools get an extra rectangle: each bounding-box coordinate is scaled
			// by 1.2 about the origin, and the result is drawn as a closed four-line loop.
			// Example: a box from (-5, -4) to (5, 4) gives a rectangle from (-6, -4.8) to (6,
			// 4.8).
			if (toolShape.IsMultiplyCircle)//如果是组圆
			{
				list.Add(null);

				double minX, minY, maxX, maxY;
				toolShape.GetAxisAlignedBox(out minX, out minY, out maxX, out maxY);
				minX *= 1.2;
				minY *= 1.2;
				maxX *= 1.2;
				maxY *= 1.2;

				SketchPoint circleStartPoint = null;
				SketchPoint groupStartPoint = null;

				SketchLine groupCircleLine = CreatLine(transGeometry, oSketch, minX, minY, maxX, minY, ref circleStartPoint);
				{
					if (groupCircleLine == null)
					{
						return null;
					}
					groupStartPoint = groupCircleLine.StartSketchPoint;
					list.Add(groupCircleLine as SketchEntity);

					groupCircleLine = CreatLine(transGeometry, oSketch, maxX, minY, maxX, maxY, ref circleStartPoint);
					if (groupCircleLine == null)
					{
						return null;
					}
					list.Add(groupCircleLine as SketchEntity);

					groupCircleLine = CreatLine(transGeometry, oSketch, maxX, maxY, minX, maxY, ref circleStartPoint);
					if (groupCircleLine == null)
					{
						return null;
					}
					list.Add(groupCircleLine as SketchEntity);

					// The fourth side closes the loop from the chained end point back to the first
					// line's start point.
					groupCircleLine = oSketch.SketchLines.AddByTwoPoints(circleStartPoint, groupStartPoint);
					if (groupCircleLine == null)
					{
						return null;
					}
					list.Add(groupCircleLine as SketchEntity);
				}
			}

			try
			{
				Profile profile = null;
				try
				{
					// If no solid profile can be made from the drawn geometry, the sketch is
					// replaced by CreateDefaultTool's fallback outline and the profile is retried.
					// A second failure goes to the outer catch and returns null.
					profile = oSketch.Profiles.AddForSolid(true, null, null);
				}
				catch
				{
					oSketch.Delete();
					oSketch = partDef.Sketches.Add(partDef.WorkPlanes[3], false);
					CreateDefaultTool(transGeometry, oSketch, toolShape);
					profile = oSketch.Profiles.AddForSolid(true, null, null);
				}
				// The profile is extruded in the positive direction by the sheet thickness as a
				// new body, so the part's own solid is not cut.
				ExtrudeFeature exFeature = document.ComponentDefinition.Features.ExtrudeFeatures
						.AddByDistanceExtent(profile, thickness,
						 PartFeatureExtentDirectionEnum.kPositiveExtentDirection, PartFeatureOperationEnum.kNewBodyOperation, 0);
				SurfaceBody tempTool = exFeature.SurfaceBody;
				if (tempTool == null)
				{
					return null;
				}
				// The transient copy lives outside the document. It is transformed by the identity
				// matrix from GetToolBodyTransform and returned, and the extrude feature is
				// deleted from the part.
				tempTool = _inventorApplication.TransientBRep.Copy(tempTool);
				_inventorApplication.TransientBRep.Transform(tempTool, GetToolBodyTransform());
				exFeature.Delete(false, false, false);
				return tempTool;
			}
			catch (Exception e)
			{

				return null;
			}
		}

		// 求刀具实体到点的转换矩阵
		public Matrix GetToolBodyTransform()
		{
			// Returns the identity matrix.
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			return transGeometry.CreateMatrix();
		}

		/// <summary>
		/// Returns a pure translation to the given point, with no rotation.
		/// </summary>
		public Matrix GetToolBodyTransform(Point wPoint)
		{
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			Matrix newMatrix = transGeometry.CreateMatrix();
			newMatrix.SetTranslation(transGeometry.CreateVector(wPoint.X, wPoint.Y, wPoint.Z), false);
			return newMatrix;
		}

		//动态获取刀具实体到点的转换矩阵,加上了动态选择的面
		public Matrix DynamicGetToolBodyTransform(Point wPoint)
		{

			return DynamicGetToolBodyTransform(wPoint, _dymSelFace);
		}

		/// <summary>
		/// With a face, delegates to MatchToolToFace for a full orientation. Without one, it falls
		/// back to a translation to the point.
		/// </summary>
		public Matrix DynamicGetToolBodyTransform(Point wPoint, Face dymSelFace)
		{

			if (dymSelFace != null)
			{
				return MatchToolToFace(dymSelFace, wPoint);
			}
			return GetToolBodyTransform(wPoint);
		}

		// 指派工具，当选中实体的时候被调用.
		public List<List<Matrix>> AssignSPTool(string toolName, string toolShape, object selObject)
		{
			// Assigns a tool to the hole or punch behind the selection when that feature has none
			// yet. It computes flat-pattern placements, stores the tool name and shape in a new
			// attribute set on the feature, adds a browser node, then computes folded-model
			// placements. Returns the flat list followed by the folded list on assignment, an
			// empty list when nothing was assigned, and null when events are stopped or any step
			// throws.
			List<List<Matrix>> all = new List<List<Matrix>>();
			if (_stopSelectEvent)
			{
				return null;
			}
			try
			{
				PartFeature feature = null;
				Face selFace = null;
				// The first pass, with atFlat true, gives the flat pattern's top face as the
				// reference for the flat placements.
				GetSelectedFeatFace(out feature, out selFace, selObject, true);
				if (feature != null && selFace != null)
				{
					ObjectTypeEnum featType = feature.Type;
					// 如果是孔特征或者冲切特征
					if (featType == ObjectTypeEnum.kPunchToolFeatureObject || featType == ObjectTypeEnum.kHoleFeatureObject)
					{
						// 判断是否已经存在指派特征
						Attribute toolAttr = GetFCPFCAMAttributeSPName(feature, "SPToolName");
						Attribute shape = GetFCPFCAMAttributeSPName(feature, "SPToolShape");

						// An existing SPToolName attribute means the feature is already assigned,
						// and it is left alone. A null toolName also assigns nothing.
						if (toolAttr == null && toolName != null)
						{	// 匹配指派的刀具
							List<Matrix> MathXforms = MatchToolsToFeature(feature, selFace, featType.ToString(), true);
							// 保存指派特征到Attribute
							AttributeSets pAttrColl = feature.AttributeSets;
							// The listed characters are stripped from the set name. For example,
							// tool "P 10(R)" gives "fcpCAMAttribute-P10R", which the setter turns
							// into "fcpCAMAttribute-P10R-1" or the next free suffix.
							CAMAttributeID = ("fcpCAMAttribute-" + toolName).Replace(" ", "").Replace("#", "")
									.Replace("@", "").Replace("&", "").Replace("$", "").Replace("!", "")
									.Replace("%", "").Replace("^", "")
									.Replace("+", "").Replace("=", "").Replace("(", "").Replace(")", "");
							// The attribute set is named after the unique id. GetPRIRALIAAttribute
							// later finds it by its "fcpCAMAttribute-" prefix.
							AttributeSet pAttrSet = pAttrColl.Add(CAMAttributeID, true);
							toolAttr = pAttrSet.Add("SPToolName", ValueTypeEnum.kStringType, toolName);
							pAttrSet.Add("SPToolShape", ValueTypeEnum.kStringType, toolShape);
							if (_BrowserControl != null)
							{
								_BrowserControl.AddCAMAttributeNode(CAMAttributeID, toolName, feature);
							}
							// The second pass, with atFlat false, yields the face the feature sits
							// in on the folded model, used for the folded placements.
							GetSelectedFeatFace(out feature, out selFace, selObject, false);
							List<Matrix> MathXformsF = MatchToolsToFeature(feature, selFace, featType.ToString(), false);
							all.Add(MathXforms);
							all.Add(MathXformsF);
						}
					}
				}

				return all;
			}
			catch (Exception e)
			{
				return null;
			}

		}

		//判断该刀具是否已经被指派过了，没有的话指派刀具，有的话就直接不指派过了
		public List<Matrix> AssignSPToolInFlat(string toolName, string toolShape, object selObject)
		{
			// Flat-only variant: the reference face is always the flat pattern's top face, and
			// only flat placements are returned. The list is empty when nothing was assigned, and
			// the result is null when events are stopped or an exception occurs.
			List<Matrix> MathXforms = new List<Matrix>();
			if (_stopSelectEvent)
			{
				return null;
			}
			try
			{
				SheetMetalComponentDefinition sheetMetalComponentDef =
					 ((PartDocument)_document).ComponentDefinition as SheetMetalComponentDefinition;
				FlatPattern flat = sheetMetalComponentDef.FlatPattern;
				Face flatFace = flat.TopFace;
				PartFeature feature = null;
				//指派到展开后的面
				if (selObject is Face)
				{
					feature = GetPartFeatureOfFlatPatternFace(selObject as Face);
				}
				else if (selObject is PartFeature)
				{
					if (AllwaysDisplay)
						return null;
					feature = selObject as PartFeature;
				}//指派到展开后的边
				else if (selObject is Edge)
				{
					Edge edge = selObject as Edge;
					feature = GetPartFeatureOfFlatPatternEdge(edge);
				}

				if (feature != null && flatFace != null)
				{
					ObjectTypeEnum featType = feature.Type;
					// 如果是孔特征或者冲切特征
					if (featType == ObjectTypeEnum.kPunchToolFeatureObject || featType == ObjectTypeEnum.kHoleFeatureObject)
					{
						// 判断是否已经存在指派特征
						Attribute toolAttr = GetFCPFCAMAttributeSPName(feature, "SPToolName");
						GetFCPFCAMAttributeSPName(feature, "SPToolShape");

						if (toolAttr == null && toolName != null)
						{	// 匹配指派的刀具
							MathXforms = MatchToolsToFeature(feature, flatFace, featType.ToString(), true);
							// 保存指派特征到Attribute
							AttributeSets pAttrColl = feature.AttributeSets;
							string attrName = "fcpCAMAttribute-" + toolName;
							// Stripped as in AssignSPTool; the set, its node and the graphics all
							// carry the suffixed id.
							CAMAttributeID = attrName.Replace(" ", "").Replace("#", "")
									.Replace("@", "").Replace("&", "").Replace("$", "").Replace("!", "")
									.Replace("%", "").Replace("^", "")
									.Replace("+", "").Replace("=", "").Replace("(", "").Replace(")", "");
							AttributeSet pAttrSet = pAttrColl.Add(CAMAttributeID, true);
							toolAttr = pAttrSet.Add("SPToolName", ValueTypeEnum.kStringType, toolName);
							pAttrSet.Add("SPToolShape", ValueTypeEnum.kStringType, toolShape);
							if (AllwaysDisplay && _BrowserControl != null)
							{
								_BrowserControl.AddCAMAttributeNode(CAMAttributeID, toolName, feature);
							}
						}
					}
				}
				return MathXforms;
			}
			catch (Exception e)
			{
				return null;
			}
		}

		// 获取选择的特征和相关面
		private void GetSelectedFeatFace(out PartFeature feature, out Face selFace, object selObject, bool atFlat)
		{
			// Turns a selected face, feature or edge into the hole or punch feature plus a
			// reference face. In flat mode the maps are rebuilt and the selection is traced back
			// through them. The reference is the top face when atFlat is true, and otherwise the
			// face where the feature meets the sheet. Both outputs stay null when nothing matches,
			// or when a feature is selected while AllwaysDisplay is true.
			selFace = null;
			feature = null;
			if (this.IsFlatMode)
			{
				BuildMapOfFeatures();
				// Top face as the flat-mode reference; GetLocatedFace replaces it below unless
				// atFlat is true.
				selFace = this.SheetFlatPattern.TopFace;
				if (selObject is Face)
				{
					feature = GetPartFeatureOfFlatPatternFace(selObject as Face);
				}
				else if (selObject is PartFeature)
				{
					if (AllwaysDisplay)
						return;
					feature = selObject as PartFeature;
				}
				else if (selObject is Edge)
				{
					Edge edge = selObject as Edge;
					feature = GetPartFeatureOfFlatPatternEdge(edge);
				}

				if (atFlat)
					return;
				selFace = GetLocatedFace(feature);
			}
			else
			{
				if (selObject is Face)
				{
					selFace = selObject as Face;
					// A folded-model face maps straight to its creating feature. The reference
					// face is then recomputed from that feature rather than kept as selected.
					feature = selFace.CreatedByFeature;
					selFace = GetLocatedFace(feature);
				}
				else if (selObject is PartFeature)
				{
					if (AllwaysDisplay)
						return;
					feature = selObject as PartFeature;
					selFace = GetLocatedFace(feature);
				}
				else if (selObject is Edge)
				{
					Edge edge = selObject as Edge;
					Faces faces = edge.Faces;
					PartFeature pf = null;
					Face face = null;
					// Edge selection on the folded model: the adjoining faces are walked in
					// 1-based order and the first one created by a hole or punch wins. If none is,
					// feature stays null and selFace ends as the last face seen.
					if (faces != null && faces.Count > 1)
					{
						for (int i = 1; i <= faces.Count; i++)
						{
							face = faces[i];
							pf = face.CreatedByFeature;
							ObjectTypeEnum type = pf.Type;
							if (type == ObjectTypeEnum.kPunchToolFeatureObject || type == ObjectTypeEnum.kHoleFeatureObject)
							{
								feature = pf;
								break;
							}
							selFace = face;
						}
					}
					if (feature != null)
					{
						selFace = GetLocatedFace(feature);
					}
				}

				// In folded mode with atFlat true, the flat top face is still returned as the
				// reference, overriding any face found above.
				if (atFlat)
				{
					selFace = this.SheetFlatPattern.TopFace;
				}
			}
		}

		// 当删除browser 上面的节点被调用
		void _BrowserControl_DeleteNodeEvent(object o, BrowserControl.DeleteNodeEventArgs e)
		{
			// Deleting a browser node that names a known hole or punch feature removes that
			// feature's tool graphics and its attribute set. Unknown names do nothing.
			PartFeature pfeat = GetPartFeatureByName(e.NodeName);
			if (pfeat != null)
			{
				DeleteClientGraphics(e.CAMName);
				DeleteSpecificFeatureCAM(pfeat);
			}
		}

		private void DeleteSpecificFeatureCAM(PartFeature feat)
		{
			// Only the set chosen by GetPRIRALIAAttribute, the last one with the prefix, is
			// deleted.
			AttributeSet camAttr = GetPRIRALIAAttribute(feat);
			if (camAttr != null)
			{
				camAttr.Delete();
			}
		}

		/// <summary>
		/// Clears tools matching camName from the flat pattern and the folded model, then redraws
		/// the view. Requires a sheet-metal part with a flat pattern.
		/// </summary>
		private void DeleteClientGraphics(string camName)
		{
			PartDocument document = _document as PartDocument;
			PartComponentDefinition partDef = document.ComponentDefinition;
			ClientGraphicsCollection gc = ((SheetMetalComponentDefinition)partDef).FlatPattern.ClientGraphicsCollection;

			DeleteSPToolAtClientGraphicsCollection(camName, gc);
			DeleteSPToolAtClientGraphicsCollection(camName, partDef.ClientGraphicsCollection);

			_inventorApplication.ActiveView.Update();
		}

		// 控制树被调用，处理树上面的事件.
		void _BrowserControl_SelecteNodeEvent(object o, BrowserControl.SelectNodeEventArgs e)
		{
			// Handles three cases. A node naming a hole or punch colours that node's tools blue.
			// An empty name raises UnSelectToolEvent. Any other name resets all tools to green.
			PartFeature pfeat = GetPartFeatureByName(e.NodeName);
			if (pfeat != null)
			{
				UpdateDisplayedToolBody(pfeat, e.CAMName);
				_inventorApplication.ActiveView.Update();
				return;
			}
			if (e.NodeName == "")
			{
				this.OnUnSelect();
				return;
			}
			// "" matches no stored tool name, so every tool turns green.
			UpdateDisplayedToolBody("");
			_inventorApplication.ActiveView.Update();
		}

		private void OnUnSelect()
		{
			if (UnSelectToolEvent != null)
			{
				UnSelectToolEvent();
			}
		}

		// 通过特征名称获取特征
		private PartFeature GetPartFeatureByName(string pName)
		{
			// Looks for a hole or punch feature with exactly this name, first among the
			// folded-model features and then among the flat pattern's, unfolding if needed before
			// the second search. An empty name returns null without searching.
			if (pName == "")
			{
				return null;
			}
			SheetMetalComponentDefinition sheetMetalComponentDef =
					 ((PartDocument)_document).ComponentDefinition as SheetMetalComponentDefinition;
			foreach (PartFeature feature in sheetMetalComponentDef.Features)
			{
				ObjectTypeEnum foldFeaType = feature.Type;
				if (foldFeaType == ObjectTypeEnum.kPunchToolFeatureObject ||
						foldFeaType == ObjectTypeEnum.kHoleFeatureObject)
				{
					if (pName == feature.Name)
					{
						return feature;
					}
				}
			}
			//判断是否压平了
			if (!sheetMetalComponentDef.HasFlatPattern)
				sheetMetalComponentDef.Unfold();
			foreach (PartFeature feature in sheetMetalComponentDef.FlatPattern.Features)
			{
				ObjectTypeEnum foldFeaType = feature.Type;
				if (foldFeaType == ObjectTypeEnum.kPunchToolFeatureObject ||
						foldFeaType == ObjectTypeEnum.kHoleFeatureObject)
				{
					if (pName == feature.Name)
					{
						return feature;
					}
				}
			}
			return null;
		}

		private void SetSPTDisplayFlag()
		{
		}
		#endregion
		#region 刀具实体的创建及处理

		//创建默认的刀具实体
		private void CreateDefaultTool(TransientGeometry transGeometry, PlanarSketch oSketch, TShape toolShape)
		{
			// Fallback outline for when the shape's own sketch gives no solid profile: the
			// bounding rectangle plus a circle around its center with radius 1.2 times half the
			// diagonal. Example: box (0, 0)–(4, 3) has diagonal 5, so the circle has center (2,
			// 1.5) and radius 3. A null line ends the method early and leaves a partial sketch.
			double minX, minY, maxX, maxY;
			toolShape.GetAxisAlignedBox(out minX, out minY, out maxX, out maxY);
			double middleY = (maxY + minY) / 2;
			double middleX = (minX + maxX) / 2;
			double radius = 1.2 * Math.Sqrt((maxX - minX) * (maxX - minX) + (maxY - minY) * (maxY - minY)) / 2;
			SketchPoint startPoint = null;
			SketchPoint prePoint = null;
			SketchLine sketchLine = CreatLine(transGeometry, oSketch, minX, minY, maxX, minY, ref startPoint);
			if (sketchLine == null)
			{
				return;
			}
			// Here startPoint carries the chain end and prePoint the first corner, the reverse of
			// their roles in CreateToolBody. The fourth side joins the two.
			prePoint = sketchLine.StartSketchPoint;
			sketchLine = CreatLine(transGeometry, oSketch, maxX, minY, maxX, maxY, ref startPoint);
			if (sketchLine == null)
			{
				return;
			}
			sketchLine = CreatLine(transGeometry, oSketch, maxX, maxY, minX, maxY, ref startPoint);
			if (sketchLine == null)
			{
				return;
			}
			sketchLine = oSketch.SketchLines.AddByTwoPoints(startPoint, prePoint);
			if (sketchLine == null)
			{
				return;
			}
			oSketch.SketchCircles.
				 AddByCenterRadius(transGeometry.CreatePoint2d(middleX, middleY), radius);
		}

		//创建圆弧,可能会创建失败
		private SketchArc CreateArc(TransientGeometry transGeometry,
			 PlanarSketch oSketch, double startX, double startY, double endX,
			 double endY, double centerX, double centerY, double radius, bool ccw)
		{
			// Draws an arc from plain coordinates, without joining it to any existing sketch
			// point.
			return oSketch.SketchArcs.AddByCenterStartEndPoint(
						transGeometry.CreatePoint2d(centerX, centerY),
						 transGeometry.CreatePoint2d(startX, startY),
						transGeometry.CreatePoint2d(endX, endY), ccw);
		}

		/// <summary>
		/// Chained arc: it starts at prePoint when one exists, so it shares that point with the
		/// previous entity. If the API rejects prePoint for this center and end, the arc falls back
		/// to its own start coordinates and is not joined. On success, prePoint moves to the end
		/// that continues the chain: EndSketchPoint for counterclockwise, StartSketchPoint for
		/// clockwise.
		/// </summary>
		private SketchArc CreateArc(TransientGeometry transGeometry, PlanarSketch oSketch,
		double startX, double startY, double endX, double endY, double centerX,
		double centerY, double radius, bool ccw, ref SketchPoint prePoint)
		{
			SketchArc sketchArc = null;
			if (prePoint == null)
			{
				sketchArc = oSketch.SketchArcs.AddByCenterStartEndPoint(
						transGeometry.CreatePoint2d(centerX, centerY),
						transGeometry.CreatePoint2d(startX, startY),
						transGeometry.CreatePoint2d(endX, endY), ccw);
			}
			else
			{
				try
				{
					sketchArc = oSketch.SketchArcs.AddByCenterStartEndPoint(
						transGeometry.CreatePoint2d(centerX, centerY),
						prePoint,
						transGeometry.CreatePoint2d(endX, endY), ccw);
				}
				catch (Exception e)
				{
					sketchArc = oSketch.SketchArcs.AddByCenterStartEndPoint(
						 transGeometry.CreatePoint2d(centerX, centerY),
						 transGeometry.CreatePoint2d(startX, startY),
						 transGeometry.CreatePoint2d(endX, endY), ccw);
				}
			}

			if (sketchArc != null)
			{
				if (ccw)
					prePoint = sketchArc.EndSketchPoint;
				else
					prePoint = sketchArc.StartSketchPoint;
			}

			return sketchArc;
		}

		//创建线,可能会创建失败
		private SketchLine CreatLine(TransientGeometry transGeometry, PlanarSketch oSketch,
			 double startX, double startY, double endX, double endY, ref SketchPoint prePoint)
		{
			// Chained line: when prePoint is set, the line starts at that sketch point, so
			// consecutive segments share points and the loop stays connected; the given start
			// coordinates are then ignored. prePoint advances to the new end.
			SketchLine sketchLine;

			if (prePoint == null)
			{
				sketchLine = oSketch.SketchLines.AddByTwoPoints(
						transGeometry.CreatePoint2d(startX, startY),
						transGeometry.CreatePoint2d(endX, endY));
			}
			else
			{
				sketchLine = oSketch.SketchLines.AddByTwoPoints(
						prePoint,
						transGeometry.CreatePoint2d(endX, endY));
			}

			if (sketchLine != null)
			{
				prePoint = sketchLine.EndSketchPoint;
			}

			return sketchLine;
		}

		// 获取存储在零件里面的刀具实体并且显示.
		private void GetToolBodysfromDoc()
		{
			// Restores the display after opening. For every hole or punch feature with a non-empty
			// stored tool shape, it rebuilds the body from that shape and places copies at the
			// feature on both views. _camAttrbute is set to the feature's stored set name, so the
			// graphics ids derive from it. Finally every tool is coloured green and the view is
			// redrawn.
			PartDocument document = _document as PartDocument;
			if (document == null) return;		// a drawing has no tools to show
			string SPToolShape;
			foreach (PartFeature feature in document.ComponentDefinition.Features)
			{
				if ((feature.Type == ObjectTypeEnum.kHoleFeatureObject || feature.Type == ObjectTypeEnum.kPunchToolFeatureObject))
				{
					Attribute toolInfo = GetFCPFCAMAttributeSPName(feature, "SPToolShape");
					if (toolInfo != null)
					{
						SPToolShape = toolInfo.Value.ToString();
						if (SPToolShape != null && SPToolShape != "")
						{
							// Assigned directly rather than through CAMAttributeID, so the first
							// placement keeps the stored set name as its id. InsertToolToPartHole
							// then advances the id through the setter for later placements.
							_camAttrbute = GetPRIRALIAAttributeName(feature);
							double radii = 0.1;
							// The stored shape value is the SP XML of the assigned tool.
							SurfaceBody sBody = CreateToolBody(new TShape(radii, "SP", 0, 0, 0, SPToolShape));
							if (sBody != null)
							{
								InsertToolatFeature(feature, sBody, 255);
							}
						}
					}
				}
			}
			UpdateDisplayedToolBody("");
			_inventorApplication.ActiveView.Update();
		}

		//从Document中读出FCPF属性字符串（各个属性名）
		private List<string> GetPRIRALIAAttributeNames()
		{
			// Names of the attribute sets on hole and punch features that hold a non-empty tool
			// shape, in feature order.
			List<string> attrStrings = new List<string>();
			string SPToolShape;
			PartDocument document = _document as PartDocument;
			foreach (PartFeature feature in document.ComponentDefinition.Features)
			{
				if ((feature.Type == ObjectTypeEnum.kHoleFeatureObject || feature.Type == ObjectTypeEnum.kPunchToolFeatureObject))
				{
					Attribute toolInfo = GetFCPFCAMAttributeSPName(feature, "SPToolShape");
					if (toolInfo != null)
					{
						SPToolShape = toolInfo.Value.ToString();
						if (SPToolShape != null && SPToolShape != "")
						{
							string attrName = GetPRIRALIAAttributeName(feature);
							attrStrings.Add(attrName);
						}
					}
				}
			}
			return attrStrings;
		}

		//通过属性名称查找特征
		private string GetSPToolNamefromCamAttributName(string camName)
		{
			// Finds the first hole or punch feature whose tool set name is contained in camName
			// and returns its stored tool name, or null. The containment test lets a suffixed
			// client id such as "fcpCAMAttribute-P10R-1-1" resolve to the set
			// "fcpCAMAttribute-P10R-1".
			PartDocument document = _document as PartDocument;
			foreach (PartFeature pFeature in document.ComponentDefinition.Features)
			{
				if ((pFeature.Type == ObjectTypeEnum.kHoleFeatureObject || pFeature.Type == ObjectTypeEnum.kPunchToolFeatureObject))
				{
					AttributeSet pAttr = GetPRIRALIAAttribute(pFeature);
					if (pAttr != null && camName.Contains(pAttr.Name))
					{
						Attribute toolAttr = GetFCPFCAMAttributeSPName(pAttr, "SPToolName");
						if (toolAttr != null)
						{
							return toolAttr.Value.ToString();
						}
						return null;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Applies the same test to one given feature.
		/// </summary>
		private string GetSPToolNamefromCamAttributName(PartFeature oFeature, string camName)
		{
			if ((oFeature.Type == ObjectTypeEnum.kHoleFeatureObject || oFeature.Type == ObjectTypeEnum.kPunchToolFeatureObject))
			{
				AttributeSet pAttr = GetPRIRALIAAttribute(oFeature);
				if (pAttr != null && camName.Contains(pAttr.Name))
				{
					Attribute toolAttr = GetFCPFCAMAttributeSPName(pAttr, "SPToolName");
					if (toolAttr != null)
					{
						return toolAttr.Value.ToString();
					}
					return null;
				}
			}
			return null;
		}

		private void InsertToolatFeature(PartFeature feature, SurfaceBody toolBody)
		{

		}

		/// <summary>
		/// Places the tool at the feature on both views. Flat placements use the flat pattern's top
		/// face, folded ones use the face the feature sits in, and both lists go to
		/// InsertToolToPartHole with the folded list first.
		/// </summary>
		private void InsertToolatFeature(PartFeature feature, SurfaceBody toolBody, int color)
		{
			List<Matrix> MathXforms = MatchToolsToFeature(feature, this.SheetFlatPattern.TopFace, feature.Name, true);
			List<Matrix> MathXformsF = MatchToolsToFeature(feature, GetLocatedFace(feature), feature.Name, false);

			InsertToolToPartHole(MathXformsF, MathXforms, toolBody);
		}

		// 保存工具，修改特征，增加限动工具实体
		public void InsertToolToPartHole(List<Matrix> MathXforms, List<Matrix> MathXformsF, SurfaceBody toolBody)
		{
			// MathXforms holds the folded placements and MathXformsF the flat ones, in the order
			// the call site passes them. Placements are paired by index, each pair is drawn under
			// the same id, and then the id advances through the CAMAttributeID setter. Folded
			// placements beyond the flat count are drawn alone. Requires the flat list to be
			// non-null and no longer than the folded list.
			if (toolBody != null && MathXforms != null)
			{
				for (int i = 0; i < MathXformsF.Count; i++)
				{
					SaveToolBody(toolBody, MathXformsF[i], true);
					SaveToolBody(toolBody, MathXforms[i], false);
					// Reassigning the current id through the setter appends a suffix, so the next
					// pair gets its own graphics: "X-1" becomes "X-1-1" if that id is free.
					string name = CAMAttributeID;
					CAMAttributeID = name;
				}
				for (int i = MathXformsF.Count; i < MathXforms.Count; i++)
				{
					SaveToolBody(toolBody, MathXforms[i], false);
					string name = CAMAttributeID;
					CAMAttributeID = name;
				}
			}
		}

		/// <summary>
		/// Copies the body so the template stays unmoved, applies the placement to the copy, and
		/// shows the copy under the current CAMAttributeID on the chosen view.
		/// </summary>
		public void SaveToolBody(SurfaceBody toolBody, Matrix MathXform, bool atFlat)
		{
			SurfaceBody tempTool = _inventorApplication.TransientBRep.Copy(toolBody);
			//手动垃圾回收，直接在unmanaget内存中修改
			System.GC.Collect();
			_inventorApplication.TransientBRep.Transform(tempTool, MathXform);

			DisplayToolBody(tempTool, CAMAttributeID, atFlat);
		}
		#endregion

		#region utility methords
		/// <summary>
		/// Millimetre-to-document-unit factor: 0.1 for centimetres, 0.001 for metres, and 1/25.4
		/// for inches, which is also the default.
		/// </summary>
		private double GetLengUnitsRatio()
		{
			UnitsTypeEnum lengthUnits = _document.UnitsOfMeasure.LengthUnits;
			double ratio = 0.03937007874015748;
			switch (lengthUnits)
			{
				case UnitsTypeEnum.kCentimeterLengthUnits:
					ratio = 0.1;
					break;
				case UnitsTypeEnum.kInchLengthUnits:
					ratio = 0.03937007874015748;
					break;
				case UnitsTypeEnum.kMeterLengthUnits:
					ratio = 0.001;
					break;
			}
			return ratio;
		}

		//获取钣金件厚度
		private double GetThicknessOfSheetMetal()
		{
			// Sheet thickness in database units (centimetres), parsed back from the string form of
			// the parameter value.
			PartDocument document = _document as PartDocument;
			SheetMetalComponentDefinition sheetMetalComponentDef =
					document.ComponentDefinition as SheetMetalComponentDefinition;
			Parameter par = sheetMetalComponentDef.Thickness;
			return (double.Parse((par.Value.ToString())));
		}

		//匹配刀具的坐标
		private Matrix MatchToolToFeature(PartFeature feature, Face selFace, string featType)
		{
			// Overload that drops the position output.
			double[] pos;
			return MatchToolToFeature(feature, selFace, featType, out pos);
		}

		/// <summary>
		/// Single-placement match. The first sketch holding the feature's center points supplies
		/// the punch point, and the tool's +Z is turned onto the face normal. The normal is
		/// reversed when that point lies on the reference face itself, with the closest point
		/// within 0.001. A translation to the point follows the rotation. pos comes back zeroed.
		/// </summary>
		private Matrix MatchToolToFeature(PartFeature feature, Face selFace, string featType, out double[] pos)
		{
			pos = new double[3];
			PlanarSketch oPlanarSketch = GetHoleAndFormSketch(feature, featType);
			if (oPlanarSketch == null)
			{
				return null;
			}
			double[] pNorm = GetNormal(feature, selFace);
			Point cenPoint = GetPunchPoint(oPlanarSketch, out pos);
			//y向上的话翻转刀具
			Point starPoint = selFace.GetClosestPointTo(cenPoint);
			if (cenPoint.IsEqualTo(starPoint, 0.001))
			{
				pNorm[0] = -pNorm[0];
				pNorm[1] = -pNorm[1];
				pNorm[2] = -pNorm[2];
			}
			Matrix pXform = GetRotateTrans(pNorm);
			pXform.TransformBy(GetTransformFromPoint(cenPoint));

			return pXform;
		}
		//压平后是否在下面
		private bool IsTopNo()
		{
			// True when the flat pattern's top-face normal is not positive according to
			// IsPositiveDirection, for example (0, 0, -1).
			double[] topNorm = GetNormalOfFace(this.SheetFlatPattern.TopFace);
			return !IsPositiveDirection(topNorm);

		}
		//匹配矩阵
		private List<Matrix> MatchToolsToFeature(PartFeature feature, Face selFace, string featType, bool atFlat)
		{
			// Builds one placement per center point. angle comes from the punch feature, or from
			// the matched flat punch when atFlat is true, and pNorm comes from the reference face.
			// Each matrix spins the tool about Z by angle, orients it with GetRotateTrans(normal,
			// atFlat), then moves it to the point. Returns null when GetPunchPoints finds no
			// usable points.
			double angle = 0;
			List<Matrix> pXformList = new List<Matrix>();
			List<Point> cenPointList = GetPunchPoints(feature, out angle, featType, atFlat);
			if (cenPointList == null)
			{
				return null;
			}
			double[] pNorm = GetNormal(feature, selFace);
			foreach (Point point in cenPointList)
			{
				// A fresh copy is made per point because the normal may be negated below and
				// GetRotateTrans writes into the array it is given.
				double[] pNormt = new double[3] { pNorm[0], pNorm[1], pNorm[2] };
				Matrix pXformtt = null;
				Plane plane = selFace.Geometry as Plane;
				double distance = 0;
				if (plane != null)
				{
					distance = plane.DistanceTo(point);
				}
				// Points on the reference plane (within 0.001) or on its positive side reverse the
				// normal. A non-planar face gives distance 0, so its normal is always reversed. On
				// the flat pattern, an on-plane point is also moved to z = -thickness.
				if (Math.Abs(distance) < 0.001 || distance > 0)
				{
					if (atFlat && Math.Abs(distance) < 0.001)
					{
						point.Z = -GetThicknessOfSheetMetal();
					}

					pNormt[0] = -pNormt[0];
					pNormt[1] = -pNormt[1];
					pNormt[2] = -pNormt[2];
				}
				// When the normal points mostly along X, the spin gets an extra half turn: an
				// angle of π/6 becomes 7π/6.
				if (Math.Abs(pNormt[0]) > Math.Abs(pNormt[1]) && Math.Abs(pNormt[0]) > Math.Abs(pNormt[2]))
				{
					pXformtt = GetRotateTrans(angle + Math.PI, new double[] { 0 ,0,1 });
				}
				else
				{
					pXformtt = GetRotateTrans(angle, new double[] { 0 ,0,1 });
				}
				pXformtt.TransformBy(GetRotateTrans(pNormt, atFlat));
				
				pXformtt.TransformBy(GetTransformFromPoint(point));

				pXformList.Add(pXformtt);
			}
			return pXformList;
		}

		/// <summary>
		/// True when the punch direction and the top-face orientation agree: punching up with a
		/// positive top normal, or punching down with a non-positive one.
		/// </summary>
		private bool IsFlip()
		{
			//如果该方向是打到面板下边并且punch是反方向的，则匹配刀具的方向是对的
			//如果该方向是打到面板上边并且正方向的，则匹配刀具的方向是对的
			if ((_isPunchUp && IsTopNo()) || (!_isPunchUp && !IsTopNo()))//not match to direction
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Decides by the Z component when it lies outside ±0.001; otherwise the normal is positive
		/// unless some component is clearly negative. Examples: (0.2, 0, -0.9) gives false, (0, -1,
		/// 0) gives false, (1, 0, 0) gives true.
		/// </summary>
		private bool IsPositiveDirection(double[] pNormal)
		{
			if (Math.Abs(pNormal[2]) > 0.001)
			{
				if (pNormal[2] > 0)
				{
					return true;
				}
				return false;
			}
			else
			{
				for (int i = 0; i < pNormal.Length; i++)
				{
					if (Math.Abs(pNormal[i]) > 0.001 && pNormal[i] < 0)
					{
						return false;
					}
				}
				return true;
			}
		}
		//最近点距离很近或者xy,xz或者yz平面接近
		private bool IsEqualTo(Point wPoint, Point cPoint)
		{
			// True when the points coincide within 0.001, or when any two of their coordinates
			// agree within 0.001, so that the points share a line parallel to an axis. For
			// example, (1, 2, 0) and (1, 2, 5) count as equal.
			if (wPoint.IsEqualTo(cPoint, 0.001))
			{
				return true;
			}
			if (Math.Abs(wPoint.X - cPoint.X) < 0.001 && Math.Abs(wPoint.Y - cPoint.Y) < 0.001)
			{
				return true;
			}
			if (Math.Abs(wPoint.X - cPoint.X) < 0.001 && Math.Abs(wPoint.Z - cPoint.Z) < 0.001)
			{
				return true;
			}
			if (Math.Abs(wPoint.Z - cPoint.Z) < 0.001 && Math.Abs(wPoint.Y - cPoint.Y) < 0.001)
			{
				return true;
			}
			return false;
		}
		// 获取孔特征或者冲压工具中的草图
		private PlanarSketch GetHoleAndFormSketch(PartFeature feature, string featType)
		{
			// Returns the first planar sketch that owns one of the feature's center points.
			// Returns null for other feature types, or when no center point lives in a planar
			// sketch.
			ObjectTypeEnum type = feature.Type;
			switch (type)
			{
				case ObjectTypeEnum.kHoleFeatureObject:
				{
					HoleFeature holeFeature = feature as HoleFeature;

					foreach (SketchPoint centerPoint in holeFeature.HoleCenterPoints)
					{
						PlanarSketch parentSketch = centerPoint.Parent as PlanarSketch;
						if (parentSketch != null)
						{
							return (parentSketch);
						}
					}
					break;
				}
				case ObjectTypeEnum.kPunchToolFeatureObject:
				{
					PunchToolFeature punchFeature = feature as PunchToolFeature;
					ObjectCollection pCollection = punchFeature.PunchCenterPoints;
					foreach (SketchPoint centerPoint in pCollection)
					{
						PlanarSketch parentSketch = centerPoint.Parent as PlanarSketch;
						if (parentSketch != null)
						{
							return (parentSketch);
						}
					}
					break;
				}
			}
			return null;
		}

		//获取冲孔点
		private List<Point> GetPunchPoints(PartFeature feature, out double angle, string featType, bool atFlat)
		{
			// Collects center points in model coordinates. Sketch points are mapped through their
			// sketch's transform, Point and WorkPoint entries are taken as given, and any other
			// entry type makes the whole result null. For punches, angle is read from the
			// feature's angle parameter. With atFlat true the points are replaced by flat-pattern
			// positions: punches through GetPunchPoints, holes through GetHolePoints.
			angle = 0;
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			List<Point> pointList = new List<Point>();
			ObjectCollection pCollection = null;
			ObjectTypeEnum type = feature.Type;
			switch (type)
			{
				case ObjectTypeEnum.kHoleFeatureObject:
				{
					HoleFeature holeFeature = feature as HoleFeature;
					pCollection = holeFeature.HoleCenterPoints;
					break;
				}
				case ObjectTypeEnum.kPunchToolFeatureObject:
				{
					PunchToolFeature punchFeature = feature as PunchToolFeature;
					pCollection = punchFeature.PunchCenterPoints;
					// Parsed from the string form of the parameter value, in the parameter's
					// internal units.
					angle = double.Parse(punchFeature.Angle.Value.ToString());
					break;
				}
			}
			if (pCollection == null)
			{
				return null;
			}
			foreach (object entity in pCollection)
			{
				SketchPoint centerPoint = entity as SketchPoint;
				if (centerPoint == null)
				{
					Point point = entity as Point;
					if (point != null)
					{
						pointList.Add(point);
						continue;
					}
					WorkPoint workPoint = entity as WorkPoint;
					if (workPoint != null)
					{
						pointList.Add(workPoint.Point);
						continue;
					}
					return null;
				}
				PlanarSketch parentSketch = centerPoint.Parent as PlanarSketch;
				if (parentSketch != null)
				{
					Matrix newMatrix = parentSketch.SketchToModelTransform;
					Point oPoint =
						transGeometry.CreatePoint(centerPoint.Geometry.X, centerPoint.Geometry.Y, 0);
					oPoint.TransformBy(newMatrix);
					oPoint = ConvertToFlatPattern(parentSketch, oPoint);
					pointList.Add(oPoint);
				}
			}
			if (atFlat)
			{
				if (type == ObjectTypeEnum.kPunchToolFeatureObject)
				{
					return GetPunchPoints(pointList, ref angle);
				}
				return GetHolePoints(feature);
			}
			return pointList;
		}

		/// <summary>
		/// Maps folded punch centers to flat positions. Each flat punch result whose folded
		/// position matches an input point within 0.0001 contributes its flat position, once per
		/// matching input point. A match also records the punch direction in _isPunchUp and the
		/// angle, mirrored to π minus the angle for upward punches, so π/6 becomes 5π/6. With
		/// several matches, the last match's values stick.
		/// </summary>
		private List<Point> GetPunchPoints(List<Point> points, ref double angle)
		{
			SheetMetalComponentDefinition sheetMetalComponentDef =
					 ((PartDocument)_document).ComponentDefinition as SheetMetalComponentDefinition;
			FlatPattern flat = sheetMetalComponentDef.FlatPattern;
			// the punchCollection whether kept in the order of punch sequence or not?

			List<Point> outPoints = new List<Point>();
			foreach (FlatPunchResult punch in flat.FlatPunchResults)
			{
				String featureName = punch.InternalName;
				Point outPoint = punch.Position;
				if (outPoint != null)
				{
					Point foldPos = punch.FoldedPosition;
					foreach (Point wPoint in points)
					{
						if (wPoint.IsEqualTo(foldPos, 0.0001))
						{
							outPoints.Add(outPoint);
							_isPunchUp = punch.IsDirectionUp;
							angle = punch.Angle;
							if (_isPunchUp)
							{
								angle = Math.PI - angle;
							}
						}
					}
				}

			}
			return outPoints;
		}

		//获取面的方向
		private double[] GetNormal(PartFeature feature, Face selFace)
		{
			// Normal of the reference face. A non-planar face yields a zero vector; the feature's
			// own faces are then tried in order, and the first non-zero normal is used. If none
			// has one, the zero vector is returned.
			double[] pNorm = GetNormalOfFace(selFace);
			if (Math.Abs(pNorm[0]) <= 0.001 && Math.Abs(pNorm[1]) <= 0.001 && Math.Abs(pNorm[2]) <= 0.001)
			{
				foreach (Face pFace in feature.Faces)
				{
					pNorm = GetNormalOfFace(pFace);
					if (!(Math.Abs(pNorm[0]) <= 0.001 && Math.Abs(pNorm[1]) <= 0.001 && Math.Abs(pNorm[2]) <= 0.001))
					{
						break;
					}
				}
			}
			return pNorm;
		}

		//获取旋转矩阵
		private Matrix GetRotateTrans(double[] norm)
		{
			// Rotation taking the tool's +Z onto norm. In general it is a half turn about the
			// bisector of +Z and norm, found by adding 1 to norm's Z component: norm (1, 0, 0)
			// gives axis (1, 0, 1)/√2, which swaps +Z and +X. A norm near +Z gives the identity. A
			// norm near -Z uses a half turn about X composed with a half turn about Z. The array
			// passed in is overwritten.
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			Point basePoint = transGeometry.CreatePoint(0, 0, 0);
			Matrix pXform = null;
			Matrix pXform1 = null;
			if (norm[2] + 1 < 0.00001)
			{
				norm[0] = 1;
				norm[1] = 0;
				norm[2] = 0;
				Vector xAxis = transGeometry.CreateVector(0, 0, 1);
				Matrix xMatrix = transGeometry.CreateMatrix();
				xMatrix.SetToRotation(Math.PI, xAxis, basePoint);
				pXform = xMatrix;
			}
			else if (norm[2] - 1 > -0.00001)
			{
				pXform1 = GetToolBodyTransform();
			}
			else
			{
				norm[2] += 1;
			}
			Vector axis = transGeometry.CreateVector(norm[0], norm[1], norm[2]);
			axis.Normalize();
			if (pXform1 == null)
			{
				pXform1 = transGeometry.CreateMatrix();
				pXform1.SetToRotation(Math.PI, axis, basePoint);
			}
			if (pXform != null)
			{
				pXform1.TransformBy(pXform);
			}
			return pXform1;
		}

		/// <summary>
		/// Orientation for the folded model: FlipTool followed by the normal rotation. On the flat
		/// pattern the normal is ignored; the result is FlipTool when the last matched punch points
		/// up, and the identity otherwise.
		/// </summary>
		private Matrix GetRotateTrans(double[] norm, bool atFlat)
		{
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			Matrix xMatrix = transGeometry.CreateMatrix();
			if (!atFlat)//Main drawing
			{
				xMatrix = FlipTool();
				xMatrix.TransformBy(GetRotateTrans(norm));
			}
			else
			{
				if (_isPunchUp)
				{
					xMatrix = FlipTool();
				}
			}
			return xMatrix;
		}

		/// <summary>
		/// Alternative orientation rule: the tool is flipped unless it is on the flat pattern, the
		/// top normal is non-positive and the last punch points down. In both cases the normal
		/// rotation follows.
		/// </summary>
		private Matrix GetRotateTransbk(double[] norm, bool atFlat)
		{
			bool isTopNo = true;
			if (atFlat)
			{
				if (IsTopNo())//this is not a bending at flat
				{
					isTopNo = _isPunchUp;
				}
				else
				{
					isTopNo = true;
				}

			}
			if (!isTopNo)
			{
				return GetRotateTrans(norm);
			}
			else
			{
				Matrix xMatrix = FlipTool();
				xMatrix.TransformBy(GetRotateTrans(norm));
				return xMatrix;
			}
		}

		/// <summary>
		/// Turns the tool over within its own thickness band: a shift of -t along Z followed by a
		/// half turn about Y through the origin. A point at (1, 0, t) goes to (1, 0, 0) and then to
		/// (-1, 0, 0), and a point at (0, 0, 0) ends at (0, 0, t). A body spanning z 0..t therefore
		/// still spans 0..t, upside down and mirrored in X.
		/// </summary>
		private Matrix FlipTool()
		{
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			Point basePoint = transGeometry.CreatePoint(0, 0, 0);
			Matrix pXform = null;
			pXform = GetTransformFromPoint(transGeometry.CreatePoint(0, 0, -GetThicknessOfSheetMetal()));
			Vector xAxis = transGeometry.CreateVector(0, 1, 0);
			Matrix xMatrix = transGeometry.CreateMatrix();
			xMatrix.SetToRotation(Math.PI, xAxis, basePoint);
			pXform.TransformBy(xMatrix);
			return pXform;
		}

		/// <summary>
		/// Rotation by angle about an axis through the origin.
		/// </summary>
		private Matrix GetRotateTrans(double angle, double[] norm)
		{
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			Point basePoint = transGeometry.CreatePoint(0, 0, 0);
			Matrix xMatrix = transGeometry.CreateMatrix();
			xMatrix.SetToRotation(angle, transGeometry.CreateVector(norm[0], norm[1], norm[2]), basePoint);
			return xMatrix;
		}

		//欧拉角
		private Matrix GetRotateTrans(SCoordinate loc)
		{
			// Matrix whose axes are the three given directions, with its origin at 0.
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			Matrix xMatrix = transGeometry.CreateMatrix();
			Point orgKCS = transGeometry.CreatePoint(0, 0, 0);
			Vector xkcs = transGeometry.CreateVector(loc.xAxis[0], loc.xAxis[1], loc.xAxis[2]);
			Vector ykcs = transGeometry.CreateVector(loc.yAxis[0], loc.yAxis[1], loc.yAxis[2]);
			Vector zkcs = transGeometry.CreateVector(loc.zAxis[0], loc.zAxis[1], loc.zAxis[2]);
			xMatrix.SetCoordinateSystem(orgKCS, xkcs, ykcs, zkcs);
			return xMatrix;
		}

		// 获取冲切工具的矩阵
		private Point GetPunchPoint(PlanarSketch sketch, out double[] pos)
		{
			// Punch point of a sketch in model coordinates. With no lines it is the sketch's
			// second point, or its only point. Otherwise it is the start of the last centerline
			// found, or the origin when nothing qualifies. The sketch-to-model transform is then
			// applied.
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			Matrix newMatrix = sketch.SketchToModelTransform;
			Point point = transGeometry.CreatePoint(0, 0, 0);
			pos = new double[3];
			if (sketch == null)
			{
				return point;
			}
			SketchLines pCollection = sketch.SketchLines;
			if (pCollection.Count == 0)
			{
				SketchPoints sketchPoints = sketch.SketchPoints;
				if (sketchPoints.Count > 0)
				{
					// Sketch point collections are 1-based: the sketch's second point is taken, or its
					// only point.
					int index = Math.Min(2, sketchPoints.Count);
					point = transGeometry.CreatePoint(sketchPoints[index].Geometry.X, sketchPoints[index].Geometry.Y, 0);
				}
			}
			else
			{
				foreach (SketchLine sketLine in pCollection)
				{
					if (sketLine.Centerline == true)
					{
						point = transGeometry.CreatePoint(sketLine.StartSketchPoint.Geometry.X,
								 sketLine.StartSketchPoint.Geometry.Y, 0);
					}
				}
			}
			point.TransformBy(newMatrix);
			point = ConvertToFlatPattern(sketch, point);
			return (point);
		}

		/// <summary>
		/// Returns the point unchanged.
		/// </summary>
		private Point ConvertToFlatPattern(PlanarSketch sketch, Point oriPoint)
		{
			return oriPoint;
		}

		//通过草图获取坐标系
		private SCoordinate GetAssignPosition(Face face)
		{
			// Local frame for a face, built from the face normal plus the first straight edge of
			// an outer loop, running from its start vertex to its stop vertex. Without such an
			// edge, the default frame from Init is returned.
			SCoordinate loc = new SCoordinate();
			loc.Init();
			//轮廓边界
			foreach (EdgeLoop edgeLoop in face.EdgeLoops)
			{
				if (edgeLoop.IsOuterEdgeLoop)
				{
					foreach (Edge edge in edgeLoop.Edges)
					{
						if (edge.CurveType == CurveTypeEnum.kLineCurve)
						{//选择第一条直线作为基线
							Vertex startVertex = edge.StartVertex;
							Vertex endVertex = edge.StopVertex;
							double[] startPoint = new double[3];
							double[] endPoint = new double[3];
							startVertex.GetPoint(ref startPoint);
							endVertex.GetPoint(ref endPoint);

							loc = SCoordinate.CreateSCoordinate(GetNormalOfFace(face), startPoint, endPoint);
							break;
						}
					}
				}
			}
			return loc;
		}
		#endregion

		/// <summary>
		/// Single placement against the face where the feature meets the sheet; returns null when
		/// no such face is found.
		/// </summary>
		private Matrix MatchToolToFeature(PartFeature feature, string featType)
		{
			Face selFace = GetLocatedFace(feature);
			if (selFace == null)
			{
				return null;
			}
			return MatchToolToFeature(feature, selFace, featType);
		}

		/// <summary>
		/// Translation by the point's coordinates.
		/// </summary>
		private Matrix GetTransformFromPoint(Point wPoint)
		{
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			Matrix newMatrix = transGeometry.CreateMatrix();
			Vector vector = transGeometry.CreateVector(wPoint.X, wPoint.Y, wPoint.Z);
			newMatrix.SetTranslation(vector, false);

			return newMatrix;
		}

		/// <summary>
		/// If the face's creating feature is a hole or punch with a located face, the feature's own
		/// placement is used. Otherwise the tool's +Z is turned onto this face's normal and moved
		/// to the picked point.
		/// </summary>
		private Matrix MatchToolToFace(Face selFace, Point selPoint)
		{
			PartFeature feature = selFace.CreatedByFeature;
			Face feaFace = GetLocatedFace(feature);
			if (feaFace != null)
			{
				return MatchToolToFeature(feature, feaFace, feature.Name);
			}
			double[] pNorm = GetNormalOfFace(selFace);
			Matrix newMatrix = GetRotateTrans(pNorm);
			newMatrix.TransformBy(GetTransformFromPoint(selPoint));
			return newMatrix;
		}

		//获取面的法线
		private double[] GetNormalOfFace(Face selFace)
		{
			// Plane normal for planar faces. Every other surface type gives (0, 0, 0), which
			// callers treat as having no normal.
			double[] pNormt = new double[3];
			if (selFace.SurfaceType == SurfaceTypeEnum.kPlaneSurface)
			{
				Plane plane = selFace.Geometry as Plane;
				UnitVector normVector = plane.Normal;
				pNormt[0] = normVector.X;
				pNormt[1] = normVector.Y;
				pNormt[2] = normVector.Z;
			}
			return pNormt;
		}

		//获取特征匹配属性中的SPToolName属性
		private Attribute GetFCPFCAMAttributeSPName(PartFeature pFeature, string paraName)
		{
			// Finds the feature's tool attribute set, then the named attribute in it.
			AttributeSet camAttr = GetPRIRALIAAttribute(pFeature);
			return GetFCPFCAMAttributeSPName(camAttr, paraName);
		}

		/// <summary>
		/// Returns null when the set is null; otherwise returns whatever the set's indexer gives
		/// for the name.
		/// </summary>
		private Attribute GetFCPFCAMAttributeSPName(AttributeSet camAttr, string paraName)
		{
			if (camAttr != null)
			{
				Attribute a = camAttr[paraName];
				if (a != null)
				{
					return a;
				}
			}
			return null;
		}

		//根据特征获取AttributeSet的名字
		public string GetPRIRALIAAttributeName(PartFeature feat)
		{
			AttributeSet camAttr = GetPRIRALIAAttribute(feat);
			if (camAttr != null)
			{
				return camAttr.Name;
			}
			return null;
		}

		//根据特征获得CAMAttribute
		private AttributeSet GetPRIRALIAAttribute(PartFeature feat)
		{
			// The tool set is any attribute set whose name contains the prefix; with several, the
			// last one enumerated wins. Features without sets, and enumeration errors, give null.
			if (feat == null)
			{
				return null;
			}
			if (feat.AttributeSets.Count == 0)
			{
				return null;
			}
			AttributeSet camAttr = null;
			try
			{
				foreach (AttributeSet attr in feat.AttributeSets)
				{
					if (attr.Name.Contains("fcpCAMAttribute-"))
					{
						camAttr = attr;
					}
				}
			}
			catch
			{
				camAttr = null;
			}

			return camAttr;
		}

		/// <summary>
		/// Deletes an existing client feature named toolName if the lookup succeeds. A new one is
		/// created under that name only when the lookup throws.
		/// </summary>
		private void AddClientFeature(string toolName, PartFeature selFeature)
		{
			PartDocument document = _document as PartDocument;
			PartComponentDefinition pComponent = document.ComponentDefinition;
			try
			{
				ClientFeature feature = pComponent.Features.ClientFeatures[toolName];
				feature.Delete(true, true, true);
			}
			catch (Exception e)
			{
				ClientFeatureDefinition definition = pComponent.Features.ClientFeatures
				  .CreateDefinition("PRIRALIA.CAMAttribute", selFeature, selFeature);
				ClientFeature pFeature = pComponent.Features.ClientFeatures.Add(definition, toolName);
				pFeature.Name = toolName;
			}

		}

		//增加节点序列
		private void AddNode()
		{
			// Adds a child node under the model pane's folded-model node. It loads an icon from a
			// fixed file, registers a client node resource when the pane has none or reuses the
			// first one, and builds the node definition from it. Any failure is reported in a
			// message box.
			try
			{
				BrowserPanes panes = _document.BrowserPanes;
				BrowserNode node = _document.BrowserPanes["Model"].TopNode.BrowserNodes["Folded Model"];

				ClientNodeResources clientNodeResources = panes.ClientNodeResources;
				ClientNodeResource clientNodeResource = null;


				Image image = System.Drawing.Image.FromFile(@"E:\PRIRALIA Design\PRIRALIA2005\PRIRALIA\InventorCAMAddIn\Icons\MainIconSmall.bmp");
				stdole.IPictureDisp icon = (stdole.IPictureDisp)Support.ImageToIPicture(image);
				if (clientNodeResources.Count == 0)
				{
					clientNodeResource =
					 clientNodeResources.Add(@"{78AF7A57-E103-4360-8F58-3B123E85ABC1}", 234567, icon);
				}
				else
				{
					clientNodeResource = clientNodeResources[1];
				}
				BrowserNodeDefinition newNodeDef = panes.CreateBrowserNodeDefinition(
						@"{A62C6550-5D0D-4943-A87A-13C9819654AF}", 697805, clientNodeResource, @"PRIRALIA.CAMAttribute", Type.Missing,
					  BrowserNodeDisplayStateEnum.kActivateDisplayState, @"open") as BrowserNodeDefinition;
				newNodeDef.AdditionalDisplayState = BrowserNodeDisplayStateEnum.kActivateDisplayState;
				node.AddChild(newNodeDef);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.Message);
			}
		}

		//获取该特征中面的法向面积
		private Face GetFaceofMaxArea(PartFeature feature)
		{
			// Largest planar face of the feature with a non-zero normal; null when no such face
			// has positive area.
			double area = 0;
			double maxArea = 0;
			Face outFace = null;
			foreach (Face face in feature.Faces)
			{
				if (face.SurfaceType == SurfaceTypeEnum.kPlaneSurface)
				{
					Plane pPlane = face.Geometry as Plane;
					UnitVector pNorm = pPlane.Normal;
					if (Math.Abs(pNorm.X) > 0.001 || Math.Abs(pNorm.Y) > 0.001 || Math.Abs(pNorm.Z) > 0.001)
					{
						area = face.Evaluator.Area;
						if (area > maxArea)
						{
							maxArea = area;
							outFace = face;
						}
					}
				}

			}
			return outFace;
		}

		//获取相邻的一个面
		private Face GetFaceofAdjacentFace(PartFeature feature)
		{
			// First face of the feature that was created by a different feature, or null.
			foreach (Face face in feature.Faces)
			{
				PartFeature oneFeature = face.CreatedByFeature;
				if (oneFeature != feature)
				{
					return face;
				}
			}
			return null;
		}

		//获取最近的面
		private Face GetLocatedFace(PartFeature feature)
		{
			// Finds the face where the hole or punch meets the surrounding sheet. It walks the
			// feature's faces and their edges and returns the first face, on any edge with two or
			// more faces, created by a feature that is neither a hole nor a punch. Returns null
			// for other feature types, or when every neighbour is a hole or punch.
			if (feature == null)
				return null;
			ObjectTypeEnum type = feature.Type;
			if (type != ObjectTypeEnum.kPunchToolFeatureObject && type != ObjectTypeEnum.kHoleFeatureObject)
			{
				return null;
			}
			foreach (Face face in feature.Faces)
			{
				foreach (Edge edge in face.Edges)
				{
					Faces faces = edge.Faces;
					if (faces != null && faces.Count > 1)
					{
						foreach (Face one in faces)
						{
							PartFeature pf = one.CreatedByFeature;
							if (pf.Type != ObjectTypeEnum.kPunchToolFeatureObject && pf.Type != ObjectTypeEnum.kHoleFeatureObject)
							{
								return one;
							}
						}
					}

				}

			}
			return null;
		}

		// 获取被选择孔特征的位置信息.
		private double[] GetPointOfFeature(SelectSet swSelMgr, PartFeature feature)
		{
			// Returns a zeroed array.
			double[] samplePoint = new double[3];
			return samplePoint;
		}

		// 获取草图平面数据
		private double[] GetSizeofPart()
		{
			// Width and height of the flat top face's outer-loop bounding box in output units; the
			// box's lower-left corner is stored in _leftDown. With _ratio at 10, a 30 × 20 cm loop
			// gives 300 × 200. Both values stay 0 if the face has no outer loop.
			FlatPattern flat = SheetFlatPattern;
			Face topFace = flat.TopFace;
			double[] sizeOfPart = new double[2];
			foreach (EdgeLoop edgeLoop in topFace.EdgeLoops)
			{
				if (edgeLoop.IsOuterEdgeLoop)
				{
					Box rangeBox = edgeLoop.RangeBox;
					double width = rangeBox.MaxPoint.X - rangeBox.MinPoint.X;
					double height = rangeBox.MaxPoint.Y - rangeBox.MinPoint.Y;
					_leftDown = rangeBox.MinPoint;
					sizeOfPart[0] = width * _ratio;
					sizeOfPart[1] = height * _ratio;
					break;
				}
			}
			return sizeOfPart;
		}

		/// <summary>
		/// Handles arcs only. FwPart route: the radius, the start angle from GetAngle and the
		/// sweep, negated when the arc normal points down, at the center relative to _leftDown. XML
		/// route: the endpoints and center as Inventor gives them, with direction "0" for an upward
		/// normal and "1" otherwise.
		/// </summary>
		private void FetchArcData(Edge pEdge, XmlElement parentNode)
		{
			if (pEdge.GeometryType == CurveTypeEnum.kCircularArcCurve)
			{
				Arc3d pArc = pEdge.Geometry as Arc3d;
				UnitVector pNorm = pArc.Normal;
				Vector refVector = pArc.ReferenceVector;
				if (parentNode == null)
				{
					float[] parm = new float[9];
					parm[0] = (float)pArc.Radius * _ratio;
					parm[1] = (float)GetAngle(pArc.StartPoint, pArc.Center);
					if (pNorm.Z > 0)
					{
						parm[2] = (float)pArc.SweepAngle;
					}
					else
					{
						parm[2] = -(float)pArc.SweepAngle;
					}
					parm[3] = 0;
					parm[4] = 0;
					AddPatternToFwPart((float)(pArc.Center.X - _leftDown.X) * _ratio, (float)(pArc.Center.Y - _leftDown.Y) * _ratio,
							(byte)5, 0, parm, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, 0);
				}
				else
				{
					CreatArcData(parentNode, pArc.StartPoint.X, pArc.StartPoint.Y, pArc.EndPoint.X, pArc.EndPoint.Y,
						pArc.Center.X, pArc.Center.Y, (pNorm.Z > 0) ? "0" : "1");
				}
			}
		}

		//获取插值的arc
		private double GetAngle(Point point, Point center)
		{
			// Polar angle of point about center, in [0, 2π). Axis-aligned cases within 0.00001 are
			// handled directly; a point straight below gives 3π/2. Otherwise atan(dy/dx) is moved
			// into the right quadrant: (-1, 1) gives π - π/4 = 3π/4, (-1, -1) gives π + π/4 =
			// 5π/4, and (1, -1) gives 2π - π/4 = 7π/4.
			double Angle = 0;
			double yDifference = (point.Y - center.Y);
			double xDifference = (point.X - center.X);
			if (Math.Abs(yDifference) < 0.00001)
			{
				if (xDifference > 0)
				{
					return (0);
				}
				return (Math.PI);
			}
			if (Math.Abs(xDifference) < 0.00001)
			{
				if (yDifference > 0)
				{
					return (Math.PI / 2);
				}
				return (3 * Math.PI / 2);
			}

			Angle = Math.Atan(yDifference / xDifference);
			if (yDifference > 0)
			{
				if (Angle > 0)
					return (Angle);
				return (Math.PI + Angle);
			}

			if (Angle > 0)
				Angle = Math.PI + Angle;
			else
				Angle = 2 * Math.PI + Angle;
			return (NormalizeAngle(Angle));
		}

		//忽略非常大或者小的角
		private double NormalizeAngle(double angle)
		{
			// NaN, infinity and values within 0.00001 of 0 or 2π become 0. Other values are
			// wrapped into [0, 2π): 7π becomes π and -π/2 becomes 3π/2.
			if (double.IsNaN(angle) || double.IsInfinity(angle))
			{
				angle = 0;
			}
			if (Math.Abs(angle - 2 * Math.PI) < 0.00001f || Math.Abs(angle) < 0.00001f)
			{
				angle = 0;
			}
			for (; angle >= 2 * Math.PI; angle -= 2 * Math.PI)
			{
			}

			while (angle < 0)
			{
				angle += 2 * Math.PI;
			}
			return angle;
		}

		//给节点中增加一个x，y
		private void CreatPointData(XmlElement parentNode, double x, double y, string name)
		{
			// Appends an element called name with x and y children, formatted with the invariant
			// culture so the decimal separator is always '.'.
			XmlElement noded = parentNode.OwnerDocument.CreateElement(name);
			parentNode.AppendChild(noded);
			XmlElement node = parentNode.OwnerDocument.CreateElement("x");
			node.InnerText = x.ToString(CultureInfo.InvariantCulture);
			noded.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("y");
			node.InnerText = y.ToString(CultureInfo.InvariantCulture);
			noded.AppendChild(node);
		}
		//给节点中增加一个x，y，w
		private void CreatPointData(XmlElement parentNode, double x, double y, double w, string name)
		{
			// Appends an element called name wrapping a wpos element with x, y and the weight w.
			XmlElement noded = parentNode.OwnerDocument.CreateElement(name);
			parentNode.AppendChild(noded);
			XmlElement mode = parentNode.OwnerDocument.CreateElement("wpos");
			noded.AppendChild(mode);
			XmlElement node = parentNode.OwnerDocument.CreateElement("x");
			node.InnerText = x.ToString(CultureInfo.InvariantCulture);
			mode.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("y");
			node.InnerText = y.ToString(CultureInfo.InvariantCulture);
			mode.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("w");
			node.InnerText = w.ToString(CultureInfo.InvariantCulture);
			mode.AppendChild(node);
		}
		//获取边界线的数据
		private void FetchLineData(Edge pEdge, XmlElement parentNode)
		{
			// Handles line segments only. FwPart route: the start point relative to _leftDown plus
			// the end-minus-start deltas. XML route: an obj with the next ID, type "1" and the
			// scaled absolute start and end points.
			if (pEdge.GeometryType == CurveTypeEnum.kLineSegmentCurve)
			{
				LineSegment pLine = pEdge.Geometry as LineSegment;
				if (parentNode == null)
				{
					float[] parm = new float[9];
					parm[0] = (float)(pLine.EndPoint.X - pLine.StartPoint.X) * _ratio;
					parm[1] = (float)(pLine.EndPoint.Y - pLine.StartPoint.Y) * _ratio;
					parm[2] = 0;
					parm[3] = 0;
					AddPatternToFwPart((float)(pLine.StartPoint.X - _leftDown.X) * _ratio, (float)(pLine.StartPoint.Y - _leftDown.Y) * _ratio,
							   (byte)4, 0, parm, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, 0);
				}
				else
				{
					XmlElement tempNode = parentNode.OwnerDocument.CreateElement("obj");
					parentNode.AppendChild(tempNode);
					XmlElement node = parentNode.OwnerDocument.CreateElement("id");
					node.InnerText = ID.ToString();
					tempNode.AppendChild(node);
					node = parentNode.OwnerDocument.CreateElement("ytype");
					node.InnerText = "1";
					tempNode.AppendChild(node);
					node = parentNode.OwnerDocument.CreateElement("line");
					tempNode.AppendChild(node);
					CreatPointData(node, pLine.StartPoint.X * _ratio, pLine.StartPoint.Y * _ratio, "sta");
					CreatPointData(node, pLine.EndPoint.X * _ratio, pLine.EndPoint.Y * _ratio, "end");
				}
			}
		}
		//获取边界B样条曲线的数据
		private void FetchBSplineData(Edge pEdge, XmlElement parentNode)
		{
			// Handles B-spline edges. The value returned in nIsUniform is used as the pole count:
			// it sizes poleResult and bounds the pole loop, and poles are read 1-based from the
			// curve. FwPart route: the control polygon as straight segments, so 4 poles give 3
			// segments. XML route: an obj of type "3" holding the order, the pole count, every
			// knot, and each pole with weight 1.
			BSplineCurve pBspline = pEdge.Geometry as BSplineCurve;
			int nOrder, nIsUniform, nCount;
			bool IsRational, IsPeriodic, IsClosed;
			bool HasWeightED;
			double[] weightED = new double[4];
			pBspline.GetBSplineInfo(out nOrder, out nIsUniform, out nCount, out IsRational, out IsPeriodic, out IsClosed, out HasWeightED, ref weightED);
			double[] Knots = new double[nCount];
			double[] poleResult = new double[nIsUniform];
			double[] weights = new double[nCount];
			pBspline.GetBSplineData(ref poleResult, ref Knots, ref weights);
			List<Point> poleList = new List<Point>();
			for (int i = 1; i <= nIsUniform; i++)
			{
				Point onePole = pBspline[i];
				poleList.Add(onePole);
			}
			if (parentNode == null)
			{
				for (int i = 0; i < nIsUniform - 1; i++)
				{
					float[] parm = new float[9];
					parm[0] = (float)(poleList[i + 1].X - poleList[i].X) * _ratio;
					parm[1] = (float)(poleList[i + 1].Y - poleList[i].Y) * _ratio;
					parm[2] = 0;
					parm[3] = 0;
					AddPatternToFwPart((float)(poleList[i].X - _leftDown.X) * _ratio, (float)(poleList[i].Y - _leftDown.Y) * _ratio,
							   (byte)4, 0, parm, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, 0);
				}
			}
			else
			{
				XmlElement tempNode = parentNode.OwnerDocument.CreateElement("obj");
				parentNode.AppendChild(tempNode);
				XmlElement node = parentNode.OwnerDocument.CreateElement("id");
				node.InnerText = ID.ToString();
				tempNode.AppendChild(node);
				node = parentNode.OwnerDocument.CreateElement("ytype");
				node.InnerText = "3";
				tempNode.AppendChild(node);
				node = parentNode.OwnerDocument.CreateElement("frcv");
				tempNode.AppendChild(node);
				XmlUtil.AppendNode(parentNode.OwnerDocument, node, "type", "1");
				XmlUtil.AppendNode(parentNode.OwnerDocument, node, "ord", nOrder.ToString());
				XmlUtil.AppendNode(parentNode.OwnerDocument, node, "cnum", nIsUniform.ToString());
				XmlUtil.AppendNode(parentNode.OwnerDocument, node, "pnum", "0");
				for (int i = 0; i < Knots.Length; i++)
				{
					XmlUtil.AppendNode(parentNode.OwnerDocument, node, "knot", Knots[i].ToString(CultureInfo.InvariantCulture));
				}
				foreach (Point onePole in poleList)
				{
					CreatPointData(node, onePole.X * _ratio, onePole.Y * _ratio, 1d, "ctlp");
				}
			}
		}
		//得到Point数据
		private void FetchPoint(Point point, XmlElement parentNode)
		{
			// FwPart route: a type-17 pattern at the point relative to _leftDown, with zeroed
			// parameters. XML route: an obj of type "4" with the scaled point.
			if (parentNode == null)
			{
				float[] parm = new float[9];
				AddPatternToFwPart((float)(point.X - _leftDown.X) * _ratio, (float)(point.Y - _leftDown.Y) * _ratio,
							   (byte)17, 0, parm, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, 0);
			}
			else
			{
				XmlElement tempNode = parentNode.OwnerDocument.CreateElement("obj");
				parentNode.AppendChild(tempNode);
				XmlElement node = parentNode.OwnerDocument.CreateElement("id");
				node.InnerText = ID.ToString();
				tempNode.AppendChild(node);
				node = parentNode.OwnerDocument.CreateElement("ytype");
				node.InnerText = "4";
				tempNode.AppendChild(node);
				CreatPointData(tempNode, point.X * _ratio, point.Y * _ratio, "Point");
			}
		}
		/// <summary>
		/// Handles full ellipses only. FwPart route: the full major length (twice the major
		/// vector), the minor length from the ratio, and the major axis angle to +X. XML route:
		/// four quadratic segments, each running from one axis end through a corner of the bounding
		/// parallelogram to the next axis end. For a unit circle at the origin with major (1, 0),
		/// they run (1,0) to (1,1) to (0,1), then (0,1) to (-1,1) to (-1,0), then (-1,0) to (-1,-1)
		/// to (0,-1), then (0,-1) to (1,-1) to (1,0).
		/// </summary>
		private void FetchEllipseData(Edge pEdge, XmlElement parentNode)
		{
			if (pEdge.GeometryType == CurveTypeEnum.kEllipseFullCurve)
			{
				EllipseFull pEllipse = pEdge.Geometry as EllipseFull;
				if (parentNode == null)
				{
					float[] parm = new float[9];
					parm[0] = (float)pEllipse.MajorAxisVector.Length * _ratio * 2;
					parm[1] = (float)(parm[0] * pEllipse.MinorMajorRatio);
					parm[2] = (float)GetAngle(pEllipse.MajorAxisVector);
					parm[3] = 60;
					AddPatternToFwPart((float)(pEllipse.Center.X - _leftDown.X) * _ratio, (float)(pEllipse.Center.Y - _leftDown.Y) * _ratio,
							   (byte)25, 0, parm, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, 0);
				}
				else
				{
					TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
					Vector orgVector = transGeometry.CreateVector(pEllipse.Center.X, pEllipse.Center.Y, pEllipse.Center.Z);
					// Minor vector: the major vector turned 90° in the XY plane and scaled by the
					// minor/major ratio.
					Vector minVector = transGeometry.CreateVector(-pEllipse.MajorAxisVector.Y * pEllipse.MinorMajorRatio,
						pEllipse.MajorAxisVector.X * pEllipse.MinorMajorRatio, pEllipse.MajorAxisVector.Z * pEllipse.MinorMajorRatio);
					Vector smajorVector = transGeometry.CreateVector(orgVector.X + pEllipse.MajorAxisVector.X, orgVector.Y + pEllipse.MajorAxisVector.Y, orgVector.Z + pEllipse.MajorAxisVector.Z);
					Vector sminVector = transGeometry.CreateVector(smajorVector.X + minVector.X, smajorVector.Y + minVector.Y, smajorVector.Z + minVector.Z);
					Vector mminVector = transGeometry.CreateVector(orgVector.X + minVector.X, orgVector.Y + minVector.Y, orgVector.Z + minVector.Z);
					Vector mnminVector = transGeometry.CreateVector(mminVector.X - pEllipse.MajorAxisVector.X, mminVector.Y - pEllipse.MajorAxisVector.Y, mminVector.Z + pEllipse.MajorAxisVector.Z);
					Vector mntVector = transGeometry.CreateVector(orgVector.X - pEllipse.MajorAxisVector.X, orgVector.Y - pEllipse.MajorAxisVector.Y, orgVector.Z + pEllipse.MajorAxisVector.Z);
					Vector tminVector = transGeometry.CreateVector(mntVector.X - minVector.X, mntVector.Y - minVector.Y, mntVector.Z - minVector.Z);
					Vector tsminVector = transGeometry.CreateVector(tminVector.X + pEllipse.MajorAxisVector.X, tminVector.Y + pEllipse.MajorAxisVector.Y, tminVector.Z + pEllipse.MajorAxisVector.Z);
					Vector smnminVector = transGeometry.CreateVector(smajorVector.X - minVector.X, smajorVector.Y - minVector.Y, smajorVector.Z + minVector.Z);
					CreateEllipseNurbs(parentNode, transGeometry.CreatePoint(smajorVector.X, smajorVector.Y, smajorVector.Z),
						transGeometry.CreatePoint(sminVector.X, sminVector.Y, sminVector.Z), transGeometry.CreatePoint(mminVector.X, mminVector.Y, mminVector.Z));
					CreateEllipseNurbs(parentNode, transGeometry.CreatePoint(mminVector.X, mminVector.Y, mminVector.Z),
						transGeometry.CreatePoint(mnminVector.X, mnminVector.Y, mnminVector.Z), transGeometry.CreatePoint(mntVector.X, mntVector.Y, mntVector.Z));
					CreateEllipseNurbs(parentNode, transGeometry.CreatePoint(mntVector.X, mntVector.Y, mntVector.Z),
						transGeometry.CreatePoint(tminVector.X, tminVector.Y, tminVector.Z), transGeometry.CreatePoint(tsminVector.X, tsminVector.Y, tsminVector.Z));
					CreateEllipseNurbs(parentNode, transGeometry.CreatePoint(tsminVector.X, tsminVector.Y, tsminVector.Z),
						transGeometry.CreatePoint(smnminVector.X, smnminVector.Y, smnminVector.Z), transGeometry.CreatePoint(smajorVector.X, smajorVector.Y, smajorVector.Z));
				}
			}
		}

		//根据ellipse生成nurbs
		private void CreateEllipseNurbs(XmlElement parentNode, Point p1, Point p2, Point p3)
		{
			// Writes one order-3 segment with three poles and knots 0,0,0,1,1,1, a single
			// quadratic Bézier span; all weights are 1. Each call takes the next ID.
			XmlElement tempNode = parentNode.OwnerDocument.CreateElement("obj");
			parentNode.AppendChild(tempNode);
			XmlElement node = parentNode.OwnerDocument.CreateElement("id");
			node.InnerText = ID.ToString();
			tempNode.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("ytype");
			node.InnerText = "3";
			tempNode.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("frcv");
			tempNode.AppendChild(node);
			XmlUtil.AppendNode(parentNode.OwnerDocument, node, "type", "1");
			XmlUtil.AppendNode(parentNode.OwnerDocument, node, "ord", "3");
			XmlUtil.AppendNode(parentNode.OwnerDocument, node, "cnum", "3");
			XmlUtil.AppendNode(parentNode.OwnerDocument, node, "pnum", "0");
			for (int i = 0; i < 6; i++)
			{
				if (i < 3)
					XmlUtil.AppendNode(parentNode.OwnerDocument, node, "knot", "0");
				else
					XmlUtil.AppendNode(parentNode.OwnerDocument, node, "knot", "1");
			}
			CreatPointData(node, p1.X * _ratio, p1.Y * _ratio, 1d, "ctlp");
			CreatPointData(node, p2.X * _ratio, p2.Y * _ratio, 1d, "ctlp");
			CreatPointData(node, p3.X * _ratio, p3.Y * _ratio, 1d, "ctlp");
		}

		//得到角度
		public double GetAngle(Vector vector)
		{
			// Angle between the vector and +X, as Vector.AngleTo measures it.
			TransientGeometry transGeometry = _inventorApplication.TransientGeometry;
			Vector vAngle = transGeometry.CreateVector(1, 0, 0);
			return vector.AngleTo(vAngle);
		}

		//获取弯曲线
		private void GetInfoOfBendLine(XmlElement parentNode)
		{
			// Emits one record per bend line on the flat pattern's top side; results on the bottom
			// face are skipped. angle is π minus the bend angle. ext is 2(R+t)tan(θ/2) minus
			// (R+kt)θ, scaled; for R = t = 0.1 cm, θ = π/2 and k = 0.44, that is 0.4 - 0.144 ×
			// 1.571 ≈ 0.174 cm, or 1.74 at _ratio 10. The direction is 2 for up and 1 otherwise.
			FlatPattern flat = SheetFlatPattern;
			foreach (FlatBendResult bend in flat.FlatBendResults)
			{
				if (bend.IsOnBottomFace)
					continue;
				Edge edgeBend = bend.Edge;
				if (edgeBend.GeometryType == CurveTypeEnum.kLineSegmentCurve)
				{
					LineSegment lineBend = edgeBend.Geometry as LineSegment;
					if (lineBend == null)
					{
						// A bend edge whose geometry is not a LineSegment ends the whole walk, not
						// just this bend.
						return;
					}
					double angle = Math.PI - bend.Angle;
					double t = GetThicknessOfSheetMetal();
					double por = (2 * (bend.InnerRadius + t) * Math.Tan(bend.Angle / 2) - (bend.InnerRadius + bend.kFactor * t) * bend.Angle) * _ratio;
					double irz = bend.InnerRadius * _ratio;
					int dir = (bend.IsDirectionUp == true) ? 2 : 1;
					int count = 1;
					BendOrderSourceTypeEnum enumType;
					bend.GetBendOrder(out count, out enumType);
					// Adds one to the order reported by GetBendOrder.
					count++;
					if (parentNode == null)
					{
						float[] parm = new float[9];
						parm[0] = (float)(lineBend.EndPoint.X - lineBend.StartPoint.X) * _ratio;
						parm[1] = (float)(lineBend.EndPoint.Y - lineBend.StartPoint.Y) * _ratio;
						parm[2] = 0;
						parm[3] = 0;
						parm[4] = (float)angle;
						parm[5] = (float)irz;
						parm[6] = (float)por;
						parm[7] = count;
						//1 为台面朝下
						parm[8] = (dir == 2) ? 1 : 0;
						// FwPart bend record: a type-4 segment with the flag value shown, with
						// parm[4] to parm[8] carrying the angle, inner radius, ext, order and
						// direction.
						AddPatternToFwPart((float)(lineBend.StartPoint.X - _leftDown.X) * _ratio, (float)(lineBend.StartPoint.Y - _leftDown.Y) * _ratio,
								   (byte)4, 0x10000040, parm, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, 0);
					}
					else
					{
						XmlElement tempNode = parentNode.OwnerDocument.CreateElement("bdln");
						parentNode.AppendChild(tempNode);
						XmlUtil.AppendNode(parentNode.OwnerDocument, tempNode, "btype", "12");
						CreatPointData(tempNode, lineBend.StartPoint.X * _ratio, lineBend.StartPoint.Y * _ratio, "sta");
						CreatPointData(tempNode, lineBend.EndPoint.X * _ratio, lineBend.EndPoint.Y * _ratio, "end");
						XmlUtil.AppendNode(parentNode.OwnerDocument, tempNode, "ext", por.ToString(CultureInfo.InvariantCulture));
						XmlUtil.AppendNode(parentNode.OwnerDocument, tempNode, "ir", (irz).ToString(CultureInfo.InvariantCulture));
						XmlUtil.AppendNode(parentNode.OwnerDocument, tempNode, "ang", angle.ToString(CultureInfo.InvariantCulture));
						XmlUtil.AppendNode(parentNode.OwnerDocument, tempNode, "rtype", "1");
						XmlUtil.AppendNode(parentNode.OwnerDocument, tempNode, "rcnt", count.ToString());
						XmlUtil.AppendNode(parentNode.OwnerDocument, tempNode, "mdir", dir.ToString());
						// Bend ids are negative and come from the same counter as the object ids:
						// after objects 1 to 5, the first bend gets -6.
						int id = -ID;
						XmlUtil.AppendNode(parentNode.OwnerDocument, tempNode, "id", id.ToString());
					}
				}
			}
		}

		//获取冲切工具信息
		private void GetInfoOfPunch(XmlElement parentNode)
		{
			// Emits one record per flat punch whose feature has an assigned tool, found through
			// GetFeatureBy, so BuildMapOfFeatures must run first. Upward punches report the angle
			// minus π. FwPart route: a group pattern at the position relative to _leftDown, with
			// the tool name. XML route: a hole element with the position, angle and tool name.
			FlatPattern flat = SheetFlatPattern;

			foreach (FlatPunchResult punch in flat.FlatPunchResults)
			{
				PartFeature feature = GetFeatureBy(punch);
				if (feature == null)
					continue;
				double angle = punch.Angle;
				if (punch.IsDirectionUp)
				{
					angle = angle - Math.PI;
				}
				String featureName = punch.InternalName;
				Attribute toolName = GetFCPFCAMAttributeSPName(feature, "SPToolName");
				Point wPoint = punch.Position;
				if (parentNode == null)
				{
					// toolName is non-null here because GetFeatureBy only returns features that
					// carry an SPToolName attribute.
					AddGroupPatIntoFwPart((float)(wPoint.X - _leftDown.X) * _ratio, (float)(wPoint.Y - _leftDown.Y) * _ratio,
							(float)angle, toolName.Value.ToString());
				}
				else
				{
					XmlElement tempNode = parentNode.OwnerDocument.CreateElement("hole");
					parentNode.AppendChild(tempNode);
					XmlUtil.AppendNode(parentNode.OwnerDocument, tempNode, "htype", "21");
					XmlUtil.AppendNode(parentNode.OwnerDocument, tempNode, "ptype", "1");
					XmlElement node = parentNode.OwnerDocument.CreateElement("tkse");
					tempNode.AppendChild(node);
					CreatPointData(node, wPoint.X * _ratio, wPoint.Y * _ratio, "pos");
					XmlUtil.AppendNode(parentNode.OwnerDocument, node, "ang", angle.ToString(CultureInfo.InvariantCulture));
					XmlUtil.AppendNode(parentNode.OwnerDocument, node, "name", toolName.Value.ToString());
					XmlUtil.AppendNode(parentNode.OwnerDocument, node, "kubun", "21");
				}
			}
		}

		/// <summary>
		/// Walks the punch result's faces and their edges. For each edge that lies on the flat top
		/// face and is in _edgeMap, it checks both faces of the folded edge and returns the first
		/// punch feature carrying an SPToolName attribute. Holes are not matched here.
		/// </summary>
		private PartFeature GetFeatureBy(FlatPunchResult punch)
		{
			foreach (Face face in punch.Faces)
			{
				foreach (Edge edge in face.Edges)
				{
					bool onTopFace = IsOnFace(edge, this.SheetFlatPattern.TopFace);
					if (onTopFace && _edgeMap.ContainsKey(edge))
					{
						Edge foldEdge = _edgeMap[edge];
						PartFeature feature1 = foldEdge.Faces[1].CreatedByFeature;
						PartFeature feature2 = foldEdge.Faces[2].CreatedByFeature;
						if (feature1 != null && feature1.Type == ObjectTypeEnum.kPunchToolFeatureObject)
						{
							Attribute toolName = GetFCPFCAMAttributeSPName(feature1, "SPToolName");
							if (toolName != null)
							{
								return feature1;
							}
						}
						if (feature2 != null && feature2.Type == ObjectTypeEnum.kPunchToolFeatureObject)
						{
							Attribute toolName = GetFCPFCAMAttributeSPName(feature2, "SPToolName");
							if (toolName != null)
							{
								return feature2;
							}
						}
					}
				}

			}
			return null;
		}

		/// <summary>
		/// Exports the punch face's top-face edges, dispatched by curve type; other curve types are
		/// skipped.
		/// </summary>
		private void GetEdgeOnTopFace(Face punchFace, XmlElement parentNode)
		{
			Face topFace = this.SheetFlatPattern.TopFace;
			foreach (Edge edge in punchFace.Edges)
			{
				bool onTopFace = IsOnFace(edge, topFace);
				if (onTopFace)
				{
					switch (edge.CurveType)
					{
						case CurveTypeEnum.kLineCurve:
							FetchLineData(edge, parentNode);
							break;
						case CurveTypeEnum.kCircleCurve:
							FetchCircleData(edge, parentNode);
							break;
						case CurveTypeEnum.kCircularArcCurve:
							FetchArcData(edge, parentNode);
							break;
						case CurveTypeEnum.kEllipseFullCurve:
							FetchEllipseData(edge, parentNode);
							break;
						case CurveTypeEnum.kLineSegmentCurve:
							FetchLineData(edge, parentNode);
							break;
						case CurveTypeEnum.kBSplineCurve:
							FetchBSplineData(edge, parentNode);
							break;
					}
				}
			}
		}

		//显示在记事本中显示的头信息
		private void FillPartHeader(XmlElement parentNode, string partName)
		{
			// Writes the header element sqad: type, part name, empty mtnm and cmnt, a lang value,
			// and unit "2" in inch mode or "1" otherwise.
			XmlElement pParent = parentNode.OwnerDocument.CreateElement("sqad");
			parentNode.AppendChild(pParent);
			XmlElement node = parentNode.OwnerDocument.CreateElement("type");
			node.InnerText = "1";
			pParent.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("ptnm");
			node.InnerText = partName;
			pParent.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("mtnm");
			node.InnerText = "";
			pParent.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("cmnt");
			node.InnerText = "";
			pParent.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("lang");
			node.InnerText = "2";
			pParent.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("unit");
			node.InnerText = (_isSDDJInch == true) ? "2" : "1";
			pParent.AppendChild(node);
		}

		/// <summary>
		/// Builds the IGA XML: a root sqars with one sqar holding the header, boundary objects,
		/// bend lines and punches, in that order. The ID counter restarts so object ids begin at 1.
		/// _ratio is switched to millimetres (×25.4, giving 10 per cm) unless inch mode is set, and
		/// restored at the end. The maps are rebuilt before GetInfoOfPunch needs them.
		/// </summary>
		private XmlDocument SaveDataToXml(string fileName)
		{
			_id = 0;
			float savedRatio = _ratio;

			_ratio = _isSDDJInch ? _ratio : _ratio * 25.4f;
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml("<sqars />");
			string partName = System.IO.Path.GetFileNameWithoutExtension(fileName);
			XmlElement rootElement = xmlDoc.CreateElement("sqar");
			xmlDoc.DocumentElement.AppendChild(rootElement);
			//填充头信息
			FillPartHeader(rootElement, partName);
			BuildMapOfFeatures();
			//填充数据
			FetchDataFromFlatPattern(rootElement);
			GetInfoOfBendLine(rootElement);
			GetInfoOfPunch(rootElement);
			_ratio = savedRatio;

			return xmlDoc;
		}

		/// <summary>
		/// Checks whether the tool's .spt file exists. It first reads the inventory file path from
		/// the current user's registry; if that file exists, its folder, with a found "TOOLINV"
		/// part trimmed, gives dir\SPECTOOL\name.spt. Otherwise three profile sections are tried in
		/// order for a tool folder, and name.spt is appended. Exceptions are swallowed; the answer
		/// is File.Exists on whatever path was built.
		/// </summary>
		private bool CheckSpToolFilePath(string sptName)
		{
			bool isFind = false;
			string filePath = "";
			try
			{
				bool isLocalInventoryOk = true;
				RegistryKey pReg = Microsoft.Win32.Registry.CurrentUser.
					 OpenSubKey("Software\\Fenvilin Software\\cadcam\\OLEInventory");
				if (pReg != null)
				{
					filePath = pReg.GetValue("FileName") as string;
					if (filePath.Length < 1)
						isLocalInventoryOk = false;
					else if (File.Exists(filePath))
					{
						string inventoryFolder;
						string inventoryFolderName = "TOOLINV";
						inventoryFolder = Path.GetDirectoryName(filePath);
						int intLength = inventoryFolder.IndexOf(inventoryFolderName);
						if (intLength > 0)
						{
							// Trims the length of "TOOLINV" from the end, so "dir\TOOLINV" becomes
							// "dir\" and the result for tool P1 is "dir\SPECTOOL\P1.spt".
							inventoryFolder = inventoryFolder.Substring(0, inventoryFolder.Length - inventoryFolderName.Length);
						}
						filePath = inventoryFolder + @"SPECTOOL\" + sptName + ".spt";
					}
					else
					{
						isLocalInventoryOk = false;
					}
					pReg.Close();
				}
				else
				{
					isLocalInventoryOk = false;
				}
				if (!isLocalInventoryOk)
				{
					StringBuilder sPath = new StringBuilder(255);
					const string fullOfSPToolPath = "MSF_DEFAULT_SPECIAL_TOOL_PATH";
					WindowsAPI.GetProfileString("FabriCAM64bit", fullOfSPToolPath, "", sPath, 255);
					if (sPath.ToString() == "")
					{
						WindowsAPI.GetProfileString("FabriCAM", fullOfSPToolPath, "", sPath, 255);
					}
					if (sPath.ToString() == "")
					{
						WindowsAPI.GetProfileString("AP100USCAD", fullOfSPToolPath, "", sPath, 255);
					}
					filePath = sPath + sptName + ".spt";
				}
			}
			catch (Exception pEx)
			{
				isFind = false;
			}

			if (File.Exists(filePath))
			{
				isFind = true;
			}
			return isFind;
		}

	}
}
