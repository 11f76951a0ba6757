using System;
using System.Collections.Generic;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    /// <summary>
    /// The <see cref="ErgGuidePage"/> which wraps the ER_GUIDE_PAGE, database which contains all ERG guide pages.
    ///
    /// <para/>The ER_GUIDE_PAGE table definition can be found in the ErgCreateDB.sql file.
    /// </summary>

    [DataContract]
    public class ErgGuidePage
    {
        private string mHazardHeader = null;
        private List<ErgSentence> mErgSentences;
        private ErgGuideDistance mGuideDistance;
        /// <summary>
        /// Needed because a null distance from the DAO is a valid result; without this flag a page
        /// with no distance would query again on each call.
        /// </summary>
        private bool retrievedDistance = false; // so we only retrieve the distance once (or until the next UnitSystem switch)
        private UFLocale.Locale cachedErgSentenceLocale = UFLocale.preferred;

        public ErgGuidePage()
        { }

        public ErgGuidePage(int guidePageNumber)
        {
            GuidePageNumber = guidePageNumber;
        }

        /** The guide page number */
        [DataMember]
        public int GuidePageNumber { get; set; }

        [DataMember]
        public bool MayPolymerize { get; set; }

        /// <summary>
        /// The header of the guide page.
        /// </summary>
        /// <value> 
        /// The mHazardHeader field is initially set with the value in the database.
        /// If it is empty, then the second sentence of the page is typically where the header is stored.
        /// Therefore, if mHazardHeader is not set in the database (i.e. it's empty), then the second sentence is used for the header.
        /// </value>
        [DataMember]
        public string HazardHeader
        {
            get
            {
                // if the mHazardHeader field is empty, the second sentence is the a/k/a the header
                if (mHazardHeader == null && ErgSentences.Count >= 2)
                {
                    mHazardHeader = ErgSentences[1].StringValue;
                }

                return mHazardHeader;
            }
            set
            { mHazardHeader = value; }
        }

        /// <summary>
        /// Retrieves ERG_SENTENCEs for this page, in logical sentence order (not the order they came form the database).<para/>
        /// </summary>
        public List<ErgSentence> ErgSentences
        {
            // Reading this with a different preferred locale replaces the cached sentences.
            get { return GetErgSentences(UFLocale.preferred); }
        }

        /// <value>
        /// 
        /// Indicates whether or not there additional text should be displayed with in this page.
        /// 
        /// </value>     
        [DataMember]
        public bool IntentionallyLeftBlank
        {
            // A page with exactly one sentence is treated as intentionally blank.
            get { return ErgSentences.Count == 1; }
        }

        /// <summary>
        /// Returns all <see cref="ErgGuidePage"/> in the database.<para/> 
        /// </summary>
        /// <value>
        /// All <see cref="ErgGuidePage"/> in the database.
        /// </value>    
        public static List<ErgGuidePage> AllGuidePages
        {
            get { return GuidePageDAO.FindAll(); }
        }

        /// <summary>
        /// Returns the distance defined for this page and the specified UnitSystem.  This entity's UnitSystem is changed
        /// to the specified UnitSystem by setting the field to the specified UnitSystem.
        /// </summary>
        /// <param name="unitSystem">The preferred UnitSystem</param>
        /// <returns>Returns the distance defined for this page and the specified UnitSystem.  This entity's UnitSystem is changed
        /// to the specified UnitSystem by setting the field to the specified UnitSystem.</returns>
        public ErgGuideDistance Distance(UnitSystem unitSystem)
        {
            // re-retrieve the distance if the last retrieved was for a different UnitSystem (which means we are "switching" for this page
            if ((mGuideDistance != null && !mGuideDistance.UnitSystem.Equals(unitSystem)) || retrievedDistance == false)
            {
                mGuideDistance = GuidePageDAO.FindGuideDistances(GuidePageNumber, unitSystem);
                retrievedDistance = true;
            }

            return mGuideDistance;
        }

        /// <summary>
        /// Gets the list of <code>ErgSentence</code> for this Guide Page.  The sentences are cached and
        /// only retrieved again when a different locale is requested.
        /// 
        /// @return Returns the list of <code>ErgSentence</code> for this Guide Page.
        /// </summary>
        public List<ErgSentence> GetErgSentences(UFLocale.Locale locale)
        {
            // Only one locale is cached at a time, so switching between locales fetches every
            // time.
            if (locale != cachedErgSentenceLocale || mErgSentences == null)
            {
                mErgSentences = GuidePageDAO.FindSentences(GuidePageNumber, locale);
                cachedErgSentenceLocale = locale;
            }

            return mErgSentences;
        }

        public override bool Equals(object obj)
        {
            bool v = false;
            if (obj != null && obj is ErgGuidePage)
            {
                v = (GuidePageNumber == ((ErgGuidePage)obj).GuidePageNumber);
            }

            return v;
        }

        public override int GetHashCode()
        {
            // Equality and hashing use only GuidePageNumber.
            return GuidePageNumber;
        }

        public override string ToString()
        {
            return GuidePageNumber.ToString() + " - " + HazardHeader;
        }
    }
}
