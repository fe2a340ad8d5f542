/*
 * Declares an empty WireJoint class that has only a parameterless constructor.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class WireJoint
    {

        public WireJoint()
        {
        }
    }
}
