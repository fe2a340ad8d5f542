/*
 * Edits and stores a table that pairs SWF names with SPT names in an XML file beside the inventory
 * file, and looks those pairs up later. On Load the form reads the XML and keeps only pairs whose
 * names appear in the supplied lists and whose SPT has a ".spt" file in the tool folder. It then
 * fills the read-only grid. Double-clicking a cell lays a hidden combo box over it, and choosing
 * an entry writes into that cell. On closing, the table is checked for repeated or digit-suffixed
 * names, and complete rows are written back. MappingSptCommonUtil finds the inventory file through
 * the registry and returns the SPT for a feature name by prefix match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Data;
using System.Drawing;
using System.Runtime;
using PRIRALIA.CommonUtilLib.Win32;
using System.Management;

namespace PRIRALIA.SwCAMAddin
{
    public class MappingSPTForm : Form
    {
        /// <summary>
        /// Static, so it is shared by every instance; IsMappingXmlPath builds it from the inventory
        /// path, and WriteXml saves to it.
        /// </summary>
        private static string _sptMappingXml = null;

        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;

        /// <summary>
        /// One row of the table: strSWF is grid column 0 and strSPT is column 1, written to XML as
        /// the FT and SPT elements.
        /// </summary>
        public struct MapData
        {
            public string strSWF;
            public string strSPT;
        }

        /// <summary>
        /// Filled by ReadXml when the form loads, then cleared and rebuilt from the grid in
        /// FormClosing just before WriteXml serializes it.
        /// </summary>
        List<MapData> m_listMapData = new List<MapData>();
        /// <summary>
        /// Both combos are added to the grid's own Controls in Load and stay hidden until a
        /// double-click places one over a cell, because the grid columns are read-only.
        /// </summary>
        ComboBox m_cmbSWF = new ComboBox();
        ComboBox m_cmbSPT = new ComboBox();

        /// <summary>
        /// Holds whatever list reference SetSPToolNames passes; it is used both as the choices in
        /// the SPT combo and as the filter in ReadXml.
        /// </summary>
        List<string> m_SPToolNameList = new List<string>();
        /// <summary>
        /// Filled by SetFToolNames; supplies the SWF combo choices and the FT filter in ReadXml.
        /// </summary>
        List<string> m_FToolNameList = new List<string>();
        private string _invFilePath = null;
        private List<string> m_FToolNameAllList = new List<string>();

        /// <summary>
        /// Cleared and refilled by ValidateMappingSPT with the names it rejects; FormClosing skips
        /// rows whose SWF name is in it.
        /// </summary>
        private List<string> m_FilterSWFlist = new List<string>();
        /// <summary>
        /// Read in Load before ReadXml runs; the name and ".spt" are appended straight onto it to
        /// test whether a tool file exists.
        /// </summary>
        private string _sptFileFolder = null;
        private System.ComponentModel.IContainer components = null;

        public MappingSPTForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Derives the XML path by swapping the inventory file's extension for ".xml" in the same
        /// folder, e.g. "D:\data\inv.dat" gives "D:\data\inv.xml". The field is set even when the
        /// file is absent, so WriteXml can create it later. Only an existing file is published to
        /// MappingSptCommonUtil and returns true.
        /// </summary>
        private bool IsMappingXmlPath()
        {
            // 查詢新的xml
            // 判斷是否存在新的xml
            string invName = Path.GetFileNameWithoutExtension(_invFilePath);
            string filePath = Path.GetDirectoryName(_invFilePath);
            _sptMappingXml = (filePath + @"\" + invName + ".xml");
            // 如果存在新的階的xml，則資訊存入靜態變數
            if (File.Exists(_sptMappingXml))
            {
                MappingSptCommonUtil.GetSptMappingXml = _sptMappingXml;
                return true;

            }
            else
                return false;
        }

        //取得SPTName
        public void SetSPToolNames(List<string> listSPToolName)
        {
            // Stores the caller's list itself rather than a copy.
            m_SPToolNameList = listSPToolName;
        }

        /// <summary>
        /// Keeps the caller's list in m_FToolNameAllList and appends its items to m_FToolNameList;
        /// each call adds to what earlier calls put there.
        /// </summary>
        public void SetFToolNames(List<string> listFToolName)
        {
            m_FToolNameAllList = listFToolName;
            for (int i = 0; i < m_FToolNameAllList.Count; i++)
                m_FToolNameList.Add(m_FToolNameAllList[i]);


        }



        /// <summary>
        /// Load reads this through ReadXml, so it must be set before the form is shown; while it is
        /// null, WriteXml builds the document but does not save it.
        /// </summary>
        public string SetInventoryFilePath
        {
            set { _invFilePath = value; }
            get { return _invFilePath; }
        }


        /// <summary>
        /// Builds a MappingTable root with one item per entry, each holding FT then SPT, and
        /// overwrites the file at _sptMappingXml. Any error is shown in a message box and not
        /// rethrown.
        /// </summary>
        private void WriteXml()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement doc = xmlDoc.CreateElement("MappingTable");
                xmlDoc.AppendChild(doc); 
                
                for (int i = 0; i < m_listMapData.Count; i++)
                {
                    XmlNode node = xmlDoc.CreateElement("item");
                    doc.AppendChild(node);

                    XmlElement xe1 = xmlDoc.CreateElement("FT");
                    xe1.InnerText = m_listMapData[i].strSWF;
                    node.AppendChild(xe1);
                    xe1 = xmlDoc.CreateElement("SPT");
                    xe1.InnerText = m_listMapData[i].strSPT;
                    node.AppendChild(xe1);
                }
                if(_invFilePath != null)
                    xmlDoc.Save(_sptMappingXml);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ReadXml()
        {
            // Cleared first so the list holds only what this read finds.
            m_listMapData.Clear();



            XmlElement xmlRoot = null;
            MapData mapData;
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the loader does not fetch external resources such as DTDs that the
            // file refers to.
            xmlDoc.XmlResolver = null;
            try
            {
                if (IsMappingXmlPath())
                {
                    // Any exception, such as an item without an FT or SPT child, ends the read;
                    // pairs already added are kept and the message is shown.
                    xmlDoc.Load(_sptMappingXml);
                    xmlRoot = xmlDoc.DocumentElement;
                    if (xmlRoot != null)
                    {
                        XmlNodeList itemNodeList = xmlRoot.ChildNodes;
                        foreach (XmlNode itemNode in itemNodeList)
                        {
                            XmlNode ftNode = itemNode.SelectSingleNode("FT");
                            XmlNode sptNode = itemNode.SelectSingleNode("SPT");

                            // MapData is a struct, so Add copies it and the same local can be
                            // reused for each item.
                            mapData.strSWF = ftNode.InnerText;
                            mapData.strSPT = sptNode.InnerText;

                            bool bFindSPT = false;
                            // An SPT name counts only when it is in the SPT list and its ".spt"
                            // file exists in the tool folder; the search stops at the first name
                            // match, whether or not the file is there.
                            for (int f = 0; f < m_SPToolNameList.Count; f++)
                            {
                                if (sptNode.InnerText == m_SPToolNameList[f])
                                {
                                    // _sptFileFolder is joined to the name without a separator, so
                                    // the folder value must already end with one.
                                    string sptFile = _sptFileFolder + sptNode.InnerText + ".spt";
                                    if (File.Exists(sptFile))
                                        bFindSPT = true;
                                    break;
                                }
                            }
                            bool bFindFT = false;
                            // The FT name must match an entry in m_FToolNameList exactly; a pair
                            // is kept only when both tests pass.
                            for (int i = 0; i < m_FToolNameList.Count; i++)
                            {
                                if (ftNode.InnerText == m_FToolNameList[i])
                                {
                                    bFindFT = true;
                                    break;
                                }
                            }


                            if (bFindSPT && bFindFT)
                                m_listMapData.Add(mapData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The leading empty row lets the user pick a blank, and DropDownList limits the choice to
        /// the listed names.
        /// </summary>
        private void BindSWF()
        {
            DataTable dtble = new DataTable();
            dtble.Columns.Add("Name");

            DataRow dr = dtble.NewRow();
            dr[0] = "";
            dtble.Rows.Add(dr);
            for (int i = 0; i < m_FToolNameList.Count; i++)
            {
                dr = dtble.NewRow();
                dr[0] = m_FToolNameList[i];
                dtble.Rows.Add(dr);
            }

            m_cmbSWF.DisplayMember = "Name";
            m_cmbSWF.DataSource = dtble;
            m_cmbSWF.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Same binding as BindSWF, using the SPT names.
        /// </summary>
        private void BindSPT()
        {
            DataTable dtble = new DataTable();
            dtble.Columns.Add("Name");

            DataRow dr = dtble.NewRow();
            dr[0] = "";
            dtble.Rows.Add(dr);
            for (int i = 0; i < m_SPToolNameList.Count; i++)
            {
                dr = dtble.NewRow();
                dr[0] = m_SPToolNameList[i];
                dtble.Rows.Add(dr);
            }

            m_cmbSPT.DisplayMember = "Name";
            m_cmbSPT.DataSource = dtble;
            m_cmbSPT.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Appends rows in list order, so grid row i shows list entry i; this assumes the grid
        /// starts empty.
        /// </summary>
        private void BindData()
        {
            for (int i = 0; i < m_listMapData.Count; i++)
            {
                dataGridView1.Rows.Add();
                dataGridView1[0, i].Value = m_listMapData[i].strSWF;
                dataGridView1[1, i].Value = m_listMapData[i].strSPT;
            }
        }

        private void MappingSPTForm_Load(object sender, EventArgs e)
        {
            // The folder must be known before ReadXml, because ReadXml tests for ".spt" files in
            // it.
            _sptFileFolder = WindowsAPI.GetFabriWinFolder("MSF_DEFAULT_SPECIAL_TOOL_PATH");

            ReadXml();
            dataGridView1.Controls.Add(m_cmbSWF);
            dataGridView1.Controls.Add(m_cmbSPT);
            BindSWF();
            BindSPT();
            BindData();

            m_cmbSWF.Visible = false;
            m_cmbSPT.Visible = false;
            // Handlers are attached only after binding, so selection changes raised while
            // DataSource is set do not write into the grid.
            m_cmbSWF.SelectedIndexChanged += new EventHandler(m_cmbSWF_SelectedIndexChanged);
            m_cmbSPT.SelectedIndexChanged += new EventHandler(m_cmbSPT_SelectedIndexChanged);
            dataGridView1.RowPostPaint += new DataGridViewRowPostPaintEventHandler(dataGridView1_RowPostPaint);
        }

        /// <summary>
        /// Draws the 1-based row number right-aligned in the row header, e.g. row index 0 shows
        /// "1"; the width is reduced by 4 to leave a small right margin.
        /// </summary>
        private void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            Rectangle rectangle = new Rectangle(e.RowBounds.Location.X, e.RowBounds.Location.Y, dataGridView1.RowHeadersWidth - 4, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), dataGridView1.RowHeadersDefaultCellStyle.Font,
                rectangle, dataGridView1.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }

        private void dataGridView1_CurrentCellChanged(object sender, EventArgs e)
        {
        }

        void m_cmbSWF_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo only appears over the current cell after a double-click, so its text lands
            // in that cell.
            dataGridView1.CurrentCell.Value = m_cmbSWF.Text;
        }

        void m_cmbSPT_SelectedIndexChanged(object sender, EventArgs e)
        {
            dataGridView1.CurrentCell.Value = m_cmbSPT.Text;
        }

        private void dataGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // The combos sit at fixed pixel positions taken from a cell rectangle, so any change
            // of column width or scroll position would leave them over the wrong spot; they are
            // hidden instead.
            m_cmbSPT.Visible = false;
            m_cmbSWF.Visible = false;
        }

        private void dataGridView1_Scroll(object sender, ScrollEventArgs e)
        {
            m_cmbSPT.Visible = false;
            m_cmbSWF.Visible = false;
        }

        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {

            // A row index of -1 means the click missed all rows, and a column index of -1 means it
            // hit the row header.
            int rowOrder = dataGridView1.HitTest(e.X, e.Y).RowIndex;
            int columnOrder = dataGridView1.HitTest(e.X, e.Y).ColumnIndex;

            if (e.Button == MouseButtons.Right)
            {
                if (dataGridView1.Rows.Count > 0)
                {
                    // On a grid with rows, the menu only opens for a right-click on a row header;
                    // that row becomes current so Delete acts on it.
                    if (rowOrder >= 0 && columnOrder == -1)
                    {
                        dataGridView1.CurrentCell = dataGridView1[0, rowOrder];
                        if (deleteToolStripMenuItem.Enabled == false)
                            deleteToolStripMenuItem.Enabled = true;
                        contextMenuStrip1.Show(dataGridView1, e.Location);
                        m_cmbSPT.Visible = false;
                        m_cmbSWF.Visible = false;
                    }
                }
                else
                {
                    // With no rows there is nothing to delete, so only Add stays usable.
                    deleteToolStripMenuItem.Enabled = false;
                    contextMenuStrip1.Show(dataGridView1, e.Location);
                }
            }

            if (e.Button == MouseButtons.Left)
            {
                // A left click ends any edit in progress by hiding both combos.
                m_cmbSPT.Visible = false;
                m_cmbSWF.Visible = false;
            }
        }

        /// <summary>
        /// Places the combo for the current cell's column over that cell's display rectangle,
        /// preset with the cell's text or blank, and hides the other combo so only one edit is
        /// open.
        /// </summary>
        private void dataGridView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            int rowOrder = dataGridView1.HitTest(e.X, e.Y).RowIndex;
            int columnOrder = dataGridView1.HitTest(e.X, e.Y).ColumnIndex;

            if (e.Button == MouseButtons.Left)
            {
                if (rowOrder >= 0 && columnOrder >= 0)
                {
                    if (dataGridView1.CurrentCell.ColumnIndex == 0)
                    {
                        m_cmbSPT.Visible = false;

                        Rectangle rect = dataGridView1.GetCellDisplayRectangle(dataGridView1.CurrentCell.ColumnIndex, dataGridView1.CurrentCell.RowIndex, false);
                        m_cmbSWF.Left = rect.Left;
                        m_cmbSWF.Top = rect.Top;
                        m_cmbSWF.Width = rect.Width;
                        m_cmbSWF.Height = rect.Height;
                        if (dataGridView1.CurrentCell.Value != null)
                            m_cmbSWF.Text = dataGridView1.CurrentCell.Value.ToString();
                        else
                            m_cmbSWF.Text = "";
                        m_cmbSWF.Visible = true;
                    }
                    else if (dataGridView1.CurrentCell.ColumnIndex == 1)
                    {
                        m_cmbSWF.Visible = false;

                        Rectangle rect = dataGridView1.GetCellDisplayRectangle(dataGridView1.CurrentCell.ColumnIndex, dataGridView1.CurrentCell.RowIndex, false);
                        m_cmbSPT.Left = rect.Left;
                        m_cmbSPT.Top = rect.Top;
                        m_cmbSPT.Width = rect.Width;
                        m_cmbSPT.Height = rect.Height;
                        if (dataGridView1.CurrentCell.Value != null)
                            m_cmbSPT.Text = dataGridView1.CurrentCell.Value.ToString();
                        else
                            m_cmbSPT.Text = "";
                        m_cmbSPT.Visible = true;
                    }
                }
            }
        }

        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The new row's cells stay null until a value is chosen; FormClosing uses that to tell
            // untouched cells apart.
            dataGridView1.Rows.Add();
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Errors from the removal are shown as a message and the row stays.
                DataGridViewRow dgwrow = dataGridView1.CurrentRow;
                if (dataGridView1.Rows != null)
                    dataGridView1.Rows.Remove(dgwrow);
            }
            catch (Exception)
            {
                MessageBox.Show("Row cannot be null.");
            }
        }


        /// <summary>
        /// Checks the SWF names of rows with both cells set. It first rejects exact repeats. It
        /// then rejects pairs where one name is the other plus only digits. GetSptNameByFeatName
        /// takes the first FT that starts a feature name, so "Rib" listed before "Rib12" would also
        /// claim feature "Rib12". Returns false after showing the first problem found.
        /// </summary>
        private bool ValidateMappingSPT()
        {
            List<string> swfNames = new List<string>();
            m_FilterSWFlist.Clear();

            for (int n = 0; n < dataGridView1.RowCount; n++)
            {
                // A row with only one cell set is left out here; FormClosing asks about those
                // rows.
                if (dataGridView1[0, n].Value != null && dataGridView1[1, n].Value != null)
                {
                    string swfname = dataGridView1[0, n].Value.ToString();
                    swfNames.Add(swfname);
                }

            }
            if (swfNames.Count > 0)
            {
                //检测是否有重复（针对相同的源特征匹配不同的特征库特征）
                for (int i = 0; i < swfNames.Count; i++)
                {
                    string name1 = swfNames[i];
                    for (int j = i + 1; j < swfNames.Count; j++)
                    {
                        string name2 = swfNames[j];
                        if (name1 == name2)
                        {
                            m_FilterSWFlist.Add(name1);
                        }

                    }
                }

                if (m_FilterSWFlist.Count > 0)
                {
                    // Only the first repeated name is reported, e.g. "Rib" in two rows.
                    string strError = "Please make sure the forming tool: \"" + m_FilterSWFlist[0] + "\" is unique in the mapping form!";
                    MessageBox.Show(strError);
                    return false;
                }

            }

            if (swfNames.Count > 0)
            {
                for (int i = 0; i < swfNames.Count; i++)
                {
                    string name1 = swfNames[i];
                    for (int j = i + 1; j < swfNames.Count; j++)
                    {
                        string name2 = swfNames[j];
                        // True when either name starts the other, e.g. "Rib" and "Rib12".
                        if (name1.IndexOf(name2) == 0 || name2.IndexOf(name1) == 0)
                        {
                            // Equal names also pass the prefix test but have no extra tail to
                            // check.
                            if (name1 == name2)
                                continue;

                            int nBeginPos, nEndPos;
                            string longerName;
                            if (name1.Length > name2.Length)
                            {
                                nBeginPos = name2.Length;
                                nEndPos = name1.Length;
                                longerName = name1;
                            }
                            else
                            {
                                nBeginPos = name1.Length;
                                nEndPos = name2.Length;
                                longerName = name2;
                            }
                            bool bIsError = false;
                            // Checks only the tail the longer name adds: for "Rib" and "Rib12" it
                            // checks "12", which is all digits, so the pair is rejected; "RibA"
                            // would be accepted.
                            for (int k = nBeginPos; k < nEndPos; k++)
                            {
                                if (longerName[k] < '0' || longerName[k] > '9')
                                {
                                    bIsError = true;
                                    break;
                                }
                            }
                            if (bIsError == false)
                            {
                                m_FilterSWFlist.Add(name2);
                                string strError = "Please do not name the forming tool,like: \"" + name1 + "\" and  \"" + name2 + "\"";
                                MessageBox.Show(strError);
                                return false;
                            }

                        }

                    }
                }
            }
            return true;

        }

        /// <summary>
        /// Cancels the close while validation fails. Otherwise it rebuilds the list from the grid
        /// and saves it. A row is kept when both cells are non-empty, its name is not flagged and
        /// its ".spt" file exists. Choosing the blank combo entry stores "" rather than null, so
        /// such a row is dropped here without a prompt.
        /// </summary>
        private void MappingSPTForm_FormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MapData mapData;
            if (ValidateMappingSPT() == false)
                e.Cancel = true;
            else
            {
                m_listMapData.Clear();
                for (int n = 0; n < dataGridView1.RowCount; n++)
                {
                    if (dataGridView1[0, n].Value != null && dataGridView1[1, n].Value != null)
                    {
                        mapData.strSWF = dataGridView1[0, n].Value.ToString();

                        bool bFind = false;
                        for (int j = 0; j < m_FilterSWFlist.Count; j++)
                        {
                            if (mapData.strSWF == m_FilterSWFlist[j])
                            {
                                bFind = true;
                                break;
                            }
                        }
                        if (bFind == false)
                        {
                            mapData.strSPT = dataGridView1[1, n].Value.ToString();

                            // 有effective 的資料將存至xml
                            if (mapData.strSWF.Length > 0 && mapData.strSPT.Length > 0)
                            {
                                string sptFile = _sptFileFolder + mapData.strSPT + ".spt";
                                if (File.Exists(sptFile))
                                {
                                    m_listMapData.Add(mapData);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Rows left wholly untouched are ignored; rows with one side chosen lead
                        // to the prompt below.
                        if (dataGridView1[0, n].Value == null && dataGridView1[1, n].Value == null)
                        {
                            continue;
                        }
                        else
                        {
                            // Yes cancels the close and returns to editing. No skips that row, and
                            // the prompt repeats for each later half-filled row.
                            DialogResult dr = MessageBox.Show("Some feature haven't been matched,do you want to match it?", "Matching", MessageBoxButtons.YesNo);
                            if (dr == DialogResult.Yes)
                            {
                                e.Cancel = true;
                                return;
                            }
                            else if (dr == DialogResult.No)
                            {
                                continue;
                            }
                        }
                    }
                }
                // Runs only when the close was not cancelled; the file is overwritten with the
                // rebuilt list.
                WriteXml();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Frees the components container, which owns the context menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid and both columns are read-only and users cannot add rows directly, so all edits
        /// go through the overlaid combos and the Add and Delete menu items; the grid events, Load
        /// and FormClosing are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.dataGridView1.Location = new System.Drawing.Point(27, 24);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.Size = new System.Drawing.Size(620, 207);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dataGridView1_Scroll);
            this.dataGridView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseDown);
            this.dataGridView1.CurrentCellChanged += new System.EventHandler(this.dataGridView1_CurrentCellChanged);
            this.dataGridView1.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView1_ColumnWidthChanged);
            this.dataGridView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseDoubleClick);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "SW Design Feature";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 300;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Tool to Assign from Inventory";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Width = 320;

            //
            //contextMenuStrip1
            //
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
                this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(106, 48);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(105, 22);
            this.addToolStripMenuItem.Text = "Add";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(105, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);

            // 
            // MappingSPTForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(679, 245);
            this.Controls.Add(this.dataGridView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MappingSPTForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Design Library Feature Tool Assignment configuration";
            this.Load += new System.EventHandler(this.MappingSPTForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MappingSPTForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
    //-------------------------------------------
    public class MappingSptCommonUtil
    {
        /// <summary>
        /// Kept separately from the form's field; it is set either by the form through the property
        /// below or by SetSptMappingXml.
        /// </summary>
        private static string _sptMappingXml = null;

        public MappingSptCommonUtil()
        {
        }

        /// <summary>
        /// Despite its name, this reads and writes the stored XML path.
        /// </summary>
        public static string GetSptMappingXml
        {
            set { _sptMappingXml = value; }
            get { return _sptMappingXml; }
        }

        /// <summary>
        /// Uses the same derivation as the form: same folder and name with ".xml". The path is
        /// stored whether or not the file exists, and the return value only reports whether it
        /// exists.
        /// </summary>
        public static bool SetSptMappingXml(string strInvFilePath)
        {
            string invName = Path.GetFileNameWithoutExtension(strInvFilePath);
            string filePath = Path.GetDirectoryName(strInvFilePath);
            _sptMappingXml = (filePath + @"\" + invName + ".xml");
            // 如果存在新的階的xml，則資訊存入靜態變數
            if (File.Exists(_sptMappingXml))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads the inventory file name from a current-user registry key. The XML path changes
        /// only when the value is a string of more than one character naming an existing file;
        /// otherwise the previous path stays.
        /// </summary>
        private static void GetSptMappingXmlFromReg()
        {
            Microsoft.Win32.RegistryKey oleReg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Fenvilin Software\cadcam\OLEInventory");
            if (oleReg != null)
            {
                string strFile = oleReg.GetValue("FileName") as string; //指向新的階檔
                if (strFile != null && strFile.Length > 1 && File.Exists(strFile))
                    SetSptMappingXml(strFile);
                oleReg.Close();
            }
        }

        /// <summary>
        /// Refreshes the path from the registry on every call, then returns the SPT of the first
        /// item whose FT starts featName, e.g. an FT of "Rib" with SPT "R1" matches feature "Rib3"
        /// and gives "R1". Returns null when there is no path, no match, or any error.
        /// </summary>
        public static string GetSptNameByFeatName(string featName)
        {
            string strSptName = null;
            XmlElement xmlRoot = null;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            GetSptMappingXmlFromReg();
            try
            {
                // A path is used even if the file is missing; the load error is caught and null is
                // returned.
                if (_sptMappingXml != null)
                {
                    xmlDoc.Load(_sptMappingXml);
                    xmlRoot = xmlDoc.DocumentElement;
                    if (xmlRoot != null)
                    {
                        XmlNodeList itemNodeList = xmlRoot.ChildNodes;
                        foreach (XmlNode itemNode in itemNodeList)
                        {
                            XmlNode ftNode = itemNode.SelectSingleNode("FT");
                            XmlNode sptNode = itemNode.SelectSingleNode("SPT");

                            string strFT = ftNode.InnerText;
                            if (featName.StartsWith(strFT))
                            {
                                strSptName = sptNode.InnerText;
                                break;
                            }
                        }
                    }
                }
                return strSptName;
            }
            catch (Exception)
            {
                return strSptName;
            }
        }
    }
}
