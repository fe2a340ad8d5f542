/*
 * Declares an empty CAMPattern class that has only a parameterless constructor.
 */
namespace PRIRALIA.DataModel.PartProcess.PartStructure
{
    class CAMPattern
    {
        public CAMPattern()
        {
        }
    }
}
