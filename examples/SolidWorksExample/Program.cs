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
    /// the window. What the add-in reads is set first: the default tool inventory (a copy of
    /// data\SHOP.inv with its mapping table SHOP.xml), SolidWorks' design-library folder
    /// (samples\Design Library), FabriWIN's WIN.INI folders (special tools in data\spt, parts) and
    /// the FENVILIN\PCL key that enables Save Part To SDDJ.
    /// Usage: SolidWorksExample.exe [seconds]   (or SOLIDWORKS_EXAMPLE_CLOSE_AFTER=seconds; closes by itself)
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string samples = Path.Combine(baseDir, "samples");

            // The inventory and its mapping are copied to a work folder each run: the add-in saves
            // the mapping table beside the inventory under the inventory's name with .xml (so the
            // inventory is an .inv, whose SP tools are .spt files in the special-tool folder).
            string work = Path.Combine(Path.GetTempPath(), "SolidWorksExample");
            Directory.CreateDirectory(work);
            string inventory = Path.Combine(work, "SHOP.inv");
            File.Copy(Path.Combine(baseDir, "data", "SHOP.inv"), inventory, true);
            File.Copy(Path.Combine(baseDir, "data", "SHOP.xml"), Path.Combine(work, "SHOP.xml"), true);
            // FabriWIN's folders, in WIN.INI of the folder WINDIR names.
            File.WriteAllText(Path.Combine(work, "win.ini"), "[FabriCAM]\nMSF_DEFAULT_SPECIAL_TOOL_PATH=" + Path.Combine(baseDir, "data", "spt")
                + "\nMSF_DEFAULT_PART_PATH=" + Path.Combine(work, "parts") + "\n");
            Environment.SetEnvironmentVariable("WINDIR", work);
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\FENVILIN\PCL").Close();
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
