using System;
using com.melmedex.ingress.client.api;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Connection conn = ConnectionFactory.Open("http://localhost:8080/ekm", "alice", "alice-secret", "Engineering");
            Console.WriteLine("Opened " + conn.GetName() + " in " + conn.GetWorkspace() + ", workspaces: " + string.Join(", ", conn.GetWorkspaces()));
            conn.Save("example", true);
            Console.WriteLine("Saved connections: " + string.Join(", ", ConnectionFactory.GetConnectionNames()));
            conn.Close();
            Connection loaded = ConnectionFactory.Load("example");
            Console.WriteLine("Loaded " + loaded.GetName() + " as " + loaded.GetUsername() + ", logged in: " + loaded.IsLoggedIn());
            ConnectionFactory.Shutdown();
            Console.WriteLine("Server stopped");
        }
    }
}
