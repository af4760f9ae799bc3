using CookComputing.XmlRpc;
using com.melmedex.ingress.connector.model;
using com.melmedex.ingress.connector;
using System;

namespace com.melmedex.ingress.client.api.ipc
{
	/// <summary>
	/// Data Manager for Ingress
	/// </summary>
	[XmlRpcUrl("http://127.0.0.1:8080")]
	public interface IDataManager : IXmlRpcProxy
	{

		/// <summary>
		/// Adds an object to revision control.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="serializedObject">Object serialized as XML</param>
		/// <param name="recursive">If true the operation will be applied also to all items contained in the specified object.</param>
		/// <returns>The updated version of the Model object in XML format.</returns>
		[XmlRpcMethod("DataManager.addToVersionControl")]
		XmlRpcStruct addToVersionControl(string connName, string serializedObject, bool recursive);

		/// <summary>
		///  Makes the more recently modified version of the succifed 
		///  Object Read only and increment its version by one.
		///  If the recursive flag is true the operation is applied also to any object
		///  contained in the specified object.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="serializedObject">aThe object to checkin</param>
		/// <param name="comment">The comment that will be added in the operation.</param>
		/// <param name="recursive">If true the operation is applied also on any object contained.</param>
		/// <returns>The updated version of the Model object in XML format.</returns>
		[XmlRpcMethod("DataManager.checkin")]
		XmlRpcStruct checkin(string connName, string serializedObject, string comment, bool recursive);

		

		/// <summary>
		/// Makes a modifiable copy Object Read only and increment its version by one.
		/// If the recursive flag is true the operation is applied also to any object
		/// contained in the specified object.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="serializedObject">The object to checkout.</param>
		/// <param name="recursive">If true the operation is applied also to any object
		/// contained in the specified object.</param>
		/// <param name="nonExclusive">Indicates whether the checkout will be exclusive or not. </param>
		/// <returns>The updated version of the Model object in XML format.</returns>
		[XmlRpcMethod("DataManager.checkout")]
		XmlRpcStruct checkout(string connName, string serializedObject, bool recursive, bool nonExclusive);

		/// <summary>
		/// Creates a new folder.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="parentPath">The parent {@link Container}</param>
		/// <param name="objectName">The new {@link Container}'s name</param>
		/// <returns></returns>
		[XmlRpcMethod("DataManager.createFolder")]
		XmlRpcStruct createFolder(string connName, string parentPath, string objectName);

		/// <summary>
		/// Creates new Object.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="parentPath">The parent {@link Container}</param>
		/// <param name="objectName">The new Container's name</param>
		/// <param name="typeName">The new object's type name</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("DataManager.createModelObject")]
		XmlRpcStruct createModelObject(string connName, string parentPath, string objectName, string typeName);

		/// <summary>
		/// Deletes model object on a specified path.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="path">The object's path.</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("DataManager.deleteModelObject")]
		XmlRpcStruct deleteModelObject(string connName, string path);

		/// <summary>
		/// Executes a saved Query.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="query">The query name.</param>
		/// <param name="shared">Indicates if only shared queries are considered</param>
		/// <returns>List of founded objects.</returns>
		[XmlRpcMethod("DataManager.executeSavedQuery")]
		XmlRpcStruct executeSavedQuery(string connName, string query, bool shared);

		/// <summary>
		/// Finds a Model object by its id.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="archiveId">The object's id</param>
		/// <returns>The object associated to the specified Id if exists, null otherwise.</returns>
		[XmlRpcMethod("DataManager.findById")]
		XmlRpcStruct findById(string connName, string archiveId);

		/// <summary>
		/// Finds a list of model object that fits with the specified keyword into the specified paths.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="keyword">The keyword.</param>
		/// <param name="paths">The paths.</param>
		/// <returns>List of founded objects.</returns>
		[XmlRpcMethod("DataManager.findByKeyword")]
		XmlRpcStruct findByKeyword(string connName, string keyword, string[] paths);

		/// <summary>
		/// Finds a model object located at the specified path
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="path">The object's path.</param>
		/// <returns>The object associated to the specified path.</returns>
		[XmlRpcMethod("DataManager.findByPath")]
		XmlRpcStruct findByPath(string connName, string path);

		/// <summary>
		/// Finds a model object that fits to the expressed criteria.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="query">An xml string containing the object query.</param>
		/// <returns>The object associated to the specified path.</returns>
		[XmlRpcMethod("DataManager.findByQuery")]
		XmlRpcStruct findByQuery(string connName, string query);

		/// <summary>
		/// Gets the <code>CacheStatus</code> associated to the specified cacheId.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="cacheId">The cache id.</param>
		/// <returns>The cache status or an error message in cache of failure.</returns>
		[XmlRpcMethod("DataManager.getCacheStatus")]
		XmlRpcStruct getCacheStatus(string connName, string cacheId);

		/// <summary>
		///  Retrieves changes that happens on the local copy and that are not
		///  reflected on remote copy.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="clientId">The client ID</param>
		/// <param name="localCopy">The local folder for which retrieve changes.</param>
		/// <param name="remoteCopy">The associated location at archive site.</param>
		/// <returns></returns>
		[XmlRpcMethod("DataManager.getChanges")]
		XmlRpcStruct getChanges(string connName, string clientId, string localCopy, string remoteCopy);

		/// <summary>
		/// Gets the object's children.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="path">The object's full path.</param>
		/// <returns>The list of object's children.</returns>
		[XmlRpcMethod("DataManager.getListing")]
		XmlRpcStruct getListing(string connName, string path);

		/// <summary>
		/// Gets the <code>ModelSpec</code> associated with the specified connection. 
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <returns>The list of object's children or an error message in case of failure.</returns>
		[XmlRpcMethod("DataManager.getModelSpecs")]
		XmlRpcStruct getModelSpecs(string connName);

		/// <summary>
		///  Gets the object's version History log.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="serializedObject">The serialized object that define the reference.</param>
		/// <returns>The object's version History log.</returns>
		[XmlRpcMethod("DataManager.getVersionHistory")]
		XmlRpcStruct getVersionHistory(string connName, string serializedObject);

		/// <summary>
		/// Tells if the current user has one or more specific permissions on a specified model object.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="serializedObject">The ModelObject serialized as XML on which perform the permission test.</param>
		/// <param name="actions">The actions that must be tested. Values are ACCESS, CREATE, DELETE, MODIFY, DOWNLOAD.</param>
		/// <returns>True if the current user has the specified permission.</returns>
		[XmlRpcMethod("DataManager.hasPermission")]
		XmlRpcStruct hasPermission(string connName, string serializedObject, string[] actions);

		/// <summary>
		/// Tells if the checkin opertaion is applicable to a specified object.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="serializedObject">The object to test.</param>
		/// <returns>true if the checkin operation is applicable to the type of the specified object, false otherwise.</returns>
		[XmlRpcMethod("DataManager.isCheckinApplicable")]
		XmlRpcStruct isCheckinApplicable(string connName, string serializedObject);

		/// <summary>
		///  Tells if the data extraction process is pending for a specified path .
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="path">The object's path.</param>
		/// <returns>True if jobs are still ongoing, False otherwise</returns>
		[XmlRpcMethod("DataManager.isDataExtractionPending")]
		XmlRpcStruct isDataExtractionPending(string connName, string path);

		/// <summary>
		/// Tells if the client is configured to use local cache.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <returns>True if the client is using the local cache, false otherwise.</returns>
		[XmlRpcMethod("DataManager.isUsingCache")]
		bool isUsingCache(string connName);

		

		/// <summary>
		/// Applies lock prevention to the specified object to an object
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="path">The object's path.</param>
		/// <param name="recursive">If true the operation is applied also to any object
		/// contained in the specified object.</param>
		/// <returns></returns>
		[XmlRpcMethod("DataManager.lock")]
		bool lockObject(string connName, string path, bool recursive);

		/// <summary>
		/// Removeas the cached status on the server side.
		/// If the cacheStatus is LOADED for the given cache, then it is also remove all the cached data.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="cacheId">The cache id</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("DataManager.removeCacheStatus")]
		XmlRpcStruct removeCacheStatus(string connName, string cacheId);

		

		/// <summary>
		/// Removes revision control from the specified object.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="serializedObject">The object to remove from version control.</param>
		/// <param name="recursive">If true the operation will be applied also to all items contained in the specified object.</param>
		/// <returns>The updated version of the model object.</returns>
		[XmlRpcMethod("DataManager.removeFromVersionControl")]
		XmlRpcStruct removeFromVersionControl(string connName, string serializedObject, bool recursive);

		/// <summary>
		///  Sends changes happened locally not reflected on the archive to remote copy.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="clientId">the clientid</param>
		/// <param name="localCopy">path of the object on the local copy</param>
		/// <param name="remoteCopy">path of the location of local object in the revision control system</param>
		/// <param name="omissions">An array if string representing the sources to omit.</param>
		/// <param name="checkin">true if the send function ends with a checkin operation.</param>
		/// <param name="comment">The checkin comment.</param>
		/// <param name="checkout">true if the send function ends with a checkout operation.</param>
		/// <returns>The operation result or an error message in case of failure. (server process id that returns the execution number)</returns>
		[XmlRpcMethod("DataManager.sendChanges")]
		XmlRpcStruct sendChanges(string connName, string clientId, string localCopy, string remoteCopy, string[] omissions, bool checkin, string comment, bool checkout);

		/// <summary>
		/// Undo checkout operation on a specified object.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="serializedObject">The serialized object.</param>
		/// <param name="recursive">If true the operation is applied also to any object
		/// contained in the specified object.</param>
		/// <returns>The updated object or an error message in case of failure.</returns>
		[XmlRpcMethod("DataManager.undoCheckout")]
		XmlRpcStruct undoCheckout(string connName, string serializedObject, bool recursive);

		/// <summary>
		/// Removes the lock to the specified object.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="path">The path of the object to unlock.</param>
		/// <param name="recursive">If true the operation is applied also to any object
		/// contained in the specified object.</param>
		/// <returns>True if the process has been unlocked, an error message will be displayed in case of failure.</returns>
		[XmlRpcMethod("DataManager.unlock")]
		bool unlock(string connName, string path, bool recursive);

		/// <summary>
		/// Updates a Model Object.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="serializeObject">the serialized object to update..</param>
		/// <returns>The updated object or an error message in case of failure.</returns>
		[XmlRpcMethod("DataManager.updateModelObject")]
		XmlRpcStruct updateModelObject(string connName, string serializeObject);

		/// <summary>
		/// Updates the specified object subscription list.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="path">The object paht that must be updated.</param>
		/// <param name="subscriptions">the new subscription list.</param>
		/// <returns></returns>
		[XmlRpcMethod("DataManager.updateSubscriptions")]
		XmlRpcStruct updateSubscriptions(string connName, string path, int subscriptions);

		/// <summary>
		/// Updates the specified Analysis Project.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="path">aThe object that must be updated.</param>
		/// <returns>The operation result, with result set to 0 if successfull, an error message otherwise.
		///</returns>
		[XmlRpcMethod("DataManager.updateAnalysisProject")]
		XmlRpcStruct updateAnalysisProject(string connName, string path);

		/// <summary>
		/// The upload method
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="clientId">connection client id</param>
		/// <param name="sources">The list of all the sources.</param>
		/// <param name="destination">The destination path.</param>
		/// <param name="omissions">omitted list of paths</param>
		/// <param name="overwrite">Indicate whether already existing objects have to be
		/// overwritten or not.</param>
		/// <param name="lock">Indicates wheter the uploded files must be locked or not.</param>
	    /// <param name="alerts"> CHANGE_CHECK_IN | CHANGE_DELETE | CHANGE_EDIT</param>
		/// <param name="addToVc">true to automatically add specified objects to version control evaluation.</param>
		/// <param name="checkin">true to automatically checkin added objects.</param>
		/// <param name="comment">comment to associate to checkin operation if any.</param>
		/// <param name="checkout">true to automatically checkou added objects.</param>
		/// <param name="description">The file description.</param>
		/// <returns>the return status with result set to 0 when everything goes fine or an error message in case of failure</returns>
		[XmlRpcMethod("DataManager.upload")]
		XmlRpcStruct upload(string connName, string clientId, string[] sources, string destination, string[] omissions,
			bool overwrite, bool @lock, int alerts, bool addToVc,
			bool checkin, string comment, bool checkout, string description);

		/// <summary>
		/// The download method
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="clientId">connection client id</param>
		/// <param name="sources">The list of all the sources.</param>
		/// <param name="destination">The destination path.</param>
		/// <param name="overwrite">Indicate whether already existing objects have to be
		/// overwritten or not.</param>
		/// <param name="lock">Indicates wheter the downloed files must be locked or not. </param>
		/// <returns>a reference to the operation response with response as 0x0 in case of success or an error message in case of failure</returns>
		[XmlRpcMethod("DataManager.download")]
		XmlRpcStruct download(string connName, string clientId, string[] sources, string destination,
			bool overwrite, bool @lock);
	}
}
