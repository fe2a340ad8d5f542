/*
 * Subscribes and unsubscribes the add-in's handlers on five application events: active-document
 * change, document load, file open, new file and active-model change. The two methods pair one to
 * one, and each returns true.
 */
using SolidWorks.Interop.sldworks;

namespace PRIRALIA.SwCAMAddin
{
    public partial class SwAddin
    {
        #region SolidWorks Events
        /// <summary>
        /// Subscribes the application events. SwEventPtr is the same object as iSwApp, set in
        /// ConnectToSW before AttachEventHandlers runs.
        /// </summary>
        public bool AttachSwEvents()
        {
            // Documents opened, created or activated after this call reach the add-in only through
            // these subscriptions.
            SwEventPtr.ActiveDocChangeNotify += new DSldWorksEvents_ActiveDocChangeNotifyEventHandler(OnDocChange);
            SwEventPtr.DocumentLoadNotify2 += new DSldWorksEvents_DocumentLoadNotify2EventHandler(OnDocLoad);
            SwEventPtr.FileOpenPostNotify += new DSldWorksEvents_FileOpenPostNotifyEventHandler(FileOpenPostNotify);
            SwEventPtr.FileNewNotify2 += new DSldWorksEvents_FileNewNotify2EventHandler(OnFileNew);
            SwEventPtr.ActiveModelDocChangeNotify += new DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler(OnModelChange);
            return true;
        }

        /// <summary>
        /// Removes the same five handlers using fresh delegates, which match because delegates
        /// compare by target and method. Any handler left attached would keep calling into the
        /// add-in after this call.
        /// </summary>
        public bool DetachSwEvents()
        {
            SwEventPtr.ActiveDocChangeNotify -= new DSldWorksEvents_ActiveDocChangeNotifyEventHandler(OnDocChange);
            SwEventPtr.DocumentLoadNotify2 -= new DSldWorksEvents_DocumentLoadNotify2EventHandler(OnDocLoad);
            SwEventPtr.FileOpenPostNotify -= new DSldWorksEvents_FileOpenPostNotifyEventHandler(FileOpenPostNotify);
            SwEventPtr.FileNewNotify2 -= new DSldWorksEvents_FileNewNotify2EventHandler(OnFileNew);
            SwEventPtr.ActiveModelDocChangeNotify -= new DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler(OnModelChange);
            return true;
        }
        #endregion
    }
}
