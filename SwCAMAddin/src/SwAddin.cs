/*
 * Implements the SolidWorks add-in entry points together with the handlers behind the add-in's
 * command buttons. When the assembly is COM-registered, registry keys are written under three
 * add-in roots; when it is unregistered, the same keys are removed. ConnectToSW stores the
 * application, registers this object for callbacks, builds one command group with five items, and
 * adds a tab for assemblies, drawings and parts. It also fills openDocs, which maps each open
 * ModelDoc2 to its DocumentEventHandler; the command methods read this map to find the state of
 * the active document. Exports go through TRANSFADDINLib.TransClass, and SavePartToSDDJ also runs
 * an external tool on temporary files. DisconnectFromSW undoes the setup in reverse order.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Reflection;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using SolidWorksTools;
using SolidWorksTools.File;

using PRIRALIA.CommonUtilLib.General;
using System.Collections.Generic;
using PRIRALIA.SpecialControlLib;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.Diagnostics;
using PRIRALIA.CommonUtilLib.Win32;
using System.Runtime.InteropServices.ComTypes;

namespace PRIRALIA.SwCAMAddin
{
    [Guid("a97ce5c1-e390-4f8d-91fc-f10ff989e6c3"), ComVisible(true)]
    [SwAddin(
        Description = "PRIRALIA.SwCAMAddin description",
        Title = "PRIRALIA.SwCAMAddin",
        LoadAtStartup = true)]
    public partial class SwAddin : ISwAddin
    {
        #region Local variables
        /// <summary>
        /// Set in ConnectToSW and released and nulled in DisconnectFromSW; every command and enable
        /// method reads ActiveDoc through it, so they only work while the add-in is connected.
        /// </summary>
        ISldWorks iSwApp = null;

        ICommandGroup cmdGroup;
        /// <summary>
        /// The group ID is used to create the group, to read its stored item IDs from the registry,
        /// and to remove it; the five item IDs form the set that CompareIDs checks against the
        /// stored one.
        /// </summary>
        public const int mainCmdGroupID = 5;
        public const int mainItemID0 = 0;
        public const int mainItemID1 = 1;
        public const int mainItemID2 = 2;
        public const int mainItemID3 = 3;
        public const int mainItemID4 = 4;

        ICommandManager iCmdMgr = null;
        /// <summary>
        /// The cookie passed to ConnectToSW; SetAddinCallbackInfo uses it so that the callback
        /// names given to AddCommandItem2 resolve to methods of this instance.
        /// </summary>
        int addinID = 0;

        /// <summary>
        /// Created lazily in AddCommandMgr to turn embedded bitmaps into icon files, and disposed
        /// in RemoveCommandMgr.
        /// </summary>
        BitmapHandler iBmp;
        /// <summary>
        /// AddCommandMgr loops over assembly, drawing and part in that order, so after the loop
        /// this holds the part tab; the command methods set its Active flag.
        /// </summary>
        ICommandTab cmdTab;

        //Event declaration
        Hashtable openDocs = null;
        /// <summary>
        /// The same application object cast to the SldWorks class type rather than the interface;
        /// it is assigned before AttachEventHandlers runs.
        /// </summary>
        SolidWorks.Interop.sldworks.SldWorks SwEventPtr = null;

        /// <summary>
        /// Assigned by AddPMP and dropped by RemovePMP during disconnect.
        /// </summary>
        UserPMPage ppage = null;

        #endregion
        #region Class sldwks attribute
        public SolidWorks.Interop.sldworks.ISldWorks SwApp
        {
            get { return this.iSwApp; }
        }
        public SolidWorks.Interop.sldworks.ICommandManager CmdMgr
        {
            get { return this.iCmdMgr; }
        }

        /// <summary>
        /// Keys are document objects and values are their handlers; entries are added in
        /// AttachModelDocEventHandler and removed in DetachModelEventHandler.
        /// </summary>
        public Hashtable OpenDocs
        {
            get { return openDocs; }
        }


        /// <summary>
        /// Replaced with the inventory's tool names each time AssignSPTool or MappingTable reads
        /// the inventory.
        /// </summary>
        private List<string> sptNamesList = new List<string>();
        /// <summary>
        /// Filled by getAllFiles, which only appends; MappingTable clears it first, so names do not
        /// pile up across runs.
        /// </summary>
        private List<string> ftNamesList = new List<string>();
        /// <summary>
        /// Holds the inventory file path most recently read from a ToolInventory control.
        /// </summary>
        private string _invFilePath = null;

        /// <summary>
        /// Only MappingTable sets this, and only when it opens the inventory itself.
        /// </summary>
        private bool IsToolInventoryOn = false;

        #endregion

        #region SolidWorks Registration
        /// <summary>
        /// Runs at COM registration. For each of the three roots it writes an HKLM key named after
        /// the class GUID, with default value 0 plus Description and Title, and an HKCU startup key
        /// holding a DWORD. The attribute is read from typeof(SwAddin), while the key names use the
        /// GUID of the type being registered.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterFunction(Type t)
        {
            #region Get Custom Attribute: SwAddinAttribute
            // The first SwAddinAttribute found is used; if there is none, only the HKLM default
            // values are written and no startup keys are created.
            SwAddinAttribute SWattr = null;
            Type type = typeof(SwAddin);

            foreach (System.Attribute attr in type.GetCustomAttributes(false))
            {
                if (attr is SwAddinAttribute)
                {
                    SWattr = attr as SwAddinAttribute;
                    break;
                }
            }

            #endregion

            Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;


            // Guid.ToString gives the bare hyphenated form, so the braces are added here, giving a
            // key name ending in "{a97ce5c1-e390-4f8d-91fc-f10ff989e6c3}".
            string keyname = "SOFTWARE\\SolidWorks\\Addins\\{" + t.GUID.ToString() + "}";
            Microsoft.Win32.RegistryKey addinkey = hklm.CreateSubKey(keyname);
            addinkey.SetValue(null, 0);

            if (SWattr != null)
            {
                addinkey.SetValue("Description", SWattr.Description);
                addinkey.SetValue("Title", SWattr.Title);

                // The flag is forced to true before it is written, so Convert.ToInt32 always
                // stores 1 as the startup value, whatever the attribute declares.
                SWattr.LoadAtStartup = true;
                //Set the LoadAtStartup key
                keyname = "Software\\SolidWorks\\AddInsStartup\\{" + t.GUID.ToString() + "}";
                addinkey = hkcu.CreateSubKey(keyname);
                addinkey.SetValue(null, Convert.ToInt32(SWattr.LoadAtStartup), Microsoft.Win32.RegistryValueKind.DWord);
            }

            //register for SheetWorks
            string keyname1 = "SOFTWARE\\SheetWorks\\Addins\\{" + t.GUID.ToString() + "}";
            // Repeats the HKLM and HKCU key pair under a second registry root, with the same
            // values.
            Microsoft.Win32.RegistryKey addinkey1 = hklm.CreateSubKey(keyname1);
            addinkey1.SetValue(null, 0);

            if (SWattr != null)
            {
                addinkey1.SetValue("Description", SWattr.Description);
                addinkey1.SetValue("Title", SWattr.Title);

                SWattr.LoadAtStartup = true;
                //Set the LoadAtStartup key
                keyname1 = "Software\\SheetWorks\\AddInsStartup\\{" + t.GUID.ToString() + "}";
                addinkey1 = hkcu.CreateSubKey(keyname1);
                addinkey1.SetValue(null, Convert.ToInt32(SWattr.LoadAtStartup), Microsoft.Win32.RegistryValueKind.DWord);
            }

            //register for SheetWorksBase
            string keyname2 = "SOFTWARE\\SheetWorks\\SheetWorksBaseCAD\\Addins\\{" + t.GUID.ToString() + "}";
            // Third root, a subkey of the second one, written with the same key and value pattern.
            Microsoft.Win32.RegistryKey addinkey2 = hklm.CreateSubKey(keyname2);
            addinkey2.SetValue(null, 0);

            if (SWattr != null)
            {
                addinkey2.SetValue("Description", SWattr.Description);
                addinkey2.SetValue("Title", SWattr.Title);

                SWattr.LoadAtStartup = true;
                //Set the LoadAtStartup key
                keyname2 = "Software\\SheetWorks\\SheetWorksBaseCAD\\AddInsStartup\\{" + t.GUID.ToString() + "}";
                addinkey2 = hkcu.CreateSubKey(keyname2);
                addinkey2.SetValue(null, Convert.ToInt32(SWattr.LoadAtStartup), Microsoft.Win32.RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Removes the six keys that RegisterFunction creates, in the same order: the HKLM add-in
        /// key, then the HKCU startup key, for each root.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterFunction(Type t)
        {
            Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;

            string keyname = "SOFTWARE\\SolidWorks\\Addins\\{" + t.GUID.ToString() + "}";
            hklm.DeleteSubKey(keyname);

            keyname = "Software\\SolidWorks\\AddInsStartup\\{" + t.GUID.ToString() + "}";
            hkcu.DeleteSubKey(keyname);

            //unregister for SheetWorks
            string keyname1 = "SOFTWARE\\SheetWorks\\Addins\\{" + t.GUID.ToString() + "}";
            hklm.DeleteSubKey(keyname1);

            keyname1 = "Software\\SheetWorks\\AddInsStartup\\{" + t.GUID.ToString() + "}";
            hkcu.DeleteSubKey(keyname1);

            //unregister for SheetWorksBase
            string keyname2 = "SOFTWARE\\SheetWorks\\SheetWorksBaseCAD\\Addins\\{" + t.GUID.ToString() + "}";
            hklm.DeleteSubKey(keyname2);

            keyname2 = "Software\\SheetWorks\\SheetWorksBaseCAD\\AddInsStartup\\{" + t.GUID.ToString() + "}";
            hkcu.DeleteSubKey(keyname2);
        }
        #endregion

        #region ISwAddin Implementation
        public SwAddin()
        {
        }

        /// <summary>
        /// The order of the steps matters. iSwApp must be set before GetCommandManager is called.
        /// SetAddinCallbackInfo must run before the command items are added, so their callback
        /// names resolve to this object. openDocs must exist before AttachEventHandlers, because
        /// AttachEventsToAllDocuments reads and fills it. The method always returns true.
        /// </summary>
        public bool ConnectToSW(object ThisSW, int cookie)
        {
            iSwApp = (ISldWorks)ThisSW;
            addinID = cookie;

            //Setup callbacks
            iSwApp.SetAddinCallbackInfo(0, this, addinID);

            #region Setup the Command Manager
            iCmdMgr = iSwApp.GetCommandManager(cookie);
            AddCommandMgr();
            #endregion

            #region Setup the Event Handlers
            SwEventPtr = (SldWorks)iSwApp;
            // Created fresh on every connect, so the map only holds documents attached since this
            // connection.
            openDocs = new Hashtable();
            AttachEventHandlers();
            #endregion

            return true;
        }

        /// <summary>
        /// Runs the connect steps in reverse: the command group and the page are removed and events
        /// are detached while the COM objects are still held, and only then are the command manager
        /// and the application released.
        /// </summary>
        public bool DisconnectFromSW()
        {
            RemoveCommandMgr();
            RemovePMP();

            DetachEventHandlers();

            // ReleaseComObject drops the runtime wrapper's reference now instead of waiting for
            // finalization; the fields are nulled so nothing uses the released objects.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(iCmdMgr);
            iCmdMgr = null;
            System.Runtime.InteropServices.Marshal.ReleaseComObject(iSwApp);
            iSwApp = null;
            //The addin _must_ call GC.Collect() here in order to retrieve all managed code pointers 
            GC.Collect();
            // Waiting for finalizers after Collect lets the finalizers of collected COM wrappers
            // run before control returns to SolidWorks.
            GC.WaitForPendingFinalizers();

            return true;
        }
        #endregion

        #region UI Methods
        /// <summary>
        /// Builds the command group with five items and their icons. If the item IDs stored in the
        /// registry differ from the current set, the group's previous customization is discarded.
        /// For each of the three document types, any existing tab with the same title is replaced
        /// by one holding all five buttons.
        /// </summary>
        public void AddCommandMgr()
        {
            if (iBmp == null)
                iBmp = new BitmapHandler();
            //获取程序集
            Assembly thisAssembly = Assembly.GetAssembly(this.GetType());

            int cmdIndex0, cmdIndex1, cmdIndex2, cmdIndex3, cmdIndex4;

            // The same Title names both the command group and the tabs, and GetCommandTab finds an
            // earlier tab by this title.
            string Title = "Fenvilin";
            string ToolTip = "Implement Tool Assignment";

            int[] docTypes = new int[] { 
                (int)(swDocumentTypes_e.swDocASSEMBLY), 
                (int)(swDocumentTypes_e.swDocDRAWING),
                (int)(swDocumentTypes_e.swDocPART)};

            bool ignorePreviousVersion = false;

            object registryIDs;
            //get the ID information stored in the registry
            bool getDataResult = iCmdMgr.GetGroupDataFromRegistry(mainCmdGroupID, out registryIDs);

            //array of the added identification ids for Tool and support
            int[] knownIDs = new int[5] { mainItemID0, mainItemID1, mainItemID2, mainItemID3, mainItemID4  };

            // Example: the registry holds {0,1,2,3} from an older set of items and knownIDs is
            // {0,1,2,3,4}. CompareIDs sees 4 against 5 entries and returns false, so
            // CreateCommandGroup2 is told to ignore the stored layout.
            if (getDataResult)
            {
                if (!CompareIDs((int[])registryIDs, knownIDs)) //if the IDs don't match, reset the commandGroup
                {
                    ignorePreviousVersion = true;
                }
            }
            int cmdGroupErr = 0;

            cmdGroup = iCmdMgr.CreateCommandGroup2(mainCmdGroupID, Title, ToolTip, ToolTip, -1, ignorePreviousVersion, ref cmdGroupErr);
            // Each call writes an embedded resource, named by its namespace-qualified manifest
            // name, out to an image file and assigns the file's path.
            cmdGroup.LargeIconList = iBmp.CreateFileFromResourceBitmap("PRIRALIA.SwCAMAddin.ToolbarLarge.bmp", thisAssembly);
            cmdGroup.SmallIconList = iBmp.CreateFileFromResourceBitmap("PRIRALIA.SwCAMAddin.ToolbarSmall.bmp", thisAssembly);
            cmdGroup.LargeMainIcon = iBmp.CreateFileFromResourceBitmap("PRIRALIA.SwCAMAddin.MainIconLarge.bmp", thisAssembly);
            cmdGroup.SmallMainIcon = iBmp.CreateFileFromResourceBitmap("PRIRALIA.SwCAMAddin.MainIconSmall.bmp", thisAssembly);

            const int bothDraw = 3; //menu and toolbar item

            // The arguments are the name, position -1, hint, tooltip, image index, callback method
            // name, enable method name, user ID and menu/toolbar flags. SolidWorks calls the two
            // methods by these exact strings on the callback object, so renaming a public method
            // without changing its string disconnects the button.
            cmdIndex0 = cmdGroup.AddCommandItem2("Assign SP Tool",
                -1, "Implement Tool Assignment", "Assign SP Tool", 0, "AssignSPTool", "EnableAssignSPTool", mainItemID0, bothDraw);

            cmdIndex1 = cmdGroup.AddCommandItem2("Display/Hide SPT Name",
                -1, "Display/Hide special tool name", "Display/Hide SPT Name", 1, "DisplySPTName", "EnableAssignSPTool", mainItemID1, bothDraw);

            cmdIndex2 = cmdGroup.AddCommandItem2("Export File",
                -1, "Export File/*.prt,*.bmf,*.iga", "Export File", 2, "ExportFile", "EnableAssignSPTool", mainItemID2, bothDraw);

            // This item reuses image 0 and has its own enable method, EnableMappingSPTool.
            cmdIndex3 = cmdGroup.AddCommandItem2("Mapping Table",
                -1, "Design library Feature Tool Assignment configuration", "Mapping Table", 0, "MappingTable", "EnableMappingSPTool", mainItemID3, bothDraw);


            // Its enable method also requires IsSDDJInstalled, so the button stays disabled on
            // machines without that registry key.
            cmdIndex4 = cmdGroup.AddCommandItem2("Save Part To SDDJ", 
                -1, "Save parts to SDDJ", "Save Part To SDDJ", 0, "SavePartToSDDJ", "EnableSavePartToSDDJ", mainItemID4, bothDraw);

            
            cmdGroup.HasToolbar = true;
            cmdGroup.HasMenu = true;
            // Activate is called after all items are added; the tab loop below then reads each
            // item's command ID from the group with get_CommandID.
            cmdGroup.Activate();

            bool bResult;

            foreach (int docType in docTypes)
            {

                #region Add Command Tab


                // A tab left from an earlier session is removed, so the null check below always
                // succeeds and the tab is rebuilt with the current five buttons.
                cmdTab = iCmdMgr.GetCommandTab(docType, Title);
                if (cmdTab != null)
                {
                    iCmdMgr.RemoveCommandTab((CommandTab)cmdTab);
                    cmdTab = null;
                }

                if (cmdTab == null)
                {
                    cmdTab = iCmdMgr.AddCommandTab(docType, Title);

                    // Display style 4 is applied to every button in the box.
                    const int shadedAndText = 4;

                    CommandTabBox cmdBox = cmdTab.AddCommandTabBox();

                    // Both arrays have one slot per command index; adding a sixth item means
                    // enlarging them and filling the new slot.
                    int[] cmdIDs = new int[5];
                    int[] textDisplayStyles = new int[5];
                    cmdIDs[0] = cmdGroup.get_CommandID(cmdIndex0);
                    textDisplayStyles[0] = shadedAndText;

                    cmdIDs[1] = cmdGroup.get_CommandID(cmdIndex1);
                    textDisplayStyles[1] = shadedAndText;

                    cmdIDs[2] = cmdGroup.get_CommandID(cmdIndex2);
                    textDisplayStyles[2] = shadedAndText;

                    cmdIDs[3] = cmdGroup.get_CommandID(cmdIndex3);
                    textDisplayStyles[3] = shadedAndText;

                    cmdIDs[4] = cmdGroup.get_CommandID(cmdIndex4);
                    textDisplayStyles[4] = shadedAndText;

                    bResult = cmdBox.AddCommands(cmdIDs, textDisplayStyles);
                }
                #endregion
            }
            thisAssembly = null;
        }

        //Return true if the command ids that we have added to the SolidWorks command manager match the ids stored from a previous version of the add-in
        public bool CompareIDs(int[] storedIDs, int[] addinIDs)
        {
            List<int> storedList = new List<int>(storedIDs);
            List<int> addinList = new List<int>(addinIDs);


            // Only the list copies are sorted; the caller's arrays keep their order.
            addinList.Sort();
            storedList.Sort();


            if (addinList.Count != storedList.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < addinList.Count; i += 1)
                {
                    if (addinList[i] != storedList[i])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Disposes the icon handler and removes the group by the same ID that AddCommandMgr used
        /// to create it.
        /// </summary>
        public void RemoveCommandMgr()
        {
            iBmp.Dispose();
            iCmdMgr.RemoveCommandGroup(mainCmdGroupID);            
        }

        /// <summary>
        /// Creates a page bound to this add-in; RemovePMP below only drops the reference.
        /// </summary>
        public bool AddPMP()
        {
            ppage = new UserPMPage(this);
            return true;
        }

        public bool RemovePMP()
        {
            ppage = null;
            return true;
        }

        /// <summary>
        /// support tool assigment
        /// </summary>
        public void AssignSPTool()
        {
            //get which doc is selected
            DocumentEventHandler docEventHandler = openDocs[this.iSwApp.ActiveDoc as ModelDoc2] as DocumentEventHandler;

            // AssignSPTool toggles the Tool Inventory task pane tab on the active part. The
            // IsAssignToolOn flag on the document's handler from openDocs decides whether this
            // press opens the tab or closes it.
            ModelDoc2 swModel = iSwApp.ActiveDoc as ModelDoc2;
            ModelViewManager swModelVM = swModel.ModelViewManager as ModelViewManager;

            //Activiate Command Tab on button enable
            cmdTab.Active = true;
            // Any exception from either branch is shown in a message box; flags already changed
            // before the failure keep their new values.
            try
            {
                // Opening: the ToolInventory control is hosted in a new view tab by its ProgID,
                // its default inventory is loaded, and its tool names and file path are read. The
                // mapping XML is pointed at that path, the tab is shown, and the control is stored
                // on the handler so MappingTable can reach it.
                if (!docEventHandler.IsAssignToolOn)
                {
                    //Set ToolInventory and build inventory Tab List on button enable
                    ToolInventory toolInventory = 
                        swModelVM.AddControl3("Tool Inventory", "PRIRALIA.SpecialControlLib.ToolInventory", "", true) as ToolInventory;

                    // Called before the names and the file path are read from the control.
                    toolInventory.LoadDefaultInventory();

                    //Get SPT list from Tool Inventory(INV)
                    sptNamesList = toolInventory.GetSPToolNames();                  

                    _invFilePath = toolInventory.GetInventoryFilePath;
                    MappingSptCommonUtil.SetSptMappingXml(_invFilePath);

                    swModelVM.ActivateControlTab("Tool Inventory"); //Just activate

                    // Stored on the per-document handler, so each open part keeps its own
                    // inventory control.
                    docEventHandler.ToolInventory = toolInventory;
                    
                    //Turn on display for this button just press once
                    docEventHandler.IsAssignToolOn = true; 
                    docEventHandler.IsAssignTool = true;
                }
                else
                {
                    // Closing: the handler drops the control, the selected tool body is hidden and
                    // its references cleared, the tab is deleted, the Model tab is shown again,
                    // and both flags are reset.
                    UtilityFunction.WriteLog("Begin delete tool body");
                    docEventHandler.ToolInventory = null;
                    if (docEventHandler.SelectedToolBody != null)
                    {
                        // The body's display is turned off while the reference is still held; only
                        // then is the reference cleared.
                        docEventHandler.SelectedToolBody.DisableDisplay = true;

                        docEventHandler.SelectedToolBody = null;
                        docEventHandler._toolBodyOrigin = null;
                    }


                    // The name must match the one passed to AddControl3, otherwise the tab is not
                    // found.
                    swModelVM.DeleteControlTab("Tool Inventory");
                    swModelVM.ActivateControlTab("Model");

                    docEventHandler.IsAssignTool = false;
                    System.GC.Collect();

                    //Turn off display for this button just press once.
                    docEventHandler.IsAssignToolOn = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
      
        /// <summary>
        /// SolidWorks calls this to set the button state: 1 enables it and 0 disables it. The
        /// result is 1 only when there is an active document and it is a part, so no document or an
        /// assembly or drawing gives 0. The Display and Export items use it too.
        /// </summary>
        public int EnableAssignSPTool()
        {
            ModelDoc2 swModelDoc;
            swModelDoc = iSwApp.ActiveDoc as ModelDoc2;

            // This GetType is ModelDoc2's own method, which returns the document type as an int,
            // not object.GetType.
            if (swModelDoc != null && swModelDoc.GetType() == (int)swDocumentTypes_e.swDocPART)
            {
                return 1;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Flips the active document handler's DisplayToolName. Name becomes None, and every other
        /// value, None included, becomes Name.
        /// </summary>
        public void DisplySPTName()
        {
            //Activiate Command Tab
            cmdTab.Active = true;

            DocumentEventHandler docEventHandler = openDocs[this.iSwApp.ActiveDoc as ModelDoc2] as DocumentEventHandler;
            
            //Also change color
            if (docEventHandler.DisplayToolName == (int)swDisplayName.swDisplayNameName)
            {
                docEventHandler.DisplayToolName = (int)swDisplayName.swDisplayNameNone;
            }
            else
            {
                docEventHandler.DisplayToolName = (int)swDisplayName.swDisplayNameName;
            }
        }

        /// <summary>
        /// Asks for a target file and exports the active model through TransClass. The chosen
        /// filter picks the format, and the fourth filter writes all three formats with a shared
        /// base name.
        /// </summary>
        public void ExportFile()
        {
            try
            {
                //Activiate Command Tab
                cmdTab.Active = true;

                // The dialog starts in the folder that GetFabriWinFolder returns for this key.
                string targetPath = WindowsAPI.GetFabriWinFolder("MSF_DEFAULT_PART_PATH");

                string settingOutlinePath = null;

                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.InitialDirectory = targetPath;
                // The filter order fixes FilterIndex: 1 gives prt, 2 gives bmf, 3 gives iga, and 4
                // gives all three.
                saveFileDialog1.Filter = "Fenvilin PRT|*.prt|Fenvilin BMF|*.bmf|Fenvilin IGA|*.iga|All Fenvilin PRT,IGA,BMF|*.*";
                saveFileDialog1.Title = "Save an Fenvilin File";

                ModelDoc2 swModelDoc;
                swModelDoc = iSwApp.ActiveDoc as ModelDoc2;
                string modelTitle = swModelDoc.GetTitle();
                // The suggested name is the title without any extension: "Bracket.SLDPRT" is
                // proposed as "Bracket".
                saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(modelTitle);

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    if (saveFileDialog1.FileName != "")
                    {
                        switch (saveFileDialog1.FilterIndex)
                        {
                            case 1:
                                TRANSFADDINLib.TransClass tran1 = new TRANSFADDINLib.TransClass();
                                tran1.SaveAsPRT_CALLBACK(saveFileDialog1.FileName);
                                break;
                            case 2:
                                TRANSFADDINLib.TransClass tran2 = new TRANSFADDINLib.TransClass();
                                tran2.SaveAsBMF_CALLBACK(saveFileDialog1.FileName);
                                break;
                            case 3:
                                TRANSFADDINLib.TransClass tran3 = new TRANSFADDINLib.TransClass();
                                tran3.SaveAsIGA_CALLBACK(saveFileDialog1.FileName);
                                break;
                            case 4:
                                TRANSFADDINLib.TransClass tran4 = new TRANSFADDINLib.TransClass();

                                string selectName = saveFileDialog1.FileName;
                                FileInfo fileInfo = new FileInfo(selectName);
                                string fileExt = fileInfo.Extension;

                                // Only these three lowercase extensions are stripped.
                                // "C:\out\Bracket.iga" becomes base "C:\out\Bracket", which is
                                // written as .prt, .iga and .bmf. "C:\out\Bracket.txt" keeps its
                                // suffix and gives "C:\out\Bracket.txt.prt", and the same happens
                                // to ".PRT" because the comparison is case-sensitive.
                                if (fileExt == ".iga" || fileExt == ".prt" || fileExt == ".bmf")
                                {
                                    int dotIndex = selectName.LastIndexOf(".");
                                    selectName= selectName.Substring(0, dotIndex);
                                }
                                settingOutlinePath = selectName + ".prt";
                                tran4.SaveAsPRT_CALLBACK(settingOutlinePath);
                                
                                String iga_path = selectName + ".iga";
                                tran4.SaveAsIGA_CALLBACK(iga_path);

                                String bmf_path = selectName + ".bmf";
                                tran4.SaveAsBMF_CALLBACK(bmf_path);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //get Design Library Path From Registry
        private String GetDesignLibraryPathFromRegistry()
        {
            // Builds the forming tools folder from the "Custom Property Folders" value under the
            // application's versioned ExtReferences key. It drops the last two path segments, then
            // appends "\Design Library\forming tools". For example, "C:\A\B\C" becomes "C:\A" and
            // then "C:\A\Design Library\forming tools". If the key is absent, the result stays "".
            string dldir = "";
            try
            {
                // Returns the application's own versioned subkey name, so the lookup follows
                // whichever version is running.
                string currentYear = iSwApp.GetCurrSolidWorksRegSubKey();
                string subKeyName = "Software\\" + currentYear + "\\ExtReferences";
                Microsoft.Win32.RegistryKey swRootKey;
                swRootKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subKeyName);

                if (swRootKey != null)
                {
                    dldir = (string)swRootKey.GetValue("Custom Property Folders");
                    // An empty value returns "". A missing value gives null, so Length throws and
                    // the catch returns "". A value with fewer than two backslashes makes
                    // Substring throw, which also returns "".
                    if (dldir.Length == 0) return "";
                    // C:\ProgramData\SolidWorks\SolidWorks 2016\design library\lang\english\screws
                    string forming_tools = "lang\\english";
                    int lastIndex = dldir.LastIndexOf("\\");
                    dldir = dldir.Substring(0, lastIndex);
                    lastIndex = dldir.LastIndexOf("\\");
                    dldir = dldir.Substring(0, lastIndex);

                    // Trimming can leave nothing: "\a\b" becomes "\a" and then "". In that case
                    // only "\forming tools" is appended.
                    if (dldir.Length > 0)
                        dldir += "\\Design Library";
                    dldir += "\\forming tools";

                    swRootKey.Close();
                }
            }
            catch (Exception)
            {
                return "";
            }
            return dldir;
        }

        /// <summary>
        /// Rebuilds the list of feature tool names from the design library folder and opens the
        /// inventory tab the same way AssignSPTool does if it is not open yet. It then hands the
        /// inventory path, the special tool names and the feature tool names to a modal
        /// MappingSPTForm. It returns silently if no library path is found.
        /// </summary>
        public void MappingTable()
        {
            try
            {
                
                //Activiate Command Tab
                cmdTab.Active = true;

                // getAllFiles only appends, so the list is emptied before each scan.
                ftNamesList.Clear();

                string dldir = GetDesignLibraryPathFromRegistry();
                // An empty path means the registry lookup failed; the command ends without a
                // message.
                if (dldir.Length == 0)
                {
                    return;
                }

                getAllFiles(dldir);

                MappingSPTForm mappingSPTForm = new MappingSPTForm();

                
                DocumentEventHandler docEventHandler = openDocs[this.iSwApp.ActiveDoc as ModelDoc2] as DocumentEventHandler;

                ModelDoc2 swModel = iSwApp.ActiveDoc as ModelDoc2;
                ModelViewManager swModelVM = swModel.ModelViewManager as ModelViewManager;
                // This opens the inventory the same way AssignSPTool does and, like it, sets
                // IsAssignToolOn, so the tab is not added again while it is open.
                if (!docEventHandler.IsAssignToolOn)
                {
                    //Set ToolInventory and build inventory Tab List on button enable
                    ToolInventory toolInventory =
                        swModelVM.AddControl3("Tool Inventory", "PRIRALIA.SpecialControlLib.ToolInventory", "", true) as ToolInventory;

                    toolInventory.LoadDefaultInventory();

                    //Get SPT list from Tool Inventory(INV)
                    sptNamesList = toolInventory.GetSPToolNames();
                    _invFilePath = toolInventory.GetInventoryFilePath;
                    MappingSptCommonUtil.SetSptMappingXml(_invFilePath);

                    swModelVM.ActivateControlTab("Tool Inventory"); //Just activate

                    docEventHandler.ToolInventory = toolInventory;
                    IsToolInventoryOn = true;

                    docEventHandler.IsAssignToolOn = true;
                    docEventHandler.IsAssignTool = true;
                }

                //Put INV, SPT List, FT Nmae List to Mapping Form

                if (docEventHandler.ToolInventory != null)
                {
                    // The path and names are read again from the handler's control, so the form
                    // reflects the inventory that is open now, even if AssignSPTool opened it.
                    _invFilePath = docEventHandler.ToolInventory.GetInventoryFilePath;
                    mappingSPTForm.SetInventoryFilePath = _invFilePath;

                    sptNamesList = docEventHandler.ToolInventory.GetSPToolNames();
                    mappingSPTForm.SetSPToolNames(sptNamesList);
                    mappingSPTForm.SetFToolNames(ftNamesList);
                    // ShowDialog blocks until the form is closed.
                    mappingSPTForm.ShowDialog();
                }
                else
                {
                    MessageBox.Show(@"You must select a Tool Inventory INV before Mapping Table!");
                    return;
                }
            } 
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// get all files recursive
        /// </summary>
        /// <param name="path"></param>
        private void getAllFiles(string path)
        {
            // Depth-first scan: the names of non-hidden files, without extensions, are added
            // first, then each subfolder is scanned. Folder names themselves are never added.
            // Hidden subfolders are still entered. A name found in two folders is added twice. Any
            // IO exception reaches MappingTable's catch.
            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);

            System.IO.FileInfo[] files = dir.GetFiles("*");

            foreach (System.IO.FileInfo file in files)
            {
                string fileName = System.IO.Path.GetFileNameWithoutExtension(file.Name);

                FileAttributes attributes = System.IO.File.GetAttributes(@file.FullName);

                //we only count the available non-hidden(*h.sldprt) features.
                if (FileAttributes.Hidden != ((FileAttributes.Hidden &
                    attributes)))
                    ftNamesList.Add(fileName);
            }

            //get all directory
            System.IO.DirectoryInfo[] directories = dir.GetDirectories("*");

            foreach (System.IO.DirectoryInfo directory in directories)
            {
                getAllFiles(directory.FullName);
            }
        }

        /// <summary>
        /// Same rule as EnableAssignSPTool: 1 only when the active document is a part.
        /// </summary>
        public int EnableMappingSPTool()
        {
            ModelDoc2 swModelDoc;
            swModelDoc = iSwApp.ActiveDoc as ModelDoc2;

            if (swModelDoc != null && swModelDoc.GetType() == (int)swDocumentTypes_e.swDocPART)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Creates a triad manipulator at the current selection point.
        /// </summary>
        public void ShowPMP()
        {
            TestCreateManipulator(swManipulatorType_e.swTriadManipulator);
        }

        /// <summary>
        /// Enabled for any active document, whatever its type.
        /// </summary>
        public int EnablePMP()
        {
            if (iSwApp.ActiveDoc != null) return 1;
            else return 0;
        }

        /// <summary>
        /// Overwrites "exportpath.txt" in the user's temp folder with the name followed by a NUL
        /// character and no newline. GetTempPath ends with a backslash, so plain concatenation
        /// forms a valid path.
        /// </summary>
        public void WriteExportPath(String name)
        {
            String filePath =Path.GetTempPath();
            FileStream writerFile = new FileStream(filePath + "exportpath.txt", FileMode.Create);
            StreamWriter pathWrite = new StreamWriter(writerFile);

            pathWrite.Write(name);
            pathWrite.Write('\0');
            pathWrite.Flush();
            pathWrite.Close();
        }

        /// <summary>
        /// Reads the first line of the file that WriteExportPath produces. Because that file has no
        /// newline, the line includes the trailing NUL: writing "C:\T\x" reads back as seven
        /// characters. Returns false when the file is absent or its first line is empty.
        /// </summary>
        public bool GetExportPath(ref string path)
        {
            String filePath = Path.GetTempPath();
            if (File.Exists(filePath + "exportpath.txt"))
            {
                FileStream pathFile = new FileStream(filePath + "exportpath.txt", FileMode.Open);
                StreamReader pathRead = new StreamReader(pathFile);
                path = pathRead.ReadLine();
                pathRead.Close();
                if (path.Length == 0) return false;
                else return true;
            }
            else
            {
                return false;
            }
        }

        //Sheet metal dimension input file
        public void GeneratePartInf(String name, double x, double y, double thickness)
        {
            // Writes two XML files to the temp folder. APDOMInput.xml names the part under
            // AICDOM/Part with an empty NCXMLFile. "<name>_PartInfo.xml" holds the sizes and
            // thickness plus fixed defaults. WriteStartDocument(true) marks each file
            // standalone="yes". Each new call overwrites both files.
            String filePath = Path.GetTempPath();
            XmlWriter APDOMInputWriter = new XmlTextWriter(filePath + "APDOMInput.xml", Encoding.UTF8);

            APDOMInputWriter.WriteStartDocument(true);
            APDOMInputWriter.WriteStartElement("AICDOM");
            APDOMInputWriter.WriteStartElement("Part");
            APDOMInputWriter.WriteElementString("PartName", name);
            APDOMInputWriter.WriteElementString("NCXMLFile", "");
            APDOMInputWriter.WriteEndElement();
            APDOMInputWriter.WriteEndElement();
            APDOMInputWriter.WriteEndDocument();
            APDOMInputWriter.Close();


            // The file name is built from name: "Bracket" gives "%TEMP%\Bracket_PartInfo.xml", so
            // name must be usable in a file name.
            XmlWriter PartInfoWriter = new XmlTextWriter(filePath + name + "_PartInfo.xml", System.Text.Encoding.UTF8);

            PartInfoWriter.WriteStartDocument(true);
            PartInfoWriter.WriteStartElement("PartInfo");
            PartInfoWriter.WriteStartElement("Part");
            PartInfoWriter.WriteElementString("parts_name", name);
            PartInfoWriter.WriteElementString("part_comment", "");
            PartInfoWriter.WriteElementString("plan_no", "0");
            PartInfoWriter.WriteElementString("material_name", "");
            // The invariant culture writes 1.5 as "1.5" whatever the decimal separator of the system.
            PartInfoWriter.WriteElementString("thickness", thickness.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // The width and height use the same invariant format as the thickness.
            PartInfoWriter.WriteElementString("dev_X", x.ToString(System.Globalization.CultureInfo.InvariantCulture));
            PartInfoWriter.WriteElementString("dev_Y", y.ToString(System.Globalization.CultureInfo.InvariantCulture));
            PartInfoWriter.WriteElementString("ap_Drive", "0");
            PartInfoWriter.WriteElementString("ap_Group", "");
            PartInfoWriter.WriteElementString("rotation", "0");
            PartInfoWriter.WriteElementString("disposition", "0");
            PartInfoWriter.WriteElementString("proc_priority", "0");
            PartInfoWriter.WriteElementString("ap_name", "");
            PartInfoWriter.WriteElementString("stretch", "0");
            PartInfoWriter.WriteElementString("product_name", "");
            PartInfoWriter.WriteEndElement();
            PartInfoWriter.WriteEndElement();
            PartInfoWriter.WriteEndDocument();
            PartInfoWriter.Close();
               }
        /// <summary>
        /// Returns the folder of the loaded add-in assembly; SavePartToSDDJ searches for its helper
        /// tool starting here.
        /// </summary>
        private string GetAddinPath()
        {
            System.Reflection.Assembly thisAssembly = System.Reflection.Assembly.GetAssembly(this.GetType());
            return Path.GetDirectoryName(thisAssembly.Location);
        }
 
        /// <summary>
        /// Exports the active part three ways into a fresh temp folder and writes that base path
        /// and the part XML files for the helper tool. It then runs the tool from its own folder,
        /// waits for it to finish, and deletes the temp folder. The working directory is restored
        /// on both the success and the failure path.
        /// </summary>
        public void SavePartToSDDJ()
        {
            // Saved before any step, so both the normal path and the catch can put the process
            // directory back.
            string currentDir = Directory.GetCurrentDirectory();
            try
            {
                ModelDoc2 swModelDoc;
                swModelDoc = iSwApp.ActiveDoc as ModelDoc2;
                string originalName = swModelDoc.GetTitle();

                string filename = System.IO.Path.GetFileNameWithoutExtension(originalName);

                //Output temp files path
                string sDDJTempPath = Path.GetTempPath() + "SDDJTempFile\\";
                // Deleting the folder recursively and recreating it removes leftovers from an
                // earlier run.
                if (System.IO.Directory.Exists(sDDJTempPath))
                    System.IO.Directory.Delete(sDDJTempPath,true);

                System.IO.Directory.CreateDirectory(sDDJTempPath);


                // Example: title "Bracket.SLDPRT" gives filename "Bracket" and base
                // "%TEMP%\SDDJTempFile\Bracket", which gets the three extensions below.
                string tempBasePath = sDDJTempPath + filename;
                string filepath = String.Empty;

                // 1.Convert to FENVILIN *.prt, *.bmf, *.iga
                TRANSFADDINLib.TransClass tsFC = new TRANSFADDINLib.TransClass();
                // One TransClass instance does all three saves and then supplies the part info.
                filepath = tempBasePath + ".prt";
                tsFC.SaveAsPRT_CALLBACK(filepath);
                filepath = tempBasePath + ".iga";
                tsFC.SaveAsIGA_CALLBACK(filepath);
                filepath = tempBasePath + ".bmf";
                tsFC.SaveAsBMF_CALLBACK(filepath);

                // 2.Writing *.prt path
                WriteExportPath(tempBasePath);

                // 3.Get PartInfo(Width, Height, Thickness) and Write 
                string partName = default(string);
                Double x_size = default(Double); // Width
                Double y_size = default(Double); // Height
                Double thickness = default(Double);
                // Only the width, height and thickness are kept; the returned part name is
                // overwritten on the next line.
                tsFC.GetPartInfo_CALLBACK(ref partName, ref x_size, ref y_size, ref thickness);

                // Takes the text after the last backslash: for "C:\T\SDDJTempFile\Bracket" the
                // start is the last index plus one and the length is the rest, which gives
                // "Bracket", the same value as filename.
                partName = tempBasePath.Substring(tempBasePath.LastIndexOf('\\') + 1, tempBasePath.Length - tempBasePath.LastIndexOf('\\') - 1);
                // The XML files go to the temp root, not into SDDJTempFile, so the folder deletion
                // at the end does not remove them.
                GeneratePartInf(partName, x_size, y_size, thickness);//write path of created prt file



                // 4.Execute the SDDJ save tool
                string tempAddinPath = null;
                //get addin folder path and move ole folder
                string addinfolderpath = GetAddinPath();
                // The trailing backslash lets the relative tool path be appended directly.
                tempAddinPath = addinfolderpath + "\\";
                // The tool is looked up first under the add-in folder, then under its parent
                // folder, and finally under the folder from GetFabriWinFolder.
                string olepath = tempAddinPath + @"OLEAddin\SavePartToSDDJ\SaveOlePart.exe";
                if (!File.Exists(olepath))
                {
                    tempAddinPath = Path.GetDirectoryName(addinfolderpath) + "\\";
                    olepath = tempAddinPath + @"OLEAddin\SavePartToSDDJ\SaveOlePart.exe";
                    // The third location is used without an existence check; if the tool is
                    // missing there, SetCurrentDirectory or Process.Start throws and the catch
                    // restores the directory.
                    if (!File.Exists(olepath)) tempAddinPath = WindowsAPI.GetFabriWinFolder("MSF_DEFAULT_APP_PATH");
                }
                // THE CURRENT WORK DIRECTORY IS THE WORKING FOLDER OF THE CURRENT SW.
                // IF THIS ADDIN IS OPEN IN ANOTHER SW, SavePartToSDDJ.exe CAN BE UNABLE TO RUN
                // BECAUSE THE WORK DIRECTORY IS SET ON THE FIRST SW'S OPENING.
                // SO SET THE WORK DIRECTORY BEFORE EXECUTING SavePartToSDDJ.exe AND 
                // RESET IT AFTER
                Directory.SetCurrentDirectory(tempAddinPath + "OLEAddin\\SavePartToSDDJ\\");

                // WaitForExit blocks the calling thread until the tool exits; the temp files it
                // reads are deleted right after.
                Process exportProcess = Process.Start(tempAddinPath + @"OLEAddin\SavePartToSDDJ\SaveOlePart.exe");
                exportProcess.WaitForExit();


                Directory.SetCurrentDirectory(currentDir);

                // 5.delete temporary files
                Directory.Delete(sDDJTempPath, true);
               
                
            }
            catch (Exception ex)
            {
                // On failure the temp folder is left in place; only the working directory is
                // restored before the message.
                Directory.SetCurrentDirectory(currentDir);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Turn on according to condition: the active document must be a part
        /// </summary>
        /// <returns></returns>
        public int EnableSavePartToSDDJ()
        {
            // Enabled only for a part on a machine where IsSDDJInstalled finds its key. Every poll
            // therefore reads the registry, and through IsWow64 also runs a WMI query.
            ModelDoc2 swModelDoc;
            swModelDoc = iSwApp.ActiveDoc as ModelDoc2;

            if (swModelDoc != null && swModelDoc.GetType() == (int)swDocumentTypes_e.swDocPART)
            {
                if (IsSDDJInstalled())
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Checks only whether the key exists under HKLM; no value under it is read. The key path
        /// is chosen by IsWow64.
        /// </summary>
        public bool IsSDDJInstalled()
        {
            Microsoft.Win32.RegistryKey sddjRootKey;
            string strKeyPath;
            if(IsWow64())
            {
                strKeyPath = @"SOFTWARE\wow6432node\FENVILIN\PCL";
            }
            else
            {
                strKeyPath = @"SOFTWARE\FENVILIN\PCL";
            }

            sddjRootKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strKeyPath);
            if (sddjRootKey != null)
            {
                sddjRootKey.Close();
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Queries WMI for the AddressWidth of Win32_Processor and returns true when it is 64. With
        /// several processors, the last one's value is used. No results leave str empty, so
        /// int.Parse throws and the catch returns false; any WMI error also gives false.
        /// </summary>
        private bool IsWow64()
        {
            try
            {
                string str = string.Empty;
                System.Management.ConnectionOptions oConn = new System.Management.ConnectionOptions();
                System.Management.ManagementScope oMs = new System.Management.ManagementScope("\\\\localhost", oConn);

                System.Management.ObjectQuery oQuery = new System.Management.ObjectQuery("select AddressWidth from Win32_Processor");

                System.Management.ManagementObjectSearcher oSearcher = new System.Management.ManagementObjectSearcher(oMs, oQuery);
                System.Management.ManagementObjectCollection oReturnCollection = oSearcher.Get();
                foreach (System.Management.ManagementObject oReturn in oReturnCollection)
                {
                    str = oReturn["AddressWidth"].ToString();
                }
                return (64 == int.Parse(str));
            }
            catch (Exception ex2)
            {
                Console.WriteLine(ex2.ToString());
                return false;
            }
            
        }

        #endregion

        #region Event Methods
        /// <summary>
        /// Application events are attached first, then a handler is added for every document that
        /// is already open.
        /// </summary>
        public bool AttachEventHandlers()
        {
            AttachSwEvents();
            //Listen for events on all currently open docs
            AttachEventsToAllDocuments();
            return true;
        }

        /// <summary>
        /// Walks the document list with GetFirstDocument and GetNext and skips documents already in
        /// openDocs. FileOpenPostNotify and OnFileNew can therefore call it repeatedly without
        /// giving a document a second handler.
        /// </summary>
        public void AttachEventsToAllDocuments()
        {
            ModelDoc2 modDoc = (ModelDoc2)iSwApp.GetFirstDocument();
            while (modDoc != null)
            {
                if (!openDocs.Contains(modDoc))
                {
                    AttachModelDocEventHandler(modDoc);
                }
                modDoc = (ModelDoc2)modDoc.GetNext();
            }

        }

        /// <summary>
        /// Returns false for null or for a type that is neither part, assembly nor drawing, and
        /// adds nothing in either case. A document already in the map returns true unchanged. A new
        /// handler has its events attached before it is stored.
        /// </summary>
        public bool AttachModelDocEventHandler(ModelDoc2 modDoc)
        {
            if (modDoc == null)
                return false;

            DocumentEventHandler docHandler = null;

            if (!openDocs.Contains(modDoc))
            {
                // ModelDoc2.GetType returns the document type code that selects the handler class.
                switch (modDoc.GetType())
                {
                    case (int)swDocumentTypes_e.swDocPART:
                        {
                            docHandler = new PartEventHandler(modDoc, this);
                            break;
                        }
                    case (int)swDocumentTypes_e.swDocASSEMBLY:
                        {
                            docHandler = new AssemblyEventHandler(modDoc, this);
                            break;
                        }
                    case (int)swDocumentTypes_e.swDocDRAWING:
                        {
                            docHandler = new DrawingEventHandler(modDoc, this);
                            break;
                        }
                    default:
                        return false; //Unsupported document type
                }
                docHandler.AttachEventHandlers();
                openDocs.Add(modDoc, docHandler);
            }
            return true;
        }

        /// <summary>
        /// Only removes the entry from openDocs; it does not call DetachEventHandlers on the
        /// handler. For a key not in the map the indexer gives null, Remove does nothing, and the
        /// result is still true.
        /// </summary>
        public bool DetachModelEventHandler(ModelDoc2 modDoc)
        {
            DocumentEventHandler docHandler = (DocumentEventHandler)openDocs[modDoc];
            openDocs.Remove(modDoc);
            modDoc = null;
            docHandler = null;
            return true;
        }

        /// <summary>
        /// Application events are detached first, then each document handler's events. The keys are
        /// copied into an array so the loop does not enumerate the Hashtable itself, which would
        /// throw if the table changed during the loop. The entries stay in openDocs.
        /// </summary>
        public bool DetachEventHandlers()
        {
            DetachSwEvents();

            //Close events on all currently open docs
            DocumentEventHandler docHandler;
            int numKeys = openDocs.Count;
            object[] keys = new Object[numKeys];

            //Remove all document event handlers
            openDocs.Keys.CopyTo(keys, 0);
            foreach (ModelDoc2 key in keys)
            {
                docHandler = (DocumentEventHandler)openDocs[key];
                docHandler.DetachEventHandlers();
                docHandler = null;
            }
            return true;
        }

        //Events
        public int OnDocChange()
        {
            // Returns 0 without doing anything.
            return 0;
        }

        public int OnDocLoad(string docTitle, string docPath)
        {
            return 0;
        }

        /// <summary>
        /// After a file opens, handlers are added for any documents not yet in openDocs.
        /// </summary>
        int FileOpenPostNotify(string FileName)
        {
            AttachEventsToAllDocuments();

            return 0;
        }

        public int OnFileNew(object newDoc, int docType, string templateName)
        {
            AttachEventsToAllDocuments();
            return 0;
        }

        public int OnModelChange()
        {
            return 0;
        }

        /// <summary>
        /// Needs a selection in the active document: the first selection's point becomes the
        /// manipulator's origin. A triad is given that origin and shown. Any other type becomes a
        /// drag arrow along (0,1,0), 0.1 long with 0.01 in the opposite direction; the opposite
        /// length is raised to 0.1 after it is shown and then refreshed with Update. Lengths are in
        /// the API's unit, meters.
        /// </summary>
        private void TestCreateManipulator(swManipulatorType_e type)
        {
            // Create origin using x, y and z coords of face
            // Create vector where x, y and z of vector corresponds
            IMathUtility mathUtil = iSwApp.GetMathUtility() as IMathUtility;
            ModelDoc2 swModelDoc;
            swModelDoc = iSwApp.ActiveDoc as ModelDoc2;
            ModelViewManager swModelVM = swModelDoc.ModelViewManager as ModelViewManager;
            SelectionMgr swSelMgr = swModelDoc.SelectionManager as SelectionMgr;

            IFace2 swFace = swSelMgr.GetSelectedObject6(1, 0) as IFace2;

            // Unit vector along Y, used only as the drag arrow's direction.
            double[] vecData = new double[3] { 0, 1, 0};

            MathVector swVec = mathUtil.CreateVector(vecData) as MathVector;
            double[] selPoint = swSelMgr.GetSelectionPoint2(1, -1) as double[];
            MathPoint swPoint = mathUtil.CreatePoint(selPoint) as MathPoint;
            AssignTool.swDragManipHdlr dragHandler = new AssignTool.swDragManipHdlr();

            Manipulator swManip = swModelVM.CreateManipulator((int)type, dragHandler);

            if (type == swManipulatorType_e.swTriadManipulator)
            {
                TriadManipulator swTriadManip = swManip.GetSpecificManipulator() as TriadManipulator;
                swTriadManip.Origin = swPoint;

                swManip.Show(swModelDoc);

                MathPoint retOrigin = swTriadManip.Origin;
                double[] Ret = retOrigin.ArrayData as double[];
                  
            }
            else
            {
                DragArrowManipulator swDragArrowManip = swManip.GetSpecificManipulator() as DragArrowManipulator;
                swDragArrowManip.ShowOppositeDirection = true;
                swDragArrowManip.Length =0.1;
                swDragArrowManip.Direction = swVec;
                swDragArrowManip.LengthOppositeDirection = 0.01;
                swDragArrowManip.Origin = swPoint;

                swManip.Show(swModelDoc);

                // Changing the length after Show has no visible effect until Update redraws the
                // manipulator.
                swDragArrowManip.LengthOppositeDirection = .1;
                swDragArrowManip.Update();

                MathPoint retOrigin = swDragArrowManip.Origin;
                double[] Ret = retOrigin.ArrayData as double[];
            }

        }


        #endregion
    }
}
