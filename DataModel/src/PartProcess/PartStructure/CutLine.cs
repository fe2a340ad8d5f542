/*
 * CutLine is declared as an internal class containing no members at all.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class CutLine
    {
    }
}
