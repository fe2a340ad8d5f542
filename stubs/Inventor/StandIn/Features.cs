// Stands in for Autodesk Inventor: part features (hole, punch, extrude and the sheet-metal base
// features), parameters and attribute sets.
using System;
using System.Collections.Generic;
using Inventor;
using Attribute = Inventor.Attribute;

namespace InventorStandIn
{
    public class SParameter : Parameter
    {
        public SParameter(string name, double value) { Name = name; Value = value; }
        public string Name { get; private set; }
        /// <summary>
        /// Value has no public setter in this stub, while Inventor lets a parameter's value be set
        /// to drive the model.
        /// </summary>
        public object Value { get; private set; }
    }

    public class SFeature : PartFeature
    {
        public readonly List<Face> FaceList = new List<Face>();
        public readonly SAttributeSets Attributes = new SAttributeSets();
        public SPartDefinition Owner;

        public SFeature(SPartDefinition owner, string name, ObjectTypeEnum type)
        {
            Owner = owner; Name = name; Type = type;
        }

        public AttributeSets AttributeSets { get { return Attributes; } }
        public Faces Faces { get { return new SFaces(FaceList); } }
        public string Name { get; set; }
        /// <summary>
        /// Setting Suppressed changes nothing else here, whereas in Inventor it removes the
        /// feature's effect on the part.
        /// </summary>
        public bool Suppressed { get; set; }
        public ObjectTypeEnum Type { get; private set; }

        /// <summary>
        /// The three retain flags are ignored and only this feature is removed, while Inventor uses
        /// them to keep or delete consumed sketches and dependent features.
        /// </summary>
        public void Delete(bool RetainConsumedSketches = false, bool RetainDependentFeaturesAndSketches = false, bool RetainDependentWorkFeatures = false)
        {
            Owner.RemoveFeature(this);
        }

        public override string ToString() { return Name; }
    }

    public class SHoleFeature : SFeature, HoleFeature
    {
        public SHoleFeature(SPartDefinition owner, string name) : base(owner, name, ObjectTypeEnum.kHoleFeatureObject) { }
        public ObjectCollection HoleCenterPoints { get; set; }
        /// <summary>
        /// Both accessors throw in this stub, while Inventor returns and accepts the hole's
        /// placement definition.
        /// </summary>
        public HolePlacementDefinition PlacementDefinition { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public double Radius;
    }

    public class SPunchFeature : SFeature, PunchToolFeature
    {
        public SPunchFeature(SPartDefinition owner, string name, double angle) : base(owner, name, ObjectTypeEnum.kPunchToolFeatureObject)
        {
            Angle = new SParameter("Angle", angle);
        }
        public Parameter Angle { get; private set; }
        public ObjectCollection PunchCenterPoints { get; set; }
        public double Radius;
        public bool DirectionUp;
    }

    public class SExtrudeFeature : SFeature, ExtrudeFeature
    {
        public SExtrudeFeature(SPartDefinition owner, string name, SBody body) : base(owner, name, ObjectTypeEnum.kExtrudeFeatureObject)
        {
            SurfaceBody = body;
        }
        public SurfaceBody SurfaceBody { get; private set; }
    }

    public class SAttributeSets : Items<AttributeSet>, AttributeSets
    {
        public AttributeSet this[object Index]
        {
            get
            {
                if (Index is int) return base[(int)Index];
                // An unknown name gives null here, unlike Inventor, which raises an error when no
                // set has that name.
                return List.Find(s => s.Name == (string)Index);
            }
        }

        public AttributeSet Add(string AttributeSetName, bool CopyWithOwner = false)
        {
            if (List.Exists(s => s.Name == AttributeSetName))
                throw new ArgumentException("An attribute set named " + AttributeSetName + " already exists.");
            SAttributeSet set = new SAttributeSet(this, AttributeSetName);
            List.Add(set);
            return set;
        }
    }

    public class SAttributeSet : Items<Attribute>, AttributeSet
    {
        readonly SAttributeSets _owner;
        public SAttributeSet(SAttributeSets owner, string name) { _owner = owner; Name = name; }
        public string Name { get; private set; }

        public Attribute this[object Index]
        {
            get { return Index is int ? base[(int)Index] : List.Find(a => a.Name == (string)Index); }
        }

        public Attribute Add(string AttributeName, ValueTypeEnum ValueType, object Value)
        {
            if (List.Exists(x => x.Name == AttributeName))
                throw new ArgumentException("An attribute named " + AttributeName + " already exists.");
            SAttribute a = new SAttribute(AttributeName, Value);
            List.Add(a);
            return a;
        }

        public void Delete() { _owner.List.Remove(this); }
    }

    public class SAttribute : Attribute
    {
        public SAttribute(string name, object value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public class SPartFeatures : Items<PartFeature>, PartFeatures
    {
        readonly SPartDefinition _owner;
        public SPartFeatures(SPartDefinition owner) { _owner = owner; }

        public PartFeature this[object Index]
        {
            get
            {
                if (Index is int) return base[(int)Index];
                PartFeature f = List.Find(x => x.Name == (string)Index);
                if (f == null) throw new ArgumentException("No feature named " + Index);
                return f;
            }
        }

        public ClientFeatures ClientFeatures { get { return new SClientFeatures(); } }
        /// <summary>
        /// A new, empty collection is returned on each call, so existing extrusions are not listed,
        /// while Inventor's ExtrudeFeatures enumerates the part's extrusions.
        /// </summary>
        public ExtrudeFeatures ExtrudeFeatures { get { return new SExtrudeFeatures(_owner); } }
    }

    public class SExtrudeFeatures : Items<ExtrudeFeature>, ExtrudeFeatures
    {
        readonly SPartDefinition _owner;
        public SExtrudeFeatures(SPartDefinition owner) { _owner = owner; }

        /// <summary>
        /// Operation and TaperAngle are ignored, and any direction other than negative extrudes
        /// positively, so a symmetric extent is not split; Distance must convert to a number, while
        /// Inventor also accepts expression strings.
        /// </summary>
        public ExtrudeFeature AddByDistanceExtent(Profile Profile, object Distance, PartFeatureExtentDirectionEnum ExtentDirection, PartFeatureOperationEnum Operation, object TaperAngle = null)
        {
            SProfile profile = (SProfile)Profile;
            double d = Convert.ToDouble(Distance);
            if (ExtentDirection == PartFeatureExtentDirectionEnum.kNegativeExtentDirection) d = -d;
            SVector n = profile.Sketch.Normal;
            SBody body = new SBody();
            body.Loops.AddRange(profile.ModelLoops());
            body.Extrusion = new SVector(n.X * d, n.Y * d, n.Z * d);
            SExtrudeFeature f = new SExtrudeFeature(_owner, "Extrusion" + (++_owner.ExtrudeCount), body);
            _owner.FeatureList.List.Add(f);
            return f;
        }
    }

    /// <summary>Client features are not kept by this host: looking one up throws, as for an absent name.</summary>
    public class SClientFeatures : Items<ClientFeature>, ClientFeatures
    {
        public ClientFeature this[object Index] { get { throw new ArgumentException("No client feature " + Index); } }
        public ClientFeatureDefinition CreateDefinition(string FeatureType, object StartElement, object EndElement, object FeatureInputs = null) { throw new NotImplementedException(); }
        public ClientFeature Add(ClientFeatureDefinition Definition, string ClientId) { throw new NotImplementedException(); }
    }
}
