/*
 * Holds the user data folder and its parent folder; until a path is set, both fall back to the
 * application directory.
 */
using System;
using System.IO;

namespace VALVAVAN.ERG.Logic.Util
{
    public class UserAppDataPath
    {
        private static string m_fullPath;
        private static string m_rootPath;       //This holds the root directory of the FullPath

        #region Static Properties

        public static string FullPath  
        {
            get
            {
                if (m_fullPath == null)
                {
                    return ApplicationPath.FullAppPath;
                }

                return m_fullPath;
            }

            set
            {
                m_fullPath = value;
                int index = m_fullPath.LastIndexOf(Path.DirectorySeparatorChar);
                m_rootPath = m_fullPath.Substring(0, index); 
            }
        }

        public static string RootPath
        {
            get
            {
                if(m_rootPath == null)
                {
                    return ApplicationPath.FullAppPath;
                }

                return m_rootPath;
            }
        }


        #endregion

    }
}
