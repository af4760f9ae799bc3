/*
 * Copies one ConnectorEvent from the server into a read-only TransferEvent for listeners, taking
 * every field in the constructor.
 */
using System;
using com.melmedex.ingress.connector.schema;

namespace com.melmedex.ingress.client.api
{
	/// <summary>
	/// What a TransferEventListener is handed: one event of a transfer as the server reported it.
	/// </summary>
	public class TransferEvent
	{
		public TransferEvent(ConnectorEvent connectorEvent)
		{
			TransferEventReason reason;
			// Matched by name; a server reason with no TransferEventReason of the same name
			// becomes UNDEFINED instead of throwing.
			Reason = Enum.TryParse(connectorEvent.reason.ToString(), out reason) ? reason : TransferEventReason.UNDEFINED;
			Source = connectorEvent.source;
			Progress = connectorEvent.progress;
			// Null when the event carries no error.
			ErrorMessage = connectorEvent.error != null ? connectorEvent.error.message : null;
			CacheId = connectorEvent.cacheid;
			LocalPath = connectorEvent.localPath;
			RemotePath = connectorEvent.remotePath;
			LastModified = connectorEvent.lastModified;
		}

		public TransferEventReason Reason { get; }

		public string Source { get; }

		public int? Progress { get; }

		public string ErrorMessage { get; }

		public string CacheId { get; }

		public string LocalPath { get; }

		public string RemotePath { get; }

		public DateTime? LastModified { get; }
	}
}
