using System;
using System.Data;
using System.Text;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
    /// <summary>
    /// Utility class that can be used to encapsulate the code that is common to many different
    /// classes/methods that need querying capabilities.
    /// </summary>
    public class QueryUtil
    {
        public const char WILDCARD_APP = '*';
        public const int INVALID_INTEGER = -1;
        public const double INVALID_DOUBLE = -1.0;
        private const char WILDCARD_SQL = '%';

        /// <summary>
        /// Compares by column name, so a misspelled name fails through the reader's indexer rather
        /// than returning false.
        /// </summary>
        public static bool IsDBNull(IDataReader dataRdr, string colName) => dataRdr[colName] is DBNull;

        /// <summary>
        /// Reads column 0 only, the shape of a scalar query such as SELECT COUNT(*).
        /// </summary>
        public static int? GetIntegerResult(IDataReader dataReader) => GetNullableInt(dataReader, 0);

        /// <summary>
        /// A database NULL in column 0 yields defaultValue, which is 0 unless given.
        /// </summary>
        public static int GetCount(IDataReader dataReader, int defaultValue = 0)
        {
            int? count = GetIntegerResult(dataReader);
            return count ?? defaultValue;
        }
        /// <summary>
        /// A NULL column returns INVALID_INTEGER (-1), so a stored -1 cannot be told apart from
        /// NULL; use GetNullableInt where that matters.
        /// </summary>
        public static int GetInt(IDataReader dataRdr, int col)
        {
            int dataValue = INVALID_INTEGER;
            if (!dataRdr.IsDBNull(col))
                dataValue = Convert.ToInt32(dataRdr[col]);

            return dataValue;

        }

        public static int GetInt(IDataReader dataRdr, string colName)
        {
            int dataValue = INVALID_INTEGER;
            if (!(dataRdr[colName] is DBNull))
                dataValue = Convert.ToInt32(dataRdr[colName]);

            return dataValue;
        }

        public static int? GetNullableInt(IDataReader dataRdr, int col)
        {
            if (!dataRdr.IsDBNull(col))
                return Convert.ToInt32(dataRdr[col]);

            return null;
        }
        public static int? GetNullableInt(IDataReader dataRdr, string colName)
        {
            if (!(dataRdr[colName] is DBNull))
                return Convert.ToInt32(dataRdr[colName]);

            return null;
        }
        /// <summary>
        /// A NULL column returns INVALID_DOUBLE (-1.0), indistinguishable from a stored -1.0.
        /// </summary>
        public static double GetDouble(IDataReader dataRdr, int col)
        {
            double dataValue = INVALID_DOUBLE;
            if (!dataRdr.IsDBNull(col))
                dataValue = Convert.ToDouble(dataRdr[col]);

            return dataValue;

        }

        public static double GetDouble(IDataReader dataRdr, string colName)
        {
            double dataValue = INVALID_DOUBLE;
            if (!(dataRdr[colName] is DBNull))
                dataValue = Convert.ToDouble(dataRdr[colName]);

            return dataValue;
        }

        public static double? GetNullableDouble(IDataReader dataRdr, string colName)
        {
            if (!(dataRdr[colName] is DBNull))
                return Convert.ToDouble(dataRdr[colName]);

            return null;
        }

        /// <summary>
        /// Any nonzero stored integer converts to true; NULL gives false.
        /// </summary>
        public static bool GetBoolfromTinyInt(IDataReader dataRdr, string colName)
        {
            bool dataValue = false;
            if (!(dataRdr[colName] is DBNull))
                dataValue = Convert.ToBoolean(dataRdr[colName]);

            return dataValue;
        }
        /// <summary>
        /// The cast needs the column to hold text; any other stored type throws
        /// InvalidCastException.
        /// </summary>
        public static string GetString(IDataReader dataRdr, int col)
        {
            string dataValue = null;
            if (!dataRdr.IsDBNull(col))
                dataValue = (string)dataRdr[col];

            return dataValue;

        }

        public static string GetString(IDataReader dataRdr, string colName)
        {
            string dataValue = null;
            if (!(dataRdr[colName] is DBNull))
                dataValue = (string)dataRdr[colName];

            return dataValue;
        }

        /// <summary>
        /// A NULL column yields today's date at midnight, not DateTime.MinValue.
        /// </summary>
        public static DateTime GetDateTime(IDataReader dataRdr, string colName)
        {
            DateTime dataValue = DateTime.Today;
            if (!(dataRdr[colName] is DBNull))
                dataValue = (DateTime)dataRdr[colName];

            return dataValue;
        }

        public static DateTime GetDateTime(IDataReader dataRdr, int col)
        {
            DateTime dataValue = DateTime.Today;
            if (!dataRdr.IsDBNull(col))
                dataValue = (DateTime)dataRdr[col];

            return dataValue;

        }

        /// <summary>
        /// The first GetBytes call with a null buffer only reports the blob length, which sizes the
        /// array filled by the second call. A NULL column returns null, not an empty array.
        /// </summary>
        public static byte[] GetBinaryData(IDataReader dataRdr, int col)
        {
            byte[] buffer = null;

            if (!dataRdr.IsDBNull(col))
            {
                long byteLength = dataRdr.GetBytes(col, 0, null, 0, 0);
                buffer = new byte[byteLength];
                dataRdr.GetBytes(col, 0, buffer, 0, buffer.Length);
            }

            return buffer;

        }

        /// <summary>
        /// This method is needed ONLY for sqlite which doesn't support wildcard searches with [] brackets.
        /// The other two DBs support wildcard searches using [] brackets, where [] chars should not be converted.
        /// Converts the input string by
        /// 1. removing leading and trailing white space,
        /// 2. removing all '[' chars.
        /// 4. converting '*' to '%' chars
        /// 5. appending a '%' char to the end of the string
        /// The last step is a "trick" so that it can handle search strings with multiple words in them.
        /// 
        /// This method is used for preparing a like search string for Search ID and other descriptions.
        /// </summary>
        /// <param name="searchStr">the String to be prepared for query search</param>
        /// <returns>the prepared query string</returns>
        public static string PrepareSearchString(string searchStr)
        {
            // if the random input is null, use an empty string so no exception
            if (searchStr == null)
                searchStr = string.Empty;

            // Trimming comes first so the appended '%' sits right after the last real character; a
            // null or blank input becomes just "%", which matches everything.
            var buffer = new StringBuilder(searchStr.Trim());

            // Only '[' is removed; ']' stays in the string.
            buffer.Replace("[", "");

            buffer.Replace(WILDCARD_APP, WILDCARD_SQL);

            buffer.Append(WILDCARD_SQL);

            return buffer.ToString();
        }

        /// <summary>
        /// The connection comes from the factory and is closed by the overload below once the count
        /// is read.
        /// </summary>
        public static int GetCount(string query)
        {
            IDbConnection dbConn = DbConnectionFactory.Instance.GetConnection();
            using (IDbCommand dbCmd = dbConn.CreateCommand())
            {
                dbCmd.CommandText = query;
                dbCmd.CommandType = CommandType.Text;

                return GetCount(dbConn, dbCmd);
            }
        }

        /// <summary>
        /// Closes dbConn in all cases, including on error, so callers must not reuse it expecting
        /// it to stay open.
        /// </summary>
        public static int GetCount(IDbConnection dbConn, IDbCommand dbCmd)
        {
            long count = 0;
            IDataReader dataRdr = null;
            try
            {
                DbConnectionFactory.Open(dbConn);
                dataRdr = dbCmd.ExecuteReader(CommandBehavior.SingleRow);

                if (dataRdr.Read())
                    count = GetCount(dataRdr);

                // Convert.ToInt32 throws OverflowException if the count exceeds int.MaxValue,
                // which is also wrapped below.
                return Convert.ToInt32(count);
            }
            catch (Exception e)
            {
                throw new DataAccessException("Error retrieving count for query '" + dbCmd.CommandText + "'\n", e);
            }
            finally
            {
                if (dataRdr != null)
                {
                    dataRdr.Close();
                }
                if (dbConn != null)
                {
                    DbConnectionFactory.Close(dbConn);
                }
            }
        }
    }
}
