/*
 * Contract for exporting the active part and reading its name and host version.
 */
namespace PRIRALIA.InvAddIn
{
    public interface IGetPartByOLE
    {
        void SavePartAs(string fileName);
        string GetPart();
        string GetPartName();

        string GetVersionIn();
    }
}
