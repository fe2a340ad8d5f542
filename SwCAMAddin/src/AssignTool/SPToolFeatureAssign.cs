/*
 * Assigns special tools to hole-wizard and forming-tool features of a SolidWorks part and keeps
 * three things in step: an attribute on the feature holding tool name, shape and note name; a note
 * named after that attribute; and a temporary sheet body built from the tool outline and placed by
 * a transform from the feature's sketch and located face. The attribute instance name links them,
 * naming the note and keying _assignedTools. Selection handlers mark and co-select notes and
 * attributes, and DeleteSpecificNoteAndAttr deletes what was marked. _stopSelectEvent is raised
 * around the class's own Select and Delete calls so their events are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Runtime.InteropServices;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;

using PRIRALIA.DataModel.DataStructure;

using PRIRALIA.CommonUtilLib;

using Attribute = SolidWorks.Interop.sldworks.Attribute;


namespace PRIRALIA.SwCAMAddin.AssignTool
{
    /// <summary>
    /// Manages special-tool assignment on one part document. It keeps attributes, notes and
    /// temporary tool bodies in step, keyed by the attribute instance name.
    /// </summary>
    public class SPToolFeatureAssign
    {

        /// <summary>
        /// Pairs the tool name and the note name read from one feature's attribute.
        /// GetAllSpecificNote fills these, and delAllSpecificNode and AutoCreateSpecificNote read
        /// them back by feature name.
        /// </summary>
        struct sptInfo
        {
            public string sptName;
            /// <summary>
            /// Holds the SPToolNote value as stored, so for an automatic tool it ends in ".auto"
            /// and differs from the attribute instance name it was built from.
            /// </summary>
            public string sptNote;
        }

        #region Members Variables

        /// <summary>
        /// The part that every lookup of features, annotations and selections goes through. Several
        /// methods cast it to PartDoc to call FeatureByName, so those calls need a part document.
        /// </summary>
        public ModelDoc2 _document;
        /// <summary>
        /// Source of the modeler for tool bodies, the math utility for transforms, attribute
        /// definitions, and the message box that reports caught exceptions.
        /// </summary>
        private ISldWorks _iSwApp;
        /// <summary>
        /// True by default. While true, a new attribute gets its name, shape and note values at
        /// once, a note is made, and picking a whole body feature assigns nothing. While false,
        /// attribute values are written by the second step of CreateSPToolInstance and a callout is
        /// shown instead of a note.
        /// </summary>
        public bool AllwaysDisplay = true;
        /// <summary>
        /// Notes marked for deletion. MarkDeleteNoteAndAttr fills it, DeleteSpecificNoteAndAttr
        /// takes one per call, DeleteMultipleNote clears it after its search, and ReInit empties
        /// it.
        /// </summary>
        private List<SolidWorks.Interop.sldworks.Annotation> _deleteAnns = new List<Annotation>();
        /// <summary>
        /// Attribute instance names marked for deletion. DeleteSpecificNoteAndAttr uses them to
        /// find, hide and drop the matching body in _assignedTools.
        /// </summary>
        private List<string> _deleteCamName = new List<string>(); 
        /// <summary>
        /// Key is the feature name; the value holds the tool name and the note name read from that
        /// feature's attribute.
        /// </summary>
        private Dictionary<string, sptInfo> _assignedNote = new Dictionary<string, sptInfo>();
        /// <summary>
        /// Attribute features marked for deletion. Each DeleteSpecificNoteAndAttr call selects and
        /// unmarks only the first one.
        /// </summary>
        private List<SolidWorks.Interop.sldworks.Feature > _deleteAtts = new List<Feature>();


        /// <summary>
        /// Set around this class's own Select and Delete calls so the selection handlers below
        /// ignore the events those calls raise.
        /// </summary>
        private bool _stopSelectEvent = false;
        /// <summary>
        /// Instance name of the attribute created most recently by CreateSPToolInstance or
        /// CreatAttribute. It stays empty until this instance creates one.
        /// </summary>
        private string _camAttrbute = "";
        /// <summary>
        /// Key is the attribute instance name, such as "Tool(1)". Entries are renamed and removed
        /// together with their notes.
        /// </summary>
        private Dictionary<string, SolidWorks.Interop.sldworks.Body2> _assignedTools = new Dictionary<string, Body2>();
        /// <summary>
        /// Face under the current pick during dynamic placement, set by GetDynamicHighlightInfo. A
        /// null value makes DynamicGetToolBodyTransform move the tool without turning it.
        /// </summary>
        private Face2 _dymSelFace=null;
        private bool _highlight = false;
        /// <summary>
        /// Annotation visibility value given to tool notes. It starts from a DisplayName value, the
        /// first constructor overwrites it with a found note's Visible value, and the
        /// DisplayToolName setter replaces it.
        /// </summary>
        private int _displayToolName = (int)PRIRALIA.DataModel.DataStructure.DisplayName.DisplayName_Race;
        private List<Attribute> _deleteAttsShz = new List<Attribute>();

        #endregion

        #region Construct
        /// <summary>
        /// Takes the visibility of the last matching note it finds, so newly created notes match
        /// the ones already shown. If no note is found, the default stays.
        /// </summary>
        public SPToolFeatureAssign(ModelDoc2 document, ISldWorks iSwApp)
        {
            _document = document;
            _iSwApp = iSwApp;
            // Instance names of every attribute that carries SPToolShape on a hole or forming
            // feature, so only tool notes are looked at below.
            List<string> featNames = GetPRIRALIAAttributeNames();
            if (featNames.Count > 0)
            {
                Annotation specNote;
                foreach (string name in featNames)
                {
                    // GetSpecificNote matches the name exactly or with its last extension dropped,
                    // so an ".auto" or ".tmp" note also sets the visibility that later notes copy.
                    specNote = GetSpecificNote(name);
                    if (specNote != null)
                    {
                        _displayToolName = specNote.Visible;
                    }
                }
            }
        }
        /// <summary>
        /// This overload rebuilds the tool-body map from the attributes stored in the document.
        /// </summary>
        public SPToolFeatureAssign(IModelDoc2 document, ISldWorks iSwApp)
        {
            // Stored as ModelDoc2, so both constructors share the same field and every later
            // method works the same way.
            _document = (ModelDoc2)document;
            _iSwApp = iSwApp;
            // Unlike the other constructor, this one leaves _displayToolName at its default.
            // Instead it builds, places and shows a body for every stored tool shape, so tools
            // assigned before the document was opened appear again.
            GetToolBodysfromDoc();
        }

        #endregion
        #region Properties

        public bool Highlight
        {
            get
            {
                return _highlight;
            }
            set
            {
                _highlight = value;
            }
        }
        /// <summary>
        /// Read-only access to the face stored by the last GetDynamicHighlightInfo call. It is null
        /// when the last pick gave no usable face.
        /// </summary>
        public Face2 DymSelFace
        {
            get
            {
                return _dymSelFace;
            }
        }
        /// <summary>
        /// Also read by every CreateAnnotation overload when it makes a new note, and by
        /// EnableSpecificNoteShow, which acts only when this equals the visible state.
        /// </summary>
        public int DisplayToolName
        {
            get
            {
                return _displayToolName;
            }
            set
            {
                _displayToolName = value;
                // Pushes the new visibility to every existing tool note at once.
                SetSPTDisplayFlag();
            }
        }
        #endregion

        #region Method
        //标记要删除的批注和名称属性
        private void MarkDeleteNoteAndAttr(string camname)
        {
            // Adds each note whose cut-down name equals camname to _deleteAnns. It neither selects
            // nor deletes anything, and annotations that are not notes are skipped only after
            // their names have been cut.
            Annotation swAnno;
            int annoType;
            for (swAnno = (SolidWorks.Interop.sldworks.Annotation)_document.GetFirstAnnotation2();
                    swAnno != null; swAnno = swAnno.GetNext3())
            {
                string camAttrname = swAnno.GetName();
                // Strips the "(n)" suffix added when the note was named. Every annotation name is
                // expected to contain "(".
                int index = camAttrname.LastIndexOf("(");
                camAttrname = camAttrname.Substring(0, index);
                annoType = swAnno.GetType();
                if (annoType == (int)swAnnotationType_e.swNote)
                {
                    bool isDelete = false;
                    // Also drops a trailing ".auto" or ".tmp" so both kinds of note match the
                    // plain attribute name.
                    camAttrname = System.IO.Path.GetFileNameWithoutExtension(camAttrname);
                    // For a note "Punch(2).auto", the cut at the last "(" already gives "Punch",
                    // and GetFileNameWithoutExtension leaves it as is. So camname "Punch" matches
                    // every note of that tool, whatever its number.
                    if (camAttrname == camname)
                    {
                        isDelete = true;
                    }

                    if (isDelete)
                    {
                        _deleteAnns.Add(swAnno);
                    }

                }
            }
        }
        /// <summary>
        /// 标记要删除的批注和名称属性
        /// </summary>
        public void MarkDeleteNoteAndAttr()
        {
            // Skipped while this class is making its own selection, so its own Select3 calls below
            // do not re-enter.
            if (!_stopSelectEvent)
            {
                // Starts from empty pending lists, so only the current selection is marked.
                ReInit();
                // Selection indices start at 1 and run up to the count, so every selected object
                // is visited. Each one can add a note, a name and a feature to the pending lists.
                SelectionMgr selMgr = _document.ISelectionManager;
                Feature selfeat = null;
                Attribute swAtt;
                int selObjCount = selMgr.GetSelectedObjectCount2(-1);
                for (int i = 1; i <= selObjCount; i++)
                {
                    int selType = selMgr.GetSelectedObjectType3(i, -1);
                    Annotation swAnno = null;
                    Feature feat = null;
                    string camName = null;
                    Attribute attName = null;
                    Attribute attNameshz = null;
                    switch ((swSelectType_e)selType)
                    {
                        // A picked hole or forming feature adds only its attribute name, which
                        // later lets DeleteSpecificNoteAndAttr drop its tool body. Its note and
                        // attribute are not marked in this case.
                        case swSelectType_e.swSelBODYFEATURES:
                            {
                                selfeat = selMgr.GetSelectedObject6(i, -1) as Feature;
                                camName = GetPRIRALIAAttributeName(selfeat);
                                break;
                            }
                        // A picked attribute in the tree adds its own name, its note and itself,
                        // so a later delete takes all three along with the body stored under that
                        // name.
                        case swSelectType_e.swSelATTRIBUTES:
                            {
                                selfeat = selMgr.GetSelectedObject6(i, -1) as Feature;
                                attNameshz = selfeat.GetSpecificFeature2() as Attribute;
                                feat = selfeat;
                                if (selfeat != null)
                                {
                                    camName = selfeat.Name;
                                    swAnno = GetSpecificNote(camName);
                                }
                                break;
                            }
                        case swSelectType_e.swSelNOTES:
                            {
                                // A note is resolved back to its feature only when it is the sole
                                // selection.
                                if (selObjCount == 1)
                                {
                                    Note swNote = selMgr.GetSelectedObject6(i, -1) as Note;
                                    if (swNote != null)
                                    {
                                        camName = swNote.GetName();
                                        camName = System.IO.Path.GetFileNameWithoutExtension(camName);
                                        feat = ((PartDoc)_document).FeatureByName(camName) as Feature;
                                    }
                                }
                                break;
                            }
                        // A picked face stands for the feature that owns it. That feature's
                        // attribute name and note are marked, but no attribute feature, so
                        // _deleteAtts gets nothing from a face.
                        case swSelectType_e.swSelFACES:
                            {
                                Face2 selFace = selMgr.GetSelectedObject6(i, -1) as Face2;
                                selfeat = (Feature)selFace.GetFeature();
                                camName = GetPRIRALIAAttributeName(selfeat);
                                if (camName != null)
                                {
                                    swAnno = GetSpecificNote(camName);
                                }
                                break;
                            }
                    }
                    // The three lists are filled independently. A face on a feature without an
                    // attribute adds nothing, and a note picked together with other objects adds
                    // nothing either.
                    if (swAnno != null)
                    {
                        _deleteAnns.Add(swAnno);
                    }
                    if (camName != null)
                    {
                        _deleteCamName.Add(camName);
                    }
                    if (feat != null)
                    {
                        _deleteAtts.Add(feat);
                    }
                }
                foreach (Annotation anno in _deleteAnns)
                {
                    // Notes and the features below are appended, so they end up selected together
                    // with what the user selected.
                    anno.Select3(true, null);

                }
                foreach (SolidWorks.Interop.sldworks.Feature swatt in _deleteAtts)
                {
                    swatt.Select(true);

                }
            }
        }
        /// <summary>
        /// Renames the note found under oldName and moves its body to newName in _assignedTools.
        /// When no note matches, neither changes, and newName is used exactly as given.
        /// </summary>
        public void UpdatePRIRALIANoteName(string oldName, string newName)
        {

            Annotation noteAnn = this.GetSpecificNote(oldName);
            if (noteAnn != null)
            {
                noteAnn.SetName(newName);
                Body2 body;
                // Keeps the same body under the new name, so the tool map stays keyed by the
                // current note name.
                if (_assignedTools.TryGetValue(oldName, out body))
                {
                    _assignedTools.Remove(oldName);
                    _assignedTools.Add(newName, body);
                }
            }
        }
        //高亮度选择FCPF批注
        public void DynamicHighlightPRIRALIANote()
        {
            SelectionMgr selMgr = _document.ISelectionManager;
            int selType = selMgr.GetSelectedObjectType3(-1, -1);
            _highlight = false;
            Annotation specNote;
            switch ((swSelectType_e)selType)
            {
                case swSelectType_e.swSelATTRIBUTES:
                    {
                        Feature selfeat = selMgr.GetSelectedObject6(-1, -1) as Feature;
                        if (selfeat != null)
                        {
                            specNote = GetSpecificNote(selfeat.Name);
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Chooses the face that dynamic placement aligns to, by the kind of the last selected
        /// object: a face as is, a hole or forming feature by its first face, and an edge by an
        /// adjacent face. Any other kind clears it.
        /// </summary>
        public void GetDynamicHighlightInfo()
        {
            SelectionMgr selMgr = _document.ISelectionManager;
            int selType = selMgr.GetSelectedObjectType3(-1, -1);
            Feature selfeat;

            switch ((swSelectType_e)selType)
            {
                case swSelectType_e.swSelFACES:
                    {
                        // A face of any feature is kept. MatchToolToFace later swaps it for the
                        // located face when its feature is a hole or forming feature that has one.
                        _dymSelFace = selMgr.GetSelectedObject6(-1, -1) as Face2;
                        break;
                    }
                case swSelectType_e.swSelBODYFEATURES:
                    {
                         selfeat  = selMgr.GetSelectedObject6(-1, -1) as Feature;
                        string feattype = selfeat.GetTypeName2();
                        // Only hole-wizard and forming-tool features give a face to align the tool
                        // with; anything else clears the face.
                        if((feattype!="FormToolInstance")&&(feattype!="HoleWzd"))
                        {
                            _dymSelFace = null;
                        }
                        else
                        {
                            // The feature's first face stands in for the feature. MatchToolToFace
                            // resolves it to the located face, so which face comes first matters
                            // only when the feature has no located face.
                            Array faceArray = selfeat.GetFaces() as Array;
                            _dymSelFace = faceArray.GetValue(0) as Face2;
                        }
                        break;
                    }
                case swSelectType_e.swSelEDGES:
                    {
                        // When the edge does not report two adjacent faces, the block is skipped
                        // and _dymSelFace keeps whatever the previous call stored.
                        IEdge thisEdge = selMgr.GetSelectedObject6(-1, -1) as IEdge;
                        Array facesArr = thisEdge.GetTwoAdjacentFaces2() as Array;
                        if (facesArr != null && facesArr.Length > 1)
                        {
                            // When neither adjacent face belongs to a hole or forming feature, the
                            // last face checked stays selected.
                            for (int i = 0; i < facesArr.Length; i++)
                            {
                                _dymSelFace = facesArr.GetValue(i) as Face2;
                                selfeat = _dymSelFace.GetFeature() as Feature;
                                string feattype = selfeat.GetTypeName2();
                                if ((feattype == "FormToolInstance") || (feattype == "HoleWzd"))
                                {
                                    break;
                                }

                            }
                        }

                        break;
                    }
                // Vertices, notes, attributes and all other kinds clear the face, so the next
                // dynamic transform is translation only.
                default:
                        _dymSelFace = null;
                    break;

            }
        }
        //高亮度选择FCPF批注
        public void SelectPRIRALIANote()
        {
            SelectionMgr selMgr = _document.ISelectionManager;
            int selType = selMgr.GetSelectedObjectType3(-1, -1);
            Feature selfeat;
            Annotation specNote;
            SelectData selData;
            switch ((swSelectType_e)selType)
            {
                // Only an attribute pick adds its note to the selection. Every other kind of
                // selection leaves the selection as it is.
                case swSelectType_e.swSelATTRIBUTES:
                    {
                        selfeat = selMgr.GetSelectedObject6(-1, -1) as Feature;
                        if (selfeat != null)
                        {
                            specNote = GetSpecificNote(selfeat.Name);
                            if (specNote != null)
                            {
                                // The flag stays set only around Select3, so the selection event
                                // raised by the note is ignored.
                                _stopSelectEvent = true;
                                selData = selMgr.CreateSelectData();
                                specNote.Select3(true, selData);
                                _stopSelectEvent = false;
                            }
                        }
                        break;
                    }
            }
        }
        //选择该特征对应的批注和相应的工具
        public void SelectPRIRALIAAtts()
        {
            // Mirrors one kind of pick into its partner. A picked note adds its attribute feature
            // to the selection, and a picked attribute redisplays its tool body.
            if (!_stopSelectEvent)
            {
                SelectionMgr selMgr = _document.ISelectionManager;
                int selObjCount = selMgr.GetSelectedObjectCount2(-1);
                for (int i = 1; i <= selObjCount; i++)
                {
                    // Each selected object is checked by index, so a multiple selection can add
                    // several partners in one call.
                    int selType = selMgr.GetSelectedObjectType3(i, -1);
                    switch ((swSelectType_e)selType)
                    {
                        case swSelectType_e.swSelNOTES:
                            {
                                Note swNote = selMgr.GetSelectedObject6(i, -1) as Note;
                                if (swNote != null)
                                {
                                    // The note is named after the attribute instance, and the
                                    // attribute feature carries that same name, so FeatureByName
                                    // finds the attribute from the note's name.
                                    Feature selfeat = ((PartDoc)_document).FeatureByName(swNote.GetName()) as Feature;
                                    // The note of an automatic tool has ".auto" or ".tmp" after the feature's name.
                                    if (selfeat == null)
                                        selfeat = ((PartDoc)_document).FeatureByName(System.IO.Path.GetFileNameWithoutExtension(swNote.GetName())) as Feature;
                                    if (selfeat != null)
                                    {
                                        _stopSelectEvent = true;
                                        // Appending keeps the note selected while its attribute
                                        // joins it. The flag makes this method ignore any
                                        // selection event raised by Select2.
                                        selfeat.Select2(true, -1);
                                        _stopSelectEvent = false;
                                    }
                                }
                                break;
                            }
                        case swSelectType_e.swSelATTRIBUTES:
                            {
                                Feature selfeat = selMgr.GetSelectedObject6(i, -1) as Feature;
                                if (selfeat != null)
                                {
                                    // The attribute's name is also its key in _assignedTools, so
                                    // the body drawn is the one stored for this attribute.
                                    HighlightSelectTool(selfeat.Name);
                                }
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Same walk as SelectPRIRALIAAtts, except that a picked attribute adds its note to the
        /// selection instead of redisplaying the body, so the note and the attribute end up
        /// selected together.
        /// </summary>
        public void SelectPRIRALIAAttsAndNote()
        {
            if (!_stopSelectEvent)
            {
                SelectionMgr selMgr = _document.ISelectionManager;
                int selObjCount = selMgr.GetSelectedObjectCount2(-1);
                for (int i = 1; i <= selObjCount; i++)
                {
                    int selType = selMgr.GetSelectedObjectType3(i, -1);
                    switch ((swSelectType_e)selType)
                    {
                        case swSelectType_e.swSelNOTES:
                            {
                                Note swNote = selMgr.GetSelectedObject6(i, -1) as Note;
                                if (swNote != null)
                                {
                                    Feature selfeat = ((PartDoc)_document).FeatureByName(swNote.GetName()) as Feature;
                                    // The note of an automatic tool has ".auto" or ".tmp" after the feature's name.
                                    if (selfeat == null)
                                        selfeat = ((PartDoc)_document).FeatureByName(System.IO.Path.GetFileNameWithoutExtension(swNote.GetName())) as Feature;
                                    if (selfeat != null)
                                    {
                                        _stopSelectEvent = true;
                                        selfeat.Select2(true, -1);
                                        _stopSelectEvent = false;
                                    }
                                }
                                break;
                            }
                        case swSelectType_e.swSelATTRIBUTES:
                            {
                                Feature selfeat = selMgr.GetSelectedObject6(i, -1) as Feature;
                                if (selfeat != null)
                                {
                                    Annotation specNote = GetSpecificNote(selfeat.Name);
                                    if (specNote != null)
                                    {
                                        _stopSelectEvent = true;
                                        specNote.Select3(true, null);
                                        _stopSelectEvent = false;
                                    }
                                }
                                break;
                            }
                    }
                }
            }
        }
        //保存指定的工具
        public void SaveToolBody(Body2 insertedTool)
        {
            // Uses the name saved by the last attribute creation, so call this only after an
            // assignment. Adding the same name twice throws.
            _assignedTools.Add(_camAttrbute, insertedTool);

        }
        //显示指定的工具
        public void DisplayToolBody(Body2 tempTool, bool xor)
        {
            // In xor mode the body is drawn as a wireframe XOR, with no shading or transparency.
            if (!xor)
            {
                // Draws the body as a shaded temporary body with colour value 255, the same value
                // HighlightSelectTool and the two-argument InsertToolatFeature pass.
                tempTool.Display3(_document, 255, (int)(swTempBodySelectOptions_e.swTempBodySelectOptionNone));
                SetBodyTransparent(tempTool);
            }
            else
                tempTool.DisplayWireFrameXOR(_document, 255);
        }
        //更新显示工具，只显示需要显示的工具，其余隐藏
        public void UpdateDisplayedToolBody(string tempName)
        {
            // Redisplays every stored body, not only the matching ones, with one redraw per key.
            // Each key also costs a walk of the feature list to read its tool name.
            ModelView view;
            string sptname;
            foreach (string key in _assignedTools.Keys)
            {
                view = _document.ActiveView as ModelView;
                // Graphics updates are held back while each body is redisplayed and restored
                // before the redraw, so every key gets its own redraw.
                view.EnableGraphicsUpdate = false;
                // The colour is chosen by the tool name stored in the attribute, not by the key.
                // Several assignments of one tool therefore all take the first value.
                sptname = GetSPToolNamefromCamAttributName(key);
                // Only tools whose stored tool name equals tempName get the first colour argument;
                // all others get the second.
                if (sptname == tempName)
                {
                    _assignedTools[key].Display3(_document, 255, (int)(swTempBodySelectOptions_e.swTempBodySelectOptionNone));
                }
                else
                {
                    _assignedTools[key].Display3(_document, 256, (int)(swTempBodySelectOptions_e.swTempBodySelectOptionNone));
                }

                SetBodyTransparent(_assignedTools[key]);
                view.EnableGraphicsUpdate = true;
                _document.GraphicsRedraw2();
            }
        }
        // 创建刀具实体
        public Body2 CreateToolBody(TShape toolShape)
        {
            // Builds a flat sheet body in the XY plane at z = 0. Each shape of the outline becomes
            // a trimmed curve, loops are parted by null entries, and the sheet is trimmed from a
            // planar surface with them.
            Modeler swModeler = _iSwApp.GetModeler() as Modeler;
            List<Curve> trimedCurve = new List<Curve>();
            int loopIndex = 0;
            for (int k = 0; k < toolShape.Shapes.Count; k++)
            {
                // Each shape is tried as all three types. A shape of another type matches none and
                // adds no curve, though its index still counts toward loop starts.
                TLine line = toolShape.Shapes[k] as TLine;
                TCircle circle = toolShape.Shapes[k] as TCircle;
                TArc arc = toolShape.Shapes[k] as TArc;
                // LoopIndexs holds the shape indices where each loop begins. A null in the curve
                // list separates the loops for CreateTrimmedSheet4.
                if (loopIndex < toolShape.LoopIndexs.Count && k == toolShape.LoopIndexs[loopIndex])
                {//new loop
                    loopIndex++;
                    if (k != 0)
                    {
                        trimedCurve.Add(null);
                    }
                }
                if (line != null)
                {
                    // Lines shorter than 0.00001 (0.01 mm) in both x and y are dropped, because a
                    // zero-length line cannot be made.
                    if (Math.Abs(line._startX - line._endX) <= 0.00001
                                    && Math.Abs(line._startY - line._endY) <= 0.00001)
                    {//两个点离得太近则繼續
                        continue;
                    }
                    // A line that can't be made stops the loop but keeps the curves gathered so
                    // far, whereas an arc that can't be made below returns null at once.
                    Curve lineCurve = CreatLine(swModeler, line._startX, line._startY, line._endX, line._endY);
                    if (lineCurve == null)
                    {
                        break;
                    }
                    trimedCurve.Add(lineCurve);//线
                }
                // The circle starts and ends at its rightmost point, the centre x plus the radius,
                // and always runs counter-clockwise.
                if (circle != null)
                {
                    // A full circle starts and ends at the same point.
                    trimedCurve.Add(CreateArc(swModeler, circle._centerX + circle._radius, circle._centerY, circle._centerX + circle._radius,
                        circle._centerY, circle._centerX, circle._centerY, circle._radius, true));
                }
                if (arc != null)
                {
                    // A negative sweep means clockwise.
                    Curve arcCurve = CreateArc(swModeler, arc.StartX, arc.StartY, arc.EndX, arc.EndY,
                        arc._centerX, arc._centerY, arc._radius, arc._sweepAngle >= 0);
                    if (arcCurve == null)
                    {
                        return null;
                    }
                    trimedCurve.Add(arcCurve);//弧
                }
            }

            // A group-circle tool gets a rectangle around its circles, so the sheet has an outer
            // boundary. The box is scaled by 1.2 about the origin, not about the box centre.
            if (toolShape.IsMultiplyCircle)//如果是组圆
            {
                trimedCurve.Add(null);
                double minX, minY, maxX, maxY;
                toolShape.GetAxisAlignedBox(out minX, out minY, out maxX, out maxY);
                // For a box from (2, 3) to (8, 9), the rectangle runs from (2.4, 3.6) to (9.6,
                // 10.8). A box away from the origin therefore moves as well as grows.
                double[] xs = { minX * 1.2, maxX * 1.2, maxX * 1.2, minX * 1.2 };
                double[] ys = { minY * 1.2, minY * 1.2, maxY * 1.2, maxY * 1.2 };
                for (int i = 0; i < 4; i++)
                {
                    // (i + 1) % 4 closes the rectangle: at i = 3 the side runs from the fourth
                    // corner back to the first.
                    Curve groupCircleLine = CreatLine(swModeler, xs[i], ys[i], xs[(i + 1) % 4], ys[(i + 1) % 4]);
                    if (groupCircleLine == null)
                    {
                        return null;
                    }
                    trimedCurve.Add(groupCircleLine);
                }
            }

            // If the outline gives no sheet, the default box-and-circle tool replaces it, so a body
            // is still produced. The sheet itself is the tool body.
            Surface planeSur = swModeler.CreatePlanarSurface2((Object)new double[3] { 0, 0, 0 }, (Object)new double[3] { 0, 0, 1 }, (Object)new double[3] { 1, 0, 0 }) as Surface;
            // The surface above passes through the origin with normal +Z and reference direction
            // +X, so the 2D outline coordinates are used as sheet coordinates as they are.
            Body2 tempTool = planeSur.CreateTrimmedSheet4((object)trimedCurve.ToArray(), true) as Body2;
            if (tempTool == null)
            {
                // CreateDefaultTool empties trimedCurve and refills it with its own box and
                // circle, so the outline's curves are dropped.
                tempTool = CreateDefaultTool(swModeler, toolShape, trimedCurve);
            }
            return tempTool;
        }
        /// <summary>
        /// Redisplays the body stored for an attribute name with the shaded colour and transparency
        /// used for new tools. A missing name or a null body does nothing.
        /// </summary>
        public void HighlightSelectTool(string toolName)
        {
            Body2 tool;
            if (_assignedTools.TryGetValue(toolName, out tool) && tool != null)
            {
                ModelView view = _document.ActiveView as ModelView;
                // Graphics updates are turned off while the body is redrawn and turned back on
                // before the single redraw, so the view changes once.
                view.EnableGraphicsUpdate = false;
                tool.Display3(_document, 255, (int)(swTempBodySelectOptions_e.swTempBodySelectOptionNone));
                SetBodyTransparent(tool);
                view.EnableGraphicsUpdate = true;
                _document.GraphicsRedraw2();
            }
        }
        public MathTransform GetToolBodyTransform()
        {
            // Identity placement: unit axes, origin at zero and scale 1. GetRotateTrans returns it
            // when the normal already points along +Z.
            MathUtility mathUtility = _iSwApp.GetMathUtility() as MathUtility;
            MathVector xAxis = mathUtility.CreateVector(new double[3] { 1, 0, 0 }) as MathVector;
            MathVector yAxis = mathUtility.CreateVector(new double[3] { 0, 1, 0 }) as MathVector;
            MathVector zAxis = mathUtility.CreateVector(new double[3] { 0, 0, 1 }) as MathVector;
            MathVector point = mathUtility.CreateVector(new double[3] { 0, 0, 0 }) as MathVector;
            // Identity axes at the origin with scale 1.
            return mathUtility.ComposeTransform(xAxis, yAxis, zAxis, point, 1);
        }
        public MathTransform GetToolBodyTransform(MathPoint wPoint)
        {
            MathUtility mathUtility = _iSwApp.GetMathUtility() as MathUtility;
            MathVector xAxis = mathUtility.CreateVector(new double[3] { 1, 0, 0 }) as MathVector;
            MathVector yAxis = mathUtility.CreateVector(new double[3] { 0, 1, 0 }) as MathVector;
            MathVector zAxis = mathUtility.CreateVector(new double[3] { 0, 0, 1 }) as MathVector;
            // Translation only; the tool keeps world orientation.
            MathVector point = wPoint.ConvertToVector() as MathVector;
            return mathUtility.ComposeTransform(xAxis, yAxis, zAxis, point, 1);
        }
        /// <summary>
        /// Uses the face stored by the last GetDynamicHighlightInfo call, so that call has to come
        /// first for the tool to turn with the face.
        /// </summary>
        public MathTransform DynamicGetToolBodyTransform(MathPoint wPoint)
        {
            return DynamicGetToolBodyTransform(wPoint, _dymSelFace);
        }
        public MathTransform DynamicGetToolBodyTransform(MathPoint wPoint, Face2 dymSelFace)
        {
            // With a face, the tool is both rotated to the face normal and moved. Without one, it
            // is only moved to the point.
            if (dymSelFace != null)
            {
                return MatchToolToFace(dymSelFace, wPoint);
            }
            return GetToolBodyTransform(wPoint);
        }
        /// <summary>
        /// Expects featName to name an existing feature. The result is true only for a forming-tool
        /// instance, and false for holes and all other types.
        /// </summary>
        public bool IsFormingToolFeature(string featName)
        {
            PartDoc doc = (PartDoc)_document;
            Feature myFeature = (Feature)doc.FeatureByName(featName);
            string type = myFeature.GetTypeName2();
            if (type != "FormToolInstance")
            {
                return false;
            }
            return true;
        }
        //获取成形特征的自动定位点
        private double[] GetAutoAssignPoint(SelectionMgr selMgr, Feature feature)
        {
            // Finds where a forming feature's note should point: an edge between the feature and a
            // neighbouring face, and on that edge the point nearest the model origin.
            if (feature == null)
            {
                return null;
            }
            string type = feature.GetTypeName2();
            // Holes and every other type get null. Both callers check for a forming feature before
            // they index the result.
            if (type != "FormToolInstance")
            {
                return null;
            }
            // pos keeps {0, 0, 0} when no edge qualifies, so the selection point, and with it the
            // note, then falls on the model origin.
            double[] pos = new double[3];
            double[] norm = new double[3];
            Edge locEdge = null;
            Array facesArr = feature.GetFaces() as Array;
            int faceCount = feature.GetFaceCount();
            for (int i = 0; i < faceCount; i++)
            {
                Face2 item = facesArr.GetValue(i) as Face2;
                Array edgeArray = item.GetEdges() as Array;
                int edgecount = edgeArray.Length;
                for (int j = 0; j < edgecount; ++j)
                {
                    Edge edge = edgeArray.GetValue(j) as Edge;
                    Array adjFaces = edge.GetTwoAdjacentFaces2() as Array;
                    Feature adjFeat = null;
                    Face2 adjFace = null;
                    if (adjFaces != null && adjFaces.Length > 1)
                    {
                        for (int k = 0; k < adjFaces.Length; ++k)
                        {
                            adjFace = adjFaces.GetValue(k) as Face2;
                            adjFeat = adjFace.GetFeature() as Feature;
                            string adjFeatType = adjFeat.GetTypeName2();
                            // Both faces of each edge are checked, including the one on the
                            // forming feature itself, which the type test skips.
                            if (adjFeatType != "FormToolInstance")
                            {
                                norm = adjFace.Normal as double[];
                                // An edge qualifies when the neighbouring non-forming face has a
                                // normal with any component above 0.001. Later qualifying edges
                                // overwrite earlier ones.
                                if ((norm[0] > 0.001) || (norm[1] > 0.001) || (norm[2] > 0.001))
                                {
                                    // A neighbour with normal (0, 0, 1) qualifies. One with (0, 0,
                                    // -1) or (-1, 0, 0) does not, since only components above
                                    // 0.001 count.
                                    locEdge = edge;
                                }
                            }
                        }
                    }
                }
            }
            if (locEdge != null)
            {
                // The point on that edge closest to the model origin becomes the note anchor.
                pos = locEdge.GetClosestPointOn(0, 0, 0) as double[];
            }
            return pos;
        }
        public void DeleteMultipleNote(string itemName)
        {
            // Does nothing unless something was marked first. It deletes at most one note: the
            // first whose full name, or name without extension, equals itemName.
            if (_deleteAnns.Count > 0)
            {
                Annotation anno = _document.GetFirstAnnotation2() as Annotation;
                for (; anno != null; anno = anno.GetNext3())
                {
                    string annoName = anno.GetName();
                    int annoType = anno.GetType();
                    if (annoType == (int)swAnnotationType_e.swNote)
                    {
                        // Each note is tested first exactly and then without its extension. The
                        // first note matching either way ends the search, in annotation order.
                        if (annoName == itemName)
                        {
                            break;
                        }
                        annoName = System.IO.Path.GetFileNameWithoutExtension(annoName);
                        if (annoName == itemName)
                        {
                            break;
                        }
                    }
                }
                // Raised around the select and delete so the resulting selection events are
                // ignored.
                _stopSelectEvent = true;
                // When no note matches, nothing is selected or deleted, but the marks are still
                // cleared below.
                if (anno != null)
                {
                    anno.Select3(true, null);
                    _document.Extension.DeleteSelection2((int)swDeleteSelectionOptions_e.swDelete_Children);
                }
                _stopSelectEvent = false;
                _deleteAnns.Clear();
            }
        }
        /// <summary>
        /// Fallback sheet, used when the outline itself gives none: the outline's bounding
        /// rectangle as one loop, with a circle around it as a second loop.
        /// </summary>
        private Body2 CreateDefaultTool(Modeler swModeler, TShape toolShape, List<Curve> trimedCurve)
        {
            Surface planeSur = swModeler.CreatePlanarSurface2((Object)new double[3] { 0, 0, 0 }, (Object)new double[3] { 0, 0, 1 }, (Object)new double[3] { 1, 0, 0 }) as Surface;
            // trimedCurve is cleared and refilled, so the caller sees exactly the curves used for
            // the sheet.
            trimedCurve.Clear();
            double startx = 0, starty = 0, endx = 0, endy = 0;
            // The box comes back as minimum x, minimum y, maximum x and maximum y. These become
            // the corners of the rectangle drawn below.
            toolShape.GetAxisAlignedBox(out startx, out starty, out endx, out endy);

            // cenx takes the midpoint of the y range and ceny the midpoint of the x range. The arc
            // calls below pass them in that order.
            double cenx = (starty + endy) / 2;
            double ceny = (startx + endx) / 2;
            // The radius is 1.2 times half the box diagonal. For a box from (0,0) to (10,20), the
            // diagonal is √500 ≈ 22.36 and the radius is ≈ 13.42.
            double radius = 1.2*Math.Sqrt((endx - startx) * (endx - startx) + (endy - starty) * (endy - starty)) / 2;
            // Creat default shape
            Curve lineCurve = CreatLine(swModeler, startx, starty, endx, starty);
            // Any side that can't be made returns null from the whole method, so no sheet is
            // attempted.
            if (lineCurve==null) return null;
            trimedCurve.Add(lineCurve);
            lineCurve = CreatLine(swModeler, endx, starty, endx, endy);
            if (lineCurve == null) return null;
            trimedCurve.Add(lineCurve);
            lineCurve = CreatLine(swModeler, endx, endy, startx, endy);
            if (lineCurve == null) return null;
            trimedCurve.Add(lineCurve);
            lineCurve = CreatLine(swModeler, startx, endy, startx, starty);
            if (lineCurve == null) return null;
            trimedCurve.Add(lineCurve);
            // For the box (0,0)–(10,20), ceny = 5 and cenx = 10, so the circle is centred at (5,
            // 10), the box centre, and starts at about (18.42, 10). It lies wholly outside the
            // rectangle, since its radius exceeds half the diagonal.
            Curve arcCurve = CreateArc(swModeler, ceny + radius, cenx, ceny + radius, cenx, ceny, cenx, radius, true);
            // The null entry separates the rectangle loop from the arc loop in the curve list
            // passed to CreateTrimmedSheet4.
            trimedCurve.Add(null);
            trimedCurve.Add(arcCurve);

            return planeSur.CreateTrimmedSheet4((object)trimedCurve.ToArray(), true) as Body2;
        }

        /// <summary>
        /// Builds the full circle about the centre, with the axis sign choosing the direction, then
        /// trims it between the two points. Both points are therefore expected to lie on that
        /// circle.
        /// </summary>
        private Curve CreateArc(Modeler swModeler, double startX, double startY, double endX, double endY, double centerX, double centerY,
            double radius, bool ccw)
        {
            Curve arcCurve = null;
            // The sense of the arc is chosen by the axis sign: +Z for counter-clockwise, -Z for
            // clockwise.
            if (ccw)
            {
                arcCurve = swModeler.CreateArc((object)new double[3] { centerX, centerY, 0.0 }, (object)new double[3]
                                                                                                        {
                                                                                                            0.0, 0.0, 1.0
                                                                                                        }, radius,
                                              (Object)new double[]
                                                        {startX, startY, 0.0},
                                              (Object)new double[]
                                                        {endX, endY, 0.0}) as Curve;
            }
            else
            {
                arcCurve = swModeler.CreateArc((object)new double[3] { centerX, centerY, 0.0 }, (object)new double[3] { 0.0, 0.0, -1.0 }, radius,
                                              (Object)new double[]
                                                        {startX, startY, 0.0},
                                              (Object)new double[]
                                                        {endX, endY, 0.0}) as Curve;
            }
            if (arcCurve==null) return null;
            // Trims the full circle down to the start and end points given.
            arcCurve = arcCurve.CreateTrimmedCurve2(startX, startY, 0.0, endX, endY, 0.0);
            return arcCurve;
        }
        private Curve CreatLine(Modeler swModeler, double startX, double startY, double endX, double endY)
        {
            // Start and end must differ. A zero length gives a NaN direction.
            double dist = (Math.Sqrt((endX - startX) * (endX - startX) + (endY - startY) * (endY - startY)));
            // From (0, 0) to (3, 4), dist is 5 and the direction is (0.6, 0.8). The unbounded line
            // along that direction is then cut to the two points.
            Curve lineCurve = swModeler.CreateLine((Object)new double[3] { startX, startY, 0.0 },
                (object)new double[3] { (endX - startX) / dist, (endY - startY) / dist, 0.0 }) as Curve;
            if (lineCurve == null) return null;
            lineCurve = lineCurve.CreateTrimmedCurve2(startX, startY, 0.0, endX, endY, 0.0);
            return lineCurve;
        }
        //从文档中提取刀具实体
        public void GetToolBodysfromDoc()
        {
            // Rebuilt from scratch, so stale bodies from earlier calls are dropped.
            _assignedTools.Clear();
            string type;
            FeatureManager pFeatMgr = _document.FeatureManager;
            Array myFeats = pFeatMgr.GetFeatures(true) as Array;
            if (myFeats == null)
            {
                return;
            }
            for (int i = 0; i < myFeats.Length; ++i)
            {
                IFeature feat = myFeats.GetValue(i) as IFeature;
                if (feat != null)
                {
                    type = feat.GetTypeName2();

                    // Only hole-wizard and forming features are searched. The first attribute of
                    // each, if it holds a non-empty SPToolShape, rebuilds that feature's body.
                    if ((type == "FormToolInstance") || (type == "HoleWzd"))
                    {
                        Parameter targetAttrShape = this.GetFCPFCAMAttributeSPName(feat, "SPToolShape");
                        if (targetAttrShape != null)
                        {
                            string shapeValue = targetAttrShape.GetStringValue();
                            if ((shapeValue != null) && (shapeValue != ""))
                            {
                                // Keyed by the attribute instance name, which notes and every
                                // later lookup also use. Add throws if the same name is met twice.
                                string name = GetPRIRALIAAttributeName(feat);
                                // The shape string is interpreted with a 0.001 scale, which
                                // matches millimetre values in a model that works in metres.
                                double scale = 0.001;
                                Body2 body = CreateToolBody(new TShape(scale, "SP", 0, 0, 0, shapeValue));
                                if (body != null)
                                {
                                    // Colour value 256 is passed, the same value
                                    // UpdateDisplayedToolBody gives tools that don't match. A body
                                    // whose feature has no located face still goes into the map
                                    // but is not shown.
                                    InsertToolatFeature((Feature)feat, body, 256);
                                    _assignedTools.Add(name, body);
                                }
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Unlike GetPRIRALIAAttribute, this looks at every Attribute sub-feature of each hole or
        /// forming feature. It keeps those holding an SPToolShape parameter, even an empty one.
        /// </summary>
        private List<string> GetPRIRALIAAttributeNames()
        {
            List<string> names = new List<string>();
            string type;
            FeatureManager pFeatMgr = _document.FeatureManager;
            Array myFeats = pFeatMgr.GetFeatures(true) as Array;
            if (myFeats == null)
            {
                return names;
            }
            for (int i = 0; i < myFeats.Length; ++i)
            {
                IFeature feat = myFeats.GetValue(i) as IFeature;
                if (feat != null)
                {
                    type = feat.GetTypeName2();
                    if ((type == "FormToolInstance") || (type == "HoleWzd"))
                    {
                        for (Feature swSubFeat = feat.GetFirstSubFeature() as Feature;
                             swSubFeat != null;
                             swSubFeat = swSubFeat.GetNextSubFeature() as Feature)
                        {
                            string subFeatName = swSubFeat.GetTypeName2();
                            if (subFeatName == "Attribute")
                            {
                                Attribute attr = swSubFeat.GetSpecificFeature2() as Attribute;
                                // Only attributes carrying an "SPToolShape" parameter count as
                                // tool attributes.
                                Parameter toolShape = attr.GetParameter("SPToolShape") as Parameter;
                                if (toolShape != null)
                                {
                                    string shapeValue = toolShape.GetStringValue();
                                    string camName = attr.GetName();
                                    names.Add(camName);
                                }
                            }
                        }
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// Walks the feature list from FirstFeature and reads only the first attribute of each hole
        /// or forming feature. It returns null when no attribute has the name.
        /// </summary>
        private string GetSPToolNamefromCamAttributName(string camName)
        {
            string type;
            IFeature pFeat = _document.FirstFeature() as IFeature;
            for (; pFeat != null; pFeat = pFeat.GetNextFeature() as IFeature)
            {
                type = pFeat.GetTypeName2();
                if ((type == "FormToolInstance") || (type == "HoleWzd"))
                {
                    Attribute camAttribute = this.GetPRIRALIAAttribute(pFeat);
                    if (camAttribute != null)
                    {
                        if (camAttribute.GetName() == camName)
                        {
                            // Returns the tool name of the first feature whose attribute name
                            // matches. That attribute lacking "SPToolName" gives null even if a
                            // later feature matches.
                            Parameter targetAttrName = this.GetFCPFCAMAttributeSPName(camAttribute, "SPToolName");
                            if (targetAttrName != null)
                            {
                                return targetAttrName.GetStringValue();
                            }
                            return null;
                        }

                    }
                }
            }
            return null;

        }
        //将刀具插入到指定的特征处
        private void InsertToolatFeature(Feature feature, Body2 toolBody)
        {
            // Aligns with the feature's first face, whereas the three-argument overload uses the
            // located face. The transform is applied to the body itself.
            Array facesArr = feature.GetFaces() as Array;
            Face2 selitem = facesArr.GetValue(0) as Face2;
            MathTransform mathTransform = this.MatchToolToFeature(feature, selitem, feature.GetTypeName2());
            toolBody.ApplyTransform(mathTransform);
            toolBody.Display3(_document, 255, (int)(swTempBodySelectOptions_e.swTempBodySelectOptionNone));
            SetBodyTransparent(toolBody);
        }
        private void InsertToolatFeature(Feature feature, Body2 toolBody, int color)
        {
            // When no located face or transform is found, the body is left unplaced and
            // undisplayed.
            MathTransform mathTransform = this.MatchToolToFeature(feature, feature.GetTypeName2());
            if (mathTransform != null)
            {
                // ApplyTransform changes the body itself, so placing the same body twice moves it
                // twice.
                toolBody.ApplyTransform(mathTransform);
                toolBody.Display3(_document, color, (int)(swTempBodySelectOptions_e.swTempBodySelectOptionNone));
                SetBodyTransparent(toolBody);
            }
        }
        private void SetBodyTransparent(Body2 body)
        {
            // Bodies that report no material values are left as they are. For the others, only the
            // entry at index 7 changes before the array is written back.
            double[] bodyPro = body.MaterialPropertyValues2 as double[];
            if (bodyPro == null) return;
            // 透明度
            bodyPro[7] = 0.8;
            body.MaterialPropertyValues2 = (Object)bodyPro;
        }
        //获取长度单位比例
        private double GetLengUnitsRatio()
        {
            swLengthUnit_e units = (swLengthUnit_e)_document.LengthUnit;
            // Units other than mm, inch and metre get the same ratio as inches.
            double ratio = 0.000039370078740157485;
            switch (units)
            {
                case swLengthUnit_e.swMM:
                    {
                        ratio = 0.001;
                        break;
                    }
                case swLengthUnit_e.swINCHES:
                    {
                        ratio = 0.000039370078740157485;
                        break;
                    }
                case swLengthUnit_e.swMETER:
                    {
                        ratio = 1.0;
                        break;
                    }
            }
            return ratio;
        }
        //获取板材的厚度
        private double GetThicknessOfSheetMetal()
        {
            // Returns the thickness of the first SheetMetal feature found in the list.
            FeatureManager pFeatMgr = _document.FeatureManager;
            Array myFeats = pFeatMgr.GetFeatures(true) as Array;
            if (myFeats == null)
            {
                // Falls back to 0.002 when the part has no feature list or no sheet-metal feature.
                return 0.002;
            }
            string type;
            for (int i = 0; i < myFeats.Length; ++i)
            {
                Feature feat = myFeats.GetValue(i) as Feature;
                if (feat != null)
                {
                    type = feat.GetTypeName2();

                    if (type == "SheetMetal")
                    {
                        ISheetMetalFeatureData sheetMetal = feat.GetDefinition() as ISheetMetalFeatureData;
                        return sheetMetal.Thickness;
                    }
                }
            }
            return 0.002;
        }
        //将刀具坐标系和特征对齐
        private MathTransform MatchToolToFeature(Feature feature, Face2 selFace, string featType)
        {
            // For callers that don't need the punch point's sketch coordinates.
            double[] pos;
            return MatchToolToFeature(feature, selFace, featType, out pos);
        }

        //将刀具坐标系和特征对齐
        /// <param name="feature">变换的目标特征，孔特征或者成型特征</param>
        /// <param name="selFace">变换的目标面，目标特征的默认定位面，可能要对面进行反方向</param>
        /// <param name="featType">变换的目标特征类型，孔和成形特征</param>
        /// <param name="pos">返回刀具落刀的坐标</param>
        private MathTransform MatchToolToFeature(Feature feature, Face2 selFace, string featType, out double[] pos)
        {
            // pos is always set, so callers may read it even when null is returned.
            pos = new double[3];
            List<MathPoint> points = new List<MathPoint>();

            List<double[]> targetPoints = new List<double[]>();
            foreach (MathPoint p in points)
            {
                double[] coord = p.ArrayData as double[];
                targetPoints.Add(coord);

            }
            // Without a sketch nothing can be placed, so null comes back and pos stays {0, 0, 0}.
            ISketch sketch = GetHoleAndFormSketch(feature, featType);
            if (sketch == null)
            {
                return null;
            }
            // The normal is the located face's own. When that face reports a zero normal, the
            // first feature face with a non-zero one is used instead.
            double[] norm = this.GetNormal(feature, selFace);

            // pos receives the punch point in sketch coordinates, while sketchPoint holds the same
            // point in model space.
            MathPoint sketchPoint = this.GetPunchPoint(sketch, out pos);


            double[] sketchPos = sketchPoint.ArrayData as double[];
            Surface sur = selFace.GetSurface() as Surface;
            // The punch point is projected onto the located face's surface to test whether it
            // already lies on that face.
            double[] closestPoint = sur.GetClosestPointOn(sketchPos[0], sketchPos[1], sketchPos[2]) as double[];
            // When the punch point lies on the face (within 0.001 on each axis), the normal is
            // reversed so the tool points away from the material.
            if ((Math.Abs(sketchPos[0] - closestPoint[0]) <= 0.001) &&
                (Math.Abs(sketchPos[1] - closestPoint[1]) <= 0.001) &&
                (Math.Abs(sketchPos[2] - closestPoint[2]) <= 0.001)
                )
            {
                norm[0] = -norm[0];
                norm[1] = -norm[1];
                norm[2] = -norm[2];
            }
            // GetRotateTrans gives a rotation that takes the tool's +Z to the normal. A normal of
            // (0, 0, 1) gives the identity.
            MathTransform mathTransform = GetRotateTrans(norm);
            // Rotation is applied first, then translation to the punch point.
            mathTransform = mathTransform.Multiply(GetTransformFromPoint(sketchPoint)) as MathTransform;

            return mathTransform;
        }
        /// <summary>
        /// Returns the model-space coordinates of every point in the sketch chosen by
        /// GetPointsAndFormSketch, and passes back through SelectRight whether that sketch was
        /// accepted.
        /// </summary>
        private List<double[]> GetPointsFromFeature(Feature feature, Face2 selFace, string featType, ref List<SketchPoint> list_sketchPt, ref bool SelectRight)
        {
            // 获取创建切刀的加工点
            List<MathPoint> points = new List<MathPoint>();

            List<double[]> targetPoints = new List<double[]>();

            // list_sketchPt receives the sketch points in the same order as the returned
            // coordinates. Callers pair them by index.
            points = GetPointsAndFormSketch(feature, featType, ref list_sketchPt, ref SelectRight);
            foreach (MathPoint p in points)
            {
                double[] coord = p.ArrayData as double[];
                targetPoints.Add(coord);

            }
            return targetPoints;
        }
        //从成形特征中获取草图
        private ISketch GetHoleAndFormSketch(Feature feature, string featType)
        {
            // Forming features use their first ProfileFeature sub-feature. A feature of any other
            // type gives null.
            string subfeatType;
            Feature swSubFeat = feature.GetFirstSubFeature() as Feature;
            ISketch sketch = null;
            for (; swSubFeat != null; swSubFeat = swSubFeat.GetNextSubFeature() as Feature)
            {
                subfeatType = swSubFeat.GetTypeName2();
                if ((featType == "FormToolInstance") && (subfeatType == "ProfileFeature"))
                {
                    sketch = swSubFeat.GetSpecificFeature2() as ISketch;
                    break;
                }
                // For hole-wizard features, the first sub-feature is taken as the sketch whatever
                // its type.
                if ((featType == "HoleWzd"))
                {
                    // The cast with as gives null when that sub-feature is not a sketch. The loop
                    // still stops there, so null comes back.
                    sketch = swSubFeat.GetSpecificFeature2() as ISketch;
                    break;
                }

            }
            return sketch;
        }
        //从成形特征中获取草图
        private List<MathPoint> GetPointsAndFormSketch(Feature feature, string featType, ref List<SketchPoint> list_sketchPt, ref bool SelectRight)
        {
            string subfeatType;
            Feature swSubFeat = feature.GetFirstSubFeature() as Feature;
            ISketch sketch = null;
            List<MathPoint> points = new List<MathPoint>();
            bool accepted = false;
            int numOfPoint = 0;
            bool isOnCurve = false;
            string newName;
            for (; swSubFeat != null; swSubFeat = swSubFeat.GetNextSubFeature() as Feature)
            {
                // isOnCurve is reset for every sub-feature. After the loop it therefore tells only
                // whether the last sub-feature seen was a face-based profile.
                isOnCurve = false;
                subfeatType = swSubFeat.GetTypeName2();
                if ((featType == "FormToolInstance") && (subfeatType == "ProfileFeature"))
                {
                    sketch = swSubFeat.GetSpecificFeature2() as ISketch;
                    int retType = 0;
                    // retType receives the selection type of what the sketch lies on, and that
                    // type decides acceptance below.
                    object entityRef = sketch.GetReferenceEntity(ref retType);
                    // A forming profile on a datum plane ends the search at once and is accepted.
                    if ((entityRef != null) && ((int)swSelectType_e.swSelDATUMPLANES == retType))
                    {
                        newName = swSubFeat.Name;

                        accepted = true;
                        ++numOfPoint;
                        break;
                    }
                    // Profiles on faces are counted; the loop goes on to find more.
                    if ((entityRef != null) && ((int)swSelectType_e.swSelFACES == retType) )
                    {
                        newName = swSubFeat.Name;
                        ++numOfPoint;
                        isOnCurve = true;
                    }

                }
                else if (featType == "HoleWzd")
                {
                    // Every hole sub-feature is taken as a sketch and tested. The first one lying
                    // on a face is accepted and ends the loop; otherwise the last one visited is
                    // kept.
                    sketch = swSubFeat.GetSpecificFeature2() as ISketch;
                    int retType = 0;
                    object entityRef = sketch.GetReferenceEntity(ref retType);
                    if ((entityRef != null) && ((int)swSelectType_e.swSelFACES == retType))
                    {
                        newName = swSubFeat.Name;

                        accepted = true;
                        break;
                    }
                }
            }
            // A forming feature placed on faces is accepted only when at least two face-referenced
            // profiles were seen.
            if(featType == "FormToolInstance")
            {
                if(isOnCurve)
                {
                    // Two face-based profiles give numOfPoint = 2 and accepted = true. A single
                    // one gives 1 and false.
                    if (numOfPoint < 2)
                    {
                        accepted = false;
                    }
                    else
                    {
                        accepted = true;
                    }
                }
            }
            // Reads points from the last sketch visited, so sketch must be non-null here.
            Array skeArray = sketch.GetSketchPoints2() as Array;
            int skepntCount = sketch.GetSketchPointsCount2();
            for (int i = 0; i < skepntCount; ++i)
            {

                SketchPoint skpnt = skeArray.GetValue(i) as SketchPoint;


                IMathUtility mathUtility = _iSwApp.GetMathUtility() as IMathUtility;
                IMathTransform transform = sketch.ModelToSketchTransform;
                // The inverse of ModelToSketchTransform maps sketch coordinates into model space.
                transform = transform.Inverse() as IMathTransform;
                MathPoint oriPoint = null;
                double[] skpos = new double[] { skpnt.X, skpnt.Y, skpnt.Z };
                oriPoint = mathUtility.CreatePoint(skpos) as MathPoint;
                oriPoint = oriPoint.MultiplyTransform(transform) as MathPoint;
                points.Add(oriPoint);

                list_sketchPt.Add(skpnt);
            }
            // A false result makes CreatAttribute place one note at the selection point instead of
            // one note per sketch point.
            SelectRight = accepted;
            return points;
        }
        private double[] GetNormal(Feature feature, Face2 selFace)
        {
            double[] norm = selFace.Normal as double[];

            Array facesArr = feature.GetFaces() as Array;
            int faceCount = feature.GetFaceCount();
            // A zero normal, as on non-planar faces, falls back to the first feature face with a
            // non-zero normal. If none has one, the last normal read is returned.
            if ((Math.Abs(norm[0]) <= 0.001) && (Math.Abs(norm[1]) <= 0.001) && (Math.Abs(norm[2]) <= 0.001))
            {
                for (int j = 0; j < faceCount; j++)
                {
                    Face2 item = facesArr.GetValue(j) as Face2;
                    norm = item.Normal as double[];

                    if ((Math.Abs(norm[0]) <= 0.001) && (Math.Abs(norm[1]) <= 0.001) && (Math.Abs(norm[2]) <= 0.001))
                    {
                        continue;
                    }

                    break;
                }
            }
            return norm;
        }
        //根据法向量计算变换矩阵
        private MathTransform GetRotateTrans(double[] norm)
        {
            // Builds a half turn (π) about the bisector of +Z and the normal, which carries +Z
            // onto the normal. In the (0, 0, -1) case and in the general case, norm is changed in
            // place, so the caller's array no longer holds the normal.
            IMathUtility mathUtility = _iSwApp.GetMathUtility() as IMathUtility;
            IMathPoint oriPoint = mathUtility.CreatePoint(new double[] { 0, 0, 0 }) as IMathPoint;
            MathTransform zTurnTransform = null;
            MathTransform rotateTransform = null;
            // Normal ≈ (0,0,-1): the bisector is undefined, so X is used as the axis and an extra
            // 180° turn about Z is applied.
            if (norm[2] + 1 < 1e-5)
            {
                norm[0] = 1;
                norm[1] = 0;
                norm[2] = 0;
                IMathVector zAxis = mathUtility.CreateVector(new double[] { 0, 0, 1 }) as IMathVector;
                zTurnTransform = mathUtility.CreateTransformRotateAxis(oriPoint, zAxis, Math.PI) as MathTransform;
            }
            else if (norm[2] - 1 > -1e-5)
            {
                // Normal ≈ (0, 0, 1): the tool already points that way, so the identity from
                // GetToolBodyTransform is used and the axis built below goes unused.
                rotateTransform = GetToolBodyTransform();
            }
            else
            {
                // Adding 1 to z gives the bisector. For normal (1,0,0) the axis becomes
                // (1,0,1)/√2, and a half turn about it sends Z to X.
                norm[2]++;
            }
            IMathVector axis = mathUtility.CreateVector(norm) as IMathVector;
            axis = axis.Normalise();
            if (rotateTransform == null)
                rotateTransform = mathUtility.CreateTransformRotateAxis(oriPoint, axis, Math.PI) as MathTransform;
            if (zTurnTransform != null)
            {
                // For normal (0, 0, -1), the two half turns about X and about Z together give a
                // half turn about Y: X goes to -X, Y stays, and Z goes to -Z.
                rotateTransform = rotateTransform.Multiply(zTurnTransform) as MathTransform;
            }

            return rotateTransform;
        }
        //根据坐标系计算变换矩阵
        private MathTransform GetRotateTrans(SCoordinate loc)
        {
            // A rotation whose axes are the given x, y and z directions, with no translation.
            MathUtility mathUtility = _iSwApp.GetMathUtility() as MathUtility;
            MathVector xAxis = mathUtility.CreateVector(loc.xAxis) as MathVector;
            MathVector yAxis = mathUtility.CreateVector(loc.yAxis) as MathVector;
            MathVector zAxis = mathUtility.CreateVector(loc.zAxis) as MathVector;
            MathVector point = mathUtility.CreateVector(new double[3] { 0, 0, 0 }) as MathVector;
            return mathUtility.ComposeTransform(xAxis, yAxis, zAxis, point, 1);
        }
        //获取成形特征上打刀的点
        private MathPoint GetPunchPoint(ISketch sketch, out double[] pos)
        {
            // Finds where the tool lands in a feature sketch and returns that point in model
            // space. pos gets the same point in sketch coordinates.
            IMathUtility mathUtility = _iSwApp.GetMathUtility() as IMathUtility;
            // pos is reset first, so every return path leaves it set.
            pos = new double[3];
            MathTransform transform = sketch.ModelToSketchTransform;
            transform = transform.Inverse() as MathTransform;
            double[] pnt1 = null;
            double[] pntList = new double[12];
            int feNum = 0;

            int retType = 0;
            object entityRef = sketch.GetReferenceEntity(ref retType);
            // A sketch lying on anything other than a face or a datum plane skips the line search
            // entirely.
            if ((entityRef != null) && ((int)swSelectType_e.swSelFACES == retType || (int)swSelectType_e.swSelDATUMPLANES == retType))
            {
                // The line data holds 12 doubles per entity: the type at offset 1, and start and
                // end xyz at offsets 6–11.
                double[] skeArray = sketch.GetLines2((short)1) as double[];
                int skeCount = sketch.GetLineCount2((short)1);
                // A sketch with no lines uses its first sketch point as the punch point.
                if (skeCount == 0)
                {
                    // With no lines, the first sketch point is the landing point. A sketch with
                    // neither lines nor points falls through to the zero-filled pntList.
                    Array skepntArray = sketch.GetSketchPoints2() as Array;
                    int skepntCount = sketch.GetSketchPointsCount2();
                    if (skepntCount > 0)
                    {
                        SketchPoint skpnt = skepntArray.GetValue(0) as SketchPoint;

                        pnt1 = new double[3] { skpnt.X, skpnt.Y, skpnt.Z };
                        pos = pnt1;
                        MathPoint syspntStart = mathUtility.CreatePoint(pnt1) as MathPoint;
                        syspntStart = syspntStart.MultiplyTransform(transform) as MathPoint;
                        syspntStart = ConvertToFlatPattern(sketch, syspntStart);
                        return syspntStart;
                    }
                }
                for (int i = 0; i < (skeCount * 12); i += 12)
                {
                    // Only entities of type 6 are copied. pntList has room for the start and end
                    // points of two of them.
                    if ((int)skeArray[i + 1] == 6)
                    {
                        // The second type-6 record fills pntList[6] to pntList[11], so its start
                        // point lands in pntList[6..8].
                        pntList[feNum++] = skeArray[i + 6];
                        pntList[feNum++] = skeArray[i + 7];
                        pntList[feNum++] = skeArray[i + 8];
                        pntList[feNum++] = skeArray[i + 9];
                        pntList[feNum++] = skeArray[i + 10];
                        pntList[feNum++] = skeArray[i + 11];
                    }
                }

            }
            // Takes the start point of the second copied entity. With fewer than two copied, this
            // is the sketch origin.
            pos = new double[3] { pntList[6], pntList[7], pntList[8] };
            MathPoint syspnt = mathUtility.CreatePoint(pos) as MathPoint;
            syspnt = syspnt.MultiplyTransform(transform) as MathPoint;
            syspnt = ConvertToFlatPattern(sketch, syspnt);
            return syspnt;
        }
        /// <summary>
        /// Returns the point unchanged; the flat-pattern mapping is not applied.
        /// </summary>
        private MathPoint ConvertToFlatPattern(ISketch sketch, MathPoint oriPoint)
        {
            return oriPoint;
        }
        private PRIRALIA.DataModel.DataStructure.SCoordinate GetAssignPosition(Face2 face)
        {
            PRIRALIA.DataModel.DataStructure.SCoordinate loc = new SCoordinate();
            // If the outer loop has no straight edge, or the face has no outer loop, loc keeps the
            // value set by Init.
            loc.Init();
            Array vLoopArray;
            int count;

            // Get loops array from face
            vLoopArray = (Array)face.GetLoops();
            count = face.GetLoopCount();
            for (int j = 0; j < count; j++)
            {
                Loop2 loop = (Loop2)vLoopArray.GetValue(j);
                // Only outer loops are searched. The break leaves the edge loop, but later loops
                // are still checked.
                if (loop.IsOuter())
                {
                    // Get edges array from loop
                    Array vEdgeArray = (Array)loop.GetEdges();
                    int edgeCount = loop.GetEdgeCount();
                    for (int k = 0; k < edgeCount; k++)
                    {
                        Edge edge = (Edge)vEdgeArray.GetValue(k);
                        Curve vCurve = edge.GetCurve() as Curve;
                        // Uses the first straight edge of the outer loop as the X direction and
                        // the face normal as Z.
                        if (vCurve.IsLine() == true)
                        {
                            Vertex vStartVtx = (Vertex)edge.GetStartVertex();
                            Vertex vEndVtx = (Vertex)edge.GetEndVertex();
                            loc = SCoordinate.CreateSCoordinate(face.Normal as double[], vStartVtx.GetPoint() as double[], vEndVtx.GetPoint() as double[]);
                            break;
                        }
                    }

                }
            }
            return loc;
        }
        //将刀具坐标系条约到刀具的位置上
        private MathTransform MatchToolToFeature(Feature feature, string featType)
        {
            // GetLocatedFace gives null for other feature types or when no neighbouring face is
            // found. That null is passed back, so callers can skip the placement.
            Face2 selFace = GetLocatedFace(feature);
            if (selFace == null)
            {
                return null;
            }
            return MatchToolToFeature(feature, selFace, featType);
        }
        //根据点计算变换矩阵
        private MathTransform GetTransformFromPoint(MathPoint wPoint)
        {
            // Translation to wPoint with the axes unchanged. MatchToolToFeature and
            // MatchToolToFace multiply it after the rotation.
            MathUtility mathUtility = _iSwApp.GetMathUtility() as MathUtility;
            MathVector xAxis = mathUtility.CreateVector(new double[3] { 1, 0, 0 }) as MathVector;
            MathVector yAxis = mathUtility.CreateVector(new double[3] { 0, 1, 0 }) as MathVector;
            MathVector zAxis = mathUtility.CreateVector(new double[3] { 0, 0, 1 }) as MathVector;
            MathVector point = wPoint.ConvertToVector() as MathVector;
            return mathUtility.ComposeTransform(xAxis, yAxis, zAxis, point, 1);
        }
        //根据特征的面，获取变换矩阵
        private MathTransform MatchToolToFace(Face2 selFace, MathPoint selPoint)
        {
            Feature feature = selFace.GetFeature() as Feature;
            Face2 locatedFace = GetLocatedFace(feature);
            // A face on a hole or forming feature is aligned through the feature's located face.
            // Other faces use their own normal at the picked point.
            if (locatedFace != null)
            {
                return MatchToolToFeature(feature, locatedFace, feature.GetTypeName2());
            }
            // A face that reports a zero normal reaches the general branch of GetRotateTrans with
            // axis (0, 0, 1). The tool then turns half a turn about Z and keeps its Z direction.
            double[] norm = selFace.Normal as double[];
            MathTransform t = GetRotateTrans(norm);
            t = t.Multiply(GetTransformFromPoint(selPoint)) as MathTransform;
            return t;
        }
        private Parameter GetFCPFCAMAttributeSPName(IFeature pFeature, string paraName)
        {
            // Reads only the feature's first attribute. It returns null when there is none or when
            // that attribute lacks the parameter.
            Attribute camAttr = GetPRIRALIAAttribute(pFeature);
            return GetFCPFCAMAttributeSPName(camAttr, paraName);
        }
        private Parameter GetFCPFCAMAttributeSPName(Attribute camAttr, string paraName)
        {

            if (camAttr != null)
            {
                Parameter targetAttrName = camAttr.GetParameter(paraName) as Parameter;
                if (targetAttrName != null)
                {
                    return targetAttrName;
                }
            }
            return null;
        }
        /// <summary>
        /// The name of the first attribute is both the stem of its note names and the key of its
        /// body in _assignedTools.
        /// </summary>
        private string GetPRIRALIAAttributeName(IFeature feat)
        {
            Attribute camAttr = GetPRIRALIAAttribute(feat);
            if (camAttr != null)
            {
                return camAttr.GetName();
            }
            return null;
        }
        /// <summary>
        /// Returns the first Attribute sub-feature only. A feature is assumed to carry at most one
        /// such attribute.
        /// </summary>
        private Attribute GetPRIRALIAAttribute(IFeature feat)
        {
            if (feat != null)
            {
                for (Feature subFeat = feat.GetFirstSubFeature() as Feature;
                    subFeat != null; subFeat = subFeat.GetNextSubFeature() as Feature)
                {
                    string subFeatName = subFeat.GetTypeName2();
                    if (subFeatName == "Attribute")
                    {
                        return subFeat.GetSpecificFeature2() as Attribute;
                    }
                }
            }
            return null;
        }
        #endregion
        //删除指定名称相关批注
        public void delAllSpecificNode()
        {
            // Clears and redraws before deleting, so only the note picked by Select3 is removed.
            _document.ClearSelection2(true);
            _document.WindowRedraw();
            // Reloads _assignedNote, so the note names to delete come from the attributes as they
            // are now.
            GetAllSpecificNote();
            SolidWorks.Interop.sldworks.Annotation anno, next;
            for (anno = (SolidWorks.Interop.sldworks.Annotation)_document.GetFirstAnnotation2();
                     anno != null; anno = next)
            {
                // The next note is taken before this one may be deleted.
                next = anno.GetNext3();
                bool isToolNote = false;
                string annoName = anno.GetName();
                int annoType = anno.GetType();
                if (annoType == (int)swAnnotationType_e.swNote)
                {
                    foreach (string name in _assignedNote.Keys)
                    {
                        // Matches on the stored note name, which can carry a ".auto" extension.
                        if (annoName == _assignedNote[name].sptNote)
                        {
                            isToolNote = true;
                            break;
                        }
                    }
                }
                if (isToolNote)
                {

                    anno.Select3(false, null);
                    _document.Extension.DeleteSelection2((int)swDeleteSelectionOptions_e.swDelete_Children);
                }
            }
        }
        /// <summary>
        /// Rebuilds _assignedNote from scratch, keyed by the hole or forming feature's own name
        /// rather than by the attribute's.
        /// </summary>
        public void GetAllSpecificNote()
        {
            if (_assignedNote.Count > 0) _assignedNote.Clear();
            string type;
            IFeature pFeat = _document.FirstFeature() as IFeature;
            for (; pFeat != null; pFeat = pFeat.GetNextFeature() as IFeature)
            {
                type = pFeat.GetTypeName2();
                if ((type == "FormToolInstance") || (type == "HoleWzd"))
                {
                    Attribute attr = this.GetPRIRALIAAttribute(pFeat);
                    if (attr != null)
                    {
                        Parameter sptNoteAttr = GetFCPFCAMAttributeSPName(attr, "SPToolNote");
                        Parameter sptNameAttr = GetFCPFCAMAttributeSPName(attr, "SPToolName");
                        if (sptNoteAttr != null && sptNameAttr != null)
                        {
                            string note = sptNoteAttr.GetStringValue();
                            string name = sptNameAttr.GetStringValue();
                            string camName = pFeat.Name;
                            // Features whose note or tool name is empty are left out of the map.
                            if (note.Length > 0 && name.Length > 0)
                            {
                                sptInfo sptinfo;
                                sptinfo.sptName = name;
                                sptinfo.sptNote = note;
                                _assignedNote[camName] = sptinfo;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For each forming feature with a stored note, makes sure an automatic tool has both its
        /// ".auto" and its ".tmp" note, then shows the one matching isSuppressed.
        /// </summary>
        public void AutoCreateSpecificNote(bool isSuppressed)
        {
            GetAllSpecificNote();
            Face2 selFace = null;
            SelectionMgr selMgr;
            PartDoc doc;
            Feature myFeature;
            string type;
            double[] pos;
            string name, text, sptNote, matchstr;
            bool autotool;
            int counter;
            // Keys are feature names, so FeatureByName and SelectByID2 below can use them
            // directly.
            foreach (string camName in _assignedNote.Keys)
            {
                selFace = null;
                doc = (PartDoc)_document;
                myFeature = (Feature)doc.FeatureByName(camName);
                type = myFeature.GetTypeName2();
                if (type != "FormToolInstance")
                {
                    // Only forming tools have these notes; other features are skipped.
                    continue;
                }

                // The face is where a new note goes when the selection carries no point.
                selFace = GetLocatedFace(myFeature);
                selMgr = _document.ISelectionManager;
                // The feature is selected first so the selection point set next has an entry at
                // index 1.
                _document.Extension.SelectByID2(camName, "BODYFEATURE", 0, 0, 0, false, 0, null, 0);
                // The anchor found on the feature becomes the selection point, so CreateAnnotation
                // places the ".tmp" note there.
                pos = this.GetAutoAssignPoint(selMgr, myFeature);
                selMgr.SetSelectionPoint2(1, -1, pos[0], pos[1], pos[2]);
                name = _assignedNote[camName].sptName;
                text = _assignedNote[camName].sptNote;
                sptNote = text;
                matchstr = ".auto";
                autotool = false;
                // IndexOf > 0 means ".auto" must follow at least one character; a name that starts
                // with it does not count.
                if (text.IndexOf(matchstr) > 0)
                {
                    // For text "Punch(1).auto", sptNote becomes "Punch(1)" and autotool is set.
                    sptNote = System.IO.Path.GetFileNameWithoutExtension(text);
                    autotool = true;
                }
                // Counts notes named sptNote exactly or without one extension. With
                // "Punch(1).auto" and "Punch(1).tmp" both present it is 2, and nothing is created.
                counter = GetSpecificNoteCount(sptNote);
                // When only the ".auto" note exists, a ".tmp" twin is created so both states have
                // a note.
                if (counter == 1 && autotool)
                {
                    string sptText = sptNote + ".tmp";
                    CreateAnnotation(name, selMgr, selFace, sptText);
                }
                if (autotool)
                {
                     EnableSpecificNoteShow(isSuppressed,sptNote);
                }
            }
            // Drops the feature selections left by SelectByID2 for each feature.
            _document.ClearSelection2(true);
        }
        //控制展开打刀点工具的显示和隐藏
        public void EnableSpecificNoteShow(bool bIsUnfold, string text)
        {
            int annoType;
            // Runs only while tool names are set to visible; otherwise every note keeps its
            // current state.
            if (_displayToolName == (int)swAnnotationVisibilityState_e.swAnnotationVisible)
            {
                for (SolidWorks.Interop.sldworks.Annotation anno = (SolidWorks.Interop.sldworks.Annotation)_document.GetFirstAnnotation2();
                         anno != null; anno = anno.GetNext3())
                {
                    bool nameMatches = false;
                    string annoName = anno.GetName();
                    annoType = anno.GetType();
                    if (annoType == (int)swAnnotationType_e.swNote)
                    {
                        if (annoName == text)
                            nameMatches = true;
                        else
                        {
                            annoName = System.IO.Path.GetFileNameWithoutExtension(annoName);
                            if (annoName == text)
                                nameMatches = true;
                        }
                        if (nameMatches)
                        {
                            Note swNote = (Note)anno.GetSpecificAnnotation();

                            // ReadOnly marks which state a note belongs to. A note is shown only
                            // when its flag equals the requested unfold state.
                            if (swNote.ReadOnly == bIsUnfold)
                                anno.Visible = (int)(swAnnotationVisibilityState_e.swAnnotationVisible);
                            else
                                anno.Visible = (int)(swAnnotationVisibilityState_e.swAnnotationHidden);
                        }
                    }
                }
            }
        }
        //获取相关名称批注开数
        public int GetSpecificNoteCount(string text)
        {
            // Counts notes named text exactly or after GetFileNameWithoutExtension drops one
            // extension. 0 means there is none.
            Annotation anno;
            int noteCount = 0;
            for (anno = (Annotation)_document.GetFirstAnnotation2();
                     anno != null; anno = anno.GetNext3())
            {
                string annoName = anno.GetName();
                int annoType = anno.GetType();
                if (annoType == (int)swAnnotationType_e.swNote)
                {
                    if (annoName == text)
                        ++noteCount;
                    else
                    {
                        annoName = System.IO.Path.GetFileNameWithoutExtension(annoName);
                        if (annoName == text)
                            ++noteCount;
                    }
                }
            }
            return noteCount;
        }
        //获取相关名称批注
        public Annotation GetSpecificNote(string text)
        {
            // Returns the first note in annotation order. When both an ".auto" and a ".tmp" note
            // exist, whichever comes first is returned.
            Annotation anno;
            for (anno = (Annotation)_document.GetFirstAnnotation2();
                     anno != null; anno = anno.GetNext3())
            {
                string annoName = anno.GetName();
                int annoType = anno.GetType();
                if (annoType == (int)swAnnotationType_e.swNote)
                {
                    if (annoName == text)
                        return anno;
                    else
                    {
                        // Drops only the last extension, so "T(1).auto" matches "T(1)".
                        int pos = annoName.LastIndexOf(".");
                        if (pos != -1)
                        {
                            annoName = annoName.Substring(0, pos);
                        }
                        if (annoName == text)
                            return anno;
                        
                    }
                }
            }
            return null;
        }
        //创建Callout标记
        private void CreateCallout(int number, string lable, SelectionMgr swSelMgr, Feature feature, IFace2 face)
        {
            // When there is no selection point, falls back to the face point nearest the origin.
            double[] pos = swSelMgr.GetSelectionPoint2(1, -1) as double[];
            if (pos == null)
            {
                pos = face.GetClosestPointOn(0, 0, 0) as double[];
            }
            ISwCalloutHandler handler = new SPToolCalloutHandler();
            Callout callout = swSelMgr.CreateCallout2(1, handler);
            swSelMgr.SetCallout(1, callout);
            // The callout shows one row labelled "Special Tool Name" with the tool name as its
            // value, and points with an arrow at the selection point or at the fallback face
            // point.
            callout.TargetStyle = (int)swCalloutTargetStyles_e.swCalloutTargetStyles_EndArrow;
            callout.set_Label2(0, "Special Tool Name");
            callout.set_Value(0, lable);

            callout.MultipleLeaders = true;
            callout.SetLeader(true, true);
            if (pos != null)
            {
                callout.SetTargetPoint(0, pos[0], pos[1], pos[2]);
            }
            // Marks the callout value read-only.
            callout.set_ValueInactive(0, true);
        }
        //确认该文档是否展开
        private bool IsSolidUnfold()
        {
            // True when the part has no flat-pattern feature. Otherwise it follows the suppression
            // result of the last one found.
            bool solidUnfold = true;
            for (IFeature pFeat = _document.FirstFeature() as IFeature; pFeat != null; pFeat = pFeat.GetNextFeature() as IFeature)
            {

                string feattype = pFeat.GetTypeName2();
                if (feattype.ToLower() == "flatpattern")
                {
                    string suppressionState = "flatpattern";
                    // The suppression result is taken as the unfold state directly. Each flat
                    // pattern found overwrites the earlier answer.
                    bool isUnfold = pFeat.IIsSuppressed2((int)swInConfigurationOpts_e.swThisConfiguration, (int)swInConfigurationOpts_e.swThisConfiguration, ref suppressionState);
                    if (isUnfold)
                        solidUnfold = true;
                    else
                        solidUnfold = false;
                }
            }
            return solidUnfold;
        }
        //创建批注
        public void CreateAnnotation(string lable, SelectionMgr swSelMgr, IFace2 face, string nameIn)
        {
            // Makes a balloon note whose text is the tool name and whose name is nameIn, with a
            // leader. It is placed at the first selection point, or at the face point nearest the
            // origin.
            bool status = false;
            int leadVal = 0;
            double[] pos = swSelMgr.GetSelectionPoint2(1, -1) as double[];

            if (pos == null)
            {
                pos = face.GetClosestPointOn(0, 0, 0) as double[];
            }

            Note swNote = null;
            Annotation swAnn = null;
            TextFormat txtFormat2 = null;
            swNote = (Note)_document.InsertNote(lable);

            swNote.ReadOnly = true;
            swNote.Angle = 0;
            // ".tmp" and ".auto" notes get ReadOnly set from the unfold state, which
            // EnableSpecificNoteShow and SetSPTDisplayFlag read back as a state marker.
            if (nameIn.IndexOf(".tmp") > 0)
            {
                if (IsSolidUnfold())
                    swNote.ReadOnly = true;
                else
                    swNote.ReadOnly = false;
            }
            else if (nameIn.IndexOf(".auto") > 0)
            {
                if (IsSolidUnfold())
                    swNote.ReadOnly = true;
                else
                    swNote.ReadOnly = false;
            }
            status = swNote.SetBalloon(0, 0);
            // The result of SetName is not checked here. CreateAnnotation2 instead retries with a
            // counter until a name is accepted.
            swNote.SetName(nameIn);
            swAnn = (Annotation)swNote.GetAnnotation();
            leadVal = swAnn.SetLeader2(true, 0, true, true, false, false);
            if (pos != null)
            {
                status = swAnn.SetPosition(pos[0], pos[1], pos[2]);
            }
            status = swAnn.SetTextFormat(0, true, txtFormat2);
            // New notes follow the current tool-name visibility setting.
            swAnn.Visible = _displayToolName;

        }
        //创建批注
        private void CreateAnnotation(string lable, SelectionMgr swSelMgr, double[] pos, string nameIn)
        {
            // Like the face overload, but without balloon, text format or fold state. A null pos
            // leaves the note where InsertNote placed it.
            bool status = false;
            int leadVal = 0;

            Note swNote = null;
            Annotation swAnn = null;

            swNote = (Note)_document.InsertNote(lable);
            swNote.ReadOnly = true;

            swNote.Angle = 0;

            swNote.SetName(nameIn);
            swAnn = (Annotation)swNote.GetAnnotation();
            double[] pntInSheet = swAnn.GetPosition() as double[];
            leadVal = swAnn.SetLeader2(true, 0, true, true, false, false);
            if (pos != null)
            {

                status = swAnn.SetPosition(pos[0], pos[1], pos[2]);
            }
            swAnn.Visible = _displayToolName;
        }

        private void CreateAnnotation(string lable, SelectionMgr swSelMgr, Feature feature, string nameIn)
        {
            // Any exception ends the method quietly. The note gets no position, so it stays where
            // InsertNote placed it.
            try
            {
                bool status = false;
                int leadVal = 0;

                Note swNote = null;
                Annotation swAnn = null;

                swNote = (Note)_document.InsertNote(lable);
                if (swNote == null)
                    return;
                swNote.ReadOnly = true;

                swNote.Angle = 0;

                status = swNote.SetBalloon(0, 0);

                swNote.SetName(nameIn);
                swAnn = (Annotation)swNote.GetAnnotation();
                if (swAnn == null)
                    return;
                leadVal = swAnn.SetLeader3((int)swLeaderStyle_e.swBENT, 0, true, true, false, false);
                swAnn.Visible = _displayToolName;
            }
            catch (Exception)
            {
            }

        }
        //创建批注
        public void CreateAnnotation2(string lable, SelectionMgr swSelMgr, IFace2 face, string nameIn, double[] pos)
        {
            // Like CreateAnnotation, but the caller gives the position, and a name already taken
            // is replaced by a numbered one.
            bool status = false;
            int leadVal = 0;

            Note swNote = null;
            Annotation swAnn = null;
            TextFormat txtFormat2 = null;
            swNote = (Note)_document.InsertNote(lable);
            swNote.ReadOnly = true;

            swNote.Angle = 0;

            if (nameIn.IndexOf(".tmp") > 0)
            {
                if (IsSolidUnfold())
                    swNote.ReadOnly = true;
                else
                    swNote.ReadOnly = false;
            }
            else if (nameIn.IndexOf(".auto") > 0)
            {
                if (IsSolidUnfold())
                    swNote.ReadOnly = true;
                else
                    swNote.ReadOnly = false;
            }
            bool isNamed = swNote.SetName(nameIn);
            int counter = 0;
            string reName = nameIn;
            // Keeps nameIn, the name the attribute stores, when SetName takes it. Otherwise tries
            // "name(1)", "name(2)" and so on until SetName accepts the name; '@' is replaced by '_'.
            while (!isNamed)
            {
                ++counter;
                // If "Punch(1)" is taken, "Punch(1)(1)" is tried, then "Punch(1)(2)". The
                // attribute's SPToolNote still holds "Punch(1)".
                reName = nameIn + "(" + counter.ToString() + ")";
                reName = reName.Replace('@', '_');
                isNamed = swNote.SetName(reName);
            }
            swAnn = (Annotation)swNote.GetAnnotation();
            leadVal = swAnn.SetLeader3((int)swLeaderStyle_e.swSTRAIGHT, 0, true, true, false, false);
            if (pos != null)
            {

                status = swAnn.SetPosition(pos[0], pos[1], pos[2]);
            }
            status = swAnn.SetTextFormat(0, true, txtFormat2);
            swAnn.Visible = _displayToolName;
        }
        //获取最大面
        private Face2 GetFaceofMaxArea(Feature feature)
        {
            // Picks the largest face by area among faces with a non-zero normal. When two areas
            // are equal, the earlier face stays.
            double[] norm;

            Array facesArr = feature.GetFaces() as Array;
            int faceCount = feature.GetFaceCount();
            double maxArea = 0;
            double area = 0.0;
            Face2 selFace = facesArr.GetValue(0) as Face2;
            // Faces with a zero normal are skipped. If every face is skipped, the first face is
            // returned.
            for (int j = 0; j < faceCount; j++)
            {
                Face2 item = facesArr.GetValue(j) as Face2;
                norm = item.Normal as double[];
                if ((Math.Abs(norm[0]) <= 0.001) && (Math.Abs(norm[1]) <= 0.001) && (Math.Abs(norm[2]) <= 0.001))
                {
                    continue;
                }
                area = item.GetArea();
                if (area > maxArea)
                {
                    maxArea = area;
                    selFace = item;
                }
            }
            return selFace;
        }
        //获取邻接面
        private Face2 GetFaceofAdjacentFace(Feature feature)
        {
            Array facesArr = feature.GetFaces() as Array;
            int faceCount = feature.GetFaceCount();
            Face2 selFace = null;
            Feature faceFeature = null;
            for (int j = 0; j < faceCount; j++)
            {
                Face2 face = facesArr.GetValue(j) as Face2;
                faceFeature = face.GetFeature() as Feature;
                // Returns the first face of the feature that reports a different owning feature.
                if (faceFeature != feature)
                {
                    return face;

                }
            }
            return null;
        }
        //从孔或者成形特征的曲面中获取默认定位曲面
        private Face2 GetLocatedFace(Feature feature)
        {
            // Returns the first face that lies across an edge and belongs to neither a hole nor a
            // forming feature, scanning the feature's faces and their edges in order.
            if (feature == null)
            {
                return null;
            }
            string type = feature.GetTypeName2();
            if ((type != "FormToolInstance") && (type != "HoleWzd"))
            {
                return null;
            }

            Array facesArr = feature.GetFaces() as Array;
            int faceCount = feature.GetFaceCount();


            for (int i = 0; i < faceCount; i++)
            {
                Face2 item = facesArr.GetValue(i) as Face2;
                Array edgeArray = item.GetEdges() as Array;
                int edgecount=edgeArray.Length;
                for (int j = 0; j < edgecount; ++j)
                {
                    Edge edge = edgeArray.GetValue(j) as Edge;
                    //检测该边缘是否是折弯的公共边缘， 如果是测试另一个曲面是否为孔或者成形曲面
                    Array adjFaces = edge.GetTwoAdjacentFaces2() as Array;
                    Feature adjFeat = null;
                    Face2 adjFace = null;
                    if (adjFaces != null && adjFaces.Length > 1)
                    {
                        for (int k = 0; k < adjFaces.Length; ++k)
                        {

                            adjFace = adjFaces.GetValue(k) as Face2;
                            adjFeat = adjFace.GetFeature() as Feature;
                            string adjFeatType = adjFeat.GetTypeName2();
                            if ((adjFeatType != "FormToolInstance") && (adjFeatType != "HoleWzd"))
                            {
                                return adjFace;
                            }
                        }

                    }
                }
            }
            return null;
        }
        private List<Face2> GetLocatedFaces(Feature feature)
        {
            // Same scan as GetLocatedFace, but it keeps every match. A face met across several
            // edges is added once per edge.
            List<Face2> faces = new List<Face2>();
            if (feature == null)
            {
                // Returns null, not an empty list, for a missing or unsupported feature.
                return null;
            }
            string type = feature.GetTypeName2();
            if ((type != "FormToolInstance") && (type != "HoleWzd"))
            {
                return null;
            }

            Array facesArr = feature.GetFaces() as Array;
            int faceCount = feature.GetFaceCount();


            for (int i = 0; i < faceCount; i++)
            {
                Face2 item = facesArr.GetValue(i) as Face2;
                Array edgeArray = item.GetEdges() as Array;
                int edgecount = edgeArray.Length;
                for (int j = 0; j < edgecount; ++j)
                {
                    Edge edge = edgeArray.GetValue(j) as Edge;
                    //检测该边缘是否是折弯的公共边缘， 如果是测试另一个曲面是否为孔或者成形曲面
                    Array adjFaces = edge.GetTwoAdjacentFaces2() as Array;
                    Feature adjFeat = null;
                    Face2 adjFace = null;
                    if (adjFaces != null && adjFaces.Length > 1)
                    {
                        for (int k = 0; k < adjFaces.Length; ++k)
                        {

                            adjFace = adjFaces.GetValue(k) as Face2;
                            adjFeat = adjFace.GetFeature() as Feature;
                            string adjFeatType = adjFeat.GetTypeName2();
                            if ((adjFeatType != "FormToolInstance") && (adjFeatType != "HoleWzd"))
                            {
                                faces.Add(adjFace);
                            }
                        }

                    }
                }
            }
            return faces;
        }
        private double[] GetPointOfFeature(SelectionMgr swSelMgr, Feature feature)
        {
            Array facesArr = feature.GetFaces() as Array;
            Face2 face = facesArr.GetValue(1) as Face2;
            double[] pos = swSelMgr.GetSelectionPoint2(1, -1) as double[];

            return pos;

        }

        #region Auto Create Temerary Note
        /// <summary>
        /// 根据一个孔系或者成形工具的名称自动创建批注
        /// </summary>
        public MathTransform AutoAssignSPTool(string toolName, string toolShape, string featName)
        {
            // Assigns a tool to a named feature with no user pick. For a forming feature it
            // selects the feature and sets a selection point at the anchor from
            // GetAutoAssignPoint, so the note lands there.
            Face2 selFace = null;
            SelectionMgr selMgr = null;
            PartDoc doc = (PartDoc)_document;
            Feature myFeature = (Feature)doc.FeatureByName(featName);
            string type = myFeature.GetTypeName2();
            if (type == "FormToolInstance")
            {
                selFace = GetLocatedFace(myFeature);
                selMgr = _document.ISelectionManager;
                // Selecting the feature makes index 1 available for the selection point set next.
                _document.Extension.SelectByID2(featName, "BODYFEATURE", 0, 0, 0, false, 0, null, 0);
                double[] pos = this.GetAutoAssignPoint(selMgr, myFeature);
                selMgr.SetSelectionPoint2(1, 0, pos[0], pos[1], pos[2]);
            }
            // The ".auto" suffix marks the assignment as automatic, and CreateSPToolInstance
            // strips it again.
            toolName += ".auto";
            // For "Punch", the name passed on is "Punch.auto", which CreateSPToolInstance cuts
            // back to "Punch" while naming the note "Punch(1).auto". For a hole, selFace stays
            // null, so nothing is created and null is returned.
            return CreateSPToolInstance(myFeature, selFace, selMgr, toolName, toolShape);
        }
        #endregion

        /// <summary>
        /// 根据用户选择对象获取和面对应孔系或者成形批注及属性
        /// </summary>
        public MathTransform AssignSPTool(string toolName, string toolShape)
        {
            // Returns the transform that places the tool at the feature, or null when nothing new
            // was assigned.
            MathTransform trans = null;
            if (!_stopSelectEvent)
            {
                try
                {
                    SelectionMgr selMgr = _document.ISelectionManager;
                    Feature selfeat = null;
                    Face2 selFace = null;
                    List<Face2> faces = new List<Face2>();
                    int selObjCount;
                    selObjCount = selMgr.GetSelectedObjectCount2(-1);
                    
                    // Works only with exactly one selected object. Otherwise it returns null.
                    if (selMgr.GetSelectedObjectCount2(-1) == 1)
                    {
                        int selType = selMgr.GetSelectedObjectType3(1, -1);
                        switch ((swSelectType_e)selType)
                        {
                            case swSelectType_e.swSelFACES:
                                {
                                    selFace = selMgr.GetSelectedObject6(1, -1) as Face2;
                                    // For a face of a feature other than a hole or forming tool,
                                    // GetLocatedFace returns null, so CreateSPToolInstance changes
                                    // nothing.
                                    selfeat = (Feature)selFace.GetFeature();
                                    // The clicked face is replaced by the feature's located face.
                                    selFace = GetLocatedFace(selfeat);
                                    break;
                                }
                            case swSelectType_e.swSelEDGES:
                                {
                                    // When neither face across the edge belongs to a hole or
                                    // forming feature, selfeat stays null and nothing is assigned.
                                    // Otherwise the found feature's located face replaces the face
                                    // from the loop.
                                    IEdge thisEdge = selMgr.GetSelectedObject6(1, -1) as IEdge;
                                    Array facesArr = thisEdge.GetTwoAdjacentFaces2() as Array;
                                    Feature feat = null;
                                    Face2 faceTmp = null;
                                    if (facesArr != null && facesArr.Length > 1)
                                    {
                                        for (int i = 0; i < facesArr.Length; i++)
                                        {
                                            faceTmp = facesArr.GetValue(i) as Face2;
                                            feat = faceTmp.GetFeature() as Feature;
                                            string type = feat.GetTypeName2();
                                            if ((type == "FormToolInstance") || (type == "HoleWzd"))
                                            {
                                                selfeat = feat;
                                                break;
                                            }
                                            selFace = faceTmp;
                                        }
                                    }
                                    if (selfeat != null)
                                    {
                                        selFace = GetLocatedFace(selfeat);
                                    }

                                    break;
                                }
                            case swSelectType_e.swSelATTRIBUTES:
                                {
                                    return trans;
                                }
                            case swSelectType_e.swSelBODYFEATURES:
                                {
                                    // In always-display mode, selecting a whole feature does not
                                    // assign.
                                    if (AllwaysDisplay) return trans;
                                    selfeat = selMgr.GetSelectedObject6(1, -1) as Feature;
                                    selFace = GetLocatedFace(selfeat);
                                    break;
                                }
                            case swSelectType_e.swSelNOTES:
                                {
                                    //SW 2013 不能修改和拷贝这些属性， 太遗憾了，这个属性本身就没有文字属性
                                    return trans;
                                }
                        }
                        // The transform is computed only when a new attribute is created, so a
                        // feature that already has one also gives null here.
                        trans = CreateSPToolInstance(selfeat, selFace, selMgr, toolName, toolShape);

                    }
                    return trans;
                }
                catch (Exception e)
                {
                    _iSwApp.SendMsgToUser2(e.Message, (int)swMessageBoxIcon_e.swMbInformation, (int)swMessageBoxBtn_e.swMbOk);
                    return trans;
                }
            }
            return trans;
        }
        public List<MathTransform> AssignSPTool2(string toolName, string toolShape)
        {
            MathTransform trans = null;
            List<MathTransform> trans_list = new List<MathTransform>();
            if (!_stopSelectEvent)
            {
                try
                {
                    SelectionMgr selMgr = _document.ISelectionManager;
                    Feature selfeat = null;
                    Face2 selFace = null;
                    List<Face2> faces = new List<Face2>();
                    int selObjCount;
                    bool bfind = false;
                    int[] marktype = new int[] { (int)swSelectType_e.swSelNOTHING, (int)swSelectType_e.swSelEDGES, (int)swSelectType_e.swSelNOTHING };
                    int ifind = 0;
                    string type = null;

                    if (selMgr.GetSelectedObjectCount2(-1) == 1)
                    {
                        int selType = selMgr.GetSelectedObjectType3(1, -1);
                        switch ((swSelectType_e)selType)
                        {
                            case swSelectType_e.swSelFACES:
                                {
                                    selFace = selMgr.GetSelectedObject6(1, -1) as Face2;
                                    selfeat = (Feature)selFace.GetFeature();
                                    type = selfeat.GetTypeName2();
                                    // A face on a forming feature is refused here. Faces of holes
                                    // or of other features go on to the neighbour check.
                                    if (type == "FormToolInstance")
                                    {
                                        return trans_list;
                                    }
                                    // Collects hole or forming faces next to the selected face.
                                    // The step stops if any of them already carries a note
                                    // attribute.
                                    ifind = GetFacesFromFeature(selFace, ref faces);
                                    foreach (Face2 fac in faces)
                                    {
                                        Face2 face = fac;
                                        if (this.FindAttribute(face) != null)
                                        {
                                            bfind = true;
                                            break;
                                        }
                                    }
                                    if (bfind)
                                    {
                                        return trans_list;
                                    }
                                    break;
                                }
                            case swSelectType_e.swSelBODYFEATURES:
                                {
                                    if (AllwaysDisplay) return trans_list;
                                    selfeat = selMgr.GetSelectedObject6(1, -1) as Feature;
                                    selFace = GetLocatedFace(selfeat);
                                    ifind = GetFacesFromFeature(selFace, ref faces);

                                    foreach (Face2 fac in faces)
                                    {
                                        Face2 face = fac;
                                        if (this.FindAttribute(face) != null)
                                        {
                                            bfind = true;
                                            break;

                                        }
                                    }
                                    if (bfind)
                                    {
                                        return trans_list;
                                    }
                                    break;
                                }
                            // Faces of other features met before a hole or forming face are added
                            // to faces too, so their attributes are also checked below.
                            case swSelectType_e.swSelEDGES:
                                {
                                    IEdge thisEdge = selMgr.GetSelectedObject6(1, -1) as IEdge;
                                    Array facesArr = thisEdge.GetTwoAdjacentFaces2() as Array;
                                    Feature feat = null;
                                    Face2 faceTmp = null;
                                    if (facesArr != null && facesArr.Length > 1)
                                    {
                                        for (int i = 0; i < facesArr.Length; i++)
                                        {
                                            faceTmp = facesArr.GetValue(i) as Face2;
                                            feat = faceTmp.GetFeature() as Feature;
                                            type = feat.GetTypeName2();
                                            if ((type == "FormToolInstance") || (type == "HoleWzd"))
                                            {
                                                selfeat = feat;
                                                //挖去的曲面则位于洞的相邻位置
                                                selFace = faceTmp;
                                                break;
                                            }
                                            else
                                            {
                                                selFace = faceTmp;
                                                faces.Add(faceTmp);
                                            }
                                        }
                                    }
                                    if (selfeat != null)
                                    {
                                        ifind = GetFacesFromFeature(selFace, ref faces);
                                        foreach (Face2 fac in faces)
                                        {
                                            Face2 face = fac;
                                            if (this.FindAttribute(face) != null)
                                            {
                                                bfind = true;
                                                break;
                                            }
                                        }
                                        if (bfind)
                                        {
                                            return trans_list;
                                        }
                                    }

                                    break;
                                }
                        }
                        // Other kinds of selection reach this call with selfeat null, which it
                        // ignores. CreateSPToolInstance2 makes the attribute and notes when the
                        // feature has none.
                        trans = CreateSPToolInstance2(selfeat, selFace, selMgr, toolName, toolShape);

                    }
                    return trans_list;
                }
                catch (Exception e)
                {
                    _iSwApp.SendMsgToUser2(e.Message, (int)swMessageBoxIcon_e.swMbInformation, (int)swMessageBoxBtn_e.swMbOk);
                    return trans_list;
                }
            }
            return trans_list;
        }
        public int GetFacesFromFeature(Face2 face, ref List<Face2> list_faces)
        {
            // Always returns 0; results go into list_faces. Faces are added once per shared edge,
            // so duplicates can occur.
            int status = 0;
            // A null face adds nothing to list_faces.
            if (face != null)
            {
                Array edgeArray = face.GetEdges() as Array;
                int edgeCount = edgeArray.Length;
                for (int j = 0; j < edgeCount; j++)
                {
                    Edge edge = edgeArray.GetValue(j) as Edge;
                    Array adjFaces = edge.GetTwoAdjacentFaces2() as Array;
                    Feature adjFeat = null;
                    Face2 adjFace = null;
                    if (adjFaces != null && adjFaces.Length > 1)
                    {
                        for (int k = 0; k < adjFaces.Length; ++k)
                        {

                            adjFace = adjFaces.GetValue(k) as Face2;
                            adjFeat = adjFace.GetFeature() as Feature;
                            string adjFeatType = adjFeat.GetTypeName2();
                            if ((adjFeatType == "FormToolInstance") || (adjFeatType == "HoleWzd"))
                            {
                                list_faces.Add(adjFace);
                            }
                        }

                    }
                }
            }
            return status;
        }
        /// <summary>
        /// 获取选择的孔或者成形工具，如果是面的那就要获取对应的特征，并且获取目标面
        /// </summary>
        private void GetSelectedFeatureAndFace(Feature selfeat, Face2 selFace)
        {
            // Parameters are passed by value, so the faces and features found here stay local.
            if (_stopSelectEvent)
            {
                return;
            }
            try
            {
                SelectionMgr selMgr = _document.ISelectionManager;
                if (selMgr.GetSelectedObjectCount2(-1) == 1)
                {
                    int selType = selMgr.GetSelectedObjectType3(1, -1);
                    switch ((swSelectType_e)selType)
                    {
                        case swSelectType_e.swSelFACES:
                            {
                                selFace = selMgr.GetSelectedObject6(1, -1) as Face2;
                                selfeat = (Feature)selFace.GetFeature();
                                selFace = GetLocatedFace(selfeat);
                                break;
                            }
                        case swSelectType_e.swSelEDGES:
                            {
                                IEdge thisEdge = selMgr.GetSelectedObject6(1, -1) as IEdge;
                                Array facesArr = thisEdge.GetTwoAdjacentFaces2() as Array;
                                Feature feat = null;
                                Face2 faceTmp = null;
                                if (facesArr != null && facesArr.Length > 1)
                                {
                                    for (int i = 0; i < facesArr.Length; i++)
                                    {
                                        faceTmp = facesArr.GetValue(i) as Face2;
                                        feat = faceTmp.GetFeature() as Feature;
                                        string type = feat.GetTypeName2();
                                        if ((type == "FormToolInstance") || (type == "HoleWzd"))
                                        {
                                            selfeat = feat;
                                            break;
                                        }
                                        selFace = faceTmp;
                                    }
                                }
                                if (selfeat != null)
                                {
                                    selFace = GetLocatedFace(selfeat);
                                }

                                break;
                            }
                        case swSelectType_e.swSelATTRIBUTES:
                            {
                                return;
                            }
                        case swSelectType_e.swSelBODYFEATURES:
                            {
                                if (AllwaysDisplay) return;
                                selfeat = selMgr.GetSelectedObject6(1, -1) as Feature;
                                selFace = GetLocatedFace(selfeat);
                                break;
                            }
                        case swSelectType_e.swSelNOTES:
                            {
                                //SW 2013 不能修改和拷贝这些属性， 太遗憾了，这个属性本身就没有文字属性
                                return;
                            }
                    }

                }
            }
            catch (Exception e)
            {
                _iSwApp.SendMsgToUser2(e.Message, (int)swMessageBoxIcon_e.swMbInformation, (int)swMessageBoxBtn_e.swMbOk);

            }

        }
        private MathTransform CreateSPToolInstance(Feature selfeat, Face2 selFace, SelectionMgr selMgr, string toolName, string toolShape)
        {
            MathTransform mathTransform = null;
            // While the class's own selection is in progress, nothing is done and null is
            // returned.
            if (_stopSelectEvent)
            {
                return mathTransform;
            }
            try
            {
                // Needs both a supported feature and a located face. Otherwise it returns null
                // with nothing changed.
                if ((selfeat != null) && (selFace != null))
                {

                    string type = selfeat.GetTypeName2();
                    if ((type == "FormToolInstance") || (type == "HoleWzd"))
                    {
                        // All three are read from the feature's first attribute. They are all null
                        // when it has none, which is how an unassigned feature is told apart.
                        Parameter targetAttrName = this.GetFCPFCAMAttributeSPName(selfeat, "SPToolName");
                        Parameter targetAttrShape = this.GetFCPFCAMAttributeSPName(selfeat, "SPToolShape");
                        Parameter targetAttrNote = this.GetFCPFCAMAttributeSPName(selfeat, "SPToolNote");
                        string matchstr = ".auto";
                        bool isExt = false;
                        if (toolName != null)
                        {
                            // The ".auto" marker is removed from the tool name here and added back
                            // to the note name later.
                            if (toolName.IndexOf(matchstr) > 0)
                            {
                                toolName = System.IO.Path.GetFileNameWithoutExtension(toolName);
                                isExt = true;
                            }
                        }

                        // Attributes are created only for a feature without one. Existing ones are
                        // updated below, in non-always-display mode only.
                        if ((targetAttrName == null) && (toolName != null))
                        {
                            double[] pos;
                            mathTransform = MatchToolToFeature(selfeat, selFace, type, out pos);
                            AttributeDef attrDef = null;
                            Attribute thisAttr = null;
                            int counter = 0;
                            string camName = "fcpCAMAttribute";
                            bool isReDefine = false;
                            // Registers a definition, appending the counter cumulatively until
                            // Register succeeds: "fcpCAMAttribute", then "fcpCAMAttribute1", then
                            // "fcpCAMAttribute12".
                            while (!isReDefine)
                            {
                                if (counter > 0)
                                {
                                    camName += counter.ToString();
                                    camName = camName.Replace('@', '_');
                                }
                                ++counter;
                                // Each pass defines the name with three string parameters. A false
                                // result from Register moves on to the next name.
                                attrDef = _iSwApp.DefineAttribute(camName) as AttributeDef;
                                attrDef.AddParameter("SPToolName", (int)swParamType_e.swParamTypeString, 1, 0);
                                attrDef.AddParameter("SPToolShape", (int)swParamType_e.swParamTypeString, 1, 0);
                                attrDef.AddParameter("SPToolNote", (int)swParamType_e.swParamTypeString, 1, 0);
                                isReDefine = attrDef.Register();
                            }
                            int counter2 = 0;
                            string camattrName = "PRIRALIA Process Attribute-1";
                            // The instance name is "tool(n)", with n raised until CreateInstance5
                            // succeeds. The name is unique within the document.
                            while (thisAttr == null)
                            {
                                ++counter2;
                                // For tool "P@1", the first try is "P_1(1)", then "P_1(2)", until
                                // an instance is created.
                                camattrName = toolName + "(" + counter2.ToString() + ")";
                                camattrName = camattrName.Replace('@', '_');
                                thisAttr = attrDef.CreateInstance5(_document, selfeat, camattrName, 
                                    0, (int)swInConfigurationOpts_e.swAllConfiguration);
                            }
                            // Remembered so SaveToolBody stores the body under this same name.
                            _camAttrbute = camattrName;
                            targetAttrName = thisAttr.GetParameter("SPToolName") as Parameter;
                            targetAttrShape = thisAttr.GetParameter("SPToolShape") as Parameter;
                            targetAttrNote = thisAttr.GetParameter("SPToolNote") as Parameter;
                            if (AllwaysDisplay)
                            {
                                targetAttrName.SetStringValue2(toolName, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                                targetAttrShape.SetStringValue2(toolShape, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                                if (isExt)
                                {
                                    camattrName = camattrName + matchstr;
                                }
                                // The note name is the instance name, plus ".auto" for automatic
                                // tools. GetSpecificNote then finds the note from the attribute
                                // name.
                                targetAttrNote.SetStringValue2(camattrName, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                                // The note's text is the tool name. Its position comes from the
                                // selection point, which AutoAssignSPTool sets to the forming
                                // anchor beforehand.
                                this.CreateAnnotation(toolName, selMgr, selFace, camattrName);
                            }
                        }
                        // Also runs straight after a creation when AllwaysDisplay is false, since
                        // targetAttrName was filled above. That fills the new attribute and shows
                        // a callout.
                        if ((!AllwaysDisplay) && (targetAttrName != null) && (targetAttrShape != null))
                        {
                            if (toolName != null)
                            {
                                targetAttrName.SetStringValue2(toolName, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                                targetAttrShape.SetStringValue2(toolShape, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                            }
                            else
                            {
                                // A null tool name shows the stored name again without changing
                                // the attribute.
                                toolName = targetAttrName.GetStringValue();
                            }
                            // In this mode a callout is shown instead of a note.
                            this.CreateCallout((int)PRIRALIA.DataModel.DataStructure.DisplayName.DisplayName_Nake, toolName, selMgr, selfeat, selFace);
                        }
                    }
                }
                return mathTransform;
            }
            catch (Exception e)
            {
                _iSwApp.SendMsgToUser2(e.Message, (int)swMessageBoxIcon_e.swMbInformation, (int)swMessageBoxBtn_e.swMbOk);
                return mathTransform;
            }

        }
        private Attribute FindAttribute(Face2 selFace)
        {
            AttributeDef attrDef = null;
            Attribute thisAttr = null;
            bool isReDefine = false;
            string attrName = "shz_myNote";
            string camName = attrName;

            // Looks for a "shz_myNote" attribute on the face through a definition with one integer
            // parameter, which is built again on each call.
            attrDef = _iSwApp.DefineAttribute(camName) as AttributeDef;
            attrDef.AddParameter("spNote", (int)swParamType_e.swParamTypeInteger, 1, 0);
            isReDefine = attrDef.Register();

            Entity entity = (Entity)selFace;
            int index = 0;
            // Looks at instance indices 0–299 and takes the first found.
            while (index < 300)
            {
                // index counts instances of that definition on the face. The first one found stops
                // the search.
                thisAttr = entity.FindAttribute(attrDef, index) as Attribute;
                if (thisAttr != null) break;
                index++;
            }
            if (thisAttr != null)
            {
                // Only an attribute whose face is present, unsuppressed, visible and valid counts.
                if (!thisAttr.GetEntityState((int)swAttributeEntityState_e.swIsEntityDeleted) &&
                    !thisAttr.GetEntityState((int)swAttributeEntityState_e.swIsEntitySuppressed) &&
                    !thisAttr.GetEntityState((int)swAttributeEntityState_e.swIsEntityHidden) &&
                    !thisAttr.GetEntityState((int)swAttributeEntityState_e.swIsEntityInvalid)
                    )
                {
                    return thisAttr;
                }
            }
            return null;
        }
        private MathTransform CreateSPToolInstance2(Feature selfeat, Face2 selFace, SelectionMgr selMgr, string toolName, string toolShape)
        {
            // Same checks as CreateSPToolInstance, but the attribute and its notes come from
            // CreatAttribute and are placed at the feature's sketch points.
            MathTransform mathTransform = null;
            if (_stopSelectEvent)
            {
                return mathTransform;
            }
            try
            {
                if ((selfeat != null) && (selFace != null))
                {

                    string type = selfeat.GetTypeName2();
                    if ((type == "FormToolInstance") || (type == "HoleWzd"))
                    {
                        Parameter targetAttrName = this.GetFCPFCAMAttributeSPName(selfeat, "SPToolName");
                        Parameter targetAttrShape = this.GetFCPFCAMAttributeSPName(selfeat, "SPToolShape");
                        Parameter targetAttrNote = this.GetFCPFCAMAttributeSPName(selfeat, "SPToolNote");
                        Parameter targetAttrNoteshz = this.GetFCPFCAMAttributeSPName(selfeat, "SPToolNoteShz");
                        string matchstr = ".auto";
                        bool isExt = false;
                        if (toolName != null)
                        {
                            if (toolName.IndexOf(matchstr) > 0)
                            {
                                toolName = System.IO.Path.GetFileNameWithoutExtension(toolName);
                                isExt = true;
                            }
                        }

                        bool isCreateAttr = false;
                        if ((toolName != null) && (targetAttrName == null))
                        {

                            isCreateAttr = true;
                        }
                        if (isCreateAttr)
                        {
                            //list_pos是选择打刀工具的位置
                            List<double[]> list_pos = new List<double[]>();
                            List<SketchPoint> list_sketchPt = new List<SketchPoint>();
                            bool SelectRight = false;
                            // list_pos and list_sketchPt come back in matching order, which
                            // CreatAttribute relies on to pair each position with its sketch
                            // point.
                            list_pos = GetPointsFromFeature(selfeat, selFace, type, ref list_sketchPt, ref SelectRight);
                            CreatAttribute(selfeat, selFace, selMgr, toolName, toolShape,
                            matchstr, isExt, list_pos, list_sketchPt, SelectRight);
                        }
                        if ((!AllwaysDisplay) && (targetAttrName != null) && (targetAttrShape != null))
                        {
                            if (toolName != null)
                            {
                                targetAttrName.SetStringValue2(toolName, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                                targetAttrShape.SetStringValue2(toolShape, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                            }
                            else
                            {
                                toolName = targetAttrName.GetStringValue();
                            }
                            this.CreateCallout((int)PRIRALIA.DataModel.DataStructure.DisplayName.DisplayName_Nake, toolName, selMgr, selfeat, selFace);
                        }


                    }
                }
                return mathTransform;
            }
            catch (Exception e)
            {
                _iSwApp.SendMsgToUser2(e.Message, (int)swMessageBoxIcon_e.swMbInformation, (int)swMessageBoxBtn_e.swMbOk);
                return mathTransform;
            }

        }
        private List<MathTransform> CreateSPToolInstances(Feature selfeat, List<Face2> selFaces, SelectionMgr selMgr, string toolName, string toolShape)
        {
            // Computes one placement per face for a feature that has no attribute yet, without
            // creating attributes or notes. When the feature has one and AllwaysDisplay is false,
            // a callout per face is shown instead.
            MathTransform mathTransform = null;
            List<MathTransform> mathTransforms = new List<MathTransform>();
            if (_stopSelectEvent)
            {
                return mathTransforms;
            }
            try
            {
                if ((selfeat != null) && (selFaces.Count != 0))
                {

                    string type = selfeat.GetTypeName2();
                    if ((type == "FormToolInstance") || (type == "HoleWzd"))
                    {
                        Parameter targetAttrName = this.GetFCPFCAMAttributeSPName(selfeat, "SPToolName");
                        Parameter targetAttrShape = this.GetFCPFCAMAttributeSPName(selfeat, "SPToolShape");
                        Parameter targetAttrNote = this.GetFCPFCAMAttributeSPName(selfeat, "SPToolNote");
                        string matchstr = ".auto";
                        bool isExt = false;
                        if (toolName != null)
                        {
                            if (toolName.IndexOf(matchstr) > 0)
                            {
                                toolName = System.IO.Path.GetFileNameWithoutExtension(toolName);
                                isExt = true;
                            }
                        }
                        double[] pos;
                        if ((targetAttrName == null) && (toolName != null))
                        {
                            Face2 selFace;
                            for (int i = 0; i < selFaces.Count; i++)
                            {
                                selFace = selFaces[i];
                                MathTransform trans = MatchToolToFeature(selfeat, selFace, type, out pos);
                                mathTransforms.Add(trans);
                            }

                        }
                        if ((!AllwaysDisplay) && (targetAttrName != null) && (targetAttrShape != null))
                        {
                            if (toolName != null)
                            {
                                targetAttrName.SetStringValue2(toolName, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                                targetAttrShape.SetStringValue2(toolShape, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                            }
                            else
                            {
                                toolName = targetAttrName.GetStringValue();
                            }
                            Face2 selFace;
                            for (int i = 0; i < selFaces.Count; i++)
                            {
                                selFace = selFaces[i];
                                this.CreateCallout((int)PRIRALIA.DataModel.DataStructure.DisplayName.DisplayName_Nake, toolName, selMgr, selfeat, selFace);
                            }
                        }
                    }
                }
                return mathTransforms;
            }
            catch (Exception e)
            {
                _iSwApp.SendMsgToUser2(e.Message, (int)swMessageBoxIcon_e.swMbInformation, (int)swMessageBoxBtn_e.swMbOk);
                return mathTransforms;
            }
        }
        private void CreatAttribute(Feature selfeat, Face2 selFace, SelectionMgr selMgr, string toolName, string toolShape,
                                    string ext, bool isExt, List<double[]> list_pos, List<SketchPoint> list_sketchPt, bool SelectRight)
        {
            AttributeDef attrDef = null;
            Attribute thisAttr = null;
            Parameter attr_SPToolName = null;
            Parameter attr_SPToolShape = null;
            Parameter attr_SPToolNote = null;
            Parameter attr_SPToolCount = null;
            // Number of punch points, stored later in SPToolCount.
            int count = list_pos.Count;
            int counter = 0;
            string camName = "fcpCAMAttribute";
            bool isReDefine = false;
            // Same cumulative naming loop as CreateSPToolInstance, but the definition also carries
            // SPToolCount.
            while (!isReDefine)
            {
                if (counter > 0)
                {
                    camName += counter.ToString();
                    camName = camName.Replace('@', '_');
                }
                ++counter;
                attrDef = _iSwApp.DefineAttribute(camName) as AttributeDef;
                attrDef.AddParameter("SPToolName", (int)swParamType_e.swParamTypeString, 1, 0);
                attrDef.AddParameter("SPToolShape", (int)swParamType_e.swParamTypeString, 1, 0);
                attrDef.AddParameter("SPToolNote", (int)swParamType_e.swParamTypeString, 1, 0);
                // "SPToolCount" stores the number of punch points as a double.
                attrDef.AddParameter("SPToolCount", (int)swParamType_e.swParamTypeDouble, 0, 0);

                isReDefine = attrDef.Register();
            }
            int counter2 = 0;
            string camattrName = "PRIRALIA Process Attribute-1";
            while (thisAttr == null)
            {
                ++counter2;
                camattrName = toolName + "(" + counter2.ToString() + ")";
                camattrName = camattrName.Replace('@', '_');
                thisAttr = attrDef.CreateInstance5(_document, selfeat, camattrName, 0, (int)swInConfigurationOpts_e.swAllConfiguration);
            }
            _camAttrbute = camattrName;
            attr_SPToolName = thisAttr.GetParameter("SPToolName") as Parameter;
            attr_SPToolShape = thisAttr.GetParameter("SPToolShape") as Parameter;
            attr_SPToolNote = thisAttr.GetParameter("SPToolNote") as Parameter;
            attr_SPToolCount = thisAttr.GetParameter("SPToolCount") as Parameter;
            // Values and notes are written only in always-display mode.
            if (AllwaysDisplay)
            {
                attr_SPToolName.SetStringValue2(toolName, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                attr_SPToolShape.SetStringValue2(toolShape, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                if (isExt)
                {
                    camattrName = camattrName + ext;
                }
                attr_SPToolNote.SetStringValue2(camattrName, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                attr_SPToolCount.SetDoubleValue2(count, (int)swInConfigurationOpts_e.swAllConfiguration, "");
                int pointIndex = 0;

                // Without a confirmed sketch placement, one note is put at the selection point.
                // Otherwise each sketch point gets its own note.
                if (!SelectRight)
                {
                    // Index 1 is the pick point of the first selected object. A null result leaves
                    // the note where InsertNote placed it.
                    double[] pntInSheet = selMgr.GetSelectionPoint2(1, -1) as double[];
                    CreateAnnotation2(toolName, selMgr, selFace, camattrName, pntInSheet);
                }
                else
                {
                    // Three accepted sketch points give three notes. The first takes "Punch(1)",
                    // and the others become "Punch(1)(1)" and "Punch(1)(2)" through
                    // CreateAnnotation2.
                    SketchPoint skpnt;
                    foreach (double[] pntInSheet in list_pos)
                    {
                        skpnt = list_sketchPt[pointIndex];
                        ++pointIndex;
                        // Each sketch point is selected before its note is made, so the note's
                        // leader can attach to it.
                        skpnt.Select4(false, null);
                        CreateAnnotation2(toolName, selMgr, selFace, camattrName, pntInSheet);
                    }
                }

                // Clears the sketch-point selections made above.
                _document.ClearSelection2(true);
            }
        }

        /// <summary>
        /// Deletes only the note of the feature's attribute; the attribute and the tool body stay.
        /// </summary>
        public void DeleteSpecificNote(IFeature feat)
        {
            string type = feat.GetTypeName2();
            if ((type == "FormToolInstance") || (type == "HoleWzd"))
            {
                string camName = GetPRIRALIAAttributeName(feat);
                Annotation anno = this.GetSpecificNote(camName);
                // Raised around the select and delete so the selection handlers ignore them.
                _stopSelectEvent = true;
                if (anno != null)
                {
                    anno.Select3(true, null);
                    _document.Extension.DeleteSelection2((int)swDeleteSelectionOptions_e.swDelete_Children);
                }
                _stopSelectEvent = false;
            }
        }
        /// <summary>
        /// Deletes what MarkDeleteNoteAndAttr marked, taking one note and one attribute feature per
        /// call. It hides and drops the body stored under the first marked name that has one.
        /// </summary>
        public void DeleteSpecificNoteAndAttr()
        {
            if ((_deleteAnns.Count > 0) || (_deleteAtts.Count > 0))
            {
                _stopSelectEvent = true;
                try
                {
                    foreach (SolidWorks.Interop.sldworks.Annotation anno in _deleteAnns)
                    {
                        anno.Select3(false, null);
                        // Removes one item and leaves the loop at once, which avoids changing the
                        // list while iterating. Only the first marked note and feature are
                        // selected per call; the feature is appended to the note.
                        _deleteAnns.Remove(anno);
                        break;
                    }
                    foreach (SolidWorks.Interop.sldworks.Feature feat in _deleteAtts)
                    {
                        feat.Select2(true, -1);
                        _deleteAtts.Remove(feat);
                        break;
                    }
                    bool find;
                    foreach (string camItem in _deleteCamName)
                    {
                        if (_assignedTools.Count > 0)
                        {
                            find = false;
                            // This loop only tests membership. The removal happens after it,
                            // outside the enumeration of the keys.
                            foreach (string camName in _assignedTools.Keys)
                            {
                                if(camName==camItem)
                                {
                                    find = true;
                                    break;
                                }
                            }
                            if (find)
                            {
                                if (_assignedTools[camItem] != null)
                                {
                                    // The body is hidden before its entry is removed. Only the
                                    // first matching name is handled per call.
                                    _assignedTools[camItem].DisableDisplay = true;
                                    _assignedTools[camItem] = null;
                                    _assignedTools.Remove(camItem);
                                    break;
                                }
                            }
                        }
                    }

                    // Deletes only when no marked feature is left after the single removal above.
                    if (_deleteAtts.Count == 0)
                    {
                        // The two flags are added together, asking to delete absorbed features and
                        // children along with the selected items.
                        _document.Extension.DeleteSelection2((int)swDeleteSelectionOptions_e.swDelete_Absorbed + (int)swDeleteSelectionOptions_e.swDelete_Children);

                    }
                }
                catch (Exception ex)
                {
                    _iSwApp.SendMsgToUser2(ex.Message, 
                        (int)swMessageBoxIcon_e.swMbInformation, (int)swMessageBoxBtn_e.swMbOk);
                }
                // Reset even after an exception, since the catch does not rethrow.
                _stopSelectEvent = false;
            }
        }
        public void ReInit()
        {
            // Clears the guard flag and every pending list. MarkDeleteNoteAndAttr calls it before
            // marking a new selection.
            _stopSelectEvent = false;
            _deleteAnns.Clear();
            _deleteAtts.Clear();
            _deleteCamName.Clear();
            _deleteAttsShz.Clear();
        }
        private void SetSPTDisplayFlag()
        {
            // Applies _displayToolName to every note whose name, whole or without its extension,
            // equals a tool attribute name.
            List<string> featNames = GetPRIRALIAAttributeNames();
            Annotation anno = (Annotation)_document.GetFirstAnnotation2();
            while (anno != null)
            {
                string annoName = anno.GetName();
                int annoType = anno.GetType();
                if (annoType == (int)swAnnotationType_e.swNote)
                {
                    bool isToolNote = false;
                    Note swNote;
                    if ((annoName.IndexOf(".auto") > 0) || (annoName.IndexOf(".tmp") > 0))
                    {
                        swNote = (Note)anno.GetSpecificAnnotation();
                        // Skips ".auto" and ".tmp" notes whose ReadOnly state does not match the
                        // current unfold state, so the hidden twin stays hidden.
                        if (swNote.ReadOnly != IsSolidUnfold())
                        {
                            // The next annotation is fetched before continue, because the loop's
                            // own step sits at the end of the body.
                            anno = anno.GetNext3();
                            continue;
                        }
                    }
                    foreach (string name in featNames)
                    {
                        // With attribute "Punch(1)", the notes "Punch(1)", "Punch(1).auto" and
                        // "Punch(1).tmp" all match, except an ".auto" or ".tmp" note already
                        // skipped above for the wrong fold state.
                        if (annoName == name)
                        {
                            isToolNote = true;
                            break;
                        }
                        else
                        {
                            // Also matches with the extension dropped, so ".auto" and ".tmp" notes
                            // follow the setting.
                            string annoName2 = System.IO.Path.GetFileNameWithoutExtension(annoName);
                            if (annoName2 == name)
                            {
                                isToolNote = true;
                                break;
                            }
                        }
                    }
                    if (isToolNote)
                    {
                        anno.Visible = _displayToolName;
                    }
                }
                anno = anno.GetNext3();
            }
        }
    }
}
