/*
 * Imports one namespace and declares Sheet, an internal class without members.
 */
using QUALAREX.DataModel;

namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class Sheet
    {
    }
}
