// Stands in for Autodesk Inventor's main window: the ribbon buttons, the document's features to
// select (model tree and a top view of the flat pattern with the client graphics), the browser panes
// and dockable windows that hold the add-in's controls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Inventor;
using Color = System.Drawing.Color;
using Point = Inventor.Point;

namespace InventorStandIn
{
    /// <summary>
    /// This form draws no 3D model, unlike Inventor's own window: a part appears only as a top view
    /// of its flat pattern, and any other document only as its name.
    /// </summary>
    public class MainWindow : Form
    {
        readonly SApplication _app;
        readonly ToolStrip _ribbon = new ToolStrip();
        readonly TreeView _tree = new TreeView();
        readonly Panel _canvas = new DoubleBufferedPanel();
        readonly TabControl _panes = new TabControl();
        readonly TabControl _docks = new TabControl();
        readonly Label _status = new Label();
        bool _refreshQueued;

        class DoubleBufferedPanel : Panel { public DoubleBufferedPanel() { DoubleBuffered = true; } }

        public MainWindow(SApplication app)
        {
            _app = app;
            Text = "Autodesk Inventor (stand-in)";
            Size = new Size(1200, 800);
            _status.Dock = DockStyle.Bottom; _status.Height = 20;
            _docks.Dock = DockStyle.Bottom; _docks.Height = 280;
            _tree.Dock = DockStyle.Left; _tree.Width = 200;
            _panes.Dock = DockStyle.Right; _panes.Width = 300;
            _canvas.Dock = DockStyle.Fill; _canvas.BackColor = Color.White;
            Controls.Add(_canvas); Controls.Add(_tree); Controls.Add(_panes); Controls.Add(_docks); Controls.Add(_status); Controls.Add(_ribbon);
            _canvas.Paint += (s, e) => DrawPart(e.Graphics);
            _canvas.MouseClick += Canvas_MouseClick;
            _canvas.Resize += (s, e) => _canvas.Invalidate();
            _tree.NodeMouseClick += Tree_NodeMouseClick;
            _app.Changed += (s, e) => QueueRefresh();
            RefreshAll();
        }

        void QueueRefresh()
        {
            if (!IsHandleCreated || IsDisposed) { return; }
            if (_refreshQueued) return;
            _refreshQueued = true;
            BeginInvoke(new Action(() => { _refreshQueued = false; RefreshAll(); }));
        }

        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); RefreshAll(); }

        public void RefreshAll()
        {
            SDocument doc = (SDocument)_app.ActiveDocument;
            Text = "Autodesk Inventor (stand-in)" + (doc == null ? "" : " - " + doc.DisplayName);
            BuildRibbon(doc);
            BuildTree(doc as SPartDocument);
            BuildPanes(doc);
            BuildDocks();
            _status.Text = doc == null ? "No document" :
                (_app.FlatEdit ? "Flat pattern" : "Folded model") + (_app.Commands.Running != null ? " - select a hole or punch (Esc ends)" : "");
            _canvas.Invalidate();
        }

        void BuildRibbon(SDocument doc)
        {
            _ribbon.Items.Clear();
            ToolStripComboBox docs = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
            foreach (Document d in _app.DocumentList.List) docs.Items.Add(d);
            docs.SelectedItem = doc;
            docs.SelectedIndexChanged += (s, e) => { if (docs.SelectedItem != _app.ActiveDocument) _app.ActivateDocument((Document)docs.SelectedItem); };
            _ribbon.Items.Add(docs);
            ToolStripButton flat = new ToolStripButton("Flat Pattern") { CheckOnClick = true, Checked = _app.FlatEdit };
            flat.Click += (s, e) => _app.EditFlatPattern(flat.Checked);
            _ribbon.Items.Add(flat);
            // This button stands in for the Esc key, which ends the running command in Inventor.
            ToolStripButton esc = new ToolStripButton("Esc");
            esc.Click += (s, e) => _app.Escape();
            _ribbon.Items.Add(esc);
            string ribbonName = doc == null ? "ZeroDoc" : doc.DocumentType == DocumentTypeEnum.kPartDocumentObject ? "Part" :
                doc.DocumentType == DocumentTypeEnum.kDrawingDocumentObject ? "Drawing" : "Assembly";
            SRibbon ribbon = (SRibbon)_app.UI.RibbonList[ribbonName];
            foreach (SRibbonTab tab in ribbon.Tabs.List)
                foreach (SRibbonPanel panel in tab.Panels.List)
                {
                    if (panel.Controls.Count == 0) continue;
                    _ribbon.Items.Add(new ToolStripSeparator());
                    _ribbon.Items.Add(new ToolStripLabel(tab.DisplayName + " / " + panel.DisplayName + ":"));
                    foreach (SCommandControl c in panel.Controls.List)
                    {
                        ButtonDefinition def = c.Definition;
                        ToolStripButton b = new ToolStripButton(def.DisplayName) { Enabled = def.Enabled, Tag = def.InternalName };
                        b.Click += (s, e) => _app.PressButton(def.InternalName);
                        _ribbon.Items.Add(b);
                    }
                }
        }

        void BuildTree(SPartDocument part)
        {
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            if (part != null)
            {
                TreeNode root = _tree.Nodes.Add(part.DisplayName);
                foreach (PartFeature f in part.Definition.FeatureList.List)
                {
                    // The trailing asterisk marks a feature that carries attribute sets, a mark
                    // Inventor's model browser does not show.
                    TreeNode n = root.Nodes.Add(f.Name + (f.AttributeSets.Count > 0 ? " *" : ""));
                    n.Tag = f;
                    int i = 1;
                    foreach (Face face in f.Faces) n.Nodes.Add("Face " + i++).Tag = face;
                }
                root.Expand();
                ContextMenuStrip menu = new ContextMenuStrip();
                menu.Items.Add("Delete", null, (s, e) => { PartFeature f = _tree.SelectedNode == null ? null : _tree.SelectedNode.Tag as PartFeature; if (f != null) _app.DeleteFeature(f.Name); });
                menu.Items.Add("Edit", null, (s, e) => { PartFeature f = _tree.SelectedNode == null ? null : _tree.SelectedNode.Tag as PartFeature; if (f != null) _app.EditFeature(f.Name); });
                _tree.ContextMenuStrip = menu;
            }
            _tree.EndUpdate();
        }

        void Tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            _tree.SelectedNode = e.Node;
            if (e.Button != MouseButtons.Left || e.Node.Tag == null) return;
            Face face = e.Node.Tag as Face;
            SPartDocument part = _app.ActiveDocument as SPartDocument;
            if (face != null && _app.FlatEdit && part != null) face = (Face)part.Definition.Flat.GetFlatPatternEntity(face) ?? face;
            _app.Select(face ?? e.Node.Tag);
        }

        static void Host(TabControl tabs, string title, object control)
        {
            Control c = control as Control;
            TabPage page = new TabPage(title);
            if (c != null && !c.IsDisposed)
            {
                if (c.Parent != null) c.Parent.Controls.Remove(c);
                c.Dock = DockStyle.Fill;
                page.Controls.Add(c);
            }
            tabs.TabPages.Add(page);
        }

        void BuildPanes(SDocument doc)
        {
            _panes.TabPages.Clear();
            if (doc == null) return;
            foreach (SBrowserPane pane in doc.Panes.List)
                if (pane.Control != null) Host(_panes, pane.Name, pane.Control);
            SBrowserPane active = (SBrowserPane)doc.Panes.ActivePane;
            foreach (TabPage p in _panes.TabPages) if (p.Text == active.Name) _panes.SelectedTab = p;
        }

        void BuildDocks()
        {
            _docks.TabPages.Clear();
            foreach (SDockableWindow w in _app.UI.Windows.List)
                if (w.Visible) Host(_docks, w.Title, w.Control);
            _docks.Visible = _docks.TabPages.Count > 0;
        }

        // Top view of the flat pattern, in centimetres, fitted to the canvas.
        RectangleF _range;
        float _scale;

        PointF ToScreen(double x, double y)
        {
            return new PointF((float)(20 + (x - _range.Left) * _scale), (float)(_canvas.Height - 20 - (y - _range.Top) * _scale));
        }

        void DrawPart(Graphics g)
        {
            SPartDocument part = _app.ActiveDocument as SPartDocument;
            if (part == null)
            {
                if (_app.ActiveDocument != null) g.DrawString(_app.ActiveDocument.DisplayName, Font, Brushes.Black, 20, 20);
                return;
            }
            SFlatPattern flat = part.Definition.Flat;
            List<SPoint> pts = new List<SPoint>();
            foreach (SEdgeLoop loop in flat.Top.Loops) foreach (SEdge e in loop.EdgeList) pts.AddRange(e.Sample());
            if (pts.Count == 0) return;
            Box box = SBox.Of(pts);
            _range = new RectangleF((float)box.MinPoint.X, (float)box.MinPoint.Y, (float)(box.MaxPoint.X - box.MinPoint.X), (float)(box.MaxPoint.Y - box.MinPoint.Y));
            _scale = Math.Min((_canvas.Width - 40) / Math.Max(_range.Width, 0.01f), (_canvas.Height - 40) / Math.Max(_range.Height, 0.01f));
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            foreach (SEdgeLoop loop in flat.Top.Loops)
                foreach (SEdge e in loop.EdgeList)
                    g.DrawLines(loop.IsOuterEdgeLoop ? Pens.Black : Pens.DarkBlue, e.Sample().Select(p => ToScreen(p.X, p.Y)).ToArray());
            using (Pen dash = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                foreach (SFlatBendResult b in flat.Bends.List)
                    if (!b.IsOnBottomFace) g.DrawLines(dash, ((SEdge)b.Edge).Sample().Select(p => ToScreen(p.X, p.Y)).ToArray());
            foreach (PartFeature f in part.Definition.FeatureList.List)
            {
                SHoleFeature h = f as SHoleFeature;
                SPunchFeature p = f as SPunchFeature;
                ObjectCollection centers = h != null ? h.HoleCenterPoints : p != null ? p.PunchCenterPoints : null;
                if (centers == null) continue;
                foreach (SketchPoint c in centers)
                {
                    PointF s = ToScreen(c.Geometry.X, c.Geometry.Y);
                    g.DrawString(f.Name, Font, Brushes.DimGray, s.X + 4, s.Y + 4);
                }
            }
            // Client graphics are drawn only as filled outlines in the XY plane, with Z and the
            // extrusion ignored, while Inventor renders them in 3D.
            SClientGraphicsCollection graphics = _app.FlatEdit ? flat.Graphics : part.Definition.Graphics;
            foreach (SClientGraphics cg in graphics.List)
                foreach (SGraphicsNode node in cg.List)
                    foreach (SSurfaceGraphics sg in node.List.OfType<SSurfaceGraphics>())
                    {
                        Inventor.Color c = sg.Color;
                        Color color = c == null ? Color.FromArgb(128, Color.Gray) : Color.FromArgb((int)(255 * c.Opacity), c.Red, c.Green, c.Blue);
                        using (Brush brush = new SolidBrush(color))
                            foreach (List<SPoint> loop in sg.Body.Loops)
                                if (loop.Count > 2) g.FillPolygon(brush, loop.Select(q => ToScreen(q.X, q.Y)).ToArray());
                    }
            g.DrawString((_app.FlatEdit ? "Flat pattern" : "Folded model, shown as its flat pattern") + " - thickness " +
                part.Definition.Thickness.Value + " cm", Font, Brushes.Black, 4, 4);
        }

        /// <summary>
        /// Only hole and punch centres can be picked, by falling within the feature's radius, and
        /// the hit selects that feature's face by its 1-based index; Inventor's picking works on
        /// any displayed geometry.
        /// </summary>
        void Canvas_MouseClick(object sender, MouseEventArgs e)
        {
            SPartDocument part = _app.ActiveDocument as SPartDocument;
            if (part == null || _scale <= 0) return;
            double x = (e.X - 20) / _scale + _range.Left, y = (_canvas.Height - 20 - e.Y) / _scale + _range.Top;
            foreach (PartFeature f in part.Definition.FeatureList.List)
            {
                SHoleFeature h = f as SHoleFeature;
                SPunchFeature p = f as SPunchFeature;
                if (h == null && p == null) continue;
                double r = h != null ? h.Radius : p.Radius;
                int i = 1;
                foreach (SketchPoint c in (h != null ? h.HoleCenterPoints : p.PunchCenterPoints))
                {
                    if (Math.Sqrt((c.Geometry.X - x) * (c.Geometry.X - x) + (c.Geometry.Y - y) * (c.Geometry.Y - y)) <= r)
                    {
                        _app.SelectFeatureFace(f.Name, i);
                        return;
                    }
                    i++;
                }
            }
        }
    }
}
