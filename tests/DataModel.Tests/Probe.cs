using Xunit;
using PRIRALIA.DataModel.DataStructure;
public class Probe { [Fact] public void Names() { Assert.Equal("AB-1", ToolInventoryData.MakeToolNameValid("a_b-1")); } }
