/*
 * Base for numeric specs: the bounds live in the inherited constraint map under the min and max
 * keys, and each subclass's setters choose the variant type.
 */
using com.melmedex.ingress.commons.serializable;
using System.Diagnostics.CodeAnalysis;

namespace com.melmedex.ingress.connector.model.spec
{
    public abstract class NumberSpec<T> : PropertySpec
    {
        protected NumberSpec()
        {
        }

        /// <summary>
        /// This calls the abstract setters from the constructor, so the subclass overrides run
        /// before the subclass constructor body.
        /// </summary>
        protected NumberSpec(Variant value, T min, T max) : base(value)
        {
            SetMin(min);
            SetMax(max);
        }

        public const string MAX_CONSTRAINT = "max";

        public const string MIN_CONSTRAINT = "min";

        public abstract void SetMax(T max);

        public abstract void SetMin(T min);

        /// <summary>
        /// The cast succeeds only when the stored value's runtime type is T.
        /// </summary>
        public T getMax()
        {
            return (T)(Constraints[MAX_CONSTRAINT].Value);
        }

        public T getMin()
        {
            return (T)(Constraints[MIN_CONSTRAINT].Value);
        }
    }
}
