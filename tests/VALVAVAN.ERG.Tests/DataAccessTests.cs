/*
 * Checks the data-access layer against a small fixed test database, reading through the static DAO
 * classes and comparing with the rows that data holds. Material lookups are tried by id, by UN
 * number with name, and by free search text in English and French, and guide pages by number, with
 * their sentences and their isolation and evacuation distances in both unit systems. A lookup that
 * finds nothing gives null, an empty list or a page numbered 0, depending on the method, and the
 * tests pin each of those forms.
 */
using System;
using System.Linq;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    public class DataAccessTests
    {
        [Fact]
        public void DatabaseVersionIsRead()
        {
            var version = DatabaseVersionDAO.GetDatabaseVersion();
            Assert.Equal("2024.1.0", version.DbVersion);
            Assert.Equal(new DateTime(2024, 6, 1), version.Date);
            // VersionInfo is expected to report the same database version the DAO just read.
            Assert.Equal("2024.1.0", VersionInfo.DbVersion);
            Assert.Equal(9, VALVAVAN.ERG.Logic.DataAccess.Util.QueryUtil.GetCount("SELECT COUNT(*) FROM erg_material WHERE locale_id = 1"));
            // A query whose single value is NULL gives a count of 0 rather than throwing.
            Assert.Equal(0, VALVAVAN.ERG.Logic.DataAccess.Util.QueryUtil.GetCount("SELECT NULL"));
        }

        [Fact]
        public void MaterialIsFoundById()
        {
            var material = ErgMaterialDAO.FindMaterialByID(3);
            Assert.Equal("Phosphorus trichloride", material.Name);
            Assert.Equal(1809, material.UnNumber);
            Assert.Equal(137, material.GuidePageNumber);
            Assert.Equal("PCl3", material.Formula);
            // An unknown id gives null, not an empty material.
            Assert.Null(ErgMaterialDAO.FindMaterialByID(999));
            // A material without a page number finds no guide page.
            Assert.Equal(0, new ErgMaterial().GuidePage.GuidePageNumber);
        }

        [Fact]
        public void MaterialIsFoundByUnAndName()
        {
            Assert.Equal(2, ErgMaterialDAO.FindMaterialByUnAndName("1203", "Motor spirit").MaterialId);
            // A null UN number with the French locale finds the material by its French name alone.
            Assert.Equal(1, ErgMaterialDAO.FindMaterialByUnAndName(null, "Essence", UFLocale.Locale.fr).MaterialId);
            Assert.Equal(UFLocale.Locale.fr, ErgMaterialDAO.FindMaterialByUnAndName(null, "Essence", UFLocale.Locale.fr).Locale);
            // A UN number that does not belong to the named material finds nothing, so both parts
            // must match.
            Assert.Null(ErgMaterialDAO.FindMaterialByUnAndName("1005", "Motor spirit"));
        }

        [Fact]
        public void NonDisplayFieldsAreLoadedOnFirstRead()
        {
            var waterReactive = ErgMaterialDAO.FindMaterialsByNameOrUn("phosphorus").Single();
            // Straight after a search Formula is still null; reading the flags loads the fields
            // not used for display, after which Formula reads PCl3.
            Assert.Null(waterReactive.Formula);
            Assert.True(waterReactive.IsWaterReactive);
            Assert.True(waterReactive.IsTih);
            Assert.False(waterReactive.IsChemWeapon);
            Assert.Equal("PCl3", waterReactive.Formula);

            var plain = ErgMaterialDAO.FindMaterialsByNameOrUn("gasoline").Single();
            Assert.False(plain.IsWaterReactive || plain.IsTih || plain.HasTiipadData);
        }

        [Fact]
        public void TihGasesOfADistanceRow()
        {
            // Assert.Single fails unless exactly one gas comes back for 3, while 1 gives none.
            var gas = Assert.Single(ErgMaterialDAO.findTihGases(3));
            Assert.Equal("Hydrogen chloride, anhydrous", gas.Name);
            Assert.Equal("HCl", gas.Formula);
            Assert.Empty(ErgMaterialDAO.findTihGases(1));
        }

        [Fact]
        public void SearchByNameOrUnNumber()
        {
            var byName = ErgMaterialDAO.FindMaterialsByNameOrUn("Ammonia");
            // The two name matches are expected in this order, identified by their names.
            Assert.Equal(new[] { "Ammonia, anhydrous", "Anhydrous ammonia" }, byName.Select(m => m.DisplayIdentifier));

            var byUn = ErgMaterialDAO.FindMaterialsByNameOrUn("1203");
            Assert.Equal(new[] { "Gasoline", "Motor spirit" }, byUn.Select(m => m.Name));
            // When the search text is a UN number, DisplayIdentifier shows that number for every
            // hit instead of the name.
            Assert.All(byUn, m => Assert.Equal("1203", m.DisplayIdentifier));

            Assert.Equal("Ammoniac anhydre", ErgMaterialDAO.FindMaterialsByNameOrUn("ammoniac", UFLocale.Locale.fr).First().Name);
            Assert.Empty(ErgMaterialDAO.FindMaterialsByNameOrUn("xyzzy"));
        }

        [Fact]
        public void GuidePagesAreListedWithTheirHazardHeaders()
        {
            var pages = ErgGuidePage.AllGuidePages;
            // Pages come back in ascending number order, so index 4 is page 128 and index 6 is
            // page 150.
            Assert.Equal(new[] { 111, 112, 124, 125, 128, 137, 150 }, pages.Select(p => p.GuidePageNumber));
            Assert.Equal("128 - FLAMMABLE LIQUIDS (WATER-IMMISCIBLE)", pages[4].ToString());
            Assert.True(pages[6].IntentionallyLeftBlank);
            // Index 3 of the French list is page 125 with its French hazard header.
            Assert.Equal("GAZ - CORROSIFS", GuidePageDAO.FindAll(UFLocale.Locale.fr)[3].HazardHeader);
        }

        [Fact]
        public void GuidePageSentencesInTwoLocales()
        {
            var page = GuidePageDAO.FindUnique(128);
            Assert.Equal(128, page.GuidePageNumber);
            Assert.False(page.IntentionallyLeftBlank);
            // Sentences are fetched per locale with the same codes, so index 2 is the fire heading
            // in both English and French.
            Assert.Equal(new[] { 1, 2, 3, 4 }, page.GetErgSentences(UFLocale.Locale.en).Select(s => s.Code));
            Assert.Equal("FIRE OR EXPLOSION", page.GetErgSentences(UFLocale.Locale.en)[2].StringValue);
            Assert.Equal("INCENDIE OU EXPLOSION", page.GetErgSentences(UFLocale.Locale.fr)[2].StringValue);
            // An unknown page number gives a page object numbered 0, not null as FindMaterialByID
            // does.
            Assert.Equal(0, GuidePageDAO.FindUnique(999).GuidePageNumber);
        }

        [Fact]
        public void GuideDistancesInTwoUnitSystems()
        {
            var metric = GuidePageDAO.FindGuideDistances(128, UnitSystem.Metric);
            Assert.Equal(50, metric.IsolationDistance);
            Assert.Equal("m", metric.IsolationUnit.Abbreviation);
            Assert.Equal(300, metric.EvacuationDistance);
            Assert.True(metric.EvacuationDistanceIsDownwind);
            Assert.Equal(800, metric.FireDistance);

            var imperial = GuidePageDAO.FindGuideDistances(128, UnitSystem.Imperial);
            Assert.Equal(150, imperial.IsolationDistance);
            Assert.Equal("ft", imperial.IsolationUnit.Abbreviation);
            // Each unit system has its own value and unit, here 800 m against 0.5 mi for the fire
            // distance.
            Assert.Equal(0.5, imperial.FireDistance);
            Assert.Equal("mi", imperial.FireDistanceUnit.Abbreviation);
            // A metric result is its own MetricDistances, and an imperial one links to the metric
            // numbers, 50 m isolation here.
            Assert.Same(metric.MetricDistances, metric);
            Assert.Equal(50, imperial.MetricDistances.IsolationDistance);

            // Liquid and solid isolation distances give the larger one.
            Assert.Equal(50, GuidePageDAO.FindGuideDistances(137, UnitSystem.Metric).IsolationDistance);
            // Page 150, the page left intentionally blank, has no distances and gives null.
            Assert.Null(GuidePageDAO.FindGuideDistances(150, UnitSystem.Metric));
        }
    }
}
