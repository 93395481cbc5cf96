// Runs the document-server stand-in for a try:
//   mono Renrilio.Garredex.FS.Server.exe <repository folder> [--port N] [--name repository] [--user name:password]...
// A folder without repository.xml is imported as a plain tree (directories: cabinets and
// folders, files: documents). The location to put in dalvero_dfs.xml is printed; Enter stops it
// (without a console it serves until ended).
using System;
using System.Linq;

namespace Renrilio.Garredex.FS.Server
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Renrilio.Garredex.FS.Server <folder> [--port N] [--name repository] [--user name:password]...");
                return 2;
            }
            string Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
            var repository = Repository.Open(args[0], Option("--name"));
            for (int i = 1; i < args.Length - 1; i++)
            {
                var user = args[i] == "--user" ? args[i + 1].Split(new[] { ':' }, 2) : null;
                if (user != null && repository.User(user[0]) == null)
                {
                    repository.AddUser(user[0], user.Length > 1 ? user[1] : "");
                }
            }
            using (var server = DocumentServer.Start(repository, int.Parse(Option("--port") ?? "0")))
            {
                Console.WriteLine("Repository " + repository.Name + " served at " + server.Location);
                if (Console.ReadLine() == null)
                {
                    // No console to read from: serve until the process is ended.
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
                }
            }
            return 0;
        }
    }
}
