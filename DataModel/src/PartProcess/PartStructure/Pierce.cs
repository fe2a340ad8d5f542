/*
 * Pierce is declared here as an internal class with no members.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class Pierce
    {
    }
}
