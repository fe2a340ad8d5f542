using SolidWorks.Interop.sldworks;

namespace PRIRALIA.SwCAMAddin
{
    public partial class DrawingEventHandler
    {
        //----------------------------------------------------------
        //Event attach and detach

        /// <summary>
        /// Subscribes the drawing's events and connects its model views.
        /// </summary>
        public override bool AttachEventHandlers()
        {
            doc.DestroyNotify += new DDrawingDocEvents_DestroyNotifyEventHandler(OnDestroy);
            doc.NewSelectionNotify += new DDrawingDocEvents_NewSelectionNotifyEventHandler(OnNewSelection);

            ConnectModelViews();
            return true;
        }

        /// <summary>
        /// Unsubscribes the drawing's events, disconnects its views and takes the drawing out of
        /// the add-in's table of open documents.
        /// </summary>
        public override bool DetachEventHandlers()
        {
            doc.DestroyNotify -= new DDrawingDocEvents_DestroyNotifyEventHandler(OnDestroy);
            doc.NewSelectionNotify -= new DDrawingDocEvents_NewSelectionNotifyEventHandler(OnNewSelection);

            DisconnectModelViews();
            userAddin.DetachModelEventHandler(document);
            return true;
        }
    }//end DrawingEventHandler
}
