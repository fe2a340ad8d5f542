/*
 * Specializes the browser tree for part documents. Initialize stores the document, builds a
 * context menu whose Delete item uses the Delete key, hooks the tree's KeyDown, and only then runs
 * the base initialization. A right-click moves the selection onto the clicked node before
 * OnSelectNode is raised, so menu actions work on that node. Delete walks the selected nodes and
 * raises OnDelete for each tool node, or for each child of a group node, before removing it from
 * the tree. Listeners therefore get parent and node names while both are still attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Inventor;
using PRIRALIA.InvAddIn.Browser;

namespace PRIRALIA.InvAddIn.Browser
{
    public class PartBrowserControl : BrowserControl
    {
        private PartDocument _PartDocument;
        private System.ComponentModel.IContainer components;

        public PartBrowserControl()
        {
            InitializeComponent();
        }

        public override void Initialize(Document document)
        {
            // The as-cast leaves _PartDocument null when the document is not a part document.
            _PartDocument = document as PartDocument;

            this._ctxMenu = new ContextMenuStrip();

            ToolStripMenuItem deleteMenu = new ToolStripMenuItem();
            deleteMenu.Text = "Delete";
            this._ctxMenu.Items.Add(deleteMenu);
            deleteMenu.ShortcutKeys = Keys.Delete;
            deleteMenu.Click += new EventHandler(Delete);

            this.TreeView.KeyDown += new KeyEventHandler(TreeView_KeyDown);

            // The base call runs after the menu and key hook are in place.
            base.Initialize(document);
        }

        void TreeView_KeyDown(object sender, KeyEventArgs e)
        {
            // The tree handles the Delete key itself, so the key works without opening the menu;
            // Delete ignores its sender and args, so null is passed for both.
            if (e.KeyCode == Keys.Delete)
                Delete(null, null);
        }

        protected override void TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right-click on an unselected node replaces the whole selection with that node,
                // while a right-click inside an existing multi-selection keeps it.
                if (!this.TreeView.IsNodeSelected(e.Node))
                {
                    this.TreeView.ClearSelection();
                    this.TreeView.SetSelected(e.Node, true, false);
                }
            }

            // Only nodes tagged "PRIRALIA-ToolName" report their parent's Name and their own.
            // Every other node sends two empty strings.
            if (e.Node.Tag != null && e.Node.Tag.ToString() == "PRIRALIA-ToolName")
            {
                // A tagged node must have a parent here, since Parent.Name is read without a null
                // check.
                this.OnSelectNode(e.Node, new SelectNodeEventArgs(e.Node.Parent.Name, e.Node.Name));
            }
            else
            {
                this.OnSelectNode(e.Node, new SelectNodeEventArgs("", ""));
            }

        }

        private void UpdateFeaturesFromAsm(Object sender, EventArgs e)
        {
            List<PartFeature> selects = new List<PartFeature>();
            foreach (TreeNode treeNode in this.TreeView.SelectedNodes)
            {
                if (treeNode.Tag is PartFeature)
                {
                    selects.Add(treeNode.Tag as PartFeature);
                }
            }
            // RefreshTreeView is inherited from BrowserControl and rebuilds the tree.
            RefreshTreeView();
        }

        private void Delete(Object sender, EventArgs e)
        {
            TreeNode parentNode;
            foreach (TreeNode treeNode in this.TreeView.SelectedNodes)
            {
                parentNode = treeNode.Parent;
                // Root nodes are never reported or removed.
                if (treeNode.Parent == null)
                    continue;

                if (treeNode.Tag != null && treeNode.Tag.ToString() == "PRIRALIA-ToolName")
                {
                    // OnDelete fires before Remove, so handlers still see the node attached; once
                    // the last tool under a parent is gone, the empty parent is removed as well.
                    this.OnDelete(treeNode, new DeleteNodeEventArgs(parentNode.Name, treeNode.Name));
                    treeNode.Remove();
                    if (parentNode.Nodes.Count == 0)
                        parentNode.Remove();
                }
                else
                {
                    // A copy is walked, because removing a child shifts the live collection.
                    TreeNode[] childTreeNodes = new TreeNode[treeNode.Nodes.Count];
                    treeNode.Nodes.CopyTo(childTreeNodes, 0);
                    foreach (TreeNode childTreeNode in childTreeNodes)
                    {
                        // Each child is reported with the group's Name as parent; the group itself
                        // is then removed without an OnDelete of its own.
                        this.OnDelete(childTreeNode, new DeleteNodeEventArgs(treeNode.Name, childTreeNode.Name));
                        childTreeNode.Remove();
                    }
                    treeNode.Remove();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region "component"

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
    }
}
