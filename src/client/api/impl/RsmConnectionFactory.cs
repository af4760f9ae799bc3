using System;
using System.Collections.Generic;
using Melmedex.Rsm.EkmPortal;
using System.Collections.ObjectModel;

using com.melmedex.ingress.client.api;

// 
//  [EKMGenericFile file="com/melmedex/ingress/client/api/impl/RsmConnectionFactory.cs"]
//  ==================================================================
//  Description:
//    Implementation of the <link>IConnectionFactory</link> interface.
//    Used to open new or existing EKM connections.
// 
//  [/EKMGenericFile]

// ReSharper disable CheckNamespace
namespace com.melmedex.ingress.client.api.impl
{
	public class RsmConnectionFactory: PortalConnectionFactoryBase
	{
		// Creates a new connection using user provided parameters
		public override IConnection Open(Uri uri, string userName, string password, string workspace, string connectionName, bool closeExisting)
		{
			Connection conn = ConnectionFactory.Open(uri.ToString(), userName, password, workspace, closeExisting);
			// The new connection is saved under the given name before wrapping, so it appears in
			// later name listings.
			conn.Save(connectionName, true);
			return new RsmConnection(conn);
		}

		// Re-opens an existing connection based on its name provided by the user
		public override IConnection OpenExisting(string existingConnectionName, bool closeExisting)
		{
			// Loads a saved connection by name; closeExisting is passed through unchanged.
			Connection conn = ConnectionFactory.Load(existingConnectionName, closeExisting);
			return new RsmConnection(conn);
		}

		// Reads the available connections persisted on the local machine
		public override ReadOnlyCollection<string> GetConnectionNames()
		{
			return new ReadOnlyCollection<string>(ConnectionFactory.GetConnectionNames());
		}
		
		// Reads the available connections persisted on the local machine and their details
		public override ReadOnlyCollection<IConnection> GetConnections()
		{
			List<IConnection> connList = new List<IConnection>();
			// Only the values of the factory's map are wrapped, so each entry becomes a
			// details-based wrapper that opens lazily.
			foreach (var conn in ConnectionFactory.GetConnections())
			{
				connList.Add(new RsmConnection(conn.Value));
			}
			// Returned read-only, so callers cannot change the list of wrappers.
			return new ReadOnlyCollection<IConnection>(connList);
		}
	}
}
