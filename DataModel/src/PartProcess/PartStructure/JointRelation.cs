/*
 * JointRelation is an internal class declared here without any members.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class JointRelation
    {
    }
}
