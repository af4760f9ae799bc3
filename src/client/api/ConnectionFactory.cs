using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using CookComputing.XmlRpc;
using com.melmedex.ingress.client.api.impl;
using com.melmedex.ingress.client.api.ipc;
using com.melmedex.ingress.client.api.utils;
using com.melmedex.ingress.connector;

namespace com.melmedex.ingress.client.api
{
    /// <summary>
    /// 	Factory class for creating connections to server instances.
    /// 
    /// @category public
    /// </summary>
    public class ConnectionFactory
    {
        /// <summary>
        /// Shared by all static members of the factory.
        /// </summary>
        private static log4net.ILog LOG = LogFactory.GetLogger(typeof(ConnectionFactory));

        /// <summary>
        /// Open connections, keyed by connection name. Changes to it are made while holding the
        /// lock on the ConnectionFactory type.
        /// </summary>
        private static Dictionary<string, Connection> OPEN_CONNECTIONS = new Dictionary<string, Connection>();

        /// <summary>
        /// GetConnections replaces this dictionary with a new one on each call, so a dictionary a
        /// caller got from an earlier call stays as it was.
        /// </summary>
        private static Dictionary<string, ConnectionDetails> CONNECTION_DETAILS = new Dictionary<string, ConnectionDetails>();

        /// <summary>
        /// Cached proxy; GetInterface replaces it whenever the server is not started.
        /// </summary>
        private static IConnectionFactory icf;

        /// <summary>
        /// All members are static, so no instance is made, and none can be finalized while the
        /// shared connections are still in use.
        /// </summary>
        private ConnectionFactory()
        {
        }

        /// <summary>
        /// Would close the connections and stop the server, all of which are shared statics; the
        /// private constructor keeps it from running.
        /// </summary>
        ~ConnectionFactory()
        {
            Shutdown();
        }

        /// <summary>
        /// 	Used internally to signal that the specified connection has been closed and its
        /// connection details updated as well.
        /// @category internal
        /// </summary>
        public static void ConnectionClosed(string name)
        {
            // Only the local table entry is dropped; no request goes to the server.
            lock (typeof(ConnectionFactory))
            {
                if (OPEN_CONNECTIONS.ContainsKey(name))
                {
                    OPEN_CONNECTIONS.Remove(name);
                }
            }
        }

        /// <summary>
        /// 	Used internally to file a connection that is being renamed under its new name. A
        /// closed one leaves the table, as its CONNECTION_CLOSED event would take it out.
        /// @category internal
        /// </summary>
        internal static void ConnectionRenamed(Connection conn, string newName)
        {
            lock (typeof(ConnectionFactory))
            {
                if (GetConnection(conn.GetName()) == conn)
                {
                    OPEN_CONNECTIONS.Remove(conn.GetName());
                    if (conn.IsOpen())
                        OPEN_CONNECTIONS[newName] = conn;
                }
            }
        }

        /// <summary>
        /// 	Deletes the specified previously saved connection from the EKM client's
        /// connections folder. Once deleted, the connection will no longer be displayed
        /// in its name list.
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static void DeleteConnection(string name)
        {
            lock (typeof(ConnectionFactory))
            {
                // The local entry is removed only when the server reports that the deletion
                // succeeded.
                if (GetInterface().deleteConnection(name))
                {
                    if (OPEN_CONNECTIONS.ContainsKey(name))
                    {
                        OPEN_CONNECTIONS.Remove(name);
                    }
                }
            }
        }

        /// <summary>
        /// 	Find the connection details for the specified server
        /// URL and workspace.
        /// @category public
        /// </summary>
        public static ConnectionDetails FindConnection(string url, string workspace)
        {
            ConnectionDetails dets = null;
            Dictionary<string, ConnectionDetails> cons = GetConnections();
            foreach (ConnectionDetails details in cons.Values)
            {
                // The URL is parsed inside the loop. With no saved connections a malformed URL
                // returns null; otherwise it throws UriFormatException.
                Uri uri = new Uri(url);
                // This is Uri equality, not string equality. For example, hosts that differ only
                // in letter case compare equal.
                if (uri.Equals(details.GetLocation()))
                {
                    // A null workspace never matches. The first match in dictionary order wins.
                    if (workspace != null && workspace.Equals(details.GetWorkspace()))
                    {
                        dets = details;
                        break;
                    }
                }
            }

            return dets;
        }

        /// <summary>
        /// 	Find connection details for the given raw host URL, username and password.
        /// @category public
        /// </summary>
        public static ConnectionDetails FindConnection(string url, string username, string password)
        {
            ConnectionDetails dets = null;
            Dictionary<string, ConnectionDetails> cons = GetConnections();
            foreach (ConnectionDetails details in cons.Values)
            {
                Uri uri = new Uri(url);
                if (uri.Equals(details.GetLocation()))
                {
                    // CredentialsMatch throws when the password is null, provided at least one
                    // saved location matches.
                    if (details.CredentialsMatch(username, password))
                    {
                        dets = details;
                        break;
                    }
                }
            }

            return dets;
        }

        /// <summary>
        /// 	Returns a previously loaded connection or null if the specified
        /// connection has not been loaded.
        /// @category public
        /// </summary>
        public static Connection GetConnection(string name)
        {
            // Only the local table is consulted; nothing is loaded or requested from the server.
            Connection conn = null;
            lock (typeof(ConnectionFactory))
            {
                if (OPEN_CONNECTIONS.ContainsKey(name))
                {
                    conn = OPEN_CONNECTIONS[name];
                }
            }

            return conn;
        }

        /// <summary>
        /// 	Returns detail information for the specified connection or 
        /// null if there is no available details for the connection.
        /// @category public
        /// </summary>
        public static ConnectionDetails GetConnectionDetails(string name)
        {
            Dictionary<string, ConnectionDetails> cons = GetConnections();
            // Each call rebuilds the whole connection table through GetConnections.
            return cons.ContainsKey(name) ? cons[name] : null;
        }

        /// <summary>
        /// 	Returns the name of connections that were previously opened.
        /// @category public
        /// </summary>
        public static List<string> GetConnectionNames()
        {
            List<string> names = new List<string>();
            // While the server is stopped, names come from local files and no request is sent.
            if (ProcessManager.IsServerStarted())
            {
                names.AddRange(GetConnections().Keys);
            }
            else
            {
                // look for ekm.properties file
                GetNamesFromEkmProperties(names);

                // if there were no names in the properties file then get names from connection files
                if (names.Count == 0)
                    GetNamesFromConnectionFiles(names);
            }

            return names;
        }

        /// <summary>
        /// 	Returns the connection details for all previously opened connections.
        /// @category public
        /// </summary>
        public static Dictionary<string, ConnectionDetails> GetConnections()
        {
            // Started anew in both branches, so a failed reload leaves the dictionary empty
            // rather than stale.
            CONNECTION_DETAILS = new Dictionary<string, ConnectionDetails>();
            if (ProcessManager.IsServerStarted())
            {
                XmlRpcStruct data = GetInterface().getConnections();
                CONNECTION_DETAILS = ParseConnections(data);
            }
            else
            {
                // look for ekm.properties file
                List<string> names = new List<string>();
                // With the server stopped, entries come only from connection files. Those files
                // are read only when ekm.properties yields no names.
                GetNamesFromEkmProperties(names);

                // if there were no names in the properties file then get names from connection files
                if (names.Count == 0)
                    GetNamesFromConnectionFiles(names);
            }

            return CONNECTION_DETAILS;
        }

        /// <summary>
        /// 	Returns true if the specified connection details exists.
        /// @category public
        /// </summary>
        public static bool HasConnection(string name)
        {
            return GetConnections().ContainsKey(name);
        }

        /// <summary>
        /// 	Load the the specified connection or return it, if it
        /// has already been loaded.
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static Connection Load(string name)
        {
            // Same as loading with stored credentials and closeExisting set to false.
            return Load(name, false);
        }

        /// <summary>
        /// 	Load the the specified connection or return it, if it
        /// has already been loaded.
        /// 	
        /// @param closeExisting Flag that indicates that an auto-heiarchical connection should be closed before
        /// establishing a new connection.
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static Connection Load(string name, bool closeExisting)
        {
            return Load(name, null, null, closeExisting);
        }

        /// <summary>
        /// 	Load the the specified connection or return it, if it
        /// has already been loaded.
        /// 	
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static Connection Load(string name, string username, string password)
        {
            return Load(name, username, password, false);
        }

        /// <summary>
        /// 	Load the the specified connection or return it, if it
        /// has already been loaded.
        /// 	
        /// @param name The name of the connection to load
        /// @param username The username to use with the loaded connection
        /// @param password The password to use with the loaded connection
        /// @param closeExisting Flag that indicates that an auto-heiarchical connection should be closed before
        /// establishing a new connection.
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static Connection Load(string name, string username, string password, bool closeExisting)
        {
            Connection conn = null;

            lock (typeof(ConnectionFactory))
            {
                XmlRpcStruct args = new XmlRpcStruct();
                // A null username or password leaves its key out of the request instead of sending
                // an empty value.
                args["name"] = name;

                if (username != null)
                    args["username"] = username;

                if (password != null)
                    args["password"] = password;

                // The flag is sent as the text "True" or "False".
                args["closeExisting"] = Convert.ToString(closeExisting);

                XmlRpcStruct data = GetInterface().load(args);
                // Checked before parsing, so an error reply is never read as connection data.
                IpcExceptionUtils.CheckForException(data);
                conn = CreateConnection(data);
                // The table is keyed by the requested name. An existing instance that compares
                // equal is kept and returned, so callers share one object. Otherwise the new one
                // replaces it.
                if (!OPEN_CONNECTIONS.ContainsKey(name))
                {
                    OPEN_CONNECTIONS[name] = conn;
                }
                else
                {
                    Connection loaded = OPEN_CONNECTIONS[name];
                    if (loaded.Equals(conn))
                    {
                        conn = loaded;
                    }
                    else
                    {
                        OPEN_CONNECTIONS[name] = conn;
                    }
                }
            }

            return conn;
        }

        /// <summary>
        /// 	Load the the specified connection using the given API token.
        /// 	
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static Connection Load(string name, TokenUserType userType, string token)
        {
            Connection conn = null;

            lock (typeof(ConnectionFactory))
            {
                XmlRpcStruct args = new XmlRpcStruct();
                args["name"] = name;
                args["token"] = token;
                // The enum member's name is sent as text.
                args["tokenType"] = userType.ToString();

                XmlRpcStruct data = GetInterface().load(args);
                IpcExceptionUtils.CheckForException(data);
                conn = CreateConnection(data);
                if (!OPEN_CONNECTIONS.ContainsKey(name))
                {
                    OPEN_CONNECTIONS[name] = conn;
                }
                else
                {
                    Connection loaded = OPEN_CONNECTIONS[name];
                    if (loaded.Equals(conn))
                    {
                        conn = loaded;
                    }
                    else
                    {
                        OPEN_CONNECTIONS[name] = conn;
                    }
                }
            }

            return conn;
        }

        /// <summary>
        /// 	Open a connection with the given username and password to the
        /// specified EKM server.
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static Connection Open(string host, string username, string password)
        {
            return Open(host, username, password, null);
        }

        /// <summary>
        /// 	Open a connection with the given username and password to the
        /// specified EKM server using the workspace name provided.
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static Connection Open(string host, string username, string password, string workspace)
        {
            return Open(host, username, password, workspace, false);
        }

        /// <summary>
        /// 	Open a connection with the given username and password to the
        /// specified EKM server using the workspace name provided.
        /// 	
        /// ################################################################################################
        /// WARNING!!! WARNING!!! WARNING!!! WARNING!!! WARNING!!! 
        /// Setting the closeExisting flag to true will cause all connections and open project to be closed. 
        /// This flag should only be used from Auto-Heiarchical Project and its attributes are the only API
        /// to do so.
        /// WARNING!!! WARNING!!! WARNING!!! WARNING!!! WARNING!!! 
        /// #################################################################################################
        /// 
        /// @param closeExisting Flag that indicates that an auto-heiarchical connection should be closed before
        /// establishing a new connection.
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static Connection Open(string host, string username, string password, string workspace, bool closeExisting)
        {
            Connection conn = null;

            lock (typeof(ConnectionFactory))
            {
                XmlRpcStruct args = new XmlRpcStruct();
                args["host"] = host;
                args["username"] = username;
                args["password"] = password;

                if (workspace != null)
                    args["workspace"] = workspace;

                args["closeExisting"] = Convert.ToString(closeExisting);

                XmlRpcStruct data = GetInterface().open(args);
                IpcExceptionUtils.CheckForException(data);
                conn = CreateConnection(data);
                // Keyed by the name in the reply, which replaces any entry already under that
                // name.
                OPEN_CONNECTIONS[conn.GetName()] = conn;
            }

            return conn;
        }

        /// <summary>
        /// 	Open a new connection to the server using the given API token.
        /// Use this method if you want to force open a connection using an API token 
        /// that was generated for an encrypted user. 
        /// 
        /// Note: Calling this method will sign you out of the EKM Client and login as the
        /// encrypted user associated with the encrypted user token. Unsaved changes may be lost
        /// if there is a connection already open before calling this method.
        /// 
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static Connection Open(string host, TokenUserType userType, string token,
                string workspace)
        {
            Connection conn = null;

            lock (typeof(ConnectionFactory))
            {
                XmlRpcStruct args = new XmlRpcStruct();
                args["host"] = host;
                args["token"] = token;
                args["tokenType"] = userType.ToString();

                if (workspace != null)
                    args["workspace"] = workspace;

                XmlRpcStruct data = GetInterface().open(args);
                IpcExceptionUtils.CheckForException(data);
                conn = CreateConnection(data);
                OPEN_CONNECTIONS[conn.GetName()] = conn;
            }

            return conn;
        }

        /// <summary>
        /// 	Connect to the server using the given username, token, and workspace.
        /// 	
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static Connection Connect(string host, string userId, string token, string workspace)
        {
            Connection conn = null;

            lock (typeof(ConnectionFactory))
            {
                XmlRpcStruct args = new XmlRpcStruct();
                args["host"] = host;
                args["username"] = userId;
                args["token"] = token;
                args["workspace"] = workspace;

                XmlRpcStruct data = GetInterface().connect(args);
                IpcExceptionUtils.CheckForException(data);
                conn = CreateConnection(data);
                OPEN_CONNECTIONS[conn.GetName()] = conn;
            }

            return conn;
        }

        /// <summary>
        /// 	Shuts the EKM Server down.
        /// @category public
        /// @throws ConnectorException
        /// </summary>
        public static void Shutdown()
        {
            lock (typeof(ConnectionFactory))
            {
                List<string> toDelete = new List<string>();
                // Unsaved names are collected and deleted only after the loop. DeleteConnection
                // removes entries from OPEN_CONNECTIONS, and changing it during the foreach would
                // throw InvalidOperationException.
                foreach (Connection c in OPEN_CONNECTIONS.Values)
                {
                    c.Close(false, false);
                    if (!c.IsSaved())
                        toDelete.Add(c.GetName());
                }

                foreach (string s in toDelete)
                {
                    // DeleteConnection takes the same lock again. Monitor locks are reentrant on
                    // one thread, so this does not block.
                    DeleteConnection(s);
                }

                // Stopped last, because the deletions above still need the server interface.
                ProcessManager.StopServer();
                // The connections are bound to the stopped server, so none stays in the table.
                OPEN_CONNECTIONS.Clear();
            }
        }

        /// <summary>
        /// 	Creates a new connection from the provided collection of name-value pairs.
        /// @category internal
        /// </summary>
        private static Connection CreateConnection(XmlRpcStruct data)
        {
            return new ConnectionImpl(ParseConnection(data));
        }

        /// <summary>
        /// 	Read names from the connection files.
        /// @category internal
        /// </summary>
        private static void GetNamesFromConnectionFiles(List<string> names)
        {
            // Starts a new shared dictionary, which the loop below then fills.
            CONNECTION_DETAILS = new Dictionary<string, ConnectionDetails>();
            string connectionsDir = Path.Combine(PathUtils.GetEkmDataDir(), "connections");

            if (!Directory.Exists(connectionsDir))
                return;

            string[] files = Directory.GetFiles(connectionsDir);
            // The serializer fills only the [DataMember] fields and does not run a constructor.
            // Fields missing from a file keep their default values.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ConnectionDetails));
            foreach (string file in files)
            {
                FileStream stream = null;
                try
                {
                    stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
                    ConnectionDetails dets = (ConnectionDetails)serializer.ReadObject(stream);
                    // If two files share a name, that name is added to the list twice and the
                    // later file's details win in the dictionary.
                    names.Add(dets.GetName());
                    CONNECTION_DETAILS[dets.GetName()] = dets;
                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                }
            }
        }

        /// <summary>
        /// 	Read connection names from ekm.properties file stored in the user's home EKM data directory.
        /// @category internal
        /// </summary>
        private static void GetNamesFromEkmProperties(List<string> names)
        {
            string propertiesFile = Path.Combine(PathUtils.GetEkmDataDir(), "ekm.properties");

            if (!File.Exists(propertiesFile))
                return;

            using StreamReader reader = new StreamReader(propertiesFile);
            string line = null;
            while ((line = reader.ReadLine()) != null)
            {
                // Only lines whose very first character is '#' are skipped, so leading whitespace
                // before '#' does not count. A line without '=', such as a blank one, holds no name.
                if (!line.StartsWith("#") && line.Contains('='))
                {
                    string urlString = line.Split('=')[1];
                    // The text after the first '=' is cut at the first comma. For example, "a=b,c"
                    // adds "b".
                    names.Add(urlString.Split(',')[0]);
                }
            }
        }

        /// <summary>
        /// 	Parses connection information out of the provided XML-RPC struct.
        /// @category internal
        /// </summary>
        private static ConnectionDetails ParseConnection(XmlRpcStruct data)
        {
            ConnectionDetails dets = new ConnectionDetails();

            // XML-RPC arrays arrive as object[]. A missing key throws when Length is read.
            object[] replyWorkspaces = (object[])data[ConnectionDetails.AVAILABLE_WORKSPACES];
            string[] workspaces = new string[replyWorkspaces.Length];
            for (int i = 0; i < replyWorkspaces.Length; i++)
            {
                workspaces[i] = replyWorkspaces[i].ToString();
            }

            dets.SetAvailableWorkspaces(workspaces);
            // The host must be an absolute URI string, or this throws UriFormatException.
            dets.SetLocation(new Uri((string)data[ConnectionDetails.HOST]));
            dets.SetName((string)data[ConnectionDetails.NAME]);

            string pass = (string)data[ConnectionDetails.PASSWORD];
            // A missing password becomes an empty array rather than null. Password checks
            // therefore see a non-null, zero-length array.
            char[] passchars = pass != null ? pass.ToCharArray() : new char[0];
            dets.SetPassword(passchars);
            dets.SetUsername((string)data[ConnectionDetails.USERNAME]);
            dets.SetWorkspace((string)data[ConnectionDetails.WORKSPACE]);
            // The flags must be present as booleans. A missing key throws while unboxing.
            dets.SetSavedCredentials((bool)data[ConnectionDetails.SAVED_CREDS]);
            dets.SetOpened((bool)data[ConnectionDetails.OPENED]);
            dets.SetSaved((bool)data[ConnectionDetails.SAVED]);
            dets.SetAdminUser((bool)data[ConnectionDetails.ADMIN]);
            dets.SetUserArchiveId((string)data[ConnectionDetails.USER_ID]);
            dets.SetUserToken((string)data[ConnectionDetails.TOKEN]);

            return dets;
        }

        /// <summary>
        /// 	Parses connections out of the provided XML-RPC struct.
        /// @category internal
        /// </summary>
        private static Dictionary<string, ConnectionDetails> ParseConnections(XmlRpcStruct data)
        {
            Dictionary<string, ConnectionDetails> dets = new Dictionary<string, ConnectionDetails>();

            // Each key is a connection name, and its value is a nested struct for that connection.
            foreach (string s in data.Keys)
            {
                // need to extract the ConnectionDetails
                dets[s] = ParseConnection((XmlRpcStruct)data[s]);
            }

            return dets;
        }

        /// <summary>
        /// 	Return the  proxy object to the remote server interface.
        /// 	
        /// @category private
        /// </summary>
        private static IConnectionFactory GetInterface()
        {
            // The proxy is fetched again on every call while the server is not started, and once
            // the first time it is needed.
            if (!ProcessManager.IsServerStarted() || icf == null)
                icf = ProcessManager.GetConnectionFactory();

            return icf;
        }
    }
}
