/*
 * Connects the add-in to Inventor on load and disconnects it on unload. Activate keeps the
 * application object, starts an empty Document-to-handler table, attaches events, listens for
 * ribbon resets and builds the FenvilinCAM tab. Deactivate undoes each of these and then forces a
 * garbage collection. AddToolAssignMenuToRibon creates the four button definitions and their
 * OnExecute subscriptions once, but adds the tab and panel on every call. AttachInEvents and
 * DetachInEvents pair up four application document events through the shared _inEventPtr field.
 */
using System;
using System.Collections.Generic;

using Inventor;
using PRIRALIA.InvAddIn.EventHandling;

namespace PRIRALIA.InvAddIn
{
    public partial class StandardAddInServer
    {
        #region ApplicationAddInServer Members

        /// <summary>
        /// Called by Inventor when the add-in loads: takes the application from the site, starts the
        /// table of open documents, attaches the application and document events and builds the
        /// ribbon. The ribbon is built again whenever the user resets it.
        /// </summary>
        public void Activate(ApplicationAddInSite addInSiteObject, bool firstTime)
        {
            // The calls that follow, AddToolAssignMenuToRibon among them, read the application
            // from this field, so it is set first.
            _inventorApplication = addInSiteObject.Application;

            // A new, empty table on each activation, in place before any event is attached on the
            // next line.
            _openDocs = new Dictionary<Document, DocumentEventHandler>();

            AttachEventHandlers();

            _userInterfaceEvents = _inventorApplication.UserInterfaceManager.UserInterfaceEvents;
            // Deactivate removes this handler with a new delegate instance. The removal still
            // matches because delegates compare equal by target and method.
            _userInterfaceEvents.OnResetRibbonInterface += new UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler(_userInterfaceEvents_OnResetRibbonInterface);

            AddToolAssignMenuToRibon();
        }

        /// <summary>
        /// Called by Inventor when the add-in unloads: detaches every event and releases the
        /// buttons and the application.
        /// </summary>
        public void Deactivate()
        {
            DetachEventHandlers();

            if (_userInterfaceEvents != null)
            {
                _userInterfaceEvents.OnResetRibbonInterface -= new UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler(_userInterfaceEvents_OnResetRibbonInterface);
                _userInterfaceEvents = null;
            }

            // Only the first button is tested because AddToolAssignMenuToRibon creates all four
            // together. If the ribbon was never built, all four are null and nothing is
            // unsubscribed.
            if (_ribButtonToolAssign != null)
            {
                _ribButtonToolAssign.OnExecute -= new ButtonDefinitionSink_OnExecuteEventHandler(AssignSPTool);
                _ribButtonExport.OnExecute -= new ButtonDefinitionSink_OnExecuteEventHandler(ExportFenvilinFile);
                _ribButtonDisHide.OnExecute -= new ButtonDefinitionSink_OnExecuteEventHandler(DisHideSPTool);
                _ribButtonSavePartToSDDJ.OnExecute -= new ButtonDefinitionSink_OnExecuteEventHandler(SavePartToSDDJ);
            }
            // Dropping every ribbon reference, and the application below, lets the collection that
            // follows release them.
            _ribButtonToolAssign = null;
            _ribButtonExport = null;
            _ribButtonDisHide = null;
            _ribButtonSavePartToSDDJ = null;
            _ribPanelMapTool = null;
            _ribTabToolAssign = null;

            _inventorApplication = null;

            // Forces the dropped references to be collected and their finalizers run now rather
            // than at some later collection.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        #endregion

        private void AttachInEvents()
        {
            _inEventPtr = _inventorApplication.ApplicationEvents;

            _inEventPtr.OnOpenDocument += new ApplicationEventsSink_OnOpenDocumentEventHandler(_inEventPtr_OnOpenDocument);
            _inEventPtr.OnCloseDocument += new ApplicationEventsSink_OnCloseDocumentEventHandler(_inEventPtr_OnCloseDocument);
            _inEventPtr.OnActivateDocument += new ApplicationEventsSink_OnActivateDocumentEventHandler(_inEventPtr_OnActivateDocument);
            _inEventPtr.OnNewDocument += new ApplicationEventsSink_OnNewDocumentEventHandler(_inEventPtr_OnNewDocument);
        }

        private void DetachInEvents()
        {
            // Returns early when nothing was attached or DetachInEvents already ran. Because the
            // field is nulled at the end, a repeat call stops here.
            if (_inEventPtr == null)
                return;

            _inEventPtr.OnOpenDocument -= new ApplicationEventsSink_OnOpenDocumentEventHandler(_inEventPtr_OnOpenDocument);
            _inEventPtr.OnCloseDocument -= new ApplicationEventsSink_OnCloseDocumentEventHandler(_inEventPtr_OnCloseDocument);
            _inEventPtr.OnActivateDocument -= new ApplicationEventsSink_OnActivateDocumentEventHandler(_inEventPtr_OnActivateDocument);
            _inEventPtr.OnNewDocument -= new ApplicationEventsSink_OnNewDocumentEventHandler(_inEventPtr_OnNewDocument);

            _inEventPtr = null;
        }

        /// <summary>
        /// Adds the FenvilinCAM tab to the part ribbon with one panel holding the four buttons. The
        /// button definitions outlive a ribbon reset, so they are created only once.
        /// </summary>
        private void AddToolAssignMenuToRibon()
        {
            string clientId = AddInGuid(GetType());

            // Creating the definitions only once also keeps each OnExecute handler from being
            // subscribed twice, which would run its command twice per click.
            if (_ribButtonToolAssign == null)
            {
                ControlDefinitions controlDefs = _inventorApplication.CommandManager.ControlDefinitions;

                _ribButtonToolAssign = controlDefs.AddButtonDefinition("Tool Assign", "PRIRALIA:ToolAssign", CommandTypesEnum.kNonShapeEditCmdType,
                    clientId, "Assign SP tools of the tool inventory to holes and punches", "Tool Assign");
                _ribButtonExport = controlDefs.AddButtonDefinition("Export", "PRIRALIA:Export", CommandTypesEnum.kFileOperationsCmdType,
                    clientId, "Export the part as Fenvilin PRT, IGA or BMF file", "Export");
                _ribButtonDisHide = controlDefs.AddButtonDefinition("Display/Hide SP Tool", "PRIRALIA:DisHideSPTool", CommandTypesEnum.kQueryOnlyCmdType,
                    clientId, "Display or hide the assigned SP tools", "Display/Hide SP Tool");
                _ribButtonSavePartToSDDJ = controlDefs.AddButtonDefinition("Save Part To SDDJ", "PRIRALIA:SavePartToSDDJ", CommandTypesEnum.kFileOperationsCmdType,
                    clientId, "Save the part to SDDJ", "Save Part To SDDJ");

                _ribButtonToolAssign.OnExecute += new ButtonDefinitionSink_OnExecuteEventHandler(AssignSPTool);
                _ribButtonExport.OnExecute += new ButtonDefinitionSink_OnExecuteEventHandler(ExportFenvilinFile);
                _ribButtonDisHide.OnExecute += new ButtonDefinitionSink_OnExecuteEventHandler(DisHideSPTool);
                _ribButtonSavePartToSDDJ.OnExecute += new ButtonDefinitionSink_OnExecuteEventHandler(SavePartToSDDJ);
            }

            // Only the part ribbon gets the tab.
            Ribbon partRibbon = _inventorApplication.UserInterfaceManager.Ribbons["Part"];

            // The tab and panel are added on every call, so after a ribbon reset they are rebuilt
            // with the same internal names. The clientId ties them to this add-in.
            _ribTabToolAssign = partRibbon.RibbonTabs.Add("FenvilinCAM", "PRIRALIA:FenvilinCAMTab", clientId);
            _ribPanelMapTool = _ribTabToolAssign.RibbonPanels.Add("SP Tool", "PRIRALIA:MapToolPanel", clientId);

            // Passing true asks for the large icon.
            _ribPanelMapTool.CommandControls.AddButton(_ribButtonToolAssign, true);
            _ribPanelMapTool.CommandControls.AddButton(_ribButtonExport, true);
            _ribPanelMapTool.CommandControls.AddButton(_ribButtonDisHide, true);
            _ribPanelMapTool.CommandControls.AddButton(_ribButtonSavePartToSDDJ, true);
        }
    }
}
