// Stands in for the SolidWorks application (SldWorks): documents, events, add-in callbacks, the
// command manager, attribute definitions, the math utility and the modeler. SwApp.Running plays
// the running SolidWorks that outside programs (the Fenvilin translator) attach to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;

namespace SolidWorksStandIn
{
    public class SwApp : SldWorks
    {
        public event DSldWorksEvents_ActiveDocChangeNotifyEventHandler ActiveDocChangeNotify;
        public event DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler ActiveModelDocChangeNotify;
        public event DSldWorksEvents_DocumentLoadNotify2EventHandler DocumentLoadNotify2;
        public event DSldWorksEvents_FileOpenPostNotifyEventHandler FileOpenPostNotify;
        public event DSldWorksEvents_FileNewNotify2EventHandler FileNewNotify2;

        /// <summary>The SolidWorks running in this process, if any.</summary>
        public static SwApp Running { get; private set; }

        public const string RegSubKey = "SolidWorks\\SOLIDWORKS 2016";

        internal readonly List<SwModelDoc> Documents = new List<SwModelDoc>();
        internal readonly Dictionary<string, SwAttributeDef> RegisteredAttributes = new Dictionary<string, SwAttributeDef>();
        internal readonly Dictionary<int, object> Callbacks = new Dictionary<int, object>();
        internal readonly Dictionary<int, SwCommandManager> CommandManagers = new Dictionary<int, SwCommandManager>();
        internal readonly Dictionary<int, int[]> StoredGroupIDs = new Dictionary<int, int[]>();
        private readonly SwMathUtility math = new SwMathUtility();
        private readonly SwModeler modeler = new SwModeler();
        private SwModelDoc active;
        private int nextCookie = 1;
        internal int NextCommandId = 30000;

        /// <summary>Messages shown with SendMsgToUser2, and problems the host reports.</summary>
        public readonly List<string> Messages = new List<string>();

        /// <summary>Raised when documents, commands or messages change (for the window).</summary>
        public event EventHandler Changed;

        public SwApp()
        {
            Running = this;
        }

        internal void OnChanged()
        {
            EventHandler h = Changed;
            if (h != null) h(this, EventArgs.Empty);
        }

        public IList<SwModelDoc> DocumentList { get { return Documents.AsReadOnly(); } }
        public SwModelDoc Active { get { return active; } }

        // ---- ISldWorks
        public object ActiveDoc { get { return active; } }
        public object GetFirstDocument() { return Documents.FirstOrDefault(); }
        public object GetMathUtility() { return math; }
        public object GetModeler() { return modeler; }
        /// <summary>
        /// Gives the fixed RegSubKey, whereas SolidWorks gives the registry key of the version that
        /// is actually running.
        /// </summary>
        public string GetCurrSolidWorksRegSubKey() { return RegSubKey; }
        public object DefineAttribute(string Name) { return new SwAttributeDef(this, Name); }

        /// <summary>
        /// Shows no dialog and ignores Icon and Buttons: the message is only recorded and 1 is
        /// returned, whereas SolidWorks displays a message box and returns the button the user
        /// pressed.
        /// </summary>
        public int SendMsgToUser2(string Message, int Icon, int Buttons)
        {
            Report(Message);
            return 1;
        }

        public bool SetAddinCallbackInfo(int ModuleHandle, object AddinCallbacks, int Cookie)
        {
            Callbacks[Cookie] = AddinCallbacks;
            return true;
        }

        public CommandManager GetCommandManager(int Cookie)
        {
            SwCommandManager m;
            if (!CommandManagers.TryGetValue(Cookie, out m))
                CommandManagers[Cookie] = m = new SwCommandManager(this, Cookie);
            return m;
        }

        /// <summary>Records a message or a problem for the user (window status line, Console.Error).</summary>
        public void Report(string message)
        {
            Messages.Add(message);
            Console.Error.WriteLine("SolidWorks stand-in: " + message);
            OnChanged();
        }

        // ---- add-ins
        /// <summary>Loads an add-in as SolidWorks does at start-up: ConnectToSW with a new cookie.</summary>
        public int LoadAddin(ISwAddin addin)
        {
            int cookie = nextCookie++;
            addin.ConnectToSW(this, cookie);
            OnChanged();
            return cookie;
        }

        /// <summary>
        /// Unloads the add-ins (DisconnectFromSW). The add-in ends with Marshal.ReleaseComObject,
        /// which throws for this managed stand-in (it is no COM object): the exception is reported.
        /// </summary>
        public void UnloadAddins()
        {
            foreach (KeyValuePair<int, object> cb in Callbacks.ToList())
            {
                ISwAddin addin = cb.Value as ISwAddin;
                if (addin == null) continue;
                Callbacks.Remove(cb.Key);
                try
                {
                    addin.DisconnectFromSW();
                }
                catch (ArgumentException ex)
                {
                    Report("DisconnectFromSW: " + ex.Message + " (Marshal.ReleaseComObject needs a COM object; this SolidWorks is a managed stand-in)");
                }
            }
            OnChanged();
        }

        // ---- commands
        public IEnumerable<SwCommandGroup> CommandGroups
        {
            get { return CommandManagers.Values.SelectMany(m => m.Groups); }
        }

        public SwCommandItem FindCommand(string name)
        {
            SwCommandItem item = CommandGroups.SelectMany(g => g.Items).FirstOrDefault(i => i.Name == name);
            if (item == null) throw new ArgumentException("No command item " + name);
            return item;
        }

        public bool IsCommandEnabled(string name)
        {
            return FindCommand(name).IsEnabled();
        }

        /// <summary>User: presses a command item. A greyed-out item does nothing and gives false.</summary>
        public bool RunCommand(string name)
        {
            SwCommandItem item = FindCommand(name);
            if (!item.IsEnabled()) return false;
            item.Run();
            OnChanged();
            return true;
        }

        // ---- documents
        /// <summary>User: opens a part (.sldprt), drawing (.slddrw) or assembly (.sldasm) file.</summary>
        public SwModelDoc OpenDoc(string path)
        {
            string full = Path.GetFullPath(path);
            SwModelDoc doc = Documents.FirstOrDefault(d => d.PathName == full);
            if (doc == null)
            {
                doc = Create(Path.GetExtension(path).ToLowerInvariant(), Path.GetFileName(path));
                doc.PathName = full;
                if (doc is SwPartDoc) PartFile.Read((SwPartDoc)doc, full);
                Documents.Add(doc);
                if (DocumentLoadNotify2 != null) DocumentLoadNotify2(doc.Title, full);
            }
            Activate(doc);
            if (FileOpenPostNotify != null) FileOpenPostNotify(full);
            OnChanged();
            return doc;
        }

        /// <summary>User: makes a new, empty document of the type (swDocumentTypes_e).</summary>
        public SwModelDoc NewDocument(int docType)
        {
            string ext = docType == (int)swDocumentTypes_e.swDocPART ? ".sldprt" : docType == (int)swDocumentTypes_e.swDocDRAWING ? ".slddrw" : ".sldasm";
            string kind = docType == (int)swDocumentTypes_e.swDocPART ? "Part" : docType == (int)swDocumentTypes_e.swDocDRAWING ? "Draw" : "Assem";
            SwModelDoc doc = Create(ext, kind + (Documents.Count + 1));
            Documents.Add(doc);
            Activate(doc);
            if (FileNewNotify2 != null) FileNewNotify2(doc, docType, "");
            OnChanged();
            return doc;
        }

        private SwModelDoc Create(string ext, string title)
        {
            switch (ext)
            {
                case ".sldprt": return new SwPartDoc(this, title);
                case ".slddrw": return new SwDrawingDoc(this, title);
                case ".sldasm": return new SwAssemblyDoc(this, title);
                default: throw new ArgumentException("Not a SolidWorks document: " + title);
            }
        }

        /// <summary>User: brings a document's window to the front.</summary>
        public void Activate(SwModelDoc doc)
        {
            if (active == doc) return;
            active = doc;
            if (ActiveDocChangeNotify != null) ActiveDocChangeNotify();
            if (ActiveModelDocChangeNotify != null) ActiveModelDocChangeNotify();
            OnChanged();
        }

        /// <summary>User: closes a document.</summary>
        public void CloseDoc(SwModelDoc doc)
        {
            doc.View.RaiseDestroy();
            doc.RaiseDestroy();
            Documents.Remove(doc);
            if (active == doc)
            {
                active = null;
                Activate(Documents.LastOrDefault());
            }
            OnChanged();
        }
    }

    public class SwCommandManager : CommandManager
    {
        internal readonly SwApp App;
        internal readonly int Cookie;
        internal readonly List<SwCommandGroup> Groups = new List<SwCommandGroup>();
        internal readonly List<SwCommandTab> Tabs = new List<SwCommandTab>();

        internal SwCommandManager(SwApp app, int cookie)
        {
            App = app;
            Cookie = cookie;
        }

        public IEnumerable<SwCommandTab> CommandTabs { get { return Tabs; } }

        public bool GetGroupDataFromRegistry(int UserGroupId, out object UserIDs)
        {
            int[] ids;
            bool found = App.StoredGroupIDs.TryGetValue(UserGroupId, out ids);
            UserIDs = found ? (int[])ids.Clone() : null;
            return found;
        }

        /// <summary>
        /// Position and IgnorePreviousVersion are ignored, a group with the same UserID is silently
        /// replaced and Errors is always 0, whereas SolidWorks reports failures through Errors.
        /// </summary>
        public CommandGroup CreateCommandGroup2(int UserID, string Title, string ToolTip, string Hint, int Position, bool IgnorePreviousVersion, ref int Errors)
        {
            Groups.RemoveAll(g => g.UserID == UserID);
            SwCommandGroup group = new SwCommandGroup(this, UserID, Title, ToolTip, Hint);
            Groups.Add(group);
            Errors = 0;
            App.OnChanged();
            return group;
        }

        public bool RemoveCommandGroup(int UserID)
        {
            SwCommandGroup group = Groups.FirstOrDefault(g => g.UserID == UserID);
            if (group == null) return false;
            App.StoredGroupIDs[UserID] = group.Items.Select(i => i.UserID).ToArray();
            Groups.Remove(group);
            App.OnChanged();
            return true;
        }

        public CommandTab GetCommandTab(int DocumentType, string TabName)
        {
            return Tabs.FirstOrDefault(t => t.DocumentType == DocumentType && t.Name == TabName);
        }

        public CommandTab AddCommandTab(int DocumentType, string TabName)
        {
            SwCommandTab tab = new SwCommandTab(this, DocumentType, TabName);
            Tabs.Add(tab);
            App.OnChanged();
            return tab;
        }

        public bool RemoveCommandTab(CommandTab TabToRemove)
        {
            bool removed = Tabs.Remove((SwCommandTab)TabToRemove);
            App.OnChanged();
            return removed;
        }

        internal SwCommandItem FindById(int id)
        {
            return Groups.SelectMany(g => g.Items).FirstOrDefault(i => i.CommandID == id);
        }
    }

    public class SwCommandGroup : CommandGroup
    {
        internal readonly SwCommandManager Manager;
        public readonly int UserID;
        public readonly string Title, ToolTip, Hint;
        internal readonly List<SwCommandItem> Items = new List<SwCommandItem>();
        public bool Activated { get; private set; }

        internal SwCommandGroup(SwCommandManager manager, int userID, string title, string toolTip, string hint)
        {
            Manager = manager;
            UserID = userID;
            Title = title;
            ToolTip = toolTip;
            Hint = hint;
        }

        public IList<SwCommandItem> ItemList { get { return Items.AsReadOnly(); } }
        public string LargeIconList { get; set; }
        public string SmallIconList { get; set; }
        public string LargeMainIcon { get; set; }
        public string SmallMainIcon { get; set; }
        public bool HasToolbar { get; set; }
        public bool HasMenu { get; set; }

        /// <summary>
        /// Position is ignored and the item always goes at the end, whereas SolidWorks places it at
        /// that position; the result is its index in this group.
        /// </summary>
        public int AddCommandItem2(string Name, int Position, string HintString, string ToolTip, int ImageListIndex, string CallbackFunction, string EnableMethod, int UserID, int MenuTBOption)
        {
            SwCommandItem item = new SwCommandItem
            {
                Group = this, Name = Name, Hint = HintString, ToolTip = ToolTip, ImageListIndex = ImageListIndex,
                CallbackFunction = CallbackFunction, EnableMethod = EnableMethod, UserID = UserID, MenuTBOption = MenuTBOption
            };
            Items.Add(item);
            return Items.Count - 1;
        }

        public int get_CommandID(int CommandIndex)
        {
            SwCommandItem item = Items[CommandIndex];
            if (item.CommandID == 0) item.CommandID = ++Manager.App.NextCommandId;
            return item.CommandID;
        }

        public bool Activate()
        {
            foreach (SwCommandItem item in Items)
                if (item.CommandID == 0) item.CommandID = ++Manager.App.NextCommandId;
            Activated = true;
            Manager.App.OnChanged();
            return true;
        }
    }

    /// <summary>A command item: its callback and enable method are called by name on the add-in's callback object.</summary>
    public class SwCommandItem
    {
        internal SwCommandGroup Group;
        public string Name, Hint, ToolTip, CallbackFunction, EnableMethod;
        public int ImageListIndex, UserID, MenuTBOption, CommandID;

        private object Call(string method)
        {
            object target;
            if (!Group.Manager.App.Callbacks.TryGetValue(Group.Manager.Cookie, out target))
                throw new InvalidOperationException("The add-in gave no callback object");
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (m == null) throw new MissingMethodException(target.GetType().FullName, method);
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>The enable method's answer: 1 enables, 0 greys out; no method means enabled.</summary>
        public bool IsEnabled()
        {
            if (string.IsNullOrEmpty(EnableMethod)) return true;
            return Convert.ToInt32(Call(EnableMethod)) != 0;
        }

        public void Run()
        {
            Call(CallbackFunction);
        }
    }

    public class SwCommandTab : CommandTab
    {
        internal readonly SwCommandManager Manager;
        public readonly int DocumentType;
        public readonly string Name;
        internal readonly List<SwCommandTabBox> Boxes = new List<SwCommandTabBox>();

        internal SwCommandTab(SwCommandManager manager, int documentType, string name)
        {
            Manager = manager;
            DocumentType = documentType;
            Name = name;
        }

        public bool Active { get; set; }

        public CommandTabBox AddCommandTabBox()
        {
            SwCommandTabBox box = new SwCommandTabBox();
            Boxes.Add(box);
            return box;
        }

        /// <summary>The command items on the tab, in order.</summary>
        public IEnumerable<SwCommandItem> Items
        {
            get { return Boxes.SelectMany(b => b.CommandIDs).Select(Manager.FindById).Where(i => i != null); }
        }
    }

    public class SwCommandTabBox : CommandTabBox
    {
        internal readonly List<int> CommandIDs = new List<int>();
        internal readonly List<int> TextDisplayStyles = new List<int>();

        public bool AddCommands(object CommandIDs, object TextDisplayStyles)
        {
            this.CommandIDs.AddRange((int[])CommandIDs);
            this.TextDisplayStyles.AddRange((int[])TextDisplayStyles);
            return true;
        }
    }
}
