/*
 * Reads LPG tank IED standoff entries, each with a threat description, mass values, fireball
 * diameter, safe distance and unit ids, by joining the base table with its localized table and a
 * unit table, filtered by unit system and locale. Both find and findAll add a WHERE clause to the
 * shared SELECT_ALL_COLUMNS text and turn each row into an ErgIedLpg through ReadLpgIed. find
 * hands the query and its parameters to QueryBuilder. findAll opens the connection, binds
 * parameters and walks the reader itself, and wraps any failure in DataAccessException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Util;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.DataAccess.DAO
{
    /// <summary>
    /// Set up for the Emergency Response Guidebook application.  This class
    /// is used to read/write ERG IED standoff distances for Fire in Building
    /// LPG Tank explosions.
    /// </summary>
    public class ErgIedStandoffLpgDAO
    {
        public static ErgIedLpg find(int id, UnitSystem unitSystem,
            Locale locale)
        {
            return new QueryBuilder<ErgIedLpg>(
                string.Format(@"
                {0}
                WHERE {1}.{2} = {3}
                    AND {4}.{5} = {6}
                    AND {7}.{8} = {9}
                ", SELECT_ALL_COLUMNS,
                    BASE_TABLE_ALIAS, ID, "@id",
                    UNIT_TABLE_ALIAS, UnitDAO.UnitTable.UNIT_SYSTEM, "@unitSystem",
                    LOCALIZED_TABLE_ALIAS, LOCALE_ID, "@locale")).
                AddIntParam("@id", id).
                AddIntParam("@unitSystem", unitSystem).
                AddIntParam("@locale", locale).
                Retrieve(ReadLpgIed);
        }

        /// <summary>
        /// Fills in UFLocale.preferred as the locale; find has no such overload.
        /// </summary>
        public static List<ErgIedLpg> findAll(UnitSystem unitSystem)
        {
            return findAll(unitSystem, UFLocale.preferred);
        }

        /// <summary>
        /// Returns every entry for the unit system and locale, in whatever order the database
        /// yields, since the query has no ORDER BY. When nothing matches, the list is empty rather
        /// than null.
        /// </summary>
        public static List<ErgIedLpg> findAll(UnitSystem unitSystem, Locale locale)
        {
            List<ErgIedLpg> ergIedList = new List<ErgIedLpg>();
            string ParamUnitSystem = "@unitSystem";
            string ParamLocale = "@locale";
            // This is the same SELECT as find without the id condition. The two locals hold the
            // parameter names, so the SQL text and the bindings below use identical names.
            string SELECT_IED_VALUES = string.Format(@"{0} 
                    WHERE {1}.{2} = {3}
                    AND {4}.{5} = {6}", SELECT_ALL_COLUMNS, 
                    UNIT_TABLE_ALIAS, UnitDAO.UnitTable.UNIT_SYSTEM, ParamUnitSystem,
                    LOCALIZED_TABLE_ALIAS, LOCALE_ID, ParamLocale);
            // Declared outside the try so the finally block can close it. It stays null when
            // anything fails before ExecuteReader, which is why the finally block checks it.
            IDataReader dataRdr = null;

            IDbConnection cn = DbConnectionFactory.Instance.GetConnection();
            try
            {
                // create the command and set its properties
                using (IDbCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = SELECT_IED_VALUES;
                    cmd.CommandType = CommandType.Text;

                    // create parameters
                    IDbDataParameter paramLocale = cmd.CreateParameter();
                    paramLocale.ParameterName = ParamLocale;
                    // The locale is bound as an int, as the find method binds it; the filter compares
                    // it with the integer locale_id column.
                    paramLocale.DbType = DbType.Int32;
                    paramLocale.Direction = ParameterDirection.Input;
                    paramLocale.Value = locale;
                    cmd.Parameters.Add(paramLocale);

                    IDbDataParameter paramUnitSystem = cmd.CreateParameter();
                    paramUnitSystem.ParameterName = ParamUnitSystem;
                    paramUnitSystem.DbType = DbType.Int32;
                    paramUnitSystem.Direction = ParameterDirection.Input;
                    paramUnitSystem.Value = unitSystem;
                    cmd.Parameters.Add(paramUnitSystem);

                    // read data
                    DbConnectionFactory.Open(cn);
                    dataRdr = cmd.ExecuteReader();
                }

                // Each row goes through the same mapper find uses, so both methods build identical
                // objects from a row.
                while (dataRdr.Read())
                {
                    ErgIedLpg lpg = ReadLpgIed(dataRdr);
                    ergIedList.Add(lpg);
                }
            }
            catch (Exception e)
            {
                // A failure in opening the connection, running the query or mapping a row is
                // rethrown as DataAccessException, with the original as the inner exception. Rows
                // already read are discarded.
                throw new DataAccessException(
                    "Error retrieving LPG IED list", e);
            }
            finally
            {
                // The reader is closed before the connection goes back through
                // DbConnectionFactory.Close.
                if (dataRdr != null)
                {
                    dataRdr.Close();
                }

                if (cn != null)
                {
                    DbConnectionFactory.Close(cn);
                }
            }

            return ergIedList;
        }

        /// <summary>
        /// Reads the ERG IED from the database.
        /// </summary>
        /// <param name="dataRdr">the IDataReader with records</param>
        /// <returns>ERG IED object</returns>
        private static ErgIedLpg ReadLpgIed(IDataReader dataRdr)
        {
            // Reads each column by name, so the column order in SELECT_ALL_COLUMNS does not matter
            // here. The three unit ids become Unit objects through Unit.GetUnit. The selected
            // locale_id column is not read.
            return new ErgIedLpg()
            {
                ErgIedStandoffLpgId = QueryUtil.GetInt(dataRdr, ID),
                Description = QueryUtil.GetString(dataRdr, THREAT_DESCRIPTION),
                MassNumerator = QueryUtil.GetDouble(dataRdr, MASS_NUMERATOR),
                MassDenominator = QueryUtil.GetDouble(dataRdr, MASS_DENOMINATOR),
                FireballDiameter = QueryUtil.GetDouble(dataRdr, FIREBALL_DIAMETER),
                SafeDistance = QueryUtil.GetDouble(dataRdr, SAFE_DISTANCE),
                MassNumeratorUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, MASS_NUMERATOR_UNITS_ID)),
                MassDenominatorUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, MASS_DENOMINATOR_UNITS_ID)),
                DistanceUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, DISTANCE_UNITS_ID))
            };
        }


        #region SQLQueries
        /// <summary>
        /// Basic ERG IED LPG table containing our data
        /// Table Schema:  erg_ied_standoff_lpg
        /// </summary>
        private static string BASE_TABLE = "erg_ied_standoff_lpg";
        private static string BASE_TABLE_ALIAS = "i";
        private static string ID = "erg_ied_standoff_lpg_id";
        private static string MASS_NUMERATOR = "lpg_mass_numer";
        private static string MASS_NUMERATOR_UNITS_ID = "lpg_mass_numer_units_id";
        private static string MASS_DENOMINATOR = "lpg_mass_denom";
        private static string MASS_DENOMINATOR_UNITS_ID = "lpg_mass_denom_units_id";
        private static string FIREBALL_DIAMETER = "fireball_diameter";
        private static string SAFE_DISTANCE = "safe_distance";
        private static string DISTANCE_UNITS_ID = "distance_units_id";

        /// <summary>
        /// Localized ERG IED LPG table.
        /// Table Schema:  erg_ied_standoff_lpg_locale
        /// </summary>
        private static string LOCALIZED_TABLE = "erg_ied_standoff_lpg_locale";
        private static string LOCALIZED_TABLE_ALIAS = "il";
        private static string LOCALIZED_TABLE_BASE_TABLE_ID = "erg_ied_standoff_lpg_id";
        private static string LOCALE_ID = "locale_id";
        private static string THREAT_DESCRIPTION = "threat_desc";
        /// <summary>
        /// SELECT_ALL_COLUMNS joins the localized table on the shared id column and the unit table
        /// only on the mass numerator unit id, so the unit-system filter is decided by that unit's
        /// row. Static initializers run in textual order, so that string must stay declared after
        /// every name it formats, or those names would still be null when it is built.
        /// </summary>
        private static string UNIT_TABLE_ALIAS = "u";
        /// <summary>
        /// Sql string for selecting LPG IED's
        /// </summary>
        private static string SELECT_ALL_COLUMNS =
            string.Format(@"SELECT {0}.{1}, {2}.{3}, {4}.{5}, 
            {6}.{7}, {8}.{9}, {10}.{11}, 
            {12}.{13}, {14}.{15}, {16}.{17}, 
            {18}.{19}
        FROM {20} {21}
        INNER JOIN {22} {23}
            ON {24}.{25} = {26}.{27}
        INNER JOIN {28} {29}
            ON {30}.{31} = {32}.{33}",
                BASE_TABLE_ALIAS, ID, BASE_TABLE_ALIAS, MASS_NUMERATOR,
                BASE_TABLE_ALIAS, MASS_NUMERATOR_UNITS_ID,
                BASE_TABLE_ALIAS, MASS_DENOMINATOR, BASE_TABLE_ALIAS,
                MASS_DENOMINATOR_UNITS_ID, BASE_TABLE_ALIAS,
                FIREBALL_DIAMETER, BASE_TABLE_ALIAS, SAFE_DISTANCE,
                BASE_TABLE_ALIAS, DISTANCE_UNITS_ID, LOCALIZED_TABLE_ALIAS,
                LOCALE_ID, LOCALIZED_TABLE_ALIAS, THREAT_DESCRIPTION, BASE_TABLE,
                BASE_TABLE_ALIAS, LOCALIZED_TABLE, LOCALIZED_TABLE_ALIAS,
                BASE_TABLE_ALIAS, ID, LOCALIZED_TABLE_ALIAS, LOCALIZED_TABLE_BASE_TABLE_ID,
                UnitDAO.UnitTable.TABLE_NAME, UNIT_TABLE_ALIAS, BASE_TABLE_ALIAS, MASS_NUMERATOR_UNITS_ID,
                UNIT_TABLE_ALIAS, UnitDAO.UnitTable.ID);
        #endregion
    }
}
