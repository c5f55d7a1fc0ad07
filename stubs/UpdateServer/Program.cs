// Stand-in for the LAC3 update server (not available): console start of UpdateServer.
// Usage: UpdateServer.exe [folder] [port]   (defaults: the site folder beside the exe, port 8765)
using System;
using System.IO;

namespace UpdateServerStandIn
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");
            var server = new UpdateServer(folder, args.Length > 1 ? int.Parse(args[1]) : 8765);
            server.Start();
            Console.WriteLine("Update server stand-in: http://127.0.0.1:" + server.Port + "/ serves " + folder);
            Console.WriteLine("Press Enter to stop.");
            Console.ReadLine();
            server.Stop();
        }
    }
}
