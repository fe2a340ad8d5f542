/*
 * LeadOutGraphic is declared internal, with no members inside its body.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class LeadOutGraphic
    {
    }
}
