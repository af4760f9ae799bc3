// Part of the local server stand-in (see Program.cs): clients, events and connections.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using CookComputing.XmlRpc;
using com.melmedex.ingress.connector.schema;
using com.melmedex.ingress.connector.utils;

namespace EkmServer
{
    public class ServerHandler
    {
        private static readonly HashSet<string> clients = new HashSet<string>();

        public string register()
        {
            lock (Program.Lock)
            {
                string id = Guid.NewGuid().ToString();
                clients.Add(id);
                return id;
            }
        }

        public bool unregister(string clientId)
        {
            lock (Program.Lock)
            {
                return clients.Remove(clientId);
            }
        }

        public bool ping()
        {
            return true;
        }

        /// <summary>For a registered client: releases the event waits, removes the port file and exits.</summary>
        public bool shutdown(string clientId)
        {
            lock (Program.Lock)
            {
                if (clientId == null || !clients.Contains(clientId))
                    return false;
                EventManager.Terminate();
                Program.Log("Shutting down for client " + clientId);
                Program.Exit();
                return true;
            }
        }
    }

    public class EventManager
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ConnectorEvent));
        private static readonly ConcurrentDictionary<string, BlockingCollection<string>> queues =
            new ConcurrentDictionary<string, BlockingCollection<string>>();
        private static volatile bool terminated;

        /// <summary>Queues an event for one event id; an unknown id is ignored.</summary>
        public static void Send(string id, ConnectorEventReason reason, string source, Action<ConnectorEvent> fill = null)
        {
            BlockingCollection<string> queue;
            if (id == null || !queues.TryGetValue(id, out queue))
                return;
            ConnectorEvent connectorEvent = new ConnectorEvent();
            connectorEvent.reason = reason;
            connectorEvent.source = source;
            if (fill != null)
                fill(connectorEvent);
            queue.Add(Utils.SerializeObjectToString(connectorEvent, serializer));
        }

        /// <summary>An event for every registered id.</summary>
        public static void Broadcast(ConnectorEventReason reason, string source)
        {
            foreach (string id in queues.Keys)
            {
                Send(id, reason, source);
            }
        }

        public static void Terminate()
        {
            terminated = true;
            Broadcast(ConnectorEventReason.TERMINATED, "server");
        }

        public string register()
        {
            string id = Guid.NewGuid().ToString();
            queues[id] = new BlockingCollection<string>();
            return id;
        }

        public bool unregister(string id)
        {
            BlockingCollection<string> queue;
            return queues.TryRemove(id, out queue);
        }

        /// <summary>The next event under "event", waiting up to 20 seconds; an empty struct if none came.</summary>
        public XmlRpcStruct getEvent(string id)
        {
            BlockingCollection<string> queue;
            if (!queues.TryGetValue(id, out queue))
                throw new Fail("Unknown event id: " + id);
            string next;
            if (queue.TryTake(out next, TimeSpan.FromSeconds(terminated ? 0 : 20)))
                return Program.Struct("event", next);
            if (terminated)
            {
                Send(id, ConnectorEventReason.TERMINATED, "server");
                return getEvent(id);
            }
            return new XmlRpcStruct();
        }
    }

    /// <summary>
    /// A connection the server knows; its fields are the saved connection file's JSON, as the
    /// client's ConnectionDetails reads it.
    /// </summary>
    [DataContract(Name = "ConnectionDetails")]
    public class Conn
    {
        [DataMember] public string name;
        [DataMember] public Uri location;
        [DataMember] public string workspace;
        [DataMember] public string username;
        [DataMember] public char[] password;
        [DataMember] public bool savedCredentials;
        [DataMember] public bool opened;
        [DataMember] public bool saved;
        [DataMember] public bool adminUser;
        [DataMember] public List<string> availableWorkspaces;
        [DataMember] public string archiveId;
        [DataMember] public string userToken;

        public Conn Copy()
        {
            return (Conn)MemberwiseClone();
        }

        public XmlRpcStruct ToStruct()
        {
            XmlRpcStruct data = Program.Struct("availableWorkspaces", availableWorkspaces.ToArray(), "host", location.ToString(),
                "name", name, "username", username, "workspace", workspace, "savedCreds", savedCredentials, "opened", opened,
                "saved", saved, "admin", adminUser, "userId", archiveId, "token", userToken);
            if (savedCredentials && password != null)
                data["password"] = new string(password);
            return data;
        }
    }

    public class ConnectionFactory
    {
        private static readonly DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Conn));

        /// <summary>The connections opened or loaded since the server started, by name.</summary>
        public static readonly Dictionary<string, Conn> Known = new Dictionary<string, Conn>();

        public static string FileOf(string name)
        {
            return Path.Combine(Program.DataDir, "connections", string.Join("_", name.Split(Path.GetInvalidFileNameChars())) + ".json");
        }

        public static Conn ReadFile(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                return (Conn)serializer.ReadObject(stream);
            }
        }

        public static string WriteFile(Conn conn)
        {
            string file = FileOf(conn.name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            Conn saved = conn.Copy();
            saved.opened = false;
            saved.password = conn.savedCredentials ? conn.password : null;
            using (FileStream stream = File.Create(file))
            {
                serializer.WriteObject(stream, saved);
            }
            return file;
        }

        /// <summary>The open connection of that name; a Fail otherwise.</summary>
        public static Conn Open(string name)
        {
            Conn conn;
            if (name == null || !Known.TryGetValue(name, out conn) || !conn.opened)
                throw new Fail("Connection is not open: " + name);
            return conn;
        }

        public static void Close(Conn conn)
        {
            conn.opened = false;
            EventManager.Broadcast(ConnectorEventReason.CONNECTION_CLOSED, conn.name);
        }

        public XmlRpcStruct open(XmlRpcStruct parameters)
        {
            lock (Program.Lock)
            {
                User user = Authenticate(parameters);
                Conn conn = NewConn(user, parameters);
                conn.password = parameters.ContainsKey("password") ? ((string)parameters["password"]).ToCharArray() : null;
                return Start(conn, user, parameters);
            }
        }

        public XmlRpcStruct connect(XmlRpcStruct parameters)
        {
            lock (Program.Lock)
            {
                User user = AdministrationManager.Users.Values.FirstOrDefault(u => u.Object.ArchiveId == (string)parameters["username"]);
                if (user == null || user.Token == null || user.Token != (string)parameters["token"])
                    throw new Fail("Invalid user id or token");
                return Start(NewConn(user, parameters), user, parameters);
            }
        }

        public XmlRpcStruct load(XmlRpcStruct parameters)
        {
            lock (Program.Lock)
            {
                string name = (string)parameters["name"];
                Conn conn;
                if (!Known.TryGetValue(name, out conn))
                {
                    if (!File.Exists(FileOf(name)))
                        throw new Fail("No saved connection named " + name);
                    conn = ReadFile(FileOf(name));
                }
                if (!parameters.ContainsKey("token") && !parameters.ContainsKey("password"))
                {
                    if (!conn.savedCredentials || conn.password == null)
                        throw new Fail("No credentials saved for connection " + name);
                    parameters["username"] = conn.username;
                    parameters["password"] = new string(conn.password);
                }
                else if (parameters.ContainsKey("password") && !parameters.ContainsKey("username"))
                {
                    parameters["username"] = conn.username;
                }
                User user = Authenticate(parameters);
                conn.username = user.Name;
                if (parameters.ContainsKey("password"))
                    conn.password = ((string)parameters["password"]).ToCharArray();
                if (!parameters.ContainsKey("workspace"))
                    parameters["workspace"] = conn.workspace;
                return Start(conn, user, parameters);
            }
        }

        public XmlRpcStruct getConnections()
        {
            lock (Program.Lock)
            {
                XmlRpcStruct result = new XmlRpcStruct();
                string folder = Path.Combine(Program.DataDir, "connections");
                if (Directory.Exists(folder))
                {
                    foreach (Conn saved in Directory.GetFiles(folder, "*.json").Select(ReadFile))
                    {
                        result[saved.name] = saved.ToStruct();
                    }
                }
                foreach (Conn conn in Known.Values)
                {
                    result[conn.name] = conn.ToStruct();
                }
                return result;
            }
        }

        public bool deleteConnection(string name)
        {
            lock (Program.Lock)
            {
                Conn conn;
                bool known = Known.TryGetValue(name, out conn);
                if (known)
                {
                    if (conn.opened)
                        Close(conn);
                    Known.Remove(name);
                }
                bool saved = File.Exists(FileOf(name));
                if (saved)
                    File.Delete(FileOf(name));
                return known || saved;
            }
        }

        /// <summary>A connection of the user to the host in the parameters, named user@host.</summary>
        private static Conn NewConn(User user, XmlRpcStruct parameters)
        {
            Uri host;
            if (!Uri.TryCreate(parameters["host"] as string, UriKind.Absolute, out host))
                throw new Fail("Invalid server URL: " + parameters["host"]);
            Conn conn = new Conn();
            conn.name = user.Name + "@" + host.Authority;
            conn.location = host;
            conn.username = user.Name;
            return conn;
        }

        /// <summary>The user named by password or token in the parameters; a Fail otherwise.</summary>
        private static User Authenticate(XmlRpcStruct parameters)
        {
            User user;
            if (parameters.ContainsKey("token"))
            {
                user = AdministrationManager.Users.Values.FirstOrDefault(u => u.Token != null && u.Token == (string)parameters["token"]);
                if (user == null)
                    throw new Fail("Invalid token");
                return user;
            }
            string username = parameters["username"] as string;
            if (username == null || !AdministrationManager.Users.TryGetValue(username, out user) || user.Password != parameters["password"] as string)
                throw new Fail("Invalid username or password");
            return user;
        }

        /// <summary>Opens the connection for the user in the requested workspace, closing the others first if asked.</summary>
        private static XmlRpcStruct Start(Conn conn, User user, XmlRpcStruct parameters)
        {
            string workspace = parameters["workspace"] as string ?? Program.Settings.workspaces[0];
            if (!Program.Settings.workspaces.Contains(workspace))
                throw new Fail("No such workspace: " + workspace);
            if ("True".Equals(parameters["closeExisting"]))
            {
                foreach (Conn other in Known.Values.Where(c => c.opened && c.name != conn.name))
                {
                    Close(other);
                }
            }
            if (user.Token == null)
                user.Token = Guid.NewGuid().ToString("N");
            conn.workspace = workspace;
            conn.availableWorkspaces = new List<string>(Program.Settings.workspaces);
            conn.adminUser = user.Admin;
            conn.archiveId = user.Object.ArchiveId;
            conn.userToken = user.Token;
            conn.opened = true;
            Known[conn.name] = conn;
            return conn.ToStruct();
        }
    }

    public class Connection
    {
        /// <summary>Closes an open connection, saving it under saveName if asked; false when it is not open.</summary>
        public object close(string name, bool save, string saveName, bool force)
        {
            lock (Program.Lock)
            {
                Conn conn;
                if (!ConnectionFactory.Known.TryGetValue(name, out conn) || !conn.opened)
                    return false;
                ConnectionFactory.Close(conn);
                if (save)
                    Rename(conn, saveName, conn.savedCredentials);
                return true;
            }
        }

        public bool delete(string name)
        {
            lock (Program.Lock)
            {
                Conn conn = ConnectionFactory.Open(name);
                return new ConnectionFactory().deleteConnection(conn.name);
            }
        }

        public bool isLoggedIn(string name)
        {
            lock (Program.Lock)
            {
                Conn conn;
                return ConnectionFactory.Known.TryGetValue(name, out conn) && conn.opened;
            }
        }

        public bool isSessionValid(string name)
        {
            lock (Program.Lock)
            {
                Conn conn;
                return ConnectionFactory.Known.TryGetValue(name, out conn) && conn.opened
                    && AdministrationManager.Users.ContainsKey(conn.username);
            }
        }

        /// <summary>Saves the connection under saveName; the reply is the connection file's path.</summary>
        public string save(string name, string saveName, bool saveCreds)
        {
            lock (Program.Lock)
            {
                return Rename(ConnectionFactory.Open(name), saveName, saveCreds);
            }
        }

        public XmlRpcStruct setWorkspace(string name, string workspace)
        {
            lock (Program.Lock)
            {
                Conn conn = ConnectionFactory.Open(name);
                if (!Program.Settings.workspaces.Contains(workspace))
                    throw new Fail("No such workspace: " + workspace);
                conn.workspace = workspace;
                if (conn.saved)
                    ConnectionFactory.WriteFile(conn);
                return Program.Struct("newWorkspace", workspace);
            }
        }

        private static string Rename(Conn conn, string saveName, bool saveCreds)
        {
            ConnectionFactory.Known.Remove(conn.name);
            conn.name = saveName;
            conn.saved = true;
            conn.savedCredentials = saveCreds;
            ConnectionFactory.Known[saveName] = conn;
            return ConnectionFactory.WriteFile(conn);
        }
    }
}
