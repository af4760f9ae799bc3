using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using log4net;
using CookComputing.XmlRpc;
using com.melmedex.ingress.connector;
using com.melmedex.ingress.connector.model;
using PermissionAction = com.melmedex.ingress.commons.serializable.PermissionDataType;
using com.melmedex.ingress.connector.model.spec;
using com.melmedex.ingress.client.api.ipc;
using com.melmedex.ingress.client.api.search;
using com.melmedex.ingress.client.api.utils;
using System.Linq;

namespace com.melmedex.ingress.client.api.impl
{
    /// <summary>
    /// IPC implementation of the DataManager interface
    /// </summary>
    public class DataManagerImpl : DataManager
    {
        /// <summary>
        /// Key for the cache id in upload and sendChanges replies. An empty id there is returned to
        /// callers as null.
        /// </summary>
        public const string CACHE_ID = "cacheId";
        public const string HISTORY = "history";
        public const string OBJECT = "object";
        /// <summary>
        /// Key under which most connector replies carry their payload.
        /// </summary>
        public const string RESULT = "result";
        public const string VERSION_COMMENT = "versionComment";
        public const string VERSION_DATE = "versionDate";
        public const string VERSION_USERNAME = "versionUsername";

        /// <summary>
        /// These two roots are searched when FindByKeyword is given no paths.
        /// </summary>
        public const string MY_DATA_PATH = "/My Data";
        public const string SHARED_DATA_PATH = "/Data/Shared Data";

        private Connection conn;
        private IDataManager idm;
        private ILog log;
        /// <summary>
        /// Filled on the first GetModelSpecs call and reused for the lifetime of this manager.
        /// </summary>
        private Dictionary<string, ModelSpec> specs;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="conn">Connection the data manager works on</param>
        public DataManagerImpl(Connection conn)
        {
            this.conn = conn;
            this.idm = ProcessManager.GetDataManager();
            // The logger is named after the DataManager interface, not this class.
            this.log = LogFactory.GetLogger(typeof(DataManager));
        }

        /// <summary>
        /// Add an object to version control.
        /// </summary>
        /// <param name="toAdd">The object to add to version control.</param>
        /// <param name="recursive">True to recursively add sub-objects, otherwise false.</param>
        /// <returns>Updated model object</returns>
        public ModelObject AddToVersionControl(ModelObject toAdd, bool recursive = true)
        {
            // Model objects travel in serialized form. The reply is turned into a model object
            // bound to this connection.
            XmlRpcStruct result =
                idm.addToVersionControl(conn.GetName(), toAdd.Serialize(), recursive);
            return ObjectUtils.GetModelObjectFromStruct(conn, result);
        }

        /// <summary>
        /// Check in the provided ModelObject.  If the 
        /// ModelObject is not associated with version
        /// control, then a ModelObject is returned with
        /// null cid and vid fields.
        /// </summary>
        /// <param name="obj">The ModelObject to check-in.</param>
        /// <returns>The checked-in ModelObject.</returns>
        public ModelObject Checkin(ModelObject obj, string comment = "",
            bool recursive = true)
        {
            XmlRpcStruct result =
                idm.checkin(conn.GetName(), obj.Serialize(), comment, recursive);
            return ObjectUtils.GetModelObjectFromStruct(conn, result);
        }

        /// <summary>
        /// Check out the provided ModelObject.
        /// </summary>
        /// <param name="obj">The ModelObject to check-out</param>
        /// <param name="recursive">Indicates whether to check-out all contained
        /// objects.</param>
        /// <param name="nonExclusive">Indicates the type of lock to acquire.  If true,
        /// shared locks are acquired (typically used for analysis projects).</param>
        /// <returns>The checked-out ModelObject.</returns>
        public ModelObject Checkout(ModelObject obj, bool recursive = true, bool nonExclusive = false)
        {
            XmlRpcStruct result =
                idm.checkout(conn.GetName(), obj.Serialize(), recursive, nonExclusive);
            return ObjectUtils.GetModelObjectFromStruct(conn, result);
        }

        /// <summary>
        /// Creates a new folder with the provided name
        /// below the given parent.
        /// </summary>
        /// <param name="parentPath">The path to the parent to add the folder to</param>
        /// <param name="name">The name of the folder to create.</param>
        /// <returns>New folder</returns>
        public ModelObject CreateFolder(string parentPath, string name)
        {
            // The fixed type name "Folder" selects the folder type on the connector.
            return CreateModelObject(parentPath, name, "Folder");
        }

        /// <summary>
        /// Creates a new ModelObject of the given type with the given name
        /// in the given location (if valid)
        /// </summary>
        /// <param name="parentPath">Path to the parent of the item to create</param>
        /// <param name="name">Name of the new item</param>
        /// <param name="typename">Typename of the new item (e.g. ProductModel)</param>
        /// <returns>New ModelObject</returns>
        public ModelObject CreateModelObject(string parentPath, string name, string typename)
        {
            XmlRpcStruct result =
                idm.createModelObject(conn.GetName(), parentPath, name, typename);

            return ObjectUtils.GetModelObjectFromStruct(conn, result);
        }

        /// <summary>
        /// Deletes the item at the given path
        /// </summary>
        /// <param name="path">Path to the item to delete</param>
        /// <returns>true if successful, false otherwise</returns>
        public bool DeleteModelObject(string path)
        {
            XmlRpcStruct result =
                idm.deleteModelObject(conn.GetName(), path);

            // A null reply, or a null value under RESULT, yields false instead of an exception.
            object success = result != null ? result[RESULT] : null;
            return success != null ? (bool)success : false;
        }

        /// <summary>
        /// Downloads the object to the local disk (using default
        /// file locking)
        /// </summary>
        /// <param name="source">Source file to download</param>
        /// <param name="destination">Target directory on local machine</param>
        /// <param name="overwrite">Overwrite target file if it exists</param>
        /// <param name="listener">Listener to use for callback</param>
        public void Download(List<string> source, string destination, bool overwrite,
            TransferEventListener listener)
        {
            // Uses the overload below with locking turned off.
            this.Download(source, destination, overwrite, false, listener);
        }

        /// <summary>
        /// Downloads the object to the local disk
        /// </summary>
        /// <param name="source">Source file to download</param>
        /// <param name="destination">Target directory on local machine</param>
        /// <param name="overwrite">Overwrite target file if it exists</param>
        /// <param name="lock">True iff the object(s) should be locked in the database during the transfer.  
        /// Otherwise, false.</param>
        /// <param name="listener">Listener to use for callback</param>
        public void Download(List<string> source, string destination, bool overwrite, bool @lock, TransferEventListener listener)
        {
            // The finally block unregisters the listener whether the download succeeds or throws,
            // so callbacks cannot reach a listener after this method has ended.
            try
            {
                /* Register the listener */
                string listenerName =
                    ProcessManager.AddTransferEventListener(listener);

                /* Use our data manager interface to execute request */
                XmlRpcStruct result =
                    idm.download(conn.GetName(), listenerName, source.ToArray(), destination, overwrite, @lock);

                /* Check for exception and throw it */
                IpcExceptionUtils.CheckForException(result);

                /* Log result */
                bool success = (bool)result[RESULT];
                // A false result from the connector does not throw. It is logged as "Files were
                // not downloaded".
                this.LogTransfer("downloaded", destination, success);
            }
            finally
            {
                /* Always remove the listener */
                ProcessManager.RemoveTransferEventListener(listener);
            }
            return;
        }

        /// <summary>
        /// Executes a saved query.
        /// </summary>
        /// <param name="query">Serialized version of query to execute</param>
        /// <param name="shared">If query is a shared query</param>
        /// <returns>Results of query</returns>
        public HashSet<ModelObject> ExecuteSavedQuery(string query, bool shared = false)
        {
            XmlRpcStruct result =
                idm.executeSavedQuery(conn.GetName(), query, shared);

            return ObjectUtils.GetSetOfModelObjectsFromStruct(conn, result);
        }

        /// <summary>
        /// Executes provided script
        /// </summary>
        /// <param name="script">Script text to run</param>
        public void ExecuteScript(string script)
        {
            // Scripts always run through the administration manager of the same connection.
            this.conn.GetAdministrationManager().ExecuteScript(script);
        }

        /// <summary>
        /// Find a ModelObject based upon the archive ID.
        /// </summary>
        /// <param name="archiveId">The ID of the archive the ModelObject is associated with.</param>
        /// <returns>The ModelObject found (or null).</returns>
        public ModelObject FindById(string archiveId)
        {
            XmlRpcStruct result =
                idm.findById(conn.GetName(), archiveId);

            return ObjectUtils.GetModelObjectFromStruct(conn, result);
        }

        /// <summary>
        /// Looks for items matching the provided keyword
        /// </summary>
        /// <param name="keyword">Keyword to search on</param>
        /// <returns>Set of ModelObjects matching the provided keyword</returns>
        public HashSet<ModelObject> FindByKeyword(string keyword)
        {
            List<string> paths = new List<string>();
            // Searches both My Data and Shared Data.
            paths.Add(DataManagerImpl.MY_DATA_PATH);
            paths.Add(DataManagerImpl.SHARED_DATA_PATH);
            return this.FindByKeyword(keyword, paths);
        }

        /// <summary>
        /// Looks for items matching the provided keyword within the given
        /// search areas.
        /// </summary>
        /// <param name="keyword">Keyword to search on</param>
        /// <param name="paths">Areas in repository to search within</param>
        /// <returns>Set of ModelObjects matching the provided keyword</returns>
        public HashSet<ModelObject> FindByKeyword(string keyword, List<string> paths)
        {
            XmlRpcStruct result =
                idm.findByKeyword(conn.GetName(), keyword, paths.ToArray());

            return ObjectUtils.GetSetOfModelObjectsFromStruct(conn, result);
        }

        /// <summary>
        /// Find a ModelObject based upon the file path.  The provided
        /// location may be relative a client location, for example,
        /// the directory associated with a session file, or a network
        /// location or any other directory not stored in the database. 
        /// </summary>
        /// <param name="path">The path to the directory holding the ModelObject.</param>
        /// <returns>The ModelObject found (or null).</returns>
        public ModelObject FindByPath(string path)
        {
            XmlRpcStruct result =
                idm.findByPath(conn.GetName(), path);

            return ObjectUtils.GetModelObjectFromStruct(conn, result);
        }

        /// <summary>
        /// Looks for items matching the provided query
        /// </summary>
        /// <param name="query">Query to search on</param>
        /// <returns>Set of ModelObjects matching the provided query</returns>
        public HashSet<ModelObject> FindByQuery(Query query)
        {
            XmlRpcStruct result =
                idm.findByQuery(conn.GetName(), query.Serialize());

            return ObjectUtils.GetSetOfModelObjectsFromStruct(conn, result);
        }

        /// <summary>
        /// Returns information on the provided caching operation
        /// including status (active/pending/complete) and percent complete.
        /// </summary>
        /// <param name="cacheId">Caching ID</param>
        /// <returns>Cache status</returns>
        public CacheStatus GetCacheStatus(string cacheId)
        {
            // The error check must come before the casts below, or a connector error would surface
            // as a cast or lookup failure.
            XmlRpcStruct result =
                idm.getCacheStatus(this.conn.GetName(), cacheId);

            /* Check for exception and throw it */
            IpcExceptionUtils.CheckForException(result);

            CacheStatus status = new CacheStatus();
            status.Description = (string)result["description"];
            string endTime = (string)result["endTime"];
            // An empty time string means the time is not set, so EndTime stays unassigned.
            // Non-empty values are XML date strings read as local time.
            if (endTime.Length > 0) status.EndTime = System.Xml.XmlConvert.ToDateTime(endTime, System.Xml.XmlDateTimeSerializationMode.Local);
            status.Error = (string)result["error"];
            // The casts assume XML-RPC ints and strings under these keys; any other type throws
            // InvalidCastException.
            status.PercentComplete = (int)result["percentComplete"];
            string startTime = (string)result["startTime"];
            if (startTime.Length > 0) status.StartTime = System.Xml.XmlConvert.ToDateTime(startTime, System.Xml.XmlDateTimeSerializationMode.Local);
            status.Status = (int)result["status"];
            status.TaskName = (string)result["taskname"];

            return status;
        }

        /// <summary>
        /// Gets changes to local copy of remote file staged in
        /// the repository
        /// </summary>
        /// <param name="localCopy">Local file directory</param>
        /// <param name="remoteCopy">Remote file path</param>
        /// <param name="listener">Listener to use for callback</param>
        public void GetChanges(string localCopy, string remoteCopy, TransferEventListener listener)
        {
            // Same listener lifecycle as Download: the listener is registered, the call is made,
            // and the finally block always unregisters it.
            try
            {
                /* Register the listener */
                string serverListener = ProcessManager.AddTransferEventListener(listener);

                /* Use our data manager interface to execute request */
                XmlRpcStruct result =
                    idm.getChanges(conn.GetName(), serverListener, localCopy, remoteCopy);

                /* Check for exception and throw it */
                IpcExceptionUtils.CheckForException(result);

            }
            finally
            {
                /* Always remove the listener */
                ProcessManager.RemoveTransferEventListener(listener);
            }
            return;
        }

        /// <summary>
        /// Get a listing of the provided path
        /// </summary>
        /// <param name="path">Models folder path</param>
        /// <returns>List of objects at that path</returns>
        public List<ModelObject> GetListing(string path)
        {
            XmlRpcStruct result =
                idm.getListing(conn.GetName(), path);

            return ObjectUtils.GetListOfModelObjectsFromStruct(conn, result);
        }

        /// <summary>
        /// Gets the model specs for all ModelObject types.
        /// </summary>
        /// <returns>Dictionary of model specs mapped to ModelObject type names</returns>
        public Dictionary<string, ModelSpec> GetModelSpecs()
        {
            // Only the first call that succeeds contacts the connector. Spec changes made later on
            // the server are not seen through this manager.
            if (this.specs == null)
            {
                Dictionary<string, ModelSpec> loaded = new Dictionary<string, ModelSpec>();
                XmlRpcStruct result =
                    idm.getModelSpecs(this.conn.GetName());

                /* Check for exception and throw it */
                IpcExceptionUtils.CheckForException(result);

                XmlRpcStruct serializedSpecs =
                    (XmlRpcStruct)result[RESULT];

                // Each key is a type name, and its value is a serialized spec string passed to
                // ModelSpec.Deserialize.
                foreach (string typename in serializedSpecs.Keys)
                {
                    loaded[typename] =
                        ModelSpec.Deserialize(serializedSpecs[typename].ToString());
                }
                this.specs = loaded;
            }
            return specs;
        }

        /// <summary>
        /// Gets version history for an item in version control.
        /// </summary>
        /// <param name="obj">ModelObject to get version history for.</param>
        /// <returns>Version history for the given object.</returns>
        public Dictionary<string, VersionHistoryItem> GetVersionHistory(ModelObject obj)
        {
            /* Create result object to return */
            Dictionary<string, VersionHistoryItem> versionHistory =
                new Dictionary<string, VersionHistoryItem>();

            /* Get version history */
            XmlRpcStruct result = idm.getVersionHistory(this.conn.GetName(), obj.Serialize());

            /* Check for exception and throw it */
            IpcExceptionUtils.CheckForException(result);

            /* Extract relevant section of history data */
            XmlRpcStruct historyStruct =
                (XmlRpcStruct)result[HISTORY];

            /* Traverse all versions */
            XmlRpcStruct item;
            VersionHistoryItem vhItem;
            // Keys are version identifiers and are reused as keys of the returned dictionary; no
            // ordering is applied.
            foreach (string ver in historyStruct.Keys)
            {
                item = (XmlRpcStruct)historyStruct[ver];
                vhItem = new VersionHistoryItem();

                vhItem.Comment =
                    item[VERSION_COMMENT].ToString();

                // DateTime.Parse uses the current culture, so the connector's date text must be
                // readable in that culture.
                vhItem.Date =
                    DateTime.Parse(item[VERSION_DATE].ToString());

                vhItem.Username =
                    item[VERSION_USERNAME].ToString();

                vhItem.Version = ver;

                versionHistory[ver] = vhItem;
            }

            return versionHistory;
        }

        /// <summary>
        /// Determines if the provided object has the permission
        /// associated with the given list of actions
        /// </summary>
        /// <param name="toTest">ModelObject to check permission on</param>
        /// <param name="actions">Actions to test</param>
        /// <returns>True if permission, otherwise false</returns>
        public bool HasPermission(ModelObject toTest, ICollection<PermissionAction> actions)
        {
            /* Prepare parameter to pass */
            string[] actionsList =
                new string[actions.Count];
            // Each action is sent by its ToString name. ElementAt re-walks a collection that is
            // not a list on every index, so the cost grows quadratically with the number of
            // actions.
            for (int i = 0; i < actions.Count; i++)
            {
                actionsList[i] =
                    actions.ElementAt(i).ToString();
            }

            /* Send request to determine permissions */
            XmlRpcStruct result =
                idm.hasPermission(conn.GetName(),
                toTest.Serialize(), actionsList);

            /* Check for exception and throw it */
            IpcExceptionUtils.CheckForException(result);

            /* Get value and return */
            return (bool)result[RESULT];
        }


        /// <summary>
        ///  Determines if a local ModelObject is associated
        ///  with version control and requires checkin.
        /// </summary>
        /// <param name="obj">ModelObject to test</param>
        /// <returns>True if checkin is applicable, otherwise false</returns>
        public bool IsCheckinApplicable(ModelObject obj)
        {
            /* Send request */
            XmlRpcStruct result =
                idm.isCheckinApplicable(conn.GetName(),
                obj.Serialize());

            /* Check for exception and throw it */
            IpcExceptionUtils.CheckForException(result);

            // Assumes a boolean under RESULT; any other type throws InvalidCastException.
            return (bool)result[RESULT];
        }

        /// <summary>
        /// Returns whether the task is pending for the given dependency
        /// </summary>
        /// <param name="path">Path to the owner object for which extraction is being discovered</param>
        /// <returns>True if a task is pending, otherwise false</returns>
        public bool IsDataExtractionPending(string path)
        {
            /* Send request */
            XmlRpcStruct result =
                idm.isDataExtractionPending(conn.GetName(), path);

            /* Check for exception and throw it */
            IpcExceptionUtils.CheckForException(result);

            return (bool)result[RESULT];
        }

        /// <summary>
        /// Indicates whether the data is being cached
        /// </summary>
        /// <returns>True if caching is active, otherwise false</returns>
        public bool IsUsingCache()
        {
            /* Send request */
            return idm.isUsingCache(conn.GetName());
        }

        /// <summary>
        /// Lock a provided ModelObject indicating that the ModelObject
        /// is being modifed and exclusive access must be given.
        /// 
        /// If recursive is selected, then all contained objects are locked
        /// as well.
        /// </summary>
        /// <param name="toLock">ModelObject to lock in the repository.</param>
        /// <param name="recursive">Indicates whether to lock subobjects.</param>
        /// <returns>True - if the objects are successfully locked, otherwise false.</returns>
        public bool Lock(ModelObject toLock, bool recursive = false)
        {
            // Locks by path rather than by serialized object, and returns the connector's boolean
            // without an error check.
            return idm.lockObject(conn.GetName(), toLock.Path, recursive);
        }

        /// <summary>
        /// Removes completed cache from list of current cache operations
        /// </summary>
        /// <param name="cacheId">Cached ID to remove</param>
        public void RemoveCacheStatus(string cacheId)
        {
            XmlRpcStruct result =
                idm.removeCacheStatus(this.conn.GetName(), cacheId);

            /* Check for exception and throw it */
            IpcExceptionUtils.CheckForException(result);

            return;
        }

        /// <summary>
        /// Remove a ModelObject from version control.
        /// </summary>
        /// <param name="obj">ModelObject for which to remove from version control.</param>
        /// <param name="recursive">Whether or not to remove child ModelObjects from version control.</param>
        public ModelObject RemoveFromVersionControl(ModelObject obj, bool recursive = true)
        {
            XmlRpcStruct result =
                idm.removeFromVersionControl(conn.GetName(), obj.Serialize(), recursive);
            return ObjectUtils.GetModelObjectFromStruct(conn, result);
        }

        /// <summary>
        /// Removes the listener associated with a download or upload.
        /// </summary>
        /// <param name="listener">Transfer event listener to remove.</param>
        public void RemoveTransferEventListener(TransferEventListener listener)
        {
            ProcessManager.RemoveTransferEventListener(listener);
            return;
        }

        /// <summary>
        /// Sends changes to local copy of remote file staged in
        /// the repository (with no checkin)
        /// </summary>
        /// <param name="localCopy">Local file directory</param>
        /// <param name="remoteCopy">Remote file path</param>
        /// <param name="listener">Listener to use for callback</param>
        /// <returns>Cache ID or null</returns>
        public string SendChanges(string localCopy, string remoteCopy,
            TransferEventListener listener, List<string> omissions = null)
        {
            // Forwards with checkin and checkout off and an empty comment.
            return this.SendChanges(localCopy, remoteCopy, listener, omissions, false, "", false);
        }

        /// <summary>
        /// Sends changes to local copy of remote file staged in
        /// the repository
        /// </summary>
        /// <param name="localCopy">Local file directory</param>
        /// <param name="remoteCopy">Remote file path</param>
        /// <param name="listener">Listener to use for callback</param>
        /// <param name="omissions">List of files to omit from checkin</param>
        /// <param name="checkin">True to check object in after changes have been chagned</param>
        /// <param name="comment">Comment to include on check-in</param>
        /// <param name="checkout">True to check the object back out after check-in</param>
        /// <returns>Cache ID or null</returns>
        public string SendChanges(string localCopy, string remoteCopy,
            TransferEventListener listener, List<string> omissions = null,
            bool checkin = false, string comment = "", bool checkout = false)
        {
            string cacheId = null;

            try
            {
                /* Register the listener */
                string serverListener =
                    ProcessManager.AddTransferEventListener(listener);

                /* Omissions should be an empty array and not null */
                string[] omissionList;
                // The connector call takes an array, so null omissions are sent as an empty array.
                if (omissions != null)
                {
                    omissionList = omissions.ToArray();
                }
                else
                {
                    omissionList = new string[0];
                }

                /* Use our data manager interface to execute request */
                XmlRpcStruct result =
                    idm.sendChanges(conn.GetName(), serverListener, localCopy, remoteCopy, omissionList,
                    checkin, comment, checkout);

                /* Check for exception and throw it */
                IpcExceptionUtils.CheckForException(result);

                cacheId = result[CACHE_ID].ToString();
                // An empty id becomes null, so callers test for a single "no cache operation"
                // value.
                if (cacheId.Length == 0) cacheId = null;

                /* Log result */
                this.LogTransfer("sent", remoteCopy, true);
            }
            finally
            {
                /* Always remove the listener */
                ProcessManager.RemoveTransferEventListener(listener);
            }
            return cacheId;
        }

        /// <summary>
        /// Removes the checkout status on the object (discarding changes).
        /// </summary>
        /// <param name="obj">ModelObject to undo checkout on.</param>
        /// <param name="recursive">Indicates whether to check-out all contained
        /// objects.</param>
        /// <returns>Model object (if successful).</returns>
        public ModelObject UndoCheckout(ModelObject obj, bool recursive = true)
        {
            XmlRpcStruct result =
                idm.undoCheckout(conn.GetName(), obj.Serialize(), recursive);
            return ObjectUtils.GetModelObjectFromStruct(conn, result);
        }

        /// <summary>
        /// Unlock a provided ModelObject indicating that the ModelObject
        /// is finished being modified and others can acquire locks.
        /// 
        /// If recursive is selected, then all contained objects are unlocked
        /// as well.
        /// </summary>
        /// <param name="toUnlock">ModelObject to unlock in the repository.</param>
        /// <param name="recursive">Indicates whether to unlock subobjects.</param>
        /// <returns>True - if the objects are successfully unlocked, otherwise false.</returns>
        public bool Unlock(ModelObject toUnlock, bool recursive = false)
        {
            return idm.unlock(conn.GetName(), toUnlock.Path, recursive);
        }

        /// <summary>
        /// Updates the object in the repository
        /// </summary>
        /// <param name="modelObject">Model object to update</param>
        /// <returns>Updated model object</returns>
        public ModelObject UpdateModelObject(ModelObject modelObject)
        {
            /* Use our data manager interface to update object */
            XmlRpcStruct result =
                idm.updateModelObject(conn.GetName(), modelObject.Serialize());

            return ObjectUtils.GetModelObjectFromStruct(conn, result);
        }

        /// <summary>
        /// Updates the subscription level to the provided path
        /// </summary>
        /// <param name="path">Path to object to update</param>
        /// <param name="subscription">Level to set it to; see
        /// constants starting with SUBSCRIPTION in ModelObject</param>
        public void UpdateSubscriptions(string path, int subscription)
        {
            XmlRpcStruct result =
                idm.updateSubscriptions(conn.GetName(), path, subscription);

            /* Check for exception and throw it */
            IpcExceptionUtils.CheckForException(result);
            return;
        }

        /// <summary>
        /// Updates an analysis database based upon a worksheet and triggers result extraction if necessary
        /// </summary>
        public void updateAnalysisProject(string path)
        {
            XmlRpcStruct result =
                idm.updateAnalysisProject(conn.GetName(), path);

            /* Check for exception and throw it */
            IpcExceptionUtils.CheckForException(result);
            return;
        }

        /// <summary>
        /// Uploads file to repository (using default file locking)
        /// </summary>
        /// <param name="source">Source file to upload</param>
        /// <param name="destination">Target directory on server</param>
        /// <param name="omissions">List of files to omit from upload</param>
        /// <param name="listener">Listener to use for callback</param>
        /// <param name="overwrite">Overwrite target file if it exists</param>
        /// <returns>Cache ID or null</returns>
        public string Upload(List<string> source, string destination,
            TransferEventListener listener, bool overwrite,
            List<string> omissions = null)
        {
            return Upload(source, destination, listener, overwrite, false, omissions);
        }


        /// <summary>
        /// Uploads file to repository
        /// </summary>
        /// <param name="source">Source file to upload</param>
        /// <param name="destination">Target directory on server</param>
        /// <param name="omissions">List of files to omit from upload</param>
        /// <param name="listener">Listener to use for callback</param>
        /// <param name="overwrite">Overwrite target file if it exists</param>
        /// <param name="lock">True iff the object(s) should be locked in the database during the transfer.  
        /// Otherwise, false.</param>
        /// <returns>Cache ID or null</returns>
        public string Upload(List<string> source, string destination,
            TransferEventListener listener, bool overwrite, bool @lock,
            List<string> omissions = null)
        {
            // Passes alerts -1 and an empty comment, with no version-control add, checkin or
            // checkout.
            return Upload(source, destination, listener, overwrite, @lock, -1, false,
                false, "", false, omissions);
        }

        /// <summary>
        /// Uploads sources to the repository with an empty description.
        /// </summary>
        /// <param name="source">A list of sources to upload.</param>
        /// <param name="destination">The target directory on the object to upload to.</param>
        /// <param name="listener">The transfer events listener.</param>
        /// <param name="overwrite">Whether or not overwrite the repository object when it already exists.</param>
        /// <param name="lock">Indicates whether to data in the repository should be locked
        /// until files are transferred.</param>
        /// <param name="alerts">Which pre-existing database alert actions should determine the response of the server.</param>
        /// <param name="addToVc">Whether or not to add the object to version control or not.</param>
        /// <param name="checkin">Indicates whether to check-in the model when done transferring data.</param>
        /// <param name="comment">The version comment to use when checking in the data.</param>
        /// <param name="checkout">Indicates whether to check-out the model when done transferring data.</param>
        /// <param name="omissions">Files to omit from the upload.</param>
        /// <returns>Cache ID or null</returns>
        public string Upload(List<string> source, string destination,
            TransferEventListener listener, bool overwrite, bool @lock, int alerts = -1,
            bool addToVc = false, bool checkin = false, string comment = "", bool checkout = false,
            List<string> omissions = null)
        {
            // Passes an empty description.
            return Upload(source, destination, listener, overwrite, @lock, alerts, addToVc, checkin, comment, checkout, omissions, "");
        }

        /// <summary>
        /// Uploads a source or file to repository.
        /// </summary>
        /// <param name="source">A list of sources to upload.</param>
        /// <param name="destination">The target directory on the object to upload to.</param>
        /// <param name="listener">The transfer events listener.</param>
        /// <param name="overwrite">Whether or not overwrite the repository object when it already exists.</param>
        /// <param name="lock">Indicates whether to data in the repository should be locked
        /// until files are transferred.</param>
        /// <param name="alerts">Which pre-existing database alert actions should determine the response of the server.</param>
        /// <param name="addToVc">Whether or not to add the object to version control or not.</param>
        /// <param name="checkin">Indicates whether to check-in the model when done transferring data.</param>
        /// <param name="comment">The version comment to use when checking in the data.</param>
        /// <param name="checkout">Indicates whether to check-out the model when done transferring data.</param>
        /// <param name="omissions">Files to omit from the upload.</param>
        /// <param name="description">Description when creating a product model</param>
        /// <returns>Cache ID or null</returns>
        public string Upload(List<string> source, string destination,
            TransferEventListener listener, bool overwrite, bool @lock, int alerts = -1,
            bool addToVc = false, bool checkin = false, string comment = "", bool checkout = false,
            List<string> omissions = null, string description = "")
        {
            string cacheId = null;

            try
            {
                /* Register the listener */
                string serverListener =
                    ProcessManager.AddTransferEventListener(listener);
                // The listener name is logged so that connector events can be matched to this
                // upload.
                this.log.Debug("Transfer event listener added for transfer: " +
                    serverListener);

                /* Omissions should be an empty array and not null */
                string[] omissionList;
                if (omissions != null)
                {
                    omissionList = omissions.ToArray();
                }
                else
                {
                    omissionList = new string[0];
                }

                this.log.Debug("Starting upload");

                /* Use our data manager interface to execute request */
                XmlRpcStruct result =
                    idm.upload(conn.GetName(), serverListener, source.ToArray(),
                    destination, omissionList, overwrite, @lock, alerts,
                    addToVc, checkin, comment, checkout, description);

                // Logged before the error check, so this only means the call returned, not that
                // the upload succeeded.
                this.log.Debug("Upload complete");

                /* Check for exception and throw it */
                IpcExceptionUtils.CheckForException(result);

                // An empty id becomes null, as in SendChanges.
                cacheId = result[CACHE_ID].ToString();
                if (cacheId.Length == 0) cacheId = null;

                /* Log result */
                this.LogTransfer("uploaded", destination, true);
            }
            finally
            {
                /* Always remove the listener */
                ProcessManager.RemoveTransferEventListener(listener);
            }
            return cacheId;
        }

        /// <summary>
        /// Helper method to log transfer activity
        /// </summary>
        /// <param name="action">Transfer action performed</param>
        /// <param name="destination">Transfer destination</param>
        /// <param name="successful">Whether the transfer succeeded</param>
        private void LogTransfer(string action, string destination, bool successful)
        {
            // For example, ("sent", "/My Data/x", true) logs "Files were sent to /My Data/x".
            StringBuilder builder = new StringBuilder((successful ? "Files were " : "Files were not "));
            builder.Append(action);
            builder.Append(" to ");
            builder.Append(destination);
            this.log.Debug(builder.ToString());
            return;
        }
    }
}
