/*
 * Imports three namespaces and declares MFPunRoute, an internal class without members.
 */
using QUALAREX.DataModel;
using System.Drawing.Drawing2D;
using PRIRALIA.DataModel.DataStructure;

namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class MFPunRoute
    {
    }
}
