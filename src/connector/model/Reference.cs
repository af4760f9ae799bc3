/*
 * Maps repository references to their serializable ReferenceData form and back. Reading keeps
 * archive id, name and path and folds the basic type into MODEL, FILE or CONTAINER. Writing also
 * fills typename, but only when the reference is a ModelObject.
 */
using com.melmedex.ingress.commons.serializable;

namespace com.melmedex.ingress.connector.model
{
    /// <summary>What a reference points at: a plain model object, a file or a container.</summary>
    public enum ReferenceType
    {
        MODEL,
        FILE,
        CONTAINER
    }

    /// <summary>A pointer to an object in the repository: its archive id, name and path.</summary>
    public class Reference
    {
        public string ArchiveId { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Neither conversion below reads or writes Parent.
        /// </summary>
        public Reference Parent { get; set; }

        public ReferenceType RefType { get; set; }

        public static Reference CreateReference(ReferenceData data)
        {
            // Null in gives null out, here and in CreateReferenceData.
            if (data == null)
                return null;
            Reference reference = new Reference();
            reference.ArchiveId = data.archiveId;
            reference.Name = data.refName;
            reference.Path = data.path;
            // Every basic type other than FILE or CONTAINER becomes MODEL.
            reference.RefType = data.basicType == ReferenceDataBasicType.FILE ? ReferenceType.FILE
                : data.basicType == ReferenceDataBasicType.CONTAINER ? ReferenceType.CONTAINER : ReferenceType.MODEL;
            return reference;
        }

        public static ReferenceData CreateReferenceData(Reference reference)
        {
            if (reference == null)
                return null;
            ModelObject modelObject = reference as ModelObject;
            ReferenceData data = new ReferenceData();
            data.archiveId = reference.ArchiveId;
            data.refName = reference.Name;
            data.path = reference.Path;
            // FILE is tested first: a ModelObject reporting IsFile is written as FILE even when
            // its RefType says CONTAINER. Otherwise a CONTAINER RefType or IsContainer gives
            // CONTAINER, and anything else gives MODEL.
            data.basicType = reference.RefType == ReferenceType.FILE || (modelObject != null && modelObject.IsFile()) ? ReferenceDataBasicType.FILE
                : reference.RefType == ReferenceType.CONTAINER || (modelObject != null && modelObject.IsContainer()) ? ReferenceDataBasicType.CONTAINER
                : ReferenceDataBasicType.MODEL;
            // A plain Reference carries no type name.
            data.typename = modelObject != null ? modelObject.GetTypeName() : null;
            return data;
        }
    }
}
