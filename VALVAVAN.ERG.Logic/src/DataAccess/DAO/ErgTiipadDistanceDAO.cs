/*
 * Reads distance rows for a material from erg_tiipad_distance, joined to the unit table and
 * filtered by unit system, and builds an ErgTiipadDistance from each row. Each lookup builds its
 * SQL from SELECT_USED_COLUMNS, binds integer parameters, gets a connection from
 * DbConnectionFactory, opens it just before executing, and feeds each row to Create. In finally it
 * closes the reader and then the connection. Errors raised inside the try are rethrown as
 * DataAccessException. Note runs its own join against the localized note table and returns one
 * text in the requested locale.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

#endregion

namespace VALVAVAN.ERG.Logic.DataAccess.DAO
{
    public class ErgTiipadDistanceDAO
    {
        public static string BASE_TABLE = "erg_tiipad_distance";
        public static string BASE_TABLE_ALIAS = "etd";
        public static string ID = "erg_tiipad_distance_id";
        public static string MATERIAL_ID = "erg_material_id";
        public static string SMALL_ISOLATION = "small_iso";
        public static string SMALL_PROTECTION_DAY = "small_protd_day";
        public static string SMALL_PROTECTION_NIGHT = "small_protd_night";
        public static string LARGE_ISOLATION = "large_iso";
        public static string LARGE_PROTECTION_DAY = "large_protd_day";
        public static string LARGE_PROTECTION_DAY_SUFFIX = "large_protd_day_suffix";
        public static string LARGE_PROTECTION_NIGHT = "large_protd_night";
        public static string LARGE_PROTECTION_NIGHT_SUFFIX = "large_protd_night_suffix";
        public static string IS_WATER_REACTIVE = "is_water_reactive";
        public static string ISOLATION_UNIT_ID = "iso_units_id";
        public static string PROTECTION_UNIT_ID = "protd_units_id";


        public static string NOTE_ID = "erg_tiipad_distance_note_id";
        public static string LOCALIZED_TABLE = "erg_tiipad_distance_note";
        public static string LOCALIZED_TABLE_ALIAS = "etdn";
        public static string LOCALIZED_TABLE_ID = "erg_tiipad_distance_note_id";
        public static string LOCALE_ID = "locale_id";
        public static string TEXT = "text";

        public static string UNIT_TABLE_ALIAS = "u";
        /// <summary>
        /// The join matches only on the isolation unit id, so the unit system filter in each query
        /// checks the isolation unit's system, and the unit_system column read by Create comes from
        /// that unit. Static field initializers run in textual order, so this field must stay below
        /// the name fields it interpolates; placed above them, those fields would still be null and
        /// would interpolate as empty text.
        /// </summary>
        private static string SELECT_USED_COLUMNS = $@" SELECT {BASE_TABLE_ALIAS}.{ID}, {BASE_TABLE_ALIAS}.{MATERIAL_ID}, {BASE_TABLE_ALIAS}.{SMALL_ISOLATION}, {BASE_TABLE_ALIAS}.{SMALL_PROTECTION_DAY}, {BASE_TABLE_ALIAS}.{SMALL_PROTECTION_NIGHT}, 
                        {BASE_TABLE_ALIAS}.{LARGE_ISOLATION}, {BASE_TABLE_ALIAS}.{LARGE_PROTECTION_DAY}, {BASE_TABLE_ALIAS}.{LARGE_PROTECTION_DAY_SUFFIX}, {BASE_TABLE_ALIAS}.{LARGE_PROTECTION_NIGHT}, {BASE_TABLE_ALIAS}.{LARGE_PROTECTION_NIGHT_SUFFIX}, 
                        {BASE_TABLE_ALIAS}.{IS_WATER_REACTIVE}, {BASE_TABLE_ALIAS}.{ISOLATION_UNIT_ID}, {BASE_TABLE_ALIAS}.{PROTECTION_UNIT_ID}, {UNIT_TABLE_ALIAS}.{UnitDAO.UnitTable.UNIT_SYSTEM}
                FROM {BASE_TABLE} {BASE_TABLE_ALIAS}
                INNER JOIN {UnitDAO.UnitTable.TABLE_NAME} {UNIT_TABLE_ALIAS}
                    ON {BASE_TABLE_ALIAS}.{ISOLATION_UNIT_ID} = {UNIT_TABLE_ALIAS}.{UnitDAO.UnitTable.ID}";

        /// <summary>
        ///     Search for a Tiipad Distance by its Tiipad Distance ID
        /// </summary>
        /// <param name="unitSystem">Desired unit system for the tiipad distances</param>
        /// <returns></returns>
        public static ErgTiipadDistance Find(int id, UnitSystem unitSystem)
        {
            // A row whose isolation unit belongs to another unit system is filtered out, so the
            // same id can return null for one system and a distance for the other.
            var sql = $@"
                {SELECT_USED_COLUMNS}
                WHERE {ID} = @id AND {UNIT_TABLE_ALIAS}.{UnitDAO.UnitTable.UNIT_SYSTEM} = @unitSystem
                ";
            // Stays null when no row matches; if several rows match, the loop overwrites it and
            // the last row read is returned.
            ErgTiipadDistance tiipadDist = null;

            // Declared outside the try so that finally can close it even when execution fails part
            // way.
            IDataReader sqlDataRdr = null;
            var dbConn = DbConnectionFactory.Instance.GetConnection();
            try
            {
                // The reader is created inside this block but is read only after the block ends.
                using (var dbCmd = dbConn.CreateCommand())
                {
                    dbCmd.CommandText = sql;
                    dbCmd.CommandType = CommandType.Text;

                    // set params here
                    var idParam = dbCmd.CreateParameter();
                    idParam.ParameterName = "@id";
                    idParam.DbType = DbType.Int32;
                    idParam.Direction = ParameterDirection.Input;
                    idParam.Value = id;
                    dbCmd.Parameters.Add(idParam);

                    var unitSystemParam = dbCmd.CreateParameter();
                    unitSystemParam.ParameterName = "@unitSystem";
                    unitSystemParam.DbType = DbType.Int32;
                    unitSystemParam.Direction = ParameterDirection.Input;
                    // The enum is bound as Int32 to compare with the unit table's system column,
                    // which Create casts back to UnitSystem.
                    unitSystemParam.Value = unitSystem;
                    dbCmd.Parameters.Add(unitSystemParam);

                    // The connection is opened only after the command and its parameters are
                    // ready, right before the reader is executed.
                    DbConnectionFactory.Open(dbConn);
                    sqlDataRdr = dbCmd.ExecuteReader();
                }

                // create region
                while (sqlDataRdr.Read())
                    tiipadDist = Create(sqlDataRdr);
            }
            catch (Exception e)
            {
                throw new DataAccessException(
                    $@"Error retrieving Tiipad Distance with ID {id} and unit system {unitSystem}", e);
            }
            finally
            {
                // The reader is closed before the connection is released, and each is closed only
                // if it was actually obtained.
                if (sqlDataRdr != null)
                    sqlDataRdr.Close();

                if (dbConn != null)
                    DbConnectionFactory.Close(dbConn);
            }

            return tiipadDist;
        }

        /// <summary>
        ///     Search for a Tiipad Distance by its ERG Material ID
        /// </summary>
        /// <param name="material">Material which you would like Tiipad Distances for</param>
        /// <param name="unitSystem">Desired unit system for the tiipad distances</param>
        /// <returns></returns>
        public static List<ErgTiipadDistance> Find(ErgMaterial material, UnitSystem unitSystem)
        {
            // The parameter is still named @id, but here it carries the material's id and is
            // compared with the material id column.
            var sql = $@"
                {SELECT_USED_COLUMNS}
                WHERE {MATERIAL_ID} = @id AND {UNIT_TABLE_ALIAS}.{UnitDAO.UnitTable.UNIT_SYSTEM} = @unitSystem
                ";
            // Returns an empty list, not null, when the material has no rows for this unit system.
            var tiipadDists = new List<ErgTiipadDistance>();

            IDataReader sqlDataRdr = null;
            var dbConn = DbConnectionFactory.Instance.GetConnection();
            try
            {
                using (var dbCmd = dbConn.CreateCommand())
                {
                    dbCmd.CommandText = sql;
                    dbCmd.CommandType = CommandType.Text;

                    // set params here
                    var idParam = dbCmd.CreateParameter();
                    idParam.ParameterName = "@id";
                    idParam.DbType = DbType.Int32;
                    idParam.Direction = ParameterDirection.Input;
                    idParam.Value = material.MaterialId;
                    dbCmd.Parameters.Add(idParam);

                    var unitSystemParam = dbCmd.CreateParameter();
                    unitSystemParam.ParameterName = "@unitSystem";
                    unitSystemParam.DbType = DbType.Int32;
                    unitSystemParam.Direction = ParameterDirection.Input;
                    unitSystemParam.Value = unitSystem;
                    dbCmd.Parameters.Add(unitSystemParam);

                    DbConnectionFactory.Open(dbConn);
                    sqlDataRdr = dbCmd.ExecuteReader();
                }

                // create region
                while (sqlDataRdr.Read())
                    tiipadDists.Add(Create(sqlDataRdr, material));
            }
            catch (Exception e)
            {
                throw new DataAccessException(
                    $@"Error retrieving Tiipad Distance for material with name ""{material.Name}"" and with unit system ""{unitSystem}""",
                    e);
            }
            finally
            {
                if (sqlDataRdr != null)
                    sqlDataRdr.Close();

                if (dbConn != null)
                    DbConnectionFactory.Close(dbConn);
            }

            return tiipadDists;
        }


        /// <summary>
        ///     Find a unique Tiipad Distance for given material, unit system and water reactivity
        /// </summary>
        /// <returns></returns>
        public static ErgTiipadDistance FindUnique(ErgMaterial material, WhereSpilled whereSpilled, UnitSystem unitSystem)
        {
            // Adds a water-reactivity filter to the material and unit system match, so the result
            // is expected to be a single row.
            var sql = $@"
                {SELECT_USED_COLUMNS}
                WHERE {MATERIAL_ID} = @id AND {IS_WATER_REACTIVE} = @whereSpilled AND
                    {UNIT_TABLE_ALIAS}.{UnitDAO.UnitTable.UNIT_SYSTEM} = @unitSystem
                ";
            ErgTiipadDistance tiipadDist = null;

            IDataReader sqlDataRdr = null;
            var dbConn = DbConnectionFactory.Instance.GetConnection();
            try
            {
                using (var dbCmd = dbConn.CreateCommand())
                {
                    dbCmd.CommandText = sql;
                    dbCmd.CommandType = CommandType.Text;

                    // set params here
                    var idParam = dbCmd.CreateParameter();
                    idParam.ParameterName = "@id";
                    idParam.DbType = DbType.Int32;
                    idParam.Direction = ParameterDirection.Input;
                    idParam.Value = material.MaterialId;
                    dbCmd.Parameters.Add(idParam);

                    var whereSpilledParam = dbCmd.CreateParameter();
                    whereSpilledParam.ParameterName = "@whereSpilled";
                    whereSpilledParam.DbType = DbType.Int32;
                    whereSpilledParam.Direction = ParameterDirection.Input;
                    // WhereSpilled.water becomes 1 and every other value becomes 0, matching the
                    // tinyint column that Create reads back as a bool.
                    whereSpilledParam.Value = whereSpilled == WhereSpilled.water ? 1 : 0;
                    dbCmd.Parameters.Add(whereSpilledParam);

                    var unitSystemParam = dbCmd.CreateParameter();
                    unitSystemParam.ParameterName = "@unitSystem";
                    unitSystemParam.DbType = DbType.Int32;
                    unitSystemParam.Direction = ParameterDirection.Input;
                    unitSystemParam.Value = unitSystem;
                    dbCmd.Parameters.Add(unitSystemParam);

                    DbConnectionFactory.Open(dbConn);
                    sqlDataRdr = dbCmd.ExecuteReader();
                }

                // create region
                while (sqlDataRdr.Read())
                    tiipadDist = Create(sqlDataRdr, material);
            }
            catch (Exception e)
            {
                throw new DataAccessException("Error retrieving unique Tiipad Distance", e);
            }
            finally
            {
                if (sqlDataRdr != null)
                    sqlDataRdr.Close();

                if (dbConn != null)
                    DbConnectionFactory.Close(dbConn);
            }

            // Null when no row matches the material, spill location and unit system together.
            return tiipadDist;
        }

        /// <summary>
        ///     Retrieves note for a Tiipad Distance
        /// </summary>
        /// <param name="tiipad">The Tiipad Distance to for the note.</param>
        /// <returns></returns>
        public static string Note(ErgTiipadDistance tiipad, Locale locale)
        {
            // The inner join drops distances without a matching note row, and there is no unit
            // join, so unit system plays no part here.
            var sql = $@"
                SELECT {BASE_TABLE_ALIAS}.{ID}, {LOCALIZED_TABLE_ALIAS}.{TEXT}
                FROM {BASE_TABLE} {BASE_TABLE_ALIAS}
                INNER JOIN {LOCALIZED_TABLE} {LOCALIZED_TABLE_ALIAS}
                    ON {BASE_TABLE_ALIAS}.{NOTE_ID} = {LOCALIZED_TABLE_ALIAS}.{LOCALIZED_TABLE_ID}
                WHERE {BASE_TABLE_ALIAS}.{ID} = @id AND {LOCALIZED_TABLE_ALIAS}.{LOCALE_ID} = @locale
                ";
            // Starts as an empty string, which is returned when the distance has no note in the
            // given locale.
            var note = "";

            IDataReader sqlDataRdr = null;
            var dbConn = DbConnectionFactory.Instance.GetConnection();
            try
            {
                using (var dbCmd = dbConn.CreateCommand())
                {
                    dbCmd.CommandText = sql;
                    dbCmd.CommandType = CommandType.Text;

                    // set params here
                    var idParam = dbCmd.CreateParameter();
                    idParam.ParameterName = "@id";
                    idParam.DbType = DbType.Int32;
                    idParam.Direction = ParameterDirection.Input;
                    idParam.Value = tiipad.ErgTiipadDistanceId;
                    dbCmd.Parameters.Add(idParam);

                    var localeParam = dbCmd.CreateParameter();
                    localeParam.ParameterName = "@locale";
                    localeParam.DbType = DbType.Int32;
                    localeParam.Direction = ParameterDirection.Input;
                    // The locale is bound as an Int32 and compared with the note table's locale id
                    // column.
                    localeParam.Value = locale;
                    dbCmd.Parameters.Add(localeParam);

                    DbConnectionFactory.Open(dbConn);
                    sqlDataRdr = dbCmd.ExecuteReader();
                }

                // create region
                if (sqlDataRdr.Read())
                    note = QueryUtil.GetString(sqlDataRdr, TEXT);
            }
            catch (Exception e)
            {
                // Any failure while querying, including a failed read of the text column, is
                // rethrown with this message and the original exception as its cause.
                throw new DataAccessException("Error retrieving Tiipad Distance for tiipad and locale", e);
            }
            finally
            {
                if (sqlDataRdr != null)
                    sqlDataRdr.Close();

                if (dbConn != null)
                    DbConnectionFactory.Close(dbConn);
            }

            return note;
        }

        #region helper methods

        /// <summary>
        /// Maps the current reader row to an ErgTiipadDistance by column name. The material is
        /// resolved first, for the constructor: a supplied material wins, and only when it is null
        /// is the material fetched by the row's material id. The small distances are read as plain
        /// doubles, while the large ones are nullable, so a missing large value stays null instead
        /// of becoming a number.
        /// </summary>
        protected static ErgTiipadDistance Create(IDataReader dataRdr, ErgMaterial associatedMaterial = null)
        {
            return new ErgTiipadDistance(associatedMaterial ??
                                         ErgMaterialDAO.FindMaterialByID(
                                             QueryUtil.GetInt(dataRdr, MATERIAL_ID)))
            {
                // The object initializer runs after the constructor, so the material lookup
                // happens before any of these columns are read.
                ErgTiipadDistanceId = QueryUtil.GetInt(dataRdr, ID),
                SmallIsolation = QueryUtil.GetDouble(dataRdr, SMALL_ISOLATION),
                SmallProtectionDay = QueryUtil.GetDouble(dataRdr, SMALL_PROTECTION_DAY),
                SmallProtectionNight = QueryUtil.GetDouble(dataRdr, SMALL_PROTECTION_NIGHT),
                LargeIsolation = QueryUtil.GetNullableDouble(dataRdr, LARGE_ISOLATION),
                LargeProtectionDay = QueryUtil.GetNullableDouble(dataRdr, LARGE_PROTECTION_DAY),
                LargeProtectionDaySuffix = QueryUtil.GetString(dataRdr, LARGE_PROTECTION_DAY_SUFFIX),
                LargeProtectionNight = QueryUtil.GetNullableDouble(dataRdr, LARGE_PROTECTION_NIGHT),
                LargeProtectionNightSuffix = QueryUtil.GetString(dataRdr, LARGE_PROTECTION_NIGHT_SUFFIX),
                IsWaterReactive = QueryUtil.GetBoolfromTinyInt(dataRdr, IS_WATER_REACTIVE),
                IsolationUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, ISOLATION_UNIT_ID)),
                ProtectionUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, PROTECTION_UNIT_ID)),
                UnitSystem = (UnitSystem) QueryUtil.GetInt(dataRdr, UnitDAO.UnitTable.UNIT_SYSTEM)
            };
        }

        #endregion
    }
}
