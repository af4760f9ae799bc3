/*
 * Describes a double-valued property, storing its bounds as DOUBLE variants and its quantity and
 * unit as STRING constraints, all in the inherited constraint map. Bound setters clamp the default
 * of a single-valued spec the same way IntSpec does. The value constructor starts with infinite
 * bounds, so both bound entries exist.
 */
using com.melmedex.ingress.commons.serializable;

namespace com.melmedex.ingress.connector.model.spec
{
    public class RealSpec : NumberSpec<double>
    {
        public RealSpec()
        {
        }

        public RealSpec(double defaultValue) : base()
        {
            DefaultValue = new Variant(VariantDataType.DOUBLE, defaultValue);
            // Infinite bounds never clamp a finite default. A NaN default compares false in both
            // directions, so it is kept as it is.
            SetMin(double.NegativeInfinity);
            SetMax(double.PositiveInfinity);
        }

        public const string QUANTITY_CONSTRAINT = "quantity";

        public const string UNIT_CONSTRAINT = "unit";

        /// <summary>
        /// Quantity and unit are stored only through SetQuantity and SetUnit.
        /// </summary>
        public string GetQuantity()
        {
            return Constraints[QUANTITY_CONSTRAINT].GetString();
        }

        public string GetUnit()
        {
            return Constraints[UNIT_CONSTRAINT].GetString();
        }

        public override void SetMax(double max)
        {
            AddConstraint(MAX_CONSTRAINT, new Variant(VariantDataType.DOUBLE, max));
            // For example, a default of 2.5 followed by SetMax(1.0) becomes 1.0. A multivalued
            // spec keeps its default unchanged.
            if (!Multivalued && DefaultValue.GetDouble() > max)
            {
                DefaultValue = new Variant(VariantDataType.DOUBLE, max);
            }
        }

        public override void SetMin(double min)
        {
            AddConstraint(MIN_CONSTRAINT, new Variant(VariantDataType.DOUBLE, min));
            if (!Multivalued && DefaultValue.GetDouble() < min)
            {
                DefaultValue = new Variant(VariantDataType.DOUBLE, min);
            }
        }

        public void SetQuantity(string quantity)
        {
            AddConstraint(QUANTITY_CONSTRAINT, new Variant(VariantDataType.STRING, quantity));
        }

        public void SetUnit(string unit)
        {
            AddConstraint(UNIT_CONSTRAINT, new Variant(VariantDataType.STRING, unit));
        }

        protected override VariantDataType GetSpecType()
        {
            return VariantDataType.DOUBLE;
        }
    }
}
