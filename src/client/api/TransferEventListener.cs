namespace com.melmedex.ingress.client.api
{
	/// <summary>
	/// Handler for Data transfers and Metadata extraction processes and their associated events.
	/// </summary>
	public interface TransferEventListener
	{
		/// <summary>
		/// The method is called when a transfer process starts.
		/// </summary>
		/// <param name="eventObj">The event</param>
		void TransferStarted(TransferEvent eventObj);
		/// <summary>
		/// The method is called when a transfer process ended succesfully.
		/// </summary>
		/// <param name="eventObj">The event</param>
		void TransferCompleted(TransferEvent eventObj);
		/// <summary>
		/// The method is called when a transfer process ended succesfully without need to convert results.
		/// </summary>
		/// <param name="eventObj">The event</param>
		void TransferCached(TransferEvent eventObj);
		/// <summary>
		/// The method is called when a transfer process ended with an error.
		/// </summary>
		/// <param name="eventObj">The event</param>
		void TransferFailed(TransferEvent eventObj);
		/// <summary>
		/// The method is called when a transfer process is on progress.
		/// </summary>
		/// <param name="eventObj">The event</param>
		void TransferProgress(TransferEvent eventObj);
		/// <summary>
		/// The method is called when a transfer process have been aborted by the user.
		/// </summary>
		/// <param name="eventObj">The event</param>
		void TransferCanceled(TransferEvent eventObj);
		/// <summary>
		/// The method is called when a metadata extraction process starts.
		/// </summary>
		/// <param name="eventObj">The event</param>
		void MetadataExtractionStarted(TransferEvent eventObj);
		/// <summary>
		/// The method is called when a metadata extraction process ends.
		/// </summary>
		/// <param name="eventObj">The event</param>
		void MetadataExtractionEnded(TransferEvent eventObj);
		/// <summary>
		/// The method is called when a file have been downloaded by a Data Exponse process.
		/// </summary>
		/// <param name="eventObj">The event</param>
		void FileDownloaded(TransferEvent eventObj);
	}

	/// <summary>
	/// The <code>TransferEvent</code> reasons.
	/// </summary>
	public enum TransferEventReason
	{
		/// <summary>
		/// Values carry no explicit numbers, so each takes its position in the list starting from
		/// 0. Inserting or reordering members shifts every later value, which matters wherever a
		/// reason is stored or exchanged as an integer rather than by name. UNDEFINED stays last so
		/// the named reasons keep their positions. Each of the nine named reasons lines up with one
		/// callback on TransferEventListener.
		/// </summary>
		CACHED,
		COMPLETED,
		ERROR,
		PROGRESS,
		STARTED,
		TERMINATED,
		METADATA_EXTRACTION_ENDED,
		METADATA_EXTRACTION_STARTED,
		FILE_DOWNLOADED,
		UNDEFINED
	}
}
