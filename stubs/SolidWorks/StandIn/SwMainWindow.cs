// Stands in for the SolidWorks main window, plainly: the documents, the FeatureManager tree
// (features, sub-features, faces, edges, notes) to pick from, the CommandManager tab and menu
// with the add-ins' command items, the graphics view (with the temporary bodies add-ins display)
// and the control tabs add-ins put beside it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolidWorks.Interop.swconst;

namespace SolidWorksStandIn
{
    public class SwMainWindow : Form
    {
        public readonly SwApp App;
        private readonly MenuStrip menu = new MenuStrip();
        private readonly ToolStrip commandBar = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly TabPage modelPage = new TabPage(SwModelViewManager.ModelTab);
        private readonly ViewPanel view = new ViewPanel { Dock = DockStyle.Fill, BackColor = Color.White };
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ToolStripMenuItem windowMenu = new ToolStripMenuItem("&Window");
        private readonly List<ToolStripMenuItem> addinMenus = new List<ToolStripMenuItem>();
        private readonly SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
        private SwModelDoc shownDoc;
        private bool refreshPending, syncingTabs;
        private double[] lastClick;

        public SwMainWindow(SwApp app)
        {
            App = app;
            Text = "SolidWorks (stand-in)";
            Size = new Size(1150, 720);

            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&Open...", null, (s, e) => Guard(OpenFile));
            file.DropDownItems.Add("New &Part", null, (s, e) => Guard(() => App.NewDocument((int)swDocumentTypes_e.swDocPART)));
            file.DropDownItems.Add("New &Drawing", null, (s, e) => Guard(() => App.NewDocument((int)swDocumentTypes_e.swDocDRAWING)));
            file.DropDownItems.Add("New &Assembly", null, (s, e) => Guard(() => App.NewDocument((int)swDocumentTypes_e.swDocASSEMBLY)));
            file.DropDownItems.Add("&Close", null, (s, e) => Guard(() => { if (App.Active != null) App.CloseDoc(App.Active); }));
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            ToolStripMenuItem feature = new ToolStripMenuItem("F&eature");
            feature.DropDownItems.Add("&Rename...", null, (s, e) => Guard(RenameSelected));
            feature.DropDownItems.Add("&Delete", null, (s, e) => Guard(() => App.Active.UserDeleteSelection()));
            feature.DropDownItems.Add("&Suppress / Unsuppress", null, (s, e) => Guard(SuppressSelected));
            feature.DropDownItems.Add("&Flatten / Fold", null, (s, e) => Guard(ToggleFlat));
            feature.DropDownItems.Add("Insert &Forming Tool...", null, (s, e) => Guard(InsertFormingTool));
            feature.DropDownItems.Add("Insert &Hole", null, (s, e) => Guard(() => { double[] p = ClickPoint(); Part().UserInsertHole(p[0], p[1], 8); }));
            menu.Items.Add(file);
            menu.Items.Add(feature);
            menu.Items.Add(windowMenu);

            modelPage.Controls.Add(view);
            tabs.TabPages.Add(modelPage);
            tabs.SelectedIndexChanged += (s, e) => Guard(TabSelected);
            split.Panel1.Controls.Add(tree);
            split.Panel2.Controls.Add(tabs);
            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(status);
            Controls.Add(split);
            Controls.Add(commandBar);
            Controls.Add(menu);
            Controls.Add(statusStrip);
            MainMenuStrip = menu;

            tree.NodeMouseClick += (s, e) => Guard(() => { if (e.Node.Tag != null) App.Active.UserSelect(e.Node.Tag, ModifierKeys == Keys.Control); });
            view.Paint += (s, e) => DrawView(e.Graphics);
            view.Resize += (s, e) => { FitView(); view.Invalidate(); };
            view.MouseMove += (s, e) => Guard(() => { if (App.Active != null) App.Active.View.UserMouseMove(e.X, e.Y); });
            view.MouseClick += (s, e) => Guard(() => ViewClick(e.X, e.Y));
            App.Changed += (s, e) => ScheduleRefresh();
            Load += (s, e) => { split.SplitterDistance = 300; RefreshAll(); };
            FormClosing += (s, e) => App.UnloadAddins();
        }

        private SwPartDoc Part()
        {
            SwPartDoc part = App.Active as SwPartDoc;
            if (part == null) throw new InvalidOperationException("The active document is not a part");
            return part;
        }

        private void Guard(Action action)
        {
            try { action(); }
            catch (Exception ex) { App.Report(ex.GetType().Name + ": " + ex.Message); }
        }

        private void ScheduleRefresh()
        {
            if (refreshPending || !IsHandleCreated || IsDisposed) return;
            refreshPending = true;
            BeginInvoke((Action)(() => { refreshPending = false; RefreshAll(); }));
        }

        /// <summary>Shows the present state: documents, commands, tree, tabs, view, last message.</summary>
        public void RefreshAll()
        {
            if (shownDoc != App.Active)
            {
                if (shownDoc != null) { shownDoc.Changed -= DocChanged; shownDoc.View.Control = null; }
                shownDoc = App.Active;
                if (shownDoc != null) { shownDoc.Changed += DocChanged; shownDoc.View.Control = view; FitView(); }
            }
            Text = "SolidWorks (stand-in)" + (shownDoc == null ? "" : " - " + shownDoc.Title);
            windowMenu.DropDownItems.Clear();
            foreach (SwModelDoc d in App.DocumentList)
            {
                SwModelDoc doc = d;
                ToolStripMenuItem mi = new ToolStripMenuItem(doc.Title, null, (s, e) => Guard(() => App.Activate(doc))) { Checked = doc == App.Active };
                windowMenu.DropDownItems.Add(mi);
            }
            BuildCommands();
            BuildTree();
            SyncTabs();
            view.Invalidate();
            status.Text = App.Messages.Count > 0 ? App.Messages[App.Messages.Count - 1] : "Ready";
        }

        private void DocChanged(object sender, EventArgs e) { ScheduleRefresh(); }

        // ---- commands: the CommandManager tab for the active document type and the add-in menus
        private void BuildCommands()
        {
            commandBar.Items.Clear();
            foreach (ToolStripMenuItem m in addinMenus) menu.Items.Remove(m);
            addinMenus.Clear();
            int docType = App.Active == null ? -1 : App.Active.DocType;
            foreach (SwCommandManager mgr in App.CommandManagers.Values)
            {
                foreach (SwCommandTab tab in mgr.CommandTabs.Where(t => t.DocumentType == docType))
                {
                    commandBar.Items.Add(new ToolStripLabel(tab.Name + ":") { Font = new Font(commandBar.Font, FontStyle.Bold) });
                    foreach (SwCommandItem item in tab.Items) commandBar.Items.Add(CommandButton(item));
                    commandBar.Items.Add(new ToolStripSeparator());
                }
                if (docType == -1)
                    foreach (SwCommandGroup g in mgr.Groups.Where(g => g.Activated && g.HasToolbar))
                        foreach (SwCommandItem item in g.Items) commandBar.Items.Add(CommandButton(item));
                foreach (SwCommandGroup g in mgr.Groups.Where(g => g.Activated && g.HasMenu))
                {
                    ToolStripMenuItem gm = new ToolStripMenuItem(g.Title) { ToolTipText = g.ToolTip };
                    foreach (SwCommandItem item in g.Items)
                    {
                        SwCommandItem it = item;
                        gm.DropDownItems.Add(new ToolStripMenuItem(it.Name, null, (s, e) => RunCommand(it.Name)) { Tag = it, ToolTipText = it.ToolTip });
                    }
                    addinMenus.Add(gm);
                    menu.Items.Insert(menu.Items.Count - 1, gm);
                }
            }
            UpdateEnabled();
        }

        private ToolStripButton CommandButton(SwCommandItem item)
        {
            return new ToolStripButton(item.Name, null, (s, e) => RunCommand(item.Name)) { Tag = item, ToolTipText = item.Hint, DisplayStyle = ToolStripItemDisplayStyle.Text };
        }

        private void RunCommand(string name)
        {
            Guard(() => App.RunCommand(name));
            RefreshAll();
        }

        private void UpdateEnabled()
        {
            IEnumerable<ToolStripItem> items = commandBar.Items.Cast<ToolStripItem>()
                .Concat(addinMenus.SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()));
            foreach (ToolStripItem b in items)
            {
                SwCommandItem item = b.Tag as SwCommandItem;
                if (item == null) continue;
                try { b.Enabled = item.IsEnabled(); }
                catch (Exception) { b.Enabled = false; }
            }
        }

        // ---- FeatureManager tree
        private void BuildTree()
        {
            tree.BeginUpdate();
            tree.Nodes.Clear();
            if (App.Active != null)
            {
                TreeNode root = tree.Nodes.Add(App.Active.Title);
                foreach (SwFeature f in App.Active.FeatureList) root.Nodes.Add(FeatureNode(f));
                TreeNode notes = root.Nodes.Add("Annotations");
                foreach (SwAnnotation a in App.Active.AnnotationList)
                    notes.Nodes.Add(new TreeNode(a.GetName() + ": " + a.Note.Text + (a.Visible == (int)swAnnotationVisibilityState_e.swAnnotationVisible ? "" : " (hidden)")) { Tag = a.Note });
                root.Expand();
                notes.Expand();
            }
            tree.EndUpdate();
        }

        private TreeNode FeatureNode(SwFeature f)
        {
            TreeNode n = new TreeNode(f.Name + " [" + f.GetTypeName2() + "]" + (f.Suppressed ? " (suppressed)" : "")) { Tag = f };
            if (App.Active.SelectionList.SelectedObjects.Contains(f)) n.NodeFont = new Font(tree.Font, FontStyle.Bold);
            foreach (SwFeature sub in f.SubFeatures) n.Nodes.Add(FeatureNode(sub));
            foreach (SwFace face in f.Faces)
            {
                TreeNode fn = n.Nodes.Add("Face: " + face.Label);
                fn.Tag = face;
                foreach (SwEdge e in face.Edges) fn.Nodes.Add(new TreeNode("Edge: " + e.Label) { Tag = e });
            }
            if (f.SubFeatures.Any(s => s.GetTypeName2() == "Attribute")) n.Expand();
            return n;
        }

        // ---- tabs beside the model view
        private void SyncTabs()
        {
            syncingTabs = true;
            try
            {
                List<KeyValuePair<string, Control>> wanted = App.Active == null ? new List<KeyValuePair<string, Control>>() : App.Active.ViewManager.Tabs;
                foreach (TabPage p in tabs.TabPages.Cast<TabPage>().Where(p => p != modelPage && !wanted.Any(w => p.Controls.Contains(w.Value))).ToList())
                {
                    tabs.TabPages.Remove(p);
                    p.Controls.Clear();
                    p.Dispose();
                }
                foreach (KeyValuePair<string, Control> w in wanted)
                    if (!tabs.TabPages.Cast<TabPage>().Any(p => p.Controls.Contains(w.Value)))
                    {
                        TabPage page = new TabPage(w.Key) { Tag = w.Key };
                        w.Value.Dock = DockStyle.Fill;
                        page.Controls.Add(w.Value);
                        tabs.TabPages.Add(page);
                    }
                string active = App.Active == null ? SwModelViewManager.ModelTab : App.Active.ViewManager.ActiveTab;
                TabPage sel = tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Text == active) ?? modelPage;
                if (tabs.SelectedTab != sel) tabs.SelectedTab = sel;
            }
            finally { syncingTabs = false; }
        }

        private void TabSelected()
        {
            if (!syncingTabs && App.Active != null && tabs.SelectedTab != null)
                App.Active.ViewManager.ActivateControlTab(tabs.SelectedTab.Text);
        }

        // ---- graphics view: the sheet seen from above
        private void FitView()
        {
            SwPartDoc part = App.Active as SwPartDoc;
            if (part == null || part.Width <= 0 || view.Width < 50) return;
            double s = Math.Min((view.Width - 80) / part.Width, (view.Height - 80) / part.Height);
            part.View.Scale = s;
            part.View.OffsetX = 40;
            part.View.OffsetY = view.Height - 40;
        }

        private PointF Px(SwModelView v, double x, double y)
        {
            return new PointF((float)(v.Scale * x + v.OffsetX), (float)(-v.Scale * y + v.OffsetY));
        }

        private void DrawView(Graphics g)
        {
            SwModelDoc doc = App.Active;
            if (doc == null) { g.DrawString("No document open (File > Open)", Font, Brushes.Gray, 10, 10); return; }
            SwPartDoc part = doc as SwPartDoc;
            if (part == null) { g.DrawString(doc.Title, Font, Brushes.Gray, 10, 10); return; }
            SwModelView v = part.View;
            HashSet<object> sel = new HashSet<object>(part.SelectionList.SelectedObjects);
            foreach (SwFace face in part.AllFeatures().Where(f => !f.Suppressed).SelectMany(f => f.Faces))
            {
                bool selected = sel.Contains(face) || sel.Contains(face.Feature);
                Pen pen = selected ? new Pen(Color.Red, 2) : Pens.DimGray;
                if (face.Cylinder)
                {
                    PointF c = Px(v, face.Center[0], face.Center[1]);
                    float r = (float)(face.Radius * v.Scale);
                    g.DrawEllipse(pen, c.X - r, c.Y - r, 2 * r, 2 * r);
                }
                else if (face.NormalVector[2] > 0)
                {
                    PointF a = Px(v, face.Min[0], face.Max[1]), b = Px(v, face.Max[0], face.Min[1]);
                    if (face.Feature.GetTypeName2() != "SMBaseFlange") g.FillRectangle(Brushes.Gainsboro, a.X, a.Y, b.X - a.X, b.Y - a.Y);
                    g.DrawRectangle(pen, a.X, a.Y, b.X - a.X, b.Y - a.Y);
                }
            }
            foreach (SwFeature f in part.AllFeatures().Where(f => f.Faces.Count > 0 && f.GetTypeName2() != "SMBaseFlange"))
            {
                PointF p = Px(v, f.Faces[0].Max[0], f.Faces[0].Max[1]);
                g.DrawString(f.Name, Font, Brushes.Gray, p.X + 2, p.Y - 14);
            }
            // Temporary bodies: their loops in the body's colour (a COLORREF), shaded as transparent as set.
            foreach (SwBody b in part.DisplayedBodies)
                using (GraphicsPath path = new GraphicsPath(FillMode.Alternate))
                {
                    foreach (List<double[]> loop in b.Outline()) path.AddPolygon(loop.Select(p => Px(v, p[0], p[1])).ToArray());
                    Color c = Color.FromArgb(b.Color & 0xFF, (b.Color >> 8) & 0xFF, (b.Color >> 16) & 0xFF);
                    if (!b.WireFrame)
                        using (Brush fill = new SolidBrush(Color.FromArgb((int)(255 * (1 - Math.Min(Math.Max(b.Transparency, 0), 1))), c))) g.FillPath(fill, path);
                    using (Pen pen = new Pen(c, 1.5f)) g.DrawPath(pen, path);
                }
            foreach (SwAnnotation a in part.AnnotationList.Where(a => a.Visible == (int)swAnnotationVisibilityState_e.swAnnotationVisible))
            {
                PointF p = Px(v, a.Position[0], a.Position[1]);
                Brush brush = sel.Contains(a.Note) ? Brushes.Red : Brushes.Blue;
                g.FillEllipse(brush, p.X - 2, p.Y - 2, 4, 4);
                g.DrawLine(Pens.Blue, p, new PointF(p.X + 18, p.Y - 18));
                g.DrawString(a.Note.Text, Font, brush, p.X + 20, p.Y - 28);
            }
            g.DrawString(string.Format("{0}: {1:0.#} x {2:0.#} mm, t = {3:0.##} mm", part.Title, part.Width * 1000, part.Height * 1000, part.Thickness * 1000), Font, Brushes.Black, 8, 8);
        }

        private void ViewClick(int x, int y)
        {
            SwPartDoc part = App.Active as SwPartDoc;
            if (part == null) return;
            double[] p = part.View.ToModel(x, y);
            lastClick = new[] { p[0] * 1000, p[1] * 1000 };
            part.View.UserMouseClick(x, y);
            double tol = 4 / part.View.Scale;
            List<SwFace> faces = part.AllFeatures().Where(f => !f.Suppressed).SelectMany(f => f.Faces).ToList();
            SwFace hit = faces.FirstOrDefault(f => f.Cylinder && Math.Abs(Math.Sqrt(Math.Pow(p[0] - f.Center[0], 2) + Math.Pow(p[1] - f.Center[1], 2)) - f.Radius) <= tol)
                ?? faces.FirstOrDefault(f => !f.Cylinder && f.NormalVector[2] > 0 && f.Feature.GetTypeName2() != "SMBaseFlange" && Inside(f, p))
                ?? faces.FirstOrDefault(f => !f.Cylinder && f.NormalVector[2] > 0 && Inside(f, p));
            if (hit == null) part.UserClearSelection();
            else part.UserSelect(hit, ModifierKeys == Keys.Control);
        }

        private static bool Inside(SwFace f, double[] p)
        {
            return p[0] >= f.Min[0] && p[0] <= f.Max[0] && p[1] >= f.Min[1] && p[1] <= f.Max[1];
        }

        private double[] ClickPoint()
        {
            SwPartDoc part = Part();
            return lastClick ?? new[] { part.Width * 500, part.Height * 500 };
        }

        // ---- menu actions
        private void OpenFile()
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = "SolidWorks documents|*.sldprt;*.slddrw;*.sldasm" })
                if (dlg.ShowDialog(this) == DialogResult.OK) App.OpenDoc(dlg.FileName);
        }

        private SwFeature SelectedFeature()
        {
            SwFeature f = App.Active.SelectionList.SelectedObjects.OfType<SwFeature>().FirstOrDefault();
            if (f == null) throw new InvalidOperationException("Select a feature first");
            return f;
        }

        private void RenameSelected()
        {
            SwFeature f = SelectedFeature();
            string name = Prompt("Rename feature", f.Name);
            if (!string.IsNullOrEmpty(name) && name != f.Name) Part().UserRenameFeature(f.Name, name);
        }

        private void SuppressSelected()
        {
            SwFeature f = SelectedFeature();
            Part().UserSuppressFeature(f.Name, !f.Suppressed);
        }

        private void ToggleFlat()
        {
            SwFeature flat = Part().FeatureList.FirstOrDefault(f => f.GetTypeName2() == "FlatPattern");
            if (flat != null) Part().UserSuppressFeature(flat.Name, !flat.Suppressed);
        }

        private void InsertFormingTool()
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = "Forming tools|*.sldftp|All files|*.*" })
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    double[] p = ClickPoint();
                    Part().UserInsertFormingTool(dlg.FileName, p[0], p[1]);
                }
        }

        private string Prompt(string title, string value)
        {
            using (Form f = new Form { Text = title, Size = new Size(320, 110), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                TextBox box = new TextBox { Text = value, Location = new Point(10, 10), Width = 285 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(220, 40) };
                f.Controls.Add(box);
                f.Controls.Add(ok);
                f.AcceptButton = ok;
                return f.ShowDialog(this) == DialogResult.OK ? box.Text : null;
            }
        }

        private class ViewPanel : Panel
        {
            public ViewPanel() { DoubleBuffered = true; }
        }
    }
}
