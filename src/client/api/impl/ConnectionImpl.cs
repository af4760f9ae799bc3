using System;
using System.Collections.Generic;
using CookComputing.XmlRpc;
using com.melmedex.ingress.client.api.ipc;
using com.melmedex.ingress.connector.model;

namespace com.melmedex.ingress.client.api.impl
{
    /// <summary>
    /// IPC implementation of the Connection interface
    /// </summary>
    public class ConnectionImpl : Connection
    {
        /// <summary>
        /// Key in the setWorkspace reply that holds the workspace the connector actually switched
        /// to.
        /// </summary>
        public const string NEW_WORKSPACE = "newWorkspace";

        /// <summary>
        /// Local record of name, open/saved state and workspace. The methods below update it after
        /// each connector call; it is not re-read from the connector.
        /// </summary>
        private ConnectionDetails details;
        private DataManager dataMgr;
        private AdministrationManager adminMgr;
        /// <summary>
        /// Every session call on this proxy is keyed by the name held in details, so renaming
        /// details changes which connector session later calls address.
        /// </summary>
        private IConnection ic;
        private RsmJobManager jobMgr;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="details">Details of the connection</param>
        public ConnectionImpl(ConnectionDetails details)
        {
            this.details = details;
            // The proxy is taken once at construction, so this object keeps using whichever
            // connection ProcessManager held at that moment.
            this.ic = ProcessManager.GetConnection();
        }

        /// <summary>
        /// Close the session. Additionally, the session may be saved at the time of closure if desired.
        /// </summary>
        /// <param name="save">True to save the session, false otherwise (default is false)</param>
        /// <param name="force">True to force close the session, whether or not it has been saved</param>
        /// <returns>The session name</returns>
        public string Close(bool save = false, bool force = false)
        {
            // Stays null unless save is requested, so an unsaved close returns null.
            string previous = null;

            /* Close the session */
            ic.close(details.GetName(), save, details.GetName(), force);
            // Set only after the connector call returns; if that call throws, the open flag keeps
            // its previous value.
            details.SetOpened(false);

            if (save)
            {
                // The current name was passed as both source and target name above, so saving on
                // close keeps the session name.
                previous = details.GetName();
                details.SetName(previous);
                details.SetSaved(save);
            }
            return previous;
        }

        /// <summary>
        /// Close the session and save to specified session name.
        /// </summary>
        /// <param name="name">The change the session name to</param>
        /// <param name="force">True to force close the session, whether or not it has been saved</param>
        public void Close(string name, bool force = false)
        {
            /* Close the session and save to specified name */
            ic.close(details.GetName(), true, name, force);
            // The connector was given the old name to find the session and the new name to save
            // under.
            details.SetOpened(false);

            // The local name may change only after that call, because the call needs the old name
            // to address the session.
            ConnectionFactory.ConnectionRenamed(this, name);
            details.SetName(name);
            details.SetSaved(true);
            return;
        }

        /// <summary>
        /// Delete the session. Note this will close the session
        /// if it is currently open.
        /// </summary>
        public void Delete()
        {
            // Afterwards the session counts as neither open nor saved locally.
            ic.delete(details.GetName());
            details.SetOpened(false);
            details.SetSaved(false);
            return;
        }

        /// <summary>
        /// Get AdministrationManager
        /// </summary>
        /// <returns>AdministrationManager</returns>
        public AdministrationManager GetAdministrationManager()
        {
            // Created on first call and cached, so all callers share one manager bound to this
            // connection.
            if (adminMgr == null)
            {
                adminMgr = new AdministrationManagerImpl(this);
            }
            return adminMgr;
        }

        /// <summary>
        /// Get DataManager
        /// </summary>
        /// <returns>DataManager</returns>
        public DataManager GetDataManager()
        {
            if (dataMgr == null)
            {
                dataMgr = new DataManagerImpl(this);
            }
            return dataMgr;
        }

        /// <summary>
        /// Gets Repository URL location
        /// </summary>
        /// <returns>Repository location</returns>
        public Uri GetLocation()
        {
            return this.details.GetLocation();
        }

        /// <summary>
        /// Get RsmJobManager
        /// </summary>
        /// <returns>RsmJobManager</returns>
        public RsmJobManager GetRsmJobManager()
        {
            if (jobMgr == null)
            {
                jobMgr = new RsmJobManager(this);
            }
            return jobMgr;
        }

        /// <summary>
        /// Returns the name associated with this connection.
        /// </summary>
        /// <returns>Connection name</returns>
        public string GetName()
        {
            return details.GetName();
        }

        /// <summary>
        /// Gets the username associated with this connection.
        /// </summary>
        /// <returns>Username associated with connection</returns>
        public string GetUsername()
        {
            return details.GetUsername();
        }

        /// <summary>
        /// Gets workspace associated with this connection
        /// </summary>
        /// <returns>Workspace</returns>
        public string GetWorkspace()
        {
            return details.GetWorkspace();
        }

        /// <summary>
        /// Gets list of available workspaces
        /// </summary>
        /// <returns>Workspaces</returns>
        public List<string> GetWorkspaces()
        {
            return details.GetAvailableWorkspaces();
        }

        /// <summary>
        /// Whether or not the session is associated
        /// with saved credentials.
        /// </summary>
        /// <returns>True if it has saved credentials, otherwise false.</returns>
        public bool HasSavedCredentials()
        {
            return details.HasSavedCredentials();
        }

        /// <summary>
        /// Is the logged in user an administrator?
        /// </summary>
        /// <returns>True if administrator, otherwise false</returns>
        public bool IsAdminUser()
        {
            return details.IsAdminUser();
        }

        /// <summary>
        /// Is this connection logged in to the database?
        /// </summary>
        /// <returns>True if logged in, otherwise false.</returns>
        public bool IsLoggedIn()
        {
            // Asks the connector each time, unlike IsOpen and IsSaved, which read local flags
            // only.
            return ic.isLoggedIn(details.GetName());
        }

        /// <summary>
        /// Is this connection currently open?
        /// </summary>
        /// <returns>True if the connection is open, otherwise false.</returns>
        public bool IsOpen()
        {
            // Reflects only the last Close or Delete made through this object.
            return details.IsOpened();
        }

        /// <summary>
        /// Is the session saved?
        /// </summary>
        /// <returns>True if the session is saved, otherwise false.</returns>
        public bool IsSaved()
        {
            return details.IsSaved();
        }

        /// <summary>
        /// Is the session valid?  If the session is invalid, then the Connector
        /// is unable to execute the requested operation since it will not be
        /// authenticated either properly or at all.
        /// </summary>
        /// <returns>True if valid, otherwise false.</returns>
        public bool IsSessionValid()
        {
            return ic.isSessionValid(details.GetName());
        }

        /// <summary>
        /// Save the session with the current name.
        /// </summary>
        /// <param name="saveCredentials">Whether or not
        /// to save the username and password.</param>
        /// <returns>The session name</returns>
        public string Save(bool saveCredentials = false)
        {
            this.Save(details.GetName(), saveCredentials);
            return details.GetName();
        }

        /// <summary>
        /// Save the session to the specified name.
        /// </summary>
        /// <param name="name">Name of the session to save</param>
        /// <param name="saveCredentials">Whether or not
        /// to save the username and password.</param>
        public void Save(string name, bool saveCredentials = false)
        {
            // The old name goes first so the connector can find the session; the local name
            // switches only after the call returns.
            ic.save(details.GetName(), name, saveCredentials);
            ConnectionFactory.ConnectionRenamed(this, name);
            details.SetName(name);
            details.SetSavedCredentials(saveCredentials);
            details.SetSaved(true);
            return;
        }

        /// <summary>
        /// Sets the workspace to use
        /// </summary>
        /// <param name="workspace">workspace to use for database connection</param>
        public void SetWorkspace(string workspace)
        {
            // The reply is checked for a connector error before any key is read, so a failure
            // surfaces as an exception rather than as a missing key.
            XmlRpcStruct result = ic.setWorkspace(details.GetName(), workspace);
            IpcExceptionUtils.CheckForException(result);
            // The workspace is recorded only when the connector echoes exactly the requested name.
            // A missing key or a different name leaves the previous workspace in place.
            if (result.ContainsKey(NEW_WORKSPACE))
            {
                string newWorkspace =
                    result[NEW_WORKSPACE].ToString();
                if (newWorkspace.Equals(workspace))
                {
                    details.SetWorkspace(newWorkspace);
                }
            }
            return;
        }


        /// <summary>
        /// Helper method supports equals comparison by comparing
        /// the Connections' details.
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>If this Connection is equal to the provided connection</returns>
        public override bool Equals(object obj)
        {
            bool equal = false;
            // Only the exact same runtime type can compare equal; a subclass instance never does.
            if (obj != null && obj.GetType().Equals(this.GetType()))
            {
                if (ReferenceEquals(this, obj))
                {
                    equal = true;
                }
                else
                {
                    ConnectionImpl toCompare = (ConnectionImpl)obj;
                    // Another instance falls through to a comparison of the connection details.
                    if (this.details.Equals(toCompare.details))
                    {
                        equal = true;
                    }
                }
            }

            return equal;
        }

        /// <summary>
        /// Returns a (model based) hashcode.
        /// </summary>
        /// <returns>The hash code of the connection details.</returns>
        public override int GetHashCode()
        {
            return details.GetHashCode();
        }
    }
}
