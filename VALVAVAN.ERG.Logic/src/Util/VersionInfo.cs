/*
 * Supplies the application and database version text shown to users. The database version is read
 * once, when the class is first used, and stays null if that read throws. The application version,
 * product name and company name are all filled in on the first AppVersion read, so ProductName and
 * CompanyName stay null until then. VersionString joins both versions and caches the result.
 */
using System;
using System.Reflection;
using System.Text;
using VALVAVAN.ERG.Logic.DataAccess.DAO;

namespace VALVAVAN.ERG.Logic.Util
{
    public class VersionInfo
    {
        private static string dbVersion; 
        private static string appVersion;
        private static string versionStr;
        private static string productName;
        private static string companyName;

        /// <summary>
        /// The database version is fetched from the database.
        /// </summary>
        static VersionInfo()
        {
            try
            {
                dbVersion = DatabaseVersionDAO.GetDatabaseVersion().DbVersion;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The application version is retrieved at runtime in order
        /// to ensure that it is alwasys up-to-dat.
        /// The public 'getAppVersion' makes sure the string is only
        /// populated on the first acceess, and then stored in a static
        /// variable for subsequent use.
        /// </summary>
        public static string AppVersion
        {
            get
            {
                if (appVersion == null)
                {

                    // Set the version string.
                    Assembly asm = Assembly.GetCallingAssembly();
                    if (asm == null)
                    {
                        asm = Assembly.GetExecutingAssembly();
                    }
                    Version ver = asm.GetName().Version;
                    appVersion = String.Format("{0}.{1}.{2}",
                        ver.Major, ver.Minor, ver.Build);

                    AssemblyProductAttribute[] productAttributes =
                        (AssemblyProductAttribute[])
                        asm.GetCustomAttributes(typeof(AssemblyProductAttribute), false);

                    if (productAttributes != null && productAttributes.Length > 0)
                    {
                        productName = productAttributes[0].Product;

                        // One specific product name is expanded to a longer display name; any
                        // other name is kept as it is.
                        if (productName.Equals("WISER"))
                        {
                            productName = "WISER for Windows";
                        }
                    }

                    AssemblyCompanyAttribute[] companyAttributes =
                        (AssemblyCompanyAttribute[])
                        asm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);

                    if (companyAttributes != null && companyAttributes.Length > 0)
                    {
                        companyName = companyAttributes[0].Company;

                        // Likewise, one specific company name is replaced by a longer display
                        // form, and any other is kept.
                        if (companyName.Equals("Sample Research Agency"))
                        {
                            companyName = "Sample Department, Sample Research Agency";
                        }
                    }
                }

                return appVersion;
            }
        }

        public static string DbVersion
        {
            get
            {
                return dbVersion;
            }
        }

        public static string ProductName
        {
            get
            {
                return productName;
            }
        }

        public static string CompanyName
        {
            get
            {
                return companyName;
            }
        }

        /// <summary>
        /// The version information displayed to the user.
        /// </summary>
        public static string VersionString()
        {
            // Built once. If DbVersion was null at that time, it appends nothing, giving e.g.
            // "Version 4.2.1, Database Version ", and every later call returns that same text.
            if (versionStr == null)
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("Version ").Append(AppVersion)
                  .Append(", Database Version ").Append(DbVersion);

                versionStr = sb.ToString();
            }

            return versionStr;
        }
    }
}
