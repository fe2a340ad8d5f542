/*
 * Connects a part document's notifications, and through ConnectModelViews its views, to this
 * handler. The detach side undoes the same set and then drops the part from the add-in's table of
 * open documents. The part events cover the document's life cycle, selection, changes to its items
 * (add, rename, delete, suppression), regeneration and dynamic highlight.
 */
using SolidWorks.Interop.sldworks;

namespace PRIRALIA.SwCAMAddin
{
    public partial class PartEventHandler
    {
        //----------------------------------------------------------
        //Event attach and detach

        /// <summary>
        /// Subscribes the part's events and connects its model views.
        /// </summary>
        public override bool AttachEventHandlers()
        {
            doc.DestroyNotify += new DPartDocEvents_DestroyNotifyEventHandler(OnDestroy);
            doc.NewSelectionNotify += new DPartDocEvents_NewSelectionNotifyEventHandler(OnNewSelection);
            // AddItemNotify goes to AddItem, unlike the doc_ handlers. DetachEventHandlers must
            // name the same method for the removal to match.
            doc.AddItemNotify += new DPartDocEvents_AddItemNotifyEventHandler(AddItem);
            doc.RenameItemNotify += new DPartDocEvents_RenameItemNotifyEventHandler(doc_RenameItemNotify);
            doc.DeleteSelectionPreNotify += new DPartDocEvents_DeleteSelectionPreNotifyEventHandler(doc_DeleteSelectionPreNotify);
            doc.DeleteItemNotify += new DPartDocEvents_DeleteItemNotifyEventHandler(doc_DeleteItemNotify);
            doc.SuppressionStateChangeNotify += new DPartDocEvents_SuppressionStateChangeNotifyEventHandler(doc_SuppressionStateChangeNotify);
            doc.RegenPostNotify2 += new DPartDocEvents_RegenPostNotify2EventHandler(doc_RegenPostNotify2);
            doc.DynamicHighlightNotify += new DPartDocEvents_DynamicHighlightNotifyEventHandler(doc_DynamicHighlightNotify);

            ConnectModelViews();
            return true;
        }

        /// <summary>
        /// Unsubscribes the part's events, disconnects its views and takes the part out of the
        /// add-in's table of open documents.
        /// </summary>
        public override bool DetachEventHandlers()
        {
            // Each removal pairs with one subscription in AttachEventHandlers. The fresh delegate
            // matches because delegates compare by target and method. A missed pair would keep
            // this handler getting part events after detaching.
            doc.DestroyNotify -= new DPartDocEvents_DestroyNotifyEventHandler(OnDestroy);
            doc.NewSelectionNotify -= new DPartDocEvents_NewSelectionNotifyEventHandler(OnNewSelection);
            doc.AddItemNotify -= new DPartDocEvents_AddItemNotifyEventHandler(AddItem);
            doc.RenameItemNotify -= new DPartDocEvents_RenameItemNotifyEventHandler(doc_RenameItemNotify);
            doc.DeleteSelectionPreNotify -= new DPartDocEvents_DeleteSelectionPreNotifyEventHandler(doc_DeleteSelectionPreNotify);
            doc.DeleteItemNotify -= new DPartDocEvents_DeleteItemNotifyEventHandler(doc_DeleteItemNotify);
            doc.SuppressionStateChangeNotify -= new DPartDocEvents_SuppressionStateChangeNotifyEventHandler(doc_SuppressionStateChangeNotify);
            doc.RegenPostNotify2 -= new DPartDocEvents_RegenPostNotify2EventHandler(doc_RegenPostNotify2);
            doc.DynamicHighlightNotify -= new DPartDocEvents_DynamicHighlightNotifyEventHandler(doc_DynamicHighlightNotify);

            // The views are disconnected before the part leaves the add-in's table, so view
            // teardown runs while this handler is still registered.
            DisconnectModelViews();
            userAddin.DetachModelEventHandler(document);
            return true;
        }
    }//end PartEventHandler
}
