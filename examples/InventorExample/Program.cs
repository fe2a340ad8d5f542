using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

using InventorStandIn;
using PRIRALIA.InvAddIn;

namespace InventorExample
{
    /// <summary>
    /// Plays Inventor's part for the add-in: makes the stand-in Inventor, opens the sample part
    /// samples\Bracket.ipt, loads the add-in through StandardAddInServer.Activate and shows the main
    /// window with the add-in's ribbon buttons. The default tool inventory is data\DEMO.xml; the
    /// CAM software's part folder is parts in the work folder %TEMP%\InventorExample.
    /// Usage: InventorExample.exe [seconds]   (or INVENTOR_EXAMPLE_CLOSE_AFTER=seconds: closes by itself)
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            RegistryKey oleReg = Registry.CurrentUser.CreateSubKey(@"Software\Fenvilin Software\cadcam\OLEInventory");
            oleReg.SetValue("FileName", Path.Combine(baseDir, "data", "DEMO.xml"));
            oleReg.Close();

            // The CAM software's part folder, in WIN.INI of the folder WINDIR names: Export starts
            // there and Save Part To SDDJ stores the part there.
            string work = Path.Combine(Path.GetTempPath(), "InventorExample");
            Directory.CreateDirectory(work);
            File.WriteAllText(Path.Combine(work, "win.ini"), "[FabriCAM]\nMSF_DEFAULT_PART_PATH=" + Path.Combine(work, "parts") + "\n");
            Environment.SetEnvironmentVariable("WINDIR", work);

            SApplication inventor = new SApplication();
            inventor.OpenDocument(Path.Combine(baseDir, "samples", "Bracket.ipt"));

            StandardAddInServer addIn = new StandardAddInServer();
            addIn.Activate(new SAddInSite(inventor), true);

            MainWindow window = new MainWindow(inventor);
            string closeAfter = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("INVENTOR_EXAMPLE_CLOSE_AFTER");
            if (!string.IsNullOrEmpty(closeAfter))
            {
                Timer timer = new Timer();
                timer.Interval = (int)(double.Parse(closeAfter) * 1000);
                timer.Tick += delegate { timer.Stop(); window.Close(); };
                timer.Start();
            }
            Application.Run(window);

            addIn.Deactivate();
        }
    }
}
