/*
 * Describes an integer property whose 64-bit bounds and default are stored as LONG variants, with
 * the bounds kept in the inherited constraint map. Setting a bound on a single-valued spec clamps
 * the default into range; for example, a default of 50 followed by SetMax(10) becomes 10.
 */
using com.melmedex.ingress.commons.serializable;

namespace com.melmedex.ingress.connector.model.spec
{
    public class IntSpec : NumberSpec<long>
    {
        public IntSpec()
        {
        }

        public IntSpec(long defaultValue) : base()
        {
            // The default must be set before the bounds, because SetMin and SetMax read it in
            // order to clamp it.
            DefaultValue = new Variant(VariantDataType.LONG, defaultValue);
            SetMin(long.MinValue);
            SetMax(long.MaxValue);
        }

        public override void SetMax(long max)
        {
            AddConstraint(MAX_CONSTRAINT, new Variant(VariantDataType.LONG, max));
            if (!Multivalued && DefaultValue.GetLong() > max)
            {
                DefaultValue = new Variant(VariantDataType.LONG, max);
            }
        }

        public override void SetMin(long min)
        {
            AddConstraint(MIN_CONSTRAINT, new Variant(VariantDataType.LONG, min));
            if (!Multivalued && DefaultValue.GetLong() < min)
            {
                DefaultValue = new Variant(VariantDataType.LONG, min);
            }
        }

        protected override VariantDataType GetSpecType()
        {
            return VariantDataType.LONG;
        }
    }
}
