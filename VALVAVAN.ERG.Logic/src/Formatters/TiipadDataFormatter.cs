/*
 * Builds a TIH distance table as text from resource format templates, for one or more materials.
 * Each material's TIIPAD distances for the chosen unit system become TiipadFormatGroup rows. The
 * rows are sorted by UN number, and neighbouring rows with the same UN number and equal distances
 * are merged. Each merged row is filled with small-spill isolation and day and night protection
 * distances, large-spill distances or a see-Table-3 cell, and a TIH gases cell. The rows are then
 * placed in a table template whose gas column header appears only when some row has TIH gases.
 */
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Util;
using static VALVAVAN.ERG.Logic.Util.UFLocale;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VALVAVAN.ERG.Logic.Formatters
{
    public class TiipadDataFormatter
    {

        /// <summary>
        /// Joins the TIH gases for a distance as "name (formula)" entries. A formula that is
        /// already listed is skipped, so each formula is listed once.
        /// </summary>
        private static string CreateGasString(ErgTiipadDistance distance)
        {
            StringBuilder gasString = new StringBuilder();
            // This is a database query, and it runs once for every row that FormatTiipadInfo
            // formats.
            List<ErgMaterial> gases = ErgMaterialDAO.findTihGases(distance.ErgTiipadDistanceId);
            string name = "";
            HashSet<string> formulas = new HashSet<string>();
            foreach (var gas in gases)
            {


                // Add is false for a formula that is already listed.
                if (gas.Formula != null && formulas.Add(gas.Formula))
                {
                    if (gasString.Length > 0)
                        gasString.Append(TiipadDataFormatterResource.TiipadGasSeparator);

                    // Only the text before the first comma of the gas name is shown; for example,
                    // a name "A, B" gives "A".
                    string[] formulaUnNumberDelimited = gas.Name.Split(',');
                    if (formulaUnNumberDelimited.Count() > 0)
                        name = formulaUnNumberDelimited[0];

                    gasString.Append(string.Format(TiipadDataFormatterResource.TiipadGasFormat, name, gas.Formula));
                }
            }
            return gasString.ToString();
        }




        public static string FormatTiipadInfo(ErgMaterial material, UnitSystem unitSystem, Locale locale)
        {
            // Wraps the single material in a list so it goes through the same grouping and merging
            // path.
            return FormatTiipadInfo(new List<ErgMaterial> { material }, unitSystem, locale);
        }

        public static string FormatTiipadInfo(List<ErgMaterial> materials, UnitSystem unitSystem, Locale locale)
        {
            // Culture is set on the shared resource class, so it also affects any later lookup of
            // these resources outside this call.
            TiipadDataFormatterResource.Culture = UFLocale.asCultureInfo(locale);

            StringBuilder tiipadStr = new StringBuilder();

            // Groups from all materials are pooled before merging, so rows from different
            // materials with the same UN number and equal distances become one row.
            List<TiipadFormatGroup> allFormatGroups = CombineLikeTiipadRows(materials.SelectMany(material =>
                TiipadFormatGroup.List(material, unitSystem))
                .ToList());

            // Locale is set after merging because merging keeps group objects and only replaces
            // their material lists. Name needs Locale for the distance note.
            allFormatGroups.ForEach(tiipadGroup => tiipadGroup.Locale = locale);

            StringBuilder spillMainRow = new StringBuilder();
			// One three-cell template, isolation then day then night protection, serves both small
			// and large spills.
			string spillDataCells = TiipadDataFormatterResource.TiipadSpillDataCells;
            // The column is decided from the distances' TihGases property, while the cell text
            // comes from the database query in CreateGasString.
            bool hasTihGases = allFormatGroups.Any(t => t.Distance.TihGases != null && t.Distance.TihGases.Count() > 0);
            foreach (var dist in allFormatGroups)
            {
                StringBuilder smallSpillData = new StringBuilder();
                StringBuilder largeSpillData = new StringBuilder();
                string gasString = CreateGasString(dist.Distance);
                gasString = string.Format(TiipadDataFormatterResource.TihGasesCell,
                    gasString.Count() > 0 ? gasString : TiipadDataFormatterResource.NoTihGasString);
                smallSpillData.Append(
                  string.Format(spillDataCells,
                  dist.DistanceFormatter.isolationDistance(dist.Distance, SpillSize.small),
                  dist.DistanceFormatter.protectionDistance(dist.Distance, TimeOfDay.day, SpillSize.small),
                  dist.DistanceFormatter.protectionDistance(dist.Distance, TimeOfDay.night, SpillSize.small)));


                // Only the first material of a merged row decides whether large spills point to
                // Table 3.
                if (dist.Materials.First().HasTable3Data(unitSystem, locale))
                {
                    //If a large spill exists for this material, see table 3
                    largeSpillData.Append(TiipadDataFormatterResource.TiipadLargeSpillDataCellsSeeTable3);
                }
                else
                {
                    string largeIsolation = dist.DistanceFormatter.isolationDistance(dist.Distance, SpillSize.large);
                    string largeSpillDay = dist.DistanceFormatter.protectionDistance(dist.Distance, TimeOfDay.day, SpillSize.large);
                    string largeSpillNight = dist.DistanceFormatter.protectionDistance(dist.Distance, TimeOfDay.night, SpillSize.large);
                    // If any large-spill value is null, the large-spill cells stay empty rather
                    // than partly filled.
                    if (largeIsolation != null && largeSpillDay != null && largeSpillNight != null)
                    {
                       
                        largeSpillData.Append(
                            string.Format(spillDataCells, largeIsolation, largeSpillDay, largeSpillNight));
                      
                    }
                }


                // The gas cell is added only when the table header includes the gas column,
                // matching the choice made at 389.
                spillMainRow.Append(string.Format(TiipadDataFormatterResource.TiipadRow,
                    dist.DisplayUnNumber,
                    dist.Name,
                    smallSpillData.ToString(),
                    largeSpillData.ToString(),
                    hasTihGases ? gasString : ""));
            }




			// The template receives the optional gas header first and then all rows.
			tiipadStr.Append(String.Format(TiipadDataFormatterResource.TiipadTable, hasTihGases ?
                                    TiipadDataFormatterResource.TihColumnHeader :
                                    "", spillMainRow));

            return tiipadStr.ToString();

        }


        /// <summary>
        /// Combines together rows of the Tiipad info - for example, the TiipadFormatGroups of ammonium nitrate.
        /// </summary>
        /// <param name="formatGroups">All of the TiipadFormatGroups</param>
        /// <returns>TiipadFormatGroups that have been combined together.</returns>
        private static List<TiipadFormatGroup> CombineLikeTiipadRows(List<TiipadFormatGroup> formatGroups)
        {
            List<TiipadFormatGroup> combinedFormatGroups = new List<TiipadFormatGroup>();

            //Sort the formatGroups!
            formatGroups.Sort();

            // Walks the sorted groups while one group waits as pending. A matching group takes on
            // the pending group's materials and becomes pending; otherwise the pending group is
            // emitted. For example, A (UN 1005), B (UN 1005, equal distances) and C (UN 1017) give
            // [B with materials B then A, C]. Only neighbours are compared, so equal groups with
            // another same-UN group between them stay separate.
            TiipadFormatGroup lastTiipadGroup = null;
            foreach (var tiipadGroup in formatGroups)
            {
                if (lastTiipadGroup != null)
                    if (tiipadGroup.UnNumber == lastTiipadGroup.UnNumber && tiipadGroup.Distance.distancesEqual(lastTiipadGroup.Distance))
                        tiipadGroup.Materials = tiipadGroup.Materials.Concat(lastTiipadGroup.Materials).ToList();
                    else
                        combinedFormatGroups.Add(lastTiipadGroup);

                lastTiipadGroup = tiipadGroup;
            }
            // Emits the final pending group. An empty input skips this and returns an empty list.
            if (lastTiipadGroup != null)
                combinedFormatGroups.Add(lastTiipadGroup);

            return combinedFormatGroups;
        }

        /// <summary>
        /// One output row: materials sharing a single distance record, ordered by UN number.
        /// </summary>
        private class TiipadFormatGroup : IComparable<TiipadFormatGroup>
        {
            private static ILog logger = ErgLogManager.GetLogger(typeof(TiipadFormatGroup));

            #region Fields
            public List<ErgMaterial> Materials = new List<ErgMaterial>();
            public ErgTiipadDistance Distance;
            public TiipadDistanceFormatter DistanceFormatter = new TiipadDistanceFormatter(UFLocale.preferred);
            /// <summary>
            /// Locale to use for the distance note - the distance formatter uses the preferred locale
            /// </summary>
            public Locale Locale;
            #endregion Fields

            #region Properties
            public string Name {
                get {
                    // Each material name gets the note after a space when the note is non-empty.
                    // For example, X and Y with note N become "X N", then the separator, then "Y
                    // N".
                    string distanceNote = Distance.Note(Locale);
                    return String.Join(TiipadDataFormatterResource.CombinedMaterialNameSeparator, Materials.Select(material => distanceNote != null && distanceNote.Length > 0 ? String.Format("{0} {1}", material.Name, distanceNote) : String.Format("{0}", material.Name)));
                }
            }

            /// <summary>
            /// A mismatch is only logged, once for each differing material, and the first
            /// material's number is still used. An invalid first UN number gives null. Materials
            /// must be non-empty, or First throws.
            /// </summary>
            public int? UnNumber {
                get {
                    ErgMaterial first = Materials.First();
                    foreach (ErgMaterial current in Materials) {
                        if (current.UnNumber != first.UnNumber) {
                            logger.Error("The TiipadFormatGroup contains materials with mismatching UN numbers. The UN number of the first material will be returned");
                        }
                    }
                    return first.HasValidUn ? (int?)first.UnNumber : null;
                }
            }

            public string DisplayUnNumber {
                get {
                    // Rows without a valid UN number show "--".
                    return UnNumber.HasValue ? string.Format("{0}", UnNumber.Value) : "--";
                }
            }

            #endregion Properties
            #region Methods
            public TiipadFormatGroup(List<ErgMaterial> materials, ErgTiipadDistance distance)
            {
                // The list is stored by reference, so merging assigns a new concatenated list
                // instead of changing this one.
                this.Materials = materials;
                this.Distance = distance;
            }

            public TiipadFormatGroup(ErgMaterial material, ErgTiipadDistance distance)
                : this(new List<ErgMaterial>() { material }, distance)
            {

            }

            public static List<TiipadFormatGroup> List(ErgMaterial material, UnitSystem unitSystem)
            {
                // Creates one group per TIIPAD distance for the unit system, each holding just
                // this material.
                return material.Tiipads(unitSystem).Select(distance => new TiipadFormatGroup(material, distance)).ToList();
            }

            public int CompareTo(TiipadFormatGroup other)
            {
                // A null UN number compares as 0. Because List.Sort is not stable, groups with the
                // same number can come out in any order.
                return (UnNumber.HasValue ? UnNumber.Value : 0).CompareTo(other.UnNumber.HasValue ? other.UnNumber.Value : 0);
            }
            #endregion Methods
        }
    }

}
