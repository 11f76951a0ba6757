/*
 * Loads high-explosive IED standoff rows, together with their per-locale text, into ErgIedHiExp
 * objects. SELECT_ALL_COLUMNS joins the base table to its locale table and to the units table
 * through the explosives capacity unit, and each finder appends a WHERE that picks a unit system
 * and a locale. `find` returns one record through QueryBuilder, while findAll runs its own command
 * and reader loop on a DbConnectionFactory connection, wrapping errors in DataAccessException and
 * closing reader and connection in finally. The one-argument findAll uses the `preferred` locale.
 */
using System;
using System.Collections.Generic;
using System.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using static VALVAVAN.ERG.Logic.Util.UFLocale;


namespace VALVAVAN.ERG.Logic.DataAccess.DAO {
    public class ErgIedStandoffHiExpDAO {
        private static string BASE_TABLE = "erg_ied_standoff_hiexp";
        private static string BASE_TABLE_ALIAS = "i";

        /// <summary>
        /// Numeric columns of the base table; DISTANCE_UNITS_ID is read but is not part of any
        /// join.
        /// </summary>
        private static string ID = "erg_ied_standoff_hiexp_id";
        private static string EXPLOSIVES_CAPACITY = "explosives_capacity";
        private static string EXPLOSIVES_CAPACITY_UNITS_ID = "explosives_capacity_units_id";
        private static string MANDATORY_EVACUATION_DISTANCE = "mandatory_evac_dist";
        private static string SHELTER_IN_PLACE_ZONE_LOW = "shelter_in_place_zone_low";
        private static string SHELTER_IN_PLACE_ZONE_HIGH = "shelter_in_place_zone_high";
        private static string PREFERRED_EVACUATION_DISTANCE = "preferred_evac_dist";
        private static string DISTANCE_UNITS_ID = "distance_units_id";

        private static string LOCALIZED_TABLE = "erg_ied_standoff_hiexp_locale";
        private static string LOCALIZED_TABLE_ALIAS = "il";

        /// <summary>
        /// Same column name as ID, but in the locale table; it is the key joining each localized
        /// row to its base row.
        /// </summary>
        private static string LOCALIZED_TABLE_BASE_TABLE_ID = "erg_ied_standoff_hiexp_id";
        private static string LOCALE_ID = "locale_id";
        private static string THREAT_DESCRIPTION = "threat_desc";
        private static string ICON_RESOURCE_NAME = "icon_resource_name";
        private static string PREFERRED_EVACUATION_DISTANCE_PREFIX = "preferred_evac_dist_prefix";

        /// <summary>
        /// Alias for the units table, whose name and columns come from UnitDAO.UnitTable.
        /// </summary>
        private static string UNIT_TABLE_ALIAS = "u";

        /// <summary>
        /// Ends after the joins with no WHERE, so callers must begin their filter with WHERE.
        /// Because the joins are inner, a base row without any localized row drops out, and a base
        /// row with several locales yields one row per locale until the locale filter is added.
        /// </summary>
        private static string SELECT_ALL_COLUMNS = $@"
        SELECT {BASE_TABLE_ALIAS}.{ID}, {BASE_TABLE_ALIAS}.{EXPLOSIVES_CAPACITY}, {BASE_TABLE_ALIAS}.{EXPLOSIVES_CAPACITY_UNITS_ID}, 
        {BASE_TABLE_ALIAS}.{MANDATORY_EVACUATION_DISTANCE}, {BASE_TABLE_ALIAS}.{SHELTER_IN_PLACE_ZONE_LOW}, 
        {BASE_TABLE_ALIAS}.{SHELTER_IN_PLACE_ZONE_HIGH}, {BASE_TABLE_ALIAS}.{PREFERRED_EVACUATION_DISTANCE}, {BASE_TABLE_ALIAS}.{DISTANCE_UNITS_ID},
        {LOCALIZED_TABLE_ALIAS}.{LOCALE_ID}, {LOCALIZED_TABLE_ALIAS}.{THREAT_DESCRIPTION}, {LOCALIZED_TABLE_ALIAS}.{ICON_RESOURCE_NAME}, 
        {LOCALIZED_TABLE_ALIAS}.{PREFERRED_EVACUATION_DISTANCE_PREFIX}
        FROM {BASE_TABLE} {BASE_TABLE_ALIAS}
        INNER JOIN {LOCALIZED_TABLE} {LOCALIZED_TABLE_ALIAS}
            ON {BASE_TABLE_ALIAS}.{ID} = {LOCALIZED_TABLE_ALIAS}.{LOCALIZED_TABLE_BASE_TABLE_ID}
        INNER JOIN {UnitDAO.UnitTable.TABLE_NAME} {UNIT_TABLE_ALIAS}
            ON {BASE_TABLE_ALIAS}.{EXPLOSIVES_CAPACITY_UNITS_ID} = {UNIT_TABLE_ALIAS}.{UnitDAO.UnitTable.ID}
        ";

        /// <summary>
        /// Maps the reader's current row: text fields come from the locale table, numbers and unit
        /// ids from the base table. The caller must already have advanced the reader.
        /// </summary>
        private static ErgIedHiExp ReadHiExpIed(IDataReader dataRdr) {
            return new ErgIedHiExp {
                ErgIedStandoffHiExpId = QueryUtil.GetInt(dataRdr, ID),
                Description = QueryUtil.GetString(dataRdr, THREAT_DESCRIPTION),
                IconResourceName = QueryUtil.GetString(dataRdr, ICON_RESOURCE_NAME),
                PreferredEvacDistPrefix = QueryUtil.GetString(dataRdr, PREFERRED_EVACUATION_DISTANCE_PREFIX),
                ExplosivesCapacity = QueryUtil.GetDouble(dataRdr, EXPLOSIVES_CAPACITY),
                MandatoryEvacDist = QueryUtil.GetDouble(dataRdr, MANDATORY_EVACUATION_DISTANCE),
                ShelterInPlaceZoneLow = QueryUtil.GetDouble(dataRdr, SHELTER_IN_PLACE_ZONE_LOW),
                ShelterInPlaceZoneHigh = QueryUtil.GetDouble(dataRdr, SHELTER_IN_PLACE_ZONE_HIGH),
                PreferredEvacDistance = QueryUtil.GetDouble(dataRdr, PREFERRED_EVACUATION_DISTANCE),
                ExplosivesCapacityUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, EXPLOSIVES_CAPACITY_UNITS_ID)),
                DistanceUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, DISTANCE_UNITS_ID))
            };
        }

        /// <summary>
        /// Filters on id, on the unit system of the explosives capacity unit, and on locale;
        /// mapping and the single-result handling are left to QueryBuilder.Retrieve.
        /// </summary>
        public static ErgIedHiExp find(int id, UnitSystem unitSystem, Locale locale) {
            string query = $@"
                {SELECT_ALL_COLUMNS}
                WHERE {BASE_TABLE_ALIAS}.{ID} = @id
                    AND {UNIT_TABLE_ALIAS}.{UnitDAO.UnitTable.UNIT_SYSTEM} = @unitSystem
                    AND {LOCALIZED_TABLE_ALIAS}.{LOCALE_ID} = @locale
                ";

            return new QueryBuilder<ErgIedHiExp>(query)
                .AddIntParam("@id", id)
                .AddIntParam("@unitSystem", unitSystem)
                .AddIntParam("@locale", locale)
                .Retrieve(ReadHiExpIed);
        }

        public static List<ErgIedHiExp> findAll(UnitSystem unitSystem) {
            return findAll(unitSystem, preferred);
        }

        /// <summary>
        /// Returns an empty list when no row matches both filters. The parameter names are held in
        /// locals so the SQL text and the bound parameters use the same strings.
        /// </summary>
        public static List<ErgIedHiExp> findAll(UnitSystem unitSystem, Locale locale) {
            List<ErgIedHiExp> iedHiExpList = new List<ErgIedHiExp>();
            string localeParam = "@locale";
            string unitParam = "@unitSystem";
            string sql = $@"{SELECT_ALL_COLUMNS} 
                    WHERE {UNIT_TABLE_ALIAS}.{UnitDAO.UnitTable.UNIT_SYSTEM} = {unitParam}
                    AND {LOCALIZED_TABLE_ALIAS}.{LOCALE_ID} = {localeParam}";

            // Declared outside the try so the finally block can close it; it stays null if the
            // failure comes before ExecuteReader.
            IDataReader dataRdr = null;
            IDbConnection conn = DbConnectionFactory.Instance.GetConnection();

            try {
                using (IDbCommand command = conn.CreateCommand()) {
                    command.CommandText = sql;
                    command.CommandType = CommandType.Text;

                    IDbDataParameter localeIDataParam = command.CreateParameter();
                    localeIDataParam.ParameterName = localeParam;
                    localeIDataParam.DbType = DbType.Double;
                    localeIDataParam.Direction = ParameterDirection.Input;
                    localeIDataParam.Value = locale;
                    command.Parameters.Add(localeIDataParam);

                    IDbDataParameter unitSystemIDataParam = command.CreateParameter();
                    unitSystemIDataParam.ParameterName = unitParam;
                    unitSystemIDataParam.DbType = DbType.Int32;
                    unitSystemIDataParam.Direction = ParameterDirection.Input;
                    unitSystemIDataParam.Value = unitSystem;
                    command.Parameters.Add(unitSystemIDataParam);

                    // Opened only after both parameters are attached, just before execution.
                    DbConnectionFactory.Open(conn);

                    dataRdr = command.ExecuteReader();
                    while (dataRdr.Read()) {
                        ErgIedHiExp ergIed = ReadHiExpIed(dataRdr);
                        iedHiExpList.Add(ergIed);
                    }
                }
            } catch (Exception e) {
                // Any exception, including one raised while mapping a row, is wrapped with the
                // original kept as inner exception.
                throw new DataAccessException("Error retrieving HiExp IED list", e);
            } finally {
                // The reader is closed before the connection it reads from.
                if (dataRdr != null) {
                    dataRdr.Close();
                }

                if (conn != null) {
                    DbConnectionFactory.Close(conn);
                }
            }
            return iedHiExpList;
        }
    }
}
