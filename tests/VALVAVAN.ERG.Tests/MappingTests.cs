/*
 * Tests map geometry and KML output for protective zones. A zone is placed at a fixed spill point
 * and passed to the map generator. The resulting shapes are checked by measuring each vertex's
 * great-circle distance and bearing from that point, so the tests do not depend on how the shapes
 * are built. The KML tests check colour conversion, the XML built for folders and placemarks, and
 * the text of a spill placemark's description.
 */
using System;
using System.Linq;
using MapGenerator;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Mapping;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    public class MappingTests
    {
        private static readonly Location Spill = new Location { Latitude = 38.5, Longitude = -77.25 };

        /// <summary>
        /// Great-circle distance in meters and initial bearing in degrees from the spill point.
        /// </summary>
        private static (double Meters, double Bearing) FromSpill(Location to)
        {
            // Uses the haversine formula with angles in radians; 6371008.8 m is the mean Earth
            // radius.
            double lat1 = Spill.Latitude * Math.PI / 180, lat2 = to.Latitude * Math.PI / 180;
            double dLon = (to.Longitude - Spill.Longitude) * Math.PI / 180;
            double a = Math.Pow(Math.Sin((lat2 - lat1) / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLon / 2), 2);
            double meters = 2 * 6371008.8 * Math.Asin(Math.Sqrt(a));
            double bearing = Math.Atan2(Math.Sin(dLon) * Math.Cos(lat2), Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon)) * 180 / Math.PI;
            // Atan2 gives -180 to 180 degrees; adding 360 and taking the remainder maps that to 0
            // up to 360, so -45 becomes 315.
            return (meters, (bearing + 360) % 360);
        }

        /// <summary>
        /// Sets the zone's parsed coordinates to the spill point, so every shape is centred where
        /// FromSpill measures from.
        /// </summary>
        private static ErgProtectiveZone Located(ErgProtectiveZone zone)
        {
            zone.Location = new GeoLocation { ParsedLatitude = Spill.Latitude, ParsedLongitude = Spill.Longitude };
            return zone;
        }

        private static void AssertCircle(ProtectiveDistancePolygons.Shape circle, double radius)
        {
            // A circle must have more than 30 vertices, and each one must lie within half a metre
            // of the radius.
            Assert.True(circle.Locations.Count > 30);
            Assert.All(circle.Locations, point => Assert.InRange(FromSpill(point).Meters, radius - 0.5, radius + 0.5));
        }

        [Fact]
        public void GuidePageMaterialGetsConcentricCircles()
        {
            using (new Cultures("en-US"))
            {
                var zone = Located(ProtectiveZoneTests.Zone(ErgMaterialDAO.FindMaterialByID(9), SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Metric));
                var polygons = new MapGenerator.MapGenerator().CreateProtectiveDistanceMap(zone, null);
                AssertCircle(polygons.InitialDownwindIsolationZone, 500);
                AssertCircle(polygons.ConcentricZoneOverlay, 800);
                // For this guide-page material the protection border is the concentric overlay
                // object itself, and there is no downwind area.
                Assert.Same(polygons.ConcentricZoneOverlay, polygons.ProtectionBorder);
                Assert.Null(polygons.DownwindProtectiveDistanceZone);
                Assert.Null(polygons.FireProtectionBoundary);
                Assert.Equal("500 m", polygons.IsolationLine.Label);
                Assert.Equal("800 m", polygons.ProtectionLine.Label);
                // The protection label sits on the 800 m circle.
                Assert.InRange(FromSpill(polygons.ProtectionLine.LabelLocation).Meters, 799.5, 800.5);
            }
        }

        [Fact]
        public void TihMaterialGetsADownwindArea()
        {
            using (new Cultures("en-US"))
            {
                var zone = Located(ProtectiveZoneTests.Zone(ErgMaterialDAO.FindMaterialByID(3), SpillSize.large, WhereSpilled.land, TimeOfDay.night, UnitSystem.Imperial));
                // The downwind area lies along bearing 45, so its near edge runs across the wind
                // on bearings 315 and 135.
                zone.WindDirection = 45;
                var polygons = new MapGenerator.MapGenerator().CreateProtectiveDistanceMap(zone, null);
                AssertCircle(polygons.InitialDownwindIsolationZone, 100);
                Assert.Null(polygons.ConcentricZoneOverlay);

                var corners = polygons.DownwindProtectiveDistanceZone.Locations.Select(FromSpill).ToList();
                Assert.Equal(4, corners.Count);
                // The upwind edge runs through the spill point, across the wind, 1900 m wide.
                Assert.InRange(corners[0].Meters, 949, 951);
                Assert.InRange(corners[0].Bearing, 314, 316);
                Assert.InRange(corners[1].Bearing, 134, 136);
                // The far corners are 1900 m downwind of the near ones.
                double farCorner = Math.Sqrt(1900 * 1900 + 950 * 950);
                // Each far corner is 1900 m along the wind and 950 m to the side, so about 2124 m
                // out. Its bearing differs from 45 by atan(950/1900), about 26.57 degrees, one
                // corner on each side.
                Assert.All(corners.Skip(2), corner => Assert.InRange(corner.Meters, farCorner - 2, farCorner + 2));
                Assert.InRange(corners[2].Bearing, 45 + 26.5, 45 + 26.7);
                Assert.InRange(corners[3].Bearing, 45 - 26.7, 45 - 26.5);
                // 1900 m is about 1.18 mi, which is shown to one decimal in imperial units.
                Assert.Equal("1.2 mi", polygons.ProtectionLine.Label);
                Assert.InRange(FromSpill(polygons.ProtectionLine.LabelLocation).Bearing, 44.9, 45.1);
                // The isolation label is placed upwind on bearing 225, opposite the protection
                // label on 45.
                Assert.InRange(FromSpill(polygons.IsolationLine.LabelLocation).Bearing, 224.9, 225.1);

                // Hiding labels removes both label lines but leaves the shapes.
                zone.HideLabels = true;
                var unlabelled = new MapGenerator.MapGenerator().CreateProtectiveDistanceMap(zone, null);
                Assert.Null(unlabelled.IsolationLine);
                Assert.Null(unlabelled.ProtectionLine);
            }
        }

        [Fact]
        public void FireBoundaryUnlessHidden()
        {
            using (new Cultures("en-US"))
            {
                var zone = Located(ProtectiveZoneTests.Zone(ErgMaterialDAO.FindMaterialByID(1), SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Metric));
                var generator = new MapGenerator.MapGenerator();
                // Material 1 gets an 800 m fire circle, which the hide option then removes.
                AssertCircle(generator.CreateProtectiveDistanceMap(zone, null).FireProtectionBoundary, 800);
                zone.FireDistanceDisplayOption = FireDistanceDisplayOptions.hide;
                Assert.Null(generator.CreateProtectiveDistanceMap(zone, null).FireProtectionBoundary);
            }
        }

        [Fact]
        public void ColorsTurnIntoKmlOrder()
        {
            // The first pair of digits after '#' stays first and the other three pairs are
            // reversed, matching KML's aabbggrr order. Lower-case hex, a missing '#' or only six
            // digits all give null.
            Assert.Equal("FF332211", KmlGenerator.getColorAsKmlString("#FF112233"));
            Assert.Null(KmlGenerator.getColorAsKmlString("#ff112233"));
            Assert.Null(KmlGenerator.getColorAsKmlString("FF112233"));
            Assert.Null(KmlGenerator.getColorAsKmlString("#112233"));
        }

        [Fact]
        public void KmlDocumentHoldsFoldersAndPlacemarks()
        {
            var kml = new KmlDocument("Zone");
            var folder = kml.addFolder("Protective zones");
            kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Polygon, new System.Collections.Generic.List<Location>
            {
                new Location { Latitude = 1, Longitude = 2 }, new Location { Latitude = 3, Longitude = 4 }, new Location { Latitude = 5, Longitude = 6.5 }
            }) { Name = "Area" }, folder);
            // A placemark with a null location list adds nothing to the document.
            kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Polygon, (System.Collections.Generic.List<Location>)null), folder);
            kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Line, new System.Collections.Generic.List<Location>
            {
                new Location { Latitude = 1, Longitude = 2 }, new Location { Latitude = 3, Longitude = 4 }, new Location { Latitude = 5, Longitude = 6.5 }
            }), folder);
            // Coordinates are written longitude first. A polygon's ring is closed by repeating its
            // first point, while a line is not closed and keeps a trailing space. A name element
            // is written only when Name is set.
            Assert.Equal("<kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\"><Document><name>Zone</name><Folder><name>Protective zones</name>"
                + "<Placemark><name>Area</name><Polygon><outerBoundaryIs><LinearRing><coordinates>2,1 4,3 6.5,5 2,1</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>"
                + "<Placemark><LineString><coordinates>2,1 4,3 6.5,5 </coordinates></LineString></Placemark>"
                + "</Folder></Document></kml>", kml.DocumentElement.OuterXml);

            var saved = new System.IO.StringWriter();
            using (var writer = System.Xml.XmlWriter.Create(saved))
            {
                kml.Save(writer);
            }
            // Saving through an XmlWriter writes the same tree.
            Assert.EndsWith("</Folder></Document></kml>", saved.ToString());
        }

        [Fact]
        public void SpillPlacemarkDescription()
        {
            using (new Cultures("en-US"))
            {
                var zone = ProtectiveZoneTests.Zone(ErgMaterialDAO.FindMaterialByID(1), SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Metric);
                // The description joins the material name, the spill options and the distance
                // sentence with <br/> breaks.
                Assert.Equal("Gasoline<br/>Spill: large, day, land<br/>ISOLATE in all directions for at least 50 m and CONSIDER EVACUATION for 300 m downwind.",
                    VALVAVAN.ERG.Logic.Formatters.KmlProtectiveZoneFormatter.Format(zone));
            }
        }
    }
}
