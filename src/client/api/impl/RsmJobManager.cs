using com.melmedex.ingress.client.api.ipc;

namespace com.melmedex.ingress.client.api.impl
{
	/// <summary>
	/// The job-manager side of a connection: its connection and the JobManager proxy of the local
	/// server.
	/// </summary>
	public class RsmJobManager
	{
		private Connection conn;
		private IJobManager ijm;

		public RsmJobManager(Connection conn)
		{
			this.conn = conn;
			this.ijm = ProcessManager.GetJobManager();
		}
	}
}
