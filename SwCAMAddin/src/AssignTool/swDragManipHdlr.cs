using SolidWorks.Interop.swpublished;

namespace PRIRALIA.SwCAMAddin.AssignTool
{
    /// <summary>
    /// Handler of the manipulator that SwAddin.TestCreateManipulator shows on the selected face;
    /// it takes over nothing from the drag.
    /// </summary>
    public class swDragManipHdlr : SwManipulatorHandler2
    {
        public swDragManipHdlr()
            : base()
        {
        }
    }
}
