using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Text;

using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Util;

using log4net;

namespace VALVAVAN.ERG.Logic.DataAccess.DAO
{

	/// <summary>
	/// Provides DAO for an XML document, used for Preferences storage
	/// </summary>
	public abstract class XmlDAO
	{
        private static ILog logger = ErgLogManager.GetLogger(typeof(XmlDAO));
		protected string file;
        /// <summary>
        /// Subclasses define how entries are stored under the root element.
        /// </summary>
        protected abstract void AddValue(object node);
        protected abstract object GetValue(string key);
        protected abstract ArrayList GetValues();
        protected abstract void DeleteValue(string key);
		#region Fields

		protected XmlDocument xmlDoc = new XmlDocument();
		protected static string XML = "xml";
		protected static string XML_VERSION = "version='1.0' encoding='UTF-8'";

		#endregion Fields

		#region Lifecycle

		/// <summary>
		/// Constructs a new XmlDAO persisted to a given file name, creating a root
		/// node of name rootNode if the document has to be built from scratch.
		/// </summary>
		/// <param name="fileName">File to persist this XML document to</param>
		/// <param name="rootNode">Root node name to use if file has to be built from scratch</param>
		public XmlDAO(string fileName, string rootNode)
		{
			file = fileName;
			xmlDoc = new XmlDocument();
            bool doNewFile = false;
			// A missing, unreadable or malformed file is replaced by a new document that holds
			// only the root element, so existing content is lost.
			if (File.Exists(file))
			{
                try
                {
                    xmlDoc.Load(file);
                }
                catch (Exception ex) when (ex is XmlException || ex is IOException || ex is FileNotFoundException)
                {
                    // The file might just not be there, which is OK.
                    logger.Warn("Error loading XML preferences file: file does not exist or was empty. File will be rebuilt from scratch.", ex);
                    doNewFile = true;
                }
			}
            else
            {
                logger.Info("The XML preferences file does not exist. File will be built from scratch.");
                doNewFile = true;
            }

            if (doNewFile)
            {
            	// Writes the declaration and root element, then reloads the file. Any failure here
            	// is not caught and escapes the constructor.
            	XmlTextWriter writer = new XmlTextWriter(file, Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
            	writer.WriteProcessingInstruction(XML, XML_VERSION);
            	writer.WriteStartElement(rootNode);
            	writer.Close();

            	xmlDoc.Load(file);
            }
		}

		#endregion Lifecycle

		#region Methods

        /// <summary>
        /// Saves the set of values to an XML file.
        /// </summary>
        public void Save()
        {
            // Writes the whole document over the file, wrapping any failure.
            try
            {
				xmlDoc.Save(file);
            }
            catch (Exception ex)
            {

                throw new DataAccessException("Error saving file " + file, ex);
            }
        }

		#endregion Methods
	}
}
