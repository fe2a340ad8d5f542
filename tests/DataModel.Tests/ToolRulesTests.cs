/*
 * Exercises ToolInformation's station-range rules, its same-tool comparisons and its clearance
 * slots, then AdditionInfo cloning and an AngleSetting XML round trip. The range test switches
 * machine rules by creating or deleting the HKLM SOFTWARE\FENVILIN\PCL key. It therefore writes to
 * the local machine registry, and its finally block deletes the key again whatever the asserts do.
 */
using System.Xml;
using Microsoft.Win32;
using PRIRALIA.DataModel.DataStructure;
using Xunit;

namespace PRIRALIA.DataModel.Tests
{
    public class ToolRulesTests
    {
        /// <summary>
        /// Only name, shape, range and sizes are set. Y and R default to 0, and every other field
        /// keeps ToolInformation's own defaults.
        /// </summary>
        static ToolInformation Tool(string name, string shape, string range, double x, double y = 0, double r = 0)
        {
            return new ToolInformation { Name = name, Shape = shape, Range = range, X = x, Y = y, R = r };
        }

        [Fact]
        public void Ranges_PairStationsOnFenvilinMachinesAndMoveUpWithAdapter()
        {
            ToolInformation a = Tool("T", "RO", "A", 10);
            ToolInformation f = Tool("T", "RO", "F", 10);
            const string pcl = @"SOFTWARE\FENVILIN\PCL";
            // Passing false means no error is raised when the key is absent. This clears any key
            // left behind, so the first asserts always see a machine without it.
            Registry.LocalMachine.DeleteSubKeyTree(pcl, false);
            Assert.Equal("A", a.GetSibblingRange());      // other machines: own range
            a.AssignSequence.AdapterEnabled = true;
            Assert.Equal("A", a.GetAdapterRange());
            // Without the key, the adapter leaves range A unchanged while the adapter sibling
            // range is G.
            Assert.Equal("G", a.GetAdapterSibblingRange());

            // The key only has to exist to switch the rules. It gets no values, and Close releases
            // the handle straight away.
            Registry.LocalMachine.CreateSubKey(pcl).Close();
            try
            {
                // With the key present, the adapter moves range A up to B.
                Assert.Equal("B", a.GetAdapterRange());
                Assert.Equal("L", Tool("T", "RO", "A", 1).GetSibblingRange());
                Assert.Equal("A", Tool("T", "RO", "L", 1).GetSibblingRange());
                // A and L pair with each other in both directions, while M pairs with itself.
                Assert.Equal("M", Tool("T", "RO", "M", 1).GetSibblingRange());
                f.AssignSequence.AdapterEnabled = true;
                // F with the adapter moves to M.
                Assert.Equal("M", f.GetAdapterRange());
                // Same tool also when it sits in the paired station.
                Assert.True(Tool("T", "RO", "A", 10).BeSameTool(Tool("T", "RO", "L", 10)));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(pcl, false);
            }
        }

        [Fact]
        public void BeSameTool_ComparesNameShapeRangeAndSizes()
        {
            ToolInformation ro = Tool("R1", "RO", "A", 10);
            // A trailing space in the name and an X that differs by 0.00009 still count as the
            // same tool. A difference of 0.001 does not, so the size tolerance lies between those
            // two values.
            Assert.True(ro.BeSameTool(Tool("R1 ", "RO", "A", 10.00009)));
            Assert.False(ro.BeSameTool(Tool("R1", "RO", "A", 10.001)));
            Assert.False(ro.BeSameTool(Tool("R2", "RO", "A", 10)));
            Assert.False(ro.BeSameTool(Tool("R1", "RO", "B", 10)));
            Assert.True(ro.BeSameTool2(Tool("R2", "RO", "A", 10)));   // BeSameTool2 ignores the name
            // For RR tools, R is compared as well, so radii of 1 and 2 make different tools.
            Assert.False(Tool("C", "RR", "A", 10, 5, 1).BeSameTool(Tool("C", "RR", "A", 10, 5, 2)));
            // SP tools are the same by name alone.
            Assert.True(Tool("SPX", "SP", "A", 10).BeSameTool(Tool("SPX", "SP", "C", 30)));
        }

        [Fact]
        public void BeSameTool_TakesAnEmptySubcodeAsNormalAndTellsOthersApart()
        {
            ToolInformation normal = Tool("R1", "RO", "A", 10);
            normal.SubCode = "Normal";
            ToolInformation nesting = Tool("R1", "RO", "A", 10);
            nesting.SubCode = "Nesting";
            Assert.True(Tool("R1", "RO", "A", 10).BeSameTool(normal));
            Assert.True(Tool("R2", "RO", "A", 10).BeSameTool2(normal));
            Assert.False(nesting.BeSameTool(normal));
            Assert.False(nesting.BeSameTool2(normal));
        }

        [Fact]
        public void Clearances_AddFindAndList()
        {
            ToolInformation t = Tool("T", "RO", "A", 10);
            // On an empty list, GetMaxClearance returns -1. GetMinClearance returns 100 in the
            // matching case checked below.
            Assert.Equal(-1, t.AssignSequence.GetMaxClearance(0, 1));
            Assert.False(t.AssignSequence.HasClearance());
            t.AssignSequence.Clearances.AddRange(new object[] { 0.0, 0.3, "", "", "" });
            t.AddClearance(0.1);            // fills the first blank slot
            t.AddClearance(0.1);            // already there
            t.AddClearance(2.5);
            t.AddClearance(0.9);
            t.AddClearance(0.7);            // list full: dropped
            // 0.7 is dropped because the list holds at most five slots and all of them are filled
            // by then.
            Assert.Equal(new object[] { 0.0, 0.3, 0.1, 2.5, 0.9 }, t.AssignSequence.Clearances.ToArray());
            // The string starts with "0|" and is followed by each of the five slots, each ending
            // in "|".
            Assert.Equal("0|0|0.3|0.1|2.5|0.9|", t.ClearListString);
            Assert.True(t.AssignSequence.HasClearance());
            // Between 0 and 1, the 0 entry and the out-of-range 2.5 are skipped, which leaves 0.9
            // as the maximum and 0.1 as the minimum.
            Assert.Equal(0.9, t.AssignSequence.GetMaxClearance(0, 1));   // 0 and out-of-range skipped
            Assert.Equal(0.1, t.AssignSequence.GetMinClearance(0, 1));
            Assert.Equal(100, t.AssignSequence.GetMinClearance(5, 9));   // none qualifies
        }

        [Fact]
        public void AdditionInfo_CloneKeepsSequenceStateAndCopiesLists()
        {
            AdditionInfo info = new AdditionInfo();
            info.StartPosition = "RightUp";
            info.BreakPart = true;
            info.Angles.Add(45.0);
            AdditionInfo copy = info.Clone();
            // The copy reports the change flag that the source raised when StartPosition was set.
            Assert.True(copy.AssignSequenceChanged);
            Assert.True(copy.BreakPart);
            Assert.Equal("RightUp", copy.StartPosition);
            copy.Angles.Add(90.0);
            // Adding to the copy's Angles leaves the source's list at one entry, so the lists are
            // copied rather than shared.
            Assert.Single(info.Angles);

            AdditionInfo fresh = new AdditionInfo();
            // Setting "Auto" raises no change, which shows that Auto is the initial StartPosition.
            fresh.StartPosition = "Auto";                 // unchanged value: no change raised
            Assert.False(fresh.AssignSequenceChanged);
        }

        [Fact]
        public void AngleSetting_SavedAndLoadedBack()
        {
            AngleSetting setting = new AngleSetting();
            setting.Square.IsChecked = setting.Square.Is0 = setting.Square.Is45 = true;
            setting.Rectangle.IsChecked = setting.Rectangle.Is90 = true;
            XmlDocument doc = new XmlDocument();
            XmlElement elem = doc.CreateElement("AngleSetting");
            setting.Save(elem, doc);
            // Only checked shapes are written, each holding one empty element per chosen angle.
            // Unchecked shapes such as Obround are left out entirely.
            Assert.Equal("<AngleSetting><Square><Is0 /><Is45 /></Square><Rectangle><Is90 /></Rectangle></AngleSetting>", elem.OuterXml);

            AngleSetting loaded = new AngleSetting();
            loaded.Load(elem);
            Assert.True(loaded.IsEqual(setting));
            Assert.False(loaded.Obround.IsChecked);

            AngleSetting all = new AngleSetting();
            all.Initdefault();
            Assert.False(all.IsEqual(loaded));
            Assert.True(((AngleSetting)all.Clone()).IsEqual(all));
        }
    }
}
