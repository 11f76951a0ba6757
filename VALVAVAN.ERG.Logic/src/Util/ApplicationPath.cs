/*
 * Finds the directory holding the executing assembly, once per process, as a plain file path, and
 * resolves relative file names against it.
 */
using System;
using System.Reflection;
using System.IO;

namespace VALVAVAN.ERG.Logic.Util
{
    public class ApplicationPath
    {
        private const string URI_PREFIX = "file:\\";
        /// <summary>
        /// Where the directory separator is '/', the CodeBase folder comes out as "file:/dir".
        /// </summary>
        private const string ALT_URI_PREFIX = "file:";
        private const char ALT_DIR_SEP = '/';

        private static string m_fullAppPath;


        #region Static Properties

        public static string FullAppPath
        {
            get
            {
                if (m_fullAppPath == null)
                {
                    m_fullAppPath = Assembly.GetExecutingAssembly().GetName().CodeBase;

                    // remove application name, to leave just the application path
                    m_fullAppPath = Path.GetDirectoryName(m_fullAppPath);

                    m_fullAppPath = m_fullAppPath.Replace(URI_PREFIX, string.Empty).Replace(ALT_URI_PREFIX, string.Empty);
                }
                return m_fullAppPath;
            }
        }


        #endregion



        #region Static Methods

        public static string AppendFileName( string relFilePath )
        {
            // Forward slashes become the platform separator first, so "data/config.xml" resolves
            // to "<app dir>\data\config.xml" on Windows.
            return Path.Combine( FullAppPath, relFilePath.Replace( ALT_DIR_SEP, Path.DirectorySeparatorChar ) );
        }


        #endregion

    }
}
