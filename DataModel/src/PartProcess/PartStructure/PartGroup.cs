/*
 * Declares PartGroup as an internal class that has no members at all.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class PartGroup
    {
    }
}
