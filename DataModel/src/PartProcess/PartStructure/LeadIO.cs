/*
 * Declares LeadIO, an internal class with no fields, properties or methods.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class LeadIO
    {
    }
}
