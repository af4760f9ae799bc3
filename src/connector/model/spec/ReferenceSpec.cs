namespace com.melmedex.ingress.connector.model.spec
{
    /// <summary>
    ///     Specification for REFERENCE properties.
    /// </summary>
    public class ReferenceSpec : PropertySpec
    {
        /// <summary>
        ///     Base type constraint name.
        /// </summary>
        public const string BASE_TYPE_CONSTRAINT = "baseType";

        /// <summary>
        ///     Default constructor for ReferenceSpec.
        /// </summary>
        public ReferenceSpec()
        {
        }

        /// <summary>
        ///     Constructor for ReferenceSpec with a default value.
        /// </summary>
        /// <param name="defaultValue">Default spec value.</param>
        public ReferenceSpec(Reference defaultValue)
        {
            // The default is tagged SOFT_REFERENCE, not a separate reference type, to match what
            // GetSpecType returns.
            DefaultValue = new Variant(commons.serializable.VariantDataType.SOFT_REFERENCE, defaultValue);
        }

        /// <summary>
        ///     Return the reference base type.
        /// </summary>
        /// <returns>The reference base type</returns>
        public string GetBaseType()
        {
            // Reads the constraint under the "baseType" key. This relies on SetBaseType having
            // stored a STRING variant there first.
            return Constraints[BASE_TYPE_CONSTRAINT].GetString();
        }

        /// <summary>
        ///     Set the reference base type.
        /// </summary>
        public void SetBaseType(string baseType)
        {
            // The base type is stored as a generic constraint under BASE_TYPE_CONSTRAINT instead
            // of in a dedicated field, so GetBaseType must read it back with the same key.
            AddConstraint(BASE_TYPE_CONSTRAINT,
                new Variant(commons.serializable.VariantDataType.STRING, baseType));
        }

        /// <summary>
        /// References are declared as SOFT_REFERENCE, matching the variant type of the default
        /// value.
        /// </summary>
        protected override commons.serializable.VariantDataType GetSpecType()
        {
            return commons.serializable.VariantDataType.SOFT_REFERENCE;
        }
    }
}
