using System.Collections.Generic;

namespace com.melmedex.ingress.connector.model.spec
{
    /// <summary>
    ///     Specification for STRING properties.
    /// </summary>
    public class StringSpec : PropertySpec
    {
        /// <summary>
        ///     Rows UI hint.
        /// </summary>
        private int rows;

        /// <summary>
        ///     Get the number of rows UI hint.
        /// </summary>
        /// <returns> the number of rows UI hint</returns>
        public int Rows
        {
            get { return rows; }
            // Accepted as given, with no range check. Zero and negative values are stored
            // unchanged.
            set { rows = value; }
        }

        /// <summary>
        ///     Default constructor for StringSpec.
        /// </summary>
        public StringSpec()
        {
        }

        /// <summary>
        ///     Constructor for StringSpec with a default value.
        /// </summary>
        /// <param name="defaultValue">Default spec value.</param>
        public StringSpec(string defaultValue)
        {
            DefaultValue = new Variant(commons.serializable.VariantDataType.STRING, defaultValue);
        }

        /// <summary>
        ///     Constructor for StringSpec with a LIST of default value.
        /// </summary>
        /// <param name="defaultValues">Default spec values.</param>
        public StringSpec(List<string> defaultValues)
        {
            // Each string is wrapped as its own STRING variant, keeping the input order. An empty
            // list gives an empty LIST default, and a null list throws.
            Variant[] variants = new Variant[defaultValues.Count];
            for (int i = 0; i < defaultValues.Count; i++)
            {
                variants[i] = new Variant(commons.serializable.VariantDataType.STRING, defaultValues[i]);
            }
            // The default is a LIST of STRING variants, yet GetSpecType still reports STRING. The
            // element type defines the spec, whether there is one default or several.
            DefaultValue = new Variant(commons.serializable.VariantDataType.LIST, variants);
        }

        protected override commons.serializable.VariantDataType GetSpecType()
        {
            return commons.serializable.VariantDataType.STRING;
        }
    }
}
