// Stands in for the SolidWorks API interop (SolidWorks.Interop.sldworks): the interfaces, coclass
// interfaces and event delegates that the PRIRALIA SolidWorks add-in (005) calls, declared from its
// calls. The stand-in SolidWorks (stubs/SolidWorks/StandIn) implements them.
using System;

namespace SolidWorks.Interop.sldworks
{
    public interface IAnnotation
    {
        string GetName();
        Annotation GetNext3();
        object GetPosition();
        object GetSpecificAnnotation();
        int GetType();
        bool Select3(bool Append, SelectData Data);
        int SetLeader2(bool Leader, int LeaderSide, bool SmartArrowHeadStyle, bool BentLeader, bool Perpendicular, bool AllAround);
        int SetLeader3(int LeaderStyle, int LeaderSide, bool SmartArrowHeadStyle, bool Perpendicular, bool AllAround, bool Dashed);
        bool SetName(string NameIn);
        bool SetPosition(double X, double Y, double Z);
        bool SetTextFormat(int Index, bool UseDoc, object TextFormat);
        int Visible { get; set; }
    }

    public interface IAttribute
    {
        bool GetEntityState(int WhichState);
        string GetName();
        object GetParameter(string NameIn);
    }

    public interface IAttributeDef
    {
        bool AddParameter(string NameIn, int Type, double DefaultValue, int Options);
        Attribute CreateInstance5(ModelDoc2 OwnerDoc, object OwnerObj, string NameIn, int Options, int ConfigurationOption);
        bool Register();
    }

    public interface IBody2
    {
        bool ApplyTransform(MathTransform Xform);
        object Copy();
        bool DisableDisplay { get; set; }
        int Display3(object Component, int Color, int Option);
        void DisplayWireFrameXOR(object Part, int Color);
        object MaterialPropertyValues2 { get; set; }
    }

    public interface ICallout
    {
        bool MultipleLeaders { get; set; }
        void set_Label2(int RowID, string value);
        void set_Value(int RowID, string value);
        void set_ValueInactive(int RowID, bool value);
        bool SetLeader(bool Visible, bool Multiple);
        void SetTargetPoint(int RowID, double XPos, double YPos, double ZPos);
        int TargetStyle { get; set; }
    }

    public interface ICommandGroup
    {
        bool Activate();
        int AddCommandItem2(string Name, int Position, string HintString, string ToolTip, int ImageListIndex, string CallbackFunction, string EnableMethod, int UserID, int MenuTBOption);
        int get_CommandID(int CommandIndex);
        bool HasMenu { get; set; }
        bool HasToolbar { get; set; }
        string LargeIconList { get; set; }
        string LargeMainIcon { get; set; }
        string SmallIconList { get; set; }
        string SmallMainIcon { get; set; }
    }

    public interface ICommandManager
    {
        CommandTab AddCommandTab(int DocumentType, string TabName);
        CommandGroup CreateCommandGroup2(int UserID, string Title, string ToolTip, string Hint, int Position, bool IgnorePreviousVersion, ref int Errors);
        CommandTab GetCommandTab(int DocumentType, string TabName);
        bool GetGroupDataFromRegistry(int UserGroupId, out object UserIDs);
        bool RemoveCommandGroup(int UserID);
        bool RemoveCommandTab(CommandTab TabToRemove);
    }

    public interface ICommandTab
    {
        bool Active { get; set; }
        CommandTabBox AddCommandTabBox();
    }

    public interface ICommandTabBox
    {
        bool AddCommands(object CommandIDs, object TextDisplayStyles);
    }

    public interface ICurve
    {
        Curve CreateTrimmedCurve2(double X1, double Y1, double Z1, double X2, double Y2, double Z2);
        bool IsLine();
    }

    public interface IDragArrowManipulator
    {
        MathVector Direction { get; set; }
        double Length { get; set; }
        double LengthOppositeDirection { get; set; }
        MathPoint Origin { get; set; }
        bool ShowOppositeDirection { get; set; }
        bool Update();
    }

    public interface IEdge
    {
        object GetClosestPointOn(double X, double Y, double Z);
        object GetCurve();
        object GetEndVertex();
        object GetStartVertex();
        object GetTwoAdjacentFaces2();
    }

    public interface IEntity
    {
        object FindAttribute(object AttributeDef, int WhichOne);
    }

    public interface IFace2
    {
        double GetArea();
        object GetClosestPointOn(double X, double Y, double Z);
        object GetEdges();
        object GetFeature();
        int GetLoopCount();
        object GetLoops();
        object GetSurface();
        object Normal { get; set; }
    }

    public interface IFeature
    {
        object GetDefinition();
        int GetFaceCount();
        object GetFaces();
        object GetFirstSubFeature();
        object GetNextFeature();
        object GetNextSubFeature();
        object GetSpecificFeature2();
        string GetTypeName2();
        bool IIsSuppressed2(int Config_opt, int Config_count, ref string Config_names);
        string Name { get; set; }
        bool Select(bool AppendFlag);
        bool Select2(bool Append, int Mark);
    }

    public interface IFeatureManager
    {
        object GetFeatures(bool ToplevelOnly);
    }

    public interface ILoop2
    {
        int GetEdgeCount();
        object GetEdges();
        bool IsOuter();
    }

    public interface IManipulator
    {
        object GetSpecificManipulator();
        void Show(object PModelDoc);
    }

    public interface IMathPoint
    {
        object ArrayData { get; set; }
        object ConvertToVector();
        object MultiplyTransform(object TransformObjIn);
    }

    public interface IMathTransform
    {
        object ArrayData { get; set; }
        object Inverse();
        object Multiply(object TransformObjIn);
    }

    public interface IMathUtility
    {
        MathTransform ComposeTransform(MathVector XVec, MathVector YVec, MathVector ZVec, MathVector TransVec, double Scale);
        object CreatePoint(object ArrayDataIn);
        object CreateTransformRotateAxis(object PointObjIn, object VectorObjIn, double Angle);
        object CreateVector(object ArrayDataIn);
    }

    /// <summary>
    /// Only Normalise is declared here, while the SolidWorks IMathVector also has ArrayData and
    /// operations such as Cross and Dot, so a vector made through this interface cannot be read
    /// back as numbers or combined with another.
    /// </summary>
    public interface IMathVector
    {
        MathVector Normalise();
    }

    public interface IModelDoc2
    {
        object ActiveView { get; set; }
        void ClearSelection2(bool All);
        ModelDocExtension Extension { get; }
        FeatureManager FeatureManager { get; }
        object FirstFeature();
        object GetFirstAnnotation2();
        object GetFirstModelView();
        object GetNext();
        string GetTitle();
        int GetType();
        void GraphicsRedraw2();
        object InsertNote(string Text);
        SelectionMgr ISelectionManager { get; }
        int LengthUnit { get; set; }
        ModelViewManager ModelViewManager { get; }
        object SelectionManager { get; set; }
        void WindowRedraw();
    }

    public interface IModelDocExtension
    {
        bool DeleteSelection2(int DeleteOptions);
        bool SelectByID2(string Name, string Type, double X, double Y, double Z, bool Append, int Mark, Callout Callout, int SelectOption);
    }

    public interface IModelView
    {
        bool EnableGraphicsUpdate { get; set; }
        Mouse GetMouse();
        object GetNext();
        int GetViewHWnd();
        MathTransform Transform { get; set; }
        bool XorHighlight { get; set; }
    }

    public interface IModelViewManager
    {
        bool ActivateControlTab(string Name);
        object AddControl3(string Name, string ControlName, string BstrLicKey, bool SplitWindow);
        Manipulator CreateManipulator(int Type, object PHandler);
        bool DeleteControlTab(string Name);
    }

    public interface IModeler
    {
        object CreateArc(object Center, object Axis, double Radius, object StartPoint, object EndPoint);
        object CreateLine(object RootPoint, object Direction);
        object CreatePlanarSurface2(object VRootPoint, object VNormal, object VRef);
    }

    public interface INote
    {
        double Angle { get; set; }
        object GetAnnotation();
        string GetName();
        bool ReadOnly { get; set; }
        bool SetBalloon(int Style, int Size);
        bool SetName(string NameIn);
    }

    public interface IParameter
    {
        string GetStringValue();
        bool SetDoubleValue2(double Value, int ConfigurationOption, string ConfigurationName);
        bool SetStringValue2(string StringValue, int ConfigurationOption, string ConfigurationName);
    }

    public interface IPartDoc
    {
        object FeatureByName(string Name);
    }

    public interface ISelectionMgr
    {
        Callout CreateCallout2(int NumberOfRows, object LpHandler);
        SelectData CreateSelectData();
        object GetSelectedObject6(int Index, int Mark);
        int GetSelectedObjectCount2(int Mark);
        int GetSelectedObjectType3(int Index, int Mark);
        object GetSelectionPoint2(int Index, int Mark);
        bool SetCallout(int Index, Callout PCallout);
        bool SetSelectionPoint2(int Index, int Mark, double X, double Y, double Z);
    }

    public interface ISheetMetalFeatureData
    {
        double Thickness { get; set; }
    }

    public interface ISketch
    {
        int GetLineCount2(short CrossHatchOption);
        object GetLines2(short CrossHatchOption);
        object GetReferenceEntity(ref int LEntityType);
        object GetSketchPoints2();
        int GetSketchPointsCount2();
        MathTransform ModelToSketchTransform { get; set; }
    }

    public interface ISketchPoint
    {
        bool Select4(bool Append, SelectData Data);
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
    }

    public interface ISldWorks
    {
        object ActiveDoc { get; }
        object DefineAttribute(string Name);
        CommandManager GetCommandManager(int Cookie);
        string GetCurrSolidWorksRegSubKey();
        object GetFirstDocument();
        object GetMathUtility();
        object GetModeler();
        int SendMsgToUser2(string Message, int Icon, int Buttons);
        bool SetAddinCallbackInfo(int ModuleHandle, object AddinCallbacks, int Cookie);
    }

    public interface ISurface
    {
        object CreateTrimmedSheet4(object Curves, bool PreserveAnalyticCurves);
        object GetClosestPointOn(double X, double Y, double Z);
    }

    public interface ITriadManipulator
    {
        MathPoint Origin { get; set; }
    }

    public interface IVertex
    {
        object GetPoint();
    }
    /// <summary>
    /// IMouse declares no members here; in SolidWorks it has methods of its own, which code
    /// compiled against these interfaces cannot call.
    /// </summary>
    public interface IMouse { }

    /// <summary>
    /// IDrawingDoc and IAssemblyDoc declare no members, whereas the SolidWorks interfaces carry the
    /// drawing and assembly methods; here those documents are reachable only for the DestroyNotify
    /// and NewSelectionNotify events of DrawingDoc and AssemblyDoc.
    /// </summary>
    public interface IDrawingDoc { }

    public interface IAssemblyDoc { }

    /// <summary>
    /// SelectData is a bare interface with no ISelectData base, while in SolidWorks it exposes
    /// ISelectData with properties such as Mark; selection data got here can only be passed on, as
    /// to Select3 or Select4.
    /// </summary>
    public interface SelectData { }

    /// <summary>
    /// TextFormat also has no members and no ITextFormat base, unlike SolidWorks, where it carries
    /// font settings such as character height; IAnnotation.SetTextFormat takes it as a plain
    /// object.
    /// </summary>
    public interface TextFormat { }

    public interface Annotation : IAnnotation
    {
    }

    public interface Attribute : IAttribute
    {
    }

    public interface AttributeDef : IAttributeDef
    {
    }

    public interface Body2 : IBody2
    {
    }

    public interface Callout : ICallout
    {
    }

    public interface CommandGroup : ICommandGroup
    {
    }

    public interface CommandManager : ICommandManager
    {
    }

    public interface CommandTab : ICommandTab
    {
    }

    public interface CommandTabBox : ICommandTabBox
    {
    }

    public interface Curve : ICurve
    {
    }

    public interface DragArrowManipulator : IDragArrowManipulator
    {
    }

    public interface Edge : IEdge
    {
    }

    public interface Entity : IEntity
    {
    }

    public interface Face2 : IFace2
    {
    }

    public interface Feature : IFeature
    {
    }

    public interface FeatureManager : IFeatureManager
    {
    }

    public interface Loop2 : ILoop2
    {
    }

    public interface Manipulator : IManipulator
    {
    }

    public interface MathPoint : IMathPoint
    {
    }

    public interface MathTransform : IMathTransform
    {
    }

    public interface MathUtility : IMathUtility
    {
    }

    public interface MathVector : IMathVector
    {
    }

    public interface ModelDoc2 : IModelDoc2
    {
    }

    public interface ModelDocExtension : IModelDocExtension
    {
    }

    public interface ModelViewManager : IModelViewManager
    {
    }

    public interface Modeler : IModeler
    {
    }

    public interface Note : INote
    {
    }

    public interface Parameter : IParameter
    {
    }

    public interface SelectionMgr : ISelectionMgr
    {
    }

    public interface SketchPoint : ISketchPoint
    {
    }

    public interface Surface : ISurface
    {
    }

    public interface TriadManipulator : ITriadManipulator
    {
    }

    public interface Vertex : IVertex
    {
    }

    public interface Sketch : ISketch
    {
    }

    public interface SheetMetalFeatureData : ISheetMetalFeatureData
    {
    }

    // SldWorks events (DSldWorksEvents)
    public delegate int DSldWorksEvents_ActiveDocChangeNotifyEventHandler();
    public delegate int DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler();
    public delegate int DSldWorksEvents_DocumentLoadNotify2EventHandler(string docTitle, string docPath);
    public delegate int DSldWorksEvents_FileOpenPostNotifyEventHandler(string FileName);
    public delegate int DSldWorksEvents_FileNewNotify2EventHandler(object NewDoc, int DocType, string TemplateName);

    /// <summary>
    /// Events are declared directly on SldWorks; in the SolidWorks interop they come from
    /// DSldWorksEvents_Event, which SldWorks also inherits, so code that subscribes through that
    /// event interface will not compile here.
    /// </summary>
    public interface SldWorks : ISldWorks
    {
        event DSldWorksEvents_ActiveDocChangeNotifyEventHandler ActiveDocChangeNotify;
        event DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler ActiveModelDocChangeNotify;
        event DSldWorksEvents_DocumentLoadNotify2EventHandler DocumentLoadNotify2;
        event DSldWorksEvents_FileOpenPostNotifyEventHandler FileOpenPostNotify;
        event DSldWorksEvents_FileNewNotify2EventHandler FileNewNotify2;
    }

    // PartDoc events (DPartDocEvents)
    public delegate int DPartDocEvents_SuppressionStateChangeNotifyEventHandler(Feature Feature, int NewSuppressionState, int PreviousSuppressionState, int ConfigurationOption, ref object ConfigurationNames);
    public delegate int DPartDocEvents_RegenPostNotify2EventHandler(object stopFeature);
    public delegate int DPartDocEvents_DynamicHighlightNotifyEventHandler(bool bHighlightState);
    public delegate int DPartDocEvents_RenameItemNotifyEventHandler(int EntityType, string oldName, string NewName);
    public delegate int DPartDocEvents_DeleteSelectionPreNotifyEventHandler();
    public delegate int DPartDocEvents_DeleteItemNotifyEventHandler(int EntityType, string itemName);
    public delegate int DPartDocEvents_DestroyNotifyEventHandler();
    public delegate int DPartDocEvents_AddItemNotifyEventHandler(int EntityType, string itemName);
    public delegate int DPartDocEvents_NewSelectionNotifyEventHandler();

    public interface PartDoc : IPartDoc
    {
        event DPartDocEvents_SuppressionStateChangeNotifyEventHandler SuppressionStateChangeNotify;
        event DPartDocEvents_RegenPostNotify2EventHandler RegenPostNotify2;
        event DPartDocEvents_DynamicHighlightNotifyEventHandler DynamicHighlightNotify;
        event DPartDocEvents_RenameItemNotifyEventHandler RenameItemNotify;
        event DPartDocEvents_DeleteSelectionPreNotifyEventHandler DeleteSelectionPreNotify;
        event DPartDocEvents_DeleteItemNotifyEventHandler DeleteItemNotify;
        event DPartDocEvents_DestroyNotifyEventHandler DestroyNotify;
        event DPartDocEvents_AddItemNotifyEventHandler AddItemNotify;
        event DPartDocEvents_NewSelectionNotifyEventHandler NewSelectionNotify;
    }

    // DrawingDoc events (DDrawingDocEvents)
    public delegate int DDrawingDocEvents_DestroyNotifyEventHandler();
    public delegate int DDrawingDocEvents_NewSelectionNotifyEventHandler();

    public interface DrawingDoc : IDrawingDoc
    {
        event DDrawingDocEvents_DestroyNotifyEventHandler DestroyNotify;
        event DDrawingDocEvents_NewSelectionNotifyEventHandler NewSelectionNotify;
    }

    // AssemblyDoc events (DAssemblyDocEvents)
    public delegate int DAssemblyDocEvents_DestroyNotifyEventHandler();
    public delegate int DAssemblyDocEvents_NewSelectionNotifyEventHandler();

    public interface AssemblyDoc : IAssemblyDoc
    {
        event DAssemblyDocEvents_DestroyNotifyEventHandler DestroyNotify;
        event DAssemblyDocEvents_NewSelectionNotifyEventHandler NewSelectionNotify;
    }

    // ModelView events (DModelViewEvents)
    public delegate int DModelViewEvents_RepaintPostNotifyEventHandler();
    public delegate int DModelViewEvents_ViewChangeNotifyEventHandler(object View);
    public delegate int DModelViewEvents_DestroyNotify2EventHandler(int DestroyType);
    public delegate int DModelViewEvents_RepaintNotifyEventHandler(int paintType);

    public interface ModelView : IModelView
    {
        event DModelViewEvents_RepaintPostNotifyEventHandler RepaintPostNotify;
        event DModelViewEvents_ViewChangeNotifyEventHandler ViewChangeNotify;
        event DModelViewEvents_DestroyNotify2EventHandler DestroyNotify2;
        event DModelViewEvents_RepaintNotifyEventHandler RepaintNotify;
    }

    // Mouse events (DMouseEvents)
    public delegate int DMouseEvents_MouseSelectNotifyEventHandler(int Ix, int Iy, double X, double Y, double Z);
    public delegate int DMouseEvents_MouseLBtnUpNotifyEventHandler(int X, int Y, int WParam);
    public delegate int DMouseEvents_MouseLBtnDownNotifyEventHandler(int X, int Y, int WParam);
    public delegate int DMouseEvents_MouseMoveNotifyEventHandler(int X, int Y, int WParam);

    /// <summary>
    /// Only these four DMouseEvents notifications are declared; SolidWorks also raises right-button
    /// and double-click notifications, which a handler cannot subscribe to through this interface.
    /// </summary>
    public interface Mouse : IMouse
    {
        event DMouseEvents_MouseSelectNotifyEventHandler MouseSelectNotify;
        event DMouseEvents_MouseLBtnUpNotifyEventHandler MouseLBtnUpNotify;
        event DMouseEvents_MouseLBtnDownNotifyEventHandler MouseLBtnDownNotify;
        event DMouseEvents_MouseMoveNotifyEventHandler MouseMoveNotify;
    }
}
