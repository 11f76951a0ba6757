/*
 * Holds a database version string and a date as plain properties; the parameterless constructor
 * leaves them null and DateTime.MinValue.
 */
using System;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class DatabaseVersion
    {
        private string dbVersion;
        private DateTime date;

        public DatabaseVersion()
        {

        }
        public string DbVersion
        {
            get { return dbVersion; }
            set { dbVersion = value; }
        }

        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }
    }
}
