// Stands in for the SolidWorks published interfaces (SolidWorks.Interop.swpublished) that the
// PRIRALIA SolidWorks add-in (005) implements: the add-in, callout and manipulator handlers.
namespace SolidWorks.Interop.swpublished
{
    public interface ISwAddin
    {
        bool ConnectToSW(object ThisSW, int Cookie);
        bool DisconnectFromSW();
    }

    public interface ISwCalloutHandler
    {
        bool OnStringValueChanged(object pManipulator, int RowID, string Text);
    }

    // The manipulator's handler: SolidWorks calls it back while the user drags the handles;
    // the stand-in shows no manipulator, so none of its callbacks is declared.
    public interface SwManipulatorHandler2
    {
    }
}
