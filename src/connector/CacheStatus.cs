/*
 * Holds a cache job's status in settable properties, next to string key constants for each
 * property and integer codes for Status.
 */
namespace com.melmedex.ingress.connector
{
    /// <summary>
    /// 	Holds information about the current status of a cache job.
    /// @category public
    /// </summary>
    public class CacheStatus
    {
        public string Description { get; set; }

        /// <summary>
        /// A plain int with no range check; the COMPLETED, FAILED, ACTIVE and NOT_FOUND constants
        /// below give its codes.
        /// </summary>
        public int Status { get; set; }

        public string Error { get; set; }

        public int PercentComplete { get; set; }

        public System.DateTime EndTime { get; set; }

        public System.DateTime StartTime { get; set; }

        public string TaskName { get; set; }

        public const string DESCRIPTION = "description";

        public const string END_TIME = "endTime";

        public const string ERROR = "error";

        public const string PCT_COMPLETE = "percentComplete";

        public const string START_TIME = "startTime";

        public const string STATUS = "status";

        /// <summary>
        /// All lowercase, unlike the camel-case keys such as "endTime" or "percentComplete".
        /// </summary>
        public const string TASKNAME = "taskname";

        public const int COMPLETED = 0;

        public const int FAILED = 1;

        public const int ACTIVE = 2;

        /// <summary>
        /// The only negative code; the others run from 0 to 2.
        /// </summary>
        public const int NOT_FOUND = -1;
    }

}
