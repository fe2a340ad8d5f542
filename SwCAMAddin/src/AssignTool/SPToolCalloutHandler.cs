/*
 * Implements the SolidWorks callout handler with a callout that rejects every edit:
 * OnStringValueChanged returns false whatever row or text arrives.
 */
using SolidWorks.Interop.swpublished;
using PRIRALIA.SpecialControlLib;

namespace PRIRALIA.SwCAMAddin.AssignTool
{
    public class SPToolCalloutHandler : ISwCalloutHandler
    {
        public SPToolCalloutHandler()
            : base()
        {
        }

        #region ISwCalloutHandler Members

        public bool OnStringValueChanged(object pManipulator, int RowID, string Text)
        {
            return false;
        }

        #endregion
    }
}
