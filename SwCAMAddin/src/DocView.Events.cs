/*
 * Connects a model view's view and mouse notifications, plus its parent document's ReSelectTool
 * event, to this DocView's handlers, and undoes them on teardown. AttachEventHandlers and
 * DetachEventHandlers work as a pair: each subscription in one has its matching removal in the
 * other. DetachEventHandlers also takes the view out of the parent's table of views. Both return
 * true.
 */
using SolidWorks.Interop.sldworks;

namespace PRIRALIA.SwCAMAddin
{
    public partial class DocView
    {
        //----------------------------------------------------------
        //Event attach and detach

        /// <summary>
        /// Subscribes the view and mouse events of this view, and the parent's ReSelectTool.
        /// </summary>
        public bool AttachEventHandlers()
        {
            mView.DestroyNotify2 += new DModelViewEvents_DestroyNotify2EventHandler(OnDestroy);
            mView.RepaintNotify += new DModelViewEvents_RepaintNotifyEventHandler(OnRepaint);
            mView.RepaintPostNotify += new DModelViewEvents_RepaintPostNotifyEventHandler(mView_RepaintPostNotify);
            mView.ViewChangeNotify += new DModelViewEvents_ViewChangeNotifyEventHandler(mView_ViewChangeNotify);

            // Mouse events come from _mouse, not mView, so both must be set before this runs; a
            // null one throws NullReferenceException at its first subscription.
            _mouse.MouseSelectNotify += new DMouseEvents_MouseSelectNotifyEventHandler(_mouse_MouseSelectNotify);
            _mouse.MouseLBtnUpNotify += new DMouseEvents_MouseLBtnUpNotifyEventHandler(_mouse_MouseLBtnUpNotify);
            _mouse.MouseLBtnDownNotify += new DMouseEvents_MouseLBtnDownNotifyEventHandler(_mouse_MouseLBtnDownNotify);
            _mouse.MouseMoveNotify += new DMouseEvents_MouseMoveNotifyEventHandler(_mouse_MouseMoveNotify);

            // The parent now holds a delegate to this view and keeps calling parent_ReSelectTool
            // until DetachEventHandlers removes it.
            parent.ReSelectTool += new DocumentEventHandler.ReSelectToolHandle(parent_ReSelectTool);
            return true;
        }

        /// <summary>
        /// Unsubscribes everything AttachEventHandlers subscribed and takes this view out of the
        /// parent's table of views.
        /// </summary>
        public bool DetachEventHandlers()
        {
            // A new delegate removes the earlier one because delegates compare equal by target
            // object and method. A handler added above but not removed here would keep firing
            // after teardown.
            mView.DestroyNotify2 -= new DModelViewEvents_DestroyNotify2EventHandler(OnDestroy);
            mView.RepaintNotify -= new DModelViewEvents_RepaintNotifyEventHandler(OnRepaint);
            mView.RepaintPostNotify -= new DModelViewEvents_RepaintPostNotifyEventHandler(mView_RepaintPostNotify);
            mView.ViewChangeNotify -= new DModelViewEvents_ViewChangeNotifyEventHandler(mView_ViewChangeNotify);

            _mouse.MouseSelectNotify -= new DMouseEvents_MouseSelectNotifyEventHandler(_mouse_MouseSelectNotify);
            _mouse.MouseLBtnUpNotify -= new DMouseEvents_MouseLBtnUpNotifyEventHandler(_mouse_MouseLBtnUpNotify);
            _mouse.MouseLBtnDownNotify -= new DMouseEvents_MouseLBtnDownNotifyEventHandler(_mouse_MouseLBtnDownNotify);
            _mouse.MouseMoveNotify -= new DMouseEvents_MouseMoveNotifyEventHandler(_mouse_MouseMoveNotify);

            parent.ReSelectTool -= new DocumentEventHandler.ReSelectToolHandle(parent_ReSelectTool);

            // This runs after every removal, so the view leaves the table only once its handlers
            // are off all three sources.
            parent.DetachModelViewEventHandler(mView);
            return true;
        }
    }//End of ModelView class
}//end of namespace
