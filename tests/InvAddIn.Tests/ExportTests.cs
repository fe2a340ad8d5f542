/*
 * Drives the add-in's part export through the host application the way a user or an automation
 * client would, then checks the files it writes. Each test starts from a fresh temporary folder
 * that also serves as WINDIR and holds a win.ini whose default part path points at a parts
 * subfolder, and it opens plate.ipt with the add-in activated. AssignToolToPunch shows the docked
 * tool inventory in a real form so its list can select, then clicks the punch face. Export answers
 * the save dialog from a timer, because pressing Export blocks until the dialog closes. Dispose
 * clears WINDIR so later tests don't read this folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using InventorStandIn;
using PRIRALIA.InvAddIn;
using Xunit;

namespace InvAddIn.Tests
{
    /// <summary>Issue 6: Export, Save Part To SDDJ and the automation's part export.</summary>
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// Built in the constructor only after WINDIR and win.ini are in place.
        /// </summary>
        private Host _host;
        private SPartDocument _part;
        /// <summary>
        /// xUnit makes a new instance per test and the constructor deletes and recreates this
        /// folder, so files from an earlier test never satisfy a File.Exists check.
        /// </summary>
        private string _folder = Path.Combine(Path.GetTempPath(), "InvAddInExport");
        private Form _window = new Form();

        public ExportTests()
        {
            // The recursive delete also clears the parts subfolder left by an earlier run.
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
            Directory.CreateDirectory(_folder);
            // WIN.INI names the part folder and the dialog's start folder.
            Environment.SetEnvironmentVariable("WINDIR", _folder);
            // Sets MSF_DEFAULT_PART_PATH to the parts subfolder, which is the folder the
            // SavePartToSDDJ tests then search.
            File.WriteAllText(Path.Combine(_folder, "win.ini"), "[FabriCAM]\r\nMSF_DEFAULT_PART_PATH=" + Path.Combine(_folder, "parts") + "\r\n");

            // Host's constructor registers the test tool inventory, opens plate.ipt and activates
            // the add-in, in that order.
            _host = new Host(true, Host.Data("plate.ipt"));
            _part = (SPartDocument)_host.App.ActiveDocument;
        }

        public void Dispose()
        {
            // Only the form and WINDIR are cleaned here; the temporary folder is left for the next
            // constructor to delete.
            _window.Dispose();
            // Setting the variable to null removes it from the process, so later test classes see
            // no WINDIR.
            Environment.SetEnvironmentVariable("WINDIR", null);
        }

        /// <summary>Tool Assign, pick the inventory's tool, click the punch, as in ToolAssignTests.</summary>
        private void AssignToolToPunch()
        {
            _host.App.PressButton("PRIRALIA:ToolAssign");
            // The part's handler is looked up in OpenDocs by the document, and its dock window
            // holds the inventory control.
            Control inventory = (Control)_host.AddIn.OpenDocs[_part].DockWindow.Control;
            // The list only selects while its control is shown, so the control is put in a visible
            // form first.
            _window.Controls.Add(inventory);
            _window.Show();
            ((ListView)inventory.Controls.Find("listViewTools", true)[0]).Items[0].Selected = true;
            // Pumps the selection message so the inventory raises its selected-tool event before
            // the face is picked.
            System.Windows.Forms.Application.DoEvents();
            // Clicking Punch1's first face while a tool is picked assigns that tool to the punch.
            _host.App.Select(((SFeature)_part.Definition.FeatureList["Punch1"]).FaceList[0]);
        }

        /// <summary>
        /// Presses Export and, in the save dialog that opens, picks the file type, types the name
        /// and clicks Save, as a user does.
        /// </summary>
        private void Export(string fileName, int filterIndex)
        {
            // A WinForms timer ticks on this thread's message loop, which keeps running while the
            // modal save dialog is open, so the tick can drive the dialog from inside PressButton.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in System.Windows.Forms.Application.OpenForms)
                {
                    // The dialog's form is found through its private owner field; forms without
                    // that field, or owned by something other than a SaveFileDialog, are skipped.
                    FieldInfo owner = form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
                    SaveFileDialog dialog = (owner == null) ? null : owner.GetValue(form) as SaveFileDialog;
                    if (dialog == null)
                        continue;
                    // Stopped before clicking so that a later tick cannot press Save a second
                    // time.
                    timer.Stop();
                    // SelectedIndex counts from zero while the filter index counts from one, so
                    // choice 1 selects the first file type.
                    DialogControl<ComboBox>(dialog, "fileTypeComboBox").SelectedIndex = filterIndex - 1;
                    DialogControl<ComboBox>(dialog, "fileNameComboBox").Text = fileName;
                    DialogControl<Button>(dialog, "openSaveButton").PerformClick();
                    return;
                }
            };
            timer.Start();
            // Returns only after the dialog is answered and the export has run.
            _host.App.PressButton("PRIRALIA:Export");
            timer.Dispose();
        }

        /// <summary>A control of Mono's file dialog, by the name of its field.</summary>
        private static T DialogControl<T>(FileDialog dialog, string name)
        {
            // Reads a private field declared on FileDialog itself, so it works whatever the
            // concrete dialog type; a wrong name makes GetField return null and this line throw.
            return (T)typeof(FileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
        }

        [Fact]
        public void ThePartIsWrittenWithOutlineHolesBendsAndAssignedToolHits()
        {
            AssignToolToPunch();
            IGetPartByOLE automation = (IGetPartByOLE)_host.AddIn.Automation;

            // GetPart writes the active part and returns the written file's path.
            string prt = automation.GetPart();

            // Backslashes are turned into slashes before comparing, so a Windows-style separator
            // in the returned path still matches; the file goes to local application data, named
            // after the document.
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "plate.prt"), prt.Replace('\\', '/'));
            string[] lines = File.ReadAllLines(prt);
            Assert.Contains("part 3.937008 2.362205 0.03937008 1", lines);
            Assert.Equal(4, Array.FindAll(lines, l => l.StartsWith("pattern 4 0 ")).Length);
            // The hole and the punch's rim are full circles; the bend line carries its flags.
            Assert.Equal(2, Array.FindAll(lines, l => l.StartsWith("pattern 5 0 ") && l.Contains(" 6.283185 ")).Length);
            Assert.Single(Array.FindAll(lines, l => l.StartsWith("pattern 4 268435520 ")));
            // RO10 is the first tool in the test inventory, the one AssignToolToPunch picks.
            Assert.Single(Array.FindAll(lines, l => l.StartsWith("group 1 ") && l.EndsWith(" RO10")));

            string copy = Path.Combine(_folder, "copy.prt");
            automation.SavePartAs(copy);
            // SavePartAs writes the same content but renames the product line, so the expected
            // lines are the first file's with "product plate" swapped for "product copy".
            Assert.Equal(Array.ConvertAll(lines, l => l == "product plate" ? "product copy" : l), File.ReadAllLines(copy));
        }

        [Theory]
        [InlineData(1, ".prt")]
        [InlineData(2, ".bmf")]
        [InlineData(3, ".iga")]
        [InlineData(4, ".prt.iga.bmf")]
        public void EachExportChoiceWritesItsFiles(int choice, string extensions)
        {
            // Base path without an extension; every expected file is this path plus an extension.
            string file = Path.Combine(_folder, "plate");

            // Choice 4 types the bare name because its expected string lists three extensions;
            // choice 3, for example, types plate.iga and selects the third file type.
            Export(file + (choice == 4 ? "" : extensions), choice);

            // Checks both ways: each extension in the expected string must exist and each other
            // must not, so choice 2 must write plate.bmf alone.
            foreach (string extension in new[] { ".prt", ".iga", ".bmf" })
                Assert.Equal(extensions.Contains(extension), File.Exists(file + extension));
        }

        [Fact]
        public void SavePartToSDDJLeavesThePartInThePartFolderAndRemovesItsTemporaryFolder()
        {
            // Runs without any tool assigned; the files must land in the parts folder named in
            // win.ini.
            _host.App.PressButton("PRIRALIA:SavePartToSDDJ");

            string parts = Path.Combine(_folder, "parts");
            foreach (string name in new[] { "plate.prt", "plate.iga", "plate.bmf", "plate_PartInfo.xml" })
                Assert.True(File.Exists(Path.Combine(parts, name)), name);
            // The working folder under the system temp path must be gone once the button returns.
            Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), "SDDJTempFile")));
        }

        /// <summary>Issue 20: the IGA carries the punch hits, and numbers keep their point under a comma locale.</summary>
        [Fact]
        public void SavePartToSDDJWritesPunchHitsAndPointDecimalsUnderACommaLocale()
        {
            AssignToolToPunch();
            // The thread culture is saved so the finally block restores it even if the export
            // throws.
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE formats decimals with a comma, so any number written with the current culture
            // would show a comma.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { _host.App.PressButton("PRIRALIA:SavePartToSDDJ"); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }

            string parts = Path.Combine(_folder, "parts");
            string[] iga = File.ReadAllLines(Path.Combine(parts, "plate.iga"));
            // Exactly one HIT line ends in RO10, the punch's assigned tool.
            Assert.Single(Array.FindAll(iga, l => l.StartsWith("HIT ") && l.EndsWith(" RO10")));
            // No comma in the IGA or the PartInfo XML shows that every number kept its point.
            Assert.DoesNotContain(iga, l => l.Contains(","));
            Assert.DoesNotContain(",", File.ReadAllText(Path.Combine(parts, "plate_PartInfo.xml")));
        }
    }
}
