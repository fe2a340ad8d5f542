using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using SolidWorksStandIn;
using Xunit;

namespace PRIRALIA.SwCAMAddin.Tests
{
    /// <summary>Issue 9: the Mapping Table between design-library forming tools and SP tools.</summary>
    public class MappingTableTests
    {
        /// <summary>A copy of the inventory and its mapping, so saving leaves the test data as it is.</summary>
        static Host NewHost(out string mappingFile)
        {
            string dir = Path.Combine(Path.GetTempPath(), "priralia-sw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(Host.Data, "tools.csv"), Path.Combine(dir, "tools.csv"));
            mappingFile = Path.Combine(dir, "tools.xml");
            File.Copy(Path.Combine(Host.Data, "tools.xml"), mappingFile);
            // SolidWorks' design library: the add-in cuts "lang\english" off and adds "Design Library\forming tools".
            using (RegistryKey ext = Registry.CurrentUser.CreateSubKey(@"Software\" + SwApp.RegSubKey + @"\ExtReferences"))
                ext.SetValue("Custom Property Folders", Path.Combine(Host.Data, "library", "lang", "english").Replace('/', '\\'));
            return new Host(Path.Combine(dir, "tools.csv"));
        }

        static DataGridView Grid(Form form)
        {
            return User.All<DataGridView>(form).SingleOrDefault();
        }

        static string[] Choices(DataGridView grid, int column)
        {
            // What each picker over the grid shows: forming tools first, SP tools second.
            ComboBox box = Picker(grid, column);
            return box.Items.Cast<object>().Select(box.GetItemText).Where(s => s != "").ToArray();
        }

        static ComboBox Picker(DataGridView grid, int column)
        {
            return grid.Controls.OfType<ComboBox>().ElementAt(column);
        }

        /// <summary>Picks a shown entry for a cell, as the user does in the picker over it.</summary>
        static void Pick(DataGridView grid, int row, int column, string name)
        {
            grid.CurrentCell = grid[column, row];
            ComboBox box = Picker(grid, column);
            box.SelectedIndex = box.FindStringExact(name);
        }

        [Fact]
        public void MappingTable_ListsNamesAndSavesWhatNewFormingToolsUse()
        {
            string mapping;
            Host host = NewHost(out mapping);
            string[] features = null, spTools = null;

            using (User user = new User(form =>
            {
                DataGridView grid = Grid(form);
                if (grid == null)
                    return false;
                features = Choices(grid, 0);
                spTools = Choices(grid, 1);
                int row = grid.Rows.Add();
                Pick(grid, row, 0, "lance");
                Pick(grid, row, 1, "KEYHOLE");
                form.Close();
                return true;
            }))
                host.Sw.RunCommand("Mapping Table");

            // Non-hidden forming tools of the library and its sub-folders; .dimple is hidden.
            Assert.Equal(new[] { "louver", "lance" }, features);
            Assert.Equal(new[] { "KEYHOLE", "LOUVER" }, spTools);
            Assert.Contains("<FT>lance</FT>", File.ReadAllText(mapping));

            SwFeature lance = host.Part.UserInsertFormingTool(Path.Combine(Host.Data, "library", "Design Library", "forming tools", "embossed", "lance.sldftp"), 60, 90);
            Assert.Equal("KEYHOLE", host.AssignedTool(lance.Name));
        }

        [Fact]
        public void MappingTable_RunTwice_AddsOneToolInventoryTab()
        {
            string mapping;
            Host host = NewHost(out mapping);

            for (int run = 0; run < 2; run++)
                using (User user = new User(form =>
                {
                    if (Grid(form) == null)
                        return false;
                    form.Close();
                    return true;
                }))
                    host.Sw.RunCommand("Mapping Table");

            Assert.Single(host.Part.ViewManager.Tabs, t => t.Key == "Tool Inventory");
        }

        [Fact]
        public void MappingTable_DeleteOnARowHeader_DeletesThatRow()
        {
            string mapping;
            Host host = NewHost(out mapping);
            string[] left = null;

            using (User user = new User(form =>
            {
                DataGridView grid = Grid(form);
                if (grid == null)
                    return false;
                // Row 0 is the loaded "louver", current; the user right-clicks row 1's header and picks Delete.
                grid.Rows.Add("lance", "KEYHOLE");
                grid.CurrentCell = grid[0, 0];
                Rectangle header = grid.GetCellDisplayRectangle(-1, 1, false);
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Right, 1, header.X + 5, header.Y + 5, 0) });
                ((ToolStripMenuItem)form.GetType().GetField("deleteToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
                left = grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray();
                form.Close();
                return true;
            }))
                host.Sw.RunCommand("Mapping Table");

            Assert.Equal(new[] { "louver" }, left);
        }

        /// <summary>
        /// The user's Close is posted, not called in the timer's tick: Mono never fires a timer
        /// again while its tick runs, so a message box shown inside the tick would wait forever.
        /// </summary>
        static void PostClose(Form form)
        {
            form.BeginInvoke((Action)form.Close);
        }

        [Fact]
        public void MappingTable_RefusesANameThatPrefixesAnother()
        {
            string mapping;
            Host host = NewHost(out mapping);
            string saved = File.ReadAllText(mapping);
            bool refused = false;

            using (User user = new User(
                form =>
                {
                    DataGridView grid = Grid(form);
                    if (grid == null)
                        return false;
                    // Beside the loaded "louver": feature instances "louver2.." would match both.
                    grid.Rows.Add("louver2", "KEYHOLE");
                    PostClose(form);
                    return true;
                },
                User.Press("OK"),
                form =>
                {
                    // The form stayed open and wrote nothing; without the row it saves and closes.
                    if (!(form is MappingSPTForm))
                        return false;
                    refused = File.ReadAllText(mapping) == saved;
                    Grid(form).Rows.RemoveAt(1);
                    PostClose(form);
                    return true;
                }))
            {
                host.Sw.RunCommand("Mapping Table");
                Assert.True(user.Done);
            }

            Assert.True(refused);
            Assert.DoesNotContain("louver2", File.ReadAllText(mapping));
        }
    }
}
