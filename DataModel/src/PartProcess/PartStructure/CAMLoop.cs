/*
 * Imports three namespaces and declares CAMLoop, an internal class with an empty body.
 */
using QUALAREX.DataModel;
using System.Drawing.Drawing2D;
using PRIRALIA.DataModel.DataStructure;

namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class CAMLoop
    {
    }
}
