using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Inventor;

using Color = System.Drawing.Color;

namespace PRIRALIA.InvAddIn.Browser
{
    /// <summary>
    /// The "FenvilinCAM Manager": a tree of the document's hole and punch features, each with the
    /// SP tools assigned to it. It lives in a browser pane or, undocked, in FenvilinCAMControl.
    /// Feature nodes are named after the feature and tagged with it; tool nodes are named after the
    /// CAM attribute set and tagged "PRIRALIA-ToolName".
    /// </summary>
    [System.Runtime.InteropServices.ProgId("PRIRALIA.InvAddIn.Browser.BrowserControl")]
    public class BrowserControl : UserControl
    {
        #region "Events"

        /// <summary>
        /// A feature node's name and the CAM attribute set name of its tool node.
        /// </summary>
        public class NodeEventArgs : EventArgs
        {
            private string _nodeName;
            private string _camName;

            public NodeEventArgs(string NodeName, string CAMName)
            {
                _nodeName = NodeName;
                _camName = CAMName;
            }

            public string NodeName
            {
                get { return _nodeName; }
            }

            public string CAMName
            {
                get { return _camName; }
            }
        }

        public class SelectNodeEventArgs : NodeEventArgs
        {
            public SelectNodeEventArgs(string NodeName, string CAMName) : base(NodeName, CAMName) { }
        }

        public class DeleteNodeEventArgs : NodeEventArgs
        {
            public DeleteNodeEventArgs(string NodeName, string CAMName) : base(NodeName, CAMName) { }
        }

        /// <summary>
        /// DockStatus true asks to float the browser in its own form, false to dock it back into a
        /// browser pane.
        /// </summary>
        public class DockControlEventArgs : EventArgs
        {
            private bool _dockStatus;

            public DockControlEventArgs(bool dockStatus)
            {
                _dockStatus = dockStatus;
            }

            public bool DockStatus
            {
                get { return _dockStatus; }
            }
        }

        public class CloseControlEventArgs : EventArgs
        {
        }

        public delegate void SelectNodeHandler(object o, SelectNodeEventArgs e);
        public delegate void DeleteNodeHandler(object o, DeleteNodeEventArgs e);
        public delegate void DockControlHandler(object o, DockControlEventArgs e);
        public delegate void CloseControlHandler(object o, CloseControlEventArgs e);

        public event SelectNodeHandler SelecteNodeEvent;
        public event DeleteNodeHandler DeleteNodeEvent;
        public event DockControlHandler DockControlEvent;
        public event CloseControlHandler CloseControlEvent;

        #endregion

        #region "Fields"

        protected Document _document;
        protected ContextMenuStrip _ctxMenu;

        private MultiSelectTreeView _treeView;
        private ToolStrip _toolStrip;
        private ToolStripButton _dockButton;
        private ToolStripButton _closeButton;
        private bool _isFloating = false;

        #endregion

        public BrowserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The ProgID of the browser control the host creates in the pane for this document.
        /// </summary>
        public static string GetProgId(Document document)
        {
            if (document is PartDocument)
                return "PRIRALIA.InvAddIn.Browser.PartBrowserControl";
            return "PRIRALIA.InvAddIn.Browser.BrowserControl";
        }

        public MultiSelectTreeView TreeView
        {
            get { return _treeView; }
        }

        /// <summary>
        /// Set by the floating form; the dock button then docks the browser back instead of
        /// floating it.
        /// </summary>
        internal bool IsFloating
        {
            get { return _isFloating; }
            set
            {
                _isFloating = value;
                _dockButton.Text = _isFloating ? "Dock" : "Float";
            }
        }

        public virtual void Initialize(Document document)
        {
            _document = document;

            _treeView.ContextMenuStrip = _ctxMenu;
            _treeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(TreeView_NodeMouseClick);

            RefreshTreeView();
        }

        protected virtual void TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        protected void OnSelectNode(TreeNode node, SelectNodeEventArgs e)
        {
            if (SelecteNodeEvent != null)
                SelecteNodeEvent(node, e);
        }

        protected void OnDelete(TreeNode node, DeleteNodeEventArgs e)
        {
            if (DeleteNodeEvent != null)
                DeleteNodeEvent(node, e);
        }

        /// <summary>
        /// Rebuilds the tree from the tool attribute sets that the document's hole and punch
        /// features carry.
        /// </summary>
        public void RefreshTreeView()
        {
            _treeView.BeginUpdate();
            _treeView.ClearSelection();
            _treeView.Nodes.Clear();

            GetRootNode();

            PartDocument partDocument = _document as PartDocument;
            if (partDocument != null)
            {
                foreach (PartFeature feature in partDocument.ComponentDefinition.Features)
                {
                    if (feature.Type != ObjectTypeEnum.kHoleFeatureObject && feature.Type != ObjectTypeEnum.kPunchToolFeatureObject)
                        continue;

                    foreach (AttributeSet attrSet in feature.AttributeSets)
                    {
                        if (!attrSet.Name.Contains("fcpCAMAttribute-"))
                            continue;

                        Inventor.Attribute toolName = attrSet["SPToolName"];
                        if (toolName != null)
                            AddCAMAttributeNode(attrSet.Name, toolName.Value.ToString(), feature);
                    }
                }
            }

            _treeView.EndUpdate();
        }

        /// <summary>
        /// Adds the tool node under the feature's node, which is made when the feature has none yet.
        /// </summary>
        public void AddCAMAttributeNode(string camName, string toolName, PartFeature feature)
        {
            TreeNode rootNode = GetRootNode();

            TreeNode featureNode = rootNode.Nodes[feature.Name];
            if (featureNode == null)
            {
                featureNode = rootNode.Nodes.Add(feature.Name, feature.Name);
                featureNode.Tag = feature;
            }

            TreeNode toolNode = featureNode.Nodes.Add(camName, toolName);
            toolNode.Tag = "PRIRALIA-ToolName";

            featureNode.Expand();
            rootNode.Expand();
        }

        private TreeNode GetRootNode()
        {
            if (_treeView.Nodes.Count == 0)
            {
                string name = (_document != null) ? _document.DisplayName : "FenvilinCAM Manager";
                _treeView.Nodes.Add(name, name);
            }
            return _treeView.Nodes[0];
        }

        private void DockButton_Click(object sender, EventArgs e)
        {
            if (DockControlEvent != null)
                DockControlEvent(this, new DockControlEventArgs(!_isFloating));
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            if (CloseControlEvent != null)
                CloseControlEvent(this, new CloseControlEventArgs());
        }

        #region "component"

        void InitializeComponent()
        {
            this._treeView = new MultiSelectTreeView();
            this._toolStrip = new ToolStrip();
            this._dockButton = new ToolStripButton();
            this._closeButton = new ToolStripButton();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();

            this._dockButton.Text = "Float";
            this._dockButton.Click += new EventHandler(DockButton_Click);
            this._closeButton.Text = "Close";
            this._closeButton.Click += new EventHandler(CloseButton_Click);

            this._toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this._toolStrip.Items.Add(this._dockButton);
            this._toolStrip.Items.Add(this._closeButton);
            this._toolStrip.Dock = DockStyle.Top;

            this._treeView.Dock = DockStyle.Fill;
            this._treeView.HideSelection = false;

            this.Controls.Add(this._treeView);
            this.Controls.Add(this._toolStrip);
            this.Name = "BrowserControl";
            this.Size = new Size(250, 400);

            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    /// <summary>
    /// A TreeView in which several nodes can be selected: a click selects one node, Ctrl+click
    /// adds or removes a node. Selected nodes are shown highlighted.
    /// </summary>
    public class MultiSelectTreeView : System.Windows.Forms.TreeView
    {
        private List<TreeNode> _selectedNodes = new List<TreeNode>();

        /// <summary>
        /// A copy of the selection, so callers may remove nodes while walking it.
        /// </summary>
        public List<TreeNode> SelectedNodes
        {
            get { return new List<TreeNode>(_selectedNodes); }
        }

        public bool IsNodeSelected(TreeNode node)
        {
            return _selectedNodes.Contains(node);
        }

        public void ClearSelection()
        {
            foreach (TreeNode node in _selectedNodes)
                Highlight(node, false);
            _selectedNodes.Clear();
        }

        /// <summary>
        /// Selects or unselects the node; without keepOthers the rest of the selection is cleared.
        /// </summary>
        public void SetSelected(TreeNode node, bool selected, bool keepOthers)
        {
            if (!keepOthers)
                ClearSelection();

            if (selected && !_selectedNodes.Contains(node))
                _selectedNodes.Add(node);
            else if (!selected)
                _selectedNodes.Remove(node);

            Highlight(node, selected);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    SetSelected(e.Node, !IsNodeSelected(e.Node), true);
                else
                    SetSelected(e.Node, true, false);
            }
            base.OnNodeMouseClick(e);
        }

        /// <summary>
        /// The tree's own single selection is not used; the highlight shows the selection.
        /// </summary>
        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
            base.OnBeforeSelect(e);
        }

        private void Highlight(TreeNode node, bool selected)
        {
            node.BackColor = selected ? SystemColors.Highlight : Color.Empty;
            node.ForeColor = selected ? SystemColors.HighlightText : Color.Empty;
        }
    }
}
