// Stands in for Autodesk Inventor: the application object, and the public operations a user performs
// in Inventor (open/new/activate/close a document, press a ribbon button, select an entity, delete or
// edit a feature, enter the flat pattern), which raise the same events Inventor raises.
using System;
using System.Collections.Generic;
using System.IO;
using Inventor;

namespace InventorStandIn
{
    public class SApplication : Application
    {
        public readonly SDocuments DocumentList;
        public readonly SViews ViewList = new SViews();
        public readonly SApplicationEvents AppEvents = new SApplicationEvents();
        public readonly SModelingEvents ModelEvents = new SModelingEvents();
        public readonly SUserInterfaceManager UI;
        public readonly SCommandManager Commands;
        SDocument _active;
        bool _flatEdit;

        /// <summary>Raised when a view is updated or the user interface changes (the main window repaints).</summary>
        public event EventHandler Changed;

        public SApplication()
        {
            DocumentList = new SDocuments(this);
            UI = new SUserInterfaceManager(this);
            Commands = new SCommandManager(this);
        }

        public Document ActiveDocument { get { return _active; } }
        public object ActiveEditObject
        {
            get
            {
                SPartDocument part = _active as SPartDocument;
                if (part != null && _flatEdit) return part.Definition.Flat;
                return _active;
            }
        }
        public View ActiveView { get { return _active == null ? null : _active.ViewList[1]; } }
        public Documents Documents { get { return DocumentList; } }
        public Views Views { get { return ViewList; } }
        public SoftwareVersion SoftwareVersion { get { return new SVersion(); } }
        public TransientBRep TransientBRep { get { return new STransientBRep(); } }
        public TransientGeometry TransientGeometry { get { return new STransientGeometry(); } }
        public TransientObjects TransientObjects { get { return new STransientObjects(); } }
        public UserInterfaceManager UserInterfaceManager { get { return UI; } }
        public CommandManager CommandManager { get { return Commands; } }
        public ApplicationEvents ApplicationEvents { get { return AppEvents; } }
        public ModelingEvents ModelingEvents { get { return ModelEvents; } }
        public bool FlatEdit { get { return _flatEdit; } }

        public void OnViewUpdated() { if (Changed != null) Changed(this, EventArgs.Empty); }

        /// <summary>Opens a part (.ipt, the stand-in's plain part file), drawing (.idw) or assembly (.iam) and activates it.</summary>
        public Document OpenDocument(string fileName)
        {
            string full = Path.GetFullPath(fileName);
            foreach (SDocument d in DocumentList.List)
                if (d.FullFileName == full) { ActivateDocument(d); return d; }
            SDocument doc;
            string ext = Path.GetExtension(full).ToLowerInvariant();
            if (ext == ".ipt")
            {
                SPartDocument part = new SPartDocument(this, full);
                part.Definition = PartFile.Read(full);
                doc = part;
            }
            else if (ext == ".idw" || ext == ".dwg") doc = new SDrawingDocument(this, full);
            else if (ext == ".iam") doc = new SAssemblyDocument(this, full);
            else throw new ArgumentException("Unknown document type: " + fileName);
            AppEvents.RaiseOpen(doc, EventTimingEnum.kBefore);
            AddDocument(doc);
            ActivateDocument(doc);
            AppEvents.RaiseOpen(doc, EventTimingEnum.kAfter);
            return doc;
        }

        /// <summary>Makes a new empty document of the type (a new part is a plain 1 mm sheet) and activates it.</summary>
        public Document NewDocument(DocumentTypeEnum type, string name)
        {
            SDocument doc;
            if (type == DocumentTypeEnum.kPartDocumentObject)
            {
                SPartDocument part = new SPartDocument(this, name);
                part.Definition = new SPartDefinition(0.1);
                doc = part;
            }
            else if (type == DocumentTypeEnum.kDrawingDocumentObject) doc = new SDrawingDocument(this, name);
            else doc = new SAssemblyDocument(this, name);
            AppEvents.RaiseNew(doc, EventTimingEnum.kBefore);
            AddDocument(doc);
            ActivateDocument(doc);
            AppEvents.RaiseNew(doc, EventTimingEnum.kAfter);
            return doc;
        }

        void AddDocument(SDocument doc)
        {
            DocumentList.List.Add(doc);
            SView view = new SView(this, doc);
            doc.ViewList.List.Add(view);
            ViewList.List.Add(view);
        }

        public void ActivateDocument(Document document)
        {
            SDocument doc = (SDocument)document;
            if (doc == _active) return;
            AppEvents.RaiseActivate(doc, EventTimingEnum.kBefore);
            doc.Events.RaiseActivate(EventTimingEnum.kBefore);
            _active = doc;
            _flatEdit = false;
            AppEvents.RaiseActivate(doc, EventTimingEnum.kAfter);
            doc.Events.RaiseActivate(EventTimingEnum.kAfter);
            OnViewUpdated();
        }

        public void CloseDocument(Document document)
        {
            SDocument doc = (SDocument)document;
            doc.Events.RaiseClose(EventTimingEnum.kBefore);
            AppEvents.RaiseClose(doc, EventTimingEnum.kBefore);
            DocumentList.List.Remove(doc);
            foreach (View v in doc.ViewList.List) ViewList.List.Remove(v);
            if (_active == doc) _active = null;
            AppEvents.RaiseClose(doc, EventTimingEnum.kAfter);
            doc.Events.RaiseClose(EventTimingEnum.kAfter);
            if (_active == null && DocumentList.Count > 0) ActivateDocument(DocumentList[DocumentList.Count]);
            OnViewUpdated();
        }

        /// <summary>Presses the ribbon button with the internal name (raises its OnExecute).</summary>
        public void PressButton(string internalName)
        {
            ((SButtonDefinition)Commands.Definitions[internalName]).Execute();
            OnViewUpdated();
        }

        /// <summary>Selects a face, edge or feature as the user would: it goes into the select set and to the running interaction.</summary>
        public void Select(object entity, Point modelPosition = null)
        {
            if (_active == null) return;
            _active.Selection.List.Clear();
            _active.Selection.List.Add(entity);
            Commands.RaiseSelect(entity, modelPosition ?? new SPoint(0, 0, 0), ActiveView);
            OnViewUpdated();
        }

        /// <summary>Selects the face made by a hole or punch feature of the active part at one of its centres (1-based):
        /// the flat-pattern face while the flat pattern is edited, else the folded model's face.</summary>
        public void SelectFeatureFace(string featureName, int index = 1)
        {
            SPartDocument part = (SPartDocument)_active;
            Face face = part.Definition.FeatureList[featureName].Faces[index];
            if (_flatEdit) face = (Face)part.Definition.Flat.GetFlatPatternEntity(face) ?? face;
            Select(face);
        }

        /// <summary>Ends the running interaction as Esc does (raises OnTerminate).</summary>
        public void Escape() { Commands.Terminate(); OnViewUpdated(); }

        /// <summary>Deletes a feature of the active part (raises DocumentEvents.OnDelete before and after).</summary>
        public void DeleteFeature(string name)
        {
            SPartDocument part = (SPartDocument)_active;
            SFeature f = (SFeature)part.Definition.FeatureList[name];
            part.Events.RaiseDelete(f, EventTimingEnum.kBefore);
            f.Delete();
            part.Events.RaiseDelete(f, EventTimingEnum.kAfter);
            OnViewUpdated();
        }

        /// <summary>Edits a feature of the active part without changing it (raises ModelingEvents.OnFeatureChange before and after).</summary>
        public void EditFeature(string name)
        {
            SPartDocument part = (SPartDocument)_active;
            PartFeature f = part.Definition.FeatureList[name];
            ModelEvents.RaiseFeatureChange(part, f, EventTimingEnum.kBefore);
            part.Events.RaiseChange(CommandTypesEnum.kShapeEditCmdType, EventTimingEnum.kBefore);
            part.Events.RaiseChange(CommandTypesEnum.kShapeEditCmdType, EventTimingEnum.kAfter);
            ModelEvents.RaiseFeatureChange(part, f, EventTimingEnum.kAfter);
            OnViewUpdated();
        }

        /// <summary>Enters (true) or leaves the flat pattern of the active part; the edit object changes and OnChange (query only) is raised.</summary>
        public void EditFlatPattern(bool flat)
        {
            SPartDocument part = _active as SPartDocument;
            if (part == null) return;
            if (flat) part.Definition.Unfold();
            part.Events.RaiseChange(CommandTypesEnum.kQueryOnlyCmdType, EventTimingEnum.kBefore);
            _flatEdit = flat;
            part.Events.RaiseChange(CommandTypesEnum.kQueryOnlyCmdType, EventTimingEnum.kAfter);
            OnViewUpdated();
        }

        class SVersion : SoftwareVersion
        {
            public string DisplayVersion { get { return "Stand-in 2014"; } }
        }
    }

    /// <summary>What the host hands to an add-in's Activate.</summary>
    public class SAddInSite : ApplicationAddInSite
    {
        public SAddInSite(Application app) { Application = app; }
        public Application Application { get; private set; }
    }
}
