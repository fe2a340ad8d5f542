/*
 * Declares an empty CADBaseGraphic class that has only a parameterless constructor.
 */
namespace PRIRALIA.DataModel.PartShape
{
    class CADBaseGraphic
    {
        public CADBaseGraphic()
        {
        }
    }
}
