// Part of the local server stand-in (see Program.cs): the repository of model objects, held in
// memory, with version control, locks, permissions, queries, transfers and cache entries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using CookComputing.XmlRpc;
using com.melmedex.ingress.commons.serializable;
using com.melmedex.ingress.connector;
using com.melmedex.ingress.connector.model;
using com.melmedex.ingress.connector.model.spec;
using com.melmedex.ingress.connector.schema;
using com.melmedex.ingress.connector.utils;

namespace EkmServer
{
    /// <summary>
    /// Holds an in-memory tree of model objects under a root, indexed by path and by archive id,
    /// with file bytes, version histories, cache entries and subscriptions kept in side
    /// dictionaries. Index updates both indexes for a whole subtree, so deleting moves the subtree
    /// to RecycleBin and unindexes it, and Restore reverses that. Public methods take Program.Lock,
    /// find the user and the node, check the action with Allowed, where admins and empty permission
    /// lists pass, and reply through Serialize. Versioning and locking share the checked-out-by and
    /// check-in-policy properties. Transfer wraps uploads and downloads in STARTED, then COMPLETED
    /// or ERROR events, while Store and Fetch copy bytes between disk and the contents dictionary.
    /// </summary>
    public class DataManager
    {
        public static readonly List<ModelObject> RecycleBin = new List<ModelObject>();

        private static readonly Dictionary<string, ModelSpec> specs = new Dictionary<string, ModelSpec>();
        private static readonly Dictionary<string, string> kinds = new Dictionary<string, string>();
        private static readonly ModelObject root = new ModelObject();
        private static readonly Dictionary<string, ModelObject> byPath = new Dictionary<string, ModelObject>();
        private static readonly Dictionary<string, ModelObject> byId = new Dictionary<string, ModelObject>();
        private static readonly Dictionary<string, byte[]> contents = new Dictionary<string, byte[]>();
        private static readonly Dictionary<string, XmlRpcStruct> histories = new Dictionary<string, XmlRpcStruct>();
        private static readonly Dictionary<string, XmlRpcStruct> cache = new Dictionary<string, XmlRpcStruct>();
        private static readonly Dictionary<string, List<string>> cachePaths = new Dictionary<string, List<string>>();
        private static readonly Dictionary<string, int> subscriptions = new Dictionary<string, int>();

        static DataManager()
        {
            foreach (TypeSettings type in Program.Settings.types.Concat(new[] { new TypeSettings { name = "User", kind = "model" },
                new TypeSettings { name = "Group", kind = "model" } }))
            {
                specs[type.name] = new ModelSpec(type.name);
                kinds[type.name] = type.kind;
            }
            root.Path = "";
            root.SetContainer(true);
            Add(root, "My Data", "Folder", "admin");
            Add(Add(root, "Data", "Folder", "admin"), "Shared Data", "Folder", "admin");
        }

        /// <summary>A new object of the type with its spec's default properties.</summary>
        public static ModelObject NewObject(string type, string name, string path, string creator)
        {
            ModelObject node = new ModelObject();
            node.ArchiveId = Guid.NewGuid().ToString();
            node.Name = name;
            node.Path = path;
            node.Spec = specs[type];
            node.Typename = type;
            node.SetFile(kinds[type] == "file");
            node.SetContainer(kinds[type] == "container");
            node.RefType = node.IsFile() ? ReferenceType.FILE : node.IsContainer() ? ReferenceType.CONTAINER : ReferenceType.MODEL;
            node.Properties = node.Spec.GetDefaultProperties();
            DateTime now = DateTime.Now;
            Set(node, ModelSpec.NAME_PROPERTY, VariantDataType.STRING, name);
            Set(node, ModelSpec.CREATOR_PROPERTY, VariantDataType.STRING, creator);
            Set(node, ModelSpec.CREATION_TIME_PROPERTY, VariantDataType.DATE, now);
            Set(node, ModelSpec.MODIFIED_BY_PROPERTY, VariantDataType.STRING, creator);
            Set(node, ModelSpec.MODIFICATION_TIME_PROPERTY, VariantDataType.DATE, now);
            return node;
        }

        /// <summary>The reply for one object, with the actions that the user may take on it.</summary>
        public static XmlRpcStruct Reply(ModelObject node, User user)
        {
            return Program.Struct("object", Serialize(node, user));
        }

        public static void Restore(ModelObject deleted)
        {
            ModelObject parent = Node(deleted.Path.Substring(0, deleted.Path.LastIndexOf('/')));
            if (parent.Children.ContainsKey(deleted.Name))
                throw new Fail("Cannot restore, the path is taken: " + deleted.Path);
            parent.Children[deleted.Name] = deleted;
            Index(deleted, true);
            RecycleBin.Remove(deleted);
        }

        public XmlRpcStruct createModelObject(string connName, string parentPath, string objectName, string typeName)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                ModelObject parent = Container(parentPath);
                Require(user, parent, ModelSpec.CREATE_ACTION);
                if (!specs.ContainsKey(typeName))
                    throw new Fail("No such type: " + typeName);
                return Reply(Add(parent, objectName, typeName, user.Name), user);
            }
        }

        public XmlRpcStruct deleteModelObject(string connName, string path)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                ModelObject node;
                if (!byPath.TryGetValue(Normalize(path), out node))
                    return Program.Struct("result", false);
                Require(user, node, ModelSpec.DELETE_ACTION);
                Parent(node).Children.Remove(node.Name);
                Index(node, false);
                RecycleBin.Add(node);
                return Program.Struct("result", true);
            }
        }

        public XmlRpcStruct findByPath(string connName, string path)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                ModelObject node;
                return byPath.TryGetValue(Normalize(path), out node) ? Reply(node, user) : new XmlRpcStruct();
            }
        }

        public XmlRpcStruct findById(string connName, string archiveId)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                ModelObject node;
                return byId.TryGetValue(archiveId, out node) ? Reply(node, user) : new XmlRpcStruct();
            }
        }

        public XmlRpcStruct getListing(string connName, string path)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                return Many(Node(path).Children.Values.OrderBy(c => c.Name, StringComparer.Ordinal), user);
            }
        }

        /// <summary>Objects under the paths whose name or a text property holds the keyword, in any case.</summary>
        public XmlRpcStruct findByKeyword(string connName, string keyword, string[] paths)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                return Many(paths.SelectMany(p => Descendants(Node(p))).Distinct().Where(node => node.Name.Contains(keyword, StringComparison.OrdinalIgnoreCase)
                    || node.Properties.Values.Any(v => v != null && v.Type == VariantDataType.STRING && v.GetString().Contains(keyword, StringComparison.OrdinalIgnoreCase))), user);
            }
        }

        public XmlRpcStruct findByQuery(string connName, string query)
        {
            lock (Program.Lock)
            {
                return Search(AdministrationManager.UserOf(connName), query);
            }
        }

        /// <summary>Runs a saved search file: queries/shared/NAME.xml, or queries/USER/NAME.xml, in the data folder.</summary>
        public XmlRpcStruct executeSavedQuery(string connName, string query, bool shared)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                string file = Path.Combine(Program.DataDir, "queries", shared ? "shared" : user.Name, query + ".xml");
                if (!File.Exists(file))
                    throw new Fail("No such saved query: " + query);
                return Search(user, File.ReadAllText(file));
            }
        }

        /// <summary>Takes the properties and dynamic properties of the object sent, but the ones the server keeps.</summary>
        public XmlRpcStruct updateModelObject(string connName, string serializeObject)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                ModelObject sent = ModelObject.Deserialize(serializeObject);
                ModelObject node = Node(sent.Path);
                Require(user, node, ModelSpec.MODIFY_ACTION);
                RequireNotLocked(user, node);
                foreach (string name in node.DynamicProperties.Keys.Where(n => !sent.DynamicProperties.ContainsKey(n)).ToList())
                {
                    node.RemoveProperty(name);
                }
                foreach (KeyValuePair<string, Variant> property in sent.Properties.Where(p => !Kept(p.Key)))
                {
                    node.Properties[property.Key] = property.Value;
                }
                foreach (KeyValuePair<string, string> dynamic in sent.DynamicProperties)
                {
                    node.DynamicProperties[dynamic.Key] = dynamic.Value;
                }
                Touch(node, user);
                return Reply(node, user);
            }
        }

        public XmlRpcStruct addToVersionControl(string connName, string serializedObject, bool recursive)
        {
            return Versioned(connName, serializedObject, recursive, (user, node) =>
            {
                if (!Versioned(node))
                    AddVersioning(node, user, "Added to version control");
            });
        }

        public XmlRpcStruct checkout(string connName, string serializedObject, bool recursive, bool nonExclusive)
        {
            return Versioned(connName, serializedObject, recursive, (user, node) =>
            {
                RequireVersioned(node);
                string owner = Text(node, ModelSpec.CHECKED_OUT_BY_PROPERTY);
                if (owner != "" && owner != user.Name && !nonExclusive)
                    throw new Fail(node.Path + " is checked out by " + owner);
                Set(node, ModelSpec.CHECKED_OUT_BY_PROPERTY, VariantDataType.STRING, user.Name);
            });
        }

        public XmlRpcStruct checkin(string connName, string serializedObject, string comment, bool recursive)
        {
            return Versioned(connName, serializedObject, recursive, (user, node) =>
            {
                RequireCheckedOut(user, node);
                NewVersion(node, user, comment);
                Set(node, ModelSpec.CHECKED_OUT_BY_PROPERTY, VariantDataType.STRING, "");
            });
        }

        public XmlRpcStruct undoCheckout(string connName, string serializedObject, bool recursive)
        {
            return Versioned(connName, serializedObject, recursive, (user, node) =>
            {
                RequireCheckedOut(user, node);
                Set(node, ModelSpec.CHECKED_OUT_BY_PROPERTY, VariantDataType.STRING, "");
            });
        }

        public XmlRpcStruct removeFromVersionControl(string connName, string serializedObject, bool recursive)
        {
            return Versioned(connName, serializedObject, recursive, (user, node) =>
            {
                RequireVersioned(node);
                Set(node, ModelSpec.ATTRIBUTE_VERSIONED_OBJECT_IDENTIFIER, VariantDataType.STRING, "");
                Set(node, ModelSpec.ATTRIBUTE_VERSION_NUMBER, VariantDataType.STRING, "");
                Set(node, ModelSpec.CHECKIN_POLICY_PROPERTY, VariantDataType.STRING, ModelSpec.CHECKIN_DISABLED_OPTION);
                Set(node, ModelSpec.CHECKED_OUT_BY_PROPERTY, VariantDataType.STRING, "");
                histories.Remove(node.ArchiveId);
            });
        }

        public XmlRpcStruct isCheckinApplicable(string connName, string serializedObject)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                ModelObject node = Node(ModelObject.Deserialize(serializedObject).Path);
                return Program.Struct("result", Versioned(node) && Text(node, ModelSpec.CHECKED_OUT_BY_PROPERTY) == user.Name);
            }
        }

        public XmlRpcStruct getVersionHistory(string connName, string serializedObject)
        {
            lock (Program.Lock)
            {
                AdministrationManager.UserOf(connName);
                ModelObject node = Node(ModelObject.Deserialize(serializedObject).Path);
                XmlRpcStruct history;
                return Program.Struct("history", histories.TryGetValue(node.ArchiveId, out history) ? history : new XmlRpcStruct());
            }
        }

        /// <summary>False when another user holds a lock on the object or one below it.</summary>
        public bool @lock(string connName, string path, bool recursive)
        {
            return Lock(connName, path, recursive, (user, node) =>
            {
                Set(node, ModelSpec.CHECKIN_POLICY_PROPERTY, VariantDataType.STRING, ModelSpec.LOCKING_ENABLED_OPTION);
                Set(node, ModelSpec.CHECKED_OUT_BY_PROPERTY, VariantDataType.STRING, user.Name);
            });
        }

        public bool unlock(string connName, string path, bool recursive)
        {
            return Lock(connName, path, recursive, (user, node) =>
            {
                if (!LockedBy(node, null))
                    return;
                Set(node, ModelSpec.CHECKIN_POLICY_PROPERTY, VariantDataType.STRING,
                    Versioned(node) ? ModelSpec.CHECKIN_ENABLED_OPTION : ModelSpec.CHECKIN_DISABLED_OPTION);
                Set(node, ModelSpec.CHECKED_OUT_BY_PROPERTY, VariantDataType.STRING, "");
            });
        }

        public XmlRpcStruct hasPermission(string connName, string serializedObject, string[] actions)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                ModelObject node = Node(ModelObject.Deserialize(serializedObject).Path);
                return Program.Struct("result", actions.All(action => Allowed(user, node, action)));
            }
        }

        public XmlRpcStruct getModelSpecs(string connName)
        {
            lock (Program.Lock)
            {
                AdministrationManager.UserOf(connName);
                XmlSerializer serializer = new XmlSerializer(typeof(ModelSpecData));
                XmlRpcStruct result = new XmlRpcStruct();
                foreach (KeyValuePair<string, ModelSpec> spec in specs)
                {
                    result[spec.Key] = Utils.SerializeObjectToString(spec.Value.Serialize(), serializer);
                }
                return Program.Struct("result", result);
            }
        }

        public XmlRpcStruct updateSubscriptions(string connName, string path, int subscriptions)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                DataManager.subscriptions[user.Name + ":" + Node(path).Path] = subscriptions;
                return new XmlRpcStruct();
            }
        }

        public XmlRpcStruct updateAnalysisProject(string connName, string path)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                ModelObject node = Node(path);
                Require(user, node, ModelSpec.MODIFY_ACTION);
                Touch(node, user);
                return new XmlRpcStruct();
            }
        }

        /// <summary>Copies local files and folders into the destination folder; the reply holds the upload's cache id.</summary>
        public XmlRpcStruct upload(string connName, string clientId, string[] sources, string destination, string[] omissions,
            bool overwrite, bool @lock, int alerts, bool addToVc, bool checkin, string comment, bool checkout, string description)
        {
            return Transfer(connName, clientId, user =>
            {
                ModelObject folder = Container(destination);
                List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>();
                foreach (string source in sources)
                {
                    Collect(source, folder.Path + "/" + Path.GetFileName(Path.TrimEndingDirectorySeparator(source)), omissions, files);
                }
                List<ModelObject> stored = Store(user, files, overwrite, clientId, connName);
                foreach (ModelObject node in stored)
                {
                    if (description.Length > 0)
                        Set(node, ModelSpec.DESCRIPTION_PROPERTY, VariantDataType.STRING, description);
                    if (checkin && Versioned(node))
                        NewVersion(node, user, comment);
                    else if (addToVc || checkin || checkout)
                        AddVersioning(node, user, checkin ? comment : "Added to version control");
                    if (checkout)
                        this.checkout(connName, node.Serialize(), false, false);
                    if (@lock)
                        this.@lock(connName, node.Path, false);
                }
                return Program.Struct("cacheId", Cache(connName, "upload", description, stored));
            });
        }

        /// <summary>Copies repository files and folders into the local destination folder.</summary>
        public XmlRpcStruct download(string connName, string clientId, string[] sources, string destination, bool overwrite, bool @lock)
        {
            return Transfer(connName, clientId, user =>
            {
                List<KeyValuePair<ModelObject, string>> files = new List<KeyValuePair<ModelObject, string>>();
                foreach (ModelObject node in sources.Select(Node))
                {
                    foreach (ModelObject file in Descendants(node).Where(n => n.IsFile()))
                    {
                        files.Add(new KeyValuePair<ModelObject, string>(file, Path.Combine(destination, node.Name + file.Path.Substring(node.Path.Length))));
                    }
                }
                string taken = files.Select(f => f.Value).FirstOrDefault(local => File.Exists(local) && !overwrite);
                if (taken != null)
                    throw new Fail("The local file exists: " + taken);
                string locked = sources.FirstOrDefault(source => @lock && !this.@lock(connName, source, true));
                if (locked != null)
                    throw new Fail(locked + " is locked by another user");
                Fetch(user, files, clientId, connName);
                return Program.Struct("result", true);
            });
        }

        /// <summary>Sends the local files that are new or differ to the repository folder.</summary>
        public XmlRpcStruct sendChanges(string connName, string clientId, string localCopy, string remoteCopy, string[] omissions,
            bool checkin, string comment, bool checkout)
        {
            return Transfer(connName, clientId, user =>
            {
                List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>();
                Collect(localCopy, Normalize(remoteCopy), omissions, files);
                files = files.Where(f => f.Key == null || !byPath.ContainsKey(f.Value) || !Same(byPath[f.Value], f.Key)).ToList();
                List<ModelObject> stored = Store(user, files, true, clientId, connName);
                foreach (ModelObject node in stored.Where(n => n.IsFile() && Versioned(n)))
                {
                    if (checkin && Text(node, ModelSpec.CHECKED_OUT_BY_PROPERTY) == user.Name)
                        this.checkin(connName, node.Serialize(), comment, false);
                    if (checkout)
                        this.checkout(connName, node.Serialize(), false, false);
                }
                return Program.Struct("cacheId", Cache(connName, "sendChanges", comment, stored));
            });
        }

        /// <summary>Copies the repository files that are new or differ into the local folder.</summary>
        public XmlRpcStruct getChanges(string connName, string clientId, string localCopy, string remoteCopy)
        {
            return Transfer(connName, clientId, user =>
            {
                ModelObject folder = Container(remoteCopy);
                Fetch(user, Descendants(folder).Where(n => n.IsFile()).Select(n => new KeyValuePair<ModelObject, string>(n,
                    Path.Combine(localCopy, n.Path.Substring(folder.Path.Length + 1)))).Where(f => !File.Exists(f.Value) || !Same(f.Key, f.Value)).ToList(),
                    clientId, connName);
                return new XmlRpcStruct();
            });
        }

        /// <summary>The cache entry's status; NOT_FOUND for an unknown id.</summary>
        public XmlRpcStruct getCacheStatus(string connName, string cacheId)
        {
            lock (Program.Lock)
            {
                AdministrationManager.UserOf(connName);
                XmlRpcStruct status;
                return cache.TryGetValue(cacheId, out status) ? status : Program.Struct(CacheStatus.DESCRIPTION, "", CacheStatus.END_TIME, "",
                    CacheStatus.ERROR, "", CacheStatus.PCT_COMPLETE, 0, CacheStatus.START_TIME, "", CacheStatus.STATUS, CacheStatus.NOT_FOUND,
                    CacheStatus.TASKNAME, "");
            }
        }

        public XmlRpcStruct removeCacheStatus(string connName, string cacheId)
        {
            lock (Program.Lock)
            {
                AdministrationManager.UserOf(connName);
                if (!cache.Remove(cacheId))
                    throw new Fail("No such cache entry: " + cacheId);
                cachePaths.Remove(cacheId);
                return new XmlRpcStruct();
            }
        }

        /// <summary>Whether the connection has cache entries that have not been removed.</summary>
        public bool isUsingCache(string connName)
        {
            lock (Program.Lock)
            {
                AdministrationManager.UserOf(connName);
                return cachePaths.Values.Any(paths => paths[0] == connName);
            }
        }

        /// <summary>Whether a cache entry, until it is removed, still holds data uploaded at or below the path.</summary>
        public XmlRpcStruct isDataExtractionPending(string connName, string path)
        {
            lock (Program.Lock)
            {
                AdministrationManager.UserOf(connName);
                string prefix = Normalize(path);
                return Program.Struct("result", cachePaths.Values.Any(paths => paths.Skip(1).Any(p => p == prefix || p.StartsWith(prefix + "/"))));
            }
        }

        private static string Serialize(ModelObject node, User user)
        {
            node.Properties["__allowed_actions__"] = VariantFactory.CreateVariant(Enum.GetNames(typeof(PermissionDataType))
                .Where(action => Allowed(user, node, action)).ToList());
            return node.Serialize();
        }

        private static XmlRpcStruct Many(IEnumerable<ModelObject> nodes, User user)
        {
            return Program.Struct("result", nodes.Select(node => Serialize(node, user)).ToArray());
        }

        private static void Set(ModelObject node, string name, VariantDataType type, object value)
        {
            node.Properties[name] = new Variant(type, value);
        }

        private static string Text(ModelObject node, string name)
        {
            Variant value = node.GetProperty(name);
            return value == null || value.Value == null ? "" : value.ToString();
        }

        private static bool Kept(string property)
        {
            return property.StartsWith("__vm-") || property == "__allowed_actions__" || property == ModelSpec.TYPE_PROPERTY
                || property == ModelSpec.NAME_PROPERTY || property == ModelSpec.CREATOR_PROPERTY || property == ModelSpec.CREATION_TIME_PROPERTY
                || property == ModelSpec.CHECKIN_POLICY_PROPERTY || property == ModelSpec.CHECKED_OUT_BY_PROPERTY;
        }

        private static void Touch(ModelObject node, User user)
        {
            Set(node, ModelSpec.MODIFIED_BY_PROPERTY, VariantDataType.STRING, user.Name);
            Set(node, ModelSpec.MODIFICATION_TIME_PROPERTY, VariantDataType.DATE, DateTime.Now);
        }

        private static string Normalize(string path)
        {
            return path == null ? "" : "/" + string.Join("/", path.Split('/', StringSplitOptions.RemoveEmptyEntries));
        }

        private static ModelObject Node(string path)
        {
            ModelObject node;
            if (Normalize(path) == "/")
                return root;
            if (!byPath.TryGetValue(Normalize(path), out node))
                throw new Fail("No such object: " + path);
            return node;
        }

        private static ModelObject Container(string path)
        {
            ModelObject node = Node(path);
            if (!node.IsContainer())
                throw new Fail("Not a folder: " + path);
            return node;
        }

        private static ModelObject Parent(ModelObject node)
        {
            return node.Parent as ModelObject ?? root;
        }

        private static IEnumerable<ModelObject> Descendants(ModelObject node)
        {
            return new[] { node }.Concat(node.Children.Values.SelectMany(Descendants));
        }

        private static void Index(ModelObject node, bool add)
        {
            foreach (ModelObject each in Descendants(node))
            {
                if (add)
                {
                    byPath[each.Path] = each;
                    byId[each.ArchiveId] = each;
                }
                else
                {
                    byPath.Remove(each.Path);
                    byId.Remove(each.ArchiveId);
                }
            }
        }

        private static ModelObject Add(ModelObject parent, string name, string type, string creator)
        {
            if (name == null || !ModelSpec.IsValidItemName(name, false))
                throw new Fail("Invalid name: " + name);
            if (parent.Children.ContainsKey(name))
                throw new Fail("An object named " + name + " exists already in " + parent.Path);
            ModelObject node = NewObject(type, name, parent.Path + "/" + name, creator);
            node.Parent = parent == root ? null : parent;
            parent.Children[name] = node;
            Index(node, true);
            return node;
        }

        private static bool Allowed(User user, ModelObject node, string action)
        {
            Variant allowed = node.GetProperty(ModelSpec.GetPermissionProperty(action));
            if (user.Admin || allowed == null || allowed.Value == null || allowed.GetVariants().Length == 0)
                return true;
            return allowed.GetVariants().Select(v => v.Value as Reference).Any(member => member != null
                && (member.Name == user.Name || AdministrationManager.BelongsTo(user.Name, member.Name)));
        }

        private static void Require(User user, ModelObject node, string action)
        {
            if (!Allowed(user, node, action))
                throw new Fail("User " + user.Name + " may not " + action + " " + node.Path);
        }

        private static bool Versioned(ModelObject node)
        {
            return Text(node, ModelSpec.ATTRIBUTE_VERSIONED_OBJECT_IDENTIFIER) != "";
        }

        private static void RequireVersioned(ModelObject node)
        {
            if (!Versioned(node))
                throw new Fail(node.Path + " is not under version control");
        }

        private static void RequireCheckedOut(User user, ModelObject node)
        {
            RequireVersioned(node);
            if (Text(node, ModelSpec.CHECKED_OUT_BY_PROPERTY) != user.Name && !user.Admin)
                throw new Fail(node.Path + " is not checked out by " + user.Name);
        }

        /// <summary>Whether the object is locked, by someone other than the user when one is given.</summary>
        private static bool LockedBy(ModelObject node, User other)
        {
            return Text(node, ModelSpec.CHECKIN_POLICY_PROPERTY) == ModelSpec.LOCKING_ENABLED_OPTION
                && (other == null || Text(node, ModelSpec.CHECKED_OUT_BY_PROPERTY) != other.Name);
        }

        private static void RequireNotLocked(User user, ModelObject node)
        {
            if (LockedBy(node, user))
                throw new Fail(node.Path + " is locked by " + Text(node, ModelSpec.CHECKED_OUT_BY_PROPERTY));
        }

        private static void AddVersioning(ModelObject node, User user, string comment)
        {
            Set(node, ModelSpec.ATTRIBUTE_VERSIONED_OBJECT_IDENTIFIER, VariantDataType.STRING, Guid.NewGuid().ToString());
            Set(node, ModelSpec.CHECKIN_POLICY_PROPERTY, VariantDataType.STRING, ModelSpec.CHECKIN_ENABLED_OPTION);
            Set(node, ModelSpec.CHECKED_OUT_BY_PROPERTY, VariantDataType.STRING, "");
            histories[node.ArchiveId] = new XmlRpcStruct();
            NewVersion(node, user, comment);
        }

        private static void NewVersion(ModelObject node, User user, string comment)
        {
            XmlRpcStruct history = histories[node.ArchiveId];
            string version = (history.Count + 1).ToString(CultureInfo.InvariantCulture);
            history[version] = Program.Struct("versionComment", comment ?? "", "versionDate", DateTime.Now.ToString("o"), "versionUsername", user.Name);
            Set(node, ModelSpec.ATTRIBUTE_VERSION_NUMBER, VariantDataType.STRING, version);
        }

        private static XmlRpcStruct Versioned(string connName, string serializedObject, bool recursive, Action<User, ModelObject> change)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                ModelObject node = Node(ModelObject.Deserialize(serializedObject).Path);
                foreach (ModelObject each in recursive ? Descendants(node) : new[] { node })
                {
                    RequireNotLocked(user, each);
                    change(user, each);
                }
                return Reply(node, user);
            }
        }

        private static bool Lock(string connName, string path, bool recursive, Action<User, ModelObject> change)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.UserOf(connName);
                ModelObject node;
                if (!byPath.TryGetValue(Normalize(path), out node))
                    return false;
                List<ModelObject> nodes = (recursive ? Descendants(node) : new[] { node }).ToList();
                if (nodes.Any(each => LockedBy(each, user)) && !user.Admin)
                    return false;
                foreach (ModelObject each in nodes)
                {
                    change(user, each);
                }
                return true;
            }
        }

        private static XmlRpcStruct Search(User user, string xml)
        {
            Search search = (Search)Utils.DeserializeStringToObject(xml, new XmlSerializer(typeof(Search)));
            ModelObject under = search.parentPath == null ? root : Node(search.parentPath);
            return Many(Descendants(under).Skip(1).Where(node => Matches(node, search.@operator)), user);
        }

        private static bool Matches(ModelObject node, SearchOperator op)
        {
            IEnumerable<bool> results = (op.row ?? new SearchRow[0]).Select(row => Matches(node, row))
                .Concat((op.@operator ?? new SearchOperator[0]).Select(sub => Matches(node, sub)));
            return op.operation == SearchOperation.any ? !results.Any() || results.Any(r => r) : results.All(r => r);
        }

        private static bool Matches(ModelObject node, SearchRow row)
        {
            if (row.typeName != null && row.typeName != ModelSpec.DEFAULT_TYPE_NAME && row.typeName != node.Typename)
                return false;
            Variant property = node.GetProperty(row.attribute.TrimStart('$'));
            Variant[] values = property == null || property.Value == null ? new Variant[0]
                : property.IsMultivalued() ? property.GetVariants() : new[] { property };
            switch (row.condition)
            {
                case "!=":
                    return values.All(v => Compare(v.ToString(), row.value) != 0);
                case "ne":
                    return !values.Any(v => Compare(v.ToString(), row.value) == 0);
                case "jcr:contains":
                    return values.Any(v => v.ToString().Contains(row.value, StringComparison.OrdinalIgnoreCase));
                case "jcr:like":
                    Regex like = new Regex("^" + Regex.Escape(row.value).Replace("\\*", ".*").Replace("%", ".*").Replace("\\?", ".") + "$",
                        RegexOptions.IgnoreCase);
                    return values.Any(v => like.IsMatch(v.ToString()));
                case "<":
                    return values.Any(v => Compare(v.ToString(), row.value) < 0);
                case ">":
                    return values.Any(v => Compare(v.ToString(), row.value) > 0);
                case "<=":
                    return values.Any(v => Compare(v.ToString(), row.value) <= 0);
                case ">=":
                    return values.Any(v => Compare(v.ToString(), row.value) >= 0);
                default:
                    return values.Any(v => Compare(v.ToString(), row.value) == 0);
            }
        }

        /// <summary>Compares as numbers, else as dates, else as text.</summary>
        private static int Compare(string value, string other)
        {
            double first, second;
            DateTimeOffset firstDate, secondDate;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out first)
                && double.TryParse(other, NumberStyles.Float, CultureInfo.InvariantCulture, out second))
                return first.CompareTo(second);
            if (DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out firstDate)
                && DateTimeOffset.TryParse(other, CultureInfo.InvariantCulture, DateTimeStyles.None, out secondDate))
                return firstDate.CompareTo(secondDate);
            return string.Compare(value, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs a transfer for the connection's user: STARTED, then the transfer's own events, then
        /// COMPLETED with the cache id, or ERROR when it fails.
        /// </summary>
        private static XmlRpcStruct Transfer(string connName, string clientId, Func<User, XmlRpcStruct> work)
        {
            lock (Program.Lock)
            {
                EventManager.Send(clientId, ConnectorEventReason.STARTED, connName);
                try
                {
                    XmlRpcStruct result = work(AdministrationManager.UserOf(connName));
                    EventManager.Send(clientId, ConnectorEventReason.COMPLETED, connName, e => e.cacheid = result["cacheId"] as string);
                    return result;
                }
                catch (Exception e) when (e is Fail || e is IOException || e is UnauthorizedAccessException)
                {
                    EventManager.Send(clientId, ConnectorEventReason.ERROR, connName, ev => ev.error = new ConnectorEventError { message = e.Message });
                    throw e as Fail ?? new Fail(e.Message);
                }
            }
        }

        /// <summary>Pairs each local file below the source with its repository path, and each folder with null.</summary>
        private static void Collect(string source, string remote, string[] omissions, List<KeyValuePair<string, string>> files)
        {
            if (File.Exists(source))
            {
                files.Add(new KeyValuePair<string, string>(source, remote));
                return;
            }
            if (!Directory.Exists(source))
                throw new Fail("No such local file or folder: " + source);
            files.Add(new KeyValuePair<string, string>(null, remote));
            foreach (string entry in Directory.GetFileSystemEntries(source).OrderBy(e => e, StringComparer.Ordinal))
            {
                string name = Path.GetFileName(entry);
                if (!omissions.Any(omission => omission == name || new Regex("^" + Regex.Escape(omission).Replace("\\*", ".*") + "$").IsMatch(name)))
                    Collect(entry, remote + "/" + name, omissions, files);
            }
        }

        /// <summary>Stores the collected files and folders, with a PROGRESS event for each file.</summary>
        private static List<ModelObject> Store(User user, List<KeyValuePair<string, string>> files, bool overwrite, string clientId, string connName)
        {
            string taken = files.Where(f => f.Key != null && byPath.ContainsKey(f.Value)).Select(f => f.Value).FirstOrDefault();
            if (taken != null && !overwrite)
                throw new Fail("An object exists already at " + taken);
            List<ModelObject> stored = new List<ModelObject>();
            int count = files.Count(f => f.Key != null), done = 0;
            foreach (KeyValuePair<string, string> file in files)
            {
                ModelObject parent = Parent(file.Value);
                string name = file.Value.Substring(file.Value.LastIndexOf('/') + 1);
                ModelObject node;
                if (!parent.Children.TryGetValue(name, out node))
                {
                    Require(user, parent, ModelSpec.CREATE_ACTION);
                    node = Add(parent, name, file.Key == null ? ModelSpec.FOLDER_TYPE_NAME : ModelSpec.FILE_TYPE_NAME, user.Name);
                }
                else if (file.Key != null)
                {
                    Require(user, node, ModelSpec.MODIFY_ACTION);
                    RequireNotLocked(user, node);
                    Touch(node, user);
                }
                if (file.Key == null)
                    continue;
                contents[node.ArchiveId] = File.ReadAllBytes(file.Key);
                stored.Add(node);
                done++;
                EventManager.Send(clientId, ConnectorEventReason.PROGRESS, connName, e =>
                {
                    e.progress = 100 * done / count;
                    e.localPath = file.Key;
                    e.remotePath = file.Value;
                });
            }
            return stored;
        }

        private static ModelObject Parent(string path)
        {
            ModelObject parent = Node(path.Substring(0, path.LastIndexOf('/')));
            if (!parent.IsContainer())
                throw new Fail("Not a folder: " + parent.Path);
            return parent;
        }

        /// <summary>Writes repository files to their local paths, with PROGRESS and FILE_DOWNLOADED events.</summary>
        private static void Fetch(User user, List<KeyValuePair<ModelObject, string>> files, string clientId, string connName)
        {
            int done = 0;
            foreach (KeyValuePair<ModelObject, string> file in files)
            {
                Require(user, file.Key, "download");
                Directory.CreateDirectory(Path.GetDirectoryName(file.Value));
                byte[] content;
                File.WriteAllBytes(file.Value, contents.TryGetValue(file.Key.ArchiveId, out content) ? content : new byte[0]);
                done++;
                Action<ConnectorEvent> fill = e =>
                {
                    e.progress = 100 * done / files.Count;
                    e.localPath = file.Value;
                    e.remotePath = file.Key.Path;
                    e.lastModified = file.Key.GetModificationTime();
                };
                EventManager.Send(clientId, ConnectorEventReason.PROGRESS, connName, fill);
                EventManager.Send(clientId, ConnectorEventReason.FILE_DOWNLOADED, connName, fill);
            }
        }

        private static bool Same(ModelObject node, string local)
        {
            byte[] content;
            return contents.TryGetValue(node.ArchiveId, out content) && content.AsSpan().SequenceEqual(File.ReadAllBytes(local));
        }

        /// <summary>A completed cache entry for the stored objects; its id, or "" when nothing was stored.</summary>
        private static string Cache(string connName, string task, string description, List<ModelObject> stored)
        {
            if (stored.Count == 0)
                return "";
            string id = Guid.NewGuid().ToString();
            string now = System.Xml.XmlConvert.ToString(DateTime.Now, System.Xml.XmlDateTimeSerializationMode.Local);
            cache[id] = Program.Struct(CacheStatus.DESCRIPTION, description ?? "", CacheStatus.END_TIME, now, CacheStatus.ERROR, "",
                CacheStatus.PCT_COMPLETE, 100, CacheStatus.START_TIME, now, CacheStatus.STATUS, CacheStatus.COMPLETED, CacheStatus.TASKNAME, task);
            cachePaths[id] = new[] { connName }.Concat(stored.Select(n => n.Path)).ToList();
            return id;
        }
    }
}
