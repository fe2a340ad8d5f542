// Stands in for Autodesk Inventor's interop (Autodesk.Inventor.Interop): the application, its documents and
// their events, declared plainly with the members the add-in calls.
using System.Collections;

namespace Inventor
{
    public interface Application
    {
        Document ActiveDocument { get; }
        object ActiveEditObject { get; }
        View ActiveView { get; }
        Documents Documents { get; }
        Views Views { get; }
        SoftwareVersion SoftwareVersion { get; }
        TransientBRep TransientBRep { get; }
        TransientGeometry TransientGeometry { get; }
        TransientObjects TransientObjects { get; }
        UserInterfaceManager UserInterfaceManager { get; }
        CommandManager CommandManager { get; }
        ApplicationEvents ApplicationEvents { get; }
        ModelingEvents ModelingEvents { get; }
    }

    public interface ApplicationAddInSite
    {
        Application Application { get; }
    }

    public interface ApplicationAddInServer
    {
        void Activate(ApplicationAddInSite AddInSiteObject, bool FirstTime);
        void Deactivate();
        void ExecuteCommand(int CommandID);
        object Automation { get; }
    }

    public interface SoftwareVersion
    {
        string DisplayVersion { get; }
    }

    /// <summary>
    /// Declares no members in this stub, while Inventor's NameValueMap holds named entries (Count,
    /// Name, Value, Add), so a handler here cannot read anything from the context it is passed.
    /// </summary>
    public interface NameValueMap
    {
    }

    public enum EventTimingEnum
    {
        kBefore = 18689,
        kAfter = 18690
    }

    public enum DocumentTypeEnum
    {
        kUnknownDocumentObject = 12289,
        kPartDocumentObject = 12290,
        kAssemblyDocumentObject = 12291,
        kDrawingDocumentObject = 12292
    }

    /// <summary>
    /// Members here number from zero by C# default, unlike Inventor's CommandTypesEnum, whose
    /// members carry their own fixed values, so a command type stored or compared as an integer
    /// does not match Inventor's.
    /// </summary>
    public enum CommandTypesEnum
    {
        kShapeEditCmdType,
        kQueryOnlyCmdType,
        kFileOperationsCmdType,
        kNonShapeEditCmdType
    }

    public enum UnitsTypeEnum
    {
        kCentimeterLengthUnits,
        kMillimeterLengthUnits,
        kMeterLengthUnits,
        kInchLengthUnits
    }

    public interface UnitsOfMeasure
    {
        UnitsTypeEnum LengthUnits { get; }
    }

    public interface Documents : IEnumerable
    {
        int Count { get; }
        Document this[int Index] { get; }
        Document Open(string FullDocumentName, bool OpenVisible = true);
    }

    /// <summary>
    /// Declares no members in this stub, unlike Inventor's _Document, which exposes the document
    /// properties; here they sit on Document, so an event's _Document argument must be cast to
    /// Document before any property is read.
    /// </summary>
    public interface _Document
    {
    }

    public interface Document : _Document
    {
        BrowserPanes BrowserPanes { get; }
        string DisplayName { get; }
        string FullFileName { get; }
        DocumentTypeEnum DocumentType { get; }
        SelectSet SelectSet { get; }
        UnitsOfMeasure UnitsOfMeasure { get; }
        DocumentEvents DocumentEvents { get; }
        Views Views { get; }
        void Activate();
        void Close(bool SkipSave = false);
    }

    public interface PartDocument : Document
    {
        PartComponentDefinition ComponentDefinition { get; }
    }

    public interface AssemblyDocument : Document
    {
    }

    public interface DrawingDocument : Document
    {
    }

    public interface SelectSet
    {
        int Count { get; }
    }

    public interface View
    {
        Document Document { get; }
        void Update();
    }

    public interface Views : IEnumerable
    {
        int Count { get; }
        View this[int Index] { get; }
    }

    public delegate void ApplicationEventsSink_OnOpenDocumentEventHandler(_Document DocumentObject, string FullDocumentName, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void ApplicationEventsSink_OnCloseDocumentEventHandler(_Document DocumentObject, string FullDocumentName, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void ApplicationEventsSink_OnActivateDocumentEventHandler(_Document DocumentObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void ApplicationEventsSink_OnNewDocumentEventHandler(_Document DocumentObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);

    public interface ApplicationEvents
    {
        event ApplicationEventsSink_OnOpenDocumentEventHandler OnOpenDocument;
        event ApplicationEventsSink_OnCloseDocumentEventHandler OnCloseDocument;
        event ApplicationEventsSink_OnActivateDocumentEventHandler OnActivateDocument;
        event ApplicationEventsSink_OnNewDocumentEventHandler OnNewDocument;
    }

    public interface ModelingEvents
    {
        event ModelingEventsSink_OnFeatureChangeEventHandler OnFeatureChange;
    }

    public delegate void DocumentEventsSink_OnDeleteEventHandler(object Entity, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void DocumentEventsSink_OnChangeEventHandler(CommandTypesEnum ReasonsForChange, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void DocumentEventsSink_OnCloseEventHandler(EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void DocumentEventsSink_OnActivateEventHandler(EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);

    public interface DocumentEvents
    {
        event DocumentEventsSink_OnDeleteEventHandler OnDelete;
        event DocumentEventsSink_OnChangeEventHandler OnChange;
        event DocumentEventsSink_OnCloseEventHandler OnClose;
        event DocumentEventsSink_OnActivateEventHandler OnActivate;
    }
}
