using System.Drawing;
using System.Windows.Forms;
using PRIRALIA.SpecialControlLib;
using PRIRALIA.InvAddIn.Browser;

namespace PRIRALIA.InvAddIn
{
    public class InventoryContainer : Form
    {
        private System.ComponentModel.IContainer components;
        private PRIRALIA.SpecialControlLib.ToolInventory toolInventory1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolInventory1 = new PRIRALIA.SpecialControlLib.ToolInventory();
            this.SuspendLayout();
            // 
            // toolInventory1
            // 
            this.toolInventory1.DisplayUnit = "Inch";
            this.toolInventory1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolInventory1.ImportUnit = "Inch";
            this.toolInventory1.Location = new System.Drawing.Point(0, 0);
            this.toolInventory1.Name = "toolInventory1";
            this.toolInventory1.Size = new System.Drawing.Size(1000, 519);
            this.toolInventory1.TabIndex = 0;
            // 
            // InventoryContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 519);
            this.Controls.Add(this.toolInventory1);
            this.Name = "InventoryContainer";
            this.Text = "InventoryContainer";
            this.ResumeLayout(false);

        }

        public InventoryContainer()
        {
            InitializeComponent();
        }
    }
}
