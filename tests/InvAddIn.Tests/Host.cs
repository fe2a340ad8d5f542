using System;
using System.IO;
using InventorStandIn;
using Microsoft.Win32;
using PRIRALIA.InvAddIn;

namespace InvAddIn.Tests
{
    /// <summary>
    /// The stand-in Inventor with the add-in loaded, as the host runs it. The default tool
    /// inventory is the small one under data.
    /// </summary>
    public class Host
    {
        public readonly SApplication App = new SApplication();
        public readonly StandardAddInServer AddIn = new StandardAddInServer();

        public static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        public Host(bool activate = true, params string[] documents)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Fenvilin Software\cadcam\OLEInventory"))
                key.SetValue("FileName", Data("tools.csv"));
            foreach (string document in documents)
                App.OpenDocument(document);
            if (activate)
                AddIn.Activate(new SAddInSite(App), true);
        }

        public SPartDocument OpenPlate()
        {
            return (SPartDocument)App.OpenDocument(Data("plate.ipt"));
        }
    }
}
