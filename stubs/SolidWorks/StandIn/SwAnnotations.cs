// Stands in for SolidWorks' notes, annotations, callouts and the selection manager.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;

namespace SolidWorksStandIn
{
    public class SwNote : Note
    {
        internal SwAnnotation Annotation;
        public string Text { get; internal set; }
        public bool ReadOnly { get; set; }
        public double Angle { get; set; }
        public int BalloonStyle { get; private set; }

        public string GetName() { return Annotation.Name; }
        public object GetAnnotation() { return Annotation; }
        public bool SetName(string NameIn) { return Annotation.SetName(NameIn); }

        /// <summary>
        /// Only the style is kept and Size is ignored, unlike SolidWorks, which also applies the
        /// balloon size; the result is always true here.
        /// </summary>
        public bool SetBalloon(int Style, int Size)
        {
            BalloonStyle = Style;
            return true;
        }

        public override string ToString() { return Annotation.Name + ": " + Text; }
    }

    public class SwAnnotation : Annotation
    {
        internal SwModelDoc Doc;
        public SwNote Note { get; internal set; }
        internal string Name;
        public double[] Position = new double[3];
        public bool HasLeader { get; private set; }
        public int Visible { get; set; }

        internal SwAnnotation()
        {
            Visible = (int)swAnnotationVisibilityState_e.swAnnotationVisible;
        }

        public string GetName() { return Name; }
        /// <summary>
        /// Every annotation reports itself a note in this stub, whereas SolidWorks gives each
        /// annotation's actual type.
        /// </summary>
        int IAnnotation.GetType() { return (int)swAnnotationType_e.swNote; }
        public object GetSpecificAnnotation() { return Note; }
        public object GetPosition() { return (double[])Position.Clone(); }

        public Annotation GetNext3()
        {
            int i = Doc.Annotations.IndexOf(this);
            return i >= 0 && i + 1 < Doc.Annotations.Count ? Doc.Annotations[i + 1] : null;
        }

        // A name used by another annotation of the document is refused.
        public bool SetName(string NameIn)
        {
            if (string.IsNullOrEmpty(NameIn) || Doc.Annotations.Any(a => a != this && a.Name == NameIn)) return false;
            Name = NameIn;
            Doc.OnChanged();
            return true;
        }

        /// <summary>
        /// Data is ignored and the note always goes in with mark 0, whereas in SolidWorks the
        /// SelectData supplies the mark.
        /// </summary>
        public bool Select3(bool Append, SelectData Data)
        {
            Doc.Selection.Add(Note, (int)swSelectType_e.swSelNOTES, 0, (double[])Position.Clone(), Append);
            return true;
        }

        public bool SetPosition(double X, double Y, double Z)
        {
            Position = new[] { X, Y, Z };
            return true;
        }

        /// <summary>
        /// Only whether a leader is shown is kept; the side, arrow style, bend and other options
        /// that SolidWorks applies are ignored.
        /// </summary>
        public int SetLeader2(bool Leader, int LeaderSide, bool SmartArrowHeadStyle, bool BentLeader, bool Perpendicular, bool AllAround)
        {
            HasLeader = Leader;
            return 0;
        }

        public int SetLeader3(int LeaderStyle, int LeaderSide, bool SmartArrowHeadStyle, bool Perpendicular, bool AllAround, bool Dashed)
        {
            HasLeader = LeaderStyle != (int)swLeaderStyle_e.swNO_LEADER;
            return 0;
        }

        /// <summary>
        /// Does nothing and reports success, whereas SolidWorks applies the text format to the
        /// annotation.
        /// </summary>
        public bool SetTextFormat(int Index, bool UseDoc, object TextFormat) { return true; }
    }

    public class SwSelectData : SelectData
    {
    }

    /// <summary>A callout row set; EditValue plays the user typing into a row.</summary>
    public class SwCallout : Callout
    {
        internal readonly ISwCalloutHandler Handler;
        public readonly Dictionary<int, string> Labels = new Dictionary<int, string>();
        public readonly Dictionary<int, string> Values = new Dictionary<int, string>();
        public readonly Dictionary<int, bool> Inactive = new Dictionary<int, bool>();
        public readonly Dictionary<int, double[]> Targets = new Dictionary<int, double[]>();
        public int TargetStyle { get; set; }
        public bool MultipleLeaders { get; set; }
        public bool LeaderVisible { get; private set; }

        internal SwCallout(ISwCalloutHandler handler) { Handler = handler; }

        public void set_Label2(int RowID, string value) { Labels[RowID] = value; }
        public void set_Value(int RowID, string value) { Values[RowID] = value; }
        public void set_ValueInactive(int RowID, bool value) { Inactive[RowID] = value; }
        public void SetTargetPoint(int RowID, double XPos, double YPos, double ZPos) { Targets[RowID] = new[] { XPos, YPos, ZPos }; }

        public bool SetLeader(bool Visible, bool Multiple)
        {
            LeaderVisible = Visible;
            MultipleLeaders = Multiple;
            return true;
        }

        /// <summary>The user edits a row: the handler decides whether the value is taken.</summary>
        public bool EditValue(int row, string text)
        {
            bool isInactive;
            if (Inactive.TryGetValue(row, out isInactive) && isInactive) return false;
            if (Handler != null && !Handler.OnStringValueChanged(this, row, text)) return false;
            Values[row] = text;
            return true;
        }
    }

    public class SwSelectionMgr : SelectionMgr
    {
        public const int SelSketches = 9, SelSketchPoints = 11;

        public class Item
        {
            public object Object;
            public int Type, Mark;
            public double[] Point;
            public SwCallout Callout;
        }

        internal readonly List<Item> Items = new List<Item>();

        internal void Add(object obj, int type, int mark, double[] point, bool append)
        {
            if (!append) Items.Clear();
            Items.RemoveAll(i => i.Object == obj);
            Items.Add(new Item { Object = obj, Type = type, Mark = mark, Point = point });
        }

        internal void Remove(object obj) { Items.RemoveAll(i => i.Object == obj); }

        internal void Clear() { Items.Clear(); }

        private List<Item> Marked(int mark)
        {
            return mark == -1 ? Items : Items.Where(i => i.Mark == mark).ToList();
        }

        // Index is 1-based; -1 stands for the last selected object.
        private Item At(int index, int mark)
        {
            List<Item> items = Marked(mark);
            if (index == -1) return items.LastOrDefault();
            return index >= 1 && index <= items.Count ? items[index - 1] : null;
        }

        public IEnumerable<object> SelectedObjects { get { return Items.Select(i => i.Object); } }

        public int GetSelectedObjectCount2(int Mark) { return Marked(Mark).Count; }

        public object GetSelectedObject6(int Index, int Mark)
        {
            Item i = At(Index, Mark);
            return i == null ? null : i.Object;
        }

        public int GetSelectedObjectType3(int Index, int Mark)
        {
            Item i = At(Index, Mark);
            return i == null ? (int)swSelectType_e.swSelNOTHING : i.Type;
        }

        public object GetSelectionPoint2(int Index, int Mark)
        {
            Item i = At(Index, Mark);
            return i == null || i.Point == null ? null : (double[])i.Point.Clone();
        }

        /// <summary>
        /// Mark is ignored and Index counts over the whole selection, unlike SolidWorks, which
        /// counts Index among the objects carrying that mark.
        /// </summary>
        public bool SetSelectionPoint2(int Index, int Mark, double X, double Y, double Z)
        {
            Item i = At(Index, -1);
            if (i == null) return false;
            i.Point = new[] { X, Y, Z };
            return true;
        }

        public SelectData CreateSelectData() { return new SwSelectData(); }

        /// <summary>
        /// NumberOfRows is ignored and rows exist only once a label, value or target is set for
        /// them, whereas SolidWorks makes the callout with that many rows.
        /// </summary>
        public Callout CreateCallout2(int NumberOfRows, object LpHandler)
        {
            return new SwCallout(LpHandler as ISwCalloutHandler);
        }

        public bool SetCallout(int Index, Callout PCallout)
        {
            Item i = At(Index, -1);
            if (i == null) return false;
            i.Callout = (SwCallout)PCallout;
            return true;
        }

        /// <summary>The callouts shown on the present selection.</summary>
        public IEnumerable<SwCallout> Callouts { get { return Items.Where(i => i.Callout != null).Select(i => i.Callout); } }
    }
}
