using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using com.melmedex.ingress.client.api;
using com.melmedex.ingress.client.api.ipc;
using CookComputing.XmlRpc;
using Xunit;

namespace EkmClient.Tests
{
    /// <summary>
    /// The tests that need the server share one: HOME is a fresh temporary folder and JAVA_HOME
    /// is stubs/jre, so ProcessManager starts the server stand-in; it is stopped at the end.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public const string Host = "http://localhost:8080/ekm";

        public static readonly Dictionary<string, string> Passwords = new Dictionary<string, string>
        {
            { "admin", "admin-secret" }, { "alice", "alice-secret" }, { "bob", "bob-secret" }
        };

        public ServerFixture()
        {
            Home = Directory.CreateTempSubdirectory("ekm-tests").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Top = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(Top, "stubs", "jre")))
                Top = Path.GetDirectoryName(Top);
            JavaHome = Path.Combine(Top, "stubs", "jre");
            Environment.SetEnvironmentVariable("JAVA_HOME", JavaHome);
        }

        public string Home { get; }

        /// <summary>The project's folder.</summary>
        public string Top { get; }

        public string JavaHome { get; }

        public string DataDir
        {
            get { return Path.Combine(Home, ".ekm"); }
        }

        public string PortFile
        {
            get { return Path.Combine(DataDir, ".ekmIpcPort"); }
        }

        public static Connection Open(string user, string workspace = null)
        {
            return ConnectionFactory.Open(Host, user, Passwords[user], workspace);
        }

        /// <summary>Waits until the condition holds, for events that arrive on the event thread.</summary>
        public static bool Eventually(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(20))
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>Stops the server; should a failed test keep Shutdown from it, the server is asked directly.</summary>
        public void Dispose()
        {
            try
            {
                ConnectionFactory.Shutdown();
            }
            finally
            {
                if (File.Exists(PortFile))
                {
                    IServerHandler handler = XmlRpcProxyGen.Create<IServerHandler>();
                    handler.Url = "http://localhost:" + File.ReadAllText(PortFile);
                    handler.shutdown(handler.register());
                }
            }
        }
    }

    [CollectionDefinition("server", DisableParallelization = true)]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
