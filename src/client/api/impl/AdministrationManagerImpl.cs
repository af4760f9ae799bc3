using System;
using System.Collections.Generic;
using CookComputing.XmlRpc;
using com.melmedex.ingress.connector;
using com.melmedex.ingress.connector.model;
using com.melmedex.ingress.client.api.ipc;

namespace com.melmedex.ingress.client.api.impl
{
    /// <summary>
    /// 	Client-side implementatin of the EKM Administration Manager.
    /// Provides functionality pertaining to administering the EKM
    /// server via its XML-RPC server interface.@see ConnectionFactory.
    /// 
    /// @category public
    /// 
    /// </summary>
    public class AdministrationManagerImpl : AdministrationManager
    {
        /// <summary>
        /// Kept so that replies from the server can be turned into model objects that belong to
        /// this connection.
        /// </summary>
        private Connection conn;

        private IAdministrationManager iam;

        // Read on each call, so a renamed connection is addressed by its new name.
        private string connName
        {
            get { return conn.GetName(); }
        }

        /// <summary>
        /// 	Create a new administration manager for the given connection.
        /// 
        /// @category public
        /// </summary>
        public AdministrationManagerImpl(Connection conn)
        {
            this.conn = conn;

            // The proxy is fetched once at construction, and every later call on this instance
            // reuses it.
            iam = ProcessManager.GetAdministrationManager();
        }

        /// <summary>
        /// 	Add subgroups to a group.
        /// 
        /// @category public
        /// </summary>
        public void AddSubgroups(List<string> subgroups, string group)
        {
            // The XML-RPC proxy takes arrays, so the list is copied to an array first. A null list
            // throws here, before any request is sent.
            XmlRpcStruct ret = iam.addSubgroups(connName, subgroups.ToArray(), group);
            // The reply is checked for a reported error before the call returns, so a failure on
            // the server surfaces to the caller.
            IpcExceptionUtils.CheckForException(ret);
        }

        /// <summary>
        /// 	Add users to a group.
        /// 
        /// @category public
        /// </summary>
        public void AddUsersToGroup(List<string> users, string group)
        {
            XmlRpcStruct ret = iam.addUsersToGroup(connName, users.ToArray(), group);
            IpcExceptionUtils.CheckForException(ret);
        }

        /// <summary>
        /// 	Checks if the specified member is a member of the specified group.
        /// 
        /// @category public
        /// </summary>
        public bool BelongsTo(string member, string group)
        {
            XmlRpcStruct ret = iam.belongsTo(connName, member, group);
            IpcExceptionUtils.CheckForException(ret);
            // The reply must hold a boolean under "result". If the key is missing, unboxing null
            // throws, and a value of another type fails the cast.
            return (bool)ret["result"];
        }

         /// <summary>
         /// 	Remove all objects stored in the recycle bin.
         /// Note: Once removed, objects cannot be restored.
         /// 
         /// @category public
         /// </summary>
        public void ClearRecycleBin()
        {
            XmlRpcStruct ret = iam.clearRecycleBin(connName);
            IpcExceptionUtils.CheckForException(ret);
        }

        /// <summary>
        /// 	Create a new group with the specified name.
        /// 
        /// @category public
        /// </summary>
        public ModelObject CreateGroup(string groupName)
        {
            XmlRpcStruct ret = iam.createGroup(connName, groupName);
            // No separate error check is made here, so the raw reply goes straight to ObjectUtils
            // for conversion.
            return ObjectUtils.GetModelObjectFromStruct(conn, ret);
        }

        /// <summary>
        /// 	Create a new user with the specified name.
        /// 
        /// @category public
        /// </summary>
        public ModelObject CreateUser(string username)
        {
            // Only the name is exposed; the two extra arguments are always sent as empty strings.
            XmlRpcStruct ret = iam.createUser(connName, username, "", "");
            return ObjectUtils.GetModelObjectFromStruct(conn, ret);
        }

        /// <summary>
        /// 	Delete a user or group.
        /// 
        /// @category public
        ///  @throws ConnectorException
        ///           
        /// </summary>
        public bool DeleteMember(string memberName)
        {
            XmlRpcStruct ret = iam.deleteMember(connName, memberName);
            IpcExceptionUtils.CheckForException(ret);
            return (bool)ret["result"];
        }

        /// <summary>
        /// 	Executes the specified script.
        /// 
        /// @category public
        /// </summary>
        public void ExecuteScript(string script)
        {
            XmlRpcStruct ret = iam.executeScript(connName, script);
            IpcExceptionUtils.CheckForException(ret);
        }

        /// <summary>
        /// 	Find the specified group.
        /// 
        /// @category public
        /// </summary>
        public ModelObject FindGroup(string groupName)
        {
            XmlRpcStruct ret = iam.findGroup(connName, groupName);
            return ObjectUtils.GetModelObjectFromStruct(conn, ret);
        }

        /// <summary>
        /// 	Find the specified user.
        /// 
        /// @category public
        /// </summary>
        public ModelObject FindUser(string username)
        {
            XmlRpcStruct ret = iam.findUser(connName, username);
            return ObjectUtils.GetModelObjectFromStruct(conn, ret);
        }

        /// <summary>
        /// 	Returns the server's current time.
        /// 
        /// @category public
        /// </summary>
        public DateTime GetServerTime()
        {
            XmlRpcStruct ret = iam.getServerTime(connName);
            IpcExceptionUtils.CheckForException(ret);
            // This value is returned unchanged when the reply has no "result" key.
            DateTime time = DateTime.MinValue;

            if (ret.ContainsKey("result"))
            {
                string strtime = ret["result"].ToString();
                // The text is parsed with the current culture. Unparseable text throws
                // FormatException.
                time = DateTime.Parse(strtime);
            }

            return time;
        }

        /// <summary>
        /// 	Returns the user's current unit system.
        /// 
        /// @category public
        /// </summary>
        public string GetCurrentUnitSystem()
        {
            XmlRpcStruct ret = iam.getCurrentUsersUnitSystem(connName);
            IpcExceptionUtils.CheckForException(ret);
            // Stays null when the reply has no "result" key.
            String unitSystem = null;

            if (ret.ContainsKey("result"))
            {
                unitSystem = ret["result"].ToString();
            }

            return unitSystem;
        }

        /// <summary>
        /// 	Remove subgroups from a group.
        /// 
        /// @category public
        /// </summary>
        public void RemoveSubgroups(List<string> subgroups, string group)
        {
            XmlRpcStruct ret = iam.removeSubgroups(connName, subgroups.ToArray(), group);
            IpcExceptionUtils.CheckForException(ret);
        }

        /// <summary>
        /// 	Remove users from a group.
        /// 
        /// @category public
        /// </summary>
        public void RemoveUsersFromGroup(List<string> users, string group)
        {
            XmlRpcStruct ret = iam.removeUsersFromGroup(connName, users.ToArray(), group);
            IpcExceptionUtils.CheckForException(ret);
        }

        /// <summary>
        /// 	Restore all of the specified items back to the live system.
        /// 
        /// @category public
        /// </summary>
        public void RestoreRecycleBin(List<string> idsToRestore)
        {
            // An empty list is sent as an empty array.
            XmlRpcStruct ret = iam.restoreRecycleBin(connName, idsToRestore.ToArray());
            IpcExceptionUtils.CheckForException(ret);
        }
    }

}
