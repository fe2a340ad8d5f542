/*
 * Declares ProcessOrder, an internal class with nothing in its body.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class ProcessOrder
    {
    }
}
