// Starts the stand-in dealer service on 127.0.0.1 and keeps it up until stopped.
//   QuoteService [port]   port: 8080 unless given
using System;
using System.IO;
using System.Threading;

namespace QuoteService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using (var server = new QuoteServer(Path.Combine(AppContext.BaseDirectory, "quoteData.xml"), port))
            {
                Console.WriteLine($"Serving {server.Address}");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
