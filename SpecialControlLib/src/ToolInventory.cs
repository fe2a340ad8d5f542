using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

using PRIRALIA.DataModel.DataStructure;

namespace PRIRALIA.SpecialControlLib
{
    /// <summary>
    /// The tool inventory pane the add-ins dock: lists the tools of one inventory file (.xml, .csv
    /// or .inv) with their pictures, filters them by shape and range, previews the picked tool and
    /// tells the host which tool is picked. Inventor creates it by CLSID, SolidWorks by ProgID.
    /// </summary>
    [ComVisible(true)]
    [Guid("C3559783-0218-3ADE-8CB2-39513E054824")]
    [ProgId("PRIRALIA.SpecialControlLib.ToolInventory")]
    public partial class ToolInventory : UserControl
    {
        /// <summary>
        /// toolInfor is the tool name; both it and shape are null when the pick is dropped.
        /// </summary>
        public delegate void SelectedToolHandle(object sender, string toolInfor, ToolInformation shape);
        public delegate void SwitchToolInventoryHandle(string befInventory, string curInventory);

        public event SelectedToolHandle SelectedTool;
        public event SwitchToolInventoryHandle SwitchToolInventory;

        ToolInventoryData _inventory = new ToolInventoryData();
        string _inventoryFile = null;
        string _importUnit = "Inch";
        string _displayUnit = "Inch";
        FilterSetting _filter = new FilterSetting();
        // Draws the list pictures into bitmaps; it is never shown.
        ToolDisplay _painter = new ToolDisplay();
        // Set while the lists are refilled from code, so their change events do nothing.
        bool _filling = false;

        public ToolInventory()
        {
            InitializeComponent();
            _painter.Size = this.imageListTools.ImageSize;
        }

        /// <summary>
        /// Unit of the sizes in .inv files; used by the next inventory load.
        /// </summary>
        public string ImportUnit
        {
            get { return _importUnit; }
            set { _importUnit = value; }
        }

        /// <summary>
        /// Unit the sizes are shown in ("Inch" or mm); used by the next inventory load.
        /// </summary>
        public string DisplayUnit
        {
            get { return _displayUnit; }
            set { _displayUnit = value; }
        }

        /// <summary>
        /// The loaded inventory file, null while none is loaded.
        /// </summary>
        public string GetInventoryFilePath
        {
            get { return _inventoryFile; }
        }

        /// <summary>
        /// Loads the inventory file named in HKCU\Software\Fenvilin Software\cadcam\OLEInventory,
        /// value FileName. Without it, the status line says so and nothing is loaded.
        /// </summary>
        public void LoadDefaultInventory()
        {
            string file = null;
            RegistryKey oleReg = Registry.CurrentUser.OpenSubKey(@"Software\Fenvilin Software\cadcam\OLEInventory");
            if (oleReg != null)
            {
                file = oleReg.GetValue("FileName") as string;
                oleReg.Close();
            }

            if (file == null || file.Trim() == "")
            {
                this.labelStatus.Text = "No default tool inventory is set.";
                return;
            }
            this.LoadInventory(file);
        }

        public List<string> GetSPToolNames()
        {
            return _inventory.GetSptNames();
        }

        public ToolInformation GetToolInfoByName(string toolName)
        {
            return _inventory.GetToolInfoBySptName(toolName);
        }

        /// <summary>
        /// Drops the pick and tells the host with a null tool.
        /// </summary>
        public void UnselectTool()
        {
            _filling = true;
            this.listViewTools.SelectedItems.Clear();
            _filling = false;
            this.toolPreviewer1.Clear();
            this.labelToolInfo.Text = "";

            if (SelectedTool != null)
                SelectedTool(this, null, null);
        }

        /// <summary>
        /// Reads the file into a new ToolInventoryData. On failure the status line shows why and the
        /// inventory shown before stays.
        /// </summary>
        private bool LoadInventory(string file)
        {
            ToolInventoryData inventory = new ToolInventoryData();
            inventory.ImportUnit = _importUnit;
            inventory.DisplayUnit = _displayUnit;
            try
            {
                if (!File.Exists(file))
                    throw new Exception(file + " does not exist");

                switch (Path.GetExtension(file).ToLower())
                {
                    case ".xml":
                        inventory.ImportXml(file);
                        break;
                    case ".csv":
                        inventory.ImportCsv(file);
                        break;
                    case ".inv":
                        inventory.ImportInv(file);
                        break;
                    default:
                        throw new Exception("Application does not support the format of " + file);
                }
            }
            catch (Exception ex)
            {
                this.labelStatus.Text = ex.Message;
                return false;
            }

            _inventory = inventory;
            _inventoryFile = file;
            this.labelStatus.Text = inventory.ToolStock.Count + " tools";
            this.toolPreviewer1.Clear();
            this.labelToolInfo.Text = "";
            this.FillInventoryList();
            this.FillPictures();
            this.FillFilter();
            this.ShowTools();
            return true;
        }

        /// <summary>
        /// Loads another inventory and tells the host the file before and after.
        /// </summary>
        private void SwitchTo(string file)
        {
            string befInventory = _inventoryFile;
            if (!this.LoadInventory(file))
            {
                // The list goes back to the inventory still loaded.
                this.FillInventoryList();
                return;
            }
            if (SwitchToolInventory != null)
                SwitchToolInventory(befInventory, _inventoryFile);
        }

        /// <summary>
        /// Lists the inventory files in the folder of the loaded one and selects it.
        /// </summary>
        private void FillInventoryList()
        {
            _filling = true;
            this.comboInventory.Items.Clear();
            if (_inventoryFile != null)
            {
                List<string> names = new List<string>();
                foreach (string file in Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(_inventoryFile))))
                {
                    string ext = Path.GetExtension(file).ToLower();
                    if (ext == ".xml" || ext == ".csv" || ext == ".inv")
                        names.Add(Path.GetFileName(file));
                }
                names.Sort();
                this.comboInventory.Items.AddRange(names.ToArray());
                this.comboInventory.SelectedItem = Path.GetFileName(_inventoryFile);
            }
            _filling = false;
        }

        /// <summary>
        /// One picture per tool, drawn by ToolDisplay and keyed by the tool ID.
        /// </summary>
        private void FillPictures()
        {
            this.imageListTools.Images.Clear();
            foreach (ToolInformation tool in _inventory.ToolStock.Values)
            {
                Bitmap img = new Bitmap(this.imageListTools.ImageSize.Width, this.imageListTools.ImageSize.Height);
                _painter.SetToolInfo(ref img, tool, 0);
                this.imageListTools.Images.Add(tool.ID.ToString(), img);
            }
        }

        /// <summary>
        /// The shape and range codes of the inventory become the filter choices; nothing is checked,
        /// so every tool shows.
        /// </summary>
        private void FillFilter()
        {
            _filling = true;
            List<string> shapes = new List<string>();
            List<string> ranges = new List<string>();
            foreach (ToolInformation tool in _inventory.ToolStock.Values)
            {
                if (!shapes.Contains(tool.Shape))
                    shapes.Add(tool.Shape);
                if (!ranges.Contains(tool.Range))
                    ranges.Add(tool.Range);
            }
            shapes.Sort();
            ranges.Sort();
            this.checkedListShape.Items.Clear();
            this.checkedListShape.Items.AddRange(shapes.ToArray());
            this.checkedListRange.Items.Clear();
            this.checkedListRange.Items.AddRange(ranges.ToArray());
            _filter = new FilterSetting();
            _filling = false;
        }

        /// <summary>
        /// Lists the tools that pass the filter: an empty list of shapes or ranges lets every one
        /// pass. A picked tool that the filter hides is unpicked.
        /// </summary>
        private void ShowTools()
        {
            ToolInformation picked = this.PickedTool();
            bool pickedShown = false;

            _filling = true;
            this.listViewTools.BeginUpdate();
            this.listViewTools.Items.Clear();
            foreach (ToolInformation tool in _inventory.ToolStock.Values)
            {
                if (_filter.Shapes.Count > 0 && !_filter.Shapes.Contains(tool.Shape))
                    continue;
                if (_filter.Ranges.Count > 0 && !_filter.Ranges.Contains(tool.Range))
                    continue;

                ListViewItem item = new ListViewItem(tool.Name != "" ? tool.Name : tool.Shape);
                item.ImageKey = tool.ID.ToString();
                item.Tag = tool;
                this.listViewTools.Items.Add(item);
                if (tool == picked)
                {
                    item.Selected = true;
                    pickedShown = true;
                }
            }
            this.listViewTools.EndUpdate();
            _filling = false;

            if (picked != null && !pickedShown)
                this.UnselectTool();
        }

        private ToolInformation PickedTool()
        {
            if (this.listViewTools.SelectedItems.Count == 0)
                return null;
            return this.listViewTools.SelectedItems[0].Tag as ToolInformation;
        }

        /// <summary>
        /// Checked codes of the box, taking the check that is about to change into account.
        /// </summary>
        private List<string> CheckedCodes(CheckedListBox box, ItemCheckEventArgs e)
        {
            List<string> codes = new List<string>();
            for (int i = 0; i < box.Items.Count; i++)
            {
                CheckState state = (i == e.Index) ? e.NewValue : box.GetItemCheckState(i);
                if (state == CheckState.Checked)
                    codes.Add(box.Items[i].ToString());
            }
            return codes;
        }

        /// <summary>
        /// Sizes are kept in mm; an Inch display divides them by 25.4.
        /// </summary>
        private string ToolText(ToolInformation tool)
        {
            double cof = (_displayUnit == "Inch") ? 1 / 25.4 : 1;
            return tool.Name + "\r\nShape: " + tool.Shape + "   Range: " + tool.Range
                + "\r\nX: " + Math.Round(tool.X * cof, 4) + "   Y: " + Math.Round(tool.Y * cof, 4) + "   R: " + Math.Round(tool.R * cof, 4)
                + "  (" + _displayUnit + ")";
        }

        private void listViewTools_SelectedIndexChanged(object sender, EventArgs e)
        {
            ToolInformation tool = this.PickedTool();
            if (_filling || tool == null)
                return;

            this.labelToolInfo.Text = this.ToolText(tool);
            // ToolPreviewer reads SP, SE and TR outlines from the tool's .spt file only; tools
            // from an XML or CSV inventory carry theirs in SPXml and show in the list picture.
            if (tool.IsSP() && tool.SpToolFile == "")
                this.toolPreviewer1.Clear();
            else
                this.toolPreviewer1.SetToolInfo(tool, 0);

            if (SelectedTool != null)
                SelectedTool(this, tool.Name, tool);
        }

        private void comboInventory_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_filling || this.comboInventory.SelectedItem == null)
                return;
            string file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_inventoryFile)), this.comboInventory.SelectedItem.ToString());
            if (file != Path.GetFullPath(_inventoryFile))
                this.SwitchTo(file);
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            if (this.openInventoryDialog.ShowDialog(this) == DialogResult.OK)
                this.SwitchTo(this.openInventoryDialog.FileName);
        }

        private void checkedListShape_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_filling)
                return;
            _filter.Shapes = this.CheckedCodes(this.checkedListShape, e);
            this.ShowTools();
        }

        private void checkedListRange_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_filling)
                return;
            _filter.Ranges = this.CheckedCodes(this.checkedListRange, e);
            this.ShowTools();
        }
    }
}
