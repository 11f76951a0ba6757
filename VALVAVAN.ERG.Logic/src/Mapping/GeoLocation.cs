using VALVAVAN.ERG.Logic.Util;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace VALVAVAN.ERG.Logic.Mapping {
    /// <summary>
    /// A utility class to provide the WebGeoLocator with functionality
    /// to reverse-geocode a lat/long from an address, and vice versa.
    /// </summary>
    public class GeoLocation {
        private static readonly ILog logger = ErgLogManager.GetLogger(typeof(GeoLocation));

        /// <summary>
        /// BING_MAPS_CREDENTIALS is a const, so it is compiled into this string even though it is
        /// declared further down. {0} is the escaped address, as a path segment, and {1} is the
        /// escaped culture name; o=xml asks for an XML reply.
        /// </summary>
        private static string GEOCODE_REQUEST = GEOCODE_HOST + "/REST/v1/Locations/{0}?"
                + "o=xml&key=" + BING_MAPS_CREDENTIALS + "&c={1}";
        /// <summary>
        /// The service's own host, which the "WebServices URI" setting replaces when config.xml
        /// sets it.
        /// </summary>
        private const string GEOCODE_HOST = "http://dev.virtualearth.net";
        private static string MICROSOFT_GEOLOCATION_SCHEMA = "http://schemas.microsoft.com/search/local/ws/rest/v1";
        private static string REST_SCHEMA_PREFIX = "rest";
        private static string LOCATION_NODE = "//" + REST_SCHEMA_PREFIX + ":Location";
        /// <summary>
        /// The leading ".//" makes this relative to the node it is run on, so it finds the first
        /// matching descendant in document order.
        /// </summary>
        private static string NAME_NODE = ".//" + REST_SCHEMA_PREFIX + ":Name"; //little bit wild card
        private static string LATITUDE_NODE = ".//" + REST_SCHEMA_PREFIX + ":Latitude"; //little bit wild card
        private static string LONGITUDE_NODE = ".//" + REST_SCHEMA_PREFIX + ":Longitude"; //little bit wild card
        /// <summary>
        /// Selects the GeocodePoint elements whose UsageType is 'Display' by stepping from the
        /// UsageType back up to its parent.
        /// </summary>
        private static string DISPLAY_NODE_XPATH = ".//" + 
                REST_SCHEMA_PREFIX + ":GeocodePoint/" + 
                REST_SCHEMA_PREFIX + ":UsageType[.='Display']/parent::node()";
        private static string DECIMAL_FORMAT_STRING = "F6";

        public const string BING_MAPS_CREDENTIALS = "YOUR_BING_MAPS_KEY";

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private bool mUseAddress = true;
        private string mAddress;
        private string mLatitude;
        private string mLongitude;
        private double mParsedLatitude;
        private double mParsedLongitude;

        private const double MAX_LAT = 90D;
        private const double MAX_LONG = 180D;

        /// <summary>
        /// Boolean indicating whether to use the specified latitude and longitude values or to
        /// use a web service to get these values from an address.
        /// </summary>
        public bool UseAddress {
            get { return mUseAddress; }
            set {
                mUseAddress = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UseAddress"));
            }
        }

        /// <summary>
        /// String address property representing the address used to retrieve latitude 
        /// and longitude values
        /// </summary>
        public string Address {
            get { return mAddress; }
            set { this.mAddress = value; }
        }

        /// <summary>
        /// The latitude value as a string (useful for displaying if a parse error occurs from the user)
        /// </summary>
        public string Latitude {
            get { return mLatitude; }
            set {
                // Validation runs before either field is assigned, so input that throws leaves
                // both the string and the parsed value as they were.
                mParsedLatitude = ValidateLatLongInput(value, MAX_LAT);
                mLatitude = value;
            }
        }

        /// <summary>
        /// The longitude value as a string 
        /// (useful for displaying if a parse error occurs from the user)
        /// </summary>
        public string Longitude {
            get { return mLongitude; }
            set {
                mParsedLongitude = ValidateLatLongInput(value, MAX_LONG);
                mLongitude = value;
            }
        }

        /// <summary>
        /// The valid parsed latitude value returned from validation logic.
        /// Throws GeoLocationFormatException if invalid value.
        /// </summary>
        public double ParsedLatitude {
            get { return mParsedLatitude; }
            set {
                // The value is a coordinate, so the mode is switched first. The Latitude setter then
                // reads it in the current culture and checks its range, and an invalid value
                // leaves the string and the parsed value as they were.
                this.UseAddress = false;
                this.Latitude = value.ToString(NumberFormatInfo.CurrentInfo);//invoke Latitude setter
            }
        }

        /// <summary>
        /// The valid parsed longitude value returned from validation logic.
        /// Throws GeoLocationFormatException if invalid value.
        /// </summary>
        public double ParsedLongitude {
            get { return mParsedLongitude; }
            set {
                this.UseAddress = false;
                this.Longitude = value.ToString(NumberFormatInfo.CurrentInfo);//invoke Longitude setter
            }
        }

        #region Logic
        /// <summary>
        /// Deep copy.
        /// </summary>
        /// <returns>Copy of this instance.</returns>
        public object Clone() {
            // The fields are assigned directly, so the copy skips validation and raises no
            // PropertyChanged. Subscribers to PropertyChanged are not copied.
            return new GeoLocation() {
                mUseAddress = this.mUseAddress,
                mAddress = this.mAddress,
                mLatitude = this.mLatitude,
                mLongitude = this.mLongitude,
                mParsedLatitude = this.mParsedLatitude,
                mParsedLongitude = this.mParsedLongitude
            };
        }

        /// <summary>
        /// Parses a numerical input string that is the user's attempt at
        /// specifying a latitude or longitude location value.
        /// </summary>
        /// <param name="inputStr">User input string for lat or long.</param>
        /// <param name="maxVal">Max value to validate input against (+/-);
        /// 90 if inputStr is latitude, 180 if inputStr is longitude.</param>
        /// <returns>Parsed input, if valid.</returns>
        /// <exception cref="GeoLocationFormatException">If input string is not a valid lat or long.</exception>
        private double ValidateLatLongInput(string inputStr, double maxVal) {
            // Null, empty or all-blank input counts as 0.0 rather than an error.
            inputStr = inputStr?.Trim();
            try {
                double parsedResult;
                if (inputStr != null && inputStr.Length > 0) {
                    // Values in address mode come from the geocoding service, so they are read
                    // with the invariant culture and are not range-checked.
                    if (this.UseAddress) {
                        parsedResult = Double.Parse(inputStr, NumberFormatInfo.InvariantInfo);
                    } else {
                        try {
                            // prefer "C" local lang culture string in the UI
                            parsedResult = Double.Parse(inputStr);
                        } catch {
                            parsedResult = Double.Parse(inputStr, NumberFormatInfo.InvariantInfo);
                        }
                        // The bounds are inclusive, so 90 and -90 pass for latitude and 90.000001
                        // fails.
                        if (parsedResult < -maxVal || parsedResult > maxVal) {
                            throw CreateException(maxVal, "Out-of-range", null);
                        }
                    }
                } else {
                    parsedResult = 0.0;
                }
                return parsedResult;
            } catch (FormatException e) {
                throw CreateException(maxVal, "Invalid", e);
            }
        }

        private GeoLocationFormatException CreateException(double maxVal,
                string errPrefix, Exception e) {
            GeoLocationFormatException.LocationPart part;
            StringBuilder sb = new StringBuilder(errPrefix);
            // Any maxVal other than MAX_LAT is reported as longitude. For example: "Out-of-range
            // latitude input; enter a decimal value between +/-90."
            if (maxVal == MAX_LAT) {
                sb.Append(" latitude");
                part = GeoLocationFormatException.LocationPart.LAT;
            } else {
                sb.Append(" longitude");
                part = GeoLocationFormatException.LocationPart.LONG;
            }
            sb.Append(" input; enter a decimal value between +/-").Append(maxVal).Append(".");
            if (e != null) {
                return new GeoLocationFormatException(part, sb.ToString(), e);
            } else {
                return new GeoLocationFormatException(part, sb.ToString());
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event with the specified changed property info.
        /// </summary>
        private void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e) {
            // Only the UseAddress setter raises this event; Address, Latitude and Longitude change
            // silently.
            if (PropertyChanged != null) {
                PropertyChanged(this, e);
            }
        }

        private static XmlDocument Geocode(string addressQuery) {
            string webServicesUri = ConfigurationSettings.GetSetting(ConfigurationSettings.SETTINGNAME_WEB_URI);
            return GetXmlResponse(string.Format(
                webServicesUri == null ? GEOCODE_REQUEST : GEOCODE_REQUEST.Replace(GEOCODE_HOST, webServicesUri.TrimEnd('/')),
                Uri.EscapeDataString(addressQuery),
                Uri.EscapeDataString(UFLocale.asCultureInfo(UFLocale.preferred, null).Name)));
        }

        /// <summary>
        /// Returns null on any failure, including a non-200 status, after logging it. Callers read
        /// null as "no result".
        /// </summary>
        private static XmlDocument GetXmlResponse(string requestURL) {
            System.Net.HttpWebRequest requestProtocol = WebRequest.Create(requestURL) as HttpWebRequest;
            try {
                using (System.Net.HttpWebResponse response = requestProtocol.GetResponse() as HttpWebResponse) {
                    // Throw an exception if the request does not have a response of "200 OK"
                    if (response.StatusCode != System.Net.HttpStatusCode.OK) {
                        throw new Exception(String.Format(
                            "Server error (HTTP {0}: {1}).",
                            response.StatusCode,
                            response.StatusDescription));
                    }
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(response.GetResponseStream());
                    return xdoc;
                }
            } catch (Exception e) {
                logger.Error("Error retrieving XML from REST call: " + e);
                return null;
            }
        }

        /// <summary>
        /// Returns null when the request fails or the service finds no match. Only the first
        /// Location is used, and it keeps the caller's address text rather than the service's name.
        /// </summary>
        public static GeoLocation GetLatLongFromAddress(string address) {
            GeoLocation loc = null;
            XmlDocument xDoc = Geocode(address);
            if (xDoc != null) {
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
                nsmgr.AddNamespace(REST_SCHEMA_PREFIX, MICROSOFT_GEOLOCATION_SCHEMA);

                XmlNodeList nodes = xDoc.SelectNodes(LOCATION_NODE, nsmgr);
                GetLatLongsFromAddress(address);

                if (nodes.Count == 0) {
                    Console.WriteLine("The location could not be geocoded.");
                } else {
                    XmlNodeList displayNodes = nodes[0].SelectNodes(DISPLAY_NODE_XPATH, nsmgr);
                    string lat = displayNodes[0].SelectSingleNode(
                        LATITUDE_NODE, nsmgr).InnerText;
                    string lon = displayNodes[0].SelectSingleNode(
                        LONGITUDE_NODE, nsmgr).InnerText;
                    // Initializers run in order, so UseAddress is true before Latitude and
                    // Longitude are parsed, and the service's text is read with the invariant
                    // culture.
                    loc = new GeoLocation() {
                        UseAddress = true,
                        Address = address,
                        Latitude = lat,
                        Longitude = lon
                    };
                }
            }
            return loc;
        }

        /// <summary>
        /// Returns null, not an empty list, when the request fails or nothing matches. Each entry
        /// takes the service's Name as its address.
        /// </summary>
        public static List<GeoLocation> GetLatLongsFromAddress(string address) {
            List<GeoLocation> locations = null;
            XmlDocument xDoc = Geocode(address);
            if (xDoc != null) {
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
                nsmgr.AddNamespace(REST_SCHEMA_PREFIX, MICROSOFT_GEOLOCATION_SCHEMA);

                XmlNodeList nodes = xDoc.SelectNodes(LOCATION_NODE, nsmgr);

                if (nodes != null && nodes.Count != 0) {
                    locations = new List<GeoLocation>();
                    for (int i = 0; i < nodes.Count; i++) {
                        XmlNodeList displayNodes =
                            nodes[i].SelectNodes(DISPLAY_NODE_XPATH, nsmgr);
                        string addr =
                            nodes[i].SelectSingleNode(NAME_NODE, nsmgr).InnerText;
                        string lat =
                            displayNodes[0].SelectSingleNode(LATITUDE_NODE, nsmgr).InnerText;
                        string lon =
                            displayNodes[0].SelectSingleNode(LONGITUDE_NODE, nsmgr).InnerText;
                        // UseAddress keeps its default of true here, so these values are parsed
                        // with the invariant culture and skip the range check.
                        locations.Add(new GeoLocation() {
                            Address = addr,
                            Latitude = lat,
                            Longitude = lon
                        });
                    }
                }
            }
            return locations;
        }

        /// <summary>
        /// A non-null Address wins here whatever UseAddress says, unlike in ToString. Otherwise the
        /// two values are joined by the culture's group separator; under en-US, 38.5 and -77.25
        /// give "38.5,-77.25".
        /// </summary>
        public String printLocation() {
            string loc = "";
            string groupsep;
            try {
                groupsep = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            } catch {
                groupsep = CultureInfo.InvariantCulture.NumberFormat.NumberGroupSeparator;
            }
            if (Address != null) {
                loc = Address;
            } else {
                loc = this.ParsedLatitude.ToString() + groupsep + this.ParsedLongitude.ToString();
            }
            return loc;
        }

        override public string ToString() {
            // Returns null when in address mode with no address set.
            if (this.UseAddress) {
                return this.Address;
            } else {
                return FormatLatLon();
            }
        }

        /// <summary>
        /// F6 gives six decimals in the current culture; under en-US, 38.5 and -77.25 give
        /// "38.500000 -77.250000".
        /// </summary>
        private string FormatLatLon() {
            return this.ParsedLatitude.ToString(DECIMAL_FORMAT_STRING, CultureInfo.CurrentCulture) + " "
                + this.ParsedLongitude.ToString(DECIMAL_FORMAT_STRING, CultureInfo.CurrentCulture);
        }
        #endregion
    }
}
