using System;
using System.IO;
using log4net;

namespace com.melmedex.ingress.client.api.utils
{
    public static class LogFactory
    {
        public static ILog GetLogger(Type type)
        {
            return LogManager.GetLogger(type);
        }
    }

    public static class PathUtils
    {
        /// <summary>
        /// The user's EKM data folder: the local server's port file and log, ekm.properties and
        /// the saved connections.
        /// </summary>
        public static string GetEkmDataDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ekm");
        }

        /// <summary>The folder of the local server's jars, the classpath it is started with.</summary>
        public static string GetEkmLibDirectory()
        {
            return Path.Combine(AppContext.BaseDirectory, "lib");
        }

        public static bool IsWindows()
        {
            return OperatingSystem.IsWindows();
        }
    }
}
