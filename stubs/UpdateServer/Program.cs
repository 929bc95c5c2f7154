// Stand-in for the game's update server: the console start. Not the real server.
using System;
using System.Threading;

namespace UpdateServer
{
    public static class Program
    {
        // UpdateServer [port, default 8765] [folder, default the current one]
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            string root = args.Length > 1 ? args[1] : ".";
            using (var server = new UpdateServer(root, port))
            {
                Console.WriteLine("update server: serving {0} on {1}", System.IO.Path.GetFullPath(root), server.url);
                if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
