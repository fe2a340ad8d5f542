/*
 * Ties one Inventor document to the add-in's tool inventory, browser pane and per-view handlers.
 * The constructor creates an SPToolFeatureAssign for the document, and the DockWindow setter hosts
 * a ToolInventory whose events feed the selected tool name, shape and body into this class. The
 * tool body itself is built and displayed by AssignTool. On selection, the picked entity and
 * current tool go to AssignSPTool, and the returned matrices place the tool body in holes. Browser
 * content lives either in a browser pane or in a FenvilinCAMControl form, and OnDock swaps between
 * them while keeping AssignTool.FenvilinCAMControl on the live BrowserControl.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Inventor;


using PRIRALIA.SpecialControlLib;
using PRIRALIA.InvAddIn.Browser;
using PRIRALIA.InvAddIn.AssignTool;
using PRIRALIA.DataModel.DataStructure;

using View = Inventor.View;

namespace PRIRALIA.InvAddIn.EventHandling
{
    public partial class DocumentEventHandler
    {
        /// <summary>
        /// Native import whose ref arguments are filled by the call; GetToolInfo passes them all
        /// zeroed and reads them back afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("OldFWIO.dll")]
        public static extern int OpenSpecialToolFile([System.Runtime.InteropServices.MarshalAs(UnmanagedType.LPStr)]string spFilepath, ref int OpenSucess,
                            ref float stationSize, ref float toolSize, ref float dimX, ref float dimY, ref float dimZ,
                            ref int nKeyCount, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5, ref float a6,
                            ref int nDieCount, ref float d1, ref float d2, ref float d3, ref float d4, ref float d5, ref float d6,
                            ref float deadZoneX, ref float deadZoneY, string flag);

        /// <summary>
        /// Reads one shape by index from the file loaded by OpenSpecialToolFile; GetToolInfo calls
        /// it for indices 0 up to the count minus one.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("OldFWIO.dll")]
        public static extern void GetShapeAt(int atIndex, ref int shapeType, ref float originX, ref float originY, ref float parm0, ref float parm1, ref float parm2, ref float parm3);


        #region "Fields"

        protected BrowserPane _invPanel;
        protected BrowserControl _BrowserControl;
        protected FenvilinCAMControl _camControlForm;

        protected Document _document;

        protected StandardAddInServer _userAddin;
        protected Inventor.Application _inventorApplication;

        /// <summary>
        /// One DocView per open view, keyed by the view; ConnectModelViews adds entries and
        /// DetachModelViewEventHandler removes them.
        /// </summary>
        private Dictionary<View, DocView> _openModelViews;

        protected InteractionEvents _interactionEvents;
        protected SelectEvents _selectEvents;
        protected MouseEvents _mouseEvents;
        protected TriadEvents _triadEvents;

        #endregion

        /// <summary>
        /// Raised by the selection handlers after a non-null tool shape has been turned into a
        /// displayed body.
        /// </summary>
        public event ReSelectToolHandle ReSelectTool;
        public delegate void ReSelectToolHandle();

        #region "Constructors"
        public DocumentEventHandler(Document modDoc, StandardAddInServer addin)
        {
            _document = modDoc;
            _userAddin = addin;
            _inventorApplication = _userAddin.InApp;

            _openModelViews = new Dictionary<View, DocView>();

            // AssignTool exists from construction onward, so later members use it without creating
            // it.
            this.AssignTool = new SPToolFeatureAssign(this._document, this._inventorApplication);

            this.AssignTool.UnSelectToolEvent += new SPToolFeatureAssign.UnSelectToolHandler(AssignTool_UnSelectToolEvent);
        }

        void AssignTool_UnSelectToolEvent()
        {
            // Requires ToolInventory to have been set, because _toolInventory is used here without
            // a null check.
            this._toolInventory.UnselectTool();
            this.StopInteraction();
        }

        public void OnActivateFenvilinCAMAtBroswer()
        {
            // Returns early while either the pane or a visible floating form exists, so a second
            // pane is not added.
            if (_invPanel != null)
                return;

            if (this._camControlForm != null && this._camControlForm.Visible)
                return;

            // The pane is created from BrowserControl.GetProgId, and its hosted control is cast
            // back to BrowserControl for initialization and event wiring.
            _invPanel = _document.BrowserPanes.Add("FenvilinCAM Manager", BrowserControl.GetProgId(_document));
            _BrowserControl = _invPanel.Control as BrowserControl;

            _BrowserControl.Initialize(_document);
            _BrowserControl.DockControlEvent += new BrowserControl.DockControlHandler(BrowserControl_DockControlEvent);
            _BrowserControl.CloseControlEvent += new BrowserControl.CloseControlHandler(BrowserControl_CloseControlEvent);
            _invPanel.Activate();
        
            this.AssignTool.FenvilinCAMControl = _BrowserControl;
        }

        private void BrowserControl_DockControlEvent(object o, BrowserControl.DockControlEventArgs e)
        {
            this.OnDock(e.DockStatus);
        }

        private void BrowserControl_CloseControlEvent(object o, BrowserControl.CloseControlEventArgs e)
        {
            this.OnCloseFenvilinCAMAtBroswer();
        }

        private void OnDock(bool dockStatus)
        {
            // Docking out deletes the pane, replaces any old form with a new FenvilinCAMControl,
            // wires its BrowserControl to the same dock and close handlers, hands it to AssignTool
            // and shows the form as a child.
            if (dockStatus == true)
            {
                this._invPanel.Delete();
                this._invPanel = null;

                if (this._camControlForm != null)
                    this._camControlForm.Dispose();

                this._camControlForm = new FenvilinCAMControl(this._inventorApplication);
                this._BrowserControl = this._camControlForm.BrowserControl;
                _BrowserControl.DockControlEvent += new BrowserControl.DockControlHandler(BrowserControl_DockControlEvent);
                _BrowserControl.CloseControlEvent += new BrowserControl.CloseControlHandler(BrowserControl_CloseControlEvent);
                
                this.AssignTool.FenvilinCAMControl = _BrowserControl;
                this._camControlForm.ShowAsChild();
            }
            else
            {
                _camControlForm.Close();
                _camControlForm.Dispose();
                // The form is closed and nulled before the pane is rebuilt, since
                // OnActivateFenvilinCAMAtBroswer returns early while the form is visible.
                _camControlForm = null;
                this.OnActivateFenvilinCAMAtBroswer();
            }
        }

        public void OnCloseFenvilinCAMAtBroswer()
        {
            // Teardown runs in order: pane, control, AssignTool link, then form. Each step whose
            // field is already null is skipped.
            if (_invPanel != null)
            {
                _invPanel.Delete();
                _invPanel = null;
            }

            if (_BrowserControl != null)
            {
                _BrowserControl.Dispose();
                _BrowserControl = null;
            }

            this.AssignTool.FenvilinCAMControl = null;

            if (_camControlForm != null)
            {
                _camControlForm.Close();
                _camControlForm.Dispose();
                _camControlForm = null;
            }
        }

        #endregion

        #region "Properties"

        protected bool _IsAssignTool = false;
        public bool IsAssignTool
        {
            get { return this._IsAssignTool; }
            set { this._IsAssignTool = value; }
        }

        public bool IsDisplaySPTool
        {
            // Reads true when AssignTool is null, and writing does nothing in that case.
            get { return (this.AssignTool == null || this.AssignTool.DisplayToolImage); }
            set {
                if (this.AssignTool != null)
                    this.AssignTool.DisplayToolImage = value;
            }
        }

        protected PRIRALIA.SpecialControlLib.ToolInventory _toolInventory;

        /// <summary>
        /// Tool name set by the selection handlers; the interaction-end handler acts only when it
        /// is non-null.
        /// </summary>
        protected string _selectedTool = null;
        public string SelectedTool
        {
            get { return this._selectedTool; }
            set { this._selectedTool = value; }
        }


        /// <summary>
        /// Passed together with the tool name to AssignSPTool when an entity is selected.
        /// </summary>
        protected string _selectedToolShapeXml = null;
        protected TShape _selectedToolShape = null;
        public TShape SelectedToolShape
        {
            get { return this._selectedToolShape; }
            set { this._selectedToolShape = value; }
        }

        public SPToolFeatureAssign AssignTool;


        private List<SptoolShapeInfo> list_sptoolshape = new List<SptoolShapeInfo>();

        public PRIRALIA.SpecialControlLib.ToolInventory ToolInventory
        {
            get { return this._toolInventory; }
            set
            {
                // A non-null value is stored and its SelectedTool and SwitchToolInventory events
                // are subscribed.
                if (value != null)
                {
                    this._toolInventory = value;

                    this._toolInventory.SelectedTool += new PRIRALIA.SpecialControlLib.ToolInventory.SelectedToolHandle(_toolInventory_SelectedTool);
                    this._toolInventory.SwitchToolInventory += new PRIRALIA.SpecialControlLib.ToolInventory.SwitchToolInventoryHandle(_toolInventory_SwitchToolInventory);
                }
                else
                {
                    // Setting null requires a previous inventory, because it is unsubscribed here
                    // before the field is replaced; the selected tool and the assign flag are then
                    // cleared.
                    this._toolInventory.SelectedTool -= new ToolInventory.SelectedToolHandle(_toolInventory_SelectedTool);
                    this._toolInventory.SwitchToolInventory -= new ToolInventory.SwitchToolInventoryHandle(_toolInventory_SwitchToolInventory);

                    this._toolInventory = value;

                    this._selectedTool = null;
                    this._IsAssignTool = false;
                }
            }
        }

        private DockableWindow _oWindow;
        public DockableWindow DockWindow
        {
            get
            {
                return this._oWindow;
            }
            set
            {
                this._oWindow = value;
                // A non-null window gets a child control added by the given class id. That control
                // is taken as the ToolInventory, loaded with its default inventory, wired through
                // the ToolInventory property, and the window is docked at the bottom.
                if (this._oWindow != null)
                {
                    this._oWindow.AddChild("{C3559783-0218-3ADE-8CB2-39513E054824}");

                    PRIRALIA.SpecialControlLib.ToolInventory toolInventory = _oWindow.Control as PRIRALIA.SpecialControlLib.ToolInventory;
                    toolInventory.LoadDefaultInventory();

                    this.ToolInventory = toolInventory;

                    this._oWindow.DockingState = DockingStateEnum.kDockBottom;
                }
                else
                    this.ToolInventory = null;
            }
        }

        private void _toolInventory_SwitchToolInventory(string befInventory, string curInventory)
        {
            // Switching inventories drops the selected name, XML and shape, so no tool from the
            // previous inventory stays selected here.
            this._selectedTool = null;
            this._selectedToolShapeXml = null;
            this._selectedToolShape = null;
        }

        protected SurfaceBody _toolBody;
        public SurfaceBody _toolBodyOrigin;
        /// <summary>
        /// A null shape stops interaction and clears the shape and the displayed body; any other
        /// shape starts interaction only if none is running.
        /// </summary>
        private void _toolInventory_SelectedTool(object sender, string toolInfor, ToolInformation shape)
        {
            this._selectedTool = toolInfor;

            if (shape == null)
            {
                this.StopInteraction();
            }
            else
            {
                if (this._interactionEvents == null)
                    this.StartInteraction();
            }
            #region
          
            // Bodies from the previous selection are released before the new one is applied, so
            // both stay null when no new body is built.
            if (this._toolBody != null)
            {
                this._toolBody = null;
            }

            if (this._toolBodyOrigin != null)
            {
                this._toolBodyOrigin = null;
            }
            #endregion
            this._selectedTool = toolInfor;

            if (shape == null)
            {
                this._selectedToolShape = null;
                GC.Collect();
                this.AssignTool.UpdateDisplayedToolBody("");
                this._inventorApplication.ActiveView.Update();
                return;
            }

            this._selectedToolShapeXml = shape.SPXml;

            // Fixed length given to TShape for every tool built by this handler, together with the
            // shape's type, X, Y, R and XML.
            double toolLength = 0.1;
            this._selectedToolShape = new TShape(toolLength, shape.Shape, shape.X, shape.Y, shape.R, shape.SPXml);  

            if (this._selectedToolShape.Shapes.Count > 0)
            {
                // A body is created only when the TShape holds at least one shape.
                this._toolBody = this.AssignTool.CreateToolBody(this._selectedToolShape);
            }
            if (this._toolBody != null)
            {
                // _toolBodyOrigin keeps this body for InsertToolToPartHole, which hands it to
                // AssignTool.
                this._toolBodyOrigin = this._toolBody;
            }
            // The display is updated with the tool name even when no body was created.
            this.AssignTool.UpdateDisplayedToolBody(this._selectedTool);

            if (this.ReSelectTool != null)
                this.ReSelectTool();

            this._inventorApplication.ActiveView.Update();

            GC.Collect();
        }

        /// <summary>
        /// This overload receives a ready TShape. Unlike the other handler, it restarts interaction
        /// when one is already running, stores SpToolFile as the tool XML, and also pushes the new
        /// body into AssignTool._toolBody.
        /// </summary>
        private void _toolInventory_SelectedTool(object sender, string toolInfor, ToolInformation shape, TShape tshape)
        {
            this._selectedTool = toolInfor;
            if (shape == null)
            {
                this.StopInteraction();
            }
            else
            {
                if (this._interactionEvents == null)
                    this.StartInteraction();
                else
                {
                    // Stopping and then starting gives the new tool a fresh interaction.
                    this.StopInteraction();
                    this.StartInteraction();
                }
            }
                
            #region
          
            if (this._toolBody != null)
            {
                this._toolBody = null;
            }

            if (this._toolBodyOrigin != null)
            {
                this._toolBodyOrigin = null;
            }
            #endregion
            this._selectedTool = toolInfor;

            if (shape == null)
            {
                this._selectedToolShape = null;
                GC.Collect();
                this.AssignTool.UpdateDisplayedToolBody("");
                this._inventorApplication.ActiveView.Update();
                return;
            }
            this._selectedToolShapeXml = shape.SpToolFile;
            this._selectedToolShape = null;
            // tshape must be non-null whenever shape is non-null, because its Shapes is read
            // directly below.
            this._selectedToolShape = tshape;
            if (this._selectedToolShape.Shapes.Count > 0)
            {
                this._toolBody = this.AssignTool.CreateToolBody(this._selectedToolShape);
            }
            if (this._toolBody != null)
            {
                this._toolBodyOrigin = this._toolBody;
                this.AssignTool._toolBody = null;
                this.AssignTool._toolBody = this._toolBody;
            }
            this.AssignTool.UpdateDisplayedToolBody(this._selectedTool);

            if (this.ReSelectTool != null)
                this.ReSelectTool();

            this._inventorApplication.ActiveView.Update();

            GC.Collect();
        }
        /// <summary>
        /// 从检测文件得到刀具信息
        /// </summary>
        /// <param name="sptoolfilename">刀具文件名</param>
        private void GetToolInfo(String sptoolfilename)
        {
            // The list is cleared first, so it holds only the shapes of the last file read.
            list_sptoolshape.Clear();

            int nSprocCount = 0;
            int nDieCount = 0;
            int nKeyCount = 0;
            float m_ftotlWidth = 0;
            float m_ftotlHeight = 0;
            float m_fPtrhole = 0;    //刀杆孔径

            float m_fDimX = 0;
            float m_fDimY = 0;
            float m_fDimZ = 0;
            float m_fA1 = 0;
            float m_fA2 = 0;
            float m_fA3 = 0;
            float m_fA4 = 0;
            float m_fA5 = 0;
            float m_fA6 = 0;
            float m_fD1 = 0;
            float m_fD2 = 0;
            float m_fD3 = 0;
            float m_fD4 = 0;
            float m_fD5 = 0;
            float m_fD6 = 0;
            float m_fDeadZoneX = 0;
            float m_fDeadZoneY = 0;
            String flag = "";
            // nSprocCount goes in the second position, and whatever the call writes there sets how
            // many shapes the loop reads; if nothing is written it stays 0 and no shape is read.
            OpenSpecialToolFile(sptoolfilename, ref nSprocCount, ref m_ftotlWidth, ref m_ftotlHeight
                , ref m_fDimX, ref m_fDimY, ref m_fDimZ, ref nKeyCount, ref m_fA1
                , ref m_fA2, ref m_fA3, ref m_fA4, ref m_fA5, ref m_fA6, ref nDieCount
                , ref m_fD1, ref m_fD2, ref m_fD3, ref m_fD4, ref m_fD5, ref m_fD6
                , ref m_fDeadZoneX, ref m_fDeadZoneY, flag);
            // 保存刀具信息
            for (int i = 0; i < nSprocCount; i++)
            {
                int shapeType = 0;
                float originX1 = 0, originY1 = 0, parm0 = 0, parm1 = 0, parm2 = 0, parm3 = 0;
                // Each index yields a type, an origin and four parameters.
                GetShapeAt(i, ref shapeType, ref originX1, ref originY1, ref parm0, ref parm1, ref parm2, ref parm3);
                // 转换为数据结构
                CGeometryClass cGeo = new CGeometryClass();
                CGeometryClass cGeoNew = new CGeometryClass();
                cGeo.m_cType = cGeoNew.m_cType;
                cGeo.m_fOriginX = cGeoNew.m_fOriginX;
                cGeo.m_fOriginY = cGeoNew.m_fOriginY;
                cGeo[0] = cGeoNew[0];
                cGeo[1] = cGeoNew[1];
                cGeo[2] = cGeoNew[2];
                cGeo[3] = cGeoNew[3];

                cGeoNew.m_cType = shapeType;
                cGeoNew.m_fOriginX = originX1;
                cGeoNew.m_fOriginY = originY1;
                cGeoNew[0] = parm0;
                cGeoNew[1] = parm1;
                cGeoNew[2] = parm2;
                cGeoNew[3] = parm3;

                // 根据形状信息创建几何体
                SptoolShapeInfo vSptoolShapeInfo = new SptoolShapeInfo();
                // A shape whose info yields no entries in list_SptoolShapeInfo is not kept.
                vSptoolShapeInfo.GetSptoolShapeInfo(cGeoNew);
                if (vSptoolShapeInfo.list_SptoolShapeInfo.Count > 0)
                {
                    list_sptoolshape.Add(vSptoolShapeInfo);
                }
            }
        }
        #endregion

        #region "Event Handlers"

        /// <summary>
        /// The base versions attach or detach nothing and return true.
        /// </summary>
        public virtual bool AttachEventHandlers()
        {
            return true;
        }

        public virtual bool DetachEventHandlers()
        {
            return true;
        }

        #region "View"
        
        public bool ConnectModelViews()
        {
            // A DocView is added only for views not yet in the dictionary, so repeat calls just
            // pick up new views.
            foreach (View modelView in _inventorApplication.Views)
            {
                if (!_openModelViews.ContainsKey(modelView))
                {
                    DocView modelViewHandler = new DocView(_userAddin, modelView, this);
                    modelViewHandler.AttachEventHandlers();

                    _openModelViews.Add(modelView, modelViewHandler);
                }
            }
            return true;
        }

        public bool DisconnectModelViews()
        {
            // Returns false when no view is connected; otherwise entries leave the dictionary only
            // through DetachModelViewEventHandler.
            if (_openModelViews.Count == 0)
            {
                return false;
            }
            // Allow for the fact that FormClose calls DetachModelViewEventHanlder, which removes
            // the view from the collection.
            Dictionary<View, DocView> tempCol = new Dictionary<View, DocView>();
            foreach (KeyValuePair<View, DocView> singleView in _openModelViews)
            {
                tempCol.Add(singleView.Key, singleView.Value);
            }
            foreach (KeyValuePair<View, DocView> singleView in tempCol)
            {
                singleView.Value.DetachEventHandlers();
            }
            tempCol.Clear();
            tempCol = null;
            return true;
        }

        public bool DetachModelViewEventHandler(View mView)
        {
            //find the view in the collection and remove it
            if (_openModelViews.ContainsKey(mView))
            {
                _openModelViews.Remove(mView);
            }
            return true;
        }

        #endregion

        public void ActiveDockWindow()
        {
            // 先关闭所有已打开的界面
            if (_userAddin.DockWindow != null) _userAddin.DockWindow.Visible = false;

            // The add-in's current window is hidden first; this document's window then becomes the
            // add-in's current one and is shown.
            if (this.DockWindow != null)
            {
                _userAddin.DockWindow = this.DockWindow;
                _userAddin.DockWindow.Visible = true;
            }
        }

        public void CloseDockWindow()
        {
            // Order matters: hide the window, dispose its control, delete it, then clear
            // DockWindow, whose setter also clears ToolInventory and its subscriptions. The
            // floating form is closed only when a window existed, but event handlers are detached
            // in either case.
            if (this.DockWindow != null)
            {
                this.DockWindow.Visible = false;
                Control control = (Control)this.DockWindow.Control;
                control.Dispose();
                this.DockWindow.Delete();
                this.DockWindow = null;

                if (this._camControlForm != null)
                {
                    this._camControlForm.Close();
                    this._camControlForm.Dispose();
                    this._camControlForm = null;
                }
            }
            this.DetachEventHandlers();
        }

        void _interactionEvents_OnActivate()
        {

        }
        
        void _interactionEvents_OnTerminate()
        {
            // Ending the interaction with a tool selected also unselects it in the inventory, so
            // the inventory and this handler agree.
            if (this._selectedTool != null)
            {
                this._toolInventory.UnselectTool();
                this.StopInteraction();                
            }
        }

        void _selectEvents_OnSelect(ObjectsEnumerator JustSelectedEntities, SelectionDeviceEnum SelectionDevice, 
            Point ModelPosition, Point2d ViewPosition, View View)
        {
            // 1. 将选中的刀具指派到对应的3D模型或展开模型
            int selectedCount = this._inventorApplication.ActiveDocument.SelectSet.Count;
            Object entity = null;
            // Only the first just-selected entity is used, at index 1 because the collection is
            // one-based; with none selected, only the displayed tool is refreshed.
            if (JustSelectedEntities.Count > 0)
                entity = JustSelectedEntities[1];

            if (this.IsAssignTool && entity != null)
            {
                List<List<Matrix>> matrixList = this.AssignTool.AssignSPTool(this._selectedTool, this._selectedToolShapeXml, entity);

                // Only a result with exactly two lists is used; entry 1 is passed as MathXforms
                // and entry 0 as MathXformsF.
                if (matrixList != null && matrixList.Count == 2)
                {
                    InsertToolToPartHole(matrixList[1], matrixList[0]);
                }
            }

            // 2. 更新刀具位置
            if (this.AssignTool != null)
                this.AssignTool.UpdateDisplayedToolBody(this._selectedTool);

            this._inventorApplication.ActiveView.Update();
        }

        void InsertToolToPartHole(List<Matrix> MathXforms,List<Matrix> MathXformsF)
        {
            if (this.AssignTool != null)
                this.AssignTool.InsertToolToPartHole(MathXforms, MathXformsF, this._toolBodyOrigin);
        }
        #endregion
    }
}
