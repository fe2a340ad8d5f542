// Stands in for SolidWorks documents (parts, drawings, assemblies), their feature manager,
// extension, model view, mouse and model view manager. The public methods marked "user" do what a
// user does in SolidWorks and raise the document's events; API calls raise none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorksStandIn
{
    public abstract class SwModelDoc : ModelDoc2
    {
        internal readonly SwApp App;
        internal readonly int DocType;
        public string Title { get; internal set; }
        public string PathName { get; internal set; }
        internal readonly List<SwFeature> Features = new List<SwFeature>();
        internal readonly List<SwAnnotation> Annotations = new List<SwAnnotation>();
        internal readonly List<SwBody> Bodies = new List<SwBody>();
        internal readonly SwSelectionMgr Selection = new SwSelectionMgr();
        public SwModelView View { get; private set; }
        public SwModelViewManager ViewManager { get; private set; }
        private readonly SwFeatureManager featureManager;
        private readonly SwModelDocExtension extension;
        private int noteCounter;

        /// <summary>Raised when the document's content or selection changes (for the window).</summary>
        public event EventHandler Changed;

        protected SwModelDoc(SwApp app, int docType, string title)
        {
            App = app;
            DocType = docType;
            Title = title;
            View = new SwModelView(this);
            ViewManager = new SwModelViewManager(this);
            featureManager = new SwFeatureManager(this);
            extension = new SwModelDocExtension(this);
            LengthUnit = (int)swLengthUnit_e.swMM;
        }

        internal void OnChanged()
        {
            EventHandler h = Changed;
            if (h != null) h(this, EventArgs.Empty);
        }

        public IList<SwFeature> FeatureList { get { return Features.AsReadOnly(); } }
        public IList<SwAnnotation> AnnotationList { get { return Annotations.AsReadOnly(); } }
        /// <summary>The temporary bodies displayed in the graphics view.</summary>
        public IList<SwBody> DisplayedBodies { get { return Bodies.AsReadOnly(); } }
        public SwSelectionMgr SelectionList { get { return Selection; } }

        internal IEnumerable<SwFeature> AllFeatures()
        {
            return Features.SelectMany(f => f.SelfAndDescendants()).ToList();
        }

        public SwFeature FindFeature(string name)
        {
            return AllFeatures().FirstOrDefault(f => f.Name == name);
        }

        public SwAnnotation FindNote(string name)
        {
            return Annotations.FirstOrDefault(a => a.Name == name);
        }

        internal object FindAttribute(object owner, SwAttributeDef def, int which)
        {
            return AllFeatures().Select(f => f.Specific).OfType<SwAttribute>()
                .Where(a => a.Owner == owner && a.Definition.Name == def.Name).ElementAtOrDefault(which);
        }

        // ---- IModelDoc2
        int IModelDoc2.GetType() { return DocType; }
        public string GetTitle() { return Title; }
        public object ActiveView { get { return View; } set { throw new NotImplementedException(); } }
        public object GetFirstModelView() { return View; }
        public ModelDocExtension Extension { get { return extension; } }
        public FeatureManager FeatureManager { get { return featureManager; } }
        public ModelViewManager ModelViewManager { get { return ViewManager; } }
        public SelectionMgr ISelectionManager { get { return Selection; } }
        public object SelectionManager { get { return Selection; } set { throw new NotImplementedException(); } }
        public int LengthUnit { get; set; }
        public object FirstFeature() { return Features.FirstOrDefault(); }
        public object GetFirstAnnotation2() { return Annotations.FirstOrDefault(); }

        public object GetNext()
        {
            int i = App.Documents.IndexOf(this);
            return i >= 0 && i + 1 < App.Documents.Count ? App.Documents[i + 1] : null;
        }

        public void ClearSelection2(bool All)
        {
            Selection.Clear();
            OnChanged();
        }

        public void GraphicsRedraw2() { OnChanged(); }
        public void WindowRedraw() { OnChanged(); }

        public object InsertNote(string Text)
        {
            SwAnnotation ann = new SwAnnotation { Doc = this, Name = "DetailItem" + (++noteCounter) };
            ann.Note = new SwNote { Annotation = ann, Text = Text };
            Annotations.Add(ann);
            OnChanged();
            return ann.Note;
        }

        /// <summary>Deletes the selected notes and features (with their sub-features and faces).</summary>
        internal List<SwFeature> DeleteSelected()
        {
            List<SwFeature> deleted = new List<SwFeature>();
            foreach (object o in Selection.SelectedObjects.ToList())
            {
                SwNote note = o as SwNote;
                if (note != null) Annotations.Remove(note.Annotation);
                SwFeature feat = o as SwFeature;
                if (feat != null && FindFeature(feat.Name) == feat)
                {
                    if (feat.Owner != null) feat.Owner.SubFeatures.Remove(feat);
                    else Features.Remove(feat);
                    deleted.AddRange(feat.SelfAndDescendants());
                }
            }
            HashSet<SwFace> gone = new HashSet<SwFace>(deleted.SelectMany(f => f.Faces));
            foreach (SwFace face in AllFeatures().SelectMany(f => f.Faces))
            {
                face.Edges.RemoveAll(e => e.Faces.Any(gone.Contains));
                foreach (SwLoop loop in face.Loops) loop.Edges.RemoveAll(e => e.Faces.Any(gone.Contains));
                face.Loops.RemoveAll(l => l.Edges.Count == 0);
            }
            Selection.Clear();
            OnChanged();
            return deleted;
        }

        // ---- user actions
        /// <summary>User: picks an entity (feature, face, edge, note); the pick point is its middle.</summary>
        public void UserSelect(object entity, bool append = false)
        {
            int type;
            double[] point = null;
            if (entity is SwFeature) type = ((SwFeature)entity).SelectionType;
            else if (entity is SwFace)
            {
                type = (int)swSelectType_e.swSelFACES;
                SwFace f = (SwFace)entity;
                point = f.ClosestPoint((f.Min[0] + f.Max[0]) / 2, (f.Min[1] + f.Max[1]) / 2 - (f.Cylinder ? f.Radius : 0), (f.Min[2] + f.Max[2]) / 2, true);
            }
            else if (entity is SwEdge)
            {
                type = (int)swSelectType_e.swSelEDGES;
                point = (double[])((SwEdge)entity).Start.Clone();
            }
            else if (entity is SwNote)
            {
                type = (int)swSelectType_e.swSelNOTES;
                point = (double[])((SwNote)entity).Annotation.Position.Clone();
            }
            else if (entity is SwAnnotation)
            {
                UserSelect(((SwAnnotation)entity).Note, append);
                return;
            }
            else throw new ArgumentException("Not a selectable entity: " + entity);
            Selection.Add(entity, type, 0, point, append);
            OnChanged();
            RaiseNewSelection();
        }

        /// <summary>User: clears the selection.</summary>
        public void UserClearSelection()
        {
            Selection.Clear();
            OnChanged();
            RaiseNewSelection();
        }

        /// <summary>User: presses Delete on the present selection.</summary>
        public virtual void UserDeleteSelection()
        {
            DeleteSelected();
        }

        internal abstract void RaiseNewSelection();
        internal abstract void RaiseDestroy();
    }

    public class SwPartDoc : SwModelDoc, PartDoc
    {
        public event DPartDocEvents_SuppressionStateChangeNotifyEventHandler SuppressionStateChangeNotify;
        public event DPartDocEvents_RegenPostNotify2EventHandler RegenPostNotify2;
        public event DPartDocEvents_DynamicHighlightNotifyEventHandler DynamicHighlightNotify;
        public event DPartDocEvents_RenameItemNotifyEventHandler RenameItemNotify;
        public event DPartDocEvents_DeleteSelectionPreNotifyEventHandler DeleteSelectionPreNotify;
        public event DPartDocEvents_DeleteItemNotifyEventHandler DeleteItemNotify;
        public event DPartDocEvents_DestroyNotifyEventHandler DestroyNotify;
        public event DPartDocEvents_AddItemNotifyEventHandler AddItemNotify;
        public event DPartDocEvents_NewSelectionNotifyEventHandler NewSelectionNotify;

        /// <summary>Flat size of the sheet (metres) and its thickness, read from the part file.</summary>
        public double Width { get; internal set; }
        public double Height { get; internal set; }
        public double Thickness { get; internal set; }
        internal SwFace TopFace, BottomFace;
        internal int SketchCounter;

        public SwPartDoc(SwApp app, string title) : base(app, (int)swDocumentTypes_e.swDocPART, title) { }

        public object FeatureByName(string Name) { return FindFeature(Name); }

        internal override void RaiseNewSelection()
        {
            if (NewSelectionNotify != null) NewSelectionNotify();
        }

        internal override void RaiseDestroy()
        {
            if (DestroyNotify != null) DestroyNotify();
        }

        /// <summary>User: renames a feature in the FeatureManager tree.</summary>
        public void UserRenameFeature(string oldName, string newName)
        {
            SwFeature f = FindFeature(oldName);
            if (f == null) throw new ArgumentException("No feature " + oldName);
            if (FindFeature(newName) != null) throw new ArgumentException("The name " + newName + " is already used");
            f.Name = newName;
            OnChanged();
            if (RenameItemNotify != null) RenameItemNotify((int)swNotifyEntityType_e.swNotifyFeature, oldName, newName);
        }

        /// <summary>User: presses Delete; the add-in hears of it before and after.</summary>
        public override void UserDeleteSelection()
        {
            if (DeleteSelectionPreNotify != null) DeleteSelectionPreNotify();
            foreach (SwFeature f in DeleteSelected())
                if (DeleteItemNotify != null) DeleteItemNotify((int)swNotifyEntityType_e.swNotifyFeature, f.Name);
            if (RegenPostNotify2 != null) RegenPostNotify2(null);
        }

        /// <summary>User: selects a feature by name and deletes it.</summary>
        public void UserDeleteFeature(string name)
        {
            SwFeature f = FindFeature(name);
            if (f == null) throw new ArgumentException("No feature " + name);
            UserSelect(f);
            UserDeleteSelection();
        }

        /// <summary>User: suppresses or unsuppresses a feature (the flat pattern unfolds the part).</summary>
        public void UserSuppressFeature(string name, bool suppress)
        {
            SwFeature f = FindFeature(name);
            if (f == null) throw new ArgumentException("No feature " + name);
            if (f.Suppressed == suppress) return;
            f.Suppressed = suppress;
            OnChanged();
            // swFeatureSuppressionAction_e: 0 suppress, 1 unsuppress
            object configNames = null;
            if (SuppressionStateChangeNotify != null)
                SuppressionStateChangeNotify(f, suppress ? 0 : 1, suppress ? 1 : 0, (int)swInConfigurationOpts_e.swThisConfiguration, ref configNames);
            if (RegenPostNotify2 != null) RegenPostNotify2(null);
        }

        /// <summary>User: drags a forming tool from the design library onto the top face at (x, y) mm.</summary>
        public SwFeature UserInsertFormingTool(string toolFile, double x, double y)
        {
            FormingTool tool = FormingTool.Read(toolFile);
            int n = 1;
            while (FindFeature(tool.Name + n) != null) n++;
            SwFeature f = PartFile.AddForm(this, tool.Name + n, x / 1000, y / 1000, tool.Length / 1000, tool.Width / 1000, tool.Height / 1000);
            OnChanged();
            if (AddItemNotify != null) AddItemNotify((int)swNotifyEntityType_e.swNotifyFeature, f.Name);
            if (RegenPostNotify2 != null) RegenPostNotify2(null);
            return f;
        }

        /// <summary>User: adds a Hole Wizard hole of the diameter at (x, y), all in mm.</summary>
        public SwFeature UserInsertHole(double x, double y, double diameter)
        {
            int n = 1;
            while (FindFeature("Hole" + n) != null) n++;
            SwFeature f = PartFile.AddHole(this, "Hole" + n, x / 1000, y / 1000, diameter / 1000);
            OnChanged();
            if (AddItemNotify != null) AddItemNotify((int)swNotifyEntityType_e.swNotifyFeature, f.Name);
            if (RegenPostNotify2 != null) RegenPostNotify2(null);
            return f;
        }

        /// <summary>User: the pointer passes over an entity (or leaves it, with null).</summary>
        public void UserHighlight(object entity)
        {
            if (DynamicHighlightNotify != null) DynamicHighlightNotify(entity != null);
        }
    }

    public class SwDrawingDoc : SwModelDoc, DrawingDoc
    {
        public event DDrawingDocEvents_DestroyNotifyEventHandler DestroyNotify;
        public event DDrawingDocEvents_NewSelectionNotifyEventHandler NewSelectionNotify;

        public SwDrawingDoc(SwApp app, string title) : base(app, (int)swDocumentTypes_e.swDocDRAWING, title) { }

        internal override void RaiseNewSelection() { if (NewSelectionNotify != null) NewSelectionNotify(); }
        internal override void RaiseDestroy() { if (DestroyNotify != null) DestroyNotify(); }
    }

    public class SwAssemblyDoc : SwModelDoc, AssemblyDoc
    {
        public event DAssemblyDocEvents_DestroyNotifyEventHandler DestroyNotify;
        public event DAssemblyDocEvents_NewSelectionNotifyEventHandler NewSelectionNotify;

        public SwAssemblyDoc(SwApp app, string title) : base(app, (int)swDocumentTypes_e.swDocASSEMBLY, title) { }

        internal override void RaiseNewSelection() { if (NewSelectionNotify != null) NewSelectionNotify(); }
        internal override void RaiseDestroy() { if (DestroyNotify != null) DestroyNotify(); }
    }

    public class SwFeatureManager : FeatureManager
    {
        private readonly SwModelDoc doc;
        internal SwFeatureManager(SwModelDoc doc) { this.doc = doc; }

        public object GetFeatures(bool ToplevelOnly)
        {
            List<SwFeature> list = ToplevelOnly ? doc.Features : doc.AllFeatures().ToList();
            return list.Count == 0 ? null : list.Cast<object>().ToArray();
        }
    }

    public class SwModelDocExtension : ModelDocExtension
    {
        private readonly SwModelDoc doc;
        internal SwModelDocExtension(SwModelDoc doc) { this.doc = doc; }

        /// <summary>
        /// Only the BODYFEATURE, ATTRIBUTE, SKETCH and NOTE type names are looked up, and Callout
        /// and SelectOption are ignored; other types, which SolidWorks also selects, give false
        /// here. A point of (0, 0, 0) is stored as no selection point.
        /// </summary>
        public bool SelectByID2(string Name, string Type, double X, double Y, double Z, bool Append, int Mark, Callout Callout, int SelectOption)
        {
            object entity = null;
            if (Type == "BODYFEATURE" || Type == "ATTRIBUTE" || Type == "SKETCH") entity = doc.FindFeature(Name);
            else if (Type == "NOTE") entity = doc.FindNote(Name) == null ? null : doc.FindNote(Name).Note;
            if (entity == null) return false;
            SwFeature f = entity as SwFeature;
            doc.Selection.Add(entity, f != null ? f.SelectionType : (int)swSelectType_e.swSelNOTES, Mark,
                X == 0 && Y == 0 && Z == 0 ? null : new[] { X, Y, Z }, Append);
            doc.OnChanged();
            return true;
        }

        /// <summary>
        /// DeleteOptions is ignored, whereas SolidWorks uses it to decide whether absorbed features
        /// and children are deleted too; the result only tells whether anything was selected.
        /// </summary>
        public bool DeleteSelection2(int DeleteOptions)
        {
            bool any = doc.Selection.Items.Count > 0;
            doc.DeleteSelected();
            return any;
        }
    }

    public class SwMouse : Mouse
    {
        public event DMouseEvents_MouseSelectNotifyEventHandler MouseSelectNotify;
        public event DMouseEvents_MouseLBtnUpNotifyEventHandler MouseLBtnUpNotify;
        public event DMouseEvents_MouseLBtnDownNotifyEventHandler MouseLBtnDownNotify;
        public event DMouseEvents_MouseMoveNotifyEventHandler MouseMoveNotify;

        internal void Move(int x, int y, int wParam) { if (MouseMoveNotify != null) MouseMoveNotify(x, y, wParam); }
        internal void Down(int x, int y, int wParam) { if (MouseLBtnDownNotify != null) MouseLBtnDownNotify(x, y, wParam); }
        internal void Up(int x, int y, int wParam) { if (MouseLBtnUpNotify != null) MouseLBtnUpNotify(x, y, wParam); }
        internal void Select(int ix, int iy, double[] p) { if (MouseSelectNotify != null) MouseSelectNotify(ix, iy, p[0], p[1], p[2]); }
    }

    /// <summary>
    /// The graphics view. Its transform maps model metres to view pixels looking down on the XY
    /// plane: x' = s x + ox, y' = -s y + oy.
    /// </summary>
    public class SwModelView : ModelView
    {
        public event DModelViewEvents_RepaintPostNotifyEventHandler RepaintPostNotify;
        public event DModelViewEvents_ViewChangeNotifyEventHandler ViewChangeNotify;
        public event DModelViewEvents_DestroyNotify2EventHandler DestroyNotify2;
        public event DModelViewEvents_RepaintNotifyEventHandler RepaintNotify;

        internal readonly SwModelDoc Doc;
        private readonly SwMouse mouse = new SwMouse();
        public double Scale = 2500;
        public double OffsetX = 40, OffsetY = 360;
        /// <summary>The window's control that shows this view, if any.</summary>
        public Control Control { get; set; }

        internal SwModelView(SwModelDoc doc) { Doc = doc; }

        public bool EnableGraphicsUpdate { get; set; } = true;
        public bool XorHighlight { get; set; }
        public Mouse GetMouse() { return mouse; }
        /// <summary>
        /// Each document has a single view here, so there is never a next one, whereas SolidWorks
        /// lists the document's further windows.
        /// </summary>
        public object GetNext() { return null; }
        public int GetViewHWnd() { return Control == null ? 0 : Control.Handle.ToInt32(); }

        public MathTransform Transform
        {
            // The rotation is fixed to a view looking down the Z axis, unlike SolidWorks, where it
            // follows the view orientation; only Scale and the offsets change. For example, the
            // model point (0.01, 0.02) m falls on pixel (2500·0.01 + 40, −2500·0.02 + 360) = (65,
            // 310).
            get { return new SwMathTransform(new double[] { 1, 0, 0, 0, -1, 0, 0, 0, -1, OffsetX, OffsetY, 0, Scale, 0, 0, 0 }); }
            set { throw new NotImplementedException(); }
        }

        public double[] ToModel(int x, int y)
        {
            return ((SwMathTransform)((SwMathTransform)Transform).Inverse()).Apply(new double[] { x, y, 0 });
        }

        /// <summary>User: moves the pointer over the view to pixel (x, y).</summary>
        public void UserMouseMove(int x, int y) { mouse.Move(x, y, 0); }

        /// <summary>User: clicks at pixel (x, y).</summary>
        public void UserMouseClick(int x, int y)
        {
            mouse.Down(x, y, 1);
            mouse.Up(x, y, 0);
            mouse.Select(x, y, ToModel(x, y));
        }

        /// <summary>The view was redrawn (zoom, pan) and changed orientation.</summary>
        public void UserRepaint()
        {
            if (RepaintNotify != null) RepaintNotify(0);
            if (RepaintPostNotify != null) RepaintPostNotify();
        }

        public void UserChangeView(double scale, double offsetX, double offsetY)
        {
            Scale = scale; OffsetX = offsetX; OffsetY = offsetY;
            if (ViewChangeNotify != null) ViewChangeNotify(this);
            UserRepaint();
        }

        internal void RaiseDestroy() { if (DestroyNotify2 != null) DestroyNotify2(0); }
    }

    /// <summary>The view's control tabs: "Model" and the controls add-ins put beside it.</summary>
    public class SwModelViewManager : ModelViewManager
    {
        public const string ModelTab = "Model";
        private readonly SwModelDoc doc;
        public readonly List<KeyValuePair<string, Control>> Tabs = new List<KeyValuePair<string, Control>>();
        public string ActiveTab { get; private set; } = ModelTab;

        internal SwModelViewManager(SwModelDoc doc) { this.doc = doc; }

        /// <summary>Creates the control by ProgID: the loaded class whose [ProgId] fits.</summary>
        public object AddControl3(string Name, string ControlName, string BstrLicKey, bool SplitWindow)
        {
            Type type = FindProgId(ControlName);
            if (type == null) return null;
            Control control = (Control)Activator.CreateInstance(type);
            Tabs.Add(new KeyValuePair<string, Control>(Name, control));
            doc.OnChanged();
            return control;
        }

        internal static Type FindProgId(string progId)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    ProgIdAttribute a = (ProgIdAttribute)System.Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute));
                    if (a != null && a.Value == progId) return t;
                }
            }
            return null;
        }

        public bool ActivateControlTab(string Name)
        {
            if (Name != ModelTab && Tabs.All(t => t.Key != Name)) return false;
            ActiveTab = Name;
            doc.OnChanged();
            return true;
        }

        public bool DeleteControlTab(string Name)
        {
            int i = Tabs.FindIndex(t => t.Key == Name);
            if (i < 0) return false;
            Control c = Tabs[i].Value;
            Tabs.RemoveAt(i);
            if (ActiveTab == Name) ActiveTab = ModelTab;
            doc.OnChanged();
            c.Dispose();
            return true;
        }

        /// <summary>
        /// Always throws in this stub, whereas SolidWorks creates a manipulator.
        /// </summary>
        public Manipulator CreateManipulator(int Type, object PHandler)
        {
            throw new NotImplementedException();
        }
    }
}
