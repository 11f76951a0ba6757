using System;
using System.Data;
using VALVAVAN.ERG.Logic.Util;


namespace VALVAVAN.ERG.Logic.DataAccess.Util {
    /// <summary>
    ///  Loads the database configuration and provides database connections.  This 
    ///  factory was created to overcome limitations of the System.Data.IDbConnectionFactory
    ///  interface, i.e. it doesn't support connections to CE databases.
    /// </summary>
    /// <remarks>As it stands right now, the factory is crippled on several accounts:
    ///   <ul>
    ///     <li>  No support is provided for concurrent connections </li> 
    ///     <li>  No release of the database connection is allowed (clients still
    ///           have to close connections).</li>
    ///   </ul>
    ///  These limitations exist partly because there was little demand to overcome
    ///  the second limitation.  The actual reason why they exist is because of 
    ///  limitations with Sql CE (http://msdn.microsoft.com/library/en-us/
    ///  dnsqlce/html/sql00000765.asp): 
    ///  <br></br>
    ///   Sql CE supports the following number of database connections, using:
    ///  <br></br>
    ///  <ol>  
    ///     <li>Connection Pooling        Unlimited </li>
    ///     <li>Exclusive Mode            One database, two connections </li>
    ///     <li>Shared Cache Mode         Two connections in one process</li>
    ///  </ol>
    /// </remarks>
    public class DbConnectionFactory {
        /// <summary>
        /// Settings that are absent leave the field defaults in place. Any failure here, including
        /// a malformed value, surfaces as a DataAccessException.
        /// </summary>
        private DbConnectionFactory() {
            try {
                
                string defaultDatabaseConstant = ConfigurationSettings.GetSetting(
                  ConfigurationSettings.SETTINGNAME_DB_CONSTRING);
                if (defaultDatabaseConstant != null) {
                    connectionString = defaultDatabaseConstant;
                }            
                
                string databaseTypeConstant = ConfigurationSettings.GetSetting(   
                  ConfigurationSettings.SETTINGNAME_DB_TYPE);
                if (databaseTypeConstant != null) {
                    databaseType = databaseTypeConstant;
                }

                string useApplicationPathConstant = ConfigurationSettings.GetSetting(
                    ConfigurationSettings.SETTINGNAME_DB_USEAPPPATH);
                if (useApplicationPathConstant != null) {
                    // bool.Parse accepts only "true" or "false", ignoring case. Any other text
                    // throws, and the catch below reports it as a configuration error.
                    useApplicationPath = bool.Parse(useApplicationPathConstant);
                }

                if (useApplicationPath) {
                    // The application directory goes in right after the tag, and the configured
                    // file name stays in back. For example, "Data Source=wiser.db" becomes "Data
                    // Source=<app dir>\wiser.db".
                    int index = connectionString.IndexOf(DATASOURCE_TAG);

                    // Separate the connection string into 2 pieces, leaving out the actual 
                    // database.
                    string front = connectionString.Substring(0, index + 
                      DATASOURCE_TAG.Length);
                    string appPath = ApplicationPath.AppendFileName(String.Empty);
                    string back  = connectionString.Substring(index+DATASOURCE_TAG.Length);

                    // Rebuild the connection string.
                    connectionString = front + appPath + System.IO.Path.DirectorySeparatorChar + back;
                }
                
                // The database is currently read-only, but still requires a password.
                connectionString = connectionString + ";" + PASSWORD_LABEL + PASSWORD;
                // These options are appended after the path rewrite, so the Data Source split
                // above works on the configured string alone. The result ends in
                // ";Password=...;Read Only=True".
                connectionString = connectionString + ";" + READ_ONLY;

            }
            catch (Exception e) {
                throw new DataAccessException(
                  "Error retrieving configuration data!", e);
            }
        }

        /// <summary>
        ///  Returns the connection factory singleton
        /// </summary>
        /// <returns>
        ///  Returns the connection factory singleton
        /// </returns>
        public static DbConnectionFactory Instance {
            get {
                // If the constructor throws, instance stays null, so the next access tries to
                // build it again.
                if (instance == null) {
                    instance = new DbConnectionFactory();
                }
                return instance;
            }
        }

        /// <summary>
        ///  Returns a connection to the configured database.
        /// </summary>
        public IDbConnection GetConnection() {
                        
            try {
                // Under sqlite, each call builds a new, unopened connection and overwrites the
                // stored one. The caller must open and close it.
                if (databaseType.Equals(SQLITE)) {
                    connection = new System.Data.SQLite.SQLiteConnection(connectionString);
                }
                else if (databaseType.Equals(SQL_CE)) {
                    if (connection.State == ConnectionState.Closed) {
                        connection.Open();
                    }
                }

                return connection;
            }
            catch (Exception e) {
                throw new DataAccessException("Unable to create database connection.", e);
            }
        }

        /// <summary>
        ///  Returns a connection and opens it.
        /// </summary>
        /// <returns>
        ///  Returns a connection that is open.
        /// </returns>
        public IDbConnection GetOpenConnection() {
            // Open does nothing under SQL CE, so that path relies on GetConnection having opened
            // the connection already.
            IDbConnection conn = GetConnection();
            Open(conn);
            return conn;
        }

        /// <summary>
        /// Sets the name of the parameter appropriate for the underlying database.
        /// </summary>
        public static string BuildParameter(string paramName) {
            string paramLabel = null;
            
            // SQL CE takes positional "?" markers, so parameters must be added in the order they
            // appear in the command. Other types get named markers, so "id" becomes "@id".
            if (databaseType.Equals(SQL_CE)) {
                paramLabel = "?";
            }
            else {
                paramLabel = "@" + paramName;
            }
            return paramLabel;
        }

        /// <summary>
        ///  Closes the connection.  Silently does nothing with SQL CE because
        ///  users are using a preexisting connection.
        /// </summary>
        public static void Close(IDbConnection connection) {
            // A null connection, or one that is not open, is left untouched.
            if (!databaseType.Equals(SQL_CE)
                && connection != null 
                && connection.State == ConnectionState.Open) {
                connection.Close();
                connection = null;
            }
        }


        /// <summary>
        /// Opens the connection.  Silently does nothing with SQL CE because
        /// users are expecting a preexisting connection.
        /// </summary>
        public static void Open(IDbConnection connection) {
            // Only a Closed connection is opened. An Open or Broken one is returned to the caller
            // as it is.
            if (!databaseType.Equals(SQL_CE)
                && connection != null && connection.State == ConnectionState.Closed) {
                connection.Open();
            }
        }

        private static DbConnectionFactory instance = null;
        
        // The database is currently read-only, but still requires a password.
        private const string PASSWORD = "<database-password>";
        
        private const string DEFAULT_FILENAME = "wiser.db";
        private const string DATASOURCE_TAG = "Data Source=";
        private const string SQL_CE = "sqlce";
        private const string SQL_2000 = "sql2000";
        private const string JET = "Jet";
        private const string SQLITE = "sqlite";
        private const string PASSWORD_LABEL = "Password=";
        private const string READ_ONLY = "Read Only=True";
        private IDbConnection connection;
        /// <summary>
        /// This value is static but set by the instance constructor. BuildParameter, Open and Close
        /// therefore use "sqlite" until Instance has been read.
        /// </summary>
        private static string databaseType = SQLITE;
        private string connectionString = DATASOURCE_TAG + DEFAULT_FILENAME;
        /// <summary>
        /// Because this defaults to true, the connection string is rewritten to the application
        /// directory unless the setting says false.
        /// </summary>
        private static bool useApplicationPath = true;
    }
}
