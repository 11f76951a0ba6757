/*
 * Keeps a most-recent-first list of materials from every locale and saves or restores it as a run
 * of ErgMaterial elements. addMaterial moves a material already present, matched by MaterialId, to
 * the front and caps each locale at twenty entries, while getHistory filters the list by locale.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using log4net;
using VALVAVAN.ERG.Logic.Util;
using System.Linq;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class ErgMaterialHistory : IXmlSerializable
    {
        private static ILog logger = VALVAVAN.ERG.Logic.Util.ErgLogManager.GetLogger(typeof(ErgMaterialHistory));
        private const string MATERIAL_HISTORY = "ErgMaterialHistory";
        private const string ERG_MATERIAL = "ErgMaterial";
        private const string MATERIAL_NAME = "MaterialName";
        private const string MATERIAL_UN = "MaterialUn";
        private const string MATERIAL_TYPE_ID = "TypeId";
        private const string MATERIAL_LOCALE = "Locale";

        /// <summary>
        /// The limit applies per locale; the full list may hold more entries across locales.
        /// </summary>
        private const int MAX_SIZE = 20;

        private List<ErgMaterial> mFullHistory;

        public ErgMaterialHistory()
        {
            mFullHistory = new List<ErgMaterial>();
        }

        public XmlSchema GetSchema()
        {
            return (null);
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            try
            {
                reader.MoveToContent();
                bool isEmptyElement = reader.IsEmptyElement;
                reader.ReadStartElement();

                if (!isEmptyElement)
                {
                    // Reads material elements one after another; a material that fails is logged
                    // and left out, and the loop goes on while the reader stands on another
                    // ErgMaterial element.
                    while (reader.Name == typeof(ErgMaterial).Name)
                    {
                        try
                        {
                            mFullHistory.Add(ErgMaterial.ReadXml(reader));
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Skipped addition of material to the history", ex);
                        }
                    }
                    // Leaves the reader after the history, where what follows it is read.
                    reader.ReadEndElement();
                }
            }
            catch (Exception ex)
            {
                logger.Error("Unable to restore material history", ex);
                // A wider failure drops whatever was read and leaves an empty history.
                mFullHistory = new List<ErgMaterial>();
            }
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes only the material elements, in list order; no wrapping element is written
            // here.
            mFullHistory.ForEach(m => { m.WriteXml(writer); });
        }

        public List<ErgMaterial> getHistory()
        {
            return getHistory(UFLocale.preferred);
        }

        public List<ErgMaterial> getHistory(UFLocale.Locale locale)
        {
            return mFullHistory.Where(m => m.Locale == locale).ToList();
        }

        public bool addMaterial(ErgMaterial material)
        {
            bool returnValue = true;
            // Equals compares MaterialId, so an entry with the same id is replaced even if its
            // locale differs, and the false result tells that it was already present.
            if (mFullHistory.IndexOf(material) > -1)
            {
                returnValue = false;
                mFullHistory.Remove(material);
            }
            mFullHistory.Insert(0, material);

            // After the insert, a locale over its limit loses its oldest entry: with twenty-one,
            // the last one of that locale is removed.
            if (getHistory(material.Locale).Count > MAX_SIZE)
            {
                mFullHistory.RemoveAt(mFullHistory.LastIndexOf(
                    mFullHistory.Last(m => m.Locale == material.Locale)));
            }

            return returnValue;
        }

        public void resetHistory()
        {
            mFullHistory = new List<ErgMaterial>();
        }
    }
}
