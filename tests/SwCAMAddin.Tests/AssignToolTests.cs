/*
 * Drives the add-in's SP-tool assignment through a Host that opens the sample Bracket part with
 * the add-in loaded, issuing commands through RunCommand and user actions on the part. Most tests
 * run "Assign SP Tool" to open the Tool Inventory tab, pick a tool in its list, then select a hole
 * face; that pairs an attribute feature under the hole with a note named after the tool and an
 * instance number. Results are read back through Host.AssignedTool and Host.Note, so each test
 * checks that attribute and note stay matched through toggling, renaming, deleting, unfolding and
 * forming-tool insertion. TwoKeyholes builds the shared two-assignment setup.
 */
using System;
using System.IO;
using System.Linq;
using PRIRALIA.SpecialControlLib;
using SolidWorksStandIn;
using Xunit;

namespace PRIRALIA.SwCAMAddin.Tests
{
    /// <summary>Issue 8: Assign SP Tool, Display/Hide SPT Name, and notes kept in step.</summary>
    public class AssignToolTests
    {
        /// <summary>
        /// The key the tab is stored under in the view manager's Tabs, and also the value ActiveTab
        /// takes while the tab is shown.
        /// </summary>
        const string ToolTab = "Tool Inventory";

        [Fact]
        public void AssignSPTool_TogglesToolInventoryTab()
        {
            Host host = new Host();
            SwModelViewManager views = host.Part.ViewManager;

            Assert.True(host.Sw.RunCommand("Assign SP Tool"));
            // Single fails the test if the tab is missing or was added twice.
            ToolInventory inventory = (ToolInventory)views.Tabs.Single(t => t.Key == ToolTab).Value;
            Assert.Equal(ToolTab, views.ActiveTab);
            // The handler keeps the same control instance the tab shows, so later picks in that
            // control reach the handler.
            Assert.Same(inventory, host.Handler(host.Part).ToolInventory);
            // The names come from tools.csv, which Host sets in the registry; sorting makes the
            // check independent of list order.
            Assert.Equal(new[] { "KEYHOLE", "LOUVER" }, inventory.GetSPToolNames().OrderBy(n => n));

            // The command toggles: a second run removes the tab, returns to the model tab and
            // leaves assign mode.
            host.Sw.RunCommand("Assign SP Tool");
            Assert.Empty(views.Tabs);
            Assert.Equal(SwModelViewManager.ModelTab, views.ActiveTab);
            Assert.False(host.Handler(host.Part).IsAssignTool);
        }

        [Fact]
        public void PickedToolAndSelectedHole_GetNoteAndAttribute()
        {
            Host host = new Host();
            host.Sw.RunCommand("Assign SP Tool");

            host.PickTool("KEYHOLE");
            host.Part.UserSelect(host.Part.FindFeature("Hole1").Faces[0]);

            // The attribute stores the bare tool name, while the note is named with an instance
            // number, here (1) for the first use.
            Assert.Equal("KEYHOLE", host.AssignedTool("Hole1"));
            Assert.Equal("KEYHOLE", host.Note("KEYHOLE(1)").Note.Text);
            // The next hole with the same tool gets the next instance name.
            host.Part.UserSelect(host.Part.FindFeature("Hole2").Faces[0]);
            Assert.NotNull(host.Note("KEYHOLE(2)"));
        }

        [Fact]
        public void SelectingWithoutAssignOrPick_AssignsNothing()
        {
            Host host = new Host();
            // Selected before the command runs, so assign mode is off and this selection is
            // ignored.
            host.Part.UserSelect(host.Part.FindFeature("Hole1").Faces[0]);

            host.Sw.RunCommand("Assign SP Tool");
            // Assign mode is on but no tool has been picked, so this selection is ignored too.
            host.Part.UserSelect(host.Part.FindFeature("Hole2").Faces[0]);

            Assert.Null(host.AssignedTool("Hole1"));
            Assert.Null(host.AssignedTool("Hole2"));
            Assert.Empty(host.Part.AnnotationList);
        }

        [Fact]
        public void DisplySPTName_HidesAndShowsToolNotes()
        {
            Host host = new Host();
            host.Sw.RunCommand("Assign SP Tool");
            host.PickTool("KEYHOLE");
            host.Part.UserSelect(host.Part.FindFeature("Hole1").Faces[0]);
            SwAnnotation note = host.Note("KEYHOLE(1)");
            // Visible is compared as an int against the swDisplayName values; a new note starts
            // showing its name.
            Assert.Equal((int)swDisplayName.swDisplayNameName, note.Visible);

            // Each run of the command flips every tool note between hidden and shown.
            host.Sw.RunCommand("Display/Hide SPT Name");
            Assert.Equal((int)swDisplayName.swDisplayNameNone, note.Visible);
            host.Sw.RunCommand("Display/Hide SPT Name");
            Assert.Equal((int)swDisplayName.swDisplayNameName, note.Visible);
        }

        [Fact]
        public void NewFormingTool_GetsMappedSPTool()
        {
            Host host = new Host();
            host.Sw.RunCommand("Assign SP Tool");
            string tools = Path.Combine(Host.Samples, "Design Library", "forming tools");

            SwFeature louver = host.Part.UserInsertFormingTool(Path.Combine(tools, "louver.sldftp"), 150, 90);
            SwFeature dimple = host.Part.UserInsertFormingTool(Path.Combine(tools, "dimple.sldftp"), 50, 90);

            // tools.xml beside tools.csv maps features named louver* to LOUVER; dimple is not mapped.
            Assert.Equal("LOUVER", host.AssignedTool(louver.Name));
            // A note made automatically for a forming tool carries the ".auto" suffix after its
            // instance name.
            Assert.NotNull(host.Note("LOUVER(1).auto"));
            Assert.Null(host.AssignedTool(dimple.Name));
            // The LOUVER body lies on the louver: at (150, 90) mm on the 2 mm sheet.
            double[] at = (double[])host.Part.DisplayedBodies.Single().Transform.ArrayData;
            // Elements 9 to 11 of the transform array are the translation in metres, so 150 mm
            // becomes 0.15; rounding to 9 digits absorbs floating-point error.
            Assert.Equal(new[] { 0.15, 0.09, 0.002 }, at.Skip(9).Take(3).Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void RenamingAndDeletingAssignment_KeepNoteInStep()
        {
            Host host = new Host();
            host.Sw.RunCommand("Assign SP Tool");
            host.PickTool("KEYHOLE");
            host.Part.UserSelect(host.Part.FindFeature("Hole1").Faces[0]);

            // The attribute feature carries the note's name, so renaming it renames the note.
            host.Part.UserRenameFeature("KEYHOLE(1)", "KEYHOLE(7)");
            Assert.Null(host.Note("KEYHOLE(1)"));
            Assert.NotNull(host.Note("KEYHOLE(7)"));

            // Deleting the attribute removes its note and the assignment, but the hole itself
            // stays.
            host.Part.UserDeleteFeature("KEYHOLE(7)");
            Assert.Null(host.Note("KEYHOLE(7)"));
            Assert.Null(host.AssignedTool("Hole1"));
            Assert.NotNull(host.Part.FindFeature("Hole1"));
        }

        /// <summary>KEYHOLE assigned to Hole1 and Hole2: notes and attributes KEYHOLE(1) and KEYHOLE(2).</summary>
        static Host TwoKeyholes()
        {
            // The tool stays picked across both selections, so the second hole gets instance
            // number (2).
            Host host = new Host();
            host.Sw.RunCommand("Assign SP Tool");
            host.PickTool("KEYHOLE");
            host.Part.UserSelect(host.Part.FindFeature("Hole1").Faces[0]);
            host.Part.UserSelect(host.Part.FindFeature("Hole2").Faces[0]);
            return host;
        }

        [Theory]
        [InlineData("Hole1", "Hole2")]
        [InlineData("KEYHOLE(1)", "KEYHOLE(2)")]
        public void DeletingTwoSelectedAssignments_DeletesBothNotes(string first, string second)
        {
            Host host = TwoKeyholes();
            // The user selects both holes' faces, or both attributes, and presses Delete.
            Func<string, object> pick = name => name.StartsWith("Hole") ? (object)host.Part.FindFeature(name).Faces[0] : host.Part.FindFeature(name);
            host.Part.UserSelect(pick(first));
            // The true argument adds to the current selection, so both items are selected when
            // Delete runs.
            host.Part.UserSelect(pick(second), true);
            host.Part.UserDeleteSelection();

            Assert.Empty(host.Part.AnnotationList);
        }

        [Fact]
        public void DeleteSpecificNoteAndAttr_DeletesTheMarkedNoteWithItsAttribute()
        {
            Host host = TwoKeyholes();
            AssignTool.SPToolFeatureAssign assign = host.Handler(host.Part).AssignTool;
            host.Part.UserSelect(host.Part.FindFeature("KEYHOLE(1)"));
            // Marking must come before the delete: it records the attribute currently selected,
            // which DeleteSpecificNoteAndAttr then removes together with its note.
            assign.MarkDeleteNoteAndAttr();

            assign.DeleteSpecificNoteAndAttr();

            Assert.Null(host.Note("KEYHOLE(1)"));
            Assert.Null(host.AssignedTool("Hole1"));
        }

        [Fact]
        public void DelAllSpecificNode_DeletesEveryToolNote()
        {
            Host host = TwoKeyholes();

            // Removes every tool note at once, leaving the part with no annotations.
            host.Handler(host.Part).AssignTool.delAllSpecificNode();

            Assert.Empty(host.Part.AnnotationList);
        }

        [Fact]
        public void UnfoldingThePart_GivesFormingNoteItsTwinPastAHoleNote()
        {
            Host host = TwoKeyholes();
            host.Part.UserInsertFormingTool(Path.Combine(Host.Samples, "Design Library", "forming tools", "louver.sldftp"), 150, 90);

            // Unfolding gives each forming-tool note a ".tmp" twin; the check covers a note that
            // comes after hole notes in the tree.
            host.Part.UserSuppressFeature("Flat-Pattern1", false);

            // Hole1 comes first in the tree; the louver's automatic note still gets its twin.
            Assert.NotNull(host.Note("LOUVER(1).tmp"));
        }

        [Fact]
        public void AssignSPTool2_NamesTheNoteAsItsAttributeStores()
        {
            Host host = new Host();
            host.Part.UserSelect(host.Part.FindFeature("Hole1").Faces[0]);

            // Called directly with Hole1's face selected, without the command or a pick in the
            // list.
            host.Handler(host.Part).AssignTool.AssignSPTool2("KEYHOLE", "");

            SolidWorks.Interop.sldworks.Attribute attr = (SolidWorks.Interop.sldworks.Attribute)host.Part.FindFeature("KEYHOLE(1)").GetSpecificFeature2();
            // The SPToolNote parameter holds the note's name, which must match the note actually
            // created.
            string note = ((SolidWorks.Interop.sldworks.Parameter)attr.GetParameter("SPToolNote")).GetStringValue();
            Assert.Equal("KEYHOLE(1)", note);
            Assert.Equal("KEYHOLE", host.Note(note).Note.Text);
        }
    }
}
