/*
 * Runs a local Java XML-RPC server as a child process, or finds one already running, and hands out
 * proxies for its services. The service getters each go through GetSingleton, which lazily builds
 * the shared instance and starts its event thread. That first connect either reads the port from a
 * file in the data directory, or launches the server and waits for it to write that file, and then
 * registers once to get a client id. Proxies are then pointed at localhost on that port.
 * StopServer sends a shutdown carrying the client id, waits for a process it launched, and
 * discards the instance so the next call starts over.
 */
using CookComputing.XmlRpc;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using com.melmedex.ingress.client.api.utils;
using com.melmedex.ingress.connector.model;
using log4net;

namespace com.melmedex.ingress.client.api.ipc
{
    public class ProcessManager
    {
        /// <summary>
        /// ConfigureProxy appends the port to this base when one is known.
        /// </summary>
        private const string SERVER_HOST = "http://localhost";
        /// <summary>
        /// The server reports its port through this file in the data directory, and the file's
        /// presence is taken as a sign that a server is running.
        /// </summary>
        private const string PORT_FILE_NAME = ".ekmIpcPort";

        /// <summary>
        /// StopServer sets this to null, so the next call builds a fresh instance that reconnects,
        /// registers again and starts a new event thread.
        /// </summary>
        private static ProcessManager singleton;
        private ILog log;
        /// <summary>
        /// This is set only when this process launched the server and is null when the server was
        /// found through the port file, which changes what IsServerStarted and Shutdown do.
        /// </summary>
        private Process serverProcess;
        private string xmlRpcPort;
        private EventThread eventHandler;
        /// <summary>
        /// It is obtained from register() on the first connect and sent with shutdown.
        /// </summary>
        private string clientId;
        /// <summary>
        /// Each listener maps to one polling thread, and every access locks the dictionary itself.
        /// </summary>
        private Dictionary<TransferEventListener, EventThread> transferEventListeners = new Dictionary<TransferEventListener, EventThread>();

        private ProcessManager()
        {
            log = LogFactory.GetLogger(typeof(ProcessManager));
        }

        /// <summary>
        /// Starts a new polling thread for the listener and returns that thread's id. If the
        /// listener already had a thread, that entry is removed and its polling thread joined under
        /// the lock before the new one is stored.
        /// </summary>
        internal static string AddTransferEventListener(TransferEventListener l)
        {
            ProcessManager pm = GetSingleton();
            // There is no explicit connect here, because GetSingleton has connected at least once
            // when it started the event handler.
            IEventManager iEventManager = XmlRpcProxyGen.Create<IEventManager>();
            ConfigureProxy((IXmlRpcProxy)iEventManager);
            EventThread et = new EventThread(iEventManager, l);
            et.Start();
            pm.log.Debug("Transfer event thread started");
            lock (pm.transferEventListeners)
            {
                if (pm.transferEventListeners.ContainsKey(l))
                {
                    EventThread current = pm.transferEventListeners[l];
                    pm.transferEventListeners.Remove(l);
                    current.pollingThread.Join();
                }
                pm.transferEventListeners.Add(l, et);
            }
            return et.GetId();
        }

        /// <summary>
        /// The getters below all follow one pattern: make sure the singleton exists and is
        /// connected, then build a new proxy for the interface aimed at the current port. Each call
        /// reconnects, and when the port file exists that means rereading it after a one-second
        /// wait.
        /// </summary>
        internal static IAdministrationManager GetAdministrationManager()
        {
            GetSingleton().ConnectToServer();
            IAdministrationManager administrationManager = XmlRpcProxyGen.Create<IAdministrationManager>();
            ConfigureProxy((IXmlRpcProxy)administrationManager);
            return administrationManager;
        }


        internal static IConnection GetConnection()
        {
            GetSingleton().ConnectToServer();
            IConnection iConnection = XmlRpcProxyGen.Create<IConnection>();
            ConfigureProxy((IXmlRpcProxy)iConnection);
            return iConnection;
        }

        internal static IConnectionFactory GetConnectionFactory()
        {
            GetSingleton().ConnectToServer();
            IConnectionFactory iConnectionFactory = XmlRpcProxyGen.Create<IConnectionFactory>();
            ConfigureProxy((IXmlRpcProxy)iConnectionFactory);
            return iConnectionFactory;
        }

        internal static IDataManager GetDataManager()
        {
            GetSingleton().ConnectToServer();
            IDataManager iDataManager = XmlRpcProxyGen.Create<IDataManager>();
            ConfigureProxy((IXmlRpcProxy)iDataManager);
            return iDataManager;
        }

        internal static IEventManager GetEventManager()
        {
            GetSingleton().ConnectToServer();
            IEventManager result = XmlRpcProxyGen.Create<IEventManager>();
            ConfigureProxy((IXmlRpcProxy)result);
            return result;
        }

        internal static IJobManager GetJobManager()
        {
            GetSingleton().ConnectToServer();
            IJobManager jobManager = XmlRpcProxyGen.Create<IJobManager>();
            ConfigureProxy((IXmlRpcProxy)jobManager);
            return jobManager;
        }

        /// <summary>
        /// When this process launched the server, it asks the process object whether it has exited.
        /// Otherwise the port file must exist and the server must answer ping, and any error from
        /// ping counts as not started.
        /// </summary>
        internal static bool IsServerStarted()
        {
            bool serverStarted = false;
            try
            {
                if (singleton != null && singleton.serverProcess != null)
                {
                    serverStarted = !singleton.serverProcess.HasExited;
                }
                else
                {
                    serverStarted = PortFileExists();
                    if (serverStarted)
                    {
                        // Reading the file sleeps for a second first, so this check takes at least
                        // that long.
                        string port = ReadPortFile();
                        IServerHandler serverHandler = XmlRpcProxyGen.Create<IServerHandler>();
                        ConfigureProxy((IXmlRpcProxy)serverHandler, port);
                        try
                        {
                            serverStarted = serverHandler.ping();
                        }
                        catch
                        {
                            serverStarted = false;
                        }
                    }
                }
            }
            catch (InvalidOperationException)
            {
            }

            return serverStarted;
        }

        /// <summary>
        /// This only drops the map entry; nothing here stops or joins the listener's thread.
        /// </summary>
        internal static void RemoveTransferEventListener(TransferEventListener l)
        {
            ProcessManager pm = GetSingleton();
            lock (pm.transferEventListeners)
            {
                if (pm.transferEventListeners.ContainsKey(l))
                {
                    pm.transferEventListeners.Remove(l);
                }
                pm.log.Debug("Transfer event listener removed");
            }
        }

        /// <summary>
        /// Returns true when no server is found. Otherwise it returns Shutdown's result, and the
        /// singleton is discarded whether or not the shutdown succeeded.
        /// </summary>
        internal static bool StopServer()
        {
            bool success = true;
            if (IsServerStarted())
            {
                success = GetSingleton().Shutdown();
                singleton = null;
            }
            return success;
        }
        
        /// <summary>
        /// This dereferences the static singleton, so the singleton must exist first. A null or
        /// empty port gives the bare host URL with no port.
        /// </summary>
        internal static void ConfigureProxy(IXmlRpcProxy proxy)
        {
            if (singleton.xmlRpcPort != null && singleton.xmlRpcPort.Length > 0)
            {
                ConfigureProxy(proxy, singleton.xmlRpcPort);
            }
            else
            {
                ConfigureProxy(proxy, null);
            }
        }

        internal static void ConfigureProxy(IXmlRpcProxy proxy, string port)
        {
            proxy.Url = SERVER_HOST;
            if (port != null)
                proxy.Url += ":" + port;
            proxy.Timeout = Int32.MaxValue;
        }

        /// <summary>
        /// Registers only once per singleton. If registration with a server found through the port
        /// file fails, the file is treated as stale, deleted and the connection retried, which
        /// starts a new server. If a server started here fails to register, the error is thrown.
        /// </summary>
        private void ConnectToServer()
        {
            bool portFileFound = PortFileExists();
            if (!portFileFound)
            {
                StartXmlRpcServer();
            }
            else
            {
                // The port is read again on every connect, so a server restarted on another port
                // is picked up.
                xmlRpcPort = ReadPortFile();
                log.Debug("XML-RPC server running on port: " + xmlRpcPort);
            }

            // Registration happens once per instance; later connects only refresh the port.
            if (clientId == null)
            {
                try
                {
                    IServerHandler serverHandler = XmlRpcProxyGen.Create<IServerHandler>();
                    ConfigureProxy((IXmlRpcProxy)serverHandler);
                    clientId = serverHandler.register();
                }
                catch (WebException e)
                {
                    log.Warn("Error connecting to XML-RPC server", e);
                    if (!portFileFound)
                        throw;
                    DeletePortFile();
                    // After the delete, the retry finds no file and launches a server, so the
                    // recursion goes at most one level deeper.
                    ConnectToServer();
                }
            }
        }

        /// <summary>
        /// On Windows, with lib directory C:\lib, this yields -classpath "C:\lib\*"; other systems
        /// get no quotes. The trailing * is Java's wildcard for every jar in that directory.
        /// </summary>
        private string ConstructClasspath()
        {
            string classpath = "-classpath ";
            if (PathUtils.IsWindows())
            {
                classpath += "\"";
            }
            classpath += PathUtils.GetEkmLibDirectory()
                + Path.DirectorySeparatorChar + "*";
            if (PathUtils.IsWindows())
            {
                classpath += "\"";
            }
            return classpath;
        }

        /// <summary>
        /// Prefers the runtime bundled under the install root named by an environment variable. It
        /// falls back to JAVA_HOME when that variable is unset or Path.Combine throws, and it
        /// throws when neither gives a path.
        /// </summary>
        private string GetJava(bool debug)
        {
            string awpRoot = System.Environment.GetEnvironmentVariable("AWP_ROOT182");
            String java_home = null;
            
            if (awpRoot != null)
            {
                // Use the bundled JRE of the installation
                try
                {
                    java_home = Path.Combine(awpRoot, "EKM/programs/jre1.8.0_131");
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.ToString());
                    
                    // JAVA_HOME related JDK                    
                    java_home = System.Environment.GetEnvironmentVariable("JAVA_HOME");
                }
            }
            else {
                // JAVA_HOME related JDK
                java_home = System.Environment.GetEnvironmentVariable("JAVA_HOME");
            }
            
            if (java_home != null)
            {
                // On Windows, debug mode picks java.exe, which keeps a console, and normal mode
                // picks javaw.exe, which runs without one. Other systems use the bare java binary.
                java_home = Path.Combine(java_home, "bin/java");
                if (PathUtils.IsWindows())
                {
                    java_home += debug ? ".exe" : "w.exe";
                }
            }
            else {
                throw new EkmException("XML-RPC: Cannot find java executable"); 
            }
            
            return java_home;
        }

        /// <summary>
        /// Starting the event handler also connects, so the first call to any method that goes
        /// through here may launch the server process.
        /// </summary>
        private static ProcessManager GetSingleton()
        {
            if (singleton == null)
            {
                singleton = new ProcessManager();
            }
            if (singleton.eventHandler == null)
            {
                singleton.StartEventHandler();
            }

            return singleton;
        }

        private void DeletePortFile()
        {
            string ekmDataDir = PathUtils.GetEkmDataDir();
            string portFilePath = Path.Combine(ekmDataDir, PORT_FILE_NAME);
            if (File.Exists(portFilePath))
                File.Delete(portFilePath);
        }

        private static bool PortFileExists()
        {
            string ekmDataDir = PathUtils.GetEkmDataDir();
            string portFilePath = Path.Combine(ekmDataDir, PORT_FILE_NAME);
            return File.Exists(portFilePath);
        }

        /// <summary>
        /// Polls once a second, sleeping before the first check even when the file already exists.
        /// The count starts at 0 and the loop runs while count &lt;= 30, so it gives up after 31
        /// checks (about 31 seconds) and throws FileNotFoundException. The whole file text is
        /// returned as the port.
        /// </summary>
        private static string ReadPortFile()
        {
            string ekmDataDir = PathUtils.GetEkmDataDir();
            string portFilePath = Path.Combine(ekmDataDir, PORT_FILE_NAME);
            bool fileExists;
            int count = 0;
            do
            {
                Thread.Sleep(1000);
                count++;
                fileExists = File.Exists(portFilePath);
            } while (!fileExists && count <= 30);
            
            if (!fileExists)
                throw new FileNotFoundException("EKM client API port file not found", portFilePath);
            
            return File.ReadAllText(portFilePath);
        }

        /// <summary>
        /// The connect has to come first, because ConfigureProxy needs the port that
        /// ConnectToServer stores. This thread is built without a listener, unlike those in
        /// AddTransferEventListener.
        /// </summary>
        private void StartEventHandler()
        {
            ConnectToServer();
            IEventManager eventManager = XmlRpcProxyGen.Create<IEventManager>();
            ConfigureProxy((IXmlRpcProxy)eventManager);
            eventHandler = new EventThread(eventManager);
            eventHandler.Start();
        }

        private void StartXmlRpcServer()
        {
            // Debug mode depends only on the variable being present, not on its value. A monitor
            // port that is not a number makes Convert.ToInt32 throw. When the variable is unset, 0
            // is passed with -s and -t is left out.
            bool debug = Environment.GetEnvironmentVariable("EKM_DEBUG") != null;
            string monPortString = Environment.GetEnvironmentVariable("EKM_TCP_MON_PORT");
            int monPort = monPortString != null ? Convert.ToInt32(monPortString) : 0;
            bool tryMonPort = monPortString != null;

            string java = GetJava(debug);
            string classpath = ConstructClasspath();
            serverProcess = new Process();

            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = java;
            // Standard error is redirected only outside debug mode, because redirection needs
            // UseShellExecute set to false.
            psi.RedirectStandardError = !debug;
            psi.UseShellExecute = debug;
            psi.Arguments = classpath;
            psi.Arguments += " -Xmx1024M";

            int logLevel = 3;

            if (debug)
            {
                log.Debug("Starting XML-RPC server in debug mode");
                psi.Arguments += " -Xdebug -Xrunjdwp:transport=dt_socket,server=y,suspend=n,address=33284";
                logLevel = 4;
            }

            string logFile = PathUtils.GetEkmDataDir();
            logFile += "/java-xml-rpc.log";
            // Example for non-debug mode with no monitor port: classpath, -Xmx1024M, the server
            // main class, -v 3, -l with the quoted log path in the data directory, then -s 0.
            psi.Arguments += " com.melmedex.ingress.client.api.ipc.Server -v " + logLevel;
            psi.Arguments += " -l \"" + logFile + "\"";
            psi.Arguments += " -s " + monPort;
            if (tryMonPort)
                psi.Arguments += " -t";
            log.Debug("Executable: " + psi.FileName);
            log.Debug("Command line arguments: " + psi.Arguments);

            serverProcess.StartInfo = psi;

            bool success = serverProcess.Start();
            if (success)
            {
                // This only catches a process that died before this check. A later crash shows up
                // as the port file never appearing.
                if (serverProcess.HasExited)
                {
                    string errorOut = serverProcess.StandardError.ReadToEnd();
                    Console.WriteLine("Process start error:");
                    Console.WriteLine(errorOut);
                    throw new EkmException("XML-RPC: Process exited immediately after start");
                }
                else
                {
                    // Drained in the background, so a full pipe never blocks the server.
                    if (psi.RedirectStandardError)
                        serverProcess.BeginErrorReadLine();
                    // Blocks until the new server writes the port file, for up to about 31
                    // seconds.
                    xmlRpcPort = ReadPortFile();
                    log.Info("XML-RPC server started on port: " + xmlRpcPort);
                }
            }
            else
            {
                throw new EkmException("XML-RPC: process failed to start");
            }
        }

        /// <summary>
        /// HasExited throws InvalidOperationException when no process is associated, and that case
        /// is reported as not started.
        /// </summary>
        internal Boolean IsProcessStarted() {
            try
            {
                return (serverProcess != null) && !serverProcess.HasExited;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the server accepts the shutdown and this process owns the server
        /// process, after waiting for it to exit. An accepted shutdown of a server launched
        /// elsewhere still returns false, and any exception is logged and gives false.
        /// </summary>
        private bool Shutdown()
        {
            
            bool success = false;
            IServerHandler serverHandler = XmlRpcProxyGen.Create<IServerHandler>();
            ConfigureProxy((IXmlRpcProxy)serverHandler);
            try
            {

                log.Debug("Sending shutdown request to XML-RPC server");
                if (serverHandler.shutdown(clientId))
                {
                    clientId = null;
                    log.Debug("Shutdown request sent to XML-RPC server");
                    if (serverProcess != null)
                    {
                        WaitForProcessExit();
                        success = true;
                    }
                    else
                    {
                        log.Info("Server process not started by this process");
                    }
                }
                else
                {
                    log.Warn("XML-RPC server rejected shutdown request");
                }

                
            }
            catch (Exception e)
            {
                log.Error("Exception shutting down XML-RPC process", e);
            }

            return success;
        }

        /// <summary>
        /// Polls once a second and stops after 30 seconds. The process reference is dropped either
        /// way, so IsProcessStarted reports false afterwards even if the process is still running.
        /// </summary>
        private void WaitForProcessExit()
        {
            int waitedTime = 0;
            log.Debug("Waiting on process exit");
            while (IsProcessStarted())
            {
                Thread.Sleep(1000);
                waitedTime += 1000;
                if (waitedTime >= 30000)
                {
                    log.Debug("Waiting on process exit exceeded 30 seconds");
                    break;
                }

            }
            log.Debug("XML-RPC server process terminated");
            serverProcess = null;
        }

        /// <summary>
        /// The singleton must already exist, since this dereferences it directly.
        /// </summary>
        internal static void ServerTerminated()
        {
            singleton.WaitForProcessExit();
        }
    }
}
