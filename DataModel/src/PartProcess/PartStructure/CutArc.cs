/*
 * CutArc is an internal class with nothing declared inside its body.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class CutArc
    {
    }
}
