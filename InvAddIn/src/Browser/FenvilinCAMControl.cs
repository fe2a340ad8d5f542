using System;
using System.Drawing;
using System.Windows.Forms;

using Inventor;

namespace PRIRALIA.InvAddIn.Browser
{
    /// <summary>
    /// The floating form of the FenvilinCAM Manager: it holds a browser control of its own for the
    /// active document, whose dock button docks the browser back into a pane.
    /// </summary>
    public class FenvilinCAMControl : Form
    {
        private Inventor.Application _inventorApplication;
        private BrowserControl _browserControl;

        public FenvilinCAMControl(Inventor.Application inventorApplication)
        {
            _inventorApplication = inventorApplication;

            Document document = _inventorApplication.ActiveDocument;
            if (document is PartDocument)
                _browserControl = new PartBrowserControl();
            else
                _browserControl = new BrowserControl();

            InitializeComponent();

            _browserControl.IsFloating = true;
            _browserControl.Initialize(document);
        }

        public BrowserControl BrowserControl
        {
            get { return _browserControl; }
        }

        /// <summary>
        /// Shows the form as a tool window that stays above the host's window.
        /// </summary>
        public void ShowAsChild()
        {
            this.TopMost = true;
            this.Show();
        }

        #region "component"

        void InitializeComponent()
        {
            this.SuspendLayout();

            this._browserControl.Dock = DockStyle.Fill;

            this.Controls.Add(this._browserControl);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(260, 420);
            this.Name = "FenvilinCAMControl";
            this.Text = "FenvilinCAM Manager";

            this.ResumeLayout(false);
        }

        #endregion
    }
}
