/*
 * Handles part document events for tool assignment, extending the shared document handler with a
 * PartDoc view of the same document. Selection, renaming, deletion, suppression and highlight
 * events are passed on to AssignTool. A new selection in assignment mode, and an added
 * forming-tool feature, each place a copy of the selected tool body through InsertToolToPartHole.
 * AddItem selects the tool matching the new feature, places it, and then clears the inventory
 * selection.
 */
using System;


using Microsoft.Win32;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.sldworks;
using System.Windows.Forms;
using PRIRALIA.CommonUtilLib;

namespace PRIRALIA.SwCAMAddin
{
    public partial class PartEventHandler : DocumentEventHandler
    {

        PartDoc doc;
        public PartEventHandler(ModelDoc2 modDoc, SwAddin addin)
            : base(modDoc, addin)
        {
            doc = (PartDoc)document;
        }

        private int doc_SuppressionStateChangeNotify(Feature Feature, int NewSuppressionState, int PreviousSuppressionState, int ConfigurationOption, ref object ConfigurationNames)
        {
            string featType = Feature.GetTypeName2();
            string fn = "flatpattern";
            // Only a feature whose type name is flatpattern, in any letter case, is handled; its
            // suppression state in this configuration is passed to AutoCreateSpecificNote.
            if (featType.ToLower() == fn)
            {
                bool isSupp = Feature.IIsSuppressed2((int)swInConfigurationOpts_e.swThisConfiguration, 1, ref fn);
                AssignTool.AutoCreateSpecificNote(isSupp);
            }
            return 0;
        }

        private int doc_RegenPostNotify2(object stopFeature)
        {
            return 0;
        }

        //此事件比mouse_move更好用，更靈敏
        private int doc_DynamicHighlightNotify(bool bHighlightState)
        {
            // Highlight information is gathered only while assigning with a tool selected.
            if (IsAssignTool && SelectedTool != null)
            {
                AssignTool.DynamicHighlightPRIRALIANote();
                AssignTool.GetDynamicHighlightInfo();
            }
            return 0;
        }

        //指派工藝模板情況下，更改特徵名稱順便改工藝模板名稱
        private int doc_RenameItemNotify(int EntityType, string oldName, string NewName)
        {
            if (EntityType == (int)swNotifyEntityType_e.swNotifyFeature)
            {
                AssignTool.UpdatePRIRALIANoteName(oldName, NewName);
            }
            return 0;
        }

        //Feature原無法復原，也需更新工藝模板及編輯工藝模板Note
        private int doc_DeleteSelectionPreNotify()
        {
            AssignTool.MarkDeleteNoteAndAttr();
            return 0;
        }

        private int doc_DeleteItemNotify(int EntityType, string itemName)
        {
            return 0;
        }


        public int OnDestroy()
        {
            DetachEventHandlers();
            return 0;
        }

        public int AddItem(int EntityType, string itemName)
        {
            if (AssignTool.IsFormingToolFeature(itemName))
            {
                string tName = MappingSptCommonUtil.GetSptNameByFeatName(itemName);
                // A feature name with no mapped tool name gives null and the feature is left
                // alone.
                if (tName != null)
                {
                    // Selecting the tool first builds the original body that InsertToolToPartHole
                    // copies; the copy is then placed at the transform AutoAssignSPTool returns,
                    // and the inventory selection is cleared at the end.
                    _toolInventory_SelectedTool(null, tName, this._toolInventory.GetToolInfoByName(tName));
                    InsertToolToPartHole(AssignTool.AutoAssignSPTool(tName, this._toolInventory.GetToolInfoByName(tName).SPXml, itemName));
                    AssignTool.UpdateDisplayedToolBody(tName);
                    AssignTool.SelectPRIRALIAAtts();
                    _toolInventory.UnselectTool();
                }
            }
            return 0;
        }

        public int OnNewSelection()
        {
            // In assignment mode the transform from AssignSPTool places a copy of the tool body;
            // otherwise AssignSPTool runs with a null tool name and its result is dropped. Either
            // way the displayed tool name and attribute selection are refreshed.
            if (IsAssignTool)
            {
                InsertToolToPartHole(AssignTool.AssignSPTool(_selectedTool, _selectedToolShapeXml));
            }
            else
            {
                if (AssignTool != null)
                    AssignTool.AssignSPTool(null, _selectedToolShapeXml);
            }
            if (AssignTool != null)
            {
                AssignTool.UpdateDisplayedToolBody(_selectedTool);
                AssignTool.SelectPRIRALIAAtts();
            }

            return 0;
        }

        
    }
}//end of namespace
