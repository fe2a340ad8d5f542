// Stands in for SolidWorks' features, attributes and attribute definitions. An attribute instance
// is itself a feature (type "Attribute") under the feature that owns it, named like the instance.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Attribute = SolidWorks.Interop.sldworks.Attribute;

namespace SolidWorksStandIn
{
    public class SwFeature : Feature
    {
        internal SwModelDoc Doc;
        public SwFeature Owner { get; internal set; }
        public readonly List<SwFeature> SubFeatures = new List<SwFeature>();
        public readonly List<SwFace> Faces = new List<SwFace>();
        internal object Specific;
        internal string TypeName;
        public bool Suppressed { get; internal set; }

        internal SwFeature(SwModelDoc doc, string name, string typeName)
        {
            Doc = doc;
            Name = name;
            TypeName = typeName;
        }

        public string Name { get; set; }
        public string GetTypeName2() { return TypeName; }
        public object GetSpecificFeature2() { return Specific; }
        public object GetDefinition() { return Specific; }
        public object GetFaces() { return Faces.Count == 0 ? null : Faces.ToArray(); }
        public int GetFaceCount() { return Faces.Count; }
        public object GetFirstSubFeature() { return SubFeatures.FirstOrDefault(); }

        public object GetNextSubFeature()
        {
            if (Owner == null) return null;
            int i = Owner.SubFeatures.IndexOf(this);
            return i >= 0 && i + 1 < Owner.SubFeatures.Count ? Owner.SubFeatures[i + 1] : null;
        }

        public object GetNextFeature()
        {
            int i = Doc.Features.IndexOf(this);
            return i >= 0 && i + 1 < Doc.Features.Count ? Doc.Features[i + 1] : null;
        }

        /// <summary>
        /// The configuration arguments are ignored: this stub gives one state, true when this
        /// feature or its owner is suppressed, while SolidWorks reports suppression for the
        /// configurations they name.
        /// </summary>
        public bool IIsSuppressed2(int Config_opt, int Config_count, ref string Config_names)
        {
            return Suppressed || (Owner != null && Owner.Suppressed);
        }

        /// <summary>What GetSelectedObjectType3 reports for this feature.</summary>
        internal int SelectionType
        {
            get
            {
                if (TypeName == "Attribute") return (int)swSelectType_e.swSelATTRIBUTES;
                if (TypeName == "ProfileFeature") return SwSelectionMgr.SelSketches;
                return (int)swSelectType_e.swSelBODYFEATURES;
            }
        }

        public bool Select(bool AppendFlag)
        {
            return Select2(AppendFlag, 0);
        }

        public bool Select2(bool Append, int Mark)
        {
            Doc.Selection.Add(this, SelectionType, Mark, null, Append);
            return true;
        }

        internal IEnumerable<SwFeature> SelfAndDescendants()
        {
            yield return this;
            foreach (SwFeature sub in SubFeatures)
                foreach (SwFeature f in sub.SelfAndDescendants())
                    yield return f;
        }

        public override string ToString() { return Name + " (" + TypeName + ")"; }
    }

    public class SwAttributeDef : AttributeDef
    {
        internal readonly string Name;
        internal readonly SwApp App;
        internal readonly List<Tuple<string, int, double>> Parameters = new List<Tuple<string, int, double>>();

        internal SwAttributeDef(SwApp app, string name)
        {
            App = app;
            Name = name;
        }

        public bool AddParameter(string NameIn, int Type, double DefaultValue, int Options)
        {
            if (Parameters.Any(p => p.Item1 == NameIn)) return false;
            Parameters.Add(Tuple.Create(NameIn, Type, DefaultValue));
            return true;
        }

        public bool Register()
        {
            App.RegisteredAttributes[Name] = this;
            return true;
        }

        /// <summary>
        /// Creates the instance and its attribute feature under the owner feature (or at the end of
        /// the feature list for any other owner). A name already used by a feature gives null.
        /// </summary>
        public Attribute CreateInstance5(ModelDoc2 OwnerDoc, object OwnerObj, string NameIn, int Options, int ConfigurationOption)
        {
            SwModelDoc doc = OwnerDoc as SwModelDoc;
            if (doc == null || doc.FindFeature(NameIn) != null) return null;
            SwAttribute attr = new SwAttribute(this, OwnerObj);
            SwFeature owner = OwnerObj as SwFeature;
            SwFeature feat = new SwFeature(doc, NameIn, "Attribute") { Specific = attr, Owner = owner };
            attr.Feature = feat;
            if (owner != null) owner.SubFeatures.Add(feat);
            else doc.Features.Add(feat);
            doc.OnChanged();
            return attr;
        }
    }

    public class SwAttribute : Attribute
    {
        internal readonly SwAttributeDef Definition;
        internal readonly object Owner;
        internal SwFeature Feature;
        internal readonly Dictionary<string, SwParameter> Parameters = new Dictionary<string, SwParameter>();

        internal SwAttribute(SwAttributeDef def, object owner)
        {
            Definition = def;
            Owner = owner;
            foreach (var p in def.Parameters)
                Parameters[p.Item1] = new SwParameter(p.Item2, p.Item3);
        }

        public string GetName() { return Feature.Name; }

        public object GetParameter(string NameIn)
        {
            SwParameter p;
            return Parameters.TryGetValue(NameIn, out p) ? p : null;
        }

        public bool GetEntityState(int WhichState)
        {
            SwFeature ownerFeature = Owner as SwFeature ?? (Owner is SwFace ? ((SwFace)Owner).Feature : null);
            // Only the deleted and suppressed states are worked out in this stub, and any other
            // state always gives false, whereas SolidWorks checks the entity for those states too.
            switch ((swAttributeEntityState_e)WhichState)
            {
                case swAttributeEntityState_e.swIsEntityDeleted:
                    return ownerFeature != null && ownerFeature.Doc.FindFeature(ownerFeature.Name) != ownerFeature;
                case swAttributeEntityState_e.swIsEntitySuppressed:
                    return ownerFeature != null && ownerFeature.Suppressed;
                default:
                    return false;
            }
        }
    }

    public class SwParameter : Parameter
    {
        internal readonly int Type;
        internal string StringValue = "";
        internal double DoubleValue;

        internal SwParameter(int type, double defaultValue)
        {
            Type = type;
            DoubleValue = defaultValue;
        }

        public string GetStringValue()
        {
            return Type == (int)swParamType_e.swParamTypeString ? StringValue : DoubleValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The configuration arguments are ignored, so one value serves every configuration, unlike
        /// SolidWorks, where ConfigurationOption can limit a value to some configurations.
        /// </summary>
        public bool SetStringValue2(string StringValue, int ConfigurationOption, string ConfigurationName)
        {
            this.StringValue = StringValue ?? "";
            return true;
        }

        /// <summary>
        /// As with SetStringValue2, the configuration arguments are ignored and one value serves
        /// every configuration.
        /// </summary>
        public bool SetDoubleValue2(double Value, int ConfigurationOption, string ConfigurationName)
        {
            DoubleValue = Value;
            return true;
        }
    }
}
