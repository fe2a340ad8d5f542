/*
 * Event handler for assembly documents that keeps the base document cast to AssemblyDocument.
 */
using Inventor;

namespace PRIRALIA.InvAddIn.EventHandling
{
    public class AssemblyEventHandler : DocumentEventHandler
    {
        private AssemblyDocument _doc;

        public AssemblyEventHandler(Document modDoc, StandardAddInServer addin) : base(modDoc, addin)
        {
            _doc = (AssemblyDocument)this._document;
        }
    }
}
