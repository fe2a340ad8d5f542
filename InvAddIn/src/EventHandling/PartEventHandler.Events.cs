using System;

using Inventor;

namespace PRIRALIA.InvAddIn.EventHandling
{
    public partial class PartEventHandler
    {
        private ModelingEvents _modelingEvents;
        private DocumentEvents _documentEvents;

        #region "Event Handlers"

        /// <summary>
        /// Subscribes the feature change handler to the application's modeling events and the
        /// delete, change, close and activate handlers to this part's document events, and
        /// connects the model views.
        /// </summary>
        public override bool AttachEventHandlers()
        {
            _modelingEvents = _inventorApplication.ModelingEvents;
            _documentEvents = _document.DocumentEvents;

            _modelingEvents.OnFeatureChange += new ModelingEventsSink_OnFeatureChangeEventHandler(ModelingEvents_OnFeatureChange);

            _documentEvents.OnDelete += new DocumentEventsSink_OnDeleteEventHandler(DocumentEvents_OnDelete);
            _documentEvents.OnChange += new DocumentEventsSink_OnChangeEventHandler(DocumentEvents_OnChange);
            _documentEvents.OnClose += new DocumentEventsSink_OnCloseEventHandler(DocumentEvents_OnClose);
            _documentEvents.OnActivate += new DocumentEventsSink_OnActivateEventHandler(DocumentEvents_OnActivate);

            ConnectModelViews();
            return true;
        }

        /// <summary>
        /// Unsubscribes everything AttachEventHandlers subscribed, disconnects the model views and
        /// removes this part from the add-in's open documents.
        /// </summary>
        public override bool DetachEventHandlers()
        {
            if (_modelingEvents != null)
            {
                _modelingEvents.OnFeatureChange -= new ModelingEventsSink_OnFeatureChangeEventHandler(ModelingEvents_OnFeatureChange);
                _modelingEvents = null;
            }

            if (_documentEvents != null)
            {
                _documentEvents.OnDelete -= new DocumentEventsSink_OnDeleteEventHandler(DocumentEvents_OnDelete);
                _documentEvents.OnChange -= new DocumentEventsSink_OnChangeEventHandler(DocumentEvents_OnChange);
                _documentEvents.OnClose -= new DocumentEventsSink_OnCloseEventHandler(DocumentEvents_OnClose);
                _documentEvents.OnActivate -= new DocumentEventsSink_OnActivateEventHandler(DocumentEvents_OnActivate);
                _documentEvents = null;
            }

            DisconnectModelViews();
            _userAddin.DetachModelEventHandler(_document);

            return true;
        }

        #endregion
    }
}
