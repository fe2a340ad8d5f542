// Stands in for Autodesk Inventor's interop (Autodesk.Inventor.Interop): user interface, ribbon, commands,
// interaction and selection, dockable windows and browser panes, declared plainly with the members the add-in calls.
using System.Collections;

namespace Inventor
{
    public interface UserInterfaceManager
    {
        DockableWindows DockableWindows { get; }
        Ribbons Ribbons { get; }
        UserInterfaceEvents UserInterfaceEvents { get; }
    }

    public delegate void UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler(NameValueMap Context);

    public interface UserInterfaceEvents
    {
        event UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler OnResetRibbonInterface;
    }

    public interface Ribbons : IEnumerable
    {
        Ribbon this[object Index] { get; }
    }

    public interface Ribbon
    {
        string InternalName { get; }
        RibbonTabs RibbonTabs { get; }
    }

    public interface RibbonTabs : IEnumerable
    {
        RibbonTab this[object Index] { get; }
        RibbonTab Add(string DisplayName, string InternalName, string ClientId, string TargetTab = "", bool InsertBeforeTargetTab = false, bool Contextual = false);
    }

    public interface RibbonTab
    {
        string InternalName { get; }
        RibbonPanels RibbonPanels { get; }
        void Delete();
    }

    public interface RibbonPanels : IEnumerable
    {
        RibbonPanel this[object Index] { get; }
        RibbonPanel Add(string DisplayName, string InternalName, string ClientId, string TargetPanel = "", bool InsertBeforeTargetPanel = false);
    }

    public interface RibbonPanel
    {
        string InternalName { get; }
        CommandControls CommandControls { get; }
        void Delete();
    }

    public interface CommandControls : IEnumerable
    {
        CommandControl AddButton(ButtonDefinition ButtonDefinition, bool UseLargeIcon = false, bool ShowText = true, string TargetControl = "", bool InsertBeforeTargetControl = false);
    }

    public interface CommandControl
    {
        void Delete();
    }

    public interface CommandManager
    {
        ControlDefinitions ControlDefinitions { get; }
        InteractionEvents CreateInteractionEvents();
    }

    public enum ButtonDisplayEnum
    {
        kDisplayTextInLearningMode,
        kAlwaysDisplayText,
        kNoTextWithIcon
    }

    public interface ControlDefinitions : IEnumerable
    {
        /// <summary>Throws when no definition has the internal name.</summary>
        ButtonDefinition this[object Index] { get; }
        ButtonDefinition AddButtonDefinition(string DisplayName, string InternalName, CommandTypesEnum Classification, object ClientId = null, string DescriptionText = "", string ToolTipText = "", object StandardIcon = null, object LargeIcon = null, ButtonDisplayEnum ButtonDisplay = ButtonDisplayEnum.kDisplayTextInLearningMode);
    }

    public delegate void ButtonDefinitionSink_OnExecuteEventHandler(NameValueMap Context);

    public interface ButtonDefinition
    {
        string InternalName { get; }
        string DisplayName { get; }
        bool Enabled { get; set; }
        void Delete();
        event ButtonDefinitionSink_OnExecuteEventHandler OnExecute;
    }

    public enum SelectionDeviceEnum
    {
        kGraphicsWindowSelection,
        kBrowserSelection
    }

    /// <summary>
    /// Members here number from zero by C# default, unlike Inventor's SelectionFilterEnum, whose
    /// members carry their own fixed values, so a filter kept as an integer does not match
    /// Inventor's.
    /// </summary>
    public enum SelectionFilterEnum
    {
        kPartFaceFilter,
        kPartFacePlanarFilter,
        kPartEdgeFilter,
        kPartEdgeCircularFilter,
        kPartFeatureFilter,
        kAllEntitiesFilter
    }

    public interface InteractionEvents
    {
        SelectEvents SelectEvents { get; }
        MouseEvents MouseEvents { get; }
        TriadEvents TriadEvents { get; }
        string StatusBarText { get; set; }
        void Start();
        void Stop();
        event InteractionEventsSink_OnActivateEventHandler OnActivate;
        event InteractionEventsSink_OnTerminateEventHandler OnTerminate;
    }

    public delegate void SelectEventsSink_OnSelectEventHandler(ObjectsEnumerator JustSelectedEntities, SelectionDeviceEnum SelectionDevice, Point ModelPosition, Point2d ViewPosition, View View);

    public interface SelectEvents
    {
        bool SingleSelectEnabled { get; set; }
        void AddSelectionFilter(SelectionFilterEnum Filter);
        void ClearSelectionFilter();
        event SelectEventsSink_OnSelectEventHandler OnSelect;
    }

    public interface MouseEvents
    {
        bool MouseMoveEnabled { get; set; }
    }

    public interface TriadEvents
    {
    }

    public interface ObjectsEnumerator : IEnumerable
    {
        int Count { get; }
        object this[int Index] { get; }
    }

    public enum DockingStateEnum
    {
        kFloat,
        kDockTop,
        kDockBottom,
        kDockLeft,
        kDockRight,
        kDockLastKnown
    }

    public interface DockableWindows : IEnumerable
    {
        DockableWindow Add(string ClientId, string InternalName, string Title);
    }

    public interface DockableWindow
    {
        string InternalName { get; }
        string Title { get; }
        object Control { get; }
        bool Visible { get; set; }
        DockingStateEnum DockingState { get; set; }
        void AddChild(object Identifier);
        void Delete();
    }

    public interface BrowserPanes : IEnumerable
    {
        BrowserPane this[object Index] { get; }
        BrowserPane ActivePane { get; }
        ClientNodeResources ClientNodeResources { get; }
        BrowserPane Add(string Name, string InternalName);
        /// <summary>
        /// Returns object in this stub, where Inventor returns a typed client browser node
        /// definition, so the result must be cast to BrowserNodeDefinition before it is passed to
        /// BrowserNode.AddChild.
        /// </summary>
        object CreateBrowserNodeDefinition(string Label, int Id, ClientNodeResource Icon, string ToolTipText = "", object ExpandedIcon = null, object DisplayState = null, object StateIconToolTipText = null);
    }

    public interface BrowserPane
    {
        string Name { get; }
        string InternalName { get; }
        object Control { get; }
        BrowserNode TopNode { get; }
        void Activate();
        void Deactivate();
        void Delete();
    }

    public interface BrowserNode
    {
        BrowserNodes BrowserNodes { get; }
        BrowserNode AddChild(BrowserNodeDefinition Definition);
    }

    public interface BrowserNodes : IEnumerable
    {
        BrowserNode this[object Index] { get; }
    }

    public enum BrowserNodeDisplayStateEnum
    {
        kDefaultDisplayState,
        kActivateDisplayState
    }

    public interface BrowserNodeDefinition
    {
        BrowserNodeDisplayStateEnum AdditionalDisplayState { get; set; }
    }

    public interface ClientNodeResources : IEnumerable
    {
        int Count { get; }
        ClientNodeResource this[object Index] { get; }
        /// <summary>Icon is a stdole.IPictureDisp in Inventor; taken as object here.</summary>
        ClientNodeResource Add(string ClientId, int ResourceID, object Icon);
    }

    public interface ClientNodeResource
    {
    }
}
