using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace com.melmedex.ingress.client.api
{
    /// <summary>
    /// 	Object that holds the details for a connection to an EKM Server.
    /// 
    /// @category public
    /// 
    /// </summary>
    [DataContract]
    public class ConnectionDetails
    {

        /// <summary>
        /// 	The list of available workspaces in a connection.
        /// 
        /// @category internal
        /// </summary>
        internal const String AVAILABLE_WORKSPACES = "availableWorkspaces";

        /// <summary>
        /// 	Flag that indicates if an existing connection should be closed prior to establishing a new connection.
        /// 
        /// @category internal
        /// </summary>
        internal const String CLOSE_EXISTING = "closeExisting";

        /// <summary>
        /// 	The host address for the server.
        /// 
        /// @category internal
        /// </summary>
        internal const String HOST = "host";

        /// <summary>
        /// 	The name of a connection.
        /// 
        /// @category internal
        /// </summary>
        internal const String NAME = "name";

        /// <summary>
        /// 	Flag that indicates if a connection is open.
        /// 
        /// @category internal
        /// </summary>
        internal const String OPENED = "opened";

        /// <summary>
        /// 	The password for the connection.
        /// 
        /// @category internal
        /// </summary>
        internal const String PASSWORD = "password";

        /// <summary>
        /// 	Flag that indicates if a connection has been saved.
        /// 
        /// @category internal
        /// </summary>
        internal const String SAVED = "saved";

        /// <summary>
        /// 	Flag that indicates that password and username was saved for a connection.
        /// 
        /// @category internal
        /// </summary>
        internal const String SAVED_CREDS = "savedCreds";

        /// <summary>
        /// 	The user's API token for the server.
        /// 
        /// @category internal
        /// </summary>
        internal const String TOKEN = "token";

        /// <summary>
        /// 	Indicates how a connection was opened.
        /// 
        /// @category internal
        /// </summary>
        internal const String TOKEN_TYPE = "tokenType";

        /// <summary>
        /// 	The username for a connection.
        /// 	
        /// 	@category internal
        /// </summary>
        internal const String USERNAME = "username";

        /// <summary>
        /// 	The workspace for a connection.
        /// 	
        /// 	@category internal
        /// </summary>
        internal const String WORKSPACE = "workspace";

        /// <summary>
        /// 	Indicates that the current user is an administrative user.
        /// 
        /// @category internal
        /// </summary>
        internal const String ADMIN = "admin";

        /// <summary>
        /// 	The user's archive ID.
        /// 
        /// @category internal
        /// </summary>
        internal const String USER_ID = "userId";

        /// <summary>
        /// 	The name of the server connection.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private String name;

        /// <summary>
        /// 	The location of the server.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private Uri location;

        /// <summary>
        /// 	The workspace this connection is using to connect with.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private string workspace;

        /// <summary>
        /// 	The name the connection is using to connect with.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private String username;

        /// <summary>
        /// 	The password this connection is using to connect with.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private char[] password;

        /// <summary>
        /// 	Indicates if the connection has saved credentials.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private bool savedCredentials;

        /// <summary>
        /// 	Indicates if the connection is open.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private bool opened;

        /// <summary>
        /// 	Indicates if the connection has been saved.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private bool saved;

        /// <summary>
        /// 	Indicates whether the user of the connection is an admin.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private bool adminUser;

        /// <summary>
        /// 	The list of available workspaces for this connection.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private List<string> availableWorkspaces;

        /// <summary>
        /// 	The archive ID for the current user.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private string archiveId;

        /// <summary>
        /// 	The API token for this connection.
        /// 
        /// @category private
        /// </summary>
        [DataMember]
        private string userToken;

        /// <summary>
        /// Class constructor
        /// 
        /// @category public
        /// </summary>
        public ConnectionDetails(string name, Uri location, string workspace, string username, char[] password,
            bool savedCredentials, bool opened)
        {
            // The saved, adminUser, availableWorkspaces, archiveId and userToken fields keep their
            // defaults here. Only the internal setters fill them.
            this.name = name;
            this.location = location;
            this.workspace = workspace;
            this.username = username;
            // The caller's array is stored as is, not copied, so later changes to that array show
            // up here.
            this.password = password;
            this.savedCredentials = savedCredentials;
            this.opened = opened;
        }

        /// <summary>
        /// Class constructor
        /// 
        /// @category public
        /// </summary>
        public ConnectionDetails()
        {
        }

        /// <summary>
        /// Check if the provided username and password are a match for the username and 
        /// password stored with a connection.
        /// 
        /// @category public
        /// </summary>
        public bool CredentialsMatch(string username, string password)
        {
            // A null password throws here, because the method dereferences it before any other
            // check.
            char[] passchars = password.ToCharArray();
            // The lengths are checked first so that the loop index stays within the stored array.
            // A null stored password never matches.
            bool match = (this.password != null && this.password.Length == passchars.Length);

            if (match)
            {
                for (int i = 0; i < passchars.Length; i++)
                {
                    // Returns at the first character that differs.
                    if (passchars[i] != this.password[i])
                        return false;
                }

                // The username is compared only after the password matches. The comparison is
                // case-sensitive, and a null stored username never matches.
                return this.username != null && this.username.Equals(username);
            }

            return false;
        }

        /// <summary>
        /// Returns true if the connection has saved credentials.
        /// 
        /// @category public
        /// </summary>
        public bool HasSavedCredentials()
        {

            return savedCredentials;
        }

        /// <summary>
        /// 	Returns a list of available workspaces for the connection.
        /// 
        /// @category public
        /// </summary>
        public List<string> GetAvailableWorkspaces()
        {
            // Returns the internal list itself, not a copy. It is null until
            // SetAvailableWorkspaces has been called.
            return availableWorkspaces;
        }

        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// 	Returns the connection's username.
        /// 
        /// @category public
        /// </summary>
        public string GetUsername()
        {
            return username;
        }

        /// <summary>
        /// 	Returns the connection's location.
        /// 
        /// @category public
        /// </summary>
        public Uri GetLocation()
        {
            return location;
        }

        /// <summary>
        /// 	Returns the connection's workspace.
        /// 
        /// @category public
        /// </summary>
        public string GetWorkspace()
        {
            return workspace;
        }

        /// <summary>
        /// 	Returns true if the connection uses an administrative user.
        /// 
        /// @category public
        /// </summary>
        public bool IsAdminUser()
        {
            return adminUser;
        }

        /// <summary>
        /// 	Returns true if the connection is opened.
        /// 
        /// @category public
        /// </summary>
        public bool IsOpened()
        {
            return opened;
        }

        /// <summary>
        /// 	Returns true if the connection has been saved.
        /// 
        /// @category public
        /// </summary>
        public bool IsSaved()
        {
            return saved;
        }

        /// <summary>
        /// 	Returns the archive ID for the current user.
        /// 
        /// @category public
        /// </summary>
        public string GetUserArchiveId()
        {
            return archiveId;
        }

        /// <summary>
        /// 	Returns the default API token for the user of this connection.
        /// 
        /// @category public
        /// </summary>
        public string GetUserToken()
        {
            return userToken;
        }

        /// <summary>
        /// 	Determine if the specified object is equal to this.
        /// 
        /// @category public
        /// </summary>
        public override bool Equals(object obj)
        {
            bool match = false;

            // The runtime types must be exactly the same, so an instance of a subclass never
            // compares equal to this one.
            if (obj != null && obj.GetType().Equals(GetType()))
            {
                if (!ReferenceEquals(this, obj))
                {
                    ConnectionDetails other = (ConnectionDetails)obj;

                    // Name, location, username and password must all be non-null and equal.
                    // Workspace, flags, archive ID and token play no part in equality.
                    if (name != null && name.Equals(other.name))
                    {
                        if (location != null && location.Equals(other.location))
                        {
                            if (username != null && username.Equals(other.username))
                            {
                                // The passwords are compared character by character, in order.
                                if (password != null && other.password != null && password.SequenceEqual(other.password))
                                {
                                    match = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The same instance is equal to itself.
                    match = true;
                }
            }

            return match;
        }

        /// <summary>
        /// 	From the name, location and username, so details that are equal share it.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(name, location, username);
        }

        internal void SetAvailableWorkspaces(string[] workspaces)
        {
            // Copies the array into a new list, so later changes to the array do not affect it. A
            // null array throws ArgumentNullException.
            availableWorkspaces = new List<string>(workspaces);
        }

        internal void SetAdminUser(bool adminUser)
        {
            this.adminUser = adminUser;
        }

        internal void SetLocation(Uri location)
        {
            this.location = location;
        }

        internal void SetName(string name)
        {
            this.name = name;
        }

        internal void SetOpened(bool opened)
        {
            this.opened = opened;
        }

        internal void SetPassword(char[] password)
        {
            // Stores the caller's array reference without copying it.
            this.password = password;
        }

        internal void SetSaved(bool saved)
        {
            this.saved = saved;
        }

        internal void SetSavedCredentials(bool savedCreds)
        {
            savedCredentials = savedCreds;
        }

        internal void SetUsername(string username)
        {
            this.username = username;
        }

        internal void SetWorkspace(string workspace)
        {
            this.workspace = workspace;
        }

        internal void SetUserArchiveId(string archiveId)
        {
            this.archiveId = archiveId;
        }

        internal void SetUserToken(string token)
        {
            this.userToken = token;
        }
    }

}
