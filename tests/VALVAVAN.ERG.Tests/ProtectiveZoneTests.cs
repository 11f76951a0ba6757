/*
 * Tests how a protective zone works out its isolation and protective distances, labels and
 * sentences from a material and the spill options. Zones are built in one of two ways: through the
 * Zone helper from one material and a full request, or by assigning a Mappable and then setting
 * options one at a time, which the zone recalculates from. Cases cover guide-page materials, TIH
 * rows on land and water, Table 3 containers and wind speeds, and the worst case over several
 * materials. They also cover three locales, both unit systems, and the unit handling of the
 * distance types underneath. Expected sentences and labels are written for the culture set in each
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    /// <summary>
    /// A map of several materials, the case where the zone works out the worst case.
    /// </summary>
    public class SeveralMaterials : Mappable
    {
        /// <summary>
        /// Holds the materials looked up from the ids given to the constructor, in that order.
        /// </summary>
        private readonly List<ErgMaterial> materials;

        public SeveralMaterials(params int[] materialIds)
        {
            // Each id goes through FindMaterialByID; passing no ids gives an empty list, which the
            // no-distances test relies on.
            materials = materialIds.Select(ErgMaterialDAO.FindMaterialByID).ToList();
        }

        public string CASNumber { get; set; }
        public List<ErgMaterial> ErgMaterialList() => materials;
        /// <summary>
        /// Returns null for every option, so the zone has no overridden distance to use.
        /// </summary>
        public ProtectiveDistance GetOverriddenDistance(UnitSystem unitSystem, UFLocale.Locale locale, TiipadOptions tiipadOptions, Table3Options t3Options) => null;
        /// <summary>
        /// UN numbers are returned as strings made from each material's UnNumber.
        /// </summary>
        public List<string> GetUnNumberList() => materials.Select(m => m.UnNumber.ToString()).ToList();
        public string GetMappableName() => "Several materials";
    }

    public class ProtectiveZoneTests
    {
        private const int GASOLINE = 1, PHOSPHORUS_TRICHLORIDE = 3, AMMONIA = 4, CLEANING_COMPOUND = 6, CHLORINE = 8;

        /// <summary>
        /// Builds a zone from a full request. The fire distance option is always show, and the
        /// Table 3 options and locale default to none and English.
        /// </summary>
        internal static ErgProtectiveZone Zone(ErgMaterial material, SpillSize spillSize, WhereSpilled whereSpilled, TimeOfDay timeOfDay,
            UnitSystem unitSystem, Table3Options t3Options = null, UFLocale.Locale locale = UFLocale.Locale.en)
        {
            return new ErgProtectiveZone(new MaterialProtectiveDistanceRequest(material, spillSize, whereSpilled, timeOfDay, unitSystem,
                90, t3Options, FireDistanceDisplayOptions.show, locale));
        }

        [Fact]
        public void GuidePageMaterialInBothUnitSystems()
        {
            using (new Cultures("en-US"))
            {
                var gasoline = ErgMaterialDAO.FindMaterialByID(GASOLINE);
                var metric = Zone(gasoline, SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Metric);
                // In metric the guide values come back as given: isolation 50 m, protection 300 m
                // downwind, and fire 800 m.
                Assert.Equal(50, metric.IsolationZoneRadius.Value);
                Assert.Equal(300, metric.ProtectiveActionDistance.Value);
                Assert.True(metric.ProtectiveActionDistance.IsDownwind);
                Assert.Equal("ISOLATE in all directions for at least 50 m and CONSIDER EVACUATION for 300 m downwind.", metric.DistanceSentence);
                Assert.True(metric.HasFireDistances);
                Assert.Equal(800, metric.FullProtectiveDistance.FireDistance);
                Assert.Equal("If a tank, rail car or tank truck is involved in a fire, ISOLATE for 800 m in all directions.", metric.FireDistanceSentence);

                var imperial = Zone(gasoline, SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Imperial);
                // Value stays 50 in imperial while the sentence shows 150 ft and 1,000 ft, so the
                // value does not follow the unit system.
                Assert.Equal(50, imperial.IsolationZoneRadius.Value);
                Assert.Equal("ISOLATE in all directions for at least 150 ft and CONSIDER EVACUATION for 1,000 ft downwind.", imperial.DistanceSentence);
                // The fire label and the fire sentence show the same distance differently: as a
                // fraction in the label and as a decimal in the sentence.
                Assert.Equal("1/2 mi", imperial.FullProtectiveDistance.FireDistanceLabel);
                Assert.Equal("If a tank, rail car or tank truck is involved in a fire, ISOLATE for 0.5 mi in all directions.", imperial.FireDistanceSentence);

                var isolationOnly = Zone(ErgMaterialDAO.FindMaterialByID(CLEANING_COMPOUND), SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Metric);
                // A material with only an isolation distance gets a sentence with no evacuation
                // part and has no fire distances.
                Assert.Equal("ISOLATE in all directions for at least 100 m.", isolationOnly.DistanceSentence);
                Assert.False(isolationOnly.HasFireDistances);

                // A green page flag without TIH rows falls back to the guide page.
                var flagged = ErgMaterialDAO.FindMaterialByID(GASOLINE);
                // Only the flag changes and the distances stay the same, so the sentence must
                // equal the metric one above.
                flagged.HasGreenPage = true;
                Assert.Equal(metric.DistanceSentence, Zone(flagged, SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Metric).DistanceSentence);
            }
        }

        [Fact]
        public void GuidePageMaterialInFrench()
        {
            using (new Cultures("fr-FR"))
            {
                var essence = ErgMaterialDAO.FindMaterialByUnAndName("1203", "Essence");
                var zone = Zone(essence, SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Metric, null, UFLocale.Locale.fr);
                // Under fr-FR the sentence is in French, with the same metric figures as in
                // English.
                Assert.Equal("ISOLER dans toutes les directions sur au moins 50 m et ENVISAGER UNE ÉVACUATION sur 300 m sous le vent.", zone.DistanceSentence);
                Assert.StartsWith("Si une citerne", zone.FireDistanceSentence);
                Assert.Contains("800 m dans toutes les directions", zone.FireDistanceSentence);

                var imperial = Zone(essence, SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Imperial, null, UFLocale.Locale.fr);
                // French formatting separates thousands with a non-breaking space, which is
                // replaced here so the label can be compared with a plain space.
                Assert.Equal("1 000 pi", imperial.ProtectiveActionDistance.Label.Replace('\u00A0', ' '));
            }
        }

        [Fact]
        public void GuidePageMaterialInSpanish()
        {
            using (new Cultures("es-ES"))
            {
                // Under es-ES, UFLocale.preferred gives Spanish names (two of them for UN 1203)
                // and Spanish guide page text.
                Assert.Equal(new[] { "Combustible para motores", "Gasolina" }, ErgMaterialDAO.FindMaterialsByNameOrUn("1203", UFLocale.preferred).Select(m => m.Name));
                Assert.Equal("LÍQUIDOS INFLAMABLES (NO MISCIBLES CON AGUA)", GuidePageDAO.FindAll(UFLocale.preferred).Single(p => p.GuidePageNumber == 128).HazardHeader);
                var gasolina = ErgMaterialDAO.FindMaterialByID(GASOLINE);
                var zone = Zone(gasolina, SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Metric, null, UFLocale.preferred);
                Assert.Equal("AISLAR en todas las direcciones al menos 50 m y CONSIDERAR LA EVACUACIÓN a 300 m a favor del viento.", zone.DistanceSentence);
                Assert.Contains("AISLAR 800 m en todas las direcciones", zone.FireDistanceSentence);
            }
        }

        /// <summary>
        /// Each row is one spill size, place and time for phosphorus trichloride, with the expected
        /// metres and a kilometre label to one decimal; for example, 200 m shows as 0.2 km.
        /// </summary>
        [Theory]
        [InlineData(SpillSize.small, WhereSpilled.land, TimeOfDay.day, 30, 200, "0.2 km")]
        [InlineData(SpillSize.large, WhereSpilled.land, TimeOfDay.night, 100, 1900, "1.9 km")]
        [InlineData(SpillSize.small, WhereSpilled.water, TimeOfDay.night, 30, 300, "0.3 km")]
        [InlineData(SpillSize.large, WhereSpilled.water, TimeOfDay.day, 60, 400, "0.4 km")]
        public void TihMaterialOnLandAndOnWater(SpillSize spillSize, WhereSpilled whereSpilled, TimeOfDay timeOfDay,
            double isolation, double protection, string protectionLabel)
        {
            using (new Cultures("en-US"))
            {
                var zone = Zone(ErgMaterialDAO.FindMaterialByID(PHOSPHORUS_TRICHLORIDE), spillSize, whereSpilled, timeOfDay, UnitSystem.Metric);
                // Distances are compared to six decimal places.
                Assert.Equal(isolation, zone.IsolationZoneRadius.Value, 6);
                Assert.Equal(protection, zone.ProtectiveActionDistance.Value, 6);
                Assert.Equal(protectionLabel, zone.ProtectiveActionDistance.Label);
                Assert.True(zone.IsWaterReactive);
                // TIH distances use a different sentence from guide-page materials, ending with
                // the label rather than "downwind".
                Assert.Equal($"ISOLATE IN ALL DIRECTIONS for at least {isolation} m and consider an immediate precautionary evacuation of at least {protectionLabel}.", zone.DistanceSentence);
            }
        }

        [Fact]
        public void TihDistancesInImperialKeepMetricValues()
        {
            using (new Cultures("en-US"))
            {
                // A large spill on water by day gives 60 m and 400 m, as in the theory. In
                // imperial, 60 m (about 197 ft) shows as 200 ft and 400 m (about 0.25 mi) as 0.3
                // mi.
                var zone = Zone(ErgMaterialDAO.FindMaterialByID(PHOSPHORUS_TRICHLORIDE), SpillSize.large, WhereSpilled.water, TimeOfDay.day, UnitSystem.Imperial);
                Assert.Equal(60, zone.IsolationZoneRadius.Value, 6);
                Assert.Equal("200 ft", zone.IsolationZoneRadius.Label);
                Assert.Equal("0.3 mi", zone.ProtectiveActionDistance.Label);
            }
        }

        [Fact]
        public void Table3MaterialWithAContainerAndWindSpeed()
        {
            using (new Cultures("en-US"))
            {
                var ammonia = ErgMaterialDAO.FindMaterialByID(AMMONIA);
                // The container name picks one of the material's Table 3 container types; with a
                // moderate wind this gives 150 m and 500 m.
                var zone = Zone(ammonia, SpillSize.large, WhereSpilled.land, TimeOfDay.day, UnitSystem.Metric,
                    new Table3Options("Highway tank truck or trailer", WindSpeed.moderate));
                Assert.True(zone.IsTable3InfoAvailable);
                Assert.Equal(new[] { "Rail tank car", "Highway tank truck or trailer" }, zone.ContainerTypes.Select(c => c.ContainerTypeName));
                Assert.Equal("Highway tank truck or trailer", zone.SelectedContainerType.ContainerTypeName);
                Assert.Equal(150, zone.IsolationZoneRadius.Value);
                Assert.Equal(500, zone.ProtectiveActionDistance.Value, 6);

                // A container name that matches none falls back to the first container.
                var fallback = Zone(ammonia, SpillSize.large, WhereSpilled.land, TimeOfDay.night, UnitSystem.Imperial,
                    new Table3Options("Tank not listed", WindSpeed.high));
                Assert.Equal("Rail tank car", fallback.SelectedContainerType.ContainerTypeName);
                // With the first container, at night and in high wind, the distances are 300 m and
                // 1500 m; 300 m is about 984 ft and shows as 1,000 ft.
                Assert.Equal(300, fallback.IsolationZoneRadius.Value);
                Assert.Equal(1500, fallback.ProtectiveActionDistance.Value, 6);
                Assert.Equal("1,000 ft", fallback.IsolationZoneRadius.Label);

                // Table 3 is only for large spills.
                var small = Zone(ammonia, SpillSize.small, WhereSpilled.land, TimeOfDay.night, UnitSystem.Metric, new Table3Options("Rail tank car", WindSpeed.high));
                Assert.False(small.IsTable3InfoAvailable);
                // With Table 3 unavailable, the 200 m comes from the material's TIH rows instead.
                Assert.Equal(200, small.ProtectiveActionDistance.Value, 6);
            }
        }

        [Fact]
        public void WorstCaseOverSeveralMaterials()
        {
            using (new Cultures("en-US"))
            {
                // The zone gets one more distance entry than there are materials, and the selected
                // entry starts as the worst case.
                var zone = new ErgProtectiveZone { Mappable = new SeveralMaterials(GASOLINE, CHLORINE, PHOSPHORUS_TRICHLORIDE) };
                Assert.Equal(4, zone.ProtectiveDistanceMaterials.Count);
                Assert.True(zone.SelectedMaterial.IsWorstCase);

                zone.SpillSize = SpillSize.small;
                zone.TimeOfDay = TimeOfDay.night;
                // For a small spill at night the worst case is 60 m isolation and 1100 m
                // protection, shown as 1.1 km in guide-page wording.
                Assert.Equal(60, zone.IsolationZoneRadius.Value);
                Assert.Equal(1100, zone.ProtectiveActionDistance.Value, 6);
                Assert.Equal("ISOLATE in all directions for at least 60 m and CONSIDER EVACUATION for 1.1 km downwind.", zone.DistanceSentence);
                // The worst case also carries a fire distance and water reactivity.
                Assert.Equal(800, zone.FullProtectiveDistance.FireDistance);
                Assert.StartsWith("If a tank", zone.FireDistanceSentence);
                Assert.True(zone.IsWaterReactive);

                zone.SpillSize = SpillSize.large;
                Assert.True(zone.IsTable3InfoAvailable);
                // Switching to a large spill makes Table 3 available, and the label gets a
                // trailing plus.
                Assert.Equal("5.7+ km", zone.ProtectiveActionDistance.Label);

                // Choosing one material replaces the worst case with its own distances.
                zone.SelectedMaterial = zone.ProtectiveDistanceMaterials[1];
                // Selecting the entry at index 1 gives that material's own 50 m isolation.
                Assert.Equal(50, zone.IsolationZoneRadius.Value);
                // Clone keeps the selected material and the distances that follow from it.
                var copy = (ErgProtectiveZone)zone.Clone();
                Assert.Equal(zone.SelectedMaterial, copy.SelectedMaterial);
                Assert.Equal(50, copy.IsolationZoneRadius.Value);
            }
        }

        [Fact]
        public void ChangedOptionsRecalculateAndNotify()
        {
            using (new Cultures("en-US"))
            {
                var zone = new ErgProtectiveZone();
                var changes = 0;
                // Counts ProtectiveZoneChanged events: five assignments follow, and at least four
                // of them must raise it.
                zone.ProtectiveZoneChanged += (sender, e) => changes++;
                zone.Mappable = ErgMaterialDAO.FindMaterialByID(PHOSPHORUS_TRICHLORIDE);
                zone.SpillSize = SpillSize.small;
                zone.TimeOfDay = TimeOfDay.day;
                zone.WhereSpilled = WhereSpilled.water;
                // Phosphorus trichloride, with a small spill on water by day, gives a 100 m
                // protective distance.
                Assert.Equal(100, zone.ProtectiveActionDistance.Value, 6);
                zone.UnitSystem = UnitSystem.Imperial;
                // Changing only the unit system relabels the isolation radius in feet.
                Assert.Equal("100 ft", zone.IsolationZoneRadius.Label);
                Assert.True(changes >= 4);

                var copy = (ErgProtectiveZone)zone.Clone();
                Assert.Equal(zone.DistanceSentence, copy.DistanceSentence);
            }
        }

        [Fact]
        public void ZoneWithoutMaterialsHasNoDistances()
        {
            var zone = new ErgProtectiveZone { Mappable = new SeveralMaterials() };
            // Setting an option with no materials, or with no Mappable at all, must not throw.
            zone.WhereSpilled = WhereSpilled.water;
            new ErgProtectiveZone().WhereSpilled = WhereSpilled.water;
            Assert.False(zone.HaveDistances());
            // Reading a distance when none is available throws the base Exception type.
            // Assert.Throws needs that exact type, so a subclass would fail the test.
            Assert.Throws<Exception>(() => zone.IsolationZoneRadius);
            Assert.Throws<Exception>(() => zone.ProtectiveActionDistance);
        }

        [Fact]
        public void DistancesAreKeptInMetersFromMetricUnitsOnly()
        {
            var kilometers = new Unit((int)Unit.UnitId.kilometers, "km", "kilometers", "kilometers", UnitSystem.Metric);
            var feet = new Unit((int)Unit.UnitId.feet, "ft", "feet", "feet", UnitSystem.Imperial);
            var distance = new ProtectiveDistance();
            // 1.5 km is stored as 1500 m.
            distance.setProtectionDistance(1.5, kilometers);
            Assert.Equal(1500, distance.ProtectiveActionDistance);
            distance.setIsolationDistance(100, feet);
            // A distance given in feet is not converted, and the radius is left as NO_DISTANCE.
            Assert.Equal(ProtectiveDistance.NO_DISTANCE, distance.IsolationZoneRadius);
        }

        [Fact]
        public void GuideFireDistanceIsTheLargerOfIsolationAndEvacuation()
        {
            var meters = new Unit((int)Unit.UnitId.meters, "m", "meters", "meters", UnitSystem.Metric);
            var evacuationMeters = new Unit((int)Unit.UnitId.meters, "m", "meters", "meters", UnitSystem.Metric);
            // The larger of the fire isolation (800) and the evacuation (1600) is used, together
            // with the evacuation's own Unit instance, which is checked by reference.
            var evacuationWins = new ErgGuideDistance(50, null, 800, meters, 1600, evacuationMeters);
            Assert.Equal(1600, evacuationWins.FireDistance);
            Assert.Same(evacuationMeters, evacuationWins.FireDistanceUnit);
            var isolationOnly = new ErgGuideDistance(50, null, 800, meters);
            Assert.Equal(800, isolationOnly.FireDistance);
            // With neither fire distance given, FireDistance is null.
            Assert.Null(new ErgGuideDistance(50).FireDistance);
            // The second argument does not change IsolationDistance.
            Assert.Equal(50, new ErgGuideDistance(50, 25).IsolationDistance);
        }
    }
}
