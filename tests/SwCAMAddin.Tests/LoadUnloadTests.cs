using System;
using System.Linq;
using Microsoft.Win32;
using PRIRALIA.SwCAMAddin;
using SolidWorks.Interop.swconst;
using SolidWorksStandIn;
using Xunit;

namespace PRIRALIA.SwCAMAddin.Tests
{
    /// <summary>Issue 7: ConnectToSW, the command group, document handlers, registration, unload.</summary>
    public class LoadUnloadTests
    {
        static readonly string[] Commands = { "Assign SP Tool", "Display/Hide SPT Name", "Export File", "Mapping Table", "Save Part To SDDJ" };

        [Fact]
        public void ConnectToSW_BuildsFenvilinGroupAndTracksOpenDocuments()
        {
            Host host = new Host();
            SwModelDoc drawing = host.Sw.OpenDoc(System.IO.Path.Combine(Host.Samples, "Bracket.slddrw"));

            SwCommandGroup group = host.Sw.CommandGroups.Single();
            Assert.Equal(SwAddin.mainCmdGroupID, group.UserID);
            Assert.Equal("Fenvilin", group.Title);
            Assert.True(group.Activated && group.HasMenu && group.HasToolbar);
            Assert.Equal(Commands, group.ItemList.Select(i => i.Name));
            Assert.True(System.IO.File.Exists(group.LargeIconList) && System.IO.File.Exists(group.SmallMainIcon));
            // One Fenvilin tab for assemblies, drawings and parts, each with the five commands.
            SwCommandManager mgr = (SwCommandManager)host.Sw.GetCommandManager(1);
            Assert.Equal(3, mgr.CommandTabs.Count(t => t.Name == "Fenvilin"));
            Assert.All(mgr.CommandTabs, t => Assert.Equal(Commands, t.Items.Select(i => i.Name)));

            // The part was open before the add-in came; the drawing opened after it.
            Assert.IsType<PartEventHandler>(host.Handler(host.Part));
            Assert.IsType<DrawingEventHandler>(host.Handler(drawing));
            SwModelDoc assembly = host.Sw.NewDocument((int)swDocumentTypes_e.swDocASSEMBLY);
            Assert.IsType<AssemblyEventHandler>(host.Handler(assembly));

            // The drawing is active: every command is greyed out; on the part all but SDDJ answer.
            host.Sw.Activate(drawing);
            Assert.All(Commands, c => Assert.False(host.Sw.IsCommandEnabled(c)));
            host.Sw.Activate(host.Part);
            Assert.All(Commands.Take(4), c => Assert.True(host.Sw.IsCommandEnabled(c)));
        }

        [Fact]
        public void ClosingDocument_DropsItsHandler()
        {
            Host host = new Host();
            SwModelDoc drawing = host.Sw.OpenDoc(System.IO.Path.Combine(Host.Samples, "Bracket.slddrw"));

            host.Sw.CloseDoc(drawing);
            host.Sw.CloseDoc(host.Part);

            Assert.Empty(host.Addin.OpenDocs);
        }

        [Fact]
        public void RegisterFunction_WritesAndUnregisterRemovesTheAddinKeys()
        {
            Type t = typeof(SwAddin);
            string guid = "{" + t.GUID + "}";
            string[] roots = { @"SolidWorks", @"SheetWorks", @"SheetWorks\SheetWorksBaseCAD" };

            SwAddin.RegisterFunction(t);

            foreach (string root in roots)
            {
                using (RegistryKey addin = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + root + @"\Addins\" + guid))
                {
                    Assert.Equal(0, addin.GetValue(null));
                    Assert.Equal("PRIRALIA.SwCAMAddin", addin.GetValue("Title"));
                    Assert.Equal("PRIRALIA.SwCAMAddin description", addin.GetValue("Description"));
                }
                using (RegistryKey startup = Registry.CurrentUser.OpenSubKey(@"Software\" + root + @"\AddInsStartup\" + guid))
                    Assert.Equal(1, startup.GetValue(null));
            }

            SwAddin.UnregisterFunction(t);

            foreach (string root in roots)
            {
                Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + root + @"\Addins\" + guid));
                Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\" + root + @"\AddInsStartup\" + guid));
            }
            // Nothing left to remove: the first missing key stops unregistering.
            Assert.Throws<ArgumentException>(() => SwAddin.UnregisterFunction(t));
        }

        [Fact]
        public void DisconnectFromSW_RemovesGroupAndDetaches()
        {
            Host host = new Host();

            // Its last steps, Marshal.ReleaseComObject on the command manager and on SolidWorks,
            // need COM objects; the managed stand-in is none, so they throw. Everything before has run.
            Assert.Throws<ArgumentException>(() => host.Addin.DisconnectFromSW());

            Assert.Empty(host.Sw.CommandGroups);
            Assert.Empty(host.Addin.OpenDocs);
            // The SolidWorks events are detached: a new part gets no handler.
            host.Sw.NewDocument((int)swDocumentTypes_e.swDocPART);
            Assert.Empty(host.Addin.OpenDocs);
        }
    }
}
