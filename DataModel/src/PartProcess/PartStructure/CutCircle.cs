/*
 * Declares the internal class CutCircle, which has no fields or methods.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class CutCircle
    {
    }
}
