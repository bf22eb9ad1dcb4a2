// Stand-in of the image server: the console program. Usage: ImageServer.exe [port] [sets folder]
using System;
using System.IO;
using System.Threading;

namespace ImageServer
{
    internal static class Program
    {
        internal static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5000;
            string sets = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "Sets");
            using (Server server = new Server(port, sets))
            {
                server.Start();
                Console.WriteLine("Image server on 127.0.0.1:{0}, sets in {1}, credits {2}", server.Port, Path.GetFullPath(sets), server.Credits);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
