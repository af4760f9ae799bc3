/*
 * Drives ConnectionFactory and Connection end to end against the local server process: starting
 * it, reusing it through its port file, stopping it, and reporting a server that is noisy or never
 * answers. Other tests open sessions by password, token and user archive id, and save, list, load,
 * rename and delete connections. One checks that names and details still come from files when no
 * server runs. Many tests call ConnectionFactory.Shutdown, which closes live connections, drops
 * unsaved ones and removes the port file, so any test may have to start the server again. The last
 * test reaches the same connections through the portal plug-in factory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using com.melmedex.ingress.client.api;
using com.melmedex.ingress.client.api.impl;
using com.melmedex.ingress.connector;
using com.melmedex.ingress.connector.model;
using Melmedex.Rsm.EkmPortal;
using Xunit;
using Connection = com.melmedex.ingress.client.api.Connection;

namespace EkmClient.Tests
{
    [Collection("server")]
    public class ConnectionTests
    {
        /// <summary>
        /// The fixture supplies the data directory, port file, JAVA_HOME and the repository top
        /// directory that these tests work with.
        /// </summary>
        private readonly ServerFixture fixture;

        public ConnectionTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ServerIsStartedReusedThroughItsPortFileAndStopped()
        {
            // Shutdown first so no server runs. A port file holding "1" then stands in for a stale
            // leftover, and opening must still log in and replace it with a real port.
            ConnectionFactory.Shutdown();
            Directory.CreateDirectory(fixture.DataDir);
            File.WriteAllText(fixture.PortFile, "1");
            Assert.True(ServerFixture.Open("alice").IsLoggedIn());
            Assert.NotEqual("1", File.ReadAllText(fixture.PortFile));
            ConnectionFactory.Shutdown();
            // Stopping the server is expected to remove its port file.
            Assert.False(File.Exists(fixture.PortFile));

            // The example, a process of its own, reuses a server that another process started.
            Process other = Process.Start(new ProcessStartInfo(Path.Combine(fixture.JavaHome, "bin", "java"),
                "com.melmedex.ingress.client.api.ipc.Server -l \"" + Path.Combine(fixture.DataDir, "other.log") + "\" -s 0"));
            // Wait until the separately started server has written its port file, so the example
            // process finds a running server instead of starting its own.
            Assert.True(ServerFixture.Eventually(() => File.Exists(fixture.PortFile)));
            // This takes the first Example.dll found anywhere under example/bin, whichever build
            // configuration produced it.
            string example = Directory.GetFiles(Path.Combine(fixture.Top, "example", "bin"), "Example.dll", SearchOption.AllDirectories)[0];
            ProcessStartInfo run = new ProcessStartInfo("dotnet", "\"" + example + "\"");
            run.RedirectStandardOutput = true;
            Process caller = Process.Start(run);
            // Reading standard output to the end before WaitForExit keeps the child from blocking
            // on a full output pipe.
            string output = caller.StandardOutput.ReadToEnd();
            caller.WaitForExit();
            Assert.Equal(0, caller.ExitCode);
            Assert.Contains("Loaded example as alice", output);
            // The other server is expected to exit by itself within 20 seconds after the example
            // finishes, and to remove its port file.
            Assert.True(other.WaitForExit(20000));
            Assert.False(File.Exists(fixture.PortFile));
            // The connections named "example" and "portal" are deleted so they do not show up in
            // later listings.
            ConnectionFactory.DeleteConnection("example");
            ConnectionFactory.DeleteConnection("portal");
        }

        [Fact]
        public async Task NoisyServerStartsAndOneThatNeverAnswersIsReported()
        {
            ConnectionFactory.Shutdown();
            try
            {
                // The fake launcher writes about a million bytes to standard error and then execs
                // the real java. The server must still start, so the noise must not stall the
                // launch.
                UseJava("yes noise | head -c 1000000 >&2\nexec \"" + Path.Combine(fixture.JavaHome, "bin", "java") + "\" \"$@\"");
                Assert.True(ServerFixture.Open("alice").IsLoggedIn());
                ConnectionFactory.Shutdown();

                // This launcher writes port 1 into the port file under $HOME/.ekm, then sleeps for
                // two seconds without serving anything.
                UseJava("mkdir -p \"$HOME/.ekm\"\nprintf 1 > \"$HOME/.ekm/.ekmIpcPort\"\nsleep 2");
                // Record.Exception captures the failure instead of throwing it, and running it on
                // a task lets the wait below be bounded.
                Task<Exception> open = Task.Run(() => Record.Exception(() => ServerFixture.Open("alice")));
                // WhenAny returns whichever task finishes first. The open task must beat the
                // 30-second delay, so a server that never answers fails quickly instead of
                // hanging.
                Assert.Same(open, await Task.WhenAny(open, Task.Delay(30000)));
                Assert.IsType<WebException>(await open);
            }
            finally
            {
                // JAVA_HOME is always restored, and the port file left by the fake launcher is
                // removed, so later tests start a real server.
                Environment.SetEnvironmentVariable("JAVA_HOME", fixture.JavaHome);
                File.Delete(fixture.PortFile);
                ConnectionFactory.Shutdown();
            }
        }

        /// <summary>Points JAVA_HOME at a launcher that runs the given shell lines.</summary>
        private static void UseJava(string script)
        {
            // Creating bin/java under a fresh temp directory mirrors the JDK layout, so that
            // JAVA_HOME/bin/java resolves to the script.
            string java = Path.Combine(Directory.CreateTempSubdirectory("ekm-jre").CreateSubdirectory("bin").FullName, "java");
            File.WriteAllText(java, "#!/bin/sh\n" + script + "\n");
            // Unix file modes are not supported on Windows, so the execute bit is only set
            // elsewhere.
            if (!OperatingSystem.IsWindows())
                File.SetUnixFileMode(java, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            // Two GetDirectoryName calls go from the temp .../bin/java back up to the temp root,
            // which becomes JAVA_HOME.
            Environment.SetEnvironmentVariable("JAVA_HOME", Path.GetDirectoryName(Path.GetDirectoryName(java)));
        }

        [Fact]
        public void OpenByPasswordTokenAndUserId()
        {
            Connection byPassword = ServerFixture.Open("alice", "Engineering");
            Assert.Equal("Engineering", byPassword.GetWorkspace());
            Assert.False(byPassword.IsAdminUser());
            // The factory keeps opened connections by name and returns the same instance.
            Assert.Same(byPassword, ConnectionFactory.GetConnection(byPassword.GetName()));
            ConnectionDetails details = ConnectionFactory.GetConnectionDetails(byPassword.GetName());
            // The user token saved in the details opens a second session without a password. The
            // workspace argument is null here.
            Connection byToken = ConnectionFactory.Open(ServerFixture.Host, TokenUserType.CACHE_USER, details.GetUserToken(), null);
            Assert.Equal("alice", byToken.GetUsername());
            Connection byId = ConnectionFactory.Connect(ServerFixture.Host, details.GetUserArchiveId(), details.GetUserToken(), "Default");
            Assert.True(byId.IsLoggedIn());
            // A user archive id paired with a token that does not match must be refused.
            Assert.Throws<EkmException>(() => ConnectionFactory.Connect(ServerFixture.Host, details.GetUserArchiveId(), "wrong", "Default"));

            // The final true marks this as an admin login. After it, the session opened by archive
            // id is asserted to be logged out and to drop out of the registry in time.
            Connection admin = ConnectionFactory.Open(ServerFixture.Host, "admin", "admin-secret", null, true);
            Assert.True(admin.IsAdminUser());
            Assert.False(byId.IsLoggedIn());
            Assert.True(ServerFixture.Eventually(() => ConnectionFactory.GetConnection(byId.GetName()) == null));
        }

        [Fact]
        public void WrongPasswordUnknownConnectionAndWorkspaceAreReported()
        {
            EkmException wrong = Assert.Throws<EkmException>(() => ConnectionFactory.Open(ServerFixture.Host, "alice", "nope"));
            // The exact messages for a bad password, an unknown saved name and an unknown
            // workspace are part of what these tests check.
            Assert.Equal("Invalid username or password", wrong.Message);
            Assert.Equal("No saved connection named missing", Assert.Throws<EkmException>(() => ConnectionFactory.Load("missing")).Message);
            Assert.Equal("No such workspace: Nowhere", Assert.Throws<EkmException>(() => ServerFixture.Open("alice", "Nowhere")).Message);
            Connection conn = ServerFixture.Open("alice");
            Assert.Throws<EkmException>(() => conn.SetWorkspace("Nowhere"));
            // A failed workspace switch leaves the connection on its previous workspace.
            Assert.Equal("Default", conn.GetWorkspace());
        }

        [Fact]
        public void SavedConnectionsAreListedFoundLoadedAndDeleted()
        {
            Connection conn = ServerFixture.Open("bob", "Engineering");
            // Saving under a name registers the connection, and it can then be found by host and
            // workspace or by host and credentials. A wrong password finds nothing.
            conn.Save("bob-saved", true);
            Assert.Contains("bob-saved", ConnectionFactory.GetConnectionNames());
            Assert.True(ConnectionFactory.HasConnection("bob-saved"));
            Assert.Equal("bob-saved", ConnectionFactory.FindConnection(ServerFixture.Host, "Engineering").GetName());
            Assert.Equal("bob-saved", ConnectionFactory.FindConnection(ServerFixture.Host, "bob", "bob-secret").GetName());
            Assert.Null(ConnectionFactory.FindConnection(ServerFixture.Host, "bob", "other"));
            Dictionary<string, ConnectionDetails> listed = ConnectionFactory.GetConnections();
            // Two ConnectionImpl wrappers of the same details collapse into one set entry, so
            // equality and hash follow the details rather than the instance.
            Assert.Single(new HashSet<Connection> { new ConnectionImpl(listed["bob-saved"]), new ConnectionImpl(listed["bob-saved"]) });
            conn.Close();
            Assert.True(ServerFixture.Eventually(() => ConnectionFactory.GetConnection("bob-saved") == null));
            Assert.True(ConnectionFactory.HasConnection("bob-saved"));
            // The dictionary was read before the close, so its details still say opened, even
            // though the live connection has left the registry while its saved entry remains.
            Assert.True(listed["bob-saved"].IsOpened());

            // Loading by name alone reopens with the stored credentials and workspace, and
            // registers the new instance under that name.
            Connection stored = ConnectionFactory.Load("bob-saved");
            Assert.Equal("Engineering", stored.GetWorkspace());
            Assert.True(stored.IsSaved());
            Assert.Same(stored, ConnectionFactory.GetConnection("bob-saved"));
            stored.Close();
            Assert.True(ServerFixture.Eventually(() => ConnectionFactory.GetConnection("bob-saved") == null));
            Assert.True(ConnectionFactory.Load("bob-saved", "bob", "bob-secret").IsLoggedIn());
            string token = ConnectionFactory.GetConnectionDetails("bob-saved").GetUserToken();
            // The token of the reloaded session also opens the saved connection as a DATALINK_USER
            // token.
            Connection byToken = ConnectionFactory.Load("bob-saved", TokenUserType.DATALINK_USER, token);
            Assert.Equal("bob", byToken.GetUsername());

            ConnectionFactory.DeleteConnection("bob-saved");
            Assert.False(ConnectionFactory.HasConnection("bob-saved"));
            Assert.Null(ConnectionFactory.GetConnection("bob-saved"));
        }

        [Fact]
        public void NamesAndDetailsComeFromFilesWhileNoServerRuns()
        {
            Connection conn = ServerFixture.Open("alice");
            // The connection is closed under the name "offline" and the server is stopped. Its
            // details and name must then be read from files, with no server running.
            conn.Close("offline", false);
            ConnectionFactory.Shutdown();
            Assert.Equal("offline", ConnectionFactory.GetConnectionDetails("offline").GetName());
            Assert.Contains("offline", ConnectionFactory.GetConnectionNames());

            string properties = Path.Combine(fixture.DataDir, "ekm.properties");
            // A properties file holding a comment line, a blank line and one connection entry
            // replaces the listing, so only "first" is reported.
            File.WriteAllText(properties, "# saved\n\nconnection.1=first,http://h\n");
            try
            {
                Assert.Equal(new List<string> { "first" }, ConnectionFactory.GetConnectionNames());
            }
            finally
            {
                // The file is deleted even if the assertion fails, so later listings are not
                // limited to "first".
                File.Delete(properties);
            }
            ConnectionFactory.DeleteConnection("offline");
            Assert.DoesNotContain("offline", ConnectionFactory.GetConnectionNames());
        }

        [Fact]
        public void SessionClosesSavesAsDeletesAndSwitchesWorkspace()
        {
            Connection conn = ServerFixture.Open("bob");
            Assert.True(conn.IsLoggedIn());
            conn.SetWorkspace("Engineering");
            Assert.Equal("Engineering", conn.GetWorkspace());
            // Save with no name returns a string and marks the connection as saved. The named Save
            // that follows re-registers the same instance as "bob-work".
            string file = conn.Save();
            Assert.True(conn.IsSaved());
            conn.Save("bob-work", true);
            Assert.Same(conn, ConnectionFactory.GetConnection("bob-work"));
            // Closing with a new name renames the connection and keeps it saved, but takes it out
            // of the live registry.
            conn.Close("bob-renamed");
            Assert.Null(ConnectionFactory.GetConnection("bob-renamed"));
            Assert.Equal("bob-renamed", conn.GetName());
            Assert.False(conn.IsOpen());
            Assert.False(conn.IsLoggedIn());
            Assert.True(ConnectionFactory.HasConnection("bob-renamed"));

            Connection again = ConnectionFactory.Load("bob-renamed", "bob", "bob-secret");
            Assert.Equal("Engineering", again.GetWorkspace());
            // Delete ends the session and removes the saved entry as well.
            again.Delete();
            Assert.False(again.IsSessionValid());
            Assert.False(ConnectionFactory.HasConnection("bob-renamed"));
        }

        [Fact]
        public void ShutdownClosesConnectionsDeletesUnsavedOnesAndStopsTheServer()
        {
            Connection unsaved = ServerFixture.Open("alice");
            Connection saved = ServerFixture.Open("bob");
            saved.Save("kept", true);
            // Shutdown closes both connections and stops the server. Only the saved one stays
            // listed, and neither stays in the live registry.
            ConnectionFactory.Shutdown();
            Assert.False(unsaved.IsOpen());
            Assert.False(saved.IsOpen());
            Assert.False(File.Exists(fixture.PortFile));
            Assert.Null(ConnectionFactory.GetConnection(unsaved.GetName()));
            Assert.Contains("kept", ConnectionFactory.GetConnectionNames());
            Assert.DoesNotContain(unsaved.GetName(), ConnectionFactory.GetConnectionNames());
            Assert.Null(ConnectionFactory.GetConnection("kept"));
            // Loading after shutdown builds a new instance and starts a new session.
            Connection again = ConnectionFactory.Load("kept");
            Assert.NotSame(saved, again);
            Assert.True(again.IsLoggedIn());
            ConnectionFactory.DeleteConnection("kept");
        }

        [Fact]
        public void PortalHostOpensListsAndReadsConnectionsThroughThePlugIn()
        {
            // The portal plug-in factory is used through its base type, the way a portal host
            // would use it.
            PortalConnectionFactoryBase factory = new RsmConnectionFactory();
            IConnection opened = factory.Open(new Uri(ServerFixture.Host), "alice", "alice-secret", "Engineering", "portal", false);
            Assert.Equal("portal", opened.Name);
            Assert.True(opened.IsOpen);
            Assert.True(opened.HasCredentials);
            Assert.Equal(new[] { "Default", "Engineering" }, opened.Workspaces);
            // OpenExisting finds the connection that was just opened under "portal", keeping its
            // Engineering workspace.
            IConnection existing = factory.OpenExisting("portal", false);
            Assert.Equal("Engineering", existing.ActiveWorkspace);
            Assert.Contains("portal", factory.GetConnectionNames());
            IConnection listed = factory.GetConnections().Single(c => c.Name == "portal");
            Assert.Equal(new Uri(ServerFixture.Host), listed.Uri);
            Assert.Equal("alice", listed.UserName);
            Assert.True(listed.IsOpen);
            Assert.Equal(new[] { "Default", "Engineering" }, listed.Workspaces);

            Connection conn = ConnectionFactory.GetConnection("portal");
            // The job manager is created once per connection and reused.
            Assert.Same(conn.GetRsmJobManager(), conn.GetRsmJobManager());
            conn.Close();
            // Closing the underlying Connection shows through the IConnection obtained from the
            // listing, so the wrapper reads live state.
            Assert.False(listed.IsOpen);
            ConnectionFactory.DeleteConnection("portal");
        }
    }
}
