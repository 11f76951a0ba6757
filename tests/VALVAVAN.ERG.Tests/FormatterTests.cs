/*
 * Checks the HTML and text formatters against the test database, each test under a culture set by
 * a Cultures block so separators are predictable. It covers the TIH table for one material and for
 * several, Table 3 sections, extraction of the number in a chosen unit system from localizedNumber
 * markup, rounding and fractions, and the isolate and evacuate sentence. Most checks look for
 * exact HTML fragments, so a change to markup, class names or newlines in a formatter fails here
 * even if the page looks the same.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Formatters;
using VALVAVAN.ERG.Logic.Util;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    public class FormatterTests
    {
        /// <summary>
        /// Regex.Escape makes the fragment literal so characters such as '(' or '.' are not
        /// patterns; matches do not overlap.
        /// </summary>
        private static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void TihTableOfOneMaterialWithGasesAndNote()
        {
            using (new Cultures("en-US"))
            {
                var html = TiipadDataFormatter.FormatTiipadInfo(ErgMaterialDAO.FindMaterialByID(3), UnitSystem.Metric, UFLocale.Locale.en);
                Assert.Contains("TIH Gas / Vapor", html);
                // Material 3 gives two rows with UN 1809, one of them for the water-spill case,
                // with its TIH gas written as name then formula in parentheses.
                Assert.Equal(2, Count(html, "<td class=\"tti-un-cell\">1809</td>"));
                Assert.Contains("Phosphorus trichloride (when spilled in water)", html);
                Assert.Contains("<td class=\"tti-tih-cell\">Hydrogen chloride (HCl)</td>", html);
                Assert.Contains("<td class=\"tti-tih-cell\">None</td>", html);
                // The spill cell and the two cells after it are joined by \n, so the expected
                // fragment carries those newlines: 100 m, then 0.6 km and 1.9 km.
                Assert.Contains("<td class=\"tti-spill-cell\">100 m</td>\n<td>0.6 km</td>\n<td>1.9 km</td>", html);
            }
        }

        [Fact]
        public void TihTableOfSeveralMaterialsMergesLikeRows()
        {
            using (new Cultures("en-US"))
            {
                var materials = new List<ErgMaterial> { ErgMaterialDAO.FindMaterialByID(4), ErgMaterialDAO.FindMaterialByID(7), ErgMaterialDAO.FindMaterialByID(8) };
                var html = TiipadDataFormatter.FormatTiipadInfo(materials, UnitSystem.Imperial, UFLocale.Locale.en);
                // Two of the three materials share UN 1005 and merge into one row, their names
                // joined by '/' in either order; UN 1017 also shows once.
                Assert.Equal(1, Count(html, "<td class=\"tti-un-cell\">1005</td>"));
                Assert.Matches("(Anhydrous ammonia/Ammonia, anhydrous|Ammonia, anhydrous/Anhydrous ammonia)", html);
                Assert.Equal(1, Count(html, "<td class=\"tti-un-cell\">1017</td>"));
                // Two rows refer to Table 3 for large spills instead of giving numbers, and the
                // TIH gas heading is absent from this table.
                Assert.Equal(2, Count(html, TiipadDataFormatterResource.TiipadLargeSpillDataCellsSeeTable3));
                Assert.DoesNotContain("TIH Gas", html);
            }
        }

        [Fact]
        public void Table3TablesGroupMaterialsWithTheSameEntries()
        {
            using (new Cultures("en-US"))
            {
                var materials = new List<ErgMaterial> { ErgMaterialDAO.FindMaterialByID(8), ErgMaterialDAO.FindMaterialByID(4), ErgMaterialDAO.FindMaterialByID(7), ErgMaterialDAO.FindMaterialByID(1) };
                var html = Table3Formatter.Format(materials, UnitSystem.Metric, UFLocale.Locale.en);
                // Four materials give two Table 3 sections: the two UN 1005 materials share one
                // since their entries are the same, UN 1017 gets the other, and material 1 alone
                // gives an empty string.
                Assert.Equal(2, Count(html, "<h4 class=\"green-header\">Table 3"));
                Assert.Contains("<p class=\"table3-materials\">UN1005 Ammonia, anhydrous<br/>UN1005 Anhydrous ammonia</p>", html);
                Assert.Contains("<p class=\"table3-materials\">UN1017 Chlorine</p>", html);
                // Each section's transport entries link to in-page anchors of the form #table3-N.
                Assert.Contains("<a href=\"#table3-2\">Highway tank truck or trailer</a>", html);
                Assert.Contains("<tr><th>Night</th><td>5.7+ km</td><td>3.5 km</td><td>2.4 km</td></tr>", html);
                // The UN 1005 section is expected before the UN 1017 one.
                Assert.True(html.IndexOf("UN1005") < html.IndexOf("UN1017"));
                Assert.Equal("", Table3Formatter.Format(ErgMaterialDAO.FindMaterialByID(1), UnitSystem.Metric, UFLocale.Locale.en));
            }
        }

        [Fact]
        public void LocalizedNumbersTakeTheUnitSystemsNumber()
        {
            using (new Cultures("en-US"))
            {
                const string twoSystems = "at <localizedNumber><number><double>1.5</double><unit>km</unit></number><number><int>1</int><unit>mi</unit></number></localizedNumber>.";
                // The whole localizedNumber element is replaced by the number whose unit belongs
                // to the asked system, 1.5 km or 1 mi, and the text around it stays.
                Assert.Equal("at 1.5 km.", new LocalizedNumberExtractionFormatter(UnitSystem.Metric).Format(twoSystems));
                Assert.Equal("at 1 mi.", new LocalizedNumberExtractionFormatter(UnitSystem.Imperial).Format(twoSystems));

                // A range prints as lower, spaced dash, upper, then the unit.
                const string range = "<localizedNumber><number><range><lowerBound>10</lowerBound><upperBound>25</upperBound></range><unit>m</unit></number></localizedNumber>";
                // With no number in the asked system, the first number is used.
                Assert.Equal("10 - 25 m", new LocalizedNumberExtractionFormatter(UnitSystem.Imperial).Format(range));

                const string fraction = "<localizedNumber><number><fraction><numerator>1</numerator><denominator>3</denominator></fraction><unit>mi</unit></number></localizedNumber>";
                // A fraction prints as numerator/denominator.
                Assert.Equal("1/3 mi", new LocalizedNumberExtractionFormatter(UnitSystem.Imperial).Format(fraction));
                // Text with no localizedNumber element passes through unchanged.
                Assert.Equal("no numbers", new LocalizedNumberExtractionFormatter(UnitSystem.Metric).Format("no numbers"));
            }
        }

        [Fact]
        public void NumbersAreRoundedAndThirdsAndHalvesShownAsFractions()
        {
            using (new Cultures("en-US"))
            {
                var meters = Unit.GetUnit((int)Unit.UnitId.meters);
                // UnitFormatter rounds to two decimals and groups thousands under en-US, so
                // 1234.567 gives 1,234.57; the prefix and suffix wrap the number, not the unit.
                Assert.Equal("1,234.57 m", new UnitFormatter().FormatDouble(1234.567, meters));
                Assert.Equal("~2.5+ m", new UnitFormatter().FormatDouble(2.5, meters, "~", "+"));
                // The TIH formatter keeps one decimal, and 0.25 gives 0.2, so this midpoint goes
                // to the even digit.
                Assert.Equal("0.2 m", new TiipadDistanceFormatter(UFLocale.Locale.en).FormatDouble(0.25, meters));
                var guide = new GuideDistanceFormatter(UFLocale.Locale.en);
                Assert.Equal("1/3 m", guide.FormatDouble(1.0 / 3.0, meters));
                // A third and a half become 1/3 and 1/2, and the ~ prefix given with 0.5 is not in
                // the output; 0.34, near a third, stays decimal.
                Assert.Equal("1/2 m", guide.FormatDouble(0.5, meters, "~"));
                Assert.Equal("0.34 m", guide.FormatDouble(0.34, meters));
                // UsesUnitName shows the unit's full name instead of its abbreviation.
                Assert.Equal("meters", new UnitFormatter { UsesUnitName = true }.GetUnitLabel(meters));
            }
        }

        [Fact]
        public void GuideDistanceLabelEndsDownwindOrInAllDirections()
        {
            using (new Cultures("en-US"))
            {
                // The data-access Resource culture is set to English as well as the thread culture
                // before labels are built.
                VALVAVAN.ERG.Logic.DataAccess.Resource.Culture = UFLocale.Locale.en.asCultureInfo();
                // A null evacuation distance leaves only the isolate clause; true ends the
                // evacuate clause with downwind, false with in all directions and a footnote mark.
                Assert.Equal("ISOLATE in all directions for at least 50 m.", GuidePageDataFormatter.FormatGuideDistanceLabel("50 m", null, true));
                Assert.Equal("ISOLATE in all directions for at least 50 m and CONSIDER EVACUATION for 1 km downwind.",
                    GuidePageDataFormatter.FormatGuideDistanceLabel("50 m", "1 km", true));
                Assert.EndsWith("for 1 km in all directions<sup>*</sup>.", GuidePageDataFormatter.FormatGuideDistanceLabel("50 m", "1 km", false));
            }
        }
    }
}
