using System;

using Inventor;

namespace PRIRALIA.InvAddIn.EventHandling
{
    public partial class DocumentEventHandler
    {
        #region "Interaction"

        /// <summary>
        /// Starts a selection interaction of its own, so a face, edge or feature picked by the user
        /// reaches _selectEvents_OnSelect while a tool is selected in the inventory.
        /// </summary>
        public void StartInteraction()
        {
            _interactionEvents = _inventorApplication.CommandManager.CreateInteractionEvents();

            _selectEvents = _interactionEvents.SelectEvents;
            _mouseEvents = _interactionEvents.MouseEvents;
            _triadEvents = _interactionEvents.TriadEvents;

            _selectEvents.OnSelect += new SelectEventsSink_OnSelectEventHandler(_selectEvents_OnSelect);
            _interactionEvents.OnActivate += new InteractionEventsSink_OnActivateEventHandler(_interactionEvents_OnActivate);
            _interactionEvents.OnTerminate += new InteractionEventsSink_OnTerminateEventHandler(_interactionEvents_OnTerminate);

            _interactionEvents.Start();
        }

        /// <summary>
        /// Does nothing when no interaction runs. The handlers are removed and the fields cleared
        /// before Stop, so a terminate raised by the stop does not come back here.
        /// </summary>
        public void StopInteraction()
        {
            if (_interactionEvents == null)
                return;

            InteractionEvents interactionEvents = _interactionEvents;

            _selectEvents.OnSelect -= new SelectEventsSink_OnSelectEventHandler(_selectEvents_OnSelect);
            interactionEvents.OnActivate -= new InteractionEventsSink_OnActivateEventHandler(_interactionEvents_OnActivate);
            interactionEvents.OnTerminate -= new InteractionEventsSink_OnTerminateEventHandler(_interactionEvents_OnTerminate);

            _selectEvents = null;
            _mouseEvents = null;
            _triadEvents = null;
            _interactionEvents = null;

            interactionEvents.Stop();
        }

        #endregion
    }
}
