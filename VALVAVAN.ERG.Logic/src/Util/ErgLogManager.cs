/*
 * Sets up log4net at startup and hands out loggers. Initialize places the log file under the user
 * data folder, so UserAppDataPath.FullPath should be set before it runs. It then loads the XML
 * configuration named by the LogConfigFile setting when that file exists. Otherwise it builds a
 * file appender and an event-log appender in code.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Util;

namespace VALVAVAN.ERG.Logic.Util
{
    public static class ErgLogManager
    {
        private static string logFilename = null;

        public static readonly Level defaultThreshold = Level.Error;

        public static void Initialize(String fileName)
        {
            logFilename = Path.Combine(UserAppDataPath.FullPath, fileName);

            FileInfo logConfigFileInfo = null;
            string logConfigFile = ConfigurationSettings.GetSetting(ConfigurationSettings.SETTINGNAME_LOG_CONFIG_FILE);
            
            if (logConfigFile != null)
            {
                logConfigFile = ApplicationPath.AppendFileName(logConfigFile);

                if (File.Exists(logConfigFile))
                {
                    logConfigFileInfo = new FileInfo(logConfigFile);
                    // Resetting first drops appenders from any earlier Initialize call, so
                    // repeated calls do not stack outputs.
                    LogManager.ResetConfiguration();
                    XmlConfigurator.Configure(logConfigFileInfo);
                }
            }

            //if any configuration or exception settings do not work, we still default to what WISER originally had
            if (logConfigFileInfo == null)
            {
                LogManager.ResetConfiguration();             // wipe the config
                LogLog.InternalDebugging = true;               // Turn on internal debugging (DEBUG ONLY)

                FileAppender fileAppender = new FileAppender();
                // LogFilename is used only by this fallback; with an XML configuration, the file
                // location comes from that file.
                fileAppender.File = LogFilename;
                fileAppender.Layout = new XmlLayout();
                fileAppender.AppendToFile = true;
                fileAppender.SecurityContext = SecurityContextProvider.DefaultProvider.CreateSecurityContext(fileAppender); // allow appending to existing file
                fileAppender.Name = "File Logger";

                string loggingThreshold = ConfigurationSettings.GetSetting(ConfigurationSettings.SETTINGNAME_LOG_THRESHOLD);
                if(loggingThreshold != null)
                {
                    // The setting is uppercased before lookup in the repository's level names, so
                    // "warn" matches WARN; with no setting, the threshold is Error.
                    fileAppender.Threshold = LogManager.GetRepository().LevelMap[loggingThreshold.ToUpper()];
                }
                else
                {
                    fileAppender.Threshold = defaultThreshold;
                }

                // BasicConfigurator attaches the appender to the root logger. The second call
                // below adds the event-log appender beside it instead of replacing it.
                BasicConfigurator.Configure(fileAppender);         // set up and activate the appender

                EventLogAppender eventLogAppender = new EventLogAppender();
                // Only Fatal events reach the system event log, while the file receives everything
                // at or above its own threshold.
                eventLogAppender.Threshold = Level.Fatal;
                eventLogAppender.Layout = new SimpleLayout();
                eventLogAppender.SecurityContext = SecurityContextProvider.DefaultProvider.CreateSecurityContext(fileAppender);
                eventLogAppender.Name = "System Event Logger";

                BasicConfigurator.Configure(eventLogAppender);  // set up and activate the appender
            }
        }

        public static ILog GetLogger(string name)
        {
            return LogManager.GetLogger(name);
        }

        public static ILog GetLogger(Type type)
        {
            return LogManager.GetLogger(type);
        }

        public static string LogFilename
        {
            get
            {
                return logFilename;
            }
        }
    }
}
