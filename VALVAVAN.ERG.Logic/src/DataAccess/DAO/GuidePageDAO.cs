/*
 * Reads ERG guide pages, the sentences on each page and a guide's protective distances from the
 * database, using SQL strings built from the nested table and column name classes. Every public
 * finder follows the same pattern: build the query, bind Int32 parameters, get a connection from
 * DbConnectionFactory, open it just before executing, read the rows, then close the reader and the
 * connection in finally. Any failure after the connection is obtained is rethrown as
 * DataAccessException, with the guide number in the message where there is one. FindAll and
 * FindUnique share createGuidePage to turn a row's page column into an ErgGuidePage, and their
 * overloads without a locale pass UFLocale.preferred.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Text;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.DAO
{
    /// <summary>
    /// All members are static, so no state is kept between calls; each finder opens and closes its
    /// own connection.
    /// </summary>
    public class GuidePageDAO
    {

        #region Table and Column Names
        /// <summary>
        /// Column names for the guide page table, where one page in one locale spans several rows,
        /// each pointing to one sentence and placed by display order; the finders group or order on
        /// these columns.
        /// </summary>
        public class GuidePageTable
        {
            public static string TABLE_NAME = "erg_guide_page";
            public static string ID = "erg_guide_page_id";
            public static string SENTENCE_ID = "erg_sentence_id";
            public static string DISPLAY_ORDER = "display_order";

            /// <summary>
            /// Holds the guide number; FindGuideDistances compares the same guidePageNumber
            /// argument with the distance table's guide_number.
            /// </summary>
            public static string PAGE = "page"; 
            public static string LOCALE_ID = "locale_id";
        }
        
        /// <summary>
        /// Sentence text table; FindAll takes the value of a page's sentence with code 2 as its
        /// hazard header, and FindSentences reads code back as an int.
        /// </summary>
        public class SentenceTable
        {
            public static string TABLE_NAME = "erg_sentence";
            public static string ID = "erg_sentence_id";
            public static string VALUE = "value";
            public static string CODE = "code";
            public static string MAJOR_SECTION = "major_section";
            public static string SUBSECTION = "subsection";
        }

        /// <summary>
        /// Distance table columns; FindGuideDistances joins iso_units_id to the units table to
        /// choose the row for the requested unit system. The iso columns are read as plain doubles,
        /// while evac and every fire column may be null.
        /// </summary>
        public class GuideDistanceTable
        {
            public static string TABLE_NAME = "erg_guide_distance";
            public static string ID = "erg_guide_distance_id";
            public static string GUIDE_NUMBER = "guide_number";
            public static string ISOLATION_DISTANCE = "iso";
            public static string ISOLATION_DISTANCE_SOLID = "iso_solid";
            public static string ISOLATION_UNITS_ID = "iso_units_id";
            public static string EVACUATION_DISTANCE = "evac";
            public static string EVACUATION_UNITS_ID = "evac_units_id";
            public static string EVACUATION_IS_DOWNWIND = "evac_is_downwind";
            public static string EVACUATION_IS_FOR_LARGE_SPILL = "evac_for_large_spill";

            public static string FIRE_ISOLATION_DISTANCE = "fire_iso";
            public static string FIRE_ISOLATION_UNITS_ID = "fire_iso_units_id";
            public static string FIRE_EVACUATION_DISTANCE = "fire_evac";
            public static string FIRE_EVACUATION_UNITS_ID = "fire_evac_units_id";
            public static string FIRE_SENTENCE_ID = "fire_sentence_id";
        }

        /// <summary>
        /// Alias for the outer guide page table in FindAll and FindUnique; the joined alias below
        /// names a second copy of that table in FindAll's correlated subquery, so its page can be
        /// matched against the outer row's page.
        /// </summary>
        private static string GUIDE_PAGE_TABLE_ALIAS = "p";
        private static string JOINED_GUIDE_PAGE_TABLE_ALIAS = "p2";
        private static string SENTENCE_TABLE_ALIAS = "s";
        /// <summary>
        /// Static initializers run in text order, so this field must stay below
        /// GUIDE_PAGE_TABLE_ALIAS; moved above it, the alias would still be null and Format would
        /// print nothing for it, giving "SELECT .page FROM erg_guide_page ".
        /// </summary>
        private static string SELECT_USED_COLUMNS = string.Format(@"SELECT {0}.{1}
            FROM {2} {3}",
            GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.PAGE, GuidePageTable.TABLE_NAME, GUIDE_PAGE_TABLE_ALIAS);
        #endregion

        #region Public Methods

        /// <summary>
        /// Same as FindAll(locale) with the preferred locale.
        /// </summary>
        public static List<ErgGuidePage> FindAll()
        {
            return FindAll(UFLocale.preferred);
        }

        /// <summary>
        /// Retrieves all guide pages, ordered by their page number, together with their Hazard Header
        /// for the SentenceType.Hazard search type.
        /// </summary>
        /// <returns>
        /// A List of ERG GuidePage objects.
        /// </returns>
        public static List<ErgGuidePage> FindAll(UFLocale.Locale locale)
        {
            // One named parameter serves both places the query uses it: the subquery's p2 locale
            // filter and the outer p locale filter.
            string LOCALE_PARAM = "@locale";

            // the outer portion grabs page numbers for Guides
            // the subquery grabs hazard text for numbers that are Guides
            string query = string.Format(
                @" SELECT {0}.{1}, 
                (SELECT {2}.{3}
                FROM {4} {5}
                INNER JOIN {6} {7}
                    ON {8}.{9} = {10}.{11}
                WHERE {12}.{13} = {14}.{15}
                    AND {16}.{17} = 2
                    AND {18}.{19} = {20}) AS {21}
            FROM {22} {23}
            WHERE {24}.{25} = {26}
                GROUP BY {27}.{28}
                ORDER BY {29}.{30}",

           GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.PAGE,                                                 // top query
           SENTENCE_TABLE_ALIAS, SentenceTable.VALUE,                                                   // subselect 
           GuidePageTable.TABLE_NAME, JOINED_GUIDE_PAGE_TABLE_ALIAS,                                    // subselect 
           SentenceTable.TABLE_NAME, SENTENCE_TABLE_ALIAS,                                              // subselect 
           SENTENCE_TABLE_ALIAS, SentenceTable.ID, JOINED_GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.SENTENCE_ID, // subselect 
           GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.PAGE, JOINED_GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.PAGE,   // subselect 
           SENTENCE_TABLE_ALIAS, SentenceTable.CODE,                                                        // subselect 
           JOINED_GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.LOCALE_ID, LOCALE_PARAM,                       // subselect 
           SentenceTable.VALUE, 																			// subselect 
           GuidePageTable.TABLE_NAME, GUIDE_PAGE_TABLE_ALIAS,                                           // the rest
           GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.LOCALE_ID, LOCALE_PARAM,
           GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.PAGE,
           GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.PAGE);

            // Gets one ErgGuidePage per distinct page number in the locale, in ascending page
            // order. For example, the rows for page 111 with display orders 1 to 6 collapse into
            // one entry, whose HazardHeader is the value of that page's code 2 sentence in the
            // same locale.
            List<ErgGuidePage> erg = new List<ErgGuidePage>();
            IDataReader dataRdr = null;
            // Obtained before the try, so an exception here reaches the caller unwrapped and the
            // finally block is never entered.
            IDbConnection cn = DbConnectionFactory.Instance.GetConnection();
            try
            {
                using (IDbCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;
                    IDbDataParameter param = cmd.CreateParameter();
                    param.ParameterName = LOCALE_PARAM;
                    param.DbType = DbType.Int32;
                    param.Direction = ParameterDirection.Input;
                    // The locale enum is bound as an Int32 and compared with locale_id.
                    param.Value = locale;
                    cmd.Parameters.Add(param);

                    // The connection is opened only once the command is fully set up, and through
                    // the factory rather than on the connection itself.
                    DbConnectionFactory.Open(cn);
                    dataRdr = cmd.ExecuteReader();
                }

                // Rows are read after the command's using block has ended; the reader and
                // connection stay open until finally.
                while (dataRdr.Read())
                {
                    ErgGuidePage guidePage = createGuidePage(dataRdr);
                    // The subquery's result is aliased with the sentence value column name, which
                    // is why the hazard header is fetched by SentenceTable.VALUE.
                    guidePage.HazardHeader = QueryUtil.GetString(dataRdr, SentenceTable.VALUE);
                    erg.Add(guidePage);
                }
            }
            catch (Exception e)
            {
                // Wraps any failure while executing or reading, including one thrown inside
                // createGuidePage.
                throw new DataAccessException("Error retrieving ERG guide page list", e);
            }
            finally
            {
                // The reader is closed before the connection; it is still null when the failure
                // came before ExecuteReader returned.
                if (dataRdr != null) dataRdr.Close();
                if (cn != null) DbConnectionFactory.Close(cn);
            }
            return erg;
        }

        // grabs all the Sentence strings for a particular guide page, in order, joined to SENTENCE
        public static List<ErgSentence> FindSentences(int guidePageNumber, UFLocale.Locale locale)
        {
            // Stays empty when the page has no sentences in that locale; the empty list is
            // returned rather than treated as an error.
            List<ErgSentence> erg = new List<ErgSentence>();
            IDataReader dataRdr = null;

            // Joins each guide page row to its sentence and keeps the rows of one page and locale,
            // so the list follows display_order; the aliases here are written inline rather than
            // taken from the alias fields.
            string query = string.Format(@"SELECT s.{0}, s.{1}, s.{2}
                                FROM {3} s
                                JOIN {4} p
                                    ON s.{5} = p.{6}
                                WHERE p.{7} = {8} AND p.{9} = {10}
                                ORDER BY p.{11}",
                SentenceTable.ID, SentenceTable.VALUE, SentenceTable.CODE,
                SentenceTable.TABLE_NAME, GuidePageTable.TABLE_NAME, SentenceTable.ID, GuidePageTable.SENTENCE_ID,
                GuidePageTable.PAGE, "@page", GuidePageTable.LOCALE_ID, "@locale", GuidePageTable.DISPLAY_ORDER);

            IDbConnection cn = DbConnectionFactory.Instance.GetConnection();
            try
            {
                using (IDbCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    IDbDataParameter param = cmd.CreateParameter();
                    param.ParameterName = "@locale";
                    param.DbType = DbType.Int32;
                    param.Direction = ParameterDirection.Input;
                    param.Value = locale;
                    cmd.Parameters.Add(param);

                    IDbDataParameter param2 = cmd.CreateParameter();
                    param2.ParameterName = "@page";
                    param2.DbType = DbType.Int32;
                    param2.Direction = ParameterDirection.Input;
                    param2.Value = guidePageNumber;
                    cmd.Parameters.Add(param2);

                    DbConnectionFactory.Open(cn);
                    dataRdr = cmd.ExecuteReader();
                }
                while (dataRdr.Read())
                {
                    ErgSentence sentence = new ErgSentence();
                    sentence.ErgSentenceID = QueryUtil.GetInt(dataRdr, SentenceTable.ID);
                    sentence.StringValue = QueryUtil.GetString(dataRdr, SentenceTable.VALUE);
                    // Code is read as an integer, the same column FindAll filters on with the
                    // value 2.
                    sentence.Code = QueryUtil.GetInt(dataRdr, SentenceTable.CODE);
                    erg.Add(sentence);
                }
            }
            catch (Exception e)
            {
                throw new DataAccessException("Error retrieving ERG Guide Page sentences for guide page " + guidePageNumber, e);
            }
            finally
            {
                if (dataRdr != null) dataRdr.Close();
                if (cn != null) DbConnectionFactory.Close(cn);
            }
            return erg;
        }

        public static ErgGuidePage FindUnique(int guidePageNumber)
        {
            return FindUnique(guidePageNumber, UFLocale.preferred);
        }

        public static ErgGuidePage FindUnique(int guidePageNumber, UFLocale.Locale locale)
        {
            // Starts as a default ErgGuidePage, so a page number missing in the locale returns
            // that empty object instead of null; FindGuideDistances returns null in the same
            // situation.
            ErgGuidePage erg = new ErgGuidePage();
            IDataReader dataRdr = null;

            // Appends the page and locale filters to SELECT_USED_COLUMNS; GROUP BY page collapses
            // that page's many sentence rows into one, so at most one row comes back.
            string query = string.Format(
                @" {0}
                WHERE {1}.{2} = {3}  
                    AND {4}.{5} = {6}
                GROUP BY {7}.{8}",
                SELECT_USED_COLUMNS,
                GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.PAGE, "@guidePage", 
                GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.LOCALE_ID, "@locale",
                GUIDE_PAGE_TABLE_ALIAS, GuidePageTable.PAGE);

            IDbConnection cn = DbConnectionFactory.Instance.GetConnection();
            try
            {
                using (IDbCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    IDbDataParameter param = cmd.CreateParameter();
                    param.ParameterName = "@guidePage";
                    param.DbType = DbType.Int32;
                    param.Direction = ParameterDirection.Input;
                    param.Value = guidePageNumber;
                    cmd.Parameters.Add(param);

                    IDbDataParameter param2 = cmd.CreateParameter();
                    param2.ParameterName = "@locale";
                    param2.DbType = DbType.Int32;
                    param2.Direction = ParameterDirection.Input;
                    param2.Value = locale;
                    cmd.Parameters.Add(param2);

                    DbConnectionFactory.Open(cn);
                    dataRdr = cmd.ExecuteReader();
                }
                // Only the first row is used; the grouping on a single filtered page means there
                // is never a second.
                if (dataRdr.Read())
                {
                    erg = createGuidePage(dataRdr);
                }
            }
            catch (Exception e)
            {
                throw new DataAccessException("Error retrieving ERG info for guide page number " + guidePageNumber, e);
            }
            finally
            {
                if (dataRdr != null) dataRdr.Close();
                if (cn != null) DbConnectionFactory.Close(cn);
            }
            return erg;
        }

        public static ErgGuideDistance FindGuideDistances(int guidePageNumber, UnitSystem unitSystem)
        {
            // Stays null when no distance row exists for this guide in this unit system, and that
            // null is returned.
            ErgGuideDistance erg = null;
            IDataReader dataRdr = null;

            // Joins distances to units on the isolation unit and keeps the row whose isolation
            // unit belongs to the requested unit system; select * returns the columns of both
            // tables, which are then read by name.
            string query = string.Format(
                @"select * 
                FROM {0} d
                INNER JOIN {1} u
                    ON d.{2} = u.{3}
                WHERE d.{4} = {5} AND u.{6} = {7}",
                GuideDistanceTable.TABLE_NAME, UnitDAO.UnitTable.TABLE_NAME,
                GuideDistanceTable.ISOLATION_UNITS_ID, UnitDAO.UnitTable.ID,
                GuideDistanceTable.GUIDE_NUMBER, "@guideNumber", UnitDAO.UnitTable.UNIT_SYSTEM, "@unitSystem");

            IDbConnection cn = DbConnectionFactory.Instance.GetConnection();
            try
            {
                using (IDbCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = query;

                    IDbDataParameter param = cmd.CreateParameter();
                    param.ParameterName = "@guideNumber";
                    param.DbType = DbType.Int32;
                    param.Direction = ParameterDirection.Input;
                    param.Value = guidePageNumber;
                    cmd.Parameters.Add(param);

                    IDbDataParameter param2 = cmd.CreateParameter();
                    param2.ParameterName = "@unitSystem";
                    param2.DbType = DbType.Int32;
                    param2.Direction = ParameterDirection.Input;
                    // The UnitSystem enum is bound as an Int32, so Imperial is compared as 1 and
                    // Metric as 2.
                    param2.Value = unitSystem;
                    cmd.Parameters.Add(param2);

                    DbConnectionFactory.Open(cn);
                    dataRdr = cmd.ExecuteReader();
                }

                if (dataRdr.Read())
                {
                    // Fire unit ids may be null, and a null id gives a null Unit without calling
                    // Unit.GetUnit.
                    int? fireIsolationUnitsId = QueryUtil.GetNullableInt(dataRdr, GuideDistanceTable.FIRE_ISOLATION_UNITS_ID);
                    int? fireEvacuationUnitsID = QueryUtil.GetNullableInt(dataRdr, GuideDistanceTable.FIRE_EVACUATION_UNITS_ID);
                    // The isolation distances and the fire fields go through the constructor;
                    // guide number, isolation unit and evacuation data are set afterwards as
                    // properties.
                    erg = new ErgGuideDistance(
                        QueryUtil.GetDouble(dataRdr, GuideDistanceTable.ISOLATION_DISTANCE),                      // isolation distance
                        QueryUtil.GetDouble(dataRdr, GuideDistanceTable.ISOLATION_DISTANCE_SOLID),                // solid isolation distance
                        QueryUtil.GetNullableDouble(dataRdr, GuideDistanceTable.FIRE_ISOLATION_DISTANCE),        // fire isolation distance
                        fireIsolationUnitsId == null ? null : Unit.GetUnit((int)fireIsolationUnitsId),         // fire isolation unit
                        QueryUtil.GetNullableDouble(dataRdr, GuideDistanceTable.FIRE_EVACUATION_DISTANCE),        // fire evacuation distance
                        fireEvacuationUnitsID == null ? null : Unit.GetUnit((int)fireEvacuationUnitsID),       // fire evacuation unit
                        QueryUtil.GetNullableInt(dataRdr, GuideDistanceTable.FIRE_SENTENCE_ID)                    // fire sentence ID
                    );

                    erg.GuideNumber = QueryUtil.GetInt(dataRdr, GuideDistanceTable.GUIDE_NUMBER);
                    // Its id is the one the join matched against the requested unit system.
                    erg.IsolationUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, GuideDistanceTable.ISOLATION_UNITS_ID));
                    erg.EvacuationDistance = QueryUtil.GetNullableDouble(dataRdr, GuideDistanceTable.EVACUATION_DISTANCE);
                    // The evacuation unit and the downwind and large spill flags are read only
                    // when evac has a value; otherwise they keep their defaults. If GetNullableInt
                    // gives null for evac_units_id here, the cast to int throws and the error is
                    // wrapped as DataAccessException.
                    if (erg.EvacuationDistance != null)
                    {
                        erg.EvacuationUnit = Unit.GetUnit((int)QueryUtil.GetNullableInt(dataRdr, GuideDistanceTable.EVACUATION_UNITS_ID));
                        erg.EvacuationDistanceIsDownwind = QueryUtil.GetBoolfromTinyInt(dataRdr, GuideDistanceTable.EVACUATION_IS_DOWNWIND);
                        erg.EvacuationDistanceIsForLargeSpill = QueryUtil.GetBoolfromTinyInt(dataRdr, GuideDistanceTable.EVACUATION_IS_FOR_LARGE_SPILL);
                    }
                    // Taken from the argument rather than from the row, since the join has already
                    // matched it.
                    erg.UnitSystem = unitSystem;
                }
            }
            catch (Exception e)
            {
                throw new DataAccessException(string.Format("Error retrieving guide distances for guide {0}", guidePageNumber), e);
            }
            finally
            {
                if (dataRdr != null) dataRdr.Close();
                if (cn != null) DbConnectionFactory.Close(cn);
            }
            return erg;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Reads only the page column, so any query passed in must return a column named page;
        /// FindAll and FindUnique both select p.page.
        /// </summary>
        protected static ErgGuidePage createGuidePage(IDataReader dataRdr)
        {
            return new ErgGuidePage(
                QueryUtil.GetInt(dataRdr, GuidePageTable.PAGE) //guide page number
            );
        }

        #endregion
    }
}
