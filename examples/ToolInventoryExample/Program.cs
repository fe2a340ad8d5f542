/*
 * Sets the current user's default-inventory registry value to data\DEMO.xml beside the program. It
 * then builds ToolInventoryForm, hooks the form's tool-pick and inventory-switch events to console
 * writers, loads the default inventory, prints its path and SP tool names, and runs the form.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

using PRIRALIA.DataModel.DataStructure;
using PRIRALIA.SpecialControlLib;

namespace ToolInventoryExample
{
    /// <summary>
    /// Shows ToolInventoryForm with the sample inventory data\DEMO.xml as the default inventory,
    /// the way the add-ins load it. Picks and switches are written to the console.
    /// Usage: ToolInventoryExample.exe [seconds]   (closes by itself after the given seconds)
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string inventory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "DEMO.xml");
            // CreateSubKey opens the key or creates it, so a first run also works. The value is
            // written before LoadDefaultInventory is called below.
            RegistryKey oleReg = Registry.CurrentUser.CreateSubKey(@"Software\Fenvilin Software\cadcam\OLEInventory");
            oleReg.SetValue("FileName", inventory);
            oleReg.Close();

            ToolInventoryForm form = new ToolInventoryForm();
            form.Text = "Tool Inventory";
            // The handlers are attached before LoadDefaultInventory, so no event raised from then
            // on is missed.
            form.toolInventory1.SelectedTool += new ToolInventory.SelectedToolHandle(SelectedTool);
            form.toolInventory1.SwitchToolInventory += new ToolInventory.SwitchToolInventoryHandle(SwitchToolInventory);
            form.toolInventory1.LoadDefaultInventory();
            Console.WriteLine("Inventory: " + form.toolInventory1.GetInventoryFilePath);
            Console.WriteLine("SP tools: " + string.Join(", ", form.toolInventory1.GetSPToolNames()));

            if (args.Length > 0)
            {
                Timer timer = new Timer();
                // The argument is converted from seconds to milliseconds; for example, "3" gives
                // 3000. Tick runs on the UI thread, and closing the form ends Application.Run.
                timer.Interval = (int)(double.Parse(args[0]) * 1000);
                timer.Tick += delegate { form.Close(); };
                timer.Start();
            }
            Application.Run(form);
        }

        static void SelectedTool(object sender, string toolInfor, ToolInformation shape)
        {
            // A null shape marks a deselection, so Shape and Range are read only for a real pick.
            Console.WriteLine(shape == null ? "Tool unselected" : "Selected tool: " + toolInfor + " (" + shape.Shape + ", range " + shape.Range + ")");
        }

        static void SwitchToolInventory(string befInventory, string curInventory)
        {
            Console.WriteLine("Switched inventory: " + befInventory + " -> " + curInventory);
        }
    }
}
