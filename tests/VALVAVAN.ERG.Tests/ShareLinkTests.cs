/*
 * Checks the share links built by the link handlers. Each buildUri gives an https URI on
 * AbstractLinkHandler.TargetDomain, with a fixed path for each page and the shown item carried in
 * query parameters. Material links carry name and UN number, guide links the page number, and
 * reference links a topic or document id. A protective zone link adds map, spill and wind
 * settings, and which of these appear depends on whether the zone was built with Table 3 options.
 * Query parses the query string so parameters are checked one by one, whatever their order.
 */
using System.Collections.Specialized;
using System.Web;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Mapping;
using VALVAVAN.ERG.Logic.ReferenceEngine;
using VALVAVAN.ERG.Logic.Share;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    public class ShareLinkTests
    {
        public ShareLinkTests()
        {
            // TargetDomain is set through the type, so it is shared state. The constructor sets it
            // again before each test, and every expected URI below assumes this host.
            AbstractLinkHandler.TargetDomain = "erg.example.org";
        }

        private static NameValueCollection Query(System.Uri uri) => HttpUtility.ParseQueryString(uri.Query);

        [Fact]
        public void MaterialGuideAndReferenceLinks()
        {
            var ammonia = ErgMaterialDAO.FindMaterialByID(4);
            var material = new MaterialLinkHandler().buildUri(ammonia);
            Assert.Equal("https://erg.example.org/material", material.GetLeftPart(System.UriPartial.Path));
            Assert.Equal("Ammonia, anhydrous", Query(material)["materialName"]);
            Assert.Equal("1005", Query(material)["materialUn"]);
            // A material whose UnNumber is 1 gets no materialUn parameter at all.
            Assert.Null(Query(new MaterialLinkHandler().buildUri(new ErgMaterial { Name = "No UN", UnNumber = 1 }))["materialUn"]);

            Assert.Equal("https://erg.example.org/guide?number=125", new GuidePageLinkHandler().buildUri(ammonia.GuidePage).ToString());
            Assert.Equal("https://erg.example.org/bleve", new BleveLinkHandler().buildUri().ToString());
            Assert.Equal("https://erg.example.org/ied", new IedLinkHandler().buildUri().ToString());

            var erg = ReferenceFactory.Instance.CreateTopicType(ReferenceTopicTypeTag.ERG);
            var topic = ReferenceFactory.Instance.CreateTopic(erg, "Introduction");
            Assert.Equal("https://erg.example.org/ref?topic=topic-intro", new ReferenceLinkHandler().buildUri(topic).ToString());
            Assert.Equal("https://erg.example.org/ref?doc=doc-glossary",
                new ReferenceLinkHandler().buildUri(ReferenceFactory.Instance.findDocument("doc-glossary")).ToString());
            // A null document still gives the bare reference page with no query. The cast selects
            // the document overload of buildUri.
            Assert.Equal("https://erg.example.org/ref", new ReferenceLinkHandler().buildUri((VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data.ReferenceDocument)null).ToString());
        }

        [Fact]
        public void MapLinkCarriesTheZone()
        {
            var zone = ProtectiveZoneTests.Zone(ErgMaterialDAO.FindMaterialByID(3), SpillSize.large, WhereSpilled.water, TimeOfDay.night, UnitSystem.Metric);
            // The zone gets a Location before the link is built, and the latitude is read back
            // from lat. It is parsed as a double, so the text format of the number does not
            // matter.
            zone.Location = new GeoLocation { ParsedLatitude = 38.5, ParsedLongitude = -77.25 };
            var query = Query(new MaterialLinkHandler().buildUri(zone, MapEnums.MapType.satellite, "#FF112233"));
            Assert.Equal("true", query["showMap"]);
            Assert.Equal("90", query["windDir"]);
            Assert.Equal("large", query["spillSize"]);
            Assert.Equal("night", query["timeOfDay"]);
            Assert.Equal("satellite", query["mapType"]);
            Assert.Equal("water", query["whereSpilled"]);
            Assert.Equal("#FF112233", query["color"]);
            Assert.Equal("Phosphorus trichloride", query["materialName"]);
            Assert.Equal("1809", query["materialUn"]);
            Assert.Equal(38.5, double.Parse(query["lat"]));
            // Without Table 3 options the link carries no windSpeed.
            Assert.Null(query["windSpeed"]);

            // With Table3Options the link gains windSpeed and containerType and loses
            // whereSpilled. Passing a null color leaves out the color parameter.
            var table3 = ProtectiveZoneTests.Zone(ErgMaterialDAO.FindMaterialByID(4), SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Metric,
                new Table3Options("Highway tank truck or trailer", WindSpeed.high));
            table3.Location = zone.Location;
            var table3Query = Query(new MaterialLinkHandler().buildUri(table3, MapEnums.MapType.normal, null));
            Assert.Equal("high", table3Query["windSpeed"]);
            Assert.Equal("Highway tank truck or trailer", table3Query["containerType"]);
            Assert.Null(table3Query["whereSpilled"]);
            Assert.Null(table3Query["color"]);
        }
    }
}
