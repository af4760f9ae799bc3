using System;

using Melmedex.Rsm.EkmPortal;
using System.Collections.ObjectModel;

using com.melmedex.ingress.client.api;


// ReSharper disable CheckNamespace
namespace com.melmedex.ingress.client.api.impl
{
	// A wrapper connection implementation for EKM connections
	internal class RsmConnection : ConnectionBase
	{
		// This is the actual connection
		private Connection conn = null;
		
		// Holds connection details in case the actual connection was not yet established
		private ConnectionDetails details = null;
		
		// Creates a RsmConnection object based on an <link>Connection</link>
		public RsmConnection(Connection conn) 
		{
			this.conn = conn;
			this.Name = conn.GetName();
			this.Uri = conn.GetLocation();
			this.UserName = conn.GetUsername();
			this.ActiveWorkspace = conn.GetWorkspace();
			this.HasCredentials = conn.HasSavedCredentials();
		}
		
		// Creates a RsmConnection object based on an <link>ConnectionDetails</link>
		public RsmConnection(ConnectionDetails connDetails) 
		{
			this.details = connDetails;
			this.Name = connDetails.GetName();
			this.Uri = connDetails.GetLocation();
			this.UserName = connDetails.GetUsername();
			this.ActiveWorkspace = connDetails.GetWorkspace();
			this.HasCredentials = connDetails.HasSavedCredentials();
		}
		
		// Returns the inner connection implementation.
		public Connection Connection
		{
			// Null for wrappers built from details until GetIsOpen finds a live connection.
			get {return this.conn;}
		}
		
		// Verify if the connection is established.
		protected override bool GetIsOpen()
		{
			// Once a live connection is known, the open state comes from it; else from the details.
			bool isOpen = false;
			if (details != null) 
			{
				if(conn == null) 
				{
					// Looks up a live connection by saved name once; on failure conn stays null
					// and is tried again on the next check.
					Connection live = ConnectionFactory.GetConnection(details.GetName());
					if(live != null) 
					{
						this.conn = live;
					}
				}
				isOpen = conn != null ? conn.IsOpen() : details.IsOpened();
			}
			else if (conn != null) 
			{
				isOpen = conn.IsOpen();
			}
			
			return isOpen;
		
		}

		// The workspace options retrieved during client login
		protected override ReadOnlyCollection<string> GetWorkspaces()
		{
			// From the details, or from the connection for wrappers built from one.
			return new ReadOnlyCollection<string>(details != null ? details.GetAvailableWorkspaces() : conn.GetWorkspaces());
		}
	}
}
