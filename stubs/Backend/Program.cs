// Stand-in for the TorvaRia web service (not the real one): serves the add-in's calls from memory.
using System;
using System.IO;

namespace TorvaRia.Backend
{
    public static class Program
    {
        /// <summary>
        /// Usage: TorvaRia.Backend.exe [prefix] [seed file]; by default http://localhost:5080/ and
        /// the seed.json beside the program.
        /// </summary>
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://localhost:5080/";
            var seed = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            using (var server = new Server(prefix, seed))
            {
                server.Start();
                Console.WriteLine("listening on " + prefix + " (Ctrl+C stops)");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
