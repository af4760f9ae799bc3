using CookComputing.XmlRpc;

namespace com.melmedex.ingress.client.api.ipc
{
	/// <summary>
	/// Event manager manages update notification. Listening for specific events is established by the subscribe API.
	/// </summary>
	[XmlRpcUrl("http://127.0.0.1:8080")]
	public interface IEventManager : IXmlRpcProxy
	{

		/// <summary>
		/// Blocking method that wait for the notification of an event
		/// for which select has been set true for requested id. 
		/// </summary>
		/// <param name="id">Name of the connection</param>
		/// <returns>the result with the event and a boolean indicating the status of the operation or an error message in case of failure.</returns>
		[XmlRpcMethod("EventManager.getEvent")]
		XmlRpcStruct getEvent(string id);

		/// <summary>
		///  Register the client for event notification and returns a token to retreive messages
		/// </summary>
		/// <returns>a string containing the token </returns>
		[XmlRpcMethod("EventManager.register")]
		string register();

		
		/// <summary>
		/// Unregister the client for event notification given the security Token.
		/// </summary>
		/// <param name="id">Name of the connection</param>
		/// <returns>bool to indicate the success of the operation</returns>
		[XmlRpcMethod("EventManager.unregister")]
		bool unregister(string id);
	}
}
