using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using com.melmedex.ingress.connector.model.spec;
using com.melmedex.ingress.connector.utils;
using com.melmedex.ingress.commons.serializable;
using com.melmedex.ingress.client.api;

namespace com.melmedex.ingress.connector.model
{
    /// <summary>
    /// The ModelObject class represents an object within an EKM model - similar to an instance of a class within computer
    /// programming. All objects have a 'name' parameter, and access to the 'properties' and 'children' of this
    /// instance. (See {@link #getProperty(String) getPropery} and {@link #getChild(String) getChild}).
    /// </summary>
    public partial class ModelObject : Reference
    {
        public const string SYSTEM_PATH = "/System";
        public const string VERSIONS_NAME = "Versions";
        /// <summary>
        /// Resolves to "/System/Versions"; IsUnderVersionControl excludes items below it.
        /// </summary>
        public const string VERSIONS_PATH = SYSTEM_PATH + "/" + VERSIONS_NAME;
        private bool file;
        private bool container;

        /// <summary>
        /// Children map. Mapped by ModelObject.name: "child1" -> model object.
        /// </summary>
        private Dictionary<string, ModelObject> children;

        /// <summary>
        /// Dynamic properties named in the mapping of dynamic property names (__example2__) to the related property category (__user__)</summary>
        private Dictionary<string, string> dynamicProperties;

        /// <summary>
        /// Map of meta data</summary>
        private Dictionary<string, Variant> properties;
        private ModelSpec spec;
        private string typename;
        private Connection currentConnection;
        private ModelObjectData data;

        public Dictionary<string, ModelObject> Children
        {
            get
            {
                return children;
            }
            set
            {
                this.children = value;
            }
        }
        public Dictionary<string, string> DynamicProperties
        {
            get
            {
                return dynamicProperties;
            }
            set
            {
                this.dynamicProperties = value;
            }
        }
        public Dictionary<string, Variant> Properties
        {
            get
            {
                return properties;
            }
            set
            {
                this.properties = value;
            }
        }
        public ModelSpec Spec
        {
            get
            {
                return spec;
            }
            set
            {
                this.spec = value;
            }
        }

        public string Typename
        {
            get
            {
                return typename;
            }
            set
            {
                this.typename = value;
            }
        }

        public Connection connection
        {
            get
            {
                return currentConnection;
            }
            set
            {
                this.currentConnection = value;
            }
        }

        protected ModelObjectData Data
        {
            get
            {
                return data;
            }
            set
            {
                this.data = value;
            }
        }

        /// <summary>
        /// A new object starts with an empty archive id, empty maps and an empty spec, so Spec is
        /// non-null until something replaces it.
        /// </summary>
        public ModelObject()
        {
            ArchiveId = "";
            Children = new Dictionary<string, ModelObject>();
            DynamicProperties = new Dictionary<string, string>();
            Properties = new Dictionary<string, Variant>();
            Spec = new ModelSpec();
        }

        /// <summary>
        /// Add a new property to this model object - dynamic properties are only added in-memory. `putDataObject()`
        ///  must be called to persist the addition to the EKM Server/database
        /// </summary>
        /// <param name="category"> __system__, __user__, __jmf__ </param>
        /// <param name="propertyName">_that_prop </param>
        /// <param name="value"> new property value </param>
        public void AddProperty(string category, string propertyName, Variant value)
        {
            ValidateName(propertyName);
            // Recording the category here is what lets RemoveProperty drop the property and lets
            // serialization send it in the dynamic properties map.
            DynamicProperties[propertyName] = category;
            Properties[propertyName] = value;
        }

	    /// <summary>
	    /// Deserializes the ModelObject definition from xml
	    /// </summary>
	    /// <param name="xml">
	    /// @return </param>
	    public static ModelObject Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ModelObjectData));
            ModelObjectData data = (ModelObjectData)Utils.DeserializeStringToObject(xml, serializer);
            // File, container and RefType are rebuilt from the serialized basic type.
            return CreateModelObject(data);
        }

        /// <summary>
        /// Create Model Object from Serialized version received from server
        /// </summary>
        /// <param name="serializable">
        /// @return </param>
        public static ModelObject CreateModelObject(ModelObjectData serializable)
        {
            ModelObject @object = new ModelObject();
            @object.ArchiveId = serializable.archiveId;
            @object.DynamicProperties = CreateDynamicPropertiesMap(serializable.dynamicPropertiesMap);
            @object.SetFile(serializable.basicType == ReferenceDataBasicType.FILE);
            @object.SetContainer(serializable.basicType == ReferenceDataBasicType.CONTAINER);
            @object.Name = serializable.refName;
            @object.Parent = Reference.CreateReference(serializable.parentRef);
            @object.Path = serializable.path;
            @object.Properties = CreatePropertiesMap(serializable.propertiesMap);
            @object.Spec = CreateSpec(serializable.specData);
            // The spec's type name wins over the serialized one whenever a spec was created.
            @object.Typename = @object.Spec != null ? @object.Spec.TypeName : serializable.typename;
            @object.Children = CreateChildren(serializable.childDataMap);
            // File is tested before container. An object that is neither keeps its default
            // RefType.
            if (@object.IsFile())
                @object.RefType = ReferenceType.FILE;
            else if (@object.IsContainer())
                @object.RefType = ReferenceType.CONTAINER;
            return @object;
        }

        /// <summary>
        /// Create map of children ModelObjects from serialized references
        /// </summary>
        /// <param name="references">
        /// @return </param>
	    public static Dictionary<string, ModelObject> CreateChildren(ReferenceDataMapEntry[] references)
        {

            // Children are built as light stubs holding only name, path, archive id, file and
            // container flags and type name, with no properties, spec or connection. A later entry
            // with the same name replaces an earlier one.
            Dictionary<string, ModelObject> map = new Dictionary<string, ModelObject>();
            if (references != null) 
            {
	        foreach (ReferenceDataMapEntry mapEntry in references) 
            {

	            ReferenceData refData = mapEntry.value;
    
                ModelObject @ref = new ModelObject();
                @ref.ArchiveId = refData.archiveId;
                @ref.Name = refData.refName;
                // A reference without its own name is named and keyed by its map key.
                if (@ref.Name == null)
                    @ref.Name = mapEntry.key;
                @ref.Path = refData.path;
                @ref.SetFile(refData.basicType == ReferenceDataBasicType.FILE);
                @ref.SetContainer(refData.basicType == ReferenceDataBasicType.CONTAINER);
                @ref.Spec = null;
                @ref.typename = refData.typename;
                map[@ref.Name] = @ref;
	        }
	    }
	    return map;
    }

	/// <summary>
	/// Creates dictionary of dynamic properties from serialized data.
	/// </summary>
	/// <param name="items">
	/// @return </param>
	public static Dictionary<string, string> CreateDynamicPropertiesMap(MapDataEntry[] items)
    {
        Dictionary<string, string> retMap = new Dictionary<string, string>();
        if (items != null)
        {
            foreach (MapDataEntry item in items)
            {
                // Each value is passed through a STRING Variant and read back as a string. A
                // repeated key keeps its last value.
                retMap[item.key] = new Variant(VariantDataType.STRING, item.value).GetString();
            }
        }
        return retMap;
    }

	/// <summary>
	/// Creates specification for this model object.
	/// </summary>
	/// <param name="serializableModel">
	/// @return </param>
	public static ModelSpec CreateSpec(ModelSpecData serializableModel)
    {
        return ModelSpec.CreateSpec(serializableModel);
    }

	public void SetContainer(bool container)
    {
        this.container = container;
    }

	public void SetFile(bool file)
    {
        this.file = file;
    }

	/// <summary>
	/// Create dictionary of Properties from serialized data.
	/// </summary>
	/// <param name="sprops">
	/// @return </param>
	public static Dictionary<string, Variant> CreatePropertiesMap(VariantDataMapEntry[] sprops)
    {

        Dictionary<string, Variant> map = new Dictionary<string, Variant>();
        if (sprops != null)
        {
            foreach (VariantDataMapEntry vdme in sprops)
            {
                // A repeated key keeps its last value.
                map[vdme.key] = Variant.CreateVariant(vdme.value);
            }
        }
        return map;
    }

	/// <summary>
	/// For a multivalued policy the second value is read, so such a policy must carry at least two
	/// values. The indexer throws KeyNotFoundException if "checkinPolicy" or "checkedOutBy" is
	/// absent.
	/// </summary>
	public CheckinStatus GetCheckinStatus()
    {
        Variant policyVariant = Properties["checkinPolicy"];
        string policy = policyVariant.IsMultivalued() ? policyVariant.GetVariants()[1].GetString() : policyVariant.GetString();

        string owner = Properties["checkedOutBy"].GetString();
        return GetCheckinStatus(this, policy, owner);
    }

    /// <summary>
    /// Locking is tested before the check-in rules, so a policy containing both "lockingEnabled"
    /// and "checkinDisabled" reports a lock. Matching is by substring. An admin connection counts
    /// as the owner, and a null username never does.
    /// </summary>
    public static CheckinStatus GetCheckinStatus(ModelObject obj, string policy, string owner)
    {
        string username = obj.connection.GetUsername();
        bool admin = obj.connection.IsAdminUser();
        if (policy.Contains("lockingEnabled"))
        {
            //user lock
            if (username != null && (admin || username.Equals(owner)))
            {
                return CheckinStatus.LOCKED_BY_CURRENT_USER;
            }
            else
            {
                return CheckinStatus.LOCKED_BY_ANOTHER_USER;
            }
        }
        else if (!policy.Contains("checkinDisabled"))
        {
            // An empty owner string means nobody has the item checked out.
            if (owner.Equals(""))
            {
                return CheckinStatus.CHECKED_IN;
            }
            else if (username != null && (admin || username.Equals(owner)))
            {
                return CheckinStatus.CHECKED_OUT_BY_CURRENT_USER;
            }
            else
            {
                return CheckinStatus.CHECKED_OUT_BY_ANOTHER_USER;
            }
        }
        else
            return CheckinStatus.CHECKIN_DISABLED;
    }

	/// <summary>
	/// Returns the child from the children map.  If the child is not in the children map, a call is made to the server to
	/// retrieve the child object.
	/// </summary>
	/// <param name="name">
	/// @return </param>
	public ModelObject GetChild(string name)
    {
        ModelObject child 
            = Children.ContainsKey(name) ? Children[name] : null;
        if(child == null && connection != null)
        {
            DataManager dm = connection.GetDataManager();
            child = dm.FindByPath(this.Path + "/" + name);
            if(child!= null)
            {
                Children[name] = child;
            }
        }
        if(child!=null)
            child.connection = connection;
        return child;
	}

	public Dictionary<string, ModelObject>.KeyCollection GetChildNames()
    {
        return Children.Keys;
    }

	public DateTime GetCreationTime()
    {
        return Properties["creationTime"].GetDate();
    }

	public string GetCreator()
    {
        return Properties["creator"].GetString();
    }

	/// <summary>
	/// Returns the descendent model object using a relative path.
	/// </summary>
	/// <param name="path">
	/// 		complete path to the object in the format "product1/part2/workbench2".
	/// </param>
	/// <returns> Model object or null. </returns>
	public ModelObject GetDescendent(string path)
    {
        // Each segment goes through GetChild, so this may make one server call per uncached
        // segment. The walk stops at the first missing segment and returns null. Empty segments,
        // as from "a//b" or a leading slash, are looked up as children named "".
        ModelObject temp = this;
        foreach (string childName in path.Split(new[]{'/'}))
        {
            temp = temp.GetChild(childName);
            if (temp == null)
            {
                break;
            }
        }
        return temp;
    }

	public string GetDisplayName()
    {
        // Falls back to Name when there is no "__viewName__" dynamic property; GetViewPath falls
        // back to Path the same way.
        return DynamicProperties.ContainsKey("__viewName__") ? DynamicProperties["__viewName__"] : Name;
    }

	public string GetViewPath()
    {
        return DynamicProperties.ContainsKey("__viewPath__") ? DynamicProperties["__viewPath__"] : Path;
    }

	public DateTime GetExpirationDate()
    {
        return Properties["expirationDate"].GetDate();
    }

	public ModelObject GetLifecycleHistory()
    {
        return GetChild("__lifecycleHistory__");
    }

	/// <summary>
	/// Returns name of lifecycle stage.
	/// </summary>
	/// <returns> Name or null if lifecycle stage is not assigned. </returns>
	public string GetLifecycleStageName()
    {
        return Properties["lifecycleStage"].GetString();
    }

	public DateTime GetModificationTime()
    {
        return Properties["modificationTime"].GetDate();
    }

	public string GetModifiedBy()
    {
        return Properties["modifiedBy"].GetString();
    }

	public Variant GetProperty(string name)
    {
        // Returns null for a missing name, whereas the named getters index Properties directly and
        // throw KeyNotFoundException.
        return Properties.ContainsKey(name) ? Properties[name] : null;
    }

	/// <summary>
	/// Returns PropertySpec of this model object based on name of a  property.
	/// </summary>
	/// <param name="name">
	/// 		Name of the property for which specification is desired. </param>
	/// <returns> PropertySpec of the property or null if the name is not the name of a valid property. </returns>
	public PropertySpec GetPropertySpec(string name)
    {
        return Spec.GetPropertySpec(name);
    }

	public List<string> GetStatusFlags()
    {
        return Properties["statusFlags"].GetStringList();
    }

	public string GetTypeName()
    {
        return Spec != null ? Spec.TypeName : Typename;
    }

	public bool HasChild(string name)
    {
        // May trigger a server lookup through GetChild, and a found child is cached.
        return GetChild(name) != null;
    }

	public bool HasLifecycle()
    {
        return HasChild("__lifecycleHistory__");
    }

	public bool HasPermission(string action)
    {
        return HasPermission(this, action);
    }

    public static bool HasPermission(ModelObject obj, string action)
    {
        Variant allowedActions = obj.GetProperty("__allowed_actions__");
        List<string> actions = allowedActions != null ? allowedActions.GetStringList() : new List<string>();
        // The action must be an exact, case-sensitive entry in "__allowed_actions__"; without it
        // nothing is allowed.
        return actions.Contains(action);
    }

	public bool IsArchived()
    {
        // Only a null ArchiveId counts as not archived; an empty one, as set by the constructor,
        // counts as archived.
        return ArchiveId != null;
    }

	public bool IsCheckedOut(string username)
    {
        Variant checkedOut = GetProperty("checkedOutBy");
        string @checked = checkedOut!=null ? checkedOut.GetString() : "";
        // False for any item not under version control, whoever holds it. A missing "checkedOutBy"
        // reads as empty.
        return IsUnderVersionControl() && @checked != null && username != null && @checked.Equals(username);
    }

	public bool IsContainer()
    {
        return container;
    }

	public bool IsExpired()
    {
        bool ret = false;
        if (IsPerishable())
        {
            // Local time is compared with the stored date. At exactly the expiration instant the
            // item is not yet expired. The date is only read for perishable items, so others need
            // no "expirationDate".
            DateTime now = DateTime.Now;
            DateTime expDate = Properties["expirationDate"].GetDate();
            ret = now.CompareTo(expDate) > 0;
        }
        return ret;
    }

	public bool IsFile()
    {
        return file;
    }

	public bool IsInternal()
    {
        // The "__isInternal__" property is read only when the spec is not internal, and then it
        // must exist.
        return Spec.Internal || Properties["__isInternal__"].GetBoolean();
    }

	/// <summary>
	/// Unlike GetCheckinStatus, the policy must equal "lockingEnabled" exactly and admin rights are
	/// not considered; only the named user holding the lock counts. An item without either
	/// property, such as an unversioned one, is not locked.
	/// </summary>
	public bool IsLocked(string username)
    {
        Variant policyVariant = GetProperty("checkinPolicy");
        string policy = policyVariant == null ? "" : policyVariant.IsMultivalued() ? policyVariant.GetStringList()[1] : policyVariant.GetString();
        Variant lockVariant = GetProperty("checkedOutBy");
        string @lock = lockVariant != null ? lockVariant.GetString() : null;
        return policy.Equals("lockingEnabled") && @lock != null && username != null && @lock.Equals(username);
    }

	public bool IsModified()
    {
        // NOTE: Property may not be present in 1.13 EKM Servers
        Variant modified = GetProperty("__vm-modifiedFromBaseline__");
        // A missing property reads as not modified.
        return modified != null ? modified.GetBoolean() : false;
	}

	public bool IsPerishable()
    {
        return Properties["perishable"].GetBoolean();
    }

	public bool IsUnderVersionControl()
    {
        // The indexer throws if "__vm-voi__" is absent; the null check only covers a stored null
        // value.
        Variant voi = Properties["__vm-voi__"];
        string voiString = (voi != null ? voi.ToString() : null);

        //rely on vm-voi to show if item is versioned and checked-in to versioning database
        bool ret = false;
        // The trailing slash limits the exclusion to items below the versions folder:
        // "/System/Versions/a" is excluded, while "/System/Versions" itself and
        // "/System/VersionsX" are not.
        if (voiString != null && voiString.Trim().Length != 0)
        {
            //exclude items in /System/Versions
            ret = !Path.StartsWith(VERSIONS_PATH + "/");
        }

        return ret;
    }

	public bool IsUpdateExpirationOnMod()
    {
        return Properties["updateExpirationOnMod"].GetBoolean();
    }


    public ModelObject RemoveChild(string name)
    {
        // Throws KeyNotFoundException when the name is not cached; no server lookup is made here.
        ModelObject child = Children[name];
        Children.Remove(name);
        return child;
    }

	public void RemoveChildren()
    {
        Children.Clear();
    }

	public void RemoveProperty(string name)
    {
        // Names not listed in DynamicProperties are left untouched.
        if (DynamicProperties.ContainsKey(name))
        {
            Properties.Remove(name);
            DynamicProperties.Remove(name);
        }
    }

	/// <summary>
	///                         Returns serialized ModelObjectSpec data for this model object. </summary>
	/// <returns> xml for deserialization </returns>
	public string Serialize()
    {
        ModelObjectData serializable = CreateSerializable(this);
        XmlSerializer serializer = new XmlSerializer(typeof(ModelObjectData));
        return Utils.SerializeObjectToString(serializable, serializer);
    }

	public static ModelObjectData CreateSerializable(ModelObject modelObject)
    {
        ModelObjectData serializable = new ModelObjectData();
        serializable.archiveId = modelObject.ArchiveId;

        // With no children childDataMap stays null, while empty property maps serialize as empty
        // arrays.
        if (modelObject.Children != null && modelObject.Children.Count > 0)
        {
            serializable.childDataMap = SerializeChildren(modelObject.Children.Values);
        }
        serializable.dynamicPropertiesMap = SerializeDynamicProperties(modelObject.DynamicProperties);
        if (modelObject.IsFile())
        {
            serializable.basicType = ReferenceDataBasicType.FILE;
        }
        else if (modelObject.IsContainer())
        {
            serializable.basicType = ReferenceDataBasicType.CONTAINER;
        }
        else
        {
            // Anything that is neither file nor container is sent as MODEL.
            serializable.basicType = ReferenceDataBasicType.MODEL;
        }
        serializable.refName = modelObject.Name;
        serializable.parentRef = CreateReferenceData(modelObject.Parent);
        serializable.path = modelObject.Path;
        serializable.propertiesMap = SerializeProperties(modelObject.Properties);
        serializable.specData = modelObject.Spec != null ? modelObject.Spec.Serialize() : null;
        // Uses the spec's type name when a spec exists, matching CreateModelObject.
        serializable.typename = modelObject.GetTypeName();
        return serializable;
    }

	public static VariantDataMapEntry[] SerializeProperties(Dictionary<string, Variant> dictionary)
    {
        VariantDataMapEntry[] vdmes = new VariantDataMapEntry[dictionary.Count];
        int i = 0;
        foreach (var entry in dictionary)
        {
            VariantDataMapEntry vdme = new VariantDataMapEntry();
            vdme.key = entry.Key;
            // A null value is kept as an entry with a null value, so the array length always
            // equals the count.
            vdme.value = entry.Value != null ? entry.Value.CreateSerializable() : null;
            vdmes[i++] = vdme;
        }
        return vdmes;
    }

	public static MapDataEntry[] SerializeDynamicProperties(Dictionary<string, string> dictionary)
    {
        MapDataEntry[] entries = new MapDataEntry[dictionary.Count];
        int i = 0;
        foreach (var entry in dictionary)
        {
            MapDataEntry mapEntry = new MapDataEntry();
            mapEntry.key = entry.Key;
            mapEntry.value = entry.Value;
            entries[i++] = mapEntry;
        }
        return entries;
    }

	public static ReferenceDataMapEntry[] SerializeChildren(Dictionary<string, ModelObject>.ValueCollection valueCollection)
    {
        if (valueCollection == null)
        {
            return null;
        }
        else
        {
            ReferenceDataMapEntry[] entries = new ReferenceDataMapEntry[valueCollection.Count];
            for (int i = 0; i < entries.Length; i++)
            {
                ReferenceData rd = CreateReferenceData(valueCollection.ElementAt(i));
                ReferenceDataMapEntry mapEntry = new ReferenceDataMapEntry();
                // Keyed by the child's own name, not by its dictionary key.
                mapEntry.key = rd.refName;
                mapEntry.value = rd;
                entries[i] = mapEntry;
            }

            return entries;
        }
    }

	/// <summary>
	/// Sets permissions on a model object. Existing permissions are overwritten.
	/// </summary>
	/// <param name="action"> Action to permit the permissions to perform on the target. </param>
	/// <param name="permissions"> Users and/or user groups to receive the permission(s).
	///  </param>
	public void SetPermissions(string action, IEnumerable<ModelObject> permissions)
    {
        SetPermissions(action, permissions, false);
    }

	public void SetRetentionPolicy(bool perishable, bool updateExpirationOnMod, DateTime expirationDate)
    {
        // Only the in-memory properties change. Each of the three replaces any existing value.
        SetUserProperty("perishable", new Variant(VariantDataType.BOOLEAN, perishable));
        SetUserProperty("updateExpirationOnMod", new Variant(VariantDataType.BOOLEAN, updateExpirationOnMod));
        SetUserProperty("expirationDate", new Variant(VariantDataType.DATE, expirationDate));
    }

	public void SetUserProperties(Dictionary<string, Variant> props)
    {
        foreach (var entry in props)
        {
            SetUserProperty(entry.Key, entry.Value);
        }
    }

	public void SetUserProperty(string name, Variant value)
    {
        // Overwrites without name validation and does not register the name in DynamicProperties,
        // so RemoveProperty will not remove it.
        Properties[name] = value;
    }


    private void ValidateName(string name)
    {
        // A name already present in Properties is rejected, dynamic or not, so AddProperty never
        // overwrites a value; SetUserProperty does that.
        if (!ModelSpec.IsValidItemName(name, true) || Properties.ContainsKey(name))
        {
            throw new InvalidNameException();
        }
    }
}
}
