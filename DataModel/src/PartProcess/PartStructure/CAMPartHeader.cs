/*
 * Declares CAMPartHeader, internal by default, with no members in its body.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class CAMPartHeader
    {
    }
}
