/*
 * Checks how the add-in attaches to the host application: the ribbon it builds on activation,
 * which documents it tracks in OpenDocs as they open and close, rebuilding its tab on a ribbon
 * reset, detaching on Deactivate, and the answers of its automation interface. Each test builds
 * its own Host and chooses whether the add-in is activated before or after documents are opened.
 */
using System.Collections.Generic;
using Inventor;
using InventorStandIn;
using PRIRALIA.InvAddIn;
using Xunit;

namespace InvAddIn.Tests
{
    /// <summary>Issue 4: the add-in loads into the stand-in Inventor, follows its documents and unloads.</summary>
    public class LoadTests
    {
        [Fact]
        public void ActivateBuildsTheRibbonAndTracksOpenPartsAndDrawingsButNotAssemblies()
        {
            // Host(false) registers the tool inventory but leaves the add-in inactive, so all
            // three documents exist before Activate runs.
            Host host = new Host(false);
            SPartDocument part = host.OpenPlate();
            Document drawing = host.App.OpenDocument(Host.Data("plate.idw"));
            Document assembly = host.App.OpenDocument(Host.Data("plate.iam"));

            // Activation must pick up documents that were opened before it, not only later ones.
            host.AddIn.Activate(new SAddInSite(host.App), true);

            RibbonPanel panel = host.App.UserInterfaceManager.Ribbons["Part"].RibbonTabs["PRIRALIA:FenvilinCAMTab"].RibbonPanels["PRIRALIA:MapToolPanel"];
            List<string> buttons = new List<string>();
            foreach (SCommandControl control in panel.CommandControls)
                buttons.Add(control.Definition.DisplayName);
            // The comparison is positional, so the buttons must appear in exactly this order.
            Assert.Equal(new[] { "Tool Assign", "Export", "Display/Hide SP Tool", "Save Part To SDDJ" }, buttons);

            // Two entries, for the part and the drawing; the assembly is not tracked.
            Assert.Equal(2, host.AddIn.OpenDocs.Count);
            Assert.True(host.AddIn.OpenDocs.ContainsKey(part));
            Assert.True(host.AddIn.OpenDocs.ContainsKey(drawing));
            Assert.False(host.AddIn.OpenDocs.ContainsKey(assembly));
        }

        [Fact]
        public void DocumentsOpenedAndClosedAfterActivateAreFollowed()
        {
            // The stand-in raises OnOpenDocument before it shows the new document, so a view of
            // another document is open meanwhile, as in Inventor.
            Host host = new Host(true, Host.Data("plate.idw"));
            Assert.Single(host.AddIn.OpenDocs);

            SPartDocument part = host.OpenPlate();
            Assert.True(host.AddIn.OpenDocs.ContainsKey(part));
            // A newly created part is followed just like an opened one.
            Document created = host.App.NewDocument(DocumentTypeEnum.kPartDocumentObject, "Part2.ipt");
            Assert.True(host.AddIn.OpenDocs.ContainsKey(created));

            host.App.CloseDocument(part);
            Assert.False(host.AddIn.OpenDocs.ContainsKey(part));
            // The drawing and the new part remain after the plate is closed.
            Assert.Equal(2, host.AddIn.OpenDocs.Count);
        }

        [Fact]
        public void ResetRibbonBuildsTheTabAgainWithTheSameButtons()
        {
            Host host = new Host();
            SRibbonTabs tabs = (SRibbonTabs)host.App.UserInterfaceManager.Ribbons["Part"].RibbonTabs;
            // Deleting the tab first makes sure the reset builds a new tab rather than finding the
            // old one.
            tabs["PRIRALIA:FenvilinCAMTab"].Delete();

            host.App.UI.Events.RaiseReset();

            RibbonPanel panel = tabs["PRIRALIA:FenvilinCAMTab"].RibbonPanels["PRIRALIA:MapToolPanel"];
            Assert.Equal(4, ((SCommandControls)panel.CommandControls).Count);
        }

        [Fact]
        public void DeactivateDetachesFromTheApplicationAndItsDocuments()
        {
            Host host = new Host(true, Host.Data("plate.ipt"));
            Assert.Single(host.AddIn.OpenDocs);

            // After Deactivate the list is emptied, a new part adds no entry and InApp is null.
            host.AddIn.Deactivate();

            Assert.Empty(host.AddIn.OpenDocs);
            host.App.NewDocument(DocumentTypeEnum.kPartDocumentObject, "Part2.ipt");
            Assert.Empty(host.AddIn.OpenDocs);
            Assert.Null(host.AddIn.InApp);
        }

        [Fact]
        public void AutomationAnswersPartNameAndVersionAndNullWithoutDocument()
        {
            Host host = new Host();
            IGetPartByOLE automation = (IGetPartByOLE)((ApplicationAddInServer)host.AddIn).Automation;

            // With no document open, GetPartName answers null but GetPart answers an empty string.
            Assert.Null(automation.GetPartName());
            Assert.Equal("", automation.GetPart());
            Assert.Equal("Stand-in 2014", automation.GetVersionIn());

            // A second Host with plate.ipt open answers with the document's file name.
            host = new Host(true, Host.Data("plate.ipt"));
            automation = (IGetPartByOLE)((ApplicationAddInServer)host.AddIn).Automation;
            Assert.Equal("plate.ipt", automation.GetPartName());
        }
    }
}
