// Stands in for Autodesk Inventor: its 1-based collections. Enumeration runs over a snapshot, so
// callers may delete items while they loop.
using System;
using System.Collections;
using System.Collections.Generic;
using Inventor;

namespace InventorStandIn
{
    public class Items<T> : IEnumerable
    {
        public readonly List<T> List = new List<T>();

        public Items() { }
        public Items(IEnumerable<T> items) { List.AddRange(items); }

        public int Count { get { return List.Count; } }

        public T this[int Index]
        {
            get
            {
                if (Index < 1 || Index > List.Count) throw new ArgumentException("Index out of range (collections are 1-based): " + Index);
                return List[Index - 1];
            }
        }

        public IEnumerator GetEnumerator() { return List.ToArray().GetEnumerator(); }
    }

    public class SFaces : Items<Face>, Faces { public SFaces(IEnumerable<Face> f) : base(f) { } }
    public class SEdges : Items<Edge>, Edges { public SEdges(IEnumerable<Edge> e) : base(e) { } }
    public class SEdgeLoops : Items<EdgeLoop>, EdgeLoops { public SEdgeLoops(IEnumerable<EdgeLoop> l) : base(l) { } }
    public class SViews : Items<View>, Views { }
    public class SFlatBendResults : Items<FlatBendResult>, FlatBendResults { }
    public class SFlatPunchResults : Items<FlatPunchResult>, FlatPunchResults { }
    public class SFlatPatternFeatures : Items<PartFeature>, FlatPatternFeatures { }

    public class SObjectsEnumerator : Items<object>, ObjectsEnumerator
    {
        public SObjectsEnumerator(IEnumerable<object> items) : base(items) { }
        object ObjectsEnumerator.this[int Index] { get { return this[Index]; } }
    }

    public class SObjectCollection : Items<object>, ObjectCollection
    {
        public void Add(object Object) { List.Add(Object); }
    }

    public class SNameValueMap : NameValueMap { }
}
