using System.Collections.Generic;
using System.Linq;
using com.melmedex.ingress.commons.serializable;
using com.melmedex.ingress.connector.model.spec;

namespace com.melmedex.ingress.connector.model
{
    public partial class ModelObject
    {
        /// <summary>
        /// Sets permissions on a model object: the action's permission property becomes a list of
        /// references to the given users and groups, added to the existing ones when append is true.
        /// </summary>
        public void SetPermissions(string action, IEnumerable<ModelObject> permissions, bool append)
        {
            string property = ModelSpec.GetPermissionProperty(action);
            List<Variant> values = new List<Variant>();
            Variant existing = GetProperty(property);
            if (append && existing != null && existing.Value != null)
                values.AddRange(existing.GetVariants());
            values.AddRange(permissions.Select(p => new Variant(VariantDataType.HARD_REFERENCE, p)));
            SetUserProperty(property, new Variant(VariantDataType.LIST, values.ToArray()));
        }
    }
}
