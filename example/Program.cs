/*
 * Runs one client through the API in a fixed order. It opens a connection, saves it by name,
 * closes it and loads it again, then creates a folder and a versioned model object through the
 * data manager. Next it uploads and downloads a temp file, waiting on the listener's signal after
 * each transfer, and queries administration through a second connection before opening a portal
 * connection. Both transfers share one listener and its AutoResetEvent: each ending event sets it
 * once and each WaitOne consumes that signal. ConnectionFactory is shut down last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using com.melmedex.ingress.client.api;
using com.melmedex.ingress.client.api.impl;
using com.melmedex.ingress.connector.model;
using Melmedex.Rsm.EkmPortal;
using Connection = com.melmedex.ingress.client.api.Connection;

namespace Example
{
    /// <summary>A caller's program: connections, repository, a transfer, administration and the portal plug-in.</summary>
    public static class Program
    {
        private const string Host = "http://localhost:8080/ekm";

        /// <summary>Prints the events of a transfer and tells when it has ended.</summary>
        private class PrintingListener : TransferEventListener
        {
            /// <summary>
            /// Set by any of the four ending events (completed, cached, failed, canceled); being an
            /// AutoResetEvent it releases one WaitOne and resets, so the same listener can serve
            /// the next transfer.
            /// </summary>
            public readonly AutoResetEvent Ended = new AutoResetEvent(false);

            public void TransferStarted(TransferEvent e) { Print(e); }
            public void TransferProgress(TransferEvent e) { Print(e); }
            public void FileDownloaded(TransferEvent e) { Print(e); }
            public void MetadataExtractionStarted(TransferEvent e) { Print(e); }
            public void MetadataExtractionEnded(TransferEvent e) { Print(e); }
            public void TransferCompleted(TransferEvent e) { Print(e); Ended.Set(); }
            public void TransferCached(TransferEvent e) { Print(e); Ended.Set(); }
            public void TransferFailed(TransferEvent e) { Print(e); Ended.Set(); }
            public void TransferCanceled(TransferEvent e) { Print(e); Ended.Set(); }

            private static void Print(TransferEvent e)
            {
                // Shows the remote path when the event has one and the source otherwise, and
                // appends a percentage only when Progress has a value, e.g. a progress of 40 adds
                // " 40%".
                Console.WriteLine("  event " + e.Reason + " " + (e.RemotePath ?? e.Source) + (e.Progress != null ? " " + e.Progress + "%" : ""));
            }
        }

        public static void Main()
        {
            Connection conn = ConnectionFactory.Open(Host, "alice", "alice-secret", "Engineering");
            Console.WriteLine("Opened " + conn.GetName() + " in " + conn.GetWorkspace() + ", workspaces: " + string.Join(", ", conn.GetWorkspaces()));
            // Saves under the name that Load uses below, passing true for saveCredentials.
            conn.Save("example", true);
            Console.WriteLine("Saved connections: " + string.Join(", ", ConnectionFactory.GetConnectionNames()));
            conn.Close();
            Connection loaded = ConnectionFactory.Load("example");
            Console.WriteLine("Loaded " + loaded.GetName() + " as " + loaded.GetUsername() + ", logged in: " + loaded.IsLoggedIn());

            DataManager data = loaded.GetDataManager();
            // The tick count gives each run a new folder name.
            ModelObject folder = data.CreateFolder("/My Data", "example-" + DateTime.Now.Ticks);
            ModelObject model = data.AddToVersionControl(data.CreateModelObject(folder.Path, "wing", "Simulation"));
            // Checkout feeds Checkin, and Checkin's result replaces model, so the status and
            // history calls use the returned object.
            model = data.Checkin(data.Checkout(model), "first change");
            Console.WriteLine("Created " + model.Path + ": " + model.GetCheckinStatus() + ", versions " + string.Join(", ", data.GetVersionHistory(model).Keys));

            string file = Path.Combine(Path.GetTempPath(), "ekm-example.txt");
            File.WriteAllText(file, "hello from the example");
            PrintingListener listener = new PrintingListener();
            Console.WriteLine("Upload:");
            // The returned cache id is kept for the GetCacheStatus call after the download.
            string cacheId = data.Upload(new List<string> { file }, folder.Path, listener, true);
            // Returns after an ending event or after 30 seconds, whichever comes first; the result
            // is not checked, so the program goes on to the download either way.
            listener.Ended.WaitOne(TimeSpan.FromSeconds(30));
            Console.WriteLine("Download:");
            string back = Path.Combine(Path.GetTempPath(), "ekm-example-download");
            // The remote path is the folder path plus the uploaded file's name, and the file is
            // read back from the local target directory under that same name.
            data.Download(new List<string> { folder.Path + "/ekm-example.txt" }, back, true, listener);
            listener.Ended.WaitOne(TimeSpan.FromSeconds(30));
            Console.WriteLine("Downloaded \"" + File.ReadAllText(Path.Combine(back, "ekm-example.txt")) + "\", cache status " + data.GetCacheStatus(cacheId).Status);

            // A second connection, opened without a workspace argument and used only for its
            // administration manager.
            AdministrationManager admin = ConnectionFactory.Open(Host, "admin", "admin-secret").GetAdministrationManager();
            Console.WriteLine("Server time " + admin.GetServerTime() + ", unit system " + admin.GetCurrentUnitSystem() + ", alice found: " + (admin.FindUser("alice") != null));

            PortalConnectionFactoryBase portal = new RsmConnectionFactory();
            // Names the connection "portal"; OpenExisting and ConnectionFactory.GetConnection
            // below look it up by that name.
            portal.Open(new Uri(Host), "bob", "bob-secret", "Default", "portal", false);
            IConnection existing = portal.OpenExisting("portal", false);
            Console.WriteLine("Portal opened " + existing.Name + ", names: " + string.Join(", ", portal.GetConnectionNames()));
            foreach (IConnection c in portal.GetConnections())
            {
                Console.WriteLine("  " + c.Name + ": " + c.Uri + " as " + c.UserName + " in " + c.ActiveWorkspace + ", open " + c.IsOpen
                    + ", workspaces " + string.Join("/", c.Workspaces));
            }
            Console.WriteLine("Job manager: " + ConnectionFactory.GetConnection("portal").GetRsmJobManager());

            // Called after every connection has been used.
            ConnectionFactory.Shutdown();
            Console.WriteLine("Server stopped");
        }
    }
}
