using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PRIRALIA.SwCAMAddin;
using SolidWorks.Interop.sldworks;
using SolidWorksStandIn;
using Xunit;

// The stand-in SolidWorks is one per process (SwApp.Running), the mapping file path is static and
// the registry is shared: run serially.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRALIA.SwCAMAddin.Tests
{
    /// <summary>
    /// Plays SolidWorks' part: the stand-in SolidWorks with the sample part open and the add-in
    /// loaded through ConnectToSW, and the default tool inventory set in the registry.
    /// </summary>
    internal class Host
    {
        internal static readonly string BaseDir = Path.GetDirectoryName(new Uri(typeof(Host).Assembly.CodeBase).LocalPath);
        internal static readonly string Samples = Path.Combine(BaseDir, "samples");
        internal static readonly string Data = Path.Combine(BaseDir, "data");

        internal readonly SwApp Sw = new SwApp();
        internal readonly SwAddin Addin = new SwAddin();
        internal readonly SwPartDoc Part;

        /// <summary>FabriWIN's folders (WIN.INI in WINDIR): where parts are saved, where .spt files are.</summary>
        internal static readonly string WinDir = Path.Combine(Path.GetTempPath(), "priralia-sw-windir");
        internal static readonly string PartFolder = Path.Combine(WinDir, "parts");

        internal Host(string inventory = "tools.csv")
        {
            Directory.CreateDirectory(WinDir);
            File.WriteAllText(Path.Combine(WinDir, "win.ini"), "[FabriCAM]\nMSF_DEFAULT_PART_PATH=" + PartFolder
                + "\nMSF_DEFAULT_SPECIAL_TOOL_PATH=" + Path.Combine(Data, "spt") + "\n");
            Environment.SetEnvironmentVariable("WINDIR", WinDir);
            RegistryKey oleReg = Registry.CurrentUser.CreateSubKey(@"Software\Fenvilin Software\cadcam\OLEInventory");
            oleReg.SetValue("FileName", Path.Combine(Data, inventory));
            oleReg.Close();

            Part = (SwPartDoc)Sw.OpenDoc(Path.Combine(Samples, "Bracket.sldprt"));
            Sw.LoadAddin(Addin);
        }

        internal DocumentEventHandler Handler(SwModelDoc doc)
        {
            return Addin.OpenDocs[doc] as DocumentEventHandler;
        }

        /// <summary>User: picks the tool in the Tool Inventory tab's list.</summary>
        internal void PickTool(string name)
        {
            ListView list = Find<ListView>(Handler(Part).ToolInventory);
            // The list tells of a pick once it has its window, as on screen.
            System.IntPtr window = list.Handle;
            list.Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
        }

        static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal SwAnnotation Note(string name)
        {
            return Part.FindNote(name);
        }

        /// <summary>The SP tool name in the PRIRALIA attribute under the feature, null without one.</summary>
        internal string AssignedTool(string featureName)
        {
            SwFeature attr = Part.FindFeature(featureName).SubFeatures.SingleOrDefault(f => f.GetTypeName2() == "Attribute");
            if (attr == null)
                return null;
            Parameter p = ((SolidWorks.Interop.sldworks.Attribute)attr.GetSpecificFeature2()).GetParameter("SPToolName") as Parameter;
            return p.GetStringValue();
        }
    }
}
