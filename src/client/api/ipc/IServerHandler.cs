using CookComputing.XmlRpc;

namespace com.melmedex.ingress.client.api.ipc
{
	/// <summary>
	/// The Ingress server handler.
	/// </summary>
	[XmlRpcUrl("http://127.0.0.1:8080")]
	public interface IServerHandler : IXmlRpcProxy
	{

		/// <summary>
		/// Registers the client for a server session.
		/// </summary>
		/// <returns>returns client id.</returns>
		[XmlRpcMethod("ServerHandler.register")]
		string register();
		
		/// <summary>
		/// Shut downs the server.
		/// </summary>
		/// <param name="clientId">The client ID</param>
		/// <returns>true if the shutdown process has successfully removed all pending transfers or just initiated.</returns>
		[XmlRpcMethod("ServerHandler.shutdown")]
		bool shutdown(string clientId);
		

		/// <summary>
		/// Notifies the server when the client is to be deleted.
		/// </summary>
		/// <param name="clientId">The client ID</param>
		/// <returns>true if the client is allowed to disconnect, false otherwise.</returns>
		[XmlRpcMethod("ServerHandler.unregister")]
		bool unregister(string clientId);

		
		/// <summary>
		/// Ping the client to verify connections.
		/// </summary>
		/// <returns>true</returns>
		[XmlRpcMethod("ServerHandler.ping")]
		bool ping();
	}
}
