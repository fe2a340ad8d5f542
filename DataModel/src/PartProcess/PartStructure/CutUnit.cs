/*
 * Declares CutUnit as an internal class whose body holds no members.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class CutUnit
    {
    }
}
