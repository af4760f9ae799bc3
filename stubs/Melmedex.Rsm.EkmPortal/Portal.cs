// Stand-in for the job-manager portal host that loads RsmConnectionFactory as a plug-in. The real
// host is a separate program; this holds only the members that RsmConnection and
// RsmConnectionFactory set, read or override, so that the plug-in can be built and run here.
using System;
using System.Collections.ObjectModel;

namespace Melmedex.Rsm.EkmPortal
{
    /// <summary>A connection as the portal host reads it.</summary>
    public interface IConnection
    {
        string Name { get; }

        Uri Uri { get; }

        string UserName { get; }

        string ActiveWorkspace { get; }

        bool HasCredentials { get; }

        bool IsOpen { get; }

        ReadOnlyCollection<string> Workspaces { get; }
    }

    /// <summary>Base of the plug-in's connections: the host reads the properties, the plug-in sets them.</summary>
    public abstract class ConnectionBase : IConnection
    {
        public string Name { get; protected set; }

        public Uri Uri { get; protected set; }

        public string UserName { get; protected set; }

        public string ActiveWorkspace { get; protected set; }

        public bool HasCredentials { get; protected set; }

        public bool IsOpen
        {
            get { return GetIsOpen(); }
        }

        public ReadOnlyCollection<string> Workspaces
        {
            get { return GetWorkspaces(); }
        }

        protected abstract bool GetIsOpen();

        protected abstract ReadOnlyCollection<string> GetWorkspaces();
    }

    /// <summary>Base of the plug-in's connection factory, which the host creates and calls.</summary>
    public abstract class PortalConnectionFactoryBase
    {
        public abstract IConnection Open(Uri uri, string userName, string password, string workspace, string connectionName, bool closeExisting);

        public abstract IConnection OpenExisting(string existingConnectionName, bool closeExisting);

        public abstract ReadOnlyCollection<string> GetConnectionNames();

        public abstract ReadOnlyCollection<IConnection> GetConnections();
    }
}
