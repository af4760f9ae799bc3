using CookComputing.XmlRpc;

namespace com.melmedex.ingress.client.api.ipc
{

	/// <summary>
	/// Administration Manager for Ingress
	/// </summary>
	[XmlRpcUrl("http://127.0.0.1:8080")]
	public interface IAdministrationManager : IXmlRpcProxy
	{
		

		/// <summary>
		/// Adds groups to a group
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="subgroups">to be added</param>
		/// <param name="groupName">name of the group</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.addSubgroups")]
		XmlRpcStruct addSubgroups(string name, string[] subgroups, string groupName);

		/// <summary>
		/// Add specified users to a group.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="users">names of users to be added</param>
		/// <param name="groupName">name of the group</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.addUsersToGroup")]
		XmlRpcStruct addUsersToGroup(string name, string[] users, string groupName);

		/// <summary>
		/// Tells si a member belongs to a group.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="member">name of the member.</param>
		/// <param name="groupName">name of the group.</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.belongsTo")]
		XmlRpcStruct belongsTo(string name, string member, string groupName);

		/// <summary>
		/// Clears the Recycle Bin.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.clearRecycleBin")]
		XmlRpcStruct clearRecycleBin(string name);

		/// <summary>
		/// Creates a group.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="groupName">the name of the group.</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.createGroup")]
		XmlRpcStruct createGroup(string name, string groupName);

		/// <summary>
		/// Creates a user.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="userName">The user name.</param>
		/// <param name="jobExecUser">The Job Execution User name</param>
		/// <param name="jobExecPw">The Job execution user password</param>
		/// <returns>OperationResult struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.createUser")]
		XmlRpcStruct createUser(string name, string userName, string jobExecUser, string jobExecPw);
		

		/// <summary>
		/// Deletes a group or user.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="memberName">the group or user name.</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.deleteMember")]
		XmlRpcStruct deleteMember(string name, string memberName);

		/// <summary>
		/// Executes an external script.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="script">The script path to execute.</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.executeScript")]
		XmlRpcStruct executeScript(string connName, string script);

		/// <summary>
		/// Finds a user or a group.
		/// </summary>
		/// <param name="name">Name of the connection</param> 
		/// <param name="groupName">The requested member name.</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.findGroup")]
		XmlRpcStruct findGroup(string name, string groupName);

		/// <summary>
		/// Finds a user or a group.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="userName">The user name.</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.findUser")]
		XmlRpcStruct findUser(string name, string userName);

		/// <summary>
		/// Gets the unit system of the current user.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.getCurrentUsersUnitSystem")]
		XmlRpcStruct getCurrentUsersUnitSystem(string name);

		/// <summary>
		/// Gets the current Server time.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.getServerTime")]
		XmlRpcStruct getServerTime(string name);

		/// <summary>
		/// Removes groups from a group.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="subgroups">the names of the subgroups to be removed.</param>
		/// <param name="groupName">the group name.</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.removeSubgroups")]
		XmlRpcStruct removeSubgroups(string name, string[] subgroups, string groupName);

		/// <summary>
		/// Removes users from a group
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="users">the complete name of the users.</param>
		/// <param name="groupName">the group name</param>
		/// <returns>struct containing response, an error message and a longError if any</returns>
		[XmlRpcMethod("AdministrationManager.removeUsersFromGroup")]
		XmlRpcStruct removeUsersFromGroup(string name, string[] users, string groupName);

		/// <summary>
		/// Restores the specified objects in recyclebin.
		/// </summary>
		/// <param name="name">Name of the connection</param>
		/// <param name="idsToRestore"> the specilized idented to restore.</param>
		/// <returns>the result of operation and message if exceptions happened.</returns>
		[XmlRpcMethod("AdministrationManager.restoreRecycleBin")]
		XmlRpcStruct restoreRecycleBin(string name, string[] idsToRestore);
	}
}
