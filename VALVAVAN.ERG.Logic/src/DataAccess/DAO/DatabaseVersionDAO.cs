/*
 * Reads the version string and last-modified date from the database_version table into a
 * DatabaseVersion, using a connection from the shared DbConnectionFactory. Any failure is wrapped
 * in a DataAccessException, and the finally block closes the reader and connection whatever the
 * outcome.
 */
using System;
using System.Data;
using log4net;

using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Util;


namespace VALVAVAN.ERG.Logic.DataAccess.DAO
{
    public class DatabaseVersionDAO
    {
        static readonly string VERSION = "version";
        static readonly string LAST_MODIFIED = "last_modified";

        public static DatabaseVersion GetDatabaseVersion() 
        {            
            DatabaseVersion dbVersion = new DatabaseVersion();
            IDataReader reader = null;
            IDbConnection conn = DbConnectionFactory.Instance.GetConnection();
            
            try 
            {
                using (IDbCommand cmd = conn.CreateCommand()) {
                    cmd.CommandText = "Select * from database_version";
                    cmd.CommandType = CommandType.Text;
                    DbConnectionFactory.Open(conn);
                    // SingleRow means only the first row is read; if the table is empty, the
                    // returned object keeps its unset values.
                    reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
                    if(reader.Read())
                    {
                        // A NULL column fails this cast, and that error surfaces wrapped as a
                        // DataAccessException.
                        dbVersion.DbVersion = (string) reader[VERSION];
                        dbVersion.Date = (DateTime) reader[LAST_MODIFIED];
                    }
                }
                return dbVersion;
            }
            catch(Exception e)
            {
                throw new DataAccessException("Error retrieving database version!", e);
            }
            finally {
                if(reader != null)
                {
                    reader.Close();
                }
                if (conn != null) {
                    DbConnectionFactory.Close(conn);
                }
            }
        }
    }
}
