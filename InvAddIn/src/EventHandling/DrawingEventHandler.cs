/*
 * Event handler for drawing documents that keeps the base document cast to DrawingDocument.
 */
using Inventor;

namespace PRIRALIA.InvAddIn.EventHandling
{
    public class DrawingEventHandler : DocumentEventHandler
    {
        private DrawingDocument _doc;

        public DrawingEventHandler(Document modDoc, StandardAddInServer addin) : base(modDoc, addin)
        {
            _doc = (DrawingDocument)this._document;
        }
    }
}
