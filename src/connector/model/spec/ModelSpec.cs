/*
 * Defines a model type as a set of named property specifications with default values, plus child
 * specifications, mixins, extensions, permissions, status flags and type attributes. The
 * four-argument constructor does the real setup: a mixin spec stays empty and internal, while a
 * type spec gets its base type name and a fixed set of core, hidden, retention, status and
 * permission properties, all registered through AddPropertySpec. AddPermissionPropertySpec ties
 * each action to a query flag in Permissions and to a hidden property named by
 * GetPermissionProperty. Serialize and CreateSpec carry only identity fields and the label, so a
 * deserialized spec rebuilds its defaults by running the constructor again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using com.melmedex.ingress.commons.serializable;
using com.melmedex.ingress.connector.utils;

namespace com.melmedex.ingress.connector.model.spec
{
    /// <summary>
    /// This class definition is used to specify the general format of a
    /// model.  Models are collections of properties, attributes, child
    /// models, and file content.
    /// <para/>
    /// A model definition is comprised of a collection of property definitions.
    /// This definition is used to create the indexing information ("properties")
    /// which is associated with each model.
    /// <para/>
    /// A model definition includes the following components:
    /// <list type="bullet">
    /// <item>Model type name: the unique name identifying this model type.  The
    /// model type will be available as a property on every object
    /// of this model type.</item>
    /// <item>Property specifications: a list of the attributes associated with
    /// each model.</item>
    /// <item>Model hierarchy relationships: each model may contain sub-model
    /// relationships.  These relationships are also called "children".
    /// A given model may inherit from its base model.</item>
    /// </list>
    /// <para/>
    /// Properties placed in the hidden category are non-displayed working
    /// variables used for housekeeping purposes.
    /// </summary>
    public class ModelSpec
    {
        /// <summary>
        /// Characters rejected in child (node) names by IsValidItemName; besides everything in the
        /// property set, this set also excludes '&gt;', '&lt;' and '?'.
        /// </summary>
        private static char[] invalidNodeChars = new char[]{
      '/', ':', '[', ']', '*', '\'', '"', '|', '\\', '>', '<', '?'};
        /// <summary>
        /// Characters rejected in property names; a name such as "a&gt;b" passes this set but fails
        /// the node set above.
        /// </summary>
        private static char[] invalidPropertyChars = new char[]{
      '/', ':', '[', ']', '*', '\'', '"', '|', '\\'};

        /// <summary>
        /// Permission levels: GetPermissionLevel falls back to AUTHORIZED_USERS (1) for any action
        /// without an entry in PermissionLevels.
        /// </summary>
        public const int SYSTEM = 0;
        public const int AUTHORIZED_USERS = 1;
        public const int INVALID = 2;
        public const string ASSOCIATED_IMAGE_PROPERTY = "associatedImage";
        public const string CHANGE_LOG_PROPERTY = "__changeLog__";
        public const string CHECKED_OUT_BY_PROPERTY = "checkedOutBy";
        public const string CHECKIN_DISABLED_OPTION = "checkinDisabled";
        public const string CHECKIN_ENABLED_OPTION = "checkinEnabled";
        public const string CHECKIN_POLICY_PROPERTY = "checkinPolicy";
        public const string CREATION_TIME_PROPERTY = "creationTime";
        public const string CREATOR_PROPERTY = "creator";
        public const string DEFAULT_TYPE_NAME = "Model";
        public const string CONTAINER_TYPE_NAME = "Container";
        public const string FILE_TYPE_NAME = "File";
        public const string FOLDER_TYPE_NAME = "Folder";
        public const string REMOTE_ITEM_TYPE_NAME = "RemoteItem";
        public const string DEPENDENCY_TYPE_REFERENCE = "reference";
        public const string DESCRIPTION_PROPERTY = "description";
        public const string EXPIRATION_DATE_PROPERTY = "expirationDate";
        public const string HIDDEN_CATEGORY = "Hidden Properties";
        public const string ICON_ATTRIBUTE = "icon";
        public const string IS_INTERNAL_PROPERTY = "__isInternal__";
        public const string LIFECYCLE_HISTORY_CHILD = "__lifecycleHistory__";
        public const string LIFECYCLE_STAGE_NONE = "None";
        public const string LIFECYCLE_STAGE_PROPERTY = "lifecycleStage";
        public const string LOCKING_ENABLED_OPTION = "lockingEnabled";
        public const string MODIFICATION_TIME_PROPERTY = "modificationTime";
        public const string CONTENT_MODIFICATION_TIME_PROPERTY = "contentModificationTime";
        public const string MODIFIED_BY_PROPERTY = "modifiedBy";
        public const string NAME_PROPERTY = "name";
        public const char PATH_SEPARATOR = '/';
        public const string PERISHABLE_PROPERTY = "perishable";
        public const string SPEC_TYPE_MIXIN = "mixin";
        public const string SPEC_TYPE_TYPE = "type";
        public const string STATUS_FLAG_INACTIVE = "inactive";
        public const string STATUS_FLAG_USER_DATA_MISSING = "userDataMissing";
        public const string STATUS_FLAGS_PROPERTY = "statusFlags";
        public const string TYPE_PROPERTY = "type";
        public const string UPDATE_EXPIRATION_ON_MOD_PROPERTY = "updateExpirationOnMod";
        public const string VERSIONING_ENABLED_OPTION = "versioningEnabled";

        public const string ACCESS_ACTION = "access";
        public const string CHECKOUT_ACTION = "checkout";
        public const string CREATE_ACTION = "create";
        public const string DELETE_ACTION = "delete";
        public const string MODIFY_ACTION = "modify";
        public const string DOWNLOAD_ACTION = "download";
        public const string LIFECYCLE_ACTION = "lifecycle";
        public const string FULL_CONTROL_ACTION = "fullControl";

        public const string VERSION_HISTORY_FILE_NAME = "version-history.xml";
        public const string VERSION_GRAPH_IMAGE_FILE_NAME = "version-history-graph.gif";
        public const string VERSION_GRAPH_MAP_FILE_NAME = "version-history-graph.map";
        public const string ANCESTOR_VERSION_GRAPH_IMAGE_FILE_NAME = "ancestor-version-history-graph.gif";
        public const string ANCESTOR_VERSION_GRAPH_MAP_FILE_NAME = "ancestor-version-history-graph.map";
        public const string ATTRIBUTE_MODIFIED_FROM_BASELINE = "__vm-modifiedFromBaseline__";
        public const string ATTRIBUTE_VERSIONED_OBJECT_IDENTIFIER = "__vm-voi__";
        public const string ATTRIBUTE_BRANCH_NUMBER = "__vm-bn__";
        public const string ATTRIBUTE_VERSION_NUMBER = "__vm-vn__";
        public const string ATTRIBUTE_REPOSITORY_OBJECT_ID = "__vm-oid__";

        public const string TAGS_CATEGORY = "User Specified Properties";
        /// <summary>
        /// Assigned to Version by the constructor for every spec, whether mixin or type.
        /// </summary>
        private const String DEFAULT_VERSION = "1.2";
        /// <summary>
        /// Class name given to specs built through the no-argument or one-argument constructors; a
        /// mixin spec replaces it with an empty string.
        /// </summary>
        private const String MODEL_OBJECT_CLASS = "com.melmedex.ingress.core.model.ModelObject";
        /// <summary>
        /// GetPermissionProperty wraps an action name between this prefix and the suffix below, and
        /// IsPermissionPropetyName tests for both ends.
        /// </summary>
        private const String PERMISSION_PROPERTY_PREFIX = "__";
        private const String PERMISSION_PROPERTY_SUFFIX = "_permission__";

        /// <summary>
        /// Used to globally indicate whether objects of this model type can
        /// be searched.
        /// </summary>
        public enum Searchable
        {
            /// <summary>
            /// All model type instances indexed by this model 
            /// specification can be searched
            /// </summary>
            ALL,
            ROOT,
            NONE
        }
        /// <summary>
        /// Holds the custom actions; it is only written through ModelScriptInstance, which merges
        /// later assignments into the first one.
        /// </summary>
        private ModelScript modelScript;
        private string baseTypeName;
        private string label;
        private string typeName;
        private string version;
        private string modelObjectClassName;
        /// <summary>
        /// Mixin names; being a set, adding the same name twice keeps one entry.
        /// </summary>
        private HashSet<string> mixins = new HashSet<string>();
        private HashSet<Extension> extensions = new HashSet<Extension>();
        /// <summary>
        /// Child specifications in insertion order; AddChildSpec enforces the naming rules and
        /// DeleteChildSpec removes by Equals.
        /// </summary>
        private List<ChildSpec> children = new List<ChildSpec>();
        /// <summary>
        /// Property name to specification; adding a name again replaces the earlier spec, and
        /// GetDefaultProperties reads the defaults from here.
        /// </summary>
        private Dictionary<string, PropertySpec> propertySpecs = new Dictionary<string, PropertySpec>();
        /// <summary>
        /// Action name to whether that action is a query; filled by AddPermissionPropertySpec and
        /// read by IsQuery and GetPermissionActionNames.
        /// </summary>
        private Dictionary<string, bool> permissions = new Dictionary<string, bool>();
        /// <summary>
        /// Optional per-action levels written by SetPermissionLevel; an action absent here reports
        /// AUTHORIZED_USERS.
        /// </summary>
        private Dictionary<string, int> permissionLevels = new Dictionary<string, int>();
        private HashSet<string> statusFlags = new HashSet<string>();
        /// <summary>
        /// Attribute name to its list of values; GetTypeAttributeValue returns only the first entry
        /// of a list.
        /// </summary>
        private Dictionary<string, List<string>> typeAttributes = new Dictionary<string, List<string>>();
        private List<string> dependencyTypes = new List<string>();
        private bool _internal = false;
        private bool beta = false;
        /// <summary>
        /// Starts at ALL; only the SearchableBy setter changes it.
        /// </summary>
        private Searchable searchable = Searchable.ALL;
        /// <summary>
        /// Names of children added with occurs "required", consulted by IsChildRequired.
        /// </summary>
        private HashSet<string> requiredChildren = new HashSet<string>();
        private string specType;
        private string lifecycleDefinition;

        public string BaseTypeName { get => baseTypeName; set => baseTypeName = value; }
        public string Label { get => label; set => label = value; }
        public string TypeName { get => typeName; set => typeName = value; }
        public string Version { get => version; set => version = value; }
        public string ModelObjectClassName { get => modelObjectClassName; set => modelObjectClassName = value; }
        /// <summary>
        /// The collection setters replace the whole object, so Add methods called afterwards write
        /// into the new collection and a reference kept to the old one no longer reflects this
        /// spec.
        /// </summary>
        public HashSet<string> Mixins { get => mixins; set => mixins = value; }
        public HashSet<Extension> Extensions { get => extensions; set => extensions = value; }
        public List<ChildSpec> Children { get => children; set => children = value; }
        public Dictionary<string, PropertySpec> PropertySpecs { get => propertySpecs; set => propertySpecs = value; }
        public Dictionary<string, bool> Permissions { get => permissions; set => permissions = value; }
        public Dictionary<string, int> PermissionLevels { get => permissionLevels; set => permissionLevels = value; }
        public HashSet<string> StatusFlags { get => statusFlags; set => statusFlags = value; }
        public Dictionary<string, List<string>> TypeAttributes { get => typeAttributes; set => typeAttributes = value; }
        public List<string> DependencyTypes { get => dependencyTypes; set => dependencyTypes = value; }
        public bool Internal { get => _internal; set => _internal = value; }
        public bool Beta { get => beta; set => beta = value; }
        public Searchable SearchableBy { get => searchable; set => searchable = value; }
        public string SpecType { get => specType; set => specType = value; }
        public HashSet<string> RequiredChildren { get => requiredChildren; set => requiredChildren = value; }
        public string LifecycleDefinition { get => lifecycleDefinition; set => lifecycleDefinition = value; }
        /// <summary>
        /// Assigning merges rather than replaces: a null value is ignored, the first non-null value
        /// is stored, and each later one is passed to AppendCustomActions on the stored script, so
        /// SetCustomActions and ApplyExtensions accumulate actions.
        /// </summary>
        public ModelScript ModelScriptInstance
        {
            get { return modelScript; }
            set
            {
                if (value != null)
                {
                    if (modelScript == null)
                        modelScript = value;
                    else
                        modelScript.AppendCustomActions(value);
                } 
            }
        }

        /// <summary>
        /// This constructor creates a default model object with a
        /// ModelObject base type.
        /// </summary>
        public ModelSpec() : this(DEFAULT_TYPE_NAME)
        {

        }

        /// <summary>
        /// Constructor to create an untyped base model.
        /// </summary>
        /// <param name="typename">name of the ModelSpec instance</param>
        public ModelSpec(String typename) : this(typename, MODEL_OBJECT_CLASS)
        {

        }

        /// <summary>
        /// Constructor to create model.
        /// </summary>
        /// <param name="typename">name of the ModelSpec instance</param>
        /// <param name="modelObjectClass">calss of the model</param>
        public ModelSpec(String typename, String modelObjectClass) :
          this(typename, modelObjectClass, null, SPEC_TYPE_TYPE)
        {
        }

        /// <summary>
        /// Constructor to create extended model.
        /// </summary>
        /// <param name="typename">name of the ModelSpec instance</param>
        /// <param name="modelObjectClass">calss of the model</param>
        /// <param name="baseType">base type name of the ModelSpec</param>
        /// <param name="specType">type of spec (mixin/type)</param>
        public ModelSpec(String typename, String modelObjectClass,
          String baseType, String specType)
        {
            // TypeName and SpecType are assigned before the base-type lookup below because
            // GetActualBaseTypeName reads both of them.
            this.TypeName = typename;
            this.ModelObjectClassName = modelObjectClass;
            this.SpecType = specType;
            Version = DEFAULT_VERSION;
            // Spec type is compared ignoring case here, so "Mixin" or "MIXIN" also take the mixin
            // branch, which sets no base type and registers none of the standard properties,
            // permissions or status flags.
            if ((specType != null)
              && specType.Equals(SPEC_TYPE_MIXIN, StringComparison.OrdinalIgnoreCase))
            {
                this.Internal = true;
                this.ModelObjectClassName = "";
            }
            else
            {
                // Define the superclass first, else getActualBaseTypeName fails later
                // treat default model type as special case
                if (TypeName.Equals(DEFAULT_TYPE_NAME))
                {
                    // The root "Model" type has no parent; every other type spec resolves one.
                    this.BaseTypeName = null;
                }
                else
                {
                    if (baseType == null)
                    {
                        // With no explicit base, the name is derived from the runtime class; for a
                        // plain ModelSpec built with the one-argument constructor and named
                        // "Document", this yields "Model".
                        this.BaseTypeName = GetActualBaseTypeName();
                    }
                    else
                    {
                        this.BaseTypeName = baseType;
                    }
                }

                // Core Properties
                PropertySpec typeProperty = new StringSpec(TypeName);
                // The type property defaults to this spec's own type name, so every object of the
                // type carries that name as its default.
                AddPropertySpec(TYPE_PROPERTY, typeProperty);
                PropertySpec nameProperty = new StringSpec("");
                AddPropertySpec(NAME_PROPERTY, nameProperty);

                // Creator Properties
                PropertySpec creatorProperty = new StringSpec("");
                AddPropertySpec(CREATOR_PROPERTY, creatorProperty);
                PropertySpec creationTimeProperty = new DateSpec();
                AddPropertySpec(CREATION_TIME_PROPERTY, creationTimeProperty);

                // Hidden Properties
                AddPropertySpec(ModelSpec.HIDDEN_CATEGORY, ModelSpec.CHANGE_LOG_PROPERTY,
                    new StringSpec(new List<string>()));
                // The three options are added to Enumerations before registration so
                // AddPropertySpec can check the default against them; "checkinDisabled" is in the
                // list, so it stays the default.
                PropertySpec checkinPolicyProperty = new StringSpec(CHECKIN_DISABLED_OPTION);
                checkinPolicyProperty.Enumerations.Add(
                    new Variant(
                      commons.serializable.VariantDataType.STRING, CHECKIN_DISABLED_OPTION));
                checkinPolicyProperty.Enumerations.Add(
                    new Variant(
                      commons.serializable.VariantDataType.STRING, CHECKIN_ENABLED_OPTION));
                checkinPolicyProperty.Enumerations.Add(
                    new Variant(
                      commons.serializable.VariantDataType.STRING, VERSIONING_ENABLED_OPTION));
                AddPropertySpec(CHECKIN_POLICY_PROPERTY, checkinPolicyProperty);
                PropertySpec checkedOutByProperty = new StringSpec("");
                AddPropertySpec(CHECKED_OUT_BY_PROPERTY, checkedOutByProperty);
                PropertySpec lifecycleStageProperty =
                    new StringSpec(LIFECYCLE_STAGE_NONE);
                AddPropertySpec(LIFECYCLE_STAGE_PROPERTY, lifecycleStageProperty);

                // Modifier Properties
                PropertySpec modifiedByProperty = new StringSpec("");
                AddPropertySpec(MODIFIED_BY_PROPERTY, modifiedByProperty);
                PropertySpec modificationTimeProperty = new DateSpec();
                AddPropertySpec(MODIFICATION_TIME_PROPERTY, modificationTimeProperty);

                // Content attributes
                StringSpec descriptionProperty = new StringSpec("");
                // Description is given five rows and marked as user-specified, as associatedImage
                // is below.
                descriptionProperty.Rows = 5;
                descriptionProperty.SpecifiedBy = "user";
                AddPropertySpec(DESCRIPTION_PROPERTY, descriptionProperty);
                ReferenceSpec associatedImageProperty = new ReferenceSpec();
                // GetImageTypeName is non-virtual and returns null, so the reference's base type
                // is set to null here whatever the runtime class.
                associatedImageProperty.SetBaseType(GetImageTypeName());
                associatedImageProperty.SpecifiedBy = "user";
                AddPropertySpec(ASSOCIATED_IMAGE_PROPERTY, associatedImageProperty);

                // Retention properties
                PropertySpec perishableProperty = new BooleanSpec(false);
                AddPropertySpec(PERISHABLE_PROPERTY, perishableProperty);
                PropertySpec isInternalProperty = new BooleanSpec(false);
                AddPropertySpec(
                    ModelSpec.HIDDEN_CATEGORY, IS_INTERNAL_PROPERTY, isInternalProperty);


                // GetDefaultRetentionPolicy is non-virtual and returns 0, so AddDays(0) leaves the
                // default expiration at the moment of construction; each spec instance therefore
                // gets its own default date.
                DateTime expire = DateTime.Now;
                int defaultExpire = GetDefaultRetentionPolicy();
                expire = expire.AddDays(defaultExpire);
                PropertySpec expirationDateProperty = new DateSpec(expire);
                AddPropertySpec(EXPIRATION_DATE_PROPERTY, expirationDateProperty);
                PropertySpec updateExpireProperty = new BooleanSpec(true);
                AddPropertySpec(ModelSpec.HIDDEN_CATEGORY, UPDATE_EXPIRATION_ON_MOD_PROPERTY,
                    updateExpireProperty);

                // Status flags are multivalued with an empty list default, so AddPropertySpec
                // skips its enumeration check, and the allowed flag names are kept in StatusFlags
                // instead.
                PropertySpec statusFlagsProperty = new StringSpec(new List<string>());
                statusFlagsProperty.Multivalued = true;
                AddPropertySpec(STATUS_FLAGS_PROPERTY, statusFlagsProperty);
                AddStatusFlag(STATUS_FLAG_INACTIVE);
                AddStatusFlag(STATUS_FLAG_USER_DATA_MISSING);

                // Only access is registered as a query; each call also adds a hidden
                // "__<action>_permission__" reference property whose default is an empty list.
                AddPermissionPropertySpec(ACCESS_ACTION, new Variant[0], true);
                AddPermissionPropertySpec(CREATE_ACTION, new Variant[0]);
                AddPermissionPropertySpec(DELETE_ACTION, new Variant[0]);
                AddPermissionPropertySpec(MODIFY_ACTION, new Variant[0]);
                AddPermissionPropertySpec(LIFECYCLE_ACTION, new Variant[0]);
                AddPermissionPropertySpec(FULL_CONTROL_ACTION, new Variant[0]);

                // Hidden bookkeeping properties named by the ATTRIBUTE_ constants, with empty
                // string or false defaults and a reference spec for the repository object id.
                AddPropertySpec(ModelSpec.HIDDEN_CATEGORY, ATTRIBUTE_VERSIONED_OBJECT_IDENTIFIER,
                    new StringSpec(""));
                AddPropertySpec(ModelSpec.HIDDEN_CATEGORY, ATTRIBUTE_VERSION_NUMBER,
                    new StringSpec(""));
                AddPropertySpec(ModelSpec.HIDDEN_CATEGORY, ATTRIBUTE_BRANCH_NUMBER,
                    new StringSpec(""));
                AddPropertySpec(ModelSpec.HIDDEN_CATEGORY, ATTRIBUTE_MODIFIED_FROM_BASELINE,
                    new BooleanSpec(false));
                AddPropertySpec(ModelSpec.HIDDEN_CATEGORY, ATTRIBUTE_REPOSITORY_OBJECT_ID,
                    new ReferenceSpec());

                // The icon attribute starts as a one-element list holding an empty string, so
                // GetTypeAttributeValue("icon") returns "" rather than null.
                AddTypeAttribute(ICON_ATTRIBUTE, "");

                // Model Dependency type
                DependencyTypes.Add(DEPENDENCY_TYPE_REFERENCE);
            }
        }

        /// <summary>
        /// Occurs decides the rules: a "list" child has its name cleared and is dropped without
        /// error when an equal child is already present; any other child must pass IsValidItemName
        /// as a node name, and an "optional" or "required" name must be unique among existing
        /// children or an Exception is thrown. Children with other occurs values are validated but
        /// may repeat a name.
        /// </summary>
        protected void AddChildSpec(ChildSpec childSpec)
        {
            if (childSpec.Occurs.Equals("list"))
            {
                // Can only have one member of a list
                childSpec.Name = "";
                foreach (ChildSpec child in Children)
                {
                    if (childSpec.Equals(child))
                    {
                        return;
                    }
                }
            }
            else
            {
                if (!IsValidItemName(childSpec.Name, false))
                    throw new Exception("Invalid name: " + childSpec.Name);
                if (childSpec.Occurs.Equals("optional")
                  || childSpec.Occurs.Equals("required"))
                {
                    foreach (ChildSpec child in Children)
                    {
                        if (childSpec.Name.Equals(child.Name))
                            throw new Exception("Duplicate child name: " + childSpec.Name);
                    }
                }
            }

            // Recorded only after validation, so a rejected child never appears in
            // RequiredChildren.
            if (childSpec.Occurs.Equals("required"))
                RequiredChildren.Add(childSpec.Name);
            Children.Add(childSpec);
        }

        /// <summary>
        /// Extensions are only stored here; their actions and mixins take effect when
        /// ApplyExtensions runs.
        /// </summary>
        public void AddExtension(Extension extension)
        {
            Extensions.Add(extension);
        }

        protected void AddMixin(String mixin)
        {
            Mixins.Add(mixin);
        }

        /// <summary>
        /// Registers an action that is not a query.
        /// </summary>
        protected void AddPermissionPropertySpec(String actionname,
          Variant[] defaultPermissions)
        {
            AddPermissionPropertySpec(actionname, defaultPermissions, false);
        }

        /// <summary>
        /// Permissions is written by indexer, so registering an action twice replaces its query
        /// flag and, through AddPropertySpec, its hidden property. Example: "modify" with isQuery
        /// false gives Permissions["modify"] = false and a hidden property "__modify_permission__"
        /// whose default is a list Variant over defaultPermissions.
        /// </summary>
        protected void AddPermissionPropertySpec(String actionName,
          Variant[] defaultPermissions, bool isQuery)
        {
            Permissions[actionName] = isQuery;
            PropertySpec permissions = new ReferenceSpec();
            permissions.DefaultValue = 
                new Variant(commons.serializable.VariantDataType.LIST, defaultPermissions);
            String attr = GetPermissionProperty(actionName);
            AddPropertySpec(HIDDEN_CATEGORY, attr, permissions);
        }

        /// <summary>
        /// Before storing, a single-valued spec with enumerations has its default compared by
        /// string form against each enumeration; if none matches, the default becomes whichever
        /// element the set yields first. Example: default "draft" with enumerations "a" and "b"
        /// ends with one of those two. Multivalued specs and specs without enumerations are stored
        /// unchanged, and an existing entry of the same name is replaced.
        /// </summary>
        protected void AddPropertySpec(string name, PropertySpec spec)
        {
            HashSet<Variant> enums = spec.Enumerations;
            if ((enums != null) && (enums.Count != 0) && !spec.Multivalued)
            {
                // Check to make sure the default value is in the enumerations list.
                bool defaultFound = false;
                string defaultValue = spec.DefaultValue.ToString();
                foreach (var vl in enums)
                {
                    if (vl.ToString().Equals(defaultValue))
                    {
                        defaultFound = true;
                        break;
                    }
                }
                if (!defaultFound)
                    spec.DefaultValue = enums.First();
            }

            this.PropertySpecs[name] = spec;
        }

        /// <summary>
        /// Category is set on the passed spec object itself before delegating, so reusing that
        /// instance under another name would change its category there too.
        /// </summary>
        public void AddPropertySpec(string category, string name, PropertySpec spec)
        {
            spec.Category = category;
            AddPropertySpec(name, spec);
        }

        protected void AddStatusFlag(string statusFlag)
        {
            StatusFlags.Add(statusFlag);
        }

        /// <summary>
        /// Replaces any existing list for the name; the list is stored by reference, so later
        /// changes by the caller show through.
        /// </summary>
        public void AddTypeAttribute(string name, List<string> values)
        {
            TypeAttributes[name] = values;
        }

        /// <summary>
        /// Wraps the single value in a one-element list and replaces any earlier values for the
        /// name.
        /// </summary>
        public void AddTypeAttribute(String name, String value)
        {
            List <string>values = new List<string>(1);
            values.Add(value);
            AddTypeAttribute(name, values);
        }

        /// <summary>
        /// Appends only when the name already maps to a non-null list; an unknown name is ignored
        /// rather than created.
        /// </summary>
        protected void AppendTypeAttibute(String name, String value)
        {
            List<String> values;
            if (TypeAttributes.TryGetValue(name, out values) && values != null)
                values.Add(value);
        }

        /// <summary>
        /// For each extension, its custom actions are merged through SetCustomActions and its mixin
        /// names added to Mixins; running it again passes the same actions to AppendCustomActions
        /// once more, while the mixin set keeps one entry per name.
        /// </summary>
        public void ApplyExtensions()
        {
            foreach(Extension ex in Extensions)
            {
                SetCustomActions(ex.CustomActions);
                foreach(String mixin in ex.Mixins)
                {
                    AddMixin(mixin);
                }
            }
        }

        /// <summary>
        /// Removes the first child equal to the argument; returning right after Remove stops the
        /// foreach from continuing over a list that has just changed, which would throw. With no
        /// match, Children is left unchanged.
        /// </summary>
        protected void DeleteChildSpec(ChildSpec childSpec)
        {
            foreach(ChildSpec child in Children)
            {
                if(child.Equals(childSpec))
                {
                    Children.Remove(child);
                    return;
                }
            }
        }

        /// <summary>
        /// Removing a name that is not present does nothing.
        /// </summary>
        protected void DeletePropertySpec(string name)
        {
            this.PropertySpecs.Remove(name);
        }

        /// <summary>
        /// Resolves the base type from the runtime class: "Model" has none; for a "type" spec, a
        /// plain ModelSpec or a direct subclass of ModelSpec gets "Model", and a deeper subclass
        /// creates a default instance of its parent class and takes that instance's BaseTypeName.
        /// Example: for C deriving from B deriving from ModelSpec, a B whose parameterless
        /// constructor leaves the base to this lookup resolves "Model", so C gets "Model" too. Any
        /// other spec type yields null.
        /// </summary>
        public string GetActualBaseTypeName()
        {
            String baseTypeName = null;
            if (this.TypeName.Equals(DEFAULT_TYPE_NAME))
            {
                return baseTypeName;
            }

            if (this.SpecType.Equals(SPEC_TYPE_TYPE))
            {
                // called by superclass extends class constructor 
                if (this.GetType().Equals(typeof(ModelSpec)))
                {
                    baseTypeName = DEFAULT_TYPE_NAME;
                }

                // get superclass base type
                else
                {
                    Type superClass = this.GetType().BaseType;

                    if (superClass.Equals(typeof(ModelSpec)))
                    {
                        baseTypeName = DEFAULT_TYPE_NAME;
                    }
                    else
                    {
                        // Activator.CreateInstance needs a public parameterless constructor on the
                        // parent class; the parent's constructor runs in full here, including its
                        // own base lookup, so resolution climbs the hierarchy one class at a time.
                        ModelSpec superClassModelSpec = (ModelSpec)Activator.CreateInstance(superClass);
                        baseTypeName = superClassModelSpec.BaseTypeName;
                    }
                }
            }
            return baseTypeName;
        }

        /// <summary>
        /// Returns the merged script, or null when no non-null actions were ever set.
        /// </summary>
        public ModelScript GetCustomActions()
        {
            return this.ModelScriptInstance;
        }

        /// <summary>
        /// Builds a new dictionary on each call, mapping every property name to its spec's current
        /// default Variant; adding to or removing from the result does not change the spec.
        /// </summary>
        public Dictionary<string, Variant> GetDefaultProperties()
        {
            Dictionary<string, Variant> properties = new Dictionary<string, Variant>();
            foreach (KeyValuePair<string, PropertySpec> propSpec in PropertySpecs)
            {
                properties[propSpec.Key] = propSpec.Value.DefaultValue;
            }

            return properties;
        }

        /// <summary>
        /// Number of days the constructor adds to the current time for the default expiration date.
        /// </summary>
        protected int GetDefaultRetentionPolicy()
        {
            return 0;
        }

        public static string GetDefaultTypeName()
        {
            return ModelSpec.DEFAULT_TYPE_NAME;
        }

        /// <summary>
        /// Base type name the constructor gives the associatedImage reference.
        /// </summary>
        protected string GetImageTypeName()
        {
            return null;
        }

        /// <summary>
        /// Live view of the registered action names; it reflects later registrations and cannot be
        /// enumerated while actions are being added.
        /// </summary>
        public Dictionary<string, bool>.KeyCollection GetPermissionActionNames()
        {
            return Permissions.Keys;
        }

        /// <summary>
        /// Unset actions report AUTHORIZED_USERS (1), so SYSTEM (0) or INVALID (2) appear only
        /// after SetPermissionLevel.
        /// </summary>
        public int GetPermissionLevel(string actionName)
        {
            int level;
            if (PermissionLevels.TryGetValue(actionName, out level))
                return level;
            return AUTHORIZED_USERS;
        }

        /// <summary>
        /// Example: "access" becomes "__access_permission__"; the constructor uses this to name
        /// each hidden permission property.
        /// </summary>
        public static string GetPermissionProperty(string actionName)
        {
            StringBuilder buf = new StringBuilder();
            buf.Append(PERMISSION_PROPERTY_PREFIX);
            buf.Append(actionName);
            buf.Append(PERMISSION_PROPERTY_SUFFIX);
            return buf.ToString();
        }

        /// <summary>
        /// Live view of the property names; adding or deleting a property while enumerating it
        /// throws.
        /// </summary>
        public Dictionary<string,PropertySpec>.KeyCollection GetPropertyNames()
        {
            return this.PropertySpecs.Keys;
        }

        public PropertySpec GetPropertySpec(string name)
        {
            // An unknown name gives null, as in GetTypeAttributeValue.
            PropertySpec spec;
            PropertySpecs.TryGetValue(name, out spec);
            return spec;
        }

        public Dictionary<string, List<string>>.KeyCollection GetTypeAttributeNames()
        {
            return TypeAttributes.Keys;
        }

        /// <summary>
        /// Returns the first stored value, or null when the name is unknown, maps to null or maps
        /// to an empty list; GetTypeAttributeValues gives all values.
        /// </summary>
        public string GetTypeAttributeValue(string name)
        {
            List<string> value;
            if (TypeAttributes.TryGetValue(name, out value) && value != null && value.Count > 0)
            {
                return value[0];
            }
            else
                return null;
        }

        /// <summary>
        /// Unlike GetTypeAttributeValue, an unknown name throws KeyNotFoundException from the
        /// dictionary indexer, and the stored list itself is returned, so changes to it alter this
        /// spec.
        /// </summary>
        public List<string> GetTypeAttributeValues(string name)
        {
            return TypeAttributes[name];
        }

        /// <summary>
        /// Exact membership test against names recorded by AddChildSpec for required children.
        /// </summary>
        public bool IsChildRequired(String child)
        {
            return RequiredChildren.Contains(child);
        }

        /// <summary>
        /// Exact, case-sensitive comparison of SpecType with "mixin".
        /// </summary>
        public bool IsMixin()
        {
            return this.SpecType.Equals(SPEC_TYPE_MIXIN);
        }

        /// <summary>
        /// True for names shaped like GetPermissionProperty output, such as
        /// "__modify_permission__"; any name with both ends matches, whether or not the action was
        /// registered.
        /// </summary>
        public static bool IsPermissionPropetyName(String name)
        {
            return (name.StartsWith(PERMISSION_PROPERTY_PREFIX)
              && name.EndsWith(PERMISSION_PROPERTY_SUFFIX));
        }

        /// <summary>
        /// Unknown actions count as non-queries; among the constructor's registrations only access
        /// is a query.
        /// </summary>
        public bool IsQuery(String actionName)
        {
            bool query;
            if (Permissions.TryGetValue(actionName, out query))
                return query;
            return false;
        }

        /// <summary>
        /// Rejects "", "." and "..", names starting or ending with whitespace, and names containing
        /// any character from the set chosen by isProperty. The empty check comes first because the
        /// whitespace tests index the first and last characters. Example: "my file" passes, " file"
        /// fails, and "a?b" fails as a node name but passes as a property name.
        /// </summary>
        public static bool IsValidItemName(string name, bool isProperty)
        {
            if (name.Equals(""))
                return false;
            else if (name.Equals(".") || name.Equals(".."))
                return false;

            if (Char.IsWhiteSpace(name.ToCharArray()[0]))
                return false;

            if (Char.IsWhiteSpace(name.ToCharArray()[name.Length - 1]))
                return false;

            char[] checkChars = isProperty ? invalidPropertyChars : invalidNodeChars;
            for (int i = 0; i < checkChars.Length; i++)
            {
                if (name.IndexOf(checkChars[i]) != -1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reports versioning as supported for every spec of this class.
        /// </summary>
        public bool IsVersioningSupported()
        {
            return true;
        }

        /// <summary>
        /// Merges through the ModelScriptInstance setter, so a second call adds to the first script
        /// instead of replacing it.
        /// </summary>
        public void SetCustomActions(ModelScript actions)
        {
            this.ModelScriptInstance = actions;
        }

        /// <summary>
        /// Overwrites any earlier level for the action.
        /// </summary>
        public void SetPermissionLevel(string actionName, int level)
        {
            PermissionLevels[actionName] = level;
        }

        /// <summary>
        /// Like AddTypeAttribute with a list: any existing values for the name are replaced by this
        /// list.
        /// </summary>
        public void SetTypeAttribute(string name, List<string> values)
        {
            TypeAttributes[name] = values;
        }

        #region Serialization

        /// <summary>
        /// Null input gives null. Otherwise the full constructor runs with the stored type name,
        /// class name, base type and spec type, so every standard property, permission and status
        /// flag is rebuilt fresh, including a new expiration default, and only Label is copied over
        /// afterwards.
        /// </summary>
        public static ModelSpec CreateSpec(ModelSpecData serializableModel)
        {
            if (serializableModel == null)
            {
                return null;
            }
            ModelSpec modelSpec = new ModelSpec(serializableModel.typeName,
                serializableModel.modelObjectClassname,
                serializableModel.baseTypeName,
                serializableModel.specType);
            modelSpec.Label = serializableModel.label;
            return modelSpec;
        }

        /// <summary>
        /// Round trip: CreateSpec(Serialize()) gives a spec with the same identity fields and label
        /// but defaults rebuilt by the constructor.
        /// </summary>
        public ModelSpecData Serialize()
        {
            // What CreateSpec reads is written: type name, object class name, base type, spec type
            // and label.
            ModelSpecData serializableModelSpec = new ModelSpecData();
            serializableModelSpec.baseTypeName = BaseTypeName;
            serializableModelSpec.typeName = TypeName;
            serializableModelSpec.modelObjectClassname = ModelObjectClassName;
            serializableModelSpec.specType = SpecType;
            serializableModelSpec.label = Label;
            return serializableModelSpec;
        }

        /// <summary>
        /// Parses the XML into ModelSpecData with an XmlSerializer and rebuilds through CreateSpec,
        /// so a null result from the parse becomes a null spec.
        /// </summary>
        public static ModelSpec Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ModelSpecData));
            ModelSpecData data = (ModelSpecData)Utils.DeserializeStringToObject(xml, serializer);
            return CreateSpec(data);
        }
        #endregion
    }
}
