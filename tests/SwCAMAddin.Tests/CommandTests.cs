/*
 * Exercises the Export File and Save Part To SDDJ commands through Host.Sw, with a scripted User
 * answering the dialogs or message boxes each command opens. Export tests write into a fresh
 * temporary folder and check the file names and the first line of each file, which names its
 * format. SDDJ tests create the HKLM PCL key around the command, because enabling depends on it,
 * and delete it again in finally so later tests start without it. They then check the files
 * exchanged through the temp folder and the part folder that Host sets in win.ini.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using SolidWorks.Interop.swconst;
using SolidWorksStandIn;
using Xunit;

namespace PRIRALIA.SwCAMAddin.Tests
{
    /// <summary>Issue 9: Export File, Save Part To SDDJ and its enabling.</summary>
    public class CommandTests
    {
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; its presence is one of the conditions for enabling Save
        /// Part To SDDJ.
        /// </summary>
        const string PclKey = @"SOFTWARE\FENVILIN\PCL";

        /// <summary>
        /// A GUID in "N" form makes the folder unique per call, so Directory.GetFiles sees only
        /// this test's output.
        /// </summary>
        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "priralia-sw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string Format(string file)
        {
            // The first line of each exported file names its format.
            return File.ReadLines(file).First();
        }

        [Theory]
        [InlineData(1, "out.prt", "out.prt", "PRT")]
        [InlineData(2, "out.bmf", "out.bmf", "BMF")]
        [InlineData(3, "out.iga", "out.iga", "IGA")]
        public void ExportFile_WritesTheChosenFormat(int choice, string typed, string written, string format)
        {
            Host host = new Host();
            string dir = NewFolder();

            // The User answers the save dialog with a file-type choice and a typed path; Done
            // shows the scripted answer was actually used.
            using (User user = new User(User.SaveAs(choice, Path.Combine(dir, typed))))
            {
                host.Sw.RunCommand("Export File");
                Assert.True(user.Done);
            }

            Assert.Equal(new[] { written }, Directory.GetFiles(dir).Select(Path.GetFileName));
            Assert.Equal(format + " stand-in", Format(Path.Combine(dir, written)));
        }

        [Theory]
        [InlineData("Part.prt", "Part")]
        // Only lower-case extensions are stripped.
        [InlineData("Part.PRT", "Part.PRT")]
        public void ExportFile_AllThree_WritesPrtIgaBmf(string typed, string baseName)
        {
            // Choice 4 writes all three formats from one typed name, taking the extension off to
            // get the base name.
            Host host = new Host();
            string dir = NewFolder();

            using (User user = new User(User.SaveAs(4, Path.Combine(dir, typed))))
                host.Sw.RunCommand("Export File");

            foreach (string format in new[] { "PRT", "IGA", "BMF" })
                Assert.Equal(format + " stand-in", Format(Path.Combine(dir, baseName + "." + format.ToLower())));
            Assert.Equal(3, Directory.GetFiles(dir).Length);
        }

        [Fact]
        public void EnableSavePartToSDDJ_NeedsPclKeyAndPart()
        {
            Host host = new Host();
            // With false, DeleteSubKeyTree does not throw when the key is already absent.
            Registry.LocalMachine.DeleteSubKeyTree(PclKey, false);
            Assert.False(host.Sw.IsCommandEnabled("Save Part To SDDJ"));

            // CreateSubKey returns an open key; Close releases the handle while the key stays in
            // the registry.
            Registry.LocalMachine.CreateSubKey(PclKey).Close();
            try
            {
                Assert.True(host.Sw.IsCommandEnabled("Save Part To SDDJ"));
                // The new drawing becomes active, so the command is disabled even though the key
                // exists.
                host.Sw.NewDocument((int)swDocumentTypes_e.swDocDRAWING);
                Assert.False(host.Sw.IsCommandEnabled("Save Part To SDDJ"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(PclKey, false);
            }
        }

        [Fact]
        public void SavePartToSDDJ_ExportsAndRunsSaveOlePart()
        {
            Host host = new Host();
            string temp = Path.GetTempPath();
            // Emptying the part folder first lets the later listing show only this run's files.
            if (Directory.Exists(Host.PartFolder))
                Directory.Delete(Host.PartFolder, true);
            Registry.LocalMachine.CreateSubKey(PclKey).Close();
            try
            {
                Assert.True(host.Sw.RunCommand("Save Part To SDDJ"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(PclKey, false);
            }

            // exportpath.txt holds the temp folder's SDDJTempFile\Bracket path followed by a NUL
            // character.
            Assert.Equal(temp + "SDDJTempFile\\Bracket\0", File.ReadAllText(Path.Combine(temp, "exportpath.txt")));
            XmlDocument input = new XmlDocument();
            input.Load(Path.Combine(temp, "APDOMInput.xml"));
            Assert.Equal("Bracket", input.SelectSingleNode("/AICDOM/Part/PartName").InnerText);
            XmlDocument info = new XmlDocument();
            info.Load(Path.Combine(temp, "Bracket_PartInfo.xml"));
            Assert.Equal("2", info.SelectSingleNode("/PartInfo/Part/thickness").InnerText);
            Assert.Equal("200", info.SelectSingleNode("/PartInfo/Part/dev_X").InnerText);
            Assert.Equal("120", info.SelectSingleNode("/PartInfo/Part/dev_Y").InnerText);
            // SaveOlePart stored the exported files; the temporary folder is gone.
            Assert.Equal(new[] { "Bracket.bmf", "Bracket.iga", "Bracket.prt", "Bracket_PartInfo.xml" },
                Directory.GetFiles(Host.PartFolder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.False(Directory.Exists(Path.Combine(temp, "SDDJTempFile")));
        }

        [Fact]
        public void SavePartToSDDJ_WithoutTheSaveTool_SaysWhy()
        {
            Host host = new Host();
            // Neither beside the add-in, nor in its parent folder, nor in WIN.INI's application folder.
            string tool = Path.Combine(Host.BaseDir, "OLEAddin"), away = tool + "-away";
            string workDir = Directory.GetCurrentDirectory();
            Directory.Move(tool, away);
            Registry.LocalMachine.CreateSubKey(PclKey).Close();
            try
            {
                using (User user = new User(User.Press("OK")))
                {
                    host.Sw.RunCommand("Save Part To SDDJ");
                    Assert.True(user.Done);
                }
            }
            finally
            {
                // Moved back in finally, so later tests still find the save tool even when this
                // one fails.
                Directory.Move(away, tool);
                Registry.LocalMachine.DeleteSubKeyTree(PclKey, false);
            }
            // The command must restore the working directory after searching folders for the tool.
            Assert.Equal(workDir, Directory.GetCurrentDirectory());
        }
    }
}
