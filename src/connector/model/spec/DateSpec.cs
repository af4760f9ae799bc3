using System;

namespace com.melmedex.ingress.connector.model.spec
{
    /// <summary>
    ///     Specification for DATE properties.
    /// </summary>
    public class DateSpec : PropertySpec
    {
        /// <summary>
        ///     Default constructor for DateSpec.
        /// </summary>
        public DateSpec()
        {
        }

        /// <summary>
        ///     Constructor for DateSpec with a default value.
        /// </summary>
        /// <param name="defaultValue">Default spec value.</param>
        public DateSpec(DateTime defaultValue)
        {
            // The default is wrapped as a DATE variant, the same type GetSpecType reports, so the
            // stored default matches the spec's declared type.
            DefaultValue = new Variant(commons.serializable.VariantDataType.DATE, defaultValue);
        }

        /// <summary>
        /// Each subclass reports its own variant type. DATE properties use DATE here.
        /// </summary>
        protected override commons.serializable.VariantDataType GetSpecType()
        {
            return commons.serializable.VariantDataType.DATE;
        }
    }
}
