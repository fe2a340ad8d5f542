// Stands in for Autodesk Inventor: documents (part, drawing, assembly), their events, views and
// selection sets.
using System;
using System.Collections.Generic;
using Inventor;

namespace InventorStandIn
{
    public class SDocument : Document
    {
        public readonly SApplication App;
        public readonly SBrowserPanes Panes;
        public readonly SDocumentEvents Events = new SDocumentEvents();
        public readonly SSelectSet Selection = new SSelectSet();
        public readonly SViews ViewList = new SViews();

        public SDocument(SApplication app, string fullFileName, DocumentTypeEnum type)
        {
            App = app;
            FullFileName = fullFileName;
            DisplayName = System.IO.Path.GetFileName(fullFileName);
            DocumentType = type;
            Panes = new SBrowserPanes(this);
        }

        public BrowserPanes BrowserPanes { get { return Panes; } }
        public string DisplayName { get; private set; }
        public string FullFileName { get; private set; }
        public DocumentTypeEnum DocumentType { get; private set; }
        public SelectSet SelectSet { get { return Selection; } }
        /// <summary>
        /// Length units are always millimetres in this stub, while Inventor reports the unit
        /// setting of the document itself.
        /// </summary>
        public UnitsOfMeasure UnitsOfMeasure { get { return new SUnits(); } }
        public DocumentEvents DocumentEvents { get { return Events; } }
        public Views Views { get { return ViewList; } }
        public void Activate() { App.ActivateDocument(this); }
        /// <summary>
        /// SkipSave is ignored and nothing is ever saved here, while Inventor saves or prompts for
        /// a modified document unless SkipSave is true.
        /// </summary>
        public void Close(bool SkipSave = false) { App.CloseDocument(this); }
        public override string ToString() { return DisplayName; }

        class SUnits : UnitsOfMeasure
        {
            public UnitsTypeEnum LengthUnits { get { return UnitsTypeEnum.kMillimeterLengthUnits; } }
        }
    }

    public class SPartDocument : SDocument, PartDocument
    {
        public SPartDefinition Definition;
        public SPartDocument(SApplication app, string fullFileName) : base(app, fullFileName, DocumentTypeEnum.kPartDocumentObject) { }
        public PartComponentDefinition ComponentDefinition { get { return Definition; } }
    }

    public class SDrawingDocument : SDocument, DrawingDocument
    {
        public SDrawingDocument(SApplication app, string fullFileName) : base(app, fullFileName, DocumentTypeEnum.kDrawingDocumentObject) { }
    }

    public class SAssemblyDocument : SDocument, AssemblyDocument
    {
        public SAssemblyDocument(SApplication app, string fullFileName) : base(app, fullFileName, DocumentTypeEnum.kAssemblyDocumentObject) { }
    }

    public class SSelectSet : Items<object>, SelectSet { }

    public class SView : View
    {
        readonly SApplication _app;
        public SView(SApplication app, Document doc) { _app = app; Document = doc; }
        public Document Document { get; private set; }
        public void Update() { _app.OnViewUpdated(); }
    }

    public class SDocuments : Items<Document>, Documents
    {
        readonly SApplication _app;
        public SDocuments(SApplication app) { _app = app; }
        /// <summary>
        /// OpenVisible is ignored, so every document opens as if visible, unlike Inventor, which
        /// can open a document without showing it.
        /// </summary>
        public Document Open(string FullDocumentName, bool OpenVisible = true) { return _app.OpenDocument(FullDocumentName); }
    }

    public class SDocumentEvents : DocumentEvents
    {
        public event DocumentEventsSink_OnDeleteEventHandler OnDelete;
        public event DocumentEventsSink_OnChangeEventHandler OnChange;
        public event DocumentEventsSink_OnCloseEventHandler OnClose;
        public event DocumentEventsSink_OnActivateEventHandler OnActivate;

        /// <summary>
        /// Handlers get an empty context map and the HandlingCode they set is dropped, so a handler
        /// cannot cancel a kBefore operation here as setting kEventCanceled does in Inventor.
        /// </summary>
        public void RaiseDelete(object entity, EventTimingEnum timing)
        {
            HandlingCodeEnum code;
            if (OnDelete != null) OnDelete(entity, timing, new SNameValueMap(), out code);
        }

        public void RaiseChange(CommandTypesEnum reason, EventTimingEnum timing)
        {
            HandlingCodeEnum code;
            if (OnChange != null) OnChange(reason, timing, new SNameValueMap(), out code);
        }

        public void RaiseClose(EventTimingEnum timing)
        {
            HandlingCodeEnum code;
            if (OnClose != null) OnClose(timing, new SNameValueMap(), out code);
        }

        public void RaiseActivate(EventTimingEnum timing)
        {
            HandlingCodeEnum code;
            if (OnActivate != null) OnActivate(timing, new SNameValueMap(), out code);
        }
    }

    public class SApplicationEvents : ApplicationEvents
    {
        public event ApplicationEventsSink_OnOpenDocumentEventHandler OnOpenDocument;
        public event ApplicationEventsSink_OnCloseDocumentEventHandler OnCloseDocument;
        public event ApplicationEventsSink_OnActivateDocumentEventHandler OnActivateDocument;
        public event ApplicationEventsSink_OnNewDocumentEventHandler OnNewDocument;

        /// <summary>
        /// Here too the HandlingCode a handler sets has no effect on the operation.
        /// </summary>
        public void RaiseOpen(Document doc, EventTimingEnum timing)
        {
            HandlingCodeEnum code;
            if (OnOpenDocument != null) OnOpenDocument(doc, doc.FullFileName, timing, new SNameValueMap(), out code);
        }

        public void RaiseClose(Document doc, EventTimingEnum timing)
        {
            HandlingCodeEnum code;
            if (OnCloseDocument != null) OnCloseDocument(doc, doc.FullFileName, timing, new SNameValueMap(), out code);
        }

        public void RaiseActivate(Document doc, EventTimingEnum timing)
        {
            HandlingCodeEnum code;
            if (OnActivateDocument != null) OnActivateDocument(doc, timing, new SNameValueMap(), out code);
        }

        public void RaiseNew(Document doc, EventTimingEnum timing)
        {
            HandlingCodeEnum code;
            if (OnNewDocument != null) OnNewDocument(doc, timing, new SNameValueMap(), out code);
        }
    }

    public class SModelingEvents : ModelingEvents
    {
        public event ModelingEventsSink_OnFeatureChangeEventHandler OnFeatureChange;

        public void RaiseFeatureChange(Document doc, PartFeature feature, EventTimingEnum timing)
        {
            HandlingCodeEnum code;
            if (OnFeatureChange != null) OnFeatureChange(doc, feature, timing, new SNameValueMap(), out code);
        }
    }
}
