/*
 * Loads units of measure with their locale-specific abbreviation, plural form and HTML name by
 * joining units_locale to units. SELECT_ALL_COLUMNS is the shared base query.
 * retrieveByAbbreviation adds a filter and hands execution to QueryBuilder, while
 * findAllAsIndexedMap runs its own reader loop to build a map keyed by unit id. Both turn rows
 * into Unit objects through create, whose column reads match the base query's select list.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.DAO
{
    /// <summary>
    /// Internal, but its UnitTable names are also used by GuidePageDAO to join distances to units.
    /// </summary>
    internal class UnitDAO
    {
        #region Constants
        private static string UNITS_TABLE_ALIAS = "u";
        private static string LOCALE_TABLE_ALIAS = "ul";
        /// <summary>
        /// Selects exactly the columns that create reads, with units_system_id taken from the units
        /// table; the aliases above must stay declared before this field because static
        /// initializers run in text order.
        /// </summary>
        private static string SELECT_ALL_COLUMNS = string.Format(
            @"SELECT {0}.{1},
                    {2}.{3}, {4}.{5}, 
                    {6}.{7}, {8}.{9},
                    {10}.{11} 
                FROM {12} {13}
                    INNER JOIN {14} {15}
                        ON {16}.{17} = {18}.{19}",

            LOCALE_TABLE_ALIAS, UnitLocaleTable.LOCALE_ID, 
            LOCALE_TABLE_ALIAS, UnitLocaleTable.UNIT_ID,
            LOCALE_TABLE_ALIAS, UnitLocaleTable.ABBREVIATION, 
            LOCALE_TABLE_ALIAS, UnitLocaleTable.PLURAL_FORM, 
            LOCALE_TABLE_ALIAS, UnitLocaleTable.HTML_NAME,
            UNITS_TABLE_ALIAS, UnitTable.UNIT_SYSTEM,
            UnitLocaleTable.TABLE_NAME, LOCALE_TABLE_ALIAS,
            UnitTable.TABLE_NAME, UNITS_TABLE_ALIAS,
            LOCALE_TABLE_ALIAS, UnitLocaleTable.UNIT_ID, UNITS_TABLE_ALIAS, UnitTable.ID);
        #endregion


        #region Properties
        public class UnitTable
        {
            public static string TABLE_NAME = "units";
            public static string ID = "units_id";
            public static string UNIT_SYSTEM = "units_system_id";
        }

        public class UnitLocaleTable
        {
            public static string TABLE_NAME = "units_locale";
            public static string UNIT_ID = "units_id";
            public static string LOCALE_ID = "locale_id";
            public static string ABBREVIATION = "abbr";
            public static string SINGULAR_FORM = "singular_form";
            public static string PLURAL_FORM = "plural_form";
            public static string HTML_NAME = "html_name";
        }
        #endregion
        /// <summary>
        /// Binds the abbreviation as a string and the locale as an int, then lets QueryBuilder run
        /// the query and map the result with create; unlike findAllAsIndexedMap, there is no
        /// English fallback here.
        /// </summary>
        public static Unit retrieveByAbbreviation(string abbreviation, UFLocale.Locale locale)
        {
            return new QueryBuilder<Unit>(string.Format(@"{0}
                    WHERE {1} = {2}
                        AND {3} = {4}",
                    SELECT_ALL_COLUMNS,
                    UnitLocaleTable.ABBREVIATION, "@abbreviation",
                    UnitLocaleTable.LOCALE_ID, "@locale"))
                .AddStringParam("@abbreviation", abbreviation)
                .AddIntParam("@locale", locale)
                .Retrieve(create);
        }
        
        /// <summary>
        /// Builds a map from unit id to Unit for one locale and fills in English rows for any unit
        /// that has no row in that locale.
        /// </summary>
        public static Dictionary<int, Unit> findAllAsIndexedMap(UFLocale.Locale locale)
        {
            Dictionary<int, Unit> erg = new Dictionary<int, Unit>();
            Unit unit;

            string query = string.Format(
                @"{0}
                    WHERE {1}.{2} = {3}",
                SELECT_ALL_COLUMNS,
                LOCALE_TABLE_ALIAS, UnitLocaleTable.LOCALE_ID, "@locale");

            IDataReader dataRdr = null;
            IDataReader fallbackRdr = null;
            IDbConnection cn = DbConnectionFactory.Instance.GetConnection();
            try
            {
                using (IDbCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = query;
                    cmd.CommandType = CommandType.Text;

                    IDbDataParameter param = cmd.CreateParameter();
                    param.ParameterName = "@locale";
                    param.DbType = DbType.Int32;
                    param.Direction = ParameterDirection.Input;
                    param.Value = locale;
                    cmd.Parameters.Add(param);

                    DbConnectionFactory.Open(cn);
                    dataRdr = cmd.ExecuteReader();
                    while (dataRdr.Read())
                    {
                        unit = create(dataRdr);
                        // The indexer overwrites, so if a locale held two rows for one unit id,
                        // the later row would win instead of throwing.
                        erg[unit.Id] = unit;
                    }
                    // Closed before the same command runs again on the same connection for the
                    // English pass.
                    dataRdr.Close();

                    // Example: if a locale has rows for units 1 to 3 and English has 1 to 5, the
                    // first pass stores 1 to 3 in that locale and this pass adds only 4 and 5 in
                    // English. For English itself the second query is skipped.
                    if (locale != UFLocale.Locale.en) // then fill in with English where not present
                    {
                        // Reuses the bound parameter and changes only its value, so the same SQL
                        // runs for English.
                        param.Value = UFLocale.Locale.en;
                        fallbackRdr = cmd.ExecuteReader();
                        while (fallbackRdr.Read()) 
                        {
                            unit = create(fallbackRdr);
                            if (!erg.ContainsKey(unit.Id)) 
                            {
                                erg[unit.Id] = unit;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new DataAccessException("Error retrieving Units", e);
            }
            finally
            {
                if (dataRdr != null) dataRdr.Close();
                if (fallbackRdr != null) fallbackRdr.Close();
                if (cn != null) DbConnectionFactory.Close(cn);
            }
            return erg;
        }

        #region Internal Methods
        /// <summary>
        /// The units_system_id integer is cast straight to UnitSystem; an id other than 1 or 2
        /// still casts, but to a value with no name.
        /// </summary>
        private static Unit create(IDataReader dataRdr)
        {
            Unit unit = new Unit(
                QueryUtil.GetInt(dataRdr, UnitLocaleTable.UNIT_ID),
                QueryUtil.GetString(dataRdr, UnitLocaleTable.ABBREVIATION),
                QueryUtil.GetString(dataRdr, UnitLocaleTable.PLURAL_FORM),
                QueryUtil.GetString(dataRdr, UnitLocaleTable.HTML_NAME),
				(UnitSystem) QueryUtil.GetInt(dataRdr, UnitTable.UNIT_SYSTEM)
                );
            return unit;
        }

        #endregion
    }
}
