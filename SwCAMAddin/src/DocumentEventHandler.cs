using System;
using System.Collections;
using PRIRALIA.SpecialControlLib;
using PRIRALIA.DataModel.DataStructure;
using System.Xml.XPath;
using System.Xml.Xsl;

using Microsoft.Win32;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using PRIRALIA.CommonUtilLib;

namespace PRIRALIA.SwCAMAddin
{
    /// <summary>
    /// Manages all the Document events that we have to respond for each document
    /// and other misc Document functions.
    /// </summary>
    public class DocumentEventHandler
    {
        protected ISldWorks        iSwApp;
        protected ModelDoc2        document;
        protected SwAddin          userAddin;

        /// <summary>
        /// Keyed by the model view object, with the DocView wrapping it as the value. Each view is
        /// wrapped at most once.
        /// </summary>
        protected Hashtable        openModelViews;

        public delegate void ReSelectToolHandle();
        public event ReSelectToolHandle ReSelectTool;

        public PRIRALIA.SwCAMAddin.AssignTool.SPToolFeatureAssign AssignTool = null;

        //是否指派工藝模板
        protected bool _IsAssignTool = false;
        protected PRIRALIA.SpecialControlLib.ToolInventory _toolInventory = null;
        protected string _selectedTool = null;      //被選工藝模板名稱
        protected string _selectedToolShapeXml = null;  //被選工藝模板XML字串
        protected PRIRALIA.DataModel.DataStructure.TShape _selectedToolShape = null;    //被選工藝模板
        protected Body2 _toolBody = null;       //被選工藝模板 Body
        public Body2 _toolBodyOrigin = null;   //被選工藝模板 原始 Body
        private MathTransform _mathXform = null;

        private int _displayToolName = (int)swDisplayName.swDisplayNameNone;

        public bool IsAssignToolOn = false;

        //----------------------------------------------------------
        // Constructor
        public DocumentEventHandler(ModelDoc2 modDoc, SwAddin addin)
        {
            document = modDoc;
            userAddin = addin;
            iSwApp = userAddin.SwApp;
            openModelViews = new Hashtable();
            // AssignTool is created first because the next two lines read the starting tool-body
            // transform and the display setting from it.
            AssignTool = new PRIRALIA.SwCAMAddin.AssignTool.SPToolFeatureAssign(document, iSwApp);
            // Holds the transform now applied to the tool body. UpdateToolBodyback applies its
            // inverse before applying a new one.
            _mathXform = AssignTool.GetToolBodyTransform();

            _displayToolName = AssignTool.DisplayToolName;
        }

        public int DisplayToolName
        {
            get { return _displayToolName; }
            // The setter also forwards the value to AssignTool, so the field and AssignTool keep
            // the same display setting.
            set { _displayToolName = value; AssignTool.DisplayToolName = value; }
        }

        //----------------------------------------------------------
        //屬性
        public bool IsAssignTool
        {
            get { return _IsAssignTool; }
            set { _IsAssignTool = value; }
        }

        //選定的洗模板之數屬性
        public string SelectedTool
        {
            get
            {
                return _selectedTool;
            }
            set
            {
                _selectedTool = value;
            }
        }

        //選定的洗模板之數屬性
        public TShape SelectedToolShape
        {
            get
            {
                return _selectedToolShape;
            }
            set
            {
                _selectedToolShape = value;
            }
        }

        //選定的洗模板Body之數屬性
        public Body2 SelectedToolBody
        {
            get
            {
                return _toolBody;
            }
            set
            {
                _toolBody = value;
            }
        }

        public ToolInventory ToolInventory
        {
            get
            {
                return _toolInventory;
            }
            set
            {
                // A non-null value subscribes this handler to the inventory's tool selection and
                // inventory switch events, after unsubscribing from the inventory held before.
                if (value != null)  //指派新物件
                {
                    if (_toolInventory != null)
                    {
                        _toolInventory.SelectedTool -= new ToolInventory.SelectedToolHandle(_toolInventory_SelectedTool);
                        _toolInventory.SwitchToolInventory -= new ToolInventory.SwitchToolInventoryHandle(_toolInventory_SwitchToolInventory);
                    }
                    _toolInventory = value;
                    _toolInventory.SelectedTool += new ToolInventory.SelectedToolHandle(_toolInventory_SelectedTool);
                    _toolInventory.SwitchToolInventory += new ToolInventory.SwitchToolInventoryHandle(_toolInventory_SwitchToolInventory);
                }
                else //設null
                {
                    // These lines unsubscribe from the inventory held now, so they must run before
                    // the field is replaced. Afterwards the selected name is cleared and
                    // assignment is turned off.
                    _toolInventory.SelectedTool -= new ToolInventory.SelectedToolHandle(_toolInventory_SelectedTool);
                    _toolInventory.SwitchToolInventory -= new ToolInventory.SwitchToolInventoryHandle(_toolInventory_SwitchToolInventory);
                    _toolInventory = value;
                    _selectedTool = null;
                    _IsAssignTool = false;
                }
            } 
        }

        /// <summary>
        /// Switching inventory drops every part of the selected tool, and the stored transform goes
        /// back to the identity that a fresh copy of a new tool's body has. This keeps anything from
        /// the previous inventory from being shown or placed.
        /// </summary>
        void _toolInventory_SwitchToolInventory(string befInventory, string curInventory)
        {
            _selectedTool = null;
            _selectedToolShapeXml = null;
            _selectedToolShape = null;
            _toolBody = null;
            _toolBodyOrigin = null;
            _mathXform = AssignTool.GetToolBodyTransform();
        }

        /// <summary>
        /// The tool name is stored in both cases. A null shape means the selection was cleared: the
        /// preview body is hidden before its reference is dropped, and the displayed tool name is
        /// cleared. A non-null shape stores its tool file and builds the tool body (in metres, from
        /// millimetres) that the mouse preview and the assignment copy.
        /// </summary>
        public void _toolInventory_SelectedTool(object sender, string toolInfor, ToolInformation shape)
        {
            _selectedTool = toolInfor;
            if (shape == null)
            {
                _selectedToolShape = null;
                if (_toolBody != null)
                {
                    _toolBody.DisableDisplay = true;
                    _toolBody = null;
                }
                if (_toolBodyOrigin != null)
                {
                    _toolBodyOrigin = null;
                }
                GC.Collect();
                this.AssignTool.UpdateDisplayedToolBody("");
                document.WindowRedraw();
            }
            else
            {
                _selectedToolShapeXml = shape.SpToolFile;
                _selectedToolShape = new TShape(0.001, shape.Shape, shape.X, shape.Y, shape.R, shape.SPXml);
                _toolBodyOrigin = _selectedToolShape.Shapes.Count > 0 ? AssignTool.CreateToolBody(_selectedToolShape) : null;
            }
        }

        /// <summary>
        /// Behaves as the three-argument overload but builds no tool body, and tshape is not read.
        /// </summary>
        public void _toolInventory_SelectedTool(object sender, string toolInfor, ToolInformation shape, TShape tshape)
        {
            _selectedTool = toolInfor;
            if (shape == null)
            {
                _selectedToolShape = null;
                if (_toolBody != null)
                {
                    _toolBody.DisableDisplay = true;
                    _toolBody = null;
                }
                if (_toolBodyOrigin != null)
                {
                    _toolBodyOrigin = null;
                }
                GC.Collect();
                this.AssignTool.UpdateDisplayedToolBody("");
                document.WindowRedraw();
            }
            else
            {
                _selectedToolShapeXml = shape.SpToolFile;
            }
        }

        /// <summary>
        /// Moves the tool body from the stored transform to MathXform. The inverse of the stored
        /// transform is applied, then MathXform is applied and its values are kept. With no body, a
        /// copy of the original is taken first.
        /// </summary>
        public void UpdateToolBodyback(MathTransform MathXform)
        {
            if (SelectedToolBody == null)
            {
                if (_toolBodyOrigin != null)
                {
                    Body2 bodyCopy = _toolBodyOrigin.Copy() as Body2;
                    if (SelectedToolBody != null)
                    {
                        SelectedToolBody.DisableDisplay = true;
                        SelectedToolBody = null;
                    }
                    SelectedToolBody = bodyCopy;
                }
            }

            if (SelectedToolBody != null)
            {
                MathTransform mathXform = this._mathXform.Inverse() as MathTransform;
                SelectedToolBody.ApplyTransform(mathXform);
                // The values are copied into the stored transform object, and the next call
                // inverts these values.
                this._mathXform.ArrayData = MathXform.ArrayData;
                bool b = SelectedToolBody.ApplyTransform(MathXform);
                AssignTool.DisplayToolBody(SelectedToolBody, false);
            }
        }

        /// <summary>
        /// Each call rebuilds the preview from a fresh copy of the original body, so transforms
        /// never pile up. Graphics updates stay off while the old body is swapped out, and one
        /// redraw follows. isView is not read.
        /// </summary>
        public void UpdateToolBody(MathTransform MathXform, bool isView)
        {
            if (_toolBodyOrigin != null)
            {
                // Requires an active view, because mView is used at once.
                ModelView mView = document.ActiveView as ModelView;
                mView.EnableGraphicsUpdate = false;
                Body2 bodyCopy = _toolBodyOrigin.Copy() as Body2;
                if (SelectedToolBody != null)
                {
                    SelectedToolBody.DisableDisplay = true;
                    SelectedToolBody = null;
                }
                SelectedToolBody = bodyCopy;
                GC.Collect();
                bool bXform = SelectedToolBody.ApplyTransform(MathXform);
                AssignTool.DisplayToolBody(SelectedToolBody, false);
                mView.EnableGraphicsUpdate = true;
                document.GraphicsRedraw2();
            }

        }

        /// <summary>
        /// Places a transformed copy of the original body and saves it through AssignTool, leaving
        /// SelectedToolBody unchanged. Nothing happens if the original body or the transform is
        /// null.
        /// </summary>
        public void InsertToolToPartHole(MathTransform MathXform)
        {
            if (_toolBodyOrigin != null && MathXform != null)
            {
                ModelView mView = document.ActiveView as ModelView;
                mView.EnableGraphicsUpdate = false;
                Body2 bodyCopy = _toolBodyOrigin.Copy() as Body2;
                GC.Collect();
                bool bXform = bodyCopy.ApplyTransform(MathXform);
                AssignTool.SaveToolBody(bodyCopy);
                AssignTool.DisplayToolBody(bodyCopy, false);
                mView.EnableGraphicsUpdate = true;
                document.GraphicsRedraw2();
            }
        }

        //----------------------------------------------------------
        //事件處理
        /// <summary>
        /// Attaches the event handlers.
        /// </summary>
        /// <returns></returns>
        public virtual bool AttachEventHandlers()
        {
            //Attach any events that are common to all documents types

            return true;
        }

        /// <summary>
        /// Detaches the event handlers.
        /// </summary>
        /// <returns></returns>
        public virtual bool DetachEventHandlers()
        {
            return true;
        }

        //----------------------------------------------------------
        //ModelView handlers
        /// <summary>
        /// Connects the model views of each document to ModelViewHandler
        /// </summary>
        /// <returns></returns>
        public bool ConnectModelViews()
        {
            //Connect all the model views on this document
            for (IModelView
                 mView = (IModelView)document.GetFirstModelView();
                 mView != null;
                 mView = (IModelView)mView.GetNext())
            {
                // Views already in the table are skipped, so a repeat call only wraps views opened
                // since the last call.
                if (!openModelViews.Contains(mView))
                {
                    DocView nDocView = new DocView(userAddin, mView, this);

                    nDocView.AttachEventHandlers();
                    openModelViews.Add(mView, nDocView);
                }
            }
            return true;
        }

        /// <summary>
        /// Disconnects the model views. 
        /// </summary>
        /// <returns></returns>
        public bool DisconnectModelViews()
        {
            // Returns false when no views are connected. Otherwise it detaches and removes every
            // view and returns true.
            DocView nDocView;

            //Disconnect all the model views
            int count = openModelViews.Count;
            if (count == 0)
            {
                return false;
            }

            // The keys are copied first because removing Hashtable entries while enumerating its
            // Keys would throw.
            Object[] keys = new Object[count];
            openModelViews.Keys.CopyTo(keys, 0);

            foreach (ModelView mView in keys)
            {
                nDocView = (DocView)openModelViews[mView];
                nDocView.DetachEventHandlers();
                openModelViews.Remove(mView);
                nDocView = null;
            }
            return true;
        }//end DisconnectFromModelViews

        /// <summary>
        /// Removes the view from the table without calling DetachEventHandlers on its DocView.
        /// Returns true even for a view that is not in the table.
        /// </summary>
        public bool DetachModelViewEventHandler(ModelView mView)
        {
            if (openModelViews.Contains(mView))
            {
                DocView docView = (DocView)openModelViews[mView];
                openModelViews.Remove(mView);
                mView = null;
                docView = null;
            }
            return true;
        }
        //----------------------------------------------------------

    }//End of DocumentEventHandler class
}//end of Namespace
