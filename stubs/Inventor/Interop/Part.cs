// Stands in for Autodesk Inventor's interop (Autodesk.Inventor.Interop): part and sheet-metal definitions,
// features, B-rep entities, flat pattern results, sketches, attributes and client graphics/features,
// declared plainly with the members the add-in calls.
using System.Collections;

namespace Inventor
{
    /// <summary>
    /// Members here, like those of every other enum in this file, number from zero by C# default,
    /// unlike Inventor's enums, whose members carry their own fixed values, so values saved or
    /// compared as integers differ from Inventor's.
    /// </summary>
    public enum ObjectTypeEnum
    {
        kGenericObject,
        kHoleFeatureObject,
        kPunchToolFeatureObject,
        kExtrudeFeatureObject,
        kFaceFeatureObject,
        kFlangeFeatureObject,
        kContourFlangeFeatureObject,
        kBendFeatureObject,
        kClientFeatureObject
    }

    public enum ValueTypeEnum
    {
        kIntegerType,
        kDoubleType,
        kStringType,
        kByteArrayType
    }

    public enum BendOrderSourceTypeEnum
    {
        kAutomaticBendOrder,
        kManualBendOrder
    }

    public enum PartFeatureExtentDirectionEnum
    {
        kPositiveExtentDirection,
        kNegativeExtentDirection,
        kSymmetricExtentDirection
    }

    public enum PartFeatureOperationEnum
    {
        kJoinOperation,
        kCutOperation,
        kIntersectOperation,
        kNewBodyOperation,
        kSurfaceOperation
    }

    public interface PartComponentDefinition
    {
        ClientGraphicsCollection ClientGraphicsCollection { get; }
        PartFeatures Features { get; }
        PlanarSketches Sketches { get; }
        WorkPlanes WorkPlanes { get; }
    }

    public interface SheetMetalComponentDefinition : PartComponentDefinition
    {
        new PartFeatures Features { get; }
        FlatPattern FlatPattern { get; }
        bool HasFlatPattern { get; }
        Parameter Thickness { get; }
        void Unfold();
    }

    public interface Parameter
    {
        string Name { get; }
        object Value { get; }
    }

    public interface PartFeatures : IEnumerable
    {
        int Count { get; }
        PartFeature this[object Index] { get; }
        ClientFeatures ClientFeatures { get; }
        ExtrudeFeatures ExtrudeFeatures { get; }
    }

    public interface PartFeature
    {
        AttributeSets AttributeSets { get; }
        Faces Faces { get; }
        /// <summary>
        /// Name has only a getter on PartFeature in this stub, while Inventor lets a feature be
        /// renamed through it; here only ClientFeature declares a settable Name.
        /// </summary>
        string Name { get; }
        bool Suppressed { get; }
        ObjectTypeEnum Type { get; }
        void Delete(bool RetainConsumedSketches = false, bool RetainDependentFeaturesAndSketches = false, bool RetainDependentWorkFeatures = false);
    }

    public interface PunchToolFeature : PartFeature
    {
        Parameter Angle { get; }
        ObjectCollection PunchCenterPoints { get; }
    }

    public interface HolePlacementDefinition
    {
    }

    public interface ExtrudeFeatures : IEnumerable
    {
        ExtrudeFeature AddByDistanceExtent(Profile Profile, object Distance, PartFeatureExtentDirectionEnum ExtentDirection, PartFeatureOperationEnum Operation, object TaperAngle = null);
    }

    public interface ExtrudeFeature : PartFeature
    {
        SurfaceBody SurfaceBody { get; }
    }

    public interface ClientFeatures : IEnumerable
    {
        /// <summary>Throws when no client feature has the name.</summary>
        ClientFeature this[object Index] { get; }
        ClientFeatureDefinition CreateDefinition(string FeatureType, object StartElement, object EndElement, object FeatureInputs = null);
        ClientFeature Add(ClientFeatureDefinition Definition, string ClientId);
    }

    public interface ClientFeatureDefinition
    {
    }

    public interface ClientFeature : PartFeature
    {
        new string Name { get; set; }
    }

    /// <summary>
    /// Declares no members in this stub, unlike Inventor's SurfaceBody, which exposes the body's
    /// faces, edges and other B-rep data.
    /// </summary>
    public interface SurfaceBody
    {
    }

    public interface SurfaceEvaluator
    {
        double Area { get; }
    }

    public interface Faces : IEnumerable
    {
        int Count { get; }
        Face this[int Index] { get; }
    }

    public interface Face
    {
        PartFeature CreatedByFeature { get; }
        EdgeLoops EdgeLoops { get; }
        Edges Edges { get; }
        SurfaceEvaluator Evaluator { get; }
        object Geometry { get; }
        string InternalName { get; }
        SurfaceTypeEnum SurfaceType { get; }
        Point GetClosestPointTo(Point InputPoint);
    }

    public interface EdgeLoops : IEnumerable
    {
        int Count { get; }
        EdgeLoop this[int Index] { get; }
    }

    public interface EdgeLoop
    {
        Edges Edges { get; }
        bool IsOuterEdgeLoop { get; }
        Box RangeBox { get; }
    }

    public interface Edges : IEnumerable
    {
        int Count { get; }
        Edge this[int Index] { get; }
    }

    public interface Edge
    {
        CurveTypeEnum CurveType { get; }
        CurveTypeEnum GeometryType { get; }
        Faces Faces { get; }
        object Geometry { get; }
        Point PointOnEdge { get; }
        Vertex StartVertex { get; }
        Vertex StopVertex { get; }
    }

    public interface Vertex
    {
        Point Point { get; }
        void GetPoint(ref double[] Point);
    }

    public interface FlatBendResults : IEnumerable
    {
        int Count { get; }
    }

    public interface FlatBendResult
    {
        double Angle { get; }
        Edge Edge { get; }
        double InnerRadius { get; }
        bool IsDirectionUp { get; }
        bool IsOnBottomFace { get; }
        double kFactor { get; }
        void GetBendOrder(out int BendOrder, out BendOrderSourceTypeEnum Source);
    }

    public interface AttributeSets : IEnumerable
    {
        int Count { get; }
        AttributeSet this[object Index] { get; }
        AttributeSet Add(string AttributeSetName, bool CopyWithOwner = false);
    }

    public interface AttributeSet : IEnumerable
    {
        string Name { get; }
        /// <summary>Null when the set holds no attribute of that name.</summary>
        Attribute this[object Index] { get; }
        Attribute Add(string AttributeName, ValueTypeEnum ValueType, object Value);
        void Delete();
    }

    public interface Attribute
    {
        string Name { get; }
        object Value { get; }
    }

    public interface PlanarSketches : IEnumerable
    {
        PlanarSketch Add(object PlanarEntity, bool UseFaceEdges = false);
    }

    public interface PlanarSketch
    {
        Profiles Profiles { get; }
        SketchArcs SketchArcs { get; }
        SketchCircles SketchCircles { get; }
        SketchLines SketchLines { get; }
        SketchPoints SketchPoints { get; }
        Matrix SketchToModelTransform { get; }
        void Delete();
    }

    public interface Profiles : IEnumerable
    {
        /// <summary>Throws when the sketch holds no closed loop.</summary>
        Profile AddForSolid(bool Combine = true, object ProfilePathSegments = null, object Reserved = null);
    }

    public interface Profile
    {
    }

    public interface SketchEntity
    {
    }

    public interface SketchPoint : SketchEntity
    {
        Point2d Geometry { get; }
        object Parent { get; }
    }

    public interface SketchPoints : IEnumerable
    {
        int Count { get; }
        SketchPoint this[int Index] { get; }
    }

    public interface SketchLine : SketchEntity
    {
        bool Centerline { get; }
        SketchPoint StartSketchPoint { get; }
        SketchPoint EndSketchPoint { get; }
    }

    public interface SketchLines : IEnumerable
    {
        int Count { get; }
        SketchLine AddByTwoPoints(object StartPoint, object EndPoint);
    }

    public interface SketchArc : SketchEntity
    {
        SketchPoint StartSketchPoint { get; }
        SketchPoint EndSketchPoint { get; }
    }

    public interface SketchArcs : IEnumerable
    {
        SketchArc AddByCenterStartEndPoint(object CenterPoint, object StartPoint, object EndPoint, bool CounterClockwise = true);
    }

    public interface SketchCircle : SketchEntity
    {
    }

    public interface SketchCircles : IEnumerable
    {
        SketchCircle AddByCenterRadius(object CenterPoint, double Radius);
    }

    public interface ClientGraphicsCollection : IEnumerable
    {
        int Count { get; }
        ClientGraphics Add(string ClientId);
    }

    public interface ClientGraphics : IEnumerable
    {
        string ClientId { get; }
        /// <summary>Graphics node at a 1-based index.</summary>
        GraphicsNode this[int Index] { get; }
        GraphicsNode AddNode(int NodeId);
        void Delete();
    }

    public interface GraphicsPrimitive
    {
    }

    public interface SurfaceGraphics : GraphicsPrimitive
    {
        Color Color { get; set; }
    }
}
