/*
 * Checks the fixed reference tables served by the DAOs and data classes: BLEVE rows, IED standoff
 * distances for high explosives and for LPG, placard, rail and road images, and units with their
 * conversions. Lookups take a unit system and, where text is involved, a locale. The tests expect
 * each row's units to follow the requested system and its descriptions to follow the locale. Some
 * rows exist in only one unit system, so asking for the same id in the other system is expected to
 * give null, not a converted row.
 */
using System.Linq;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Util;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    public class TableDataTests
    {
        [Fact]
        public void BleveTableInBothUnitSystems()
        {
            var metric = ErgBleveDAO.FindAll(UnitSystem.Metric);
            // Exactly two metric BLEVE rows are expected, with capacities of 100 and 4000 liters.
            Assert.Equal(new[] { 100.0, 4000.0 }, metric.Select(b => b.Capacity));
            Assert.All(metric, b => Assert.Equal("L", b.CapacityUnit.Abbreviation));
            Assert.Equal("m", metric[0].DistanceUnit.Abbreviation);
            Assert.Equal(307, metric[0].PrefEvacDist);

            var imperial = ErgBleveDAO.FindByID(3, UnitSystem.Imperial);
            Assert.Equal("gal", imperial.CapacityUnit.Abbreviation);
            Assert.Equal("gpm", imperial.FlowRateUnit.Abbreviation);
            // Row 3 exists only in Imperial, so the metric lookup finds nothing.
            Assert.Null(ErgBleveDAO.FindByID(3, UnitSystem.Metric));
        }

        [Fact]
        public void IedStandoffTablesInBothUnitSystems()
        {
            var hiExp = ErgIedStandoffHiExpDAO.findAll(UnitSystem.Metric, UFLocale.Locale.en);
            Assert.Equal(new[] { "Pipe bomb", "Suicide vest" }, hiExp.Select(i => i.Description));
            Assert.Equal("kg", hiExp[0].ExplosivesCapacityUnit.Abbreviation);
            Assert.Equal(366, hiExp[0].PreferredEvacDistance);
            // Id 4 is found for Imperial with French text, but not for metric with English.
            var vest = ErgIedStandoffHiExpDAO.find(4, UnitSystem.Imperial, UFLocale.Locale.fr);
            Assert.Equal("Veste d'explosifs", vest.Description);
            Assert.Equal(">", vest.PreferredEvacDistPrefix);
            Assert.Equal("ft", vest.DistanceUnit.Abbreviation);
            Assert.Null(ErgIedStandoffHiExpDAO.find(4, UnitSystem.Metric, UFLocale.Locale.en));

            var lpg = ErgIedStandoffLpgDAO.findAll(UnitSystem.Imperial, UFLocale.Locale.en);
            Assert.Equal(new[] { "Small LPG tank", "Large LPG tank" }, lpg.Select(i => i.Description));
            // LPG rows carry separate numerator and denominator mass units. In this Imperial
            // lookup they differ: pounds over kilograms.
            Assert.Equal("lb", lpg[0].MassNumeratorUnit.Abbreviation);
            Assert.Equal("kg", lpg[0].MassDenominatorUnit.Abbreviation);
            Assert.Equal(160, lpg[0].SafeDistance);
            Assert.Equal("Petit réservoir de GPL", ErgIedStandoffLpgDAO.find(1, UnitSystem.Metric, UFLocale.Locale.fr).Description);
        }

        [Fact]
        public void PlacardRailAndRoadImages()
        {
            var placards = new ErgImagesList(ErgImage.ErgImageType.Placard);
            Assert.Equal(new[] { "Flammable liquid", "Poison gas", "Dangerous" }, placards.Images.Select(i => i.Title));
            // Images is read again after the flag is set, so the result reflects the restriction.
            // The HashSet check requires RetrieveImage(2) to compare equal to the entry in the
            // list.
            placards.RestrictToSearchValues = true;
            Assert.Equal(new[] { 333, 334 }, placards.Images.Select(i => i.SearchValueId));
            Assert.Contains(ErgImage.RetrieveImage(2), new System.Collections.Generic.HashSet<ErgImage>(placards.Images));

            var poisonGas = placards.Images[1];
            Assert.Equal(124, poisonGas.GuidePage1.GuidePageNumber);
            Assert.Equal(125, poisonGas.GuidePage2.GuidePageNumber);
            // Only the poison gas placard has a second guide page; for the first placard it is
            // null.
            Assert.Null(placards.Images[0].GuidePage2);
            // Description lines are joined with ErgImage.DESC_TEXT_NEWLINE, so the expected text
            // is built with that constant, not a literal line break.
            Assert.Equal("Division 2.3" + ErgImage.DESC_TEXT_NEWLINE + "Gas toxic by inhalation", poisonGas.Text);
            // The stored image data must begin with the four PNG signature bytes.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, poisonGas.Image.Take(4));

            Assert.Equal("Pressure tank car", Assert.Single(ErgImage.FindImages(ErgImage.ErgImageType.Rail, false)).Title);
            Assert.Equal("Camion-citerne", Assert.Single(ErgImageDAO.FindImages(ErgImage.ErgImageType.Road, UFLocale.Locale.fr, false)).Title);
            // Search value 334 leads to image 2, and an unknown search value gives null, not an
            // exception.
            Assert.Equal(2, ErgImageDAO.FindImageBySearchVal(334, UFLocale.Locale.en).DbId);
            Assert.Null(ErgImageDAO.FindImageBySearchVal(999, UFLocale.Locale.en));
            Assert.Equal(ErgImage.ErgImageType.Road, ErgImage.RetrieveImage(5).ImageType);
        }

        [Fact]
        public void UnitsByIdAndAbbreviationAndTheirConversions()
        {
            Assert.Equal("km", Unit.GetUnit((int)Unit.UnitId.kilometers).Abbreviation);
            Assert.Equal("meters", Unit.GetUnit((int)Unit.UnitId.meters).Name);
            Assert.Equal(UnitSystem.Imperial, Unit.GetUnit("mi").UnitSystem);
            // "pi" matches feet only when looked up with the French locale; the same text without
            // a locale is not found.
            Assert.Equal((int)Unit.UnitId.feet, Unit.GetUnit("pi", UFLocale.Locale.fr).Id);
            // Units without a French name fall back to English.
            Assert.Equal("kg", Unit.GetUnit((int)Unit.UnitId.kilograms, UFLocale.Locale.fr).Abbreviation);
            Assert.Null(Unit.GetUnit("pi"));
            // == holds between the stored unit 1 and a new unit with id 1 and arbitrary text, so
            // the texts do not take part in that comparison.
            Assert.True(Unit.GetUnit(1) == new Unit(1, "x", "y", "z", UnitSystem.Metric));

            // convert returns a nullable value. For example, 1000 ft × 0.3048 gives 304.8 m,
            // checked to 6 decimals.
            Assert.Equal(304.8, Unit.convert(1000, Unit.UnitId.feet, Unit.UnitId.meters).Value, 6);
            Assert.Equal(1.609344, Unit.convert(1, Unit.UnitId.miles, Unit.UnitId.kilometers).Value, 6);
            Assert.Equal(37.85411784, Unit.convert(10, Unit.UnitId.gallonsPerMinute, Unit.UnitId.litersPerMinute).Value, 6);
            Assert.Equal(2.2046226218, Unit.convert(1, Unit.UnitId.kilograms, Unit.UnitId.pounds).Value, 9);
            // Converting to the same unit keeps the value. Mismatched kinds, such as time to
            // length or length to mass, give null.
            Assert.Equal(7, Unit.convert(7, Unit.UnitId.minutes, Unit.UnitId.minutes));
            Assert.Null(Unit.convert(1, Unit.UnitId.minutes, Unit.UnitId.feet));
            Assert.Null(Unit.convert(1, Unit.UnitId.feet, Unit.UnitId.pounds));

            Assert.True(Unit.UnitId.litersPerMinute.IsMetric());
            Assert.False(Unit.UnitId.miles.IsMetric());
        }
    }
}
