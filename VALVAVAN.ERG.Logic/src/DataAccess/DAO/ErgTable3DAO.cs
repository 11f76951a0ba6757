/*
 * Loads protective-distance rows for a material and turns each row into an ErgTable3 bound to the
 * caller's material. The rows come from a table joined to its container types, material keys and
 * units. Every query starts from the shared SELECT_ALL_COLUMNS text, appends a WHERE clause with
 * named parameters, and passes the result to QueryBuilder, whose callbacks call CreateTable3 once
 * per row. Retrieve filters by container type name as well as material, locale and unit system,
 * while Find leaves out the container type. GetContainerType separately maps a container name to
 * the row with the same id in another locale, and the nested classes hold the table and column
 * names that all the SQL is built from.
 */
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Util;
using System;
using System.Collections.Generic;
using System.Data;

namespace VALVAVAN.ERG.Logic.DataAccess.DAO {

    /// <summary>
    /// Every member is static, so the class keeps no state between calls.
    /// </summary>
    public class ErgTable3DAO {


        /// <summary>
        /// Placeholders are filled in pairs as table and column: first the seventeen selected
        /// columns, then the FROM and three joins. The unit table is joined on the isolation unit
        /// id, so the unit system that Retrieve and Find filter on belongs to the isolation unit,
        /// not the protection unit. CreateTable3 reads columns by name, so a column added here must
        /// also be read there, and the later placeholder numbers must shift to match.
        /// </summary>
        private static string SELECT_ALL_COLUMNS = String.Format(" SELECT {0}.{1}, {2}.{3}, {4}.{5},\r\n" +
                    "                    {6}.{7}, {8}.{9},\r\n" +
                    "                    {10}.{11}, {12}.{13},\r\n" +
                    "                    {14}.{15}, {16}.{17},\r\n" +
                    "                    {18}.{19}, {20}.{21},\r\n" +
                    "                    {22}.{23}, {24}.{25},\r\n" +
                    "                    {26}.{27}, {28}.{29},\r\n" +
                    "                    {30}.{31}, {32}.{33}\r\n" +
                    "                FROM {34}\r\n" +
                    "                INNER JOIN {35}\r\n" +
                    "                    ON {36}.{37} = {38}.{39}\r\n" +
                    "                INNER JOIN {40}\r\n" +
                    "                    ON {42}.{43} = {44}.{45}\r\n" +
                    "                INNER JOIN {46}\r\n" +
                    "                    ON {48}.{49} = {50}.{51}",
                Table3MaterialKeyTable.TABLE_NAME, Table3MaterialKeyTable.MATERIAL_ID,
                Table3Table.TABLE_NAME, Table3Table.CONTAINER_TYPE_ID,
                ContainerTypeTable.TABLE, ContainerTypeTable.CONTAINER_TYPE,
                Table3Table.TABLE_NAME, Table3Table.ISOLATION_DISTANCE,
                Table3Table.TABLE_NAME, Table3Table.ISOLATION_UNIT_ID,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_DAY_LOW,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_DAY_LOW_SUFFIX,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_DAY_MODERATE,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_DAY_MODERATE_SUFFIX,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_DAY_HIGH,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_NIGHT_LOW,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_NIGHT_LOW_SUFFIX,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_NIGHT_MODERATE,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_NIGHT_MODERATE_SUFFIX,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_NIGHT_HIGH,
                Table3Table.TABLE_NAME, Table3Table.PROTECTION_UNIT_ID,
                UnitDAO.UnitTable.TABLE_NAME, UnitDAO.UnitTable.UNIT_SYSTEM,
                Table3Table.TABLE_NAME, ContainerTypeTable.TABLE,
                Table3Table.TABLE_NAME, Table3Table.CONTAINER_TYPE_ID,
                ContainerTypeTable.TABLE, ContainerTypeTable.ID,
                Table3MaterialKeyTable.TABLE_NAME, Table3Table.TABLE_NAME,
                Table3Table.TABLE_NAME, Table3Table.ID,
                Table3MaterialKeyTable.TABLE_NAME, Table3MaterialKeyTable.TABLE3_ID,
                UnitDAO.UnitTable.TABLE_NAME, Table3Table.TABLE_NAME,
                Table3Table.TABLE_NAME, Table3Table.ISOLATION_UNIT_ID,
                UnitDAO.UnitTable.TABLE_NAME, UnitDAO.UnitTable.ID);

        /// <summary>
        /// Uses UFLocale.preferred as the locale for container type names.
        /// </summary>
        public static ErgTable3 Retrieve(ErgMaterial material, ErgContainerType containerType, UnitSystem unitSystem) {
            return Retrieve(material, containerType, UFLocale.preferred, unitSystem);
        }

        /// <summary>
        /// Builds the filtered query and returns whatever QueryBuilder.Retrieve produces from the
        /// matching rows, each made by CreateTable3 with the given material attached. The container
        /// type is matched by its name text within the given locale, not by its id, so the name
        /// passed in must be the one stored for that locale.
        /// </summary>
        public static ErgTable3 Retrieve(ErgMaterial material, ErgContainerType containerType, UFLocale.Locale locale, UnitSystem unitSystem) {
            // The material column is written here as a literal instead of through
            // Table3MaterialKeyTable.MATERIAL_ID. Both spell the same column name, so renaming one
            // requires renaming the other.
            String query = String.Format("{0} \r\n" +
                    "                    WHERE {1}.erg_material_id = {2}\r\n" +
                    "                        AND {3}.{4} = {5}\r\n" +
                    "                        AND {6}.{7} = {8}\r\n" +
                    "                        AND {9}.{10} = {11}\r\n" +
                    "                    ORDER BY {12}.{13}",
                    SELECT_ALL_COLUMNS,
                    Table3MaterialKeyTable.TABLE_NAME, "@materialId",
                    ContainerTypeTable.TABLE, ContainerTypeTable.CONTAINER_TYPE, "@containerType",
                    ContainerTypeTable.TABLE, ContainerTypeTable.LOCALE_ID, "@locale",
                    UnitDAO.UnitTable.TABLE_NAME, UnitDAO.UnitTable.UNIT_SYSTEM, "@unitSystem",
                    Table3Table.TABLE_NAME, Table3Table.CONTAINER_TYPE_ID);

            // Values are bound as parameters, not spliced into the SQL text. The locale and unit
            // system enums are cast to int to compare with the numeric id columns.
            return new QueryBuilder<ErgTable3>(query)
                .AddIntParam("@materialId", material.MaterialId)
                .AddStringParam("@containerType", containerType.ContainerTypeName)
                .AddIntParam("@locale", (int)locale)
                .AddIntParam("@unitSystem", (int)unitSystem)
                .Retrieve(reader => { return CreateTable3(reader, material); });
        }
        /// <summary>
        /// Uses UFLocale.preferred as the locale.
        /// </summary>
        public static List<ErgTable3> Find(ErgMaterial material, UnitSystem unitSystem) {
            return Find(material, unitSystem, UFLocale.preferred);
        }

        /// <summary>
        /// Returns the table3 rows keyed to the material whose container type is in the given
        /// locale and whose isolation unit is in the given unit system. Each row becomes one
        /// ErgTable3 through CreateTable3, ordered by container type id. Unlike Retrieve, this
        /// applies no container type filter, so a material with several container types yields
        /// several entries.
        /// </summary>
        public static List<ErgTable3> Find(ErgMaterial material, UnitSystem unitSystem, UFLocale.Locale locale) {
            String query = String.Format("{0}\r\n" +
                    "                    WHERE {1}.erg_material_id = {2}\r\n" +
                    "                        AND {3}.{4} = {5}\r\n" +
                    "                        AND {6}.{7} = {8}\r\n" +
                    "                    ORDER BY {9}.{10}",
                    SELECT_ALL_COLUMNS,
                    Table3MaterialKeyTable.TABLE_NAME, "@materialId",
                    ContainerTypeTable.TABLE, ContainerTypeTable.LOCALE_ID, "@locale",
                    UnitDAO.UnitTable.TABLE_NAME, UnitDAO.UnitTable.UNIT_SYSTEM, "@unitSystem",
                    Table3Table.TABLE_NAME, Table3Table.CONTAINER_TYPE_ID);

            return new QueryBuilder<ErgTable3>(query)
                .AddIntParam("@materialId", material.MaterialId)
                .AddIntParam("@locale", (int)locale)
                .AddIntParam("@unitSystem", (int)unitSystem)
                .Find(reader => { return CreateTable3(reader, material); });
        }

        /// <summary>
        /// Translates a container type name into its counterpart in another locale. The subquery
        /// finds the id of the row whose name matches, in any locale, and the outer query selects
        /// the row with that id in the wanted locale. This relies on rows for one container type
        /// sharing an id across locales. For example, a name stored under locale 1 with id 3
        /// returns the locale 2 row with id 3 when locale 2 is asked for. The subquery is compared
        /// with =, so it must return a single id.
        /// </summary>
        public static ErgContainerType GetContainerType(string associatedContainerName, UFLocale.Locale locale) {
            String query = String.Format("SELECT ect1.{0}, ect1.{1}\r\n" +
                    "                    FROM {2} ect1\r\n" +
                    "                    WHERE ect1.{3} = {4} ",
                    ContainerTypeTable.ID, ContainerTypeTable.CONTAINER_TYPE, ContainerTypeTable.TABLE, ContainerTypeTable.LOCALE_ID, "@locale") +
                    String.Format("AND ect1.{0} = (\r\n" +
                    "                        SELECT ect2.{1}\r\n" +
                    "                        FROM {2} ect2\r\n" +
                    "                        WHERE ect2.{3} = {4})",
                    ContainerTypeTable.ID, ContainerTypeTable.ID, ContainerTypeTable.TABLE, ContainerTypeTable.CONTAINER_TYPE, "@containerType");

            // Only the id and name are read, so the result carries no locale.
            return new QueryBuilder<ErgContainerType>(query)
                .AddIntParam("@locale", locale)
                .AddStringParam("@containerType", associatedContainerName)
                .Retrieve(reader => { return new ErgContainerType { ContainerTypeId = QueryUtil.GetInt(reader, ContainerTypeTable.ID), ContainerTypeName = QueryUtil.GetString(reader, ContainerTypeTable.CONTAINER_TYPE) }; });
        }

        /// <summary>
        /// Maps the current reader row to an ErgTable3 by column name, so every name it reads must
        /// be selected in SELECT_ALL_COLUMNS. Unit ids are resolved to Unit objects through
        /// Unit.GetUnit, and the unit system integer is cast back to the UnitSystem enum. The
        /// material comes from the caller instead of the row, because the row carries only the
        /// material id.
        /// </summary>
        private static ErgTable3 CreateTable3(IDataReader dataRdr, ErgMaterial material) {
            return new ErgTable3(material) {
                ContainerType = new ErgContainerType(QueryUtil.GetInt(dataRdr, Table3Table.CONTAINER_TYPE_ID), QueryUtil.GetString(dataRdr, ContainerTypeTable.CONTAINER_TYPE)),
                IsolateDist = QueryUtil.GetDouble(dataRdr, Table3Table.ISOLATION_DISTANCE),
                IsolationUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, Table3Table.ISOLATION_UNIT_ID)),
                ProtDayLow = QueryUtil.GetDouble(dataRdr, Table3Table.PROTECTION_DAY_LOW),
                ProtDayLowSuffix = QueryUtil.GetString(dataRdr, Table3Table.PROTECTION_DAY_LOW_SUFFIX),
                ProtDayMod = QueryUtil.GetDouble(dataRdr, Table3Table.PROTECTION_DAY_MODERATE),
                ProtDayModSuffix = QueryUtil.GetString(dataRdr, Table3Table.PROTECTION_DAY_MODERATE_SUFFIX),
                ProtDayHigh = QueryUtil.GetDouble(dataRdr, Table3Table.PROTECTION_DAY_HIGH),
                ProtNightLow = QueryUtil.GetDouble(dataRdr, Table3Table.PROTECTION_NIGHT_LOW),
                ProtNightLowSuffix = QueryUtil.GetString(dataRdr, Table3Table.PROTECTION_NIGHT_LOW_SUFFIX),
                ProtNightMod = QueryUtil.GetDouble(dataRdr, Table3Table.PROTECTION_NIGHT_MODERATE),
                ProtNightModSuffix = QueryUtil.GetString(dataRdr, Table3Table.PROTECTION_NIGHT_MODERATE_SUFFIX),
                ProtNightHigh = QueryUtil.GetDouble(dataRdr, Table3Table.PROTECTION_NIGHT_HIGH),
                ProtectionUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, Table3Table.PROTECTION_UNIT_ID)),
                UnitSystem = (UnitSystem)QueryUtil.GetInt(dataRdr, UnitDAO.UnitTable.UNIT_SYSTEM)
            };
        }

        /// <summary>
        /// Holds column names for the table3 rows. Each protection band has a numeric column; the
        /// low and moderate bands also have a text suffix column, and the high bands have none.
        /// </summary>
        private class Table3Table {
            public static String TABLE_NAME = "erg_table3";
            /// <summary>
            /// Has the same text as Table3MaterialKeyTable.TABLE3_ID, and the join pairs these two
            /// columns.
            /// </summary>
            public static String ID = "erg_table3_id";
            /// <summary>
            /// Has the same text as ContainerTypeTable.ID; CreateTable3 reads the container type id
            /// under this name, and the SELECT takes it from the table3 side of the join.
            /// </summary>
            public static String CONTAINER_TYPE_ID = "erg_table3_container_type_id";
            public static String ISOLATION_DISTANCE = "isolate_dist";
            public static String ISOLATION_UNIT_ID = "iso_units_id";
            public static String PROTECTION_DAY_LOW = "prot_day_low";
            public static String PROTECTION_DAY_LOW_SUFFIX = "prot_day_low_suffix";
            public static String PROTECTION_DAY_MODERATE = "prot_day_mod";
            public static String PROTECTION_DAY_MODERATE_SUFFIX = "prot_day_mod_suffix";
            public static String PROTECTION_DAY_HIGH = "prot_day_high";
            public static String PROTECTION_NIGHT_LOW = "prot_night_low";
            public static String PROTECTION_NIGHT_LOW_SUFFIX = "prot_night_low_suffix";
            public static String PROTECTION_NIGHT_MODERATE = "prot_night_mod";
            public static String PROTECTION_NIGHT_MODERATE_SUFFIX = "prot_night_mod_suffix";
            public static String PROTECTION_NIGHT_HIGH = "prot_night_high";
            public static String PROTECTION_UNIT_ID = "prot_units_id";
        }

        /// <summary>
        /// Link table that ties materials to table3 rows; Retrieve and Find filter on its material
        /// column.
        /// </summary>
        private class Table3MaterialKeyTable {
            public static String TABLE_NAME = "erg_table3_material_key";
            public static String MATERIAL_ID = "erg_material_id";
            public static String TABLE3_ID = "erg_table3_id";
        }

        /// <summary>
        /// Container type names are stored one row per locale, and LOCALE_ID picks the locale used
        /// by Retrieve, Find and GetContainerType.
        /// </summary>
        private class ContainerTypeTable {
            public static String TABLE = "erg_table3_container_type";
            public static String ID = "erg_table3_container_type_id";
            public static String LOCALE_ID = "locale_id";
            public static String CONTAINER_TYPE = "container_type";
        }
    }
}
