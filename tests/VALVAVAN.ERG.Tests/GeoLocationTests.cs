using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using GeocodingStandIn;
using VALVAVAN.ERG.Logic.Mapping;
using VALVAVAN.ERG.Logic.Util;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    /// <summary>
    /// Runs the geocoding stand-in on a free local port and points the "WebServices URI" setting
    /// at it, as config.xml would.
    /// </summary>
    public sealed class GeocodingStandInFixture : IDisposable
    {
        /// <summary>
        /// Reflection reaches the private static mSettings table so the web URI can be set without
        /// a config file; if that field is renamed or retyped this initializer fails.
        /// </summary>
        private static readonly Hashtable Settings = (Hashtable)typeof(ConfigurationSettings)
            .GetField("mSettings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>
        /// Port 0 makes the server take a free port, which BaseUri then carries.
        /// </summary>
        public GeocodingServer Server { get; } = new GeocodingServer(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gazetteer.txt"));

        public GeocodingStandInFixture()
        {
            Server.Start();
            PointAt(Server.BaseUri);
        }

        public void PointAt(string baseUri)
        {
            Settings[ConfigurationSettings.SETTINGNAME_WEB_URI] = baseUri;
        }

        public void Dispose()
        {
            // The entry is removed, not restored, so no web URI setting is left afterwards.
            Settings.Remove(ConfigurationSettings.SETTINGNAME_WEB_URI);
            Server.Dispose();
        }
    }

    public class GeoLocationTests : IClassFixture<GeocodingStandInFixture>
    {
        private readonly GeocodingStandInFixture standIn;

        public GeoLocationTests(GeocodingStandInFixture standIn)
        {
            this.standIn = standIn;
            // The fixture is shared by all tests of the class, so the URI is reset here in case an
            // earlier test left it at the dead port.
            standIn.PointAt(standIn.Server.BaseUri);
        }

        [Fact]
        public void AddressWithOneMatch()
        {
            using (new Cultures("fr-FR"))
            {
                var location = GeoLocation.GetLatLongFromAddress("washington MONUMENT");
                // With one match, Address keeps the typed text, not the gazetteer name, and under
                // fr-FR the service's dotted coordinates still read correctly.
                Assert.Equal("washington MONUMENT", location.Address);
                Assert.Equal(38.889484, location.ParsedLatitude);
                Assert.Equal(-77.035278, location.ParsedLongitude);
                Assert.True(location.UseAddress);
            }
        }

        [Fact]
        public void AddressWithSeveralMatches()
        {
            var locations = GeoLocation.GetLatLongsFromAddress("Union Station");
            // With several matches, each location takes its place name from the reply, in this
            // order.
            Assert.Equal(new[] { "Union Station, Washington, DC, United States", "Union Station, Chicago, IL, United States", "Union Station, Los Angeles, CA, United States" },
                locations.Select(l => l.Address));
            Assert.Equal(34.056219, locations[2].ParsedLatitude);
            // An accented word matches, giving the one Montréal place.
            Assert.Equal("Place Ville Marie, Montréal, QC, Canada", GeoLocation.GetLatLongsFromAddress("montréal").Single().Address);
        }

        [Fact]
        public void AddressWithNoMatchOrNoService()
        {
            // No match gives null from both methods, not an empty list.
            Assert.Null(GeoLocation.GetLatLongFromAddress("Atlantis"));
            Assert.Null(GeoLocation.GetLatLongsFromAddress("Atlantis"));

            standIn.PointAt("http://127.0.0.1:9");
            Assert.Null(GeoLocation.GetLatLongFromAddress("Union Station"));
            Assert.Null(GeoLocation.GetLatLongsFromAddress("Union Station"));
        }

        [Fact]
        public void TypedLatitudeAndLongitudeAreRangeChecked()
        {
            using (new Cultures("en-US"))
            {
                // Padding spaces are accepted, and the bounds -90 and 180 themselves pass the
                // range check.
                var typed = new GeoLocation { UseAddress = false, Latitude = " -90 ", Longitude = "180" };
                Assert.Equal(-90, typed.ParsedLatitude);
                Assert.Equal(180, typed.ParsedLongitude);

                // An out-of-range typed latitude throws at the setter, naming LAT; after the
                // failed longitude set the earlier value 180 remains.
                var outOfRange = Assert.Throws<GeoLocationFormatException>(() => typed.Latitude = "90.5");
                Assert.Equal(GeoLocationFormatException.LocationPart.LAT, outOfRange.MalformattedPart);
                Assert.Equal("Out-of-range latitude input; enter a decimal value between +/-90.", outOfRange.Message);
                Assert.Equal(GeoLocationFormatException.LocationPart.LONG, Assert.Throws<GeoLocationFormatException>(() => typed.Longitude = "east").MalformattedPart);
                Assert.Equal("180", typed.Longitude);

                // A blank latitude reads as 0.
                typed.Latitude = "  ";
                Assert.Equal(0, typed.ParsedLatitude);

                // Setting ParsedLatitude directly is range checked too.
                Assert.Throws<GeoLocationFormatException>(() => new GeoLocation { ParsedLatitude = 90.5 });

                // Values from the service are not range checked.
                Assert.Equal(123.5, new GeoLocation { Latitude = "123.5" }.ParsedLatitude);
            }
        }

        [Fact]
        public void TypedValuesFollowTheCultureAndServiceValuesDoNot()
        {
            using (new Cultures("fr-FR"))
            {
                // Typed values follow fr-FR, so "45,5" reads 45.5, and a dot as in "-73.25" is
                // read as well.
                var typed = new GeoLocation { UseAddress = false, Latitude = "45,5", Longitude = "-73.25" };
                Assert.Equal(45.5, typed.ParsedLatitude);
                Assert.Equal(-73.25, typed.ParsedLongitude);
                // A location not switched to typed input reads "1.5" with a dot under fr-FR.
                Assert.Equal(1.5, new GeoLocation { Latitude = "1.5" }.ParsedLatitude);

                var parsed = new GeoLocation { ParsedLatitude = 38.5, ParsedLongitude = -77.25 };
                Assert.Equal(38.5, parsed.ParsedLatitude);
                Assert.Equal(-77.25, parsed.ParsedLongitude);
                // After setting parsed coordinates, UseAddress is false.
                Assert.False(parsed.UseAddress);
            }
        }

        [Fact]
        public void LocationsArePrintedAsAddressOrCoordinates()
        {
            using (new Cultures("en-US"))
            {
                var coordinates = new GeoLocation { ParsedLatitude = 38.5, ParsedLongitude = -77.25 };
                // ToString gives six decimals separated by a space, while printLocation gives the
                // short form joined by a comma.
                Assert.Equal("38.500000 -77.250000", coordinates.ToString());
                Assert.Equal("38.5,-77.25", coordinates.printLocation());

                var address = new GeoLocation { Address = "Gare de Lyon" };
                // With an address set, both forms print the address; an empty location's ToString
                // is null.
                Assert.Equal("Gare de Lyon", address.ToString());
                Assert.Equal("Gare de Lyon", address.printLocation());
                Assert.Null(new GeoLocation().ToString());

                var copy = (GeoLocation)coordinates.Clone();
                // The clone prints the same coordinates as the original.
                Assert.Equal(coordinates.ToString(), copy.ToString());
            }
        }
    }
}
