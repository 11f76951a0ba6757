using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Collections;

namespace VALVAVAN.ERG.Logic.Util
{
    public class ConfigurationSettings
    {
        public const string SETTINGNAME_LOG_CONFIG_FILE = "LogConfigFile";
        public const string SETTINGNAME_LOG_THRESHOLD = "LoggingThreshold";
        public const string SETTINGNAME_ISL = "Incident Substance List";
        public const string SETTINGNAME_WEB_URI = "WebServices URI";
        public const string SETTINGNAME_DB_CONSTRING = "Connection String";
        public const string SETTINGNAME_DB_TYPE = "Database Type";
        public const string SETTINGNAME_DB_USEAPPPATH = "Use Application Path";
        public const string SETTINGNAME_VERSION_URI = "Version URI";
        public const string SETTINGNAME_DOWNLOAD_URI = "Download URI";

        //private initializations 
        private const string SECTION_TAG = "APPSETTINGS";
        private const string KEY = "key";
        private const string VALUE = "value";
        private const string CONFIG_FILE = "config.xml";

        //variable initialization- one time statics
        private static Hashtable mSettings;
        private static bool mConfigFileExists;

        /// <summary>
        /// Runs once per process; a missing config.xml leaves the table empty and every lookup
        /// returns null.
        /// </summary>
        static ConfigurationSettings()
        {
            mSettings = new Hashtable();
            mConfigFileExists = File.Exists(ApplicationPath.AppendFileName(CONFIG_FILE));

            if (mConfigFileExists)
            {
                XmlDocument xml = new XmlDocument();
                // No resolver, so external entities and DTDs referenced by the file are not
                // fetched.
                xml.XmlResolver = null;

                //load the config file as readonly else it will lock it for writing
                using (FileStream fs = new FileStream(ApplicationPath.AppendFileName(CONFIG_FILE), FileMode.Open, FileAccess.Read))
                {
                    fs.Position = 0;

                    xml.Load(fs);
                    // Closed right after loading, or when loading fails, so the file is not held
                    // open for the life of the process.
                    fs.Close(); // make sure to close the Stream, so the Thread can free its resources
                }

                //load the settings into our table
                foreach (XmlNode xmlNode in xml.GetElementsByTagName(SECTION_TAG))
                {
                    foreach (XmlNode node in xmlNode.ChildNodes) 
                    { 
                        // Text and comment nodes have null Attributes and are skipped.
                        XmlAttributeCollection attributeCollection = node.Attributes;
                        if (attributeCollection != null)
                        { 
                            // Hashtable.Add throws on a duplicate key, and a missing key or value
                            // attribute throws here; either fails the static constructor and makes
                            // the class unusable.
                            mSettings.Add(attributeCollection[KEY].Value, attributeCollection[VALUE].Value);
                        }
                    }
                }
            }

            
        }

        /// <summary>
        /// Returns null when the file is absent or the name is not present; lookups are
        /// case-sensitive.
        /// </summary>
        public static string GetSetting(string settingName)
        {
            String value = null;

            if (mConfigFileExists)
            {
                //does it exist in the Config?
                if (mSettings.ContainsKey(settingName) == true)
                {
                    value = (string)mSettings[settingName];
                }
            }

            return value;
        }


    }
}
