using CookComputing.XmlRpc;

namespace com.melmedex.ingress.client.api.ipc
{
	/// <summary>
	/// Represents a connection established with an Ingress Server.
	/// </summary>
	[XmlRpcUrl("http://127.0.0.1:8080")]
	public interface IConnection : IXmlRpcProxy
	{

		/// <summary>
		/// Closes a connection.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="save">Indicates if sessionInformation must be saved.</param>
		/// <param name="saveName">The session information save name</param>
		/// <param name="force">if false exceptions are thrown if something wrong occurs.</param>
		/// <returns>the close results array object can specify error messages </returns>
		[XmlRpcMethod("Connection.close")]
		object close(string name,bool save,string saveName, bool force);

		/// <summary>
		/// Closes a connection
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <returns>True if the connection has been removed.</returns>
		[XmlRpcMethod("Connection.delete")]
		bool delete(string name);
		
		/// <summary>
		/// Checks if the last login operation has succeed.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <returns>True if username has successfully logged in. False otherwise.</returns>
		[XmlRpcMethod("Connection.isLoggedIn")]
		bool isLoggedIn(string name);

		/// <summary>
		/// Checks if the session is valid.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <returns>True if the server connection succeded.</returns>
		[XmlRpcMethod("Connection.isSessionValid")]
		bool isSessionValid(string name);

		/// <summary>
		/// Saves the current connection configuration on specified location.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="saveName">Folder path containing the valid Ingress connection preferences.</param>
		/// <param name="saveCreds">Credentials, if available, will be automatically remembered to perform succeeding logins and operations</param>
		/// <returns>The connection file path.</returns>
		[XmlRpcMethod("Connection.save")]
		string save(string name, string saveName, bool saveCreds);

		/// <summary>
		/// Sets a new workspace for the associated server.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="workspace">workspace name.</param>
		/// <returns>OperationResult struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("Connection.setWorkspace")]
		XmlRpcStruct setWorkspace(string name, string workspace);
	}
}
