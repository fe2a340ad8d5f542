/*
 * Declares BaseTool, an internal class that has no fields, properties or methods.
 */
namespace PRIRALIA.DataModel.PartProcess.CAMTool
{
    class BaseTool
    {
    }
}
