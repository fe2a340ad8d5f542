using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PRIRALIA.DataModel.DataStructure;
using SolidWorksStandIn;
using Xunit;

namespace PRIRALIA.SwCAMAddin.Tests
{
    /// <summary>Job 10: a picked tool becomes a body, and the mouse preview follows the cursor.</summary>
    public class ToolBodyTests
    {
        [Fact]
        public void PickedTool_BecomesBodyThatFollowsTheMouseAndGoesToTheHole()
        {
            Host host = new Host();
            host.Sw.RunCommand("Assign SP Tool");
            host.PickTool("RO10");
            DocumentEventHandler handler = host.Handler(host.Part);
            // RO10 is round, 10 mm: a sheet of one loop, a circle.
            SwCurve circle = ((SwBody)handler._toolBodyOrigin).Loops.Single().Single();
            Assert.False(circle.IsLine());
            Assert.Equal(0.005, circle.StartPoint[0], 9);

            SwModelView view = host.Part.View;
            foreach (int[] pixel in new[] { new[] { 200, 150 }, new[] { 260, 120 } })
            {
                view.UserMouseMove(pixel[0], pixel[1]);
                // One preview shown, the earlier one hidden, moved to the point under the cursor.
                SwBody preview = (SwBody)handler.SelectedToolBody;
                Assert.Same(preview, host.Part.DisplayedBodies.Single());
                double[] under = view.ToModel(pixel[0], pixel[1]);
                double[] at = (double[])preview.Transform.ArrayData;
                Assert.Equal(under[0], at[9], 9);
                Assert.Equal(under[1], at[10], 9);
            }

            // Selecting Hole1 (30, 30 mm on the 2 mm sheet) places a copy of the tool body there.
            host.Part.UserSelect(host.Part.FindFeature("Hole1").Faces[0]);
            SwBody placed = host.Part.DisplayedBodies.Single(b => b != handler.SelectedToolBody);
            Assert.Equal(new[] { 0.03, 0.03, 0.002 }, ((double[])placed.Transform.ArrayData).Skip(9).Take(3).Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void AfterSwitchingInventory_PickedToolBodyCanBeMovedBack()
        {
            // Two inventories in one folder: the control's list offers both.
            string dir = Path.Combine(Path.GetTempPath(), "priralia-sw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(Host.Data, "tools.csv"), Path.Combine(dir, "tools.csv"));
            File.Copy(Path.Combine(Host.Data, "tools.csv"), Path.Combine(dir, "shop.csv"));
            Host host = new Host(Path.Combine(dir, "tools.csv"));
            host.Sw.RunCommand("Assign SP Tool");
            DocumentEventHandler handler = host.Handler(host.Part);
            User.All<ComboBox>(handler.ToolInventory).Single(c => c.Items.Contains("shop.csv")).SelectedItem = "shop.csv";
            host.PickTool("RO10");

            handler.UpdateToolBodyback(handler.AssignTool.GetToolBodyTransform());

            Assert.Same(handler.SelectedToolBody, host.Part.DisplayedBodies.Single());
        }

        [Fact]
        public void ShapeWithoutClosedOutline_GivesTheDefaultTool()
        {
            Host host = new Host();
            // TP: a 10 mm circle crossed by two lines whose ends meet nothing, so no sheet.
            SwBody body = (SwBody)host.Handler(host.Part).AssignTool.CreateToolBody(new TShape(0.001, "TP", 10, 0, 0, ""));

            // The default tool: the shape's box and, apart, a circle 1.2 times the box's half diagonal.
            Assert.Equal(new[] { 4, 1 }, body.Loops.Select(l => l.Count));
            Assert.Equal(new[] { -0.005, -0.005 }, body.Loops[0][0].StartPoint.Take(2).Select(v => Math.Round(v, 9)));
            Assert.Equal(1.2 * Math.Sqrt(2) * 0.005, body.Loops[1][0].StartPoint[0], 9);
        }
    }
}
