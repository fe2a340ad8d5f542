/*
 * Tests the tool inventory control hosted in a shown ToolInventoryForm. The control loads the
 * inventory file named in the current user's registry, lists its tools, raises events when a tool
 * is picked or the inventory is switched, filters by shape and range, and draws tool images. The
 * constructor records every SelectedTool and SwitchToolInventory raise in _events as text, so
 * tests compare the exact sequence of events. Each test sets the registry value first and then
 * calls LoadDefaultInventory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PRIRALIA.DataModel.DataStructure;
using PRIRALIA.SpecialControlLib;
using Xunit;

namespace SpecialControlLib.Tests
{
    /// <summary>
    /// The tool inventory control as the add-ins use it: hosted in a window, loaded from the
    /// default inventory in the registry, then picked, filtered and switched through its own lists.
    /// </summary>
    public class ToolInventoryTests : IDisposable
    {
        const string OleKey = @"Software\Fenvilin Software\cadcam\OLEInventory";
        /// <summary>
        /// The test data sits in a data folder beside the test assembly.
        /// </summary>
        static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        readonly ToolInventoryForm _form = new ToolInventoryForm();
        /// <summary>
        /// Entries read "select &lt;tool&gt; &lt;shape&gt;" or "switch &lt;old file&gt; &lt;new
        /// file&gt;", with null written out for a null tool or shape.
        /// </summary>
        readonly List<string> _events = new List<string>();

        ToolInventory Inventory
        {
            get { return _form.toolInventory1; }
        }

        public ToolInventoryTests()
        {
            Inventory.SelectedTool += delegate (object sender, string toolInfor, ToolInformation shape)
            {
                _events.Add("select " + (toolInfor ?? "null") + " " + (shape == null ? "null" : shape.Shape));
            };
            Inventory.SwitchToolInventory += delegate (string befInventory, string curInventory)
            {
                _events.Add("switch " + Path.GetFileName(befInventory) + " " + Path.GetFileName(curInventory));
            };
            // The form is shown so that the list view processes selections.
            _form.Show();
        }

        public void Dispose()
        {
            _form.Close();
            _form.Dispose();
        }

        static void SetDefault(string file)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(OleKey);
            if (file == null)
                key.DeleteValue("FileName", false);
            else
                key.SetValue("FileName", file);
            key.Close();
        }

        T Find<T>(string name) where T : Control
        {
            return (T)Inventory.Controls.Find(name, true)[0];
        }

        List<string> Shown()
        {
            // Item texts in list order, after the filters have applied.
            return Find<ListView>("listViewTools").Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
        }

        void Pick(string name)
        {
            // First throws if no item has that name, so a filtered-out tool cannot be picked.
            Find<ListView>("listViewTools").Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
            // Lets the selection change reach the control's handler before the next assert.
            Application.DoEvents();
        }

        void LoadDefault()
        {
            SetDefault(Path.Combine(Data, "TOOLS.xml"));
            Inventory.LoadDefaultInventory();
        }

        [Fact]
        public void DefaultInventoryLoadsWithItsSPToolNames()
        {
            LoadDefault();

            Assert.Equal(Path.Combine(Data, "TOOLS.xml"), Inventory.GetInventoryFilePath);
            Assert.Equal(new[] { "RO10", "SQ30", "TRI", "DOT" }, Shown());
            // Only DOT and TRI are SP tools; the names are sorted because their returned order is
            // not under test.
            Assert.Equal(new[] { "DOT", "TRI" }, Inventory.GetSPToolNames().OrderBy(n => n));
            Assert.Contains("<Circle", Inventory.GetToolInfoByName("DOT").SPXml);
        }

        [Fact]
        public void PickRaisesSelectedToolAndUnselectRaisesNull()
        {
            LoadDefault();

            Pick("TRI");
            Inventory.UnselectTool();

            // Unselecting raises the event with both arguments null, after TRI's pick reported
            // shape SP.
            Assert.Equal(new[] { "select TRI SP", "select null null" }, _events);
            Assert.Empty(Find<ListView>("listViewTools").SelectedItems);
        }

        [Fact]
        public void SwitchingInventoryRaisesSwitchToolInventory()
        {
            LoadDefault();

            // Choosing another file in the combo switches inventory and replaces the listed tools.
            Find<ComboBox>("comboInventory").SelectedItem = "OTHER.csv";

            Assert.Equal(new[] { "switch TOOLS.xml OTHER.csv" }, _events);
            Assert.Equal(Path.Combine(Data, "OTHER.csv"), Inventory.GetInventoryFilePath);
            Assert.Equal(new[] { "RO5", "RE40X10" }, Shown());
        }

        [Fact]
        public void FilterShowsOnlyCheckedShapesAndRangesAndUnpicksAHiddenTool()
        {
            LoadDefault();
            CheckedListBox shapes = Find<CheckedListBox>("checkedListShape");
            CheckedListBox ranges = Find<CheckedListBox>("checkedListRange");
            Pick("SQ30");

            // Shape and range filters narrow the list together: SP leaves TRI and DOT, adding
            // range B leaves DOT, and unchecking SP with B still checked shows SQ30 and DOT.
            shapes.SetItemChecked(shapes.Items.IndexOf("SP"), true);
            Assert.Equal(new[] { "TRI", "DOT" }, Shown());

            ranges.SetItemChecked(ranges.Items.IndexOf("B"), true);
            Assert.Equal(new[] { "DOT" }, Shown());

            shapes.SetItemChecked(shapes.Items.IndexOf("SP"), false);
            Assert.Equal(new[] { "SQ30", "DOT" }, Shown());
            // Hiding SQ30 unpicked it and raised the null selection, and showing it again does not
            // pick it back.
            Assert.Equal(new[] { "select SQ30 SQ", "select null null" }, _events);
        }

        [Fact]
        public void SPToolsArePicturedAtTheirRangesSpan()
        {
            SetDefault(Path.Combine(Data, "NONE.xml"));
            Inventory.LoadDefaultInventory();

            // BOX, of range NONE, is 40 units wide and fills the 64-pixel picture less its margin,
            // so its sides are in sight. OB's outline follows an empty edge, as an obround's does.
            Assert.Equal(new[] { "BOX", "OB" }, Shown());
            // The images keyed "1" and "2" must each have a lit pixel somewhere on their middle
            // row.
            Bitmap img = (Bitmap)Find<ListView>("listViewTools").LargeImageList.Images["1"];
            Assert.Contains(Enumerable.Range(0, img.Width), x => img.GetPixel(x, img.Height / 2).R > 0);
            img = (Bitmap)Find<ListView>("listViewTools").LargeImageList.Images["2"];
            Assert.Contains(Enumerable.Range(0, img.Width), x => img.GetPixel(x, img.Height / 2).R > 0);
        }

        [Theory]
        [InlineData(null, "No default tool inventory is set.")]
        [InlineData("MISSING.xml", "does not exist")]
        public void WithoutAUsableDefaultNothingLoads(string file, string status)
        {
            // Null leaves no registry value, while MISSING.xml names a file that is not in the
            // data folder.
            SetDefault(file == null ? null : Path.Combine(Data, file));

            Inventory.LoadDefaultInventory();

            // Either way nothing is loaded, and the status label says why.
            Assert.Null(Inventory.GetInventoryFilePath);
            Assert.Empty(Inventory.GetSPToolNames());
            Assert.Empty(Shown());
            Assert.Contains(status, Find<Label>("labelStatus").Text);
        }
    }
}
