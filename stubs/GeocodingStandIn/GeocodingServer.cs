// Stand-in for the outside geocoding service that GeoLocation asks for the latitude and longitude
// of an address. It answers the service's location query,
//   GET <base>/REST/v1/Locations/{address}?o=xml&key=...&c={culture}
// with an XML reply of the form GeoLocation reads, from the places in a gazetteer file: a place
// matches when every word of the address occurs in its name, whatever the case.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace GeocodingStandIn
{
    /// <summary>
    /// The query string is never read, so the key and culture that GeoLocation sends are ignored
    /// and any key gets an answer, while the real service refuses a request without a valid key.
    /// </summary>
    public class GeocodingServer : IDisposable
    {
        private const string LOCATIONS_PATH = "/REST/v1/Locations/";
        private const string REST_NAMESPACE = "http://schemas.microsoft.com/search/local/ws/rest/v1";

        private readonly HttpListener listener = new HttpListener();
        private readonly List<Place> places;

        private class Place
        {
            public string Name;
            public string Latitude;
            public string Longitude;
        }

        /// <summary>
        /// Listens on 127.0.0.1 at the port; a port of 0 takes a free one.
        /// </summary>
        public GeocodingServer(int port, string gazetteerFile)
        {
            places = File.ReadAllLines(gazetteerFile, Encoding.UTF8)
                .Where(line => line.Length > 0 && !line.StartsWith("#"))
                .Select(line => line.Split('\t'))
                .Select(fields => new Place { Name = fields[0], Latitude = fields[1], Longitude = fields[2] })
                .ToList();
            if (port == 0)
            {
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUri = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUri + "/");
        }

        /// <summary>
        /// What the program's "WebServices URI" setting points at.
        /// </summary>
        public string BaseUri { get; }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                if (!path.StartsWith(LOCATIONS_PATH))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }
                byte[] reply = Encoding.UTF8.GetBytes(Reply(Uri.UnescapeDataString(path.Substring(LOCATIONS_PATH.Length))));
                context.Response.ContentType = "application/xml; charset=utf-8";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        private string Reply(string address)
        {
            string[] words = address.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            var matches = places.Where(place => words.All(word =>
                CultureInfo.InvariantCulture.CompareInfo.IndexOf(place.Name, word, CompareOptions.IgnoreCase) >= 0)).ToList();

            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var xml = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xml.WriteStartElement("Response", REST_NAMESPACE);
                // StatusCode is always 200 and each Location holds only a Name and one
                // GeocodePoint, while the real service's Location also carries elements such as
                // Point, Address and Confidence.
                xml.WriteElementString("StatusCode", REST_NAMESPACE, "200");
                xml.WriteStartElement("ResourceSets", REST_NAMESPACE);
                xml.WriteStartElement("ResourceSet", REST_NAMESPACE);
                xml.WriteElementString("EstimatedTotal", REST_NAMESPACE, matches.Count.ToString(CultureInfo.InvariantCulture));
                xml.WriteStartElement("Resources", REST_NAMESPACE);
                foreach (var place in matches)
                {
                    xml.WriteStartElement("Location", REST_NAMESPACE);
                    xml.WriteElementString("Name", REST_NAMESPACE, place.Name);
                    xml.WriteStartElement("GeocodePoint", REST_NAMESPACE);
                    xml.WriteElementString("Latitude", REST_NAMESPACE, place.Latitude);
                    xml.WriteElementString("Longitude", REST_NAMESPACE, place.Longitude);
                    xml.WriteElementString("UsageType", REST_NAMESPACE, "Display");
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            return text.ToString();
        }
    }
}
