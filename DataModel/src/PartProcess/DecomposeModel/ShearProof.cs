/*
 * ShearProof is an internal class here, declared with no members at all.
 */
namespace PRIRALIA.DataModel.PartProcess.DecomposeModel
{
    class ShearProof
    {
    }
}
