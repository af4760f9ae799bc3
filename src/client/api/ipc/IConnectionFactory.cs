using CookComputing.XmlRpc;

namespace com.melmedex.ingress.client.api.ipc
{
    /// <summary>
    /// Implements the factory pattern for the client APIs.
    /// </summary>
	[XmlRpcUrl("http://127.0.0.1:8080")]
	public interface IConnectionFactory : IXmlRpcProxy
	{

		/// <summary>
		/// Connects the a Ingress serverconnects the a Ingress server
		/// </summary>
		/// <param name="parameters">name, url workspace, username, password and jelFile variables</param>
		/// <returns>struct containing 0x0 as response, the name of the connection and flag to indicate if the session is valid</returns>
		[XmlRpcMethod("ConnectionFactory.connect")]
		XmlRpcStruct connect(XmlRpcStruct parameters);

		/// <summary>
		/// Removes a connection.
		/// </summary>
		/// <param name="name">The connection name.</param>
		/// <returns>True if the connection has been removed.</returns>
		[XmlRpcMethod("ConnectionFactory.deleteConnection")]
		bool deleteConnection(string name);

		/// <summary>
		/// Gets the connections map.
		/// </summary>
		/// <returns>returns a struct containing if of the connection and map showing particular connection's name, workspace, url, username, password and isSessionValid</returns>
		[XmlRpcMethod("ConnectionFactory.getConnections")]
		XmlRpcStruct getConnections();

		/// <summary>
		/// Gets the details of a specififed connection.
		/// </summary>
		/// <param name="name">The connection name.</param>
		/// <returns>
		/// struct containing map showing particular connection's name, workspace, url, username, password and isSessionValid or error message in case of failure
		/// </returns>
		[XmlRpcMethod("ConnectionFactory.getConnectionDetails")]
		XmlRpcStruct getConnectionDetails(string name);

		/// <summary>
		/// Retrieve the names for the available connection.
		/// </summary>
		/// <returns> a string array containing the names for all the available connections.</returns>
		[XmlRpcMethod("ConnectionFactory.getConnectionNames")]
		string[] getConnectionNames();
			
		/// <summary>
		/// Finds a connection by received properties.
		/// </summary>
		/// <param name="url">the connection url.</param>
		/// <param name="workspace"> the workspace name.</param>
		/// <returns>the connection data struct with response and name or error message in case of failure</returns>
		[XmlRpcMethod("ConnectionFactory.findConnection")]
		XmlRpcStruct findConnection(string url, string workspace);

		/// <summary>
		/// Tests if received name is a valid connection.
		/// </summary>
		/// <param name="name">The connection name.</param>
		/// <returns>True if the received name is a valid connection name.</returns>
		[XmlRpcMethod("ConnectionFactory.hasConnection")]
		bool hasConnection(string name);
		
		/// <summary>
		/// Loads a connection file
		/// </summary>
		/// <param name="parameters">fullpath and username</param>
		/// <returns>boolean indicating whether the load operation was successfully performed or not</returns>
		[XmlRpcMethod("ConnectionFactory.load")]
		XmlRpcStruct load(XmlRpcStruct parameters);

		/// <summary>
		/// Opens a connection.
		/// </summary>
		/// <param name="parameters">Title, Filter and other variables</param>
		/// <returns>struct containing map showing particular connection's name, workspace, url, username, password and isSessionValid</returns>
		[XmlRpcMethod("ConnectionFactory.open")]
		XmlRpcStruct open(XmlRpcStruct parameters);
		
	}
}
