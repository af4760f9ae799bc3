using com.melmedex.ingress.client.api.search;
using com.melmedex.ingress.connector;
using com.melmedex.ingress.connector.model;
using com.melmedex.ingress.connector.model.spec;
using PermissionAction = com.melmedex.ingress.commons.serializable.PermissionDataType;
using System;
using System.Collections.Generic;

namespace com.melmedex.ingress.client.api
{
	/// <summary>
	/// Data Manager
	/// </summary>
	public interface DataManager
	{

		/// <summary>
		/// Adds an object to revision control.
		/// </summary>
		/// <param name="toAdd">The object to add.</param>
		/// <param name="recursive">If true the operation will be applied also to all items contained in the specified object. </param>
		/// <returns>The updated version of the model objec.</returns>
		ModelObject AddToVersionControl(ModelObject toAdd, bool recursive = true);

		/// <summary>
		///  Makes the more recently modified version of the succifed 
		///  Object Read only and increment its version by one.
		///  If the recursive flag is true the operation is applied also to any object
		///  contained in the specified object.
		/// </summary>
		/// <param name="obj">The object to checkin</param>
		/// <param name="comment">The comment that will be added in the operation.</param>
		/// <param name="recursive">If true the operation is applied also on any object contained.</param>
		/// <returns>The updated version of the model objec.</returns>
		ModelObject Checkin(ModelObject obj, string comment = "",bool recursive = true);

		/// <summary>
		/// Makes a modifiable copy Object Read only and increment its version by one.
		/// If the recursive flag is true the operation is applied also to any object
		/// contained in the specified object.
		/// </summary>
		/// <param name="obj">The object to checkout.</param>
		/// <param name="recursive">If true the operation is applied also to any object 
		/// contained in the specified object.</param>
		/// <param name="nonExclusive">Indicates whether the object is locked or not. Default is false.</param>
		/// <returns>The updated version of the model objec.</returns>
		ModelObject Checkout(ModelObject obj, bool recursive = true, bool nonExclusive = false);

		/// <summary>
		/// Creates a new folder.
		/// </summary>
		/// <param name="parentPath">The parent {@link Container}</param>
		/// <param name="name">The new {@link Container}'s name</param>
		/// <returns>The newly created folder.</returns>
		ModelObject CreateFolder(String parentPath, String name);

		/// <summary>
		/// Creates new Object.
		/// </summary>
		/// <param name="parentPath">The parent {@link Container}</param>
		/// <param name="name">The new Container's name</param>
		/// <param name="typename">The new object's name</param>
		/// <returns>The newly created model object.</returns>
		ModelObject CreateModelObject(String parentPath,String name, String typename);

		/// <summary>
		/// Deletes model object on a specified path
		/// </summary>
		/// <param name="path">The object's path.</param>
		/// <returns>True if the specified Object was removed from the data space.</returns>
		bool DeleteModelObject(string path);

		/// <summary>
		/// Downloads a remote files from the the Data Manager to the local client machine.
		///Data Files are downloaded locks them until the process ends. In this case any modfications will be saved on the repository.
		///On the contrary locking files is needed to work only on the local copy of the files.
		///In this case it is necessary to send them to the repository.
		/// </summary>
		/// <param name="source">The list of all the sources. Can be data files or container.</param>
		/// <param name="destination">The local folder</param>
		/// <param name="overwrite">Indicates wheter local objects must be overwitten</param>
		/// <param name="listener">Listener that handle event throwin by the process.</param>
		void Download(List<string> source, string destination, bool overwrite, TransferEventListener listener);
		/// <summary>
		/// Downloads a remote files from the the Data Manager to the local client machine.
		///Data Files are downloaded locks them until the process ends. In this case any modfications will be saved on the repository.
		///On the contrary locking files is needed to work only on the local copy of the files.
		///In this case it is necessary to send them to the repository.
		/// </summary>
		/// <param name="source">aThe list of all the sources. Can be data files or container</param>
		/// <param name="destination">The local folder</param>
		/// <param name="overwrite">Indicates wheter local objects must be overwitten</param>
		/// <param name="lock">Indicates whether data is locked or not</param>
		/// <param name="listener">Listener that handle event throwin by the process.</param>
		void Download(List<string> source, string destination, bool overwrite, bool @lock, TransferEventListener listener);


		/// <summary>
		/// Executes a saved Query.
		/// </summary>
		/// <param name="query">The query name.</param>
		/// <param name="shared">Indicates if only shared queries are considered</param>
		/// <returns>List of founded objects.</returns>
		HashSet<ModelObject> ExecuteSavedQuery(string query, bool shared = false);
		/// <summary>
		/// Executes a script.
		/// </summary>
		/// <param name="script">The path of the script to execute.</param>
		void ExecuteScript(string script);
		/// <summary>
		/// Finds a Model object by its id.
		/// </summary>
		/// <param name="archiveId">The object's id</param>
		/// <returns>The object associated to the specified Id if exists, null otherwise.</returns>
		ModelObject FindById(string archiveId);
		/// <summary>
		/// Finds a list of model object that fits with the specified keyword into the archive
		/// </summary>
		/// <param name="keyword">The keyword.</param>
		/// <returns>List of founded objects at root level.</returns>
		HashSet<ModelObject> FindByKeyword(string keyword);
		/// <summary>
		/// Finds a list of model object that fits with the specified keyword into the Specified
		/// paths
		/// </summary>
		/// <param name="keyword">The keyword.</param>
		/// <param name="paths">The paths.</param>
		/// <returns>List of founded objects.</returns>
		HashSet<ModelObject> FindByKeyword(string keyword, List<string> paths);
		/// <summary>
		/// Finds a model object located at the specified path
		/// </summary>
		/// <param name="path">The object's path.</param>
		/// <returns>The object associated to the specified path.</returns>
		ModelObject FindByPath(string path);
		/// <summary>
		/// Finds a list of model object that fits with the expressed criteria.
		/// </summary>
		/// <param name="query">The query object.</param>
		/// <returns>List of founded objects.</returns>
		HashSet<ModelObject> FindByQuery(Query query);
		/// <summary>
		/// Gets the <code>CacheStatus</code> associated to the specified cacheId.
		/// </summary>
		/// <param name="cacheId">The cache id.</param>
		/// <returns>The cache status.</returns>
		CacheStatus GetCacheStatus(String cacheId);
		/// <summary>
		///  Retrieves changes that happens on the local copy and that are not
		///  reflected on remote copy. 
		/// </summary>
		/// <param name="localCopy">The local folder.</param>
		/// <param name="remoteCopy">The associated location at archive site.</param>
		/// <param name="listener">Listener that handle event throwin by the process.</param>
		void GetChanges(string localCopy, string remoteCopy, TransferEventListener listener);
		/// <summary>
		/// Gets the object's children.
		/// </summary>
		/// <param name="path">The object's full path.</param>
		/// <returns>The list of object's children.</returns>
		List<ModelObject> GetListing(string path);
		/// <summary>
		/// Gets model specs available on the connected server
		/// </summary>
		/// <returns>A list containing all the available model specs.</returns>
		Dictionary<string, ModelSpec> GetModelSpecs();
		/// <summary>
		/// Gets the history log of the share associated to the specified object
		/// </summary>
		/// <param name="obj">Repository based object from which retrieve history log.</param>
		/// <returns>aThe history log of the file of which is specified the reference.</returns>
		Dictionary<string,VersionHistoryItem> GetVersionHistory(ModelObject obj);
		/// <summary>
		/// Tells if the current user has one or more specific permissions on a specified model object.
		/// </summary>
		/// <param name="toTest">The object on which perform the permission test.</param>
		/// <param name="actions">The actions that must be tested.</param>
		/// <returns>True if the current user has the specified permission.</returns>
		bool HasPermission(ModelObject toTest, ICollection<PermissionAction> actions);
		/// <summary>
		/// Tells if the checkin opertaion is applicable to a specified object.
		/// </summary>
		/// <param name="obj">The object to test.</param>
		/// <returns></returns>
		bool IsCheckinApplicable(ModelObject obj);
		/// <summary>
		/// Tells if the data extraction process is pending for a specified path
		/// </summary>
		/// <param name="path">The object's path.</param>
		/// <returns>True if jobs are still ongoing, False otherwise</returns>
		bool IsDataExtractionPending(String path);
		/// <summary>
		/// Tells if the client is configured to use local cache.
		/// </summary>
		/// <returns>True if the client is using the local cache, false otherwise.</returns>
		bool IsUsingCache();
		/// <summary>
		/// Applies lock prevention to the specified object to an object.
		/// </summary>
		/// <param name="toLock">The object that must be locked.</param>
		/// <param name="recursive">If true the operation is applied also to any object
		/// contained in the specified object.</param>
		/// <returns>True if the specified object has been locked.</returns>
		bool Lock(ModelObject toLock, bool recursive = false);
		/// <summary>
		/// Removeas the cached status on the server side.
		/// If the cacheStatus is LOADED for the given cache, then it is also remove all the cached data.
		/// </summary>
		/// <param name="cacheId">The cache id</param>
		void RemoveCacheStatus(String cacheId);
		/// <summary>
		/// Removes revision control from the specified object.
		/// </summary>
		/// <param name="obj">The object to remove from version control.</param>
		/// <param name="recursive">If true the operation will be applied also to all items contained in the specified object.</param>
		/// <returns>The updated version of the model object.</returns>
		ModelObject RemoveFromVersionControl(ModelObject obj, bool recursive = true);
		/// <summary>
		/// Removes the specified listener from the transfer listeners list.
		/// </summary>
		/// <param name="listener">The listener to remove.</param>
		void RemoveTransferEventListener(TransferEventListener listener);

		/// <summary>
		///  Sends changes happened locally not reflected on the archive to remote copy.
		/// </summary>
		/// <param name="localCopy">path of the object on the local copy</param>
		/// <param name="remoteCopy">path of the location of local object in the revision control system</param>
		/// <param name="listener">Listener that handle event throwin by the process.</param>
		/// <param name="omissions">Omissions in the send changes operation. Null to perform standard operations.</param>
		/// <returns></returns>
		String SendChanges(string localCopy, string remoteCopy, TransferEventListener listener, List<string> omissions = null);
		/// <summary>
		/// Sends changes happened locally not reflected on the archive to remote copy 
		/// </summary>
		/// <param name="localCopy">path of the object on the local copy</param>
		/// <param name="remoteCopy">path of the location of local object in the revision control system</param>
		/// <param name="listener">Listener that handle event throwin by the process.</param>
		/// <param name="checkin">true if the send function ends with a checkin operation.</param>
		/// <param name="comment">The checkin comment.</param>
		/// <param name="checkout">true if the send function ends with a checkout operation.</param>
		/// <returns></returns>
		String SendChanges(string localCopy, string remoteCopy, TransferEventListener listener, List<string> omissions = null, bool checkin= false, string comment="", bool checkout = false);
		/// <summary>
		/// Undo checkout operation on a specified object.
		/// </summary>
		/// <param name="obj">The object where checkout operation must be undone.</param>
		/// <param name="recursive">If true the operation is applied also to any object
		/// contained in the specified object.</param>
		/// <returns>The updated object.</returns>
		ModelObject UndoCheckout(ModelObject obj, bool recursive = true);
		/// <summary>
		/// Removes the lock to the specified object.
		/// </summary>
		/// <param name="toUnlock">The object to unlock.</param>
		/// <param name="recursive">If true the operation is applied also to any object
		/// contained in the specified object.</param>
		/// <returns>True if the process has been unlocked.</returns>
		bool Unlock(ModelObject toUnlock, bool recursive = false);
		
		/// <summary>
		/// Updates a Model Object.
		/// </summary>
		/// <param name="modelObject">aThe object to update.</param>
		/// <returns>The updated object</returns>
		ModelObject UpdateModelObject(ModelObject modelObject);
		/// <summary>
		/// Updates the specified object subscription list.
		/// </summary>
		/// <param name="path">aThe object paht that must be updated.</param>
		/// <param name="subscription">aThe new subscription list.</param>
		void UpdateSubscriptions(string path, int subscription);
		/// <summary>
		/// Updates the specified Analysis Project.
		/// </summary>
		/// <param name="path">The object that must be updated.</param>
		void updateAnalysisProject(string path);

		/// <summary>
		/// The upload method
		/// </summary>
		/// <param name="source">The list of all the sources.</param>
		/// <param name="destination">The destination path.</param>
		/// <param name="listener">Listener that handle event throwin by the process.</param>
		/// <param name="overwrite">Indicate whether already existing objects have to be
		/// overwritten or not.</param>
		/// <param name="omissions">list of paths to omit. (specify null for no ommissions)</param>
		/// <returns>The client ID for uploaded files.</returns>
		String Upload(List<string> source, string destination, TransferEventListener listener,
			bool overwrite, List<string> omissions = null);
		/// <summary>
		/// The upload method
		/// </summary>
		/// <param name="source">The list of all the sources.</param>
		/// <param name="destination">The destination path.</param>
		/// <param name="listener">Listener that handle event throwin by the process.</param>
		/// <param name="overwrite">Indicate whether already existing objects have to be
		/// overwritten or not.</param>
		/// <param name="lock">Indicates whether the uploaded data will be locked or not</param>
		/// <param name="omissions">list of paths to omit. (specify null for no ommissions)</param>
		/// <returns>The client ID for uploaded files.</returns>
		String Upload(List<string> source, string destination, TransferEventListener listener,
			bool overwrite, bool @lock, List<string> omissions = null);

		/// <summary>
		/// The upload method
		/// </summary>
		/// <param name="source">The list of all the sources.</param>
		/// <param name="destination">The destination path.</param>
		/// <param name="listener">Listener that handle event throwin by the process.</param>
		/// <param name="overwrite">Indicate whether already existing objects have to be
		/// overwritten or not.</param>
		/// <param name="lock">Indicates whether the uploaded data will be locked or not</param>
		/// <param name="alerts"> CHANGE_CHECK_IN | CHANGE_DELETE | CHANGE_EDIT</param>
		/// <param name="addToVc">true to automatically add specified objects to version control evaluation.</param>
		/// <param name="checkin">true to automatically checkin added objects.</param>
		/// <param name="comment">comment to associate to checkin operation if any.</param>
		/// <param name="checkout">true to automatically checkou added objects.</param>
		/// <param name="omissions">optional set of source paths to omit.</param>
		/// <returns>The client ID for uploaded files.</returns>
		String Upload(List<string> source, string destination,
			TransferEventListener listener, bool overwrite, bool @lock,
			int alerts = -1, bool addToVc = false,
			bool checkin = false, string comment = "",
			bool checkout = false, List<string> omissions = null);

		/// <summary>
		/// The upload method
		/// </summary>
		/// <param name="source">The list of all the sources.</param>
		/// <param name="destination">The destination path.</param>
		/// <param name="listener">Listener that handle event throwin by the process.</param>
		/// <param name="overwrite">Indicate whether already existing objects have to be
		/// overwritten or not.</param>
		/// <param name="lock">Indicates whether the uploaded data will be locked or not</param>
		/// <param name="alerts"> CHANGE_CHECK_IN | CHANGE_DELETE | CHANGE_EDIT</param>
		/// <param name="addToVc">true to automatically add specified objects to version control evaluation.</param>
		/// <param name="checkin">true to automatically checkin added objects.</param>
		/// <param name="comment">comment to associate to checkin operation if any.</param>
		/// <param name="checkout">true to automatically checkou added objects.</param>
		/// <param name="omissions">optional set of source paths to omit.</param>
		/// <param name="description">set the description of uploaded files.</param>
		/// <returns>The client ID for uploaded files.</returns>
		String Upload(List<string> source, string destination,
			TransferEventListener listener, bool overwrite, bool @lock,
			int alerts = -1, bool addToVc = false,
			bool checkin = false, string comment = "",
			bool checkout = false, List<string> omissions = null, string description = "");
	}
}
