using CookComputing.XmlRpc;

namespace com.melmedex.ingress.client.api.ipc
{
	/// <summary>
	/// Job manager for Ingress
	/// </summary>
	[XmlRpcUrl("http://127.0.0.1:8080")]
	public interface IJobManager : IXmlRpcProxy
	{

		/// <summary>
		/// Aborts a submitted job.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///*  @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param>
		/// <param name="jobId">jobId is the jobId of the job</param>
		/// <returns>communication class having the operation result structure with response 0 for success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.AbortJob")]
		XmlRpcStruct AbortJob(string connName, string uniqueCallId, string jobSpaceId, string jobId);

		/// <summary>
		/// Cancels the call with given call id.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param>
		/// <returns>the communication class having the operation result with result response equal to "OK" in case of success and errorMessage/ longError for failure in case of failure</returns>
		[XmlRpcMethod("JobManager.CancelCall")]
		XmlRpcStruct CancelCall(string connName, string uniqueCallId);

		/// <summary>
		/// Completes the call with given uniqueCallId.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param>
		/// <returns>the communication class having the operation result with result response equal to "OK" in case of success and errorMessage/ longError for failure in case of failure</returns>
		[XmlRpcMethod("JobManager.CompleteCall")]
		XmlRpcStruct CompleteCall(string connName, string uniqueCallId);

		/// <summary>
		/// Creates a job space.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="jobSpaceId">jobSpaceId is the jobSpaceId of the job</param>
		/// <returns>the communication class having the operation result structure with response 0 for success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.CreateJobSpace")]
		XmlRpcStruct CreateJobSpace(string connName, string clientDirectory, string markerFileName, string jobName, string[] associatedUncPathsForClientDirectory);
		
		/// <summary>
		/// This takes the same parameters, in the same order, as CreateJobSpace. XML-RPC passes
		/// arguments by position and not by name, so the order here must match the server's
		/// "JobManager.CheckClientDirectoryVisibility" exactly. Renaming the C# method has no
		/// effect on the wire, but changing the attribute string does.
		/// </summary>
		[XmlRpcMethod("JobManager.CheckClientDirectoryVisibility")]
		XmlRpcStruct CheckClientDirectoryVisibility(string connName, string clientDirectory, string markerFileName, string jobName, string[] associatedUncPathsForClientDirectory);

		/// <summary>
		/// Downloads a file from a job space.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="jobSpaceId">the jobSpaceId of the job</param>
		/// <param name="sourceRelativeFilePath">sourceRelativeFilePath is the relative file path on the server for the uploaded file</param>
		/// <param name="destinationLocalFilePath">destinationLocalFilePath is the local file path where the file needs to be downloaded.</param>
		/// <returns>the communication class having the operation result structure with response 0 for success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.DownloadFile")]
		XmlRpcStruct DownloadFile(string connName, string jobSpaceId, string sourceRelativeFilePath, string destinationLocalFilePath);

		/// <summary>
		/// Finalizes a job.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param>
		/// <param name="jobId">jobId is the jobId of the job</param>
		/// <param name="finalizeData">is the JobFinilizeData </param>
		/// <returns>communication class having the operation result struct with response 0 for success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.FinalizeJob")]
		XmlRpcStruct FinalizeJob(string connName, string uniqueCallId, string jobSpaceId, string jobId, string finalizeData);

		/// <summary>
		/// Gets information about all jobs.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param>
		/// <returns>communication class having the operation result struct with response as RsmJobInformation in XML form and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.GetAllJobInformation")]
		XmlRpcStruct GetAllJobInformation(string connName);

		/// <summary>
		/// Gets all the cluster configurations.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <returns>communication class having the operation result with response as RsmClusterConfigurationInformation array and errorMessage/ longError in case of failure in communication </returns>
		[XmlRpcMethod("JobManager.GetClusterConfigurations")]
		XmlRpcStruct GetClusterConfigurations(string connName);

		/// <summary>
		/// Gets all the cluster configurations with user level information.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <returns>communication class having the operation result with response as RsmClusterConfigurationInformation array and errorMessage/ longError in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.GetClusterConfigurationsWithInformation")]
		XmlRpcStruct GetClusterConfigurationsWithInformation(string connName);

		/// <summary>
		/// Get all the available queues.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <returns>the communication class having the operation result structure with response as RsmQueueDefinition array in XML form and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.GetConfiguredQueues")]
		XmlRpcStruct GetConfiguredQueues(string connName);

		/// <summary>
		/// Gets job conclusion information for the given jobId.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param>
		/// <param name="jobId">jobId is the jobId of the job</param>
		/// <returns>the RsmJobConclusionInformation in XML form with all information about job conclusion in case of success and errorMessage/ longError for failure in case of failure </returns>
		[XmlRpcMethod("JobManager.GetJobConclusionInformation")]
		XmlRpcStruct GetJobConclusionInformation(string connName, string jobSpaceId, string jobId);

		/// <summary>
		/// Gets information about a job.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="jobId">the jobId of the job</param>
		/// <returns>RsmJobInformation XML that returns information about job including status and events in case of success and errorMessage/ longError for failure in case of failure </returns>
		[XmlRpcMethod("JobManager.GetJobInformation")]
		XmlRpcStruct GetJobInformation(string connName, string jobId);

		/// <summary>
		/// Fetches job logs from the job submission client of the given job.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param>
		/// <param name="jobId">jobId is the jobId of the job</param>
		/// <param name="getJobLogData">getJobLogData is the XML form of {@link RsmGetJobLogData} used to get job logs</param>
		/// <returns>the joblog inform in XML format in case of success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.GetJobLog")]
		XmlRpcStruct GetJobLog(string connName, string uniqueCallId, string jobSpaceId, string jobId, string getJobLogData);

		/// <summary>
		/// Gets information about all jobs.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param>
		///* @param data:data contains jobId in string encoded format</param>
		/// <returns>the communication class with response containing information about all jobs in XML form and errorMessage/ longError in case of failure in communication </returns>
		[XmlRpcMethod("JobManager.GetJobs")]
		XmlRpcStruct GetJobs(string connName, string data);

		/// <summary>
		/// Gets information about a job.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param>
		/// <param name="jobId">jobId is the jobId of the job</param>
		/// <returns>communication class having structure with response containing RsmJobInformation in XML format, errorMessage/ longError in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.GetJobStatus")]
		XmlRpcStruct GetJobStatus(string connName, string uniqueCallId, string jobSpaceId, string jobId);

		/// <summary>
		/// Get all the available queues of the given cluster.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="clusterConfiguration">clusterConfiguration is the name of the cluster configuration for which queues needs to be fetches</param>
		/// <returns>communication class having the operation result structure with response as RsmQueueDefinition array in XML form and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.GetQueues")]
		XmlRpcStruct GetQueues(string connName, string clusterConfiguration);

		/// <summary>
		/// Retrieves rsmVersion that is used at the server
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <returns>communication class having the operation result struct with response as version string and errorMessage/ longError for failure in case of failure in communication </returns>
		[XmlRpcMethod("JobManager.GetRsmVersion")]
		XmlRpcStruct GetRsmVersion(string connName);

		
		/// <summary>
		/// Inquires for the job by providing the job type parameter.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="uniqueCallId">unique id to be passed for multiple call on same proxy</param>
		/// <param name="jobId">jobId is the jobId of the job</param>
		/// <param name="inquireData">the inquiry data</param>
		/// <returns>communication class having the result which is null in success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.InquireJobByName")]
		XmlRpcStruct InquireJobByName(string connName, string uniqueCallId, string jobSpaceId, string jobId, string inquireData);

		/// <summary>
		/// Inquires for the job by given client handle
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="uniqueCallId">unique id to be passed for multiple call on same proxy</param>
		/// <param name="jobId">jobId is the jobId of the job</param>
		/// <param name="inquireData">the inquiry data</param>
		/// <returns>communication class having the result which is null in success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.InquireJobByTag")]
		XmlRpcStruct InquireJobByTag(string connName, string uniqueCallId, string jobSpaceId, string jobId, string inquireData);

		
		/// <summary>
		/// Interrupt the job with given jobId
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param> 
		/// <param name="jobId">jobId is the jobId of the job</param>
		/// <returns>communication class having the operation result structure result as 0 for success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.InterruptJob")]
		XmlRpcStruct InterruptJob(string connName, string uniqueCallId, string jobSpaceId, string jobId);

		/// <summary>
		/// performs diagnostic operation such as TestCommand, GetRsmJobInformationLines, ApiExampleCompleted, ApiExampleInterrupted.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="uniqueCallId">unique id to be passed for multiple call on same proxy</param>
		/// <param name="diagnosticOperationType">diagnosticOperationType is a string containing enum type of the diagnostic operation to perform</param>
		/// <param name="diagnosticOperationData">additional information needed to perform the diagnostic operation.</param>
		/// <returns>communication class with response as xml object of PerformDiagnosticOperationResult in XML form in case of success and errorMessage/ longError for failure in communication </returns>
		[XmlRpcMethod("JobManager.PerformDiagnosticOperation")]
		XmlRpcStruct PerformDiagnosticOperation(string connName, string uniqueCallId, string diagnosticOperationType, string diagnosticOperationData);
		
		/// <summary>
		/// OPtimized version of GetAllJobInformation.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param> 
		/// <param name="jobIdList">jobIdList is the array of jobId of the jobs</param>
		/// <param name="shallowQuery">the shallow query</param>
		/// <returns>communication class having the operation result struct with response as xml string of RsmGetJobStatusesResult in case of success and errorMessage/ longError for failure in case of failure in communication</returns>
	    [XmlRpcMethod("JobManager.GetJobStatuses")]
		XmlRpcStruct GetJobStatuses(string connName, string uniqueCallId, string jobIdList, bool shallowQuery);

	    /// <summary>
	    /// The server receives arguments by position under "JobManager.AddLogMessages", so msgType
	    /// and messageList must keep this order and these types. messageList travels as a single
	    /// string, not an array.
	    /// </summary>
	    [XmlRpcMethod("JobManager.AddLogMessages")]
		XmlRpcStruct AddLogMessages(string connName, string jobSpaceId, string jobId, int msgType, string messageList);

		/// <summary>
		/// Completes release.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param> 
		/// <param name="jobId">jobId is the jobId of the job</param> 
		/// <param name="releaseData">is the SurrenderResourcesData</param>
		/// <returns>communication class having the operation result with result response equal to "OK" in case of success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.ReleaseJob")]
		XmlRpcStruct ReleaseJob(string connName, string uniqueCallId, string jobSpaceId, string jobId, string releaseData);
		
		/// <summary>
		/// Creates a job object.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="jobSpaceId">jobSpaceId is the jobSpaceId of the job</param>
		/// <param name="rsmSubmitData">rsmSubmitData is an internal object consisting of complete information of job parameters, input files, output files, queues, clusters, etc</param>
		/// <returns>communication class having the operation result having (isPersistent flag as true) as structure result as 0 for success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.CreateJob")]
		XmlRpcStruct CreateJob(string connName, string jobSpaceId, string rsmSubmitData);

		/// <summary> 
		/// Submits the job.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		///* @param uniqueCallId: unique id to be passed for multiple call on same proxy APIjobSpaceId is the jobSpaceId of the job, jobId is the jobId of the job
		///* jobSpaceId is the jobSpaceId of the job</param> 
		/// <param name="rsmPersistedJobId">the persisted jobId of the job</param> 
		/// <param name="rsmSubmitData">rsmSubmitData is an internal object consisting of complete information of job parameters, input files, output files, queues, clusters, etc</param>
		/// <param name="jobType">the job type enumeration in string</param>
		/// <param name="solverTranscriptFileSearchPatterns"> rsmSolverTranscriptFileSearchPatterns is a string array containing the name(s) of the solver transcript file(s) (e.g. "*.log", "solver.trn")</param>
		/// <param name="cores">jobNumCores is the number of cores</param>
		/// <param name="queueName">queueName is the name of the queue on which the jobs needs to be submitted</param>
		/// <returns>communication class having the operation submit result as structure with jobId</returns>
		[XmlRpcMethod("JobManager.SubmitJob")]
		XmlRpcStruct SubmitJob(string connName, string uniqueCallId, string jobSpaceId, string rsmPersistedJobId, string rsmSubmitData, string jobType, string[] solverTranscriptFileSearchPatterns, int cores, string queueName);

		/// <summary>
		/// Uploads the file to a job space.
		/// </summary>
		/// <param name="connName">Name of the connection</param>
		/// <param name="jobSpaceId">the jobSpaceId of the job</param>
		/// <param name="sourceLocalFilePath">sourceLocalFilePath is the local file path on the client machine</param>
		/// <param name="destionationRelativeFilePath">destionationRelativeFilePath is the relative file path where the file needs to be uploaded on the server</param>
		/// <returns>communication class having the operation result structure with response 0 for success and errorMessage/ longError for failure in case of failure in communication</returns>
		[XmlRpcMethod("JobManager.UploadFile")]
		XmlRpcStruct UploadFile(string connName, string jobSpaceId, string sourceLocalFilePath, string destionationRelativeFilePath);
	}
}
