// Stands in for Autodesk Inventor: the sheet-metal part definition, its flat pattern (top face,
// bend and punch results, folded-to-flat entity map) and client graphics.
using System;
using System.Collections.Generic;
using Inventor;

namespace InventorStandIn
{
    public class SPartDefinition : SheetMetalComponentDefinition
    {
        public readonly SPartFeatures FeatureList;
        public readonly SClientGraphicsCollection Graphics = new SClientGraphicsCollection();
        public readonly SPlanarSketches SketchList = new SPlanarSketches();
        public readonly SWorkPlanes Planes = new SWorkPlanes();
        public SFlatPattern Flat;
        public bool Unfolded;
        public int ExtrudeCount;
        /// <summary>Removes a feature's faces and edges from the model and the flat pattern.</summary>
        public readonly Dictionary<SFeature, Action> Removers = new Dictionary<SFeature, Action>();

        public SPartDefinition(double thickness)
        {
            FeatureList = new SPartFeatures(this);
            Thickness = new SParameter("Thickness", thickness);
            Flat = new SFlatPattern();
        }

        public ClientGraphicsCollection ClientGraphicsCollection { get { return Graphics; } }
        public PartFeatures Features { get { return FeatureList; } }
        public PlanarSketches Sketches { get { return SketchList; } }
        public WorkPlanes WorkPlanes { get { return Planes; } }
        public FlatPattern FlatPattern { get { return Unfolded ? Flat : null; } }
        public bool HasFlatPattern { get { return Unfolded; } }
        public Parameter Thickness { get; private set; }
        public void Unfold() { Unfolded = true; }

        public void RemoveFeature(SFeature f)
        {
            FeatureList.List.Remove(f);
            Action remove;
            if (Removers.TryGetValue(f, out remove)) remove();
            Removers.Remove(f);
        }
    }

    public class SFlatPattern : FlatPattern
    {
        public SFace Top, Bottom;
        public readonly SFlatBendResults Bends = new SFlatBendResults();
        public readonly SFlatPunchResults Punches = new SFlatPunchResults();
        public readonly SFlatPatternFeatures FeatureList = new SFlatPatternFeatures();
        public readonly SClientGraphicsCollection Graphics = new SClientGraphicsCollection();
        /// <summary>Folded-model face or edge to its flat-pattern counterpart.</summary>
        public readonly Dictionary<object, object> EntityMap = new Dictionary<object, object>();

        public object GetFlatPatternEntity(object SheetMetalEntity)
        {
            object flat;
            return SheetMetalEntity != null && EntityMap.TryGetValue(SheetMetalEntity, out flat) ? flat : null;
        }

        public ClientGraphicsCollection ClientGraphicsCollection { get { return Graphics; } }
        public Face TopFace { get { return Top; } }
        public Face BottomFace { get { return Bottom; } }
        public FlatBendResults FlatBendResults { get { return Bends; } }
        public FlatPunchResults FlatPunchResults { get { return Punches; } }
        public FlatPatternFeatures Features { get { return FeatureList; } }
    }

    public class SFlatBendResult : FlatBendResult
    {
        public double Angle { get; set; }
        public Edge Edge { get; set; }
        public double InnerRadius { get; set; }
        public bool IsDirectionUp { get; set; }
        public bool IsOnBottomFace { get; set; }
        public double kFactor { get; set; }
        public int Order;

        public void GetBendOrder(out int BendOrder, out BendOrderSourceTypeEnum Source)
        {
            BendOrder = Order;
            // The source is always reported as automatic in this stub, whereas Inventor reports
            // whether the bend order was set automatically or by the user.
            Source = BendOrderSourceTypeEnum.kAutomaticBendOrder;
        }
    }

    public class SFlatPunchResult : FlatPunchResult
    {
        public string InternalName { get; set; }
        public Faces Faces { get { return new SFaces(FaceList); } }
        public List<Face> FaceList = new List<Face>();
        public bool IsDirectionUp { get; set; }
        public Point Position { get; set; }
        public double Angle { get; set; }
        public Point FoldedPosition { get; set; }
    }

    public class SClientGraphicsCollection : Items<ClientGraphics>, ClientGraphicsCollection
    {
        public ClientGraphics Add(string ClientId)
        {
            SClientGraphics g = new SClientGraphics(this, ClientId);
            List.Add(g);
            return g;
        }
    }

    public class SClientGraphics : Items<GraphicsNode>, ClientGraphics
    {
        readonly SClientGraphicsCollection _owner;
        public SClientGraphics(SClientGraphicsCollection owner, string id) { _owner = owner; ClientId = id; }
        public string ClientId { get; private set; }

        /// <summary>
        /// NodeId is ignored in this stub, while Inventor gives the new node that Id.
        /// </summary>
        public GraphicsNode AddNode(int NodeId)
        {
            SGraphicsNode n = new SGraphicsNode();
            List.Add(n);
            return n;
        }

        public void Delete() { _owner.List.Remove(this); }
    }

    public class SGraphicsNode : Items<GraphicsPrimitive>, GraphicsNode
    {
        public SurfaceGraphics AddSurfaceGraphics(object Surfaces)
        {
            SBody body = Surfaces as SBody;
            if (body == null) throw new ArgumentException("A transient surface body is needed.");
            SSurfaceGraphics g = new SSurfaceGraphics(body);
            List.Add(g);
            return g;
        }
    }

    public class SSurfaceGraphics : SurfaceGraphics
    {
        public readonly SBody Body;
        public SSurfaceGraphics(SBody body) { Body = body; }
        public Color Color { get; set; }
    }
}
