using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using static VALVAVAN.ERG.Logic.Util.UFLocale;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VALVAVAN.ERG.Logic.Formatters
{
    /// <summary>
    /// Builds the HTML for Table 3 protective-action distances. Materials whose entries have equal
    /// distances share one table.
    /// </summary>
    public class Table3Formatter
    {
        private class ErgTable3FormatGroup
        {
            private List<ErgMaterial> mMaterials;   //One or more ERG materials to display
            private List<ErgTable3> mTable3Info;    //Table 3 information applicable to the ERG materials.

            public ErgTable3FormatGroup(List<ErgMaterial> materials, List<ErgTable3> table3Info)
            {
                this.mMaterials = materials;
                this.mTable3Info = table3Info;
            }

            public List<ErgMaterial> Materials
            {
                get { return mMaterials; }
            }

            public List<ErgTable3> Table3Info
            {
                get { return mTable3Info; }
            }

            //Combines the list of materials into a vertical list of table3 output, grouped by common ERG materials
            public static List<ErgTable3FormatGroup> combineIntoGroups(List<ErgMaterial> materials, UnitSystem unitSystem, Locale locale)
            {
                // Sorts the caller's list in place, so grouping only merges materials that are
                // next to each other in UN-number order.
                materials.Sort(ErgMaterial.CompareByUn);
                List<ErgTable3FormatGroup> list = new List<ErgTable3FormatGroup>();
                List<ErgMaterial> matList = new List<ErgMaterial>();
                List<ErgTable3> table3List = new List<ErgTable3>();    //master list to compare to.
                foreach (ErgMaterial m in materials)
                {
                    // Materials with no Table 3 entries are skipped and do not break a run of
                    // matching neighbours.
                    List<ErgTable3> currentList = ErgTable3DAO.Find(m, unitSystem, locale); //list of table 3 entries for a single ERG material.

                    if (currentList != null && currentList.Count > 0)
                    {
                        // The first material with entries always starts a new group, because the
                        // master list is still empty and the comparison returns false on an empty
                        // list.
                        if (compareTable3List(table3List, currentList))
                        {
                            matList.Add(m);
                        }
                        else
                        {
                            if (matList.Count > 0)
                            {
                                // The group keeps the previous material's entries, since the
                                // master list has not yet been moved to the current one.
                                ErgTable3FormatGroup newGroup = new ErgTable3FormatGroup(matList, table3List);
                                list.Add(newGroup);
                            }
                            matList = new List<ErgMaterial>();
                            matList.Add(m);
                        }
                        // After this line the master list is always the latest material's entries.
                        // A group is compared only with the material just before it, not with the
                        // group's first member.
                        table3List = currentList;
                    }
                }

                // table3List is never null, so this always adds the last group. If no material had
                // entries, that group has no materials and no entries, and FormatTable3Group turns
                // it into an empty string.
                if (table3List != null)
                {
                    ErgTable3FormatGroup newGroup = new ErgTable3FormatGroup(matList, table3List);
                    list.Add(newGroup);
                }

                return list;

            }

            public string HtmlDescription
            {
                get
                {
                    return string.Join(Table3FormatterResource.Table3FormatGroupSeparator, mMaterials.Select(m => 
                        string.Format(Table3FormatterResource.Table3FormatGroupDescription, m.UnNumber, m.Name)));
                }
            }

            /*
             *  @param list1 - the list of Table3 entries to be compared to.
             *  @param list2 - the list of Table3 entries to compare to list1.
             *  @return true if list1 and list2 are equivalent; otherwise, returns false.
             */
            private static bool compareTable3List(List<ErgTable3> list1, List<ErgTable3> list2)
            {
                // Two empty lists count as different, so empty entry lists never merge materials.
                if (list1.Count == 0 || list2.Count == 0) return false;

                bool returnVal = true;
                if (list1.Count == list2.Count)
                {
                    // Compares entries position by position. Equal distances in a different order
                    // count as a difference, which relies on the DAO returning entries in a stable
                    // order.
                    for (int i = 0; i < list1.Count; i++)
                    {
                        if (!list1[i].areDistancesEqual(list2[i]))
                        {
                            returnVal = false;
                            break;
                        }
                    }
                }
                else
                {
                    returnVal = false;
                }
                return returnVal;
            }
        }


        //Formats the table 3 output for a single material.
        public static string Format(ErgMaterial material, UnitSystem unitSystem, Locale locale)
        {
            return Format(new List<ErgMaterial>() { material }, unitSystem, locale);
        }

        //Formats the table 3 output for multiple materials to ensure no duplicate information gets displayed, if applicable
        public static string Format(List<ErgMaterial> materials, UnitSystem unitSystem, Locale locale)
        {
            StringBuilder retVal = new StringBuilder();
            List<ErgTable3FormatGroup> groupList = ErgTable3FormatGroup.combineIntoGroups(materials, unitSystem, locale);

            if (groupList.Count > 0)
            {
                foreach (ErgTable3FormatGroup group in groupList)
                {
                    retVal.Append(FormatTable3Group(group, unitSystem, locale));
                }
            }

            return retVal.ToString();
        }


        /* 
         * helper method that does the work of displaying the Table 3 information
         * @param materials - list of materials to display Table 3 information for.
         * @param the list of Table3 entries to display.
        
        * c_format_table_3_prot()
        * This function generates HTML rows containing 'Table 3 Protective
        * Action Distances' info.
        *
        * Arguments dictating exposure material and unit system are bundled
        * together in the form of a distance formatter object, which is also
        * responsible for providing information over distance calculation.
         *
        * NOTE: This function is responsible for the HTML code only, the formatting
        * for the individual numbers and nested tags is done by the distance
        * formatter objects' member functions.
        */
        private static string FormatTable3Group(ErgTable3FormatGroup formatGroup, UnitSystem unitSystem, Locale locale)
        {

            // Sets the resource cultures before any template or wind label is read. These are
            // static, so they affect every other user of these resources.
            TiipadDataFormatterResource.Culture = locale.asCultureInfo();

            Table3FormatterResource.Culture = locale.asCultureInfo();
            string linkTemplate = Table3FormatterResource.Table3Link;
            string tableTemplate = Table3FormatterResource.Table3Table;

            StringBuilder names = new StringBuilder();
            StringBuilder table = new StringBuilder();

            // Starts at 1 and is passed both to the table and to the link, so each container-type
            // link points at its own table. For example, two containers give indices 1 and 2.
            int counter = 1;

            // Distances are formatted with the preferred locale, not the locale passed in. Only
            // the wind labels follow the unitSystem argument.
            ErgTable3DistanceFormatter distanceFormatter = new ErgTable3DistanceFormatter(Util.UFLocale.preferred);
            foreach (ErgTable3 table3Data in formatGroup.Table3Info)
            {
                // Positional template arguments: 0 index, 1 container name, 2 isolation distance,
                // 3 to 5 the low, moderate and high wind labels, 6 to 8 day distances, 9 to 11
                // night distances.
                table.Append(string.Format(tableTemplate,
                    counter,
                    table3Data.ContainerType.ContainerTypeName,
                    distanceFormatter.IsolationDistance(table3Data),
                    unitSystem == UnitSystem.Metric ? TiipadDataFormatterResource.LowWindMetric : TiipadDataFormatterResource.LowWindImperial,
                    unitSystem == UnitSystem.Metric ? TiipadDataFormatterResource.ModerateWindMetric : TiipadDataFormatterResource.ModerateWindImperial,
                    unitSystem == UnitSystem.Metric ? TiipadDataFormatterResource.HighWindMetric : TiipadDataFormatterResource.HighWindImperial,
                    distanceFormatter.ProtectionDistance(table3Data, TimeOfDay.day, WindSpeed.low),
                    distanceFormatter.ProtectionDistance(table3Data, TimeOfDay.day, WindSpeed.moderate),
                    distanceFormatter.ProtectionDistance(table3Data, TimeOfDay.day, WindSpeed.high),
                    distanceFormatter.ProtectionDistance(table3Data, TimeOfDay.night, WindSpeed.low),
                    distanceFormatter.ProtectionDistance(table3Data, TimeOfDay.night, WindSpeed.moderate),
                    distanceFormatter.ProtectionDistance(table3Data, TimeOfDay.night, WindSpeed.high)));

                names.Append(string.Format(linkTemplate, counter, table3Data.ContainerType.ContainerTypeName));
                counter++;
            }

            StringBuilder retVal = new StringBuilder();

            // A group with no entries gives an empty string, so no header is written without
            // tables.
            if (names.Length > 0 && table.Length > 0)
            {
                retVal.Append(string.Format(Table3FormatterResource.Table3Header,
                        formatGroup.HtmlDescription,                    //ERG material description
                        names
                    )).Append(table);
            }

            return retVal.ToString();
        }

    }
}
