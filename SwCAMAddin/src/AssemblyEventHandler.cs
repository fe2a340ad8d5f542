using SolidWorks.Interop.sldworks;

namespace PRIRALIA.SwCAMAddin
{
    /// <summary>
    /// Assembly documents take no selection or tool actions. The handler only keeps the
    /// assembly in the add-in's table of open documents.
    /// </summary>
    public class AssemblyEventHandler : DocumentEventHandler
    {
        //----------------------------------------------------------
        // Constructor
        public AssemblyEventHandler(ModelDoc2 modDoc, SwAddin addin)
            : base(modDoc, addin)
        {
        }
    }//end AssemblyEventHandler
}
