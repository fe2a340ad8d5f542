/*
 * Declares an empty MicroJoint class that has only a parameterless constructor.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class MicroJoint
    {
        public MicroJoint()
        {
        }
    }
}
