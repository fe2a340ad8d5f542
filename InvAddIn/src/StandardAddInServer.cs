/*
 * Runs an Inventor add-in that keeps one event handler per open part or drawing document and adds
 * handlers as documents open or are created. Command methods use these handlers to toggle a
 * per-document dock window, a shared browser pane and the tool display. Each handler's AssignTool
 * writes Fenvilin files in one of three ways: through a save dialog, through the IGetPartByOLE
 * methods that COM clients reach via Automation, or through the SDDJ command, which fills a temp
 * folder, runs SaveOlePart.exe and waits for it. Registry reads choose inch or metric output, and
 * Register and Unregister maintain the COM keys Inventor reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using PRIRALIA.CommonUtilLib;

using Inventor;
using PRIRALIA.InvAddIn.EventHandling;
using System.Runtime.InteropServices;

using Path = System.IO.Path;
using File = System.IO.File;
using Environment = System.Environment;


namespace PRIRALIA.InvAddIn
{
    [GuidAttribute("00e74852-5f01-4182-9f7f-071f12e275b4")]
    public partial class StandardAddInServer : ApplicationAddInServer, IGetPartByOLE
    {
        /// <summary>
        /// Host application object, used for the active document, the document list, the UI manager
        /// and the version string.
        /// </summary>
        private Inventor.Application _inventorApplication;
        private Inventor.RibbonTab _ribTabToolAssign;
        private Inventor.RibbonPanel _ribPanelMapTool;

        private Inventor.ButtonDefinition _ribButtonToolAssign;
        private Inventor.ButtonDefinition _ribButtonExport;
        private Inventor.ButtonDefinition _ribButtonDisHide;
        private Inventor.ButtonDefinition _ribButtonSavePartToSDDJ;
        
        /// <summary>
        /// A single on/off state of the browser pane for the whole add-in, flipped by
        /// AssignSPToolAtBroswer, unlike the per-document IsAssignTool flag on each handler.
        /// </summary>
        private bool _isToolAssign;
        /// <summary>
        /// Dock window currently shown; DisplayInventory hides it before showing another document's
        /// window, and DistroyInventory and DetachModelEventHandler set it back to null.
        /// </summary>
        private Inventor.DockableWindow               _oWindow          = null;
        /// <summary>
        /// Browser pane created once, in the document that is active at the first toggle, and
        /// reused by later toggles.
        /// </summary>
        private Inventor.BrowserPane                  _invPanel         = null;

        private Inventor.UserInterfaceEvents _userInterfaceEvents;
        /// <summary>
        /// Maps each tracked part or drawing document to its handler; assemblies and other document
        /// types are never added.
        /// </summary>
        private Dictionary<Document, DocumentEventHandler> _openDocs;

        private Inventor.ApplicationEvents _inEventPtr;

        /// <summary>
        /// Counter appended to new dock window names; it only grows, so the names never repeat
        /// while the server lives.
        /// </summary>
        private int id;

        #region ApplicationAddInServer Members

        public StandardAddInServer()
        {
        }

        public Inventor.Application InApp
        {
            get
            {
                return _inventorApplication;
            }

        }
        /// <summary>
        /// Lets other code replace or clear the window the server treats as currently shown.
        /// </summary>
        public Inventor.DockableWindow DockWindow
        {
            get
            {
                return _oWindow;
            }
            set
            {
                _oWindow = value;
            }
        }

        /// <summary>
        /// Returns the dictionary field itself, so callers see and can change the server's live
        /// handler map.
        /// </summary>
        public Dictionary<Document, DocumentEventHandler> OpenDocs
        {
            get { return _openDocs; }
        }
 
        public void ExecuteCommand(int commandID)
        {
            // Note:this method is now obsolete, you should use the 
            // ControlDefinition functionality for implementing commands.
        }

        /// <summary>
        /// Returning the server itself lets a COM client that reaches the add-in through Automation
        /// call the IGetPartByOLE methods.
        /// </summary>
        public object Automation
        {
            // This property is provided to allow the AddIn to expose an API 
            // of its own to other programs. Typically, this  would be done by
            // implementing the AddIn's API interface in a class and returning 
            // that class object through this property.
            get
            {
                return this;
            }
        }

        #endregion
        
        #region IGetPartByOLE 成员
       
        /// <summary>
        /// Returns null, not an empty string, when no document is active.
        /// </summary>
        public string GetPartName()
        {
            if (_inventorApplication.ActiveDocument == null) return null;
            return _inventorApplication.ActiveDocument.DisplayName;
        }

        /// <summary>
        /// Exports the active document to a .prt file under the local application data folder and
        /// returns that path; it returns an empty string when there is no active document, when no
        /// handler is found, or on error.
        /// </summary>
        public string GetPart()
        {
            if (_inventorApplication.ActiveDocument == null) return "";

            string activeName = _inventorApplication.ActiveDocument.DisplayName;

            string prtName = "";

            try
            {
                // Makes sure a handler exists for the active document; an assembly gets none, so
                // the lookup below yields null unless another tracked document shares its display
                // name.
                AttachModelDocEventHandler(_inventorApplication.ActiveDocument);


                // The lookup goes by display name, not by object, so the handler found belongs to
                // the first tracked document whose name matches.
                Document matchingDoc = GetMatchingDocument(_inventorApplication.ActiveDocument);

                DocumentEventHandler docHandler = null;
                if (matchingDoc != null)
                {
                    docHandler = _openDocs[matchingDoc];
                }

                if (docHandler == null) return "";

                string tmpFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                // Example: an active document named "Bracket.ipt" gives
                // <LocalApplicationData>\Bracket.prt.
                prtName = tmpFolder + "\\" + Path.GetFileNameWithoutExtension(activeName) + ".prt";

                if (File.Exists(prtName))
                {
                    File.Delete(prtName);
                }

                docHandler.AssignTool.SaveAsPrt(prtName);
            }
            catch (Exception except)
            {
                // Errors are shown to the user, and an empty string is returned as for no part.
                MessageBox.Show(except.Message);
                prtName = "";
            }

            return prtName;
        }
        /// <summary>
        /// Performs the same lookup and export as GetPart, but to a path the caller chooses; it
        /// returns silently when nothing matches and lets exceptions reach the caller.
        /// </summary>
        public void SavePartAs(string fileName)
        {
            if (_inventorApplication.ActiveDocument == null) return ;

            AttachModelDocEventHandler(_inventorApplication.ActiveDocument);


            Document matchingDoc = GetMatchingDocument(_inventorApplication.ActiveDocument);

            DocumentEventHandler docHandler = null;
            if (matchingDoc != null)
            {
                docHandler = _openDocs[matchingDoc];
            }

            if (docHandler == null) return;

            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            docHandler.AssignTool.SaveAsPrt(fileName);
        }
        #endregion

        /// <summary>
        /// Linear search over the tracked documents by DisplayName; it returns null when none
        /// matches and the first match when several share the name.
        /// </summary>
        private Document GetMatchingDocument(Document active)
        {
            foreach (Document doc in _openDocs.Keys)
            {
                if (doc.DisplayName == active.DisplayName)
                {
                    return doc;
                }
            }
            return null;
        }

        /// <summary>
        /// Hooks the application events first, then creates handlers for the documents that are
        /// already open.
        /// </summary>
        public bool AttachEventHandlers()
        {

            AttachInEvents();
            AttachEventsToAllDocuments();
            return true;
        }

        //Attach InventorEvent's Eventhandler
        private void _inEventPtr_OnCloseDocument(_Document DocumentObject, string FullDocumentName,
                                   EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            // Acts only after the close; the handler's dock window is closed, but its entry stays
            // in _openDocs here.
            if (BeforeOrAfter == EventTimingEnum.kAfter)
            {
                Document closeDoc = (Document)DocumentObject;

                if (_openDocs.ContainsKey(closeDoc))
                {
                    _openDocs[closeDoc].CloseDockWindow();
                }
            }
            HandlingCode = HandlingCodeEnum.kEventNotHandled;
        }

        private void _inEventPtr_OnActivateDocument(_Document DocumentObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            // After activation, the newly active document's own dock window is brought up if that
            // document has a handler.
            if (BeforeOrAfter == EventTimingEnum.kAfter)
            {
                Document activeDoc = (Document)DocumentObject;

                if (_openDocs.ContainsKey(activeDoc))
                {
                    _openDocs[activeDoc].ActiveDockWindow();
                }
            }
            // Reported as not handled, whereas the open and new document events report handled.
            HandlingCode = HandlingCodeEnum.kEventNotHandled;
        }


        private void _inEventPtr_OnOpenDocument(_Document DocumentObject, string FullDocumentName,
                                  EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            if (BeforeOrAfter == EventTimingEnum.kAfter)
            {
                // Rescans every open document rather than only the opened one, so any other
                // documents now open also get handlers; documents already tracked are skipped.
                AttachEventsToAllDocuments();
            }
            HandlingCode = HandlingCodeEnum.kEventHandled;
        }
        /// <summary>
        /// Adds handlers only for documents not yet tracked, so repeated calls create no
        /// duplicates.
        /// </summary>
        private void AttachEventsToAllDocuments()
        {
            foreach (Document doc in _inventorApplication.Documents)
            {
                if (!(_openDocs.ContainsKey(doc)))
                {
                    AttachModelDocEventHandler(doc);
                }
            }
        }

        /// <summary>
        /// Returns true when the document was already tracked or a handler was just added, and
        /// false for null, for assemblies and for any other type.
        /// </summary>
        public bool AttachModelDocEventHandler(Document modDoc)
        {
            if (modDoc == null)
            {
                return false;
            }
            DocumentEventHandler docHandler = null;
            if (!(_openDocs.ContainsKey(modDoc)))
            {
                switch (modDoc.DocumentType)
                {
                    case DocumentTypeEnum.kPartDocumentObject:
                        docHandler = new PartEventHandler(modDoc, this);
                        break;
                    case DocumentTypeEnum.kAssemblyDocumentObject:
                        // Assemblies get no handler, even though an AssemblyEventHandler type
                        // exists.
                        return false;
                    case DocumentTypeEnum.kDrawingDocumentObject:
                        docHandler = new DrawingEventHandler(modDoc, this);
                        break;
                    default:
                        return false;
                }
                //assing event handlers
                docHandler.AttachEventHandlers();
                // Events are attached before the entry is added, so if attaching throws, the
                // document stays untracked.
                _openDocs.Add(modDoc, docHandler);
            }
            return true;
        }

        /// <summary>
        /// Drops the document's entry and clears the shared dock window reference; it does not
        /// detach the handler's events itself.
        /// </summary>
        public bool DetachModelEventHandler(Document modDoc)
        {
                _oWindow = null;
                _openDocs.Remove(modDoc);
                modDoc = null;
                return true;
        }
       

        /// <summary>
        /// Unhooks the application events, then asks each tracked handler to detach its own events.
        /// </summary>
        public bool DetachEventHandlers()
        {
            DetachInEvents();

            // Handlers are detached while iterating a copy, so the loop stays valid if a handler's
            // detach removes its entry from _openDocs, for example through
            // DetachModelEventHandler.
            Dictionary<Document, DocumentEventHandler> docClose = new Dictionary<Document, DocumentEventHandler>();

            foreach (KeyValuePair<Document, DocumentEventHandler> item in _openDocs)
            {
                docClose.Add(item.Key, item.Value);
            }
            foreach (KeyValuePair<Document, DocumentEventHandler> item in docClose)
            {
                item.Value.DetachEventHandlers();
            }
            docClose.Clear();
            docClose = null;

            return true;
        }

        private void _inEventPtr_OnNewDocument(_Document DocumentObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            // Works like the open event: after a document is created, every open document that is
            // not yet tracked gets a handler.
            if (BeforeOrAfter == EventTimingEnum.kAfter)
            {
                this.AttachEventsToAllDocuments();
            }
            HandlingCode = HandlingCodeEnum.kEventHandled;
        }

        private void _userInterfaceEvents_OnResetRibbonInterface(NameValueMap Context)
        {
            // Rebuilds the add-in's ribbon controls whenever Inventor resets the ribbon.
            AddToolAssignMenuToRibon();
        }


        /// <summary>
        /// Toggles the add-in browser pane for all documents at once through the shared
        /// _isToolAssign flag.
        /// </summary>
        private void AssignSPToolAtBroswer(NameValueMap Context)
        {
            // The flag flips before the try, so it stays flipped even when creating or activating
            // the pane fails.
            _isToolAssign = !_isToolAssign;

            Document doc = _inventorApplication.ActiveDocument;
            BrowserPane pane = doc.BrowserPanes.ActivePane;
            try
            {
                if (_isToolAssign)
                {
                    if (_invPanel == null)
                    {
                        // The pane is created only once; a later toggle reuses it even when a
                        // different document is active.
                        _invPanel= doc.BrowserPanes.Add("PRIRALIA Tool Inventory", "{C3559783-0218-3ADE-8CB2-39513E054824}");
                        var invExpander = _invPanel.Control;
                    }
                    _invPanel.Activate();
                }
                else
                {
                    if (_invPanel != null)
                    {
                        _invPanel.Deactivate();
                    }
                }
            }
            catch (Exception eX)
            {
                MessageBox.Show(eX.Message);
            }
        }

        /// <summary>
        /// Toggles tool assignment for the active document only, using that handler's own
        /// IsAssignTool flag.
        /// </summary>
        private void AssignSPTool(NameValueMap Context)
        {

            // The indexer needs the active document to be tracked already; unlike the export
            // commands, no handler is created here first.
            DocumentEventHandler docHandler = _openDocs[_inventorApplication.ActiveDocument];
            docHandler.IsAssignTool = !docHandler.IsAssignTool;

            try
            {
                // When switching on, the method shows the document's dock window and then
                // activates; when switching off, it removes the window and then closes.
                if (docHandler.IsAssignTool)
                {
                    DisplayInventory(docHandler);
                    docHandler.OnActivateFenvilinCAMAtBroswer();
                }
                else
                {
                    DistroyInventory(docHandler);
                    docHandler.OnCloseFenvilinCAMAtBroswer();
                }
            }
            catch (Exception eX)
            {
                MessageBox.Show(eX.Message);
            }
       }

        /// <summary>
        /// Asks for a target file and writes the active document in the format chosen in the
        /// dialog's filter.
        /// </summary>
        private void ExportFenvilinFile(NameValueMap Context)
        {
            SaveFileDialog saveFdg = new SaveFileDialog();

            // The dialog starts in a folder read through CommonUtilLib; RestoreDirectory puts the
            // process's current directory back once the dialog closes.
            string baseDir = PRIRALIA.CommonUtilLib.Win32.WindowsAPI.GetFabriWinFolder("MSF_DEFAULT_PART_PATH");

            saveFdg.InitialDirectory = baseDir;

            saveFdg.RestoreDirectory = true;

            // There are four filter entries and FilterIndex is 1-based: 1 is PRT, 2 is BMF, 3 is
            // IGA, and 4 writes all formats through SaveAll.
            saveFdg.Filter = "Fenvilin PRT|*.prt|Fenvilin BMF|*.bmf|Fenvilin IGA|*.iga|All Fenvilin PRT,IGA,BMF|*.*";

            saveFdg.Title = "Save an Fenvilin File";

            string fName = _inventorApplication.ActiveDocument.DisplayName;

            saveFdg.FileName = Path.GetFileNameWithoutExtension(fName);

            // Cancelling the dialog, or leaving the name empty, skips the export.
            if (saveFdg.ShowDialog() == DialogResult.OK && saveFdg.FileName != "")
            {
                try
                {
                    AttachModelDocEventHandler(_inventorApplication.ActiveDocument);
                    // When the active document has no handler, for example an assembly, this
                    // indexer throws and the catch below shows the message.
                    DocumentEventHandler docHandler = _openDocs[_inventorApplication.ActiveDocument];
                    if (docHandler == null) return;

                    switch (saveFdg.FilterIndex)
                    {
                        case 1:
                            docHandler.AssignTool.SaveAsPrt(saveFdg.FileName);
                            break;
                        case 2:
                            // The three non-PRT outputs read the inch or metric setting first; the
                            // PRT export does not set it.
                            docHandler.AssignTool.IsSDDJInch = IsSDDJInch();
                            docHandler.AssignTool.SaveAsBmf(saveFdg.FileName);
                            break;
                        case 3:
                            docHandler.AssignTool.IsSDDJInch = IsSDDJInch();
                            docHandler.AssignTool.SaveAsIGA(saveFdg.FileName);
                            break;
                        case 4:
                            docHandler.AssignTool.IsSDDJInch = IsSDDJInch();
                            docHandler.AssignTool.SaveAll(saveFdg.FileName);
                            break;
                    }

                }
                catch (Exception eX)
                {
                    MessageBox.Show(eX.Message);
                }
            }

        }

        private void DisHideSPTool(NameValueMap Context)
        {
            // Flips whether the active document's tool display is shown; the active document must
            // already be tracked.
            DocumentEventHandler docHandler = _openDocs[_inventorApplication.ActiveDocument];
            docHandler.IsDisplaySPTool = !docHandler.IsDisplaySPTool;
        }

        /// <summary>
        /// Hides whichever window is currently shown, creates this document's window on first use,
        /// then makes it the shown one.
        /// </summary>
        private void DisplayInventory(DocumentEventHandler docHandler)
        {
            if (_oWindow != null)
                _oWindow.Visible = false;

            UserInterfaceManager uiManager = _inventorApplication.UserInterfaceManager;
            
            if (docHandler.DockWindow == null)
            {
                // Example: the first window created uses "ToolDockable1" and
                // "PRIRALIA.InventoryContainer1", and the next one ends in 2; the counter is
                // shared by all documents.
                id++;
                docHandler.DockWindow = uiManager.DockableWindows.Add("ToolDockable" + id.ToString(), "PRIRALIA.InventoryContainer" + id.ToString(), "Tool Inventory");
            }

            _oWindow = docHandler.DockWindow;

            _oWindow.Visible = true;
            
        }

        /// <summary>
        /// Takes the document's own window as the current one and, when there is one, disposes the
        /// hosted control before deleting the Inventor window.
        /// </summary>
        private void DistroyInventory(DocumentEventHandler docHandler)
        {
            // The document's own window, also when the shared field was cleared or names another.
            _oWindow = docHandler.DockWindow;
            if (_oWindow != null)
            {
                _oWindow.Visible = false;
                
                // Interaction is stopped first, while the hosted control still exists.
                docHandler.StopInteraction();

                // The hosted object is cast to a WinForms Control, so the window must host one or
                // the cast throws; the control is disposed before the Inventor window is deleted.
                Control inventory = (Control)_oWindow.Control;
                inventory.Dispose();
                _oWindow.Delete();
                // Both references are cleared, so the next DisplayInventory call for this document
                // creates a fresh window.
                docHandler.DockWindow = null;
                _oWindow              = null;
            }
        }
        #region Save Part to SDDJ
        /// <summary>
        /// Overwrites exportpath.txt in the temp folder with the name followed by a '\0' character
        /// and no line break.
        /// </summary>
        public void WriteExportPath(string name)
        {
            string tempFolder = Path.GetTempPath();

            FileStream fileStr = new FileStream(tempFolder + "exportpath.txt", FileMode.Create);
            StreamWriter sWriter = new StreamWriter(fileStr);
            sWriter.Write(name);
            sWriter.Write('\0');
            sWriter.Flush();
            sWriter.Close();
        }

        /// <summary>
        /// Reads the first line of exportpath.txt into path; it returns false when the file is
        /// missing or that line is empty.
        /// </summary>
        public bool GetExportPath(ref string path)
        {
            string tempFolder = Path.GetTempPath();

            if (File.Exists(tempFolder + "exportpath.txt"))
            {
                FileStream fileStr = new FileStream(tempFolder + "exportpath.txt", FileMode.Open);

                StreamReader sReader = new StreamReader(fileStr);

                // ReadLine stops only at a line break, so a value written by WriteExportPath comes
                // back with its trailing '\0'.
                path = sReader.ReadLine();

                sReader.Close();

                if (path == null || path.Length == 0)
                    return false;
                else
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Writes two XML files to the temp folder: APDOMInput.xml, which names the part, and
        /// &lt;name&gt;_PartInfo.xml, which holds its size and thickness plus fixed defaults.
        /// </summary>
        public void GeneratePartInf(string name, double x, double y, double thickness)
        {
            string tempFolder = Path.GetTempPath();


            XmlWriter writer;
            XmlWriterSettings xws;
            Encoding UTF_8;

            UTF_8 = Encoding.UTF8;
            xws = null;

            // XmlTextWriter replaces any existing file, and WriteStartDocument(true) marks the
            // document as standalone.
            writer = new XmlTextWriter(tempFolder + "APDOMInput.xml", UTF_8);
            writer.WriteStartDocument(true);
            writer.WriteStartElement("AICDOM");
            writer.WriteStartElement("Part");

            //残り必要パラメータ設定。

            writer.WriteElementString("PartName", name);

            writer.WriteElementString("NCXMLFile", "");

            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();

            writer.Close();

            // Example: the name "Bracket" gives <temp>\Bracket_PartInfo.xml.
            writer = new XmlTextWriter(tempFolder + name + "_PartInfo.xml", UTF_8);
            writer.WriteStartDocument(true);
            writer.WriteStartElement("PartInfo");
            writer.WriteStartElement("Part");

            //残り必要パラメータ設定。

            writer.WriteElementString("parts_name", name);
            // Apart from the name, thickness and the two sizes, every field holds a fixed "0" or
            // an empty value.
            writer.WriteElementString("part_comment", "");
            writer.WriteElementString("plan_no", "0");
            writer.WriteElementString("material_name", "");
            // Numbers are written with a decimal point whatever the locale.
            writer.WriteElementString("thickness", thickness.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("dev_X", x.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("dev_Y", y.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ap_Drive", "0");
            writer.WriteElementString("ap_Group", "");
            writer.WriteElementString("rotation", "0");
            writer.WriteElementString("disposition", "0");
            writer.WriteElementString("proc_priority", "0");
            writer.WriteElementString("ap_name", "");
            writer.WriteElementString("stretch", "0");
            writer.WriteElementString("product_name", "");

            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();

            writer.Close();

        }

        /// <summary>
        /// Returns the folder that holds the add-in assembly, the first place searched for
        /// SaveOlePart.exe.
        /// </summary>
        private string GetAddinPath()
        {
            Assembly asmb = Assembly.GetAssembly(GetType());
            string dllPath = asmb.Location;

            return Path.GetDirectoryName(dllPath);
        }
        /// <summary>
        /// Exports the active document into a fresh temp folder, writes the path file and the XML
        /// part files, runs SaveOlePart.exe, waits for it to exit, then removes the temp folder.
        /// </summary>
        public void SavePartToSDDJ(NameValueMap Context)
        {
            AttachModelDocEventHandler(_inventorApplication.ActiveDocument);
            DocumentEventHandler docHandler = _openDocs[_inventorApplication.ActiveDocument];
            if (docHandler == null) return;
            
            string activeName = _inventorApplication.ActiveDocument.DisplayName;

            string fileName = Path.GetFileNameWithoutExtension(activeName);

            // The folder is deleted and recreated, so files from an earlier run never mix with
            // this one.
            string tempFolder = Path.GetTempPath() + "SDDJTempFile\\";
            if (Directory.Exists(tempFolder))
            {
                Directory.Delete(tempFolder, true);
            }

            Directory.CreateDirectory(tempFolder);

            // The export path is the folder plus the base name without extension; for example, an
            // active "Bracket.ipt" gives <temp>\SDDJTempFile\Bracket.
            string exportPath = tempFolder + fileName;

            docHandler.AssignTool.IsSDDJInch = IsSDDJInch();
            docHandler.AssignTool.SaveAll(exportPath);

            WriteExportPath(exportPath);

            string partName;
            double partX = 0;
            double partY = 0;
            double partT = 0;

            // GetPartInfo fills the size and thickness through ref parameters; each stays 0 if it
            // is left unchanged.
            docHandler.AssignTool.GetPartInfo(ref partX, ref partY, ref partT);

            // Takes the text after the last backslash, which is fileName again: for
            // ...\SDDJTempFile\Bracket it yields Bracket.
            partName = exportPath.Substring(exportPath.LastIndexOf("\\") + 1, exportPath.Length - exportPath.LastIndexOf("\\") - 1);

            GeneratePartInf(partName, partX, partY, partT);

            string tempPath = null;
            string addinPath = GetAddinPath();
            tempPath = addinPath + "\\";

            // SaveOlePart.exe is looked for first under the add-in folder, then under its parent;
            // if both checks fail, the folder read through GetFabriWinFolder is used without
            // checking for the file.
            string filePath = tempPath + "OLEAddin\\SavePartToSDDJ\\SaveOlePart.exe";
            if (!System.IO.File.Exists(filePath))
            {
                tempPath = Path.GetDirectoryName(addinPath) + "\\";
                filePath = tempPath + "OLEAddin\\SavePartToSDDJ\\SaveOlePart.exe";
                if (!System.IO.File.Exists(filePath))
                {
                    // This value is joined to "OLEAddin\..." with no separator added, so it has to
                    // end with a backslash.
                    tempPath = PRIRALIA.CommonUtilLib.Win32.WindowsAPI.GetFabriWinFolder("MSF_DEFAULT_APP_PATH");
                }
            }

            // The working directory is switched to the program's folder so that the program starts
            // there, and it is restored once the program exits.
            string currDir = Directory.GetCurrentDirectory();

            Directory.SetCurrentDirectory(tempPath + "OLEAddin\\SavePartToSDDJ\\");

            Process p = Process.Start(tempPath + "OLEAddin\\SavePartToSDDJ\\SaveOlePart.exe");

            // Blocks this call until the program exits, so the temp folder is deleted only
            // afterwards.
            p.WaitForExit();

            Directory.SetCurrentDirectory(currDir);

            Directory.Delete(tempFolder, true);
        }

        public string GetVersionIn()
        {
            // Returns the display form of the running Inventor version.
            SoftwareVersion version = _inventorApplication.SoftwareVersion;

            return version.DisplayVersion;
        }
        #endregion

        #region SDDJ Options
        /// <summary>
        /// Returns true when the PCL key under FENVILIN exists in HKLM; the Wow6432Node path is
        /// used when IsWow64 reports a 64-bit address width.
        /// </summary>
        private bool IsSDDJInstalled()
        {
            Microsoft.Win32.RegistryKey rKey;
            string baseDir;

            if (IsWow64())
            {
                baseDir = "SOFTWARE\\wow6432node\\FENVILIN\\PCL";
            }
            else
            {
                baseDir = "SOFTWARE\\FENVILIN\\PCL";
            }

            rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(baseDir);

            if (rKey == null)
            {
                return false;
            }
            rKey.Close();

            return true;
        }

        /// <summary>
        /// Returns false only when the product key exists, the SystemInformation key opens, and
        /// MeasureUnit equals "metric" in any letter case; every other outcome means inch,
        /// including the product not being installed or the value being absent.
        /// </summary>
        private bool IsSDDJInch()
        {
            if (IsSDDJInstalled())
            {
                Microsoft.Win32.RegistryKey rKey;
                string baseDir;

                if (IsWow64())
                {
                    baseDir = "SOFTWARE\\wow6432node\\ASISNetwork\\COMMON\\SystemInformation";
                }
                else
                {
                    baseDir = "SOFTWARE\\ASISNetwork\\COMMON\\SystemInformation";
                }

                rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(baseDir);

                if (rKey != null)
                {
                    string str = (String) rKey.GetValue("MeasureUnit");
                    rKey.Close();
                    // The comparison ignores case, so "Metric" or "METRIC" give 0 and metric
                    // output; a null value compares as unequal and gives inch.
                    if (string.Compare(str, "metric", true) == 0)
                    {
                        return false;
                    }
                    else
                        return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Queries WMI for each processor's AddressWidth and keeps the last value; it returns true
        /// when that value is 64.
        /// </summary>
        private bool IsWow64()
        {
            try
            {
                String address = string.Empty;

                System.Management.ConnectionOptions Conn = new System.Management.ConnectionOptions();
                System.Management.ManagementScope Scope = new System.Management.ManagementScope("\\\\localhost", Conn);

                System.Management.ObjectQuery query = new System.Management.ObjectQuery("select AddressWidth from Win32_Processor");

                System.Management.ManagementObjectSearcher Search = new System.Management.ManagementObjectSearcher(Scope, query);
                System.Management.ManagementObjectCollection Coll = Search.Get();

                foreach (System.Management.ManagementObject Obj in Coll)
                {
                    address = Obj["AddressWidth"].ToString();
                }

                // When no processors are returned, address stays empty and int.Parse throws, so
                // the catch returns false, as it does for any WMI failure.
                return (64 == int.Parse(address));
            }
            catch (Exception eX)
            {
                Console.WriteLine(eX.ToString());

                return false;
            }
        }
        #endregion

        /// <summary>
        /// Runs at COM registration and writes the CLSID entries Inventor reads to find and load
        /// the add-in, keyed by the GUID taken from the class attribute.
        /// </summary>
        [ComRegisterFunction()]
        public static void Register(Type t)
        {

            Microsoft.Win32.RegistryKey clsidKey = Microsoft.Win32.Registry.ClassesRoot;
            Microsoft.Win32.RegistryKey guidKey = null;
            Microsoft.Win32.RegistryKey subKey = null;
            try
            {
                //
                // Create your own subkeys and set the subkeys values.  This creates
                // the following keys and values.
                //

                // HKEY_CLASSES_ROOT
                //   CLSID
                //     {AddIn CLSID GUID}   (Default) = InventorCAMAddIn
                //       Implemented Categories
                //         {39AD2B5C-7A29-11D6-8E0A-0010B541CAA8}
                //       Settings             
                //       Description          (Default) = InventorCAMAddIn

                // Create subkeys and set values.
                guidKey = clsidKey.CreateSubKey("CLSID\\" + AddInGuid(t));
                guidKey.SetValue(null, "InventorCAMAddIn");


                // The Implemented Categories key is required by Inventor..
                subKey = guidKey.CreateSubKey("Implemented Categories\\{39AD2B5C-7A29-11D6-8E0A-0010B541CAA8}");
                subKey.Close();

                subKey = guidKey.CreateSubKey("Settings");
                // The AddInType value is required and indicates Standard AddIn.
                subKey.SetValue("AddInType", "Standard");
                subKey.SetValue("LoadOnStartUp", "1");
                subKey.SetValue("SupportedSoftwareVersionGreaterThan", "14..");
                // Every value is written as a string except Version, which is written as an
                // integer.
                subKey.SetValue("Version", 0);
                subKey.Close();

                // The Description value is required.
                subKey = guidKey.CreateSubKey("Description");
                subKey.SetValue(null, "InventorCAMAddIn");
                
            }
            catch
            {
                // Any registry failure trips an assertion instead of ending registration silently.
                Trace.Assert(false);
            }
            finally
            {

                // Closes every key that was opened, including the ClassesRoot handle itself.
                if (subKey != null)
                    subKey.Close();
                if (guidKey != null)
                    guidKey.Close();
                if (clsidKey != null)
                    clsidKey.Close();
            }

        }


        /// <summary>
        /// Clears the default value and removes the three subtrees that Register writes; the CLSID
        /// key itself stays, and failures are ignored.
        /// </summary>
        [ComUnregisterFunction()]
        public static void Unregister(Type t)
        {
            Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.ClassesRoot;

            Microsoft.Win32.RegistryKey clsidKey = null;
            try
            {

                //
                // Delete or clean up your own subkeys.
                // 
                rootKey = Microsoft.Win32.Registry.ClassesRoot;
                clsidKey = rootKey.OpenSubKey("CLSID\\" + AddInGuid(t), true);

                clsidKey.SetValue(null, "");
                clsidKey.DeleteSubKeyTree("Implemented Categories\\{39AD2B5C-7A29-11D6-8E0A-0010B541CAA8}");
                clsidKey.DeleteSubKeyTree("Settings");
                clsidKey.DeleteSubKeyTree("Description");
            }
            catch { }
            finally
            {
                if (clsidKey != null)
                    clsidKey.Close();

                if (rootKey != null)
                    rootKey.Close();
            }
        }

        /// <summary>
        /// Reads the type's GuidAttribute and wraps its value in braces to form the CLSID key name;
        /// a missing attribute makes the index throw, and the empty catch then returns an empty
        /// string.
        /// </summary>
        static private string AddInGuid(Type t)
        {

            string guid = "";
            try
            {
                object[] customAttributes;
                GuidAttribute aGuidAttribute;

                // Get custom attributes for the AddIn.
                customAttributes = t.GetCustomAttributes(typeof(GuidAttribute), false);

                aGuidAttribute = (GuidAttribute)customAttributes[0];

                guid = "{" + aGuidAttribute.Value.ToString() + "}";

            }
            catch { }
            return guid;

        }

        /// <summary>
        /// Explicit interface member that forwards to the public Automation property, so both
        /// return the server.
        /// </summary>
        object ApplicationAddInServer.Automation
        {
            get { return Automation; }
        }

    }
}
