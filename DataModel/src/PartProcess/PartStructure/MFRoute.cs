/*
 * MFRoute is an internal class declared with no members of its own.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class MFRoute
    {
    }
}
