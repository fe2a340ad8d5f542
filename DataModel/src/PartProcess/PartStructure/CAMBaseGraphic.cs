/*
 * Declares the internal class CAMBaseGraphic; its body holds no members whatsoever.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class CAMBaseGraphic
    {
    }
}
