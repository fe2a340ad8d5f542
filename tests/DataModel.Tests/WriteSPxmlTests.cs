/*
 * Writes a one-line .spt file, imports it with ImportSpt, and checks the SP outline XML that the
 * import produces. The theory checks that each Arc's angles agree and, through TShape, that the
 * edges join into one closed outline. The fact checks where a pin lands.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using PRIRALIA.DataModel.DataStructure;
using Xunit;

namespace PRIRALIA.DataModel.Tests
{
    public class WriteSPxmlTests
    {
        /// <summary>
        /// A one-shape .spt, off the origin and turned, goes through ImportSpt (inch to mm): each
        /// written arc ends at its start plus sweep, and the outline closes (every end meets one other).
        /// </summary>
        [Theory]
        [InlineData("shape 15 0.1 0.2 0.5 0.3 0.5236 0")]   // single D
        [InlineData("shape 16 0.1 0.2 0.5 0.3 0.5236 0")]   // double D
        [InlineData("shape 20 0.1 0.2 1.0 0.5 0.5236 0.1")] // rounded rectangle
        [InlineData("shape 25 0.1 0.2 1.0 0.5 0.5236 0")]   // ellipse
        [InlineData("shape 2 0.1 0.2 1.0 0.2 0.5 0.2")]     // radial slot
        public void AppendToolShap_WritesClosedOutlines(string shapeLine)
        {
            ToolInformation t = Import(shapeLine);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(t.SPXml);
            foreach (XmlElement arc in doc.SelectNodes("//Arc"))
            {
                // Any nonzero gap between start plus sweep and the end angle is what the assert
                // below rejects.
                double gap = double.Parse(arc.GetAttribute("StartAngle")) + double.Parse(arc.GetAttribute("SweepAngle"))
                    - double.Parse(arc.GetAttribute("EndAngle"));
                // IEEERemainder reduces the gap modulo 2π. An EndAngle written as -π/2 therefore
                // still matches a start plus sweep of 3π/2.
                Assert.Equal(0, Math.Abs(Math.IEEERemainder(gap, 2 * Math.PI)), 6);
            }

            var ends = new TShape("SP", t.X, t.Y, t.R, t.SPXml).Shapes
                .SelectMany(e => new[] { Tuple.Create(e.StartX, e.StartY), Tuple.Create(e.EndX, e.EndY) }).ToList();
            // Requiring more than two end points means the outline must contain at least two
            // edges.
            Assert.True(ends.Count > 2);
            // Each end point must match exactly two end points within 1e-4: itself and one other.
            // This fails for a loose end and also for a point where three edges meet.
            Assert.All(ends, p => Assert.Equal(2, ends.Count(q => Math.Abs(p.Item1 - q.Item1) < 1e-4 && Math.Abs(p.Item2 - q.Item2) < 1e-4)));
        }

        [Fact]
        public void AppendToolShap_WritesPin()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Import("shape 17 0.1 0.2 0 0 0 0").SPXml);
            XmlElement pin = (XmlElement)doc.SelectSingleNode("//EveryEdge[@EdgeType='Point']/Point");
            // A pin at 0.1 inch comes out as 2.54 mm.
            Assert.Equal(2.54, double.Parse(pin.GetAttribute("X")), 6);
        }

        static ToolInformation Import(string shapeLine)
        {
            // The folder is deleted and recreated so that S.spt is the only file ImportSpt finds.
            // The Single call below depends on this.
            string folder = Path.Combine(Path.GetTempPath(), "priralia-dm-tests", "spxml");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "S.spt"), "station 1.25\nsize 1.0\n" + shapeLine + "\n");
            // The special-tool folder in win.ini is set to this same folder.
            ToolInventoryData inv = InventoryImportTests.NewInventory(folder);
            inv.ImportSpt(folder);
            return inv.ToolStock.Values.Single();
        }
    }
}
