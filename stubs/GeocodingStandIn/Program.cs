// Starts the geocoding stand-in: GeocodingStandIn.exe [port], 8080 when no port is given.
using System;
using System.IO;

namespace GeocodingStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string gazetteer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gazetteer.txt");
            using (var server = new GeocodingServer(port, gazetteer))
            {
                server.Start();
                Console.WriteLine("Geocoding stand-in at " + server.BaseUri + "; Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
