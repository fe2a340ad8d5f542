using System;

using Inventor;

using PRIRALIA.InvAddIn.Browser;

namespace PRIRALIA.InvAddIn.EventHandling
{
    public partial class PartEventHandler : DocumentEventHandler
    {
        private PartDocument _doc;

        public PartEventHandler(Document modDoc, StandardAddInServer addin)
            : base(modDoc, addin)
        {
            _doc = (PartDocument)_document;
        }

        #region "DocumentEvents"

        /// <summary>
        /// Only punch tool and hole features are tracked. The attribute name is read in kBefore and
        /// applied in kAfter, then cleared so a later event cannot reuse it.
        /// </summary>
        private void ModelingEvents_OnFeatureChange(_Document DocumentObject, PartFeature Feature, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            HandlingCode = HandlingCodeEnum.kEventNotHandled;
            ObjectTypeEnum type = Feature.Type;
            if (type != ObjectTypeEnum.kPunchToolFeatureObject && type != ObjectTypeEnum.kHoleFeatureObject)
            {               
                return;
            }

            if (BeforeOrAfter == EventTimingEnum.kBefore)
            {
                this._camName = this.AssignTool.GetPRIRALIAAttributeName(Feature);
            }
            else if (BeforeOrAfter == EventTimingEnum.kAfter && this._camName != null)
            {
                this.AssignTool.UndateCAMInfor(this._camName, Feature);
                this._camName = null;
            }
        }

        /// <summary>
        /// Shared by the change and delete handlers. It holds a name from a kBefore event to its
        /// kAfter; a name left by an aborted event is replaced or cleared by the next delete or
        /// tracked change.
        /// </summary>
        private String _camName;
        /// <summary>
        /// The name is read before deletion, while the feature still exists, and the CAM info is
        /// removed by that name afterwards. Entities that are not features clear it, so a name left
        /// by an aborted event is not applied to them.
        /// </summary>
        private void DocumentEvents_OnDelete(Object Entity, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            HandlingCode = HandlingCodeEnum.kEventNotHandled;    
            if (BeforeOrAfter == EventTimingEnum.kBefore)
            {
                this._camName = null;
                if (Entity is PartFeature)
                {
                    PartFeature feature = (PartFeature)Entity;
                   this._camName =  this.AssignTool.GetPRIRALIAAttributeName(feature);                    
                    
                }
            }
            else if (BeforeOrAfter == EventTimingEnum.kAfter && this._camName != null)
            {
                this.AssignTool.DeleteCAMInfor(this._camName);
                this._camName = null;
            }
        }

        private void DocumentEvents_OnChange(CommandTypesEnum ReasonsForChange, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            HandlingCode = HandlingCodeEnum.kEventNotHandled;

            // Only kAfter events are handled.
            if (BeforeOrAfter == EventTimingEnum.kBefore)
                return;
            SheetMetalComponentDefinition sheetMetalComDef = _doc.ComponentDefinition as SheetMetalComponentDefinition;
            // On query-only changes to sheet-metal parts, flat mode follows whether the flat
            // pattern is the active edit object.
            if (sheetMetalComDef != null && ReasonsForChange == CommandTypesEnum.kQueryOnlyCmdType)
            {
                if (_inventorApplication.ActiveEditObject is Inventor.FlatPattern)
                {
                    this.AssignTool.IsFlatMode = true;
                }
                else
                {                    
                    this.AssignTool.IsFlatMode = false;
                }
            }
           
        }

        private void DocumentEvents_OnClose(EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            // The dock window is closed in kBefore, while the document is still open.
            if (BeforeOrAfter == EventTimingEnum.kBefore)
            {
                CloseDockWindow();
            }

            HandlingCode = HandlingCodeEnum.kEventNotHandled;
        }

        private void DocumentEvents_OnActivate(EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            if (BeforeOrAfter == EventTimingEnum.kAfter)
            {
                ActiveDockWindow();
            }

            HandlingCode = HandlingCodeEnum.kEventNotHandled;	
        }
        #endregion
    }
}
