using PRIRALIA.CommonUtilLib;
using Microsoft.Win32;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.sldworks;

namespace PRIRALIA.SwCAMAddin
{
    /// <summary>
    /// Drawing documents take no selection or tool actions. This handler only detaches events when
    /// the document is destroyed.
    /// </summary>
    public partial class DrawingEventHandler : DocumentEventHandler
    {
        DrawingDoc doc;
        //----------------------------------------------------------
        // Constructor
        public DrawingEventHandler(ModelDoc2 modDoc, SwAddin addin)
            : base(modDoc, addin)
        {
            // The cast throws for anything but a drawing document.
            doc = (DrawingDoc)document;
        }

        //----------------------------------------------------------
        //Event Implementation
        /// <summary>
        /// Called when SldWorks is destroying the Drawing document
        /// </summary>
        /// <returns></returns>
        public int OnDestroy()
        {
            //Detch events
            DetachEventHandlers();

            return 0;
        }//end OnDestroy


        /// <summary>
        /// Called when the user selects anything in the Drawing document
        /// </summary>
        /// <returns></returns>
        public int OnNewSelection()
        {
            return 0;
        }//end OnNewSelection							

    }//end DrawingEventHandler
}
