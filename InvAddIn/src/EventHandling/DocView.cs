using System;

using Inventor;

using View = Inventor.View;

namespace PRIRALIA.InvAddIn.EventHandling
{
    /// <summary>
    /// One DocView per Inventor view of a document, created by the document's handler in
    /// ConnectModelViews. It redraws its view when the user picks another tool.
    /// </summary>
    public class DocView
    {
        private StandardAddInServer _userAddin;
        private View _view;
        private DocumentEventHandler _parent;

        public DocView(StandardAddInServer addin, View view, DocumentEventHandler parent)
        {
            _userAddin = addin;
            _view = view;
            _parent = parent;
        }

        public bool AttachEventHandlers()
        {
            _parent.ReSelectTool += new DocumentEventHandler.ReSelectToolHandle(parent_ReSelectTool);
            return true;
        }

        /// <summary>
        /// Unsubscribes and takes this view out of the parent's table.
        /// </summary>
        public bool DetachEventHandlers()
        {
            _parent.ReSelectTool -= new DocumentEventHandler.ReSelectToolHandle(parent_ReSelectTool);
            _parent.DetachModelViewEventHandler(_view);
            return true;
        }

        void parent_ReSelectTool()
        {
            _view.Update();
        }
    }
}
