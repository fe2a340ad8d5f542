namespace PRIRALIA.SpecialControlLib
{
    partial class ToolInventoryForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Form overrides dispose to clean up the component list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public ToolInventory toolInventory1;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolInventory1 = new ToolInventory();
            this.SuspendLayout();
            // 
            // toolInventory1
            // 
            this.toolInventory1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolInventory1.Location = new System.Drawing.Point(0, 0);
            this.toolInventory1.Name = "toolInventory1";
            this.toolInventory1.Size = new System.Drawing.Size(905, 516);
            this.toolInventory1.TabIndex = 0;
            // 
            // ToolInventoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(905, 516);
            this.Controls.Add(this.toolInventory1);
            this.Name = "ToolInventoryForm";
            this.Text = "ToolInventoryForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
