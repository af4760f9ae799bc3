using System.Collections.Generic;
using com.melmedex.ingress.commons.serializable;

namespace com.melmedex.ingress.connector.model.spec
{
    /// <summary>The specification of one property of a model type: its default, allowed values and constraints.</summary>
    public abstract class PropertySpec
    {
        protected PropertySpec()
        {
        }

        protected PropertySpec(Variant defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public Variant DefaultValue { get; set; }

        public HashSet<Variant> Enumerations { get; set; } = new HashSet<Variant>();

        public bool Multivalued { get; set; }

        public string Category { get; set; }

        public string SpecifiedBy { get; set; }

        public Dictionary<string, Variant> Constraints { get; set; } = new Dictionary<string, Variant>();

        public void AddConstraint(string name, Variant value)
        {
            Constraints[name] = value;
        }

        protected abstract VariantDataType GetSpecType();
    }

    /// <summary>A child that a model type may hold: its name, how often it occurs and its type.</summary>
    public class ChildSpec
    {
        public string Name { get; set; }

        public string Occurs { get; set; }

        public string Type { get; set; }

        public override bool Equals(object obj)
        {
            ChildSpec other = obj as ChildSpec;
            return other != null && Equals(Name, other.Name) && Equals(Occurs, other.Occurs) && Equals(Type, other.Type);
        }

        public override int GetHashCode()
        {
            return (Name ?? "").GetHashCode() ^ (Occurs ?? "").GetHashCode() ^ (Type ?? "").GetHashCode();
        }
    }

    /// <summary>Mixins and custom actions that extend a model type.</summary>
    public class Extension
    {
        public HashSet<string> Mixins { get; set; } = new HashSet<string>();

        public ModelScript CustomActions { get; set; }
    }

    /// <summary>The custom actions of a model type.</summary>
    public class ModelScript
    {
        public List<CustomAction> CustomActions { get; set; } = new List<CustomAction>();

        /// <summary>Adds the other script's actions that this one does not hold yet.</summary>
        public void AppendCustomActions(ModelScript other)
        {
            foreach (CustomAction action in other.CustomActions)
            {
                if (!CustomActions.Contains(action))
                    CustomActions.Add(action);
            }
        }
    }
}
