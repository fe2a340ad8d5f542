using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

using PRIRALIA.SwCAMAddin;
using SolidWorksStandIn;

namespace SolidWorksExample
{
    /// <summary>
    /// Plays SolidWorks' part for the PRIRALIA add-in: starts the stand-in SolidWorks, opens the
    /// sample part samples\Bracket.sldprt, loads the add-in (ConnectToSW with a cookie) and shows
    /// the window. The registry keys the add-in reads are written first: the default tool
    /// inventory (a copy of data\DEMO.xml) and SolidWorks' design-library folder (samples\Design Library).
    /// Usage: SolidWorksExample.exe [seconds]   (or SOLIDWORKS_EXAMPLE_CLOSE_AFTER=seconds; closes by itself)
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string samples = Path.Combine(baseDir, "samples");

            // The inventory is copied to a work folder each run: the add-in keeps its mapping table
            // beside the inventory under the inventory's name with .xml, which for an XML
            // inventory is the inventory file itself.
            string work = Path.Combine(Path.GetTempPath(), "SolidWorksExample");
            Directory.CreateDirectory(work);
            string inventory = Path.Combine(work, "DEMO.xml");
            File.Copy(Path.Combine(baseDir, "data", "DEMO.xml"), inventory, true);
            RegistryKey oleReg = Registry.CurrentUser.CreateSubKey(@"Software\Fenvilin Software\cadcam\OLEInventory");
            oleReg.SetValue("FileName", inventory);
            oleReg.Close();
            // The add-in cuts the last two folders off this value and appends "\Design Library\forming tools".
            RegistryKey extRefs = Registry.CurrentUser.CreateSubKey(@"Software\" + SwApp.RegSubKey + @"\ExtReferences");
            extRefs.SetValue("Custom Property Folders", Path.Combine(samples, "lang", "english").Replace('/', '\\'));
            extRefs.Close();

            Application.EnableVisualStyles();
            SwApp sw = new SwApp();
            sw.OpenDoc(Path.Combine(samples, "Bracket.sldprt"));

            SwAddin addin = new SwAddin();
            addin.ConnectToSW(sw, 1);

            SwMainWindow window = new SwMainWindow(sw);
            string closeAfter = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SOLIDWORKS_EXAMPLE_CLOSE_AFTER");
            if (!string.IsNullOrEmpty(closeAfter))
            {
                Timer timer = new Timer();
                timer.Interval = (int)(double.Parse(closeAfter, System.Globalization.CultureInfo.InvariantCulture) * 1000);
                timer.Tick += delegate { timer.Stop(); window.Close(); };
                timer.Start();
            }
            Application.Run(window);
        }
    }
}
