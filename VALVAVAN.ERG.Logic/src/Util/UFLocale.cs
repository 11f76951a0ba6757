using log4net;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;

namespace VALVAVAN.ERG.Logic.Util
{
    /// <summary>
    /// This class provide a method to get the user preferred language and some constants
    /// used throughout the WiserMobile
    /// </summary>
    public static class UFLocale
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(UFLocale));

        /// <summary>
        /// Base locale is English, which will be the fail safe locale.
        /// </summary>
        public const Locale Base = Locale.en;

        /// <summary>
        /// These are the ISO alpha-2 language codes associated to the available locales.
        /// </summary>
        public enum Locale
        {
            en = 1,
            fr,
            es
        };

        private static CultureInfo previousCultureInfo;
        private static Locale? previousPreferredLocale;

        /// <summary>
        /// Try to get the user preferred locale. If that fails return the Base locale - English.
        /// </summary>
        public static Locale preferred
        {
            get
            {
                // Starts from the last result so that an unchanged culture skips the parse.
                Locale locale = previousPreferredLocale ?? Locale.en;
                CultureInfo cultureInfo = Thread.CurrentThread.CurrentUICulture;
                try
                {
                    // Parses again only when the culture instance differs from the one seen last.
                    if (previousCultureInfo == null || previousCultureInfo != Thread.CurrentThread.CurrentUICulture)
                    {
                        // Language codes outside en/fr/es throw ArgumentException and fall back
                        // on en. Enum.Parse also accepts numeric strings.
                        locale = (Locale)Enum.Parse(typeof(Locale), cultureInfo.TwoLetterISOLanguageName);
                    }

                }
                catch (ArgumentException exc)
                {
                    logger.Debug($"Falling back on English locale.", exc);
                    locale = Base;
                }
                // The culture is cached even after a failed parse, so the fallback holds until the
                // culture changes.
                previousCultureInfo = cultureInfo;
                previousPreferredLocale = locale;
                return locale;
            }
        }

        /// <summary>
        /// Converts the next <see cref="Locale"/> to the associated <see cref="CultureInfo"/>.
        /// </summary>
        public static CultureInfo asCultureInfo(this Locale locale, string regionCode = null)
        {
            CultureInfo result = null;

            if (regionCode != null)
            {
                result = GetCultureInfo(locale.ToString(), regionCode);
            }
            if (result == null && RegionInfo.CurrentRegion.TwoLetterISORegionName != null)
            {
                result = GetCultureInfo(locale.ToString(), RegionInfo.CurrentRegion.TwoLetterISORegionName);
            }

            // Find a region
            if (result == null)
            {
                result = GetCultureInfo(locale.ToString(), GetPreferredRegion(locale).TwoLetterISORegionName);
            }
            // Just match the locale
            if (result == null)
            {
                result = CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(x => x.TwoLetterISOLanguageName == locale.ToString());
            }
            if (result == null)
            {
                throw new CultureNotFoundException($"Could not find any suitable cultures for the current thread given locale \"{locale}\" and regionCode \"{regionCode}\"");
            }
            return result;
        }

        #region Serialization

        private static string ISO_CODE_ELEMENT = "IsoCode";

        public static void WriteXml(this Locale locale, XmlWriter writer)
        {
            writer.WriteStartElement(typeof(UFLocale).Name);
            // Written as the two-letter language code, which ReadXml parses back into the enum.
            writer.WriteElementString(ISO_CODE_ELEMENT, locale.asCultureInfo().TwoLetterISOLanguageName);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns null for an empty element or any parse failure, which is logged rather than
        /// thrown.
        /// </summary>
        public static Locale? ReadXml(XmlReader reader)
        {
            Locale? result = null;
            reader.MoveToContent();
            bool isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!isEmptyElement)
            {
                try
                {
                    result = (Locale)Enum.Parse(typeof(Locale), reader.ReadElementString(ISO_CODE_ELEMENT));
                    // Skipped after a failed parse, so the reader can be left mid-element.
                    reader.ReadEndElement();
                }
                catch (Exception e)
                {
                    logger.Error($"Could not deserialize the Locale from the provided XmlReader\n{e}");
                }
            }
            return result;
        }

        #endregion

        private static string US_REGION_ISO_CODE = "US";
        private static string FRANCE_REGION_ISO_CODE = "FR";

        /// <summary>
        /// This maps the preferred <see cref="Locale"/> to the specific <see cref="RegionInfo"/>.
        /// <para>The <see cref="RegionInfo"/> is used in filtering various <see cref="CultureInfo"/> list.</para>
        /// </summary>
        public static RegionInfo GetPreferredRegion(Locale locale)
        {
            string regionCode;
            if (locale == Locale.fr)
            {
                regionCode = FRANCE_REGION_ISO_CODE;
            }
            else
            {
                regionCode = US_REGION_ISO_CODE;
            }
            return new RegionInfo(regionCode);
        }

        private static CultureInfo GetCultureInfo(string twoLetterISOLanguageName, string twoLetterISORegionName)
        {
            // Linear scan of all specific cultures on each call; the region compare ignores case.
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures).FirstOrDefault(
                      x => x.TwoLetterISOLanguageName == twoLetterISOLanguageName &&
                      new RegionInfo(x.Name).TwoLetterISORegionName.Equals(twoLetterISORegionName, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
