/*
 * CAMIntegratedLoop is declared internal and carries no fields, properties or methods.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class CAMIntegratedLoop
    {
    }
}
