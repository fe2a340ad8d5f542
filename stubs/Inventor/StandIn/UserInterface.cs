// Stands in for Autodesk Inventor: ribbons, button definitions, the command manager with interaction
// and select events, dockable windows and browser panes. Hosted controls are made from a CLSID or
// ProgID by finding the loaded class whose [Guid] or [ProgId] fits (Mono has no COM registry).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Inventor;

namespace InventorStandIn
{
    public static class ControlFactory
    {
        /// <summary>Creates the class whose [Guid] ("{...}") or [ProgId] (or full name) equals the identifier.</summary>
        public static object Create(string identifier)
        {
            Type t = Find(identifier);
            if (t == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                        try { Assembly.Load(r); } catch { }
                t = Find(identifier);
            }
            if (t == null) throw new COMException("Class not registered: " + identifier);
            return Activator.CreateInstance(t);
        }

        static Type Find(string id)
        {
            string guid = id.Trim('{', '}');
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null || !t.IsClass || t.IsAbstract) continue;
                    if (id.StartsWith("{"))
                    {
                        GuidAttribute g = (GuidAttribute)System.Attribute.GetCustomAttribute(t, typeof(GuidAttribute), false);
                        if (g != null && string.Equals(g.Value, guid, StringComparison.OrdinalIgnoreCase)) return t;
                    }
                    else
                    {
                        ProgIdAttribute p = (ProgIdAttribute)System.Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute), false);
                        if ((p != null && p.Value == id) || t.FullName == id) return t;
                    }
                }
            }
            return null;
        }
    }

    public class SUserInterfaceManager : UserInterfaceManager
    {
        public readonly SDockableWindows Windows;
        public SRibbons RibbonList = new SRibbons();
        public readonly SUserInterfaceEvents Events = new SUserInterfaceEvents();

        public SUserInterfaceManager(SApplication app) { Windows = new SDockableWindows(app); }
        public DockableWindows DockableWindows { get { return Windows; } }
        public Ribbons Ribbons { get { return RibbonList; } }
        public UserInterfaceEvents UserInterfaceEvents { get { return Events; } }

        /// <summary>Resets the ribbons to Inventor's own tabs, as the user's "Reset Ribbon" does, and raises OnResetRibbonInterface.</summary>
        public void ResetRibbon()
        {
            RibbonList = new SRibbons();
            Events.RaiseReset();
        }
    }

    public class SUserInterfaceEvents : UserInterfaceEvents
    {
        public event UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler OnResetRibbonInterface;
        public void RaiseReset() { if (OnResetRibbonInterface != null) OnResetRibbonInterface(new SNameValueMap()); }
    }

    /// <summary>Named lookups throw for an absent name, as Inventor's do.</summary>
    public class Named<T> : Items<T>
    {
        readonly Func<T, string> _name;
        public Named(Func<T, string> name) { _name = name; }

        public T Get(object index)
        {
            if (index is int) return this[(int)index];
            T item = List.Find(x => _name(x) == (string)index);
            if (item == null) throw new ArgumentException("Not found: " + index);
            return item;
        }
    }

    public class SRibbons : Named<Ribbon>, Ribbons
    {
        public SRibbons() : base(r => r.InternalName)
        {
            foreach (string name in new[] { "ZeroDoc", "Part", "Assembly", "Drawing" })
                List.Add(new SRibbon(name));
        }
        public Ribbon this[object Index] { get { return Get(Index); } }
    }

    public class SRibbon : Ribbon
    {
        public readonly SRibbonTabs Tabs = new SRibbonTabs();
        /// <summary>
        /// Every ribbon gets the same five tabs and none of them has panels, so looking up one of
        /// Inventor's built-in panels by name throws here, even though that panel exists in
        /// Inventor.
        /// </summary>
        public SRibbon(string name)
        {
            InternalName = name;
            foreach (string tab in new[] { "id_TabModel", "id_TabSheetMetal", "id_TabTools", "id_TabManage", "id_TabView" })
                Tabs.Add(tab.Substring(6), tab, "");
        }
        public string InternalName { get; private set; }
        public RibbonTabs RibbonTabs { get { return Tabs; } }
    }

    public class SRibbonTabs : Named<RibbonTab>, RibbonTabs
    {
        public SRibbonTabs() : base(t => t.InternalName) { }
        public RibbonTab this[object Index] { get { return Get(Index); } }

        /// <summary>
        /// TargetTab, InsertBeforeTargetTab and Contextual are ignored and the tab is always
        /// appended at the end, whereas Inventor places it next to the target tab and can make it
        /// contextual.
        /// </summary>
        public RibbonTab Add(string DisplayName, string InternalName, string ClientId, string TargetTab = "", bool InsertBeforeTargetTab = false, bool Contextual = false)
        {
            if (List.Exists(t => t.InternalName == InternalName)) throw new ArgumentException("Tab exists: " + InternalName);
            SRibbonTab tab = new SRibbonTab(this, DisplayName, InternalName);
            List.Add(tab);
            return tab;
        }
    }

    public class SRibbonTab : RibbonTab
    {
        readonly SRibbonTabs _owner;
        public readonly SRibbonPanels Panels = new SRibbonPanels();
        public readonly string DisplayName;
        public SRibbonTab(SRibbonTabs owner, string displayName, string internalName) { _owner = owner; DisplayName = displayName; InternalName = internalName; }
        public string InternalName { get; private set; }
        public RibbonPanels RibbonPanels { get { return Panels; } }
        public void Delete() { _owner.List.Remove(this); }
    }

    public class SRibbonPanels : Named<RibbonPanel>, RibbonPanels
    {
        public SRibbonPanels() : base(p => p.InternalName) { }
        public RibbonPanel this[object Index] { get { return Get(Index); } }

        /// <summary>
        /// TargetPanel and InsertBeforeTargetPanel are ignored and the panel is always appended,
        /// whereas Inventor inserts it next to the target panel.
        /// </summary>
        public RibbonPanel Add(string DisplayName, string InternalName, string ClientId, string TargetPanel = "", bool InsertBeforeTargetPanel = false)
        {
            if (List.Exists(p => p.InternalName == InternalName)) throw new ArgumentException("Panel exists: " + InternalName);
            SRibbonPanel panel = new SRibbonPanel(this, DisplayName, InternalName);
            List.Add(panel);
            return panel;
        }
    }

    public class SRibbonPanel : RibbonPanel
    {
        readonly SRibbonPanels _owner;
        public readonly SCommandControls Controls = new SCommandControls();
        public readonly string DisplayName;
        public SRibbonPanel(SRibbonPanels owner, string displayName, string internalName) { _owner = owner; DisplayName = displayName; InternalName = internalName; }
        public string InternalName { get; private set; }
        public CommandControls CommandControls { get { return Controls; } }
        public void Delete() { _owner.List.Remove(this); }
    }

    public class SCommandControls : Items<CommandControl>, CommandControls
    {
        /// <summary>
        /// Icon size, ShowText and the target control are ignored and the button is always
        /// appended, whereas Inventor applies them.
        /// </summary>
        public CommandControl AddButton(ButtonDefinition ButtonDefinition, bool UseLargeIcon = false, bool ShowText = true, string TargetControl = "", bool InsertBeforeTargetControl = false)
        {
            SCommandControl c = new SCommandControl(this, ButtonDefinition);
            List.Add(c);
            return c;
        }
    }

    public class SCommandControl : CommandControl
    {
        readonly SCommandControls _owner;
        public readonly ButtonDefinition Definition;
        public SCommandControl(SCommandControls owner, ButtonDefinition def) { _owner = owner; Definition = def; }
        public void Delete() { _owner.List.Remove(this); }
    }

    public class SControlDefinitions : Named<ButtonDefinition>, ControlDefinitions
    {
        public SControlDefinitions() : base(d => d.InternalName) { }
        public ButtonDefinition this[object Index] { get { return Get(Index); } }

        /// <summary>
        /// Only the two names are kept; the classification, client id, description, tooltip, icons
        /// and display mode are dropped, whereas Inventor stores them on the definition.
        /// </summary>
        public ButtonDefinition AddButtonDefinition(string DisplayName, string InternalName, CommandTypesEnum Classification, object ClientId = null, string DescriptionText = "", string ToolTipText = "", object StandardIcon = null, object LargeIcon = null, ButtonDisplayEnum ButtonDisplay = ButtonDisplayEnum.kDisplayTextInLearningMode)
        {
            if (List.Exists(d => d.InternalName == InternalName)) throw new ArgumentException("Definition exists: " + InternalName);
            SButtonDefinition def = new SButtonDefinition(this, DisplayName, InternalName);
            List.Add(def);
            return def;
        }
    }

    public class SButtonDefinition : ButtonDefinition
    {
        readonly SControlDefinitions _owner;
        public SButtonDefinition(SControlDefinitions owner, string displayName, string internalName) { _owner = owner; DisplayName = displayName; InternalName = internalName; Enabled = true; }
        public string InternalName { get; private set; }
        public string DisplayName { get; private set; }
        public bool Enabled { get; set; }
        public void Delete() { _owner.List.Remove(this); }
        public event ButtonDefinitionSink_OnExecuteEventHandler OnExecute;
        public void Execute() { if (Enabled && OnExecute != null) OnExecute(new SNameValueMap()); }
    }

    public class SCommandManager : CommandManager
    {
        readonly SApplication _app;
        public readonly SControlDefinitions Definitions = new SControlDefinitions();
        /// <summary>The interaction started last and not yet stopped.</summary>
        public SInteractionEvents Running;

        public SCommandManager(SApplication app) { _app = app; }
        public ControlDefinitions ControlDefinitions { get { return Definitions; } }
        public InteractionEvents CreateInteractionEvents() { return new SInteractionEvents(this); }

        internal void Started(SInteractionEvents ie)
        {
            if (Running != null && Running != ie) Terminate();
            Running = ie;
        }

        public void Terminate()
        {
            SInteractionEvents ie = Running;
            if (ie == null) return;
            Running = null;
            ie.RaiseTerminate();
        }

        internal void RaiseSelect(object entity, Point position, View view)
        {
            if (Running != null) Running.Select.Raise(entity, position, view);
        }
    }

    public class SInteractionEvents : InteractionEvents
    {
        readonly SCommandManager _manager;
        public readonly SSelectEvents Select = new SSelectEvents();
        public SInteractionEvents(SCommandManager manager) { _manager = manager; }

        public SelectEvents SelectEvents { get { return Select; } }
        public MouseEvents MouseEvents { get { return new SMouseEvents(); } }
        public TriadEvents TriadEvents { get { return new STriadEvents(); } }
        public string StatusBarText { get; set; }
        public bool IsRunning { get { return _manager.Running == this; } }

        public void Start()
        {
            _manager.Started(this);
            if (OnActivate != null) OnActivate();
        }

        public void Stop() { if (_manager.Running == this) _manager.Running = null; }

        public event InteractionEventsSink_OnActivateEventHandler OnActivate;
        public event InteractionEventsSink_OnTerminateEventHandler OnTerminate;
        internal void RaiseTerminate() { if (OnTerminate != null) OnTerminate(); }
    }

    public class SSelectEvents : SelectEvents
    {
        readonly List<SelectionFilterEnum> _filters = new List<SelectionFilterEnum>();
        public bool SingleSelectEnabled { get; set; }
        public void AddSelectionFilter(SelectionFilterEnum Filter) { _filters.Add(Filter); }
        public void ClearSelectionFilter() { _filters.Clear(); }
        public event SelectEventsSink_OnSelectEventHandler OnSelect;

        /// <summary>
        /// Coarser than Inventor: the planar-face filter lets any Face through and the
        /// circular-edge filter any Edge, whereas Inventor limits them to planar faces and circular
        /// edges.
        /// </summary>
        bool Accepts(object e)
        {
            if (_filters.Count == 0 || _filters.Contains(SelectionFilterEnum.kAllEntitiesFilter)) return true;
            foreach (SelectionFilterEnum f in _filters)
            {
                if ((f == SelectionFilterEnum.kPartFaceFilter || f == SelectionFilterEnum.kPartFacePlanarFilter) && e is Face) return true;
                if ((f == SelectionFilterEnum.kPartEdgeFilter || f == SelectionFilterEnum.kPartEdgeCircularFilter) && e is Edge) return true;
                if (f == SelectionFilterEnum.kPartFeatureFilter && e is PartFeature) return true;
            }
            return false;
        }

        internal void Raise(object entity, Point position, View view)
        {
            if (OnSelect != null && Accepts(entity))
                OnSelect(new SObjectsEnumerator(new[] { entity }), SelectionDeviceEnum.kGraphicsWindowSelection, position, new SPoint2d(0, 0), view);
        }
    }

    public class SMouseEvents : MouseEvents { public bool MouseMoveEnabled { get; set; } }
    public class STriadEvents : TriadEvents { }

    public class SDockableWindows : Named<DockableWindow>, DockableWindows
    {
        readonly SApplication _app;
        public SDockableWindows(SApplication app) : base(w => w.InternalName) { _app = app; }

        public DockableWindow Add(string ClientId, string InternalName, string Title)
        {
            if (List.Exists(x => x.InternalName == InternalName)) throw new ArgumentException("Dockable window exists: " + InternalName);
            SDockableWindow w = new SDockableWindow(this, InternalName, Title);
            List.Add(w);
            _app.OnViewUpdated();
            return w;
        }

        internal void Changed() { _app.OnViewUpdated(); }
    }

    public class SDockableWindow : DockableWindow
    {
        readonly SDockableWindows _owner;
        bool _visible;
        public SDockableWindow(SDockableWindows owner, string internalName, string title) { _owner = owner; InternalName = internalName; Title = title; DockingState = DockingStateEnum.kFloat; }
        public string InternalName { get; private set; }
        public string Title { get; private set; }
        public object Control { get; private set; }
        public bool Visible { get { return _visible; } set { _visible = value; _owner.Changed(); } }
        public DockingStateEnum DockingState { get; set; }
        public void AddChild(object Identifier) { Control = ControlFactory.Create(Identifier.ToString()); _owner.Changed(); }
        public void Delete() { _owner.List.Remove(this); _owner.Changed(); }
    }

    public class SBrowserPanes : Named<BrowserPane>, BrowserPanes
    {
        readonly SDocument _doc;
        SBrowserPane _active;

        public SBrowserPanes(SDocument doc) : base(p => p.InternalName)
        {
            _doc = doc;
            _active = new SBrowserPane(this, "Model", "Model", null);
            List.Add(_active);
        }

        public BrowserPane this[object Index] { get { return Get(Index); } }
        public BrowserPane ActivePane { get { return _active; } }
        /// <summary>
        /// Throws here, whereas Inventor returns the collection of client node resources.
        /// </summary>
        public ClientNodeResources ClientNodeResources { get { throw new NotImplementedException(); } }

        public BrowserPane Add(string Name, string InternalName)
        {
            SBrowserPane pane = new SBrowserPane(this, Name, InternalName, ControlFactory.Create(InternalName));
            List.Add(pane);
            Changed();
            return pane;
        }

        /// <summary>
        /// Throws here, whereas Inventor creates and returns a client browser node definition.
        /// </summary>
        public object CreateBrowserNodeDefinition(string Label, int Id, ClientNodeResource Icon, string ToolTipText = "", object ExpandedIcon = null, object DisplayState = null, object StateIconToolTipText = null)
        {
            throw new NotImplementedException();
        }

        internal void SetActive(SBrowserPane pane) { _active = pane ?? (SBrowserPane)List[0]; Changed(); }
        internal void Changed() { _doc.App.OnViewUpdated(); }
    }

    public class SBrowserPane : BrowserPane
    {
        readonly SBrowserPanes _owner;
        public SBrowserPane(SBrowserPanes owner, string name, string internalName, object control) { _owner = owner; Name = name; InternalName = internalName; Control = control; }
        public string Name { get; private set; }
        public string InternalName { get; private set; }
        public object Control { get; private set; }
        /// <summary>
        /// Throws here, whereas Inventor returns the pane's top browser node.
        /// </summary>
        public BrowserNode TopNode { get { throw new NotImplementedException(); } }
        public void Activate() { _owner.SetActive(this); }
        public void Deactivate() { if (_owner.ActivePane == this) _owner.SetActive(null); }

        public void Delete()
        {
            _owner.List.Remove(this);
            if (_owner.ActivePane == this) _owner.SetActive(null);
            else _owner.Changed();
        }
    }
}
