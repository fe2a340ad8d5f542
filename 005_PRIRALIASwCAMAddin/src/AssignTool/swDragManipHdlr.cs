using SolidWorks.Interop.swpublished;

namespace PRIRALIA.SwCAMAddin.AssignTool
{
    /// <summary>
    /// Handler of the manipulator that SwAddin.TestCreateManipulator shows on the selected face.
    /// The handles only move with the mouse: no value change is taken over and nothing is
    /// deleted.
    /// </summary>
    public class swDragManipHdlr : SwManipulatorHandler2
    {
        public swDragManipHdlr()
            : base()
        {
        }

        #region SwManipulatorHandler2 Members

        public bool OnDelete(object pManipulator)
        {
            return false;
        }

        public void OnDirectionFlipped(object pManipulator)
        {
        }

        public bool OnDoubleValueChanged(object pManipulator, int handleIndex, ref double Value)
        {
            return false;
        }

        public void OnEndDrag(object pManipulator, int handleIndex)
        {
        }

        public void OnEndNoDrag(object pManipulator, int handleIndex)
        {
        }

        public void OnHandleRmbSelected(object pManipulator, int handleIndex)
        {
        }

        public void OnHandleSelected(object pManipulator, int handleIndex)
        {
        }

        public void OnItemSetFocus(object pManipulator, int Id)
        {
        }

        public bool OnStringValueChanged(object pManipulator, int Id, ref string Value)
        {
            return false;
        }

        public void OnUpdateDrag(object pManipulator, int handleIndex, object newPosMathPt)
        {
        }

        public void OnHandleLmbSelected(object pManipulator)
        {
        }

        #endregion
    }
}
