/*
 * Imports three namespaces and declares CAMPart, an internal class with no members.
 */
using QUALAREX.DataModel;
using PRIRALIA.DataModel.DataStructure;
using PRIRALIA.DataModel.PartProcess.DecomposeModel;

namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class CAMPart 
    { 
    }
}
