/*
 * Exercises tool assignment as a user drives it: pressing Tool Assign, picking a tool in the
 * docked inventory and clicking a feature face. The tests then check attribute sets on the
 * feature, client graphics on the folded and flat models, and the nodes of the add-in's browser
 * pane. Every test gets a fresh Host with plate.ipt open and the add-in active, and keeps that
 * part's DocumentEventHandler from OpenDocs. Helpers count shown graphics and tool outline loops,
 * so display and removal can be compared before and after. Later tests cover deletes, edits, an
 * aborted delete, a second part closing and where a tool lands on a hole.
 */
using System.Windows.Forms;
using Inventor;
using InventorStandIn;
using PRIRALIA.InvAddIn.Browser;
using PRIRALIA.InvAddIn.EventHandling;
using PRIRALIA.SpecialControlLib;
using Xunit;

namespace InvAddIn.Tests
{
    /// <summary>Issue 5: Tool Assign, the FenvilinCAM Manager and Display/Hide, as a user drives them.</summary>
    public class ToolAssignTests : System.IDisposable
    {
        /// <summary>
        /// Parent for the inventory control, which only selects items while it is shown.
        /// </summary>
        private Form _window = new Form();
        /// <summary>
        /// Field initializers run before the constructor body, so plate.ipt is open when the
        /// constructor reads the active document.
        /// </summary>
        private Host _host = new Host(true, Host.Data("plate.ipt"));
        private SPartDocument _part;
        private DocumentEventHandler _handler;
        private SFeature _hole;

        public ToolAssignTests()
        {
            _part = (SPartDocument)_host.App.ActiveDocument;
            // Most asserts read this handler's state: assign mode, the selected tool and the dock
            // window.
            _handler = _host.AddIn.OpenDocs[_part];
            _hole = (SFeature)_part.Definition.FeatureList["Hole1"];
        }

        public void Dispose()
        {
            _window.Dispose();
        }

        private ToolInventory Inventory
        {
            // Read again on each use, because toggling Tool Assign can replace or remove the dock
            // window.
            get { return (ToolInventory)_handler.DockWindow.Control; }
        }

        private BrowserControl Browser
        {
            // The pane is looked up by the ProgId that BrowserControl gives for this part.
            get { return (BrowserControl)_part.BrowserPanes[BrowserControl.GetProgId(_part)].Control; }
        }

        private void PickTool(int index = 0)
        {
            // The docked window shows the inventory on screen; the list picks once shown.
            _window.Controls.Add(Inventory);
            _window.Show();
            ListView tools = (ListView)Inventory.Controls.Find("listViewTools", true)[0];
            tools.Items[index].Selected = true;
            // Pumping messages lets the inventory raise its selected-tool event, which the handler
            // turns into SelectedTool.
            System.Windows.Forms.Application.DoEvents();
        }

        private int Graphics
        {
            // Sums both collections, so zero means no tool graphics remain in either the folded or
            // the flat view.
            get { return _part.Definition.Graphics.Count + _part.Definition.Flat.Graphics.Count; }
        }

        /// <summary>The outline loops of every tool body shown, folded and flat.</summary>
        private int ToolLoops
        {
            get
            {
                int loops = 0;
                // Adds up body loops through graphics, nodes, primitives and surfaces, so a redraw
                // with another shape changes the total even when the graphics count matches.
                foreach (SClientGraphicsCollection graphics in new[] { _part.Definition.Graphics, _part.Definition.Flat.Graphics })
                    foreach (SClientGraphics node in graphics.List)
                        foreach (SGraphicsNode primitives in node.List)
                            foreach (SSurfaceGraphics surface in primitives.List)
                                loops += surface.Body.Loops.Count;
                return loops;
            }
        }

        /// <summary>Tool Assign, a picked tool, then a click on the hole's face.</summary>
        private void AssignToHole(int index = 0)
        {
            _host.App.PressButton("PRIRALIA:ToolAssign");
            PickTool(index);
            _host.App.Select(_hole.FaceList[0]);
        }

        [Fact]
        public void APickedToolIsAssignedToTheSelectedHoleAndListedInTheManager()
        {
            _host.App.PressButton("PRIRALIA:ToolAssign");
            // Tool Assign turns on assign mode and shows the inventory docked at the bottom,
            // loaded from the file Host put in the registry.
            Assert.True(_handler.IsAssignTool);
            Assert.True(_handler.DockWindow.Visible);
            Assert.Equal(DockingStateEnum.kDockBottom, _handler.DockWindow.DockingState);
            Assert.Equal(Host.Data("tools.csv"), Inventory.GetInventoryFilePath);

            PickTool();
            Assert.Equal("RO10", _handler.SelectedTool);
            // After a pick, a tool body origin exists and a command is running, waiting for a
            // face.
            Assert.NotNull(_handler._toolBodyOrigin);
            Assert.NotNull(_host.App.Commands.Running);

            _host.App.Select(_hole.FaceList[0]);

            AttributeSet set = _hole.AttributeSets[1];
            // The set name joins a prefix, the tool name and a counter, as in
            // fcpCAMAttribute-RO10-1 for the first RO10 on the hole.
            Assert.Equal("fcpCAMAttribute-RO10-1", set.Name);
            Assert.Equal("RO10", set["SPToolName"].Value);
            Assert.True(_part.Definition.Graphics.Count > 0);
            Assert.True(_part.Definition.Flat.Graphics.Count > 0);
            // The tree runs root, then feature by name, then one node per tool, named after the
            // attribute set and showing the tool name.
            TreeNode toolNode = Browser.TreeView.Nodes[0].Nodes["Hole1"].Nodes[0];
            Assert.Equal("fcpCAMAttribute-RO10-1", toolNode.Name);
            Assert.Equal("RO10", toolNode.Text);
        }

        [Fact]
        public void APickedSquareToolBecomesAToolBodyToo()
        {
            _host.App.PressButton("PRIRALIA:ToolAssign");
            // Index 2 of the test inventory is SQ12, a square tool, and it gets a tool body just
            // as the round one does.
            PickTool(2);

            Assert.Equal("SQ12", _handler.SelectedTool);
            Assert.NotNull(_handler._toolBodyOrigin);
        }

        [Fact]
        public void AnAssignedFeatureKeepsItsToolWhenSelectedAgain()
        {
            AssignToHole();
            // Selecting the face again while the command still runs must add neither a second set
            // nor a second node.
            _host.App.Select(_hole.FaceList[0]);

            Assert.Equal(1, _hole.AttributeSets.Count);
            Assert.Single(Browser.TreeView.Nodes[0].Nodes["Hole1"].Nodes);
        }

        [Fact]
        public void DeletingTheToolNodeRemovesTheAssignment()
        {
            AssignToHole();
            TreeNode toolNode = Browser.TreeView.Nodes[0].Nodes["Hole1"].Nodes[0];

            Browser.TreeView.SetSelected(toolNode, true, false);
            // The first context-menu item deletes the selected node, which removes the set, every
            // graphic and the feature node.
            Browser.TreeView.ContextMenuStrip.Items[0].PerformClick();

            Assert.Equal(0, _hole.AttributeSets.Count);
            Assert.Equal(0, Graphics);
            Assert.Empty(Browser.TreeView.Nodes[0].Nodes);
        }

        [Fact]
        public void DeletingTheFeatureRemovesItsAssignment()
        {
            AssignToHole();

            // The add-in's delete handling must drop the hole's graphics and its browser node.
            _host.App.DeleteFeature("Hole1");

            Assert.Equal(0, Graphics);
            Assert.Null(Browser.TreeView.Nodes[0].Nodes["Hole1"]);
        }

        [Fact]
        public void ChangingTheFeatureRemovesItsAssignment()
        {
            AssignToHole();

            // An edit invalidates the assignment, so the attribute set goes too, not just the
            // graphics.
            _host.App.EditFeature("Hole1");

            Assert.Equal(0, _hole.AttributeSets.Count);
            Assert.Equal(0, Graphics);
            Assert.Empty(Browser.TreeView.Nodes[0].Nodes);
        }

        /// <summary>
        /// Returns an item of the first ToolStrip among the browser's direct controls, or null if
        /// there is none.
        /// </summary>
        private static ToolStripItem BarButton(BrowserControl browser, int index)
        {
            foreach (Control control in browser.Controls)
            {
                if (control is ToolStrip)
                    return ((ToolStrip)control).Items[index];
            }
            return null;
        }

        [Fact]
        public void ClickingAToolNodeMarksItsGraphics()
        {
            AssignToHole();
            TreeNode toolNode = Browser.TreeView.Nodes[0].Nodes["Hole1"].Nodes[0];

            // OnNodeMouseClick is not public, so it is invoked by reflection to act as a left
            // click on the tool node.
            typeof(MultiSelectTreeView).GetMethod("OnNodeMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(Browser.TreeView, new object[] { new TreeNodeMouseClickEventArgs(toolNode, MouseButtons.Left, 1, 0, 0) });

            Assert.True(Browser.TreeView.IsNodeSelected(toolNode));
            // One-based indexes reach the first surface of the first node of the first graphics; a
            // marked tool is drawn blue (0, 0, 255).
            SurfaceGraphics surface = (SurfaceGraphics)_part.Definition.Graphics[1][1][1];
            Assert.Equal(new byte[] { 0, 0, 255 }, new[] { surface.Color.Red, surface.Color.Green, surface.Color.Blue });
        }

        [Fact]
        public void TheManagerFloatsInItsOwnWindowDocksBackAndCloses()
        {
            AssignToHole();

            // Button 0 floats the manager: the part keeps one pane, and a separate form shows the
            // same tree.
            BarButton(Browser, 0).PerformClick();
            Assert.Equal(1, _part.Panes.Count);
            FenvilinCAMControl floating = null;
            foreach (Form form in System.Windows.Forms.Application.OpenForms)
                floating = (form as FenvilinCAMControl) ?? floating;
            Assert.True(floating.Visible);
            Assert.Equal("RO10", floating.BrowserControl.TreeView.Nodes[0].Nodes["Hole1"].Nodes[0].Text);

            // Button 0 on the floating copy docks it back, which disposes the form and shows the
            // tree in the pane again.
            BarButton(floating.BrowserControl, 0).PerformClick();
            Assert.True(floating.IsDisposed);
            Assert.Equal("RO10", Browser.TreeView.Nodes[0].Nodes["Hole1"].Nodes[0].Text);

            BarButton(Browser, 1).PerformClick();
            Assert.Equal(1, _part.Panes.Count);
        }

        [Fact]
        public void DisplayHideHidesTheToolGraphicsAndTurnsTheDisplayBackOn()
        {
            // Tool index 1 is used, and the loop count checks that the redrawn shape matches the
            // first drawing.
            AssignToHole(1);
            int shown = Graphics;
            int loops = ToolLoops;

            _host.App.PressButton("PRIRALIA:DisHideSPTool");
            // The first press hides every tool graphic.
            Assert.False(_handler.IsDisplaySPTool);
            Assert.Equal(0, Graphics);

            // The SP tool is drawn again from the shape stored on the feature.
            _host.App.PressButton("PRIRALIA:DisHideSPTool");
            Assert.True(_handler.IsDisplaySPTool);
            Assert.Equal(shown, Graphics);
            Assert.Equal(loops, ToolLoops);
        }

        [Fact]
        public void TerminatingTheInteractionUnselectsTheTool()
        {
            _host.App.PressButton("PRIRALIA:ToolAssign");
            PickTool();

            _host.App.Escape();

            // Escape clears the selected tool, stops the command and leaves the list with nothing
            // selected.
            Assert.Null(_handler.SelectedTool);
            Assert.Null(_host.App.Commands.Running);
            ListView tools = (ListView)Inventory.Controls.Find("listViewTools", true)[0];
            Assert.Empty(tools.SelectedItems);
        }

        [Fact]
        public void ToolAssignPressedAgainRemovesTheInventoryAndTheManager()
        {
            _host.App.PressButton("PRIRALIA:ToolAssign");
            PickTool();

            // A second press turns assignment off, removes the dock window and the command, and
            // leaves one pane.
            _host.App.PressButton("PRIRALIA:ToolAssign");

            Assert.False(_handler.IsAssignTool);
            Assert.Null(_handler.DockWindow);
            Assert.Null(_host.App.Commands.Running);
            Assert.Equal(1, _part.Panes.Count);
        }

        // Issue 20: names, deletes and windows that go astray.

        [Fact]
        public void AFlatAssignmentNamesItsSetByTheStrippedIdOfItsGraphics()
        {
            _handler.AssignTool.AllwaysDisplay = false;

            // The tool name contains a space, and the set name must use RO10 with the space
            // stripped.
            _handler.AssignTool.AssignSPToolInFlat("RO 10", "", _hole);

            Assert.Equal("fcpCAMAttribute-RO10-1", _hole.AttributeSets[1].Name);
        }

        [Fact]
        public void DeletingAFeatureNodeDeletesEachOfItsTools()
        {
            AssignToHole();
            // A second set, for SQ12, is added directly and the tree refreshed, so Hole1 carries
            // two tool nodes.
            _hole.AttributeSets.Add("fcpCAMAttribute-SQ12-1").Add("SPToolName", ValueTypeEnum.kStringType, "SQ12");
            Browser.RefreshTreeView();
            int deleted = 0;
            // Counts DeleteNodeEvent raises; deleting the feature node must raise it once per
            // tool, two here.
            Browser.DeleteNodeEvent += delegate { deleted++; };

            Browser.TreeView.SetSelected(Browser.TreeView.Nodes[0].Nodes["Hole1"], true, false);
            Browser.TreeView.ContextMenuStrip.Items[0].PerformClick();

            Assert.Equal(2, deleted);
            Assert.Equal(0, _hole.AttributeSets.Count);
        }

        [Fact]
        public void AnAbortedFeatureDeleteLeavesNothingForTheNextDelete()
        {
            AssignToHole();
            int shown = Graphics;
            // SketchList is one-based; this sketch is the target of an unrelated delete.
            object sketch = _part.Definition.SketchList[1];

            // A before-delete for the hole with no after, then a full delete of the sketch: the
            // pending hole delete must not be applied with the sketch's, so the graphics count
            // stays.
            _part.Events.RaiseDelete(_hole, EventTimingEnum.kBefore);
            _part.Events.RaiseDelete(sketch, EventTimingEnum.kBefore);
            _part.Events.RaiseDelete(sketch, EventTimingEnum.kAfter);

            Assert.Equal(shown, Graphics);
        }

        [Fact]
        public void ToolAssignTurnsOffAndOnAfterAnotherPartClosed()
        {
            _host.App.PressButton("PRIRALIA:ToolAssign");
            // Opening another part, returning to the plate and closing the other part must leave
            // Tool Assign's toggle in step.
            Document other = _host.App.NewDocument(DocumentTypeEnum.kPartDocumentObject, "other.ipt");
            _host.App.ActivateDocument(_part);
            _host.App.CloseDocument(other);

            // Pressed once after the close, Tool Assign turns off and the dock window is gone;
            // pressed again, it shows.
            _host.App.PressButton("PRIRALIA:ToolAssign");
            Assert.Null(_handler.DockWindow);
            _host.App.PressButton("PRIRALIA:ToolAssign");
            Assert.True(_handler.DockWindow.Visible);
        }

        [Fact]
        public void TheToolIsPlacedOnAHoleWhoseSketchHasOnePoint()
        {
            // The pick is at the origin, yet the translation, rounded to six places, must be (2,
            // 2), because the tool goes to the one point of the hole's sketch.
            SMatrix place = (SMatrix)_handler.AssignTool.DynamicGetToolBodyTransform(_host.App.TransientGeometry.CreatePoint(0, 0, 0), _hole.FaceList[0]);

            Assert.Equal(new[] { 2.0, 2.0 }, new[] { System.Math.Round(place.M[0, 3], 6), System.Math.Round(place.M[1, 3], 6) });
        }
    }
}
