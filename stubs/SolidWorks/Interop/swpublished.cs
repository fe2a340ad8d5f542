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

    public interface SwManipulatorHandler2
    {
        bool OnDelete(object pManipulator);
        void OnDirectionFlipped(object pManipulator);
        bool OnDoubleValueChanged(object pManipulator, int handleIndex, ref double Value);
        void OnEndDrag(object pManipulator, int handleIndex);
        void OnEndNoDrag(object pManipulator, int handleIndex);
        void OnHandleRmbSelected(object pManipulator, int handleIndex);
        void OnHandleSelected(object pManipulator, int handleIndex);
        void OnItemSetFocus(object pManipulator, int Id);
        bool OnStringValueChanged(object pManipulator, int Id, ref string Value);
        void OnUpdateDrag(object pManipulator, int handleIndex, object newPosMathPt);
        void OnHandleLmbSelected(object pManipulator);
    }
}
