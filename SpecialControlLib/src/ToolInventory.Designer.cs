namespace PRIRALIA.SpecialControlLib
{
    partial class ToolInventory
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Label labelInventory;
        private System.Windows.Forms.ComboBox comboInventory;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.TableLayoutPanel tableFilter;
        private System.Windows.Forms.Label labelShape;
        private System.Windows.Forms.CheckedListBox checkedListShape;
        private System.Windows.Forms.Label labelRange;
        private System.Windows.Forms.CheckedListBox checkedListRange;
        private System.Windows.Forms.ListView listViewTools;
        private System.Windows.Forms.ImageList imageListTools;
        private System.Windows.Forms.Panel panelPreview;
        private ToolPreviewer toolPreviewer1;
        private System.Windows.Forms.Label labelToolInfo;
        private System.Windows.Forms.OpenFileDialog openInventoryDialog;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelTop = new System.Windows.Forms.Panel();
            this.labelInventory = new System.Windows.Forms.Label();
            this.comboInventory = new System.Windows.Forms.ComboBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.tableFilter = new System.Windows.Forms.TableLayoutPanel();
            this.labelShape = new System.Windows.Forms.Label();
            this.checkedListShape = new System.Windows.Forms.CheckedListBox();
            this.labelRange = new System.Windows.Forms.Label();
            this.checkedListRange = new System.Windows.Forms.CheckedListBox();
            this.listViewTools = new System.Windows.Forms.ListView();
            this.imageListTools = new System.Windows.Forms.ImageList(this.components);
            this.panelPreview = new System.Windows.Forms.Panel();
            this.toolPreviewer1 = new ToolPreviewer();
            this.labelToolInfo = new System.Windows.Forms.Label();
            this.openInventoryDialog = new System.Windows.Forms.OpenFileDialog();
            this.panelTop.SuspendLayout();
            this.tableFilter.SuspendLayout();
            this.panelPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.labelInventory);
            this.panelTop.Controls.Add(this.comboInventory);
            this.panelTop.Controls.Add(this.buttonBrowse);
            this.panelTop.Controls.Add(this.labelStatus);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(905, 30);
            this.panelTop.TabIndex = 0;
            // 
            // labelInventory
            // 
            this.labelInventory.AutoSize = true;
            this.labelInventory.Location = new System.Drawing.Point(6, 8);
            this.labelInventory.Name = "labelInventory";
            this.labelInventory.Size = new System.Drawing.Size(54, 13);
            this.labelInventory.TabIndex = 0;
            this.labelInventory.Text = "Inventory:";
            // 
            // comboInventory
            // 
            this.comboInventory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboInventory.Location = new System.Drawing.Point(66, 4);
            this.comboInventory.Name = "comboInventory";
            this.comboInventory.Size = new System.Drawing.Size(240, 21);
            this.comboInventory.TabIndex = 1;
            this.comboInventory.SelectedIndexChanged += new System.EventHandler(this.comboInventory_SelectedIndexChanged);
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(312, 3);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowse.TabIndex = 2;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(396, 8);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(0, 13);
            this.labelStatus.TabIndex = 3;
            // 
            // tableFilter
            // 
            this.tableFilter.ColumnCount = 1;
            this.tableFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableFilter.Controls.Add(this.labelShape, 0, 0);
            this.tableFilter.Controls.Add(this.checkedListShape, 0, 1);
            this.tableFilter.Controls.Add(this.labelRange, 0, 2);
            this.tableFilter.Controls.Add(this.checkedListRange, 0, 3);
            this.tableFilter.Dock = System.Windows.Forms.DockStyle.Left;
            this.tableFilter.Location = new System.Drawing.Point(0, 30);
            this.tableFilter.Name = "tableFilter";
            this.tableFilter.RowCount = 4;
            this.tableFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableFilter.Size = new System.Drawing.Size(110, 486);
            this.tableFilter.TabIndex = 1;
            // 
            // labelShape
            // 
            this.labelShape.AutoSize = true;
            this.labelShape.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelShape.Name = "labelShape";
            this.labelShape.TabIndex = 0;
            this.labelShape.Text = "Shape";
            // 
            // checkedListShape
            // 
            this.checkedListShape.CheckOnClick = true;
            this.checkedListShape.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListShape.Name = "checkedListShape";
            this.checkedListShape.TabIndex = 1;
            this.checkedListShape.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListShape_ItemCheck);
            // 
            // labelRange
            // 
            this.labelRange.AutoSize = true;
            this.labelRange.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelRange.Name = "labelRange";
            this.labelRange.TabIndex = 2;
            this.labelRange.Text = "Range";
            // 
            // checkedListRange
            // 
            this.checkedListRange.CheckOnClick = true;
            this.checkedListRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListRange.Name = "checkedListRange";
            this.checkedListRange.TabIndex = 3;
            this.checkedListRange.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListRange_ItemCheck);
            // 
            // listViewTools
            // 
            this.listViewTools.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewTools.HideSelection = false;
            this.listViewTools.LargeImageList = this.imageListTools;
            this.listViewTools.Location = new System.Drawing.Point(110, 30);
            this.listViewTools.MultiSelect = false;
            this.listViewTools.Name = "listViewTools";
            this.listViewTools.Size = new System.Drawing.Size(575, 486);
            this.listViewTools.TabIndex = 2;
            this.listViewTools.UseCompatibleStateImageBehavior = false;
            this.listViewTools.SelectedIndexChanged += new System.EventHandler(this.listViewTools_SelectedIndexChanged);
            // 
            // imageListTools
            // 
            this.imageListTools.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListTools.ImageSize = new System.Drawing.Size(64, 64);
            // 
            // panelPreview
            // 
            this.panelPreview.Controls.Add(this.labelToolInfo);
            this.panelPreview.Controls.Add(this.toolPreviewer1);
            this.panelPreview.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelPreview.Location = new System.Drawing.Point(685, 30);
            this.panelPreview.Name = "panelPreview";
            this.panelPreview.Size = new System.Drawing.Size(220, 486);
            this.panelPreview.TabIndex = 3;
            // 
            // toolPreviewer1
            // 
            this.toolPreviewer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolPreviewer1.Location = new System.Drawing.Point(0, 0);
            this.toolPreviewer1.Name = "toolPreviewer1";
            this.toolPreviewer1.Size = new System.Drawing.Size(220, 200);
            this.toolPreviewer1.TabIndex = 0;
            // 
            // labelToolInfo
            // 
            this.labelToolInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelToolInfo.Location = new System.Drawing.Point(0, 200);
            this.labelToolInfo.Name = "labelToolInfo";
            this.labelToolInfo.Padding = new System.Windows.Forms.Padding(4);
            this.labelToolInfo.Size = new System.Drawing.Size(220, 286);
            this.labelToolInfo.TabIndex = 1;
            // 
            // openInventoryDialog
            // 
            this.openInventoryDialog.Filter = "Tool inventory (*.xml;*.csv;*.inv)|*.xml;*.csv;*.inv";
            this.openInventoryDialog.Title = "Switch tool inventory";
            // 
            // ToolInventory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewTools);
            this.Controls.Add(this.panelPreview);
            this.Controls.Add(this.tableFilter);
            this.Controls.Add(this.panelTop);
            this.Name = "ToolInventory";
            this.Size = new System.Drawing.Size(905, 516);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.tableFilter.ResumeLayout(false);
            this.tableFilter.PerformLayout();
            this.panelPreview.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
