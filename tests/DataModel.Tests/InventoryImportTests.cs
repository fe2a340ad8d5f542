using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRIRALIA.DataModel.DataStructure;
using Xunit;

// The native reader keeps the last opened file and WriteSPxml shares one SPTools.xml: run serially.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRALIA.DataModel.Tests
{
    public class InventoryImportTests
    {
        internal static readonly string Data = Path.Combine(
            Path.GetDirectoryName(new Uri(typeof(InventoryImportTests).Assembly.CodeBase).LocalPath), "data");

        /// <summary>
        /// WINDIR names a folder whose win.ini sets the special-tool folder (as FabriWIN does).
        /// WriteSPxml's SPTools.xml goes to a local application-data folder of the tests' own.
        /// </summary>
        internal static ToolInventoryData NewInventory(string specFolder)
        {
            string root = Path.Combine(Path.GetTempPath(), "priralia-dm-tests");
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "win.ini"),
                "[FabriCAM]\nMSF_DEFAULT_SPECIAL_TOOL_PATH=" + specFolder + "\n");
            Environment.SetEnvironmentVariable("WINDIR", root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "appdata"));
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            return new ToolInventoryData();
        }

        static ToolInformation ByName(ToolInventoryData inv, string name)
        {
            return inv.ToolStock.Values.Single(t => t.Name == name);
        }

        static double[] Box(ToolInformation t)
        {
            double minX, minY, maxX, maxY;
            new TShape(t.Shape, t.X, t.Y, t.R, t.SPXml).GetAxisAlignedBox(out minX, out minY, out maxX, out maxY);
            return new[] { minX, minY, maxX, maxY }.Select(v => Math.Round(v, 4)).ToArray();
        }

        [Fact]
        public void ImportXml_ReadsToolsAssignSequenceAndGroups()
        {
            ToolInventoryData inv = NewInventory(Path.Combine(Data, "spt"));
            inv.ImportXml(Path.Combine(Data, "tools.xml"));

            Assert.Equal(3, inv.MaxID);
            ToolInformation ro = inv.ToolStock[1];
            Assert.Equal("RO12.7 A", ro.Name);
            // -90 becomes 270, 450 repeats 90 and "x" is dropped; sorted, then padded to five.
            Assert.Equal(new object[] { 90.0, 270.0, "", "", "" }, ro.AssignSequence.Angles.ToArray());
            Assert.Equal(new object[] { 0.1, 0.2, "", "", "" }, ro.AssignSequence.Clearances.ToArray());
            Assert.True(ro.AssignSequence.AdapterEnabled);
            Assert.Equal(30.5, ro.AssignSequence.MaxLapAmount);
            Assert.False(ro.AssignSequence.BreakPart);
            Assert.Equal(3, ro.AssignSequence.DividNum);
            Assert.Equal("LeftDown", ro.AssignSequence.StartPosition);

            // Tool 1 heads a group of two: tool 3 becomes its member.
            ToolInformation sp = inv.ToolStock[3];
            Assert.Equal(-1, sp.BrotherNum);
            Assert.Equal(1, sp.RealID);
            Assert.Equal(new[] { "PUNCH" }, inv.GetSptNames());
            Assert.Same(sp, inv.GetToolInfoBySptName("PUNCH"));
            Assert.Equal(new[] { -0.25, -0.25, 0.25, 0.25 }, Box(sp));
            sp.SetSP2Size();
            Assert.Equal(25.4, sp.X, 6);
            Assert.Equal(12.7, sp.Y, 6);
        }

        [Fact]
        public void ImportCsv_ReadsRowsAndDropsMissingLinks()
        {
            ToolInventoryData inv = NewInventory(Path.Combine(Data, "spt"));
            inv.ImportCsv(Path.Combine(Data, "tools.csv"));

            // Row 2 has no ID and row 3 repeats ID 5: both get fresh IDs.
            Assert.Equal(new[] { 5, 6, 7, 9 }, inv.ToolStock.Keys.OrderBy(k => k).ToArray());
            Assert.Equal(new[] { "SQ10", "RE 20X5", "DUP" }, new[] { 5, 6, 7 }.Select(k => inv.ToolStock[k].Name));
            ToolInformation sq = inv.ToolStock[5];
            Assert.Equal(10, sq.X);
            Assert.Equal(new object[] { 0.0, 45.0 }, sq.AssignSequence.Angles.ToArray());
            Assert.Equal(new object[] { 0.1 }, sq.AssignSequence.Clearances.ToArray());
            Assert.Equal(7, inv.ToolStock[7].RealID);
            Assert.Equal(10, inv.MaxID);
            // Tool 9 links to 99, which is not in the file: the link is dropped with its count.
            Assert.Equal(1, inv.ToolStock[9].BrotherNum);
            Assert.Empty(inv.ToolStock[9].BrotherIDs);
        }

        [Fact]
        public void ImportInv_ReadsLegacyInventoryWithSpToolsFromSptFiles()
        {
            ToolInventoryData inv = NewInventory(Path.Combine(Data, "spt"));
            inv.ImportInv(Path.Combine(Data, "old.inv"));

            Assert.Equal(7, inv.ToolStock.Count);
            ToolInformation ro = inv.ToolStock[1];
            Assert.Equal("RO", ro.Shape);
            Assert.Equal("A", ro.Range);
            Assert.Equal(12.7, ro.X, 4);
            Assert.Equal(12.7, ro.Y, 4);
            Assert.Empty(ro.AssignSequence.Angles);   // round tools take no angle
            Assert.Equal(0.1016, (double)ro.AssignSequence.Clearances[0], 4);
            // Tools of the same description get numbered names, the first one too.
            Assert.Equal("RO 0.5 X 0.5-1", ro.Name);
            Assert.Equal("RO 0.5 X 0.5-2", inv.ToolStock[3].Name);
            Assert.Equal(new[] { "NOFILE", "PUNCH1" }, inv.GetSptNames().OrderBy(n => n));

            ToolInformation re = inv.ToolStock[2];
            Assert.Equal(new[] { "RE", "B" }, new[] { re.Shape, re.Range });
            Assert.Equal(25.4, re.X, 4);              // X is the longer side
            Assert.Equal(6.35, re.Y, 4);
            Assert.Equal(new object[] { 0.0, 90.0 }, re.AssignSequence.Angles.ToArray());
            Assert.Equal(new object[] { 270.0 }, inv.ToolStock[4].AssignSequence.Angles.ToArray()); // SD turned 180

            // The triangle's outline comes from ReadTRtools and reads back through TShape.
            ToolInformation tr = inv.ToolStock[5];
            Assert.Equal(new[] { -0.5, -0.4, 0.5, 0.4 }, Box(tr));

            // SP tool PUNCH1: size, angles, clearance and outline from PUNCH1.spt (through WriteSPxml).
            ToolInformation sp = inv.ToolStock[6];
            Assert.Equal(new[] { "SP", "PUNCH1", "B" }, new[] { sp.Shape, sp.Name, sp.Range });
            Assert.Equal(25.4, sp.X, 4);
            Assert.Equal(31.75, sp.Size, 4);
            Assert.Equal(new object[] { 0.0, 90.0 }, sp.AssignSequence.Angles.ToArray());
            Assert.Equal(0.1016, (double)sp.AssignSequence.Clearances[0], 4);
            Assert.EndsWith("PUNCH1.spt", sp.SpToolFile);
            TShape shape = new TShape("SP", sp.X, sp.Y, sp.R, sp.SPXml);
            Assert.Equal(4, shape.Shapes.Count);
            Assert.Single(shape.LoopIndexs);
            Assert.Equal(new[] { -0.5, -0.25, 0.5, 0.25 }, Box(sp));

            // NOFILE.spt is missing: the tool keeps its name and range but has no outline.
            ToolInformation missing = inv.ToolStock[7];
            Assert.Equal(new[] { "SP", "NOFILE", "A", "" }, new[] { missing.Shape, missing.Name, missing.Range, missing.SPXml });
        }

        [Fact]
        public void ImportInvOld_NamesEveryToolAndAddsOnlyReadableSpTools()
        {
            ToolInventoryData inv = NewInventory(Path.Combine(Data, "spt"));
            inv.ImportInvOld(Path.Combine(Data, "old.inv"));

            Assert.Equal(6, inv.ToolStock.Count);
            Assert.Equal("RO 0.5 X 0.5-1", inv.ToolStock[1].Name);
            Assert.Equal("RE 1 X 0.25-1", inv.ToolStock[2].Name);
            Assert.Equal("RO 0.5 X 0.5-2", inv.ToolStock[3].Name);
            Assert.Equal("TR 1 X 0.8-1", inv.ToolStock[5].Name);
            ToolInformation sp = inv.ToolStock[6];
            Assert.Equal(new[] { "SP", "PUNCH1", "B" }, new[] { sp.Shape, sp.Name, sp.Range });
            Assert.Equal(new[] { -0.5, -0.25, 0.5, 0.25 }, Box(sp));
        }

        [Fact]
        public void ImportSpt_AddsOneToolPerSptFileInTheFolder()
        {
            ToolInventoryData inv = NewInventory(Path.Combine(Data, "spt"));
            inv.ImportSpt(Path.Combine(Data, "spt"));

            Assert.Equal(2, inv.MaxID);
            // Dots left in the file name become underscores.
            ToolInformation dot = ByName(inv, "DOT_2");
            Assert.Equal(new[] { "SP", "A" }, new[] { dot.Shape, dot.Range });
            Assert.Equal(12.7, dot.Size, 4);
            Assert.Equal(new[] { -0.2, -0.2, 0.2, 0.2 }, Box(dot));
            Assert.Equal(new[] { -0.5, -0.25, 0.5, 0.25 }, Box(ByName(inv, "PUNCH1")));

            // Loaded after a file that ends in a grid, DOT.2's circle is not repeated by it.
            inv = NewInventory(Path.Combine(Data, "spt"));
            inv.ImportSpt(new[] { Path.Combine(Data, "GRID.spt"), Path.Combine(Data, "spt", "DOT.2.spt") });
            Assert.Equal(new[] { -0.2, -0.2, 0.2, 0.2 }, Box(ByName(inv, "DOT_2")));
        }

        [Fact]
        public void Import_MissingOrMalformedFiles()
        {
            ToolInventoryData inv = NewInventory(Path.Combine(Data, "spt"));
            Exception ex = Assert.Throws<Exception>(() => inv.ImportXml(Path.Combine(Data, "none.xml")));
            Assert.Contains("does not exist", ex.Message);
            Assert.Throws<FileNotFoundException>(() => inv.ImportCsv(Path.Combine(Data, "none.csv")));
            Assert.Throws<FormatException>(() => inv.ImportCsv(Path.Combine(Data, "bad", "bad.csv")));   // X "1.2.3"

            inv.ImportInv(Path.Combine(Data, "none.inv"));
            inv.ImportInv(Path.Combine(Data, "bad", "bad.inv"));     // "abc" for a size: nothing is read
            inv.ImportSpt(Path.Combine(Data, "bad"));                // "1.x" for a station: skipped
            Assert.Empty(inv.ToolStock);
        }

        [Fact]
        public void MakeToolNameValid_DropsMarksAndUppercases()
        {
            Assert.Equal("AB-1", ToolInventoryData.MakeToolNameValid("a_b-1"));
            Assert.Equal("RO 10.5", ToolInventoryData.MakeToolNameValid("ro (10.5)#"));
            Assert.Equal("", ToolInventoryData.MakeToolNameValid(""));
            Assert.Null(ToolInventoryData.MakeToolNameValid(null));
            Assert.True(ToolInventoryData.HasInvalidChar("sp_1"));
            Assert.False(ToolInventoryData.HasInvalidChar("SP-1"));
            Assert.False(ToolInventoryData.HasInvalidChar(""));

            // A tool with an empty name is kept but not indexed by name.
            ToolInventoryData inv = NewInventory(Path.Combine(Data, "spt"));
            inv.AddTool(new ToolInformation { ID = 1, Shape = "SP", Name = "" });
            inv.AddTool(new ToolInformation { ID = 2, Shape = "SP", Name = "A1" });
            Assert.Equal(2, inv.ToolStock.Count);
            Assert.Equal(new[] { "A1" }, inv.GetSptNames());
        }
    }
}
