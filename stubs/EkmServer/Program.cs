// Stand-in for the local IPC server (the Java process com.melmedex.ingress.client.api.ipc.Server
// that ProcessManager starts, which in turn talks to the data-management server). It serves the
// XML-RPC methods that the EKM client calls, on loopback only, keeping everything in memory and
// computing each reply from what it was sent. Arguments as ProcessManager passes them:
// -l <log file> (its folder is the EKM data folder, where .ekmIpcPort is written) and
// -s <port> (0 for any free port); the others are ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CookComputing.XmlRpc;

namespace EkmServer
{
    /// <summary>An error that a service reports to the client as an error reply.</summary>
    public class Fail : Exception
    {
        public Fail(string message) : base(message)
        {
        }
    }

    public class UserSettings
    {
        public string name { get; set; }
        public string password { get; set; }
        public bool admin { get; set; }
        public string unitSystem { get; set; }
    }

    public class TypeSettings
    {
        public string name { get; set; }
        public string kind { get; set; }
    }

    public class Settings
    {
        public List<string> workspaces { get; set; }
        public List<UserSettings> users { get; set; }
        public List<TypeSettings> types { get; set; }
    }

    public static class Program
    {
        public static string DataDir;
        public static string LogFile;
        public static Settings Settings;

        /// <summary>Every service works under this one lock, but for waiting on events.</summary>
        public static readonly object Lock = new object();

        private static readonly Dictionary<string, object> services = new Dictionary<string, object>();
        private static readonly object logLock = new object();
        private static HttpListener listener;

        public static string PortFile
        {
            get { return Path.Combine(DataDir, ".ekmIpcPort"); }
        }

        public static int Main(string[] args)
        {
            int port = 0;
            LogFile = Path.Combine(Directory.GetCurrentDirectory(), "ekm-server.log");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "-l")
                    LogFile = Path.GetFullPath(args[i + 1]);
                else if (args[i] == "-s")
                    port = int.Parse(args[i + 1]);
            }
            DataDir = Path.GetDirectoryName(LogFile);
            Directory.CreateDirectory(DataDir);
            Settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
            foreach (object service in new object[] { new ServerHandler(), new EventManager(), new ConnectionFactory(),
                new Connection(), new DataManager(), new AdministrationManager() })
            {
                services[service.GetType().Name] = service;
            }

            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            File.WriteAllText(PortFile, port.ToString());
            Log("Listening on port " + port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Task.Run(() => Serve(context));
            }
        }

        public static void Log(string line)
        {
            lock (logLock)
            {
                File.AppendAllText(LogFile, DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
            }
        }

        /// <summary>Ends the process once the reply that asked for it has gone out.</summary>
        public static void Exit()
        {
            if (File.Exists(PortFile))
                File.Delete(PortFile);
            Task.Run(() =>
            {
                Thread.Sleep(500);
                Environment.Exit(0);
            });
        }

        public static XmlRpcStruct Struct(params object[] pairs)
        {
            XmlRpcStruct result = new XmlRpcStruct();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                result[pairs[i]] = pairs[i + 1];
            }
            return result;
        }

        private static void Serve(HttpListenerContext context)
        {
            string reply;
            try
            {
                string request = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                object[] args;
                string name = XmlRpcCodec.ParseCall(request, out args);
                reply = Call(name, args);
            }
            catch (Exception e)
            {
                Log("Bad request: " + e);
                reply = XmlRpcCodec.FormatFault(1, e.Message);
            }
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "text/xml";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                Log("Reply not sent: " + e.Message);
            }
        }

        /// <summary>
        /// Calls Service.method on the service of that name. A Fail becomes an error reply
        /// (errorMessage, longError) where the method answers a struct, and a fault otherwise.
        /// </summary>
        private static string Call(string name, object[] args)
        {
            string[] parts = name.Split('.');
            object service;
            MethodInfo method = parts.Length == 2 && services.TryGetValue(parts[0], out service)
                ? service.GetType().GetMethod(parts[1]) : null;
            if (method == null)
                return XmlRpcCodec.FormatFault(2, "No such method: " + name);
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length != args.Length)
                return XmlRpcCodec.FormatFault(3, name + " takes " + parameters.Length + " arguments");
            try
            {
                object[] values = parameters.Select((p, i) => XmlRpcCodec.ConvertTo(args[i], p.ParameterType)).ToArray();
                return XmlRpcCodec.FormatResponse(method.Invoke(services[parts[0]], values));
            }
            catch (TargetInvocationException e) when (e.InnerException is Fail)
            {
                Log(name + ": " + e.InnerException.Message);
                if (method.ReturnType == typeof(XmlRpcStruct))
                    return XmlRpcCodec.FormatResponse(Struct("errorMessage", e.InnerException.Message, "longError", name + ": " + e.InnerException.Message));
                return XmlRpcCodec.FormatFault(4, e.InnerException.Message);
            }
            catch (Exception e)
            {
                Exception cause = e.InnerException ?? e;
                Log(name + " failed: " + cause);
                return XmlRpcCodec.FormatFault(5, cause.Message);
            }
        }
    }
}
