/*
 * Rewrites an XML string by replacing each localizedNumber element with text formatted for one
 * unit system. Format finds the elements with a regex and deserializes each one into the nested
 * XML object types. It picks the first number whose unit belongs to UnitSystem, or else the
 * element's first number. It then passes itself as the UnitFormatter to NumberXmlObject.Format,
 * which formats the number as a range, a fraction or a single value.
 */
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using static VALVAVAN.ERG.Logic.Util.UFLocale;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;


namespace VALVAVAN.ERG.Logic.Formatters
{
    public class LocalizedNumberExtractionFormatter : UnitFormatter
    {
        /// <summary>
        /// The lazy .*? ends each match at the first closing tag, so adjacent elements match
        /// separately. Without RegexOptions.Singleline the dot does not match newlines, so an
        /// element that spans lines is not matched and stays in the output unchanged.
        /// </summary>
        private static Regex LOCALIZED_NUMBER_PATTERN = new Regex("<localizedNumber>.*?</localizedNumber>");

        private static readonly ILog logger = Util.ErgLogManager.GetLogger(typeof(LocalizedNumberExtractionFormatter));

        public UnitSystem UnitSystem { get; set; }

        public LocalizedNumberExtractionFormatter(UnitSystem unitSystem, Locale? locale = null) : base(locale)
        {
            UnitSystem = unitSystem;
        }

        public string Format(string xmlString)
        {
            StringBuilder resultBuilder = new StringBuilder(xmlString);
            // One serializer is built per call and reused for every match.
            XmlSerializer serializer = new XmlSerializer(typeof(LocalizedNumberXmlObject));
            foreach (Match match in LOCALIZED_NUMBER_PATTERN.Matches(xmlString))
            {
                using (TextReader reader = new StringReader(match.Value))
                {
                    var localizedNumber = (LocalizedNumberXmlObject) serializer.Deserialize(reader);

                    // Each Unit lookup resolves the unit from its abbreviation; the system test
                    // compares against the formatter's current UnitSystem property.
                    var results = localizedNumber.Numbers.FindAll(number => number.Unit.UnitSystem == UnitSystem);
                    if (results.Count > 1) 
                        logger.Warn($"Multiple numbers found that are applicable for the {Enum.GetName(typeof(UnitSystem), UnitSystem)} system. The first result will be used.");

                    var localizedValue = results.FirstOrDefault();
                    if (localizedValue == null)
                    {
                        logger.Warn($"No numbers found that are applicable for the {Enum.GetName(typeof(UnitSystem), UnitSystem)} system. The first available number will be used.");
                        // First() throws InvalidOperationException when the element has no number
                        // children at all.
                        localizedValue = localizedNumber.Numbers.First();
                    }

                    // StringBuilder.Replace rewrites every occurrence of the matched text.
                    // Identical elements are therefore all replaced on the first match, and later
                    // matches with the same text find nothing left to replace.
                    resultBuilder.Replace(match.Value, localizedValue.Format(this));
                }
            }

            return resultBuilder.ToString();
        }


        [XmlRoot("localizedNumber")]
        public class LocalizedNumberXmlObject
        {

            [XmlElement("number")]
            public List<NumberXmlObject> Numbers { get; set; }

        }

        public class NumberXmlObject
        {
            private Unit mUnit;

            [XmlElement("int")]
            public int? Integer { get; set; }

            [XmlElement("double")]
            public double? Double { get; set; }

            [XmlElement("range")]
            public RangeXmlObject Range { get; set; }

            [XmlElement("fraction")]
            public FractionXmlObject Fraction { get; set; }

            [XmlElement("unit")]
            public string UnitAbbreviation { get; set; }

            [XmlIgnore]
            public Unit Unit
            {
                get
                {
                    // The cached unit is reused only while its abbreviation still equals
                    // UnitAbbreviation, so assigning a new abbreviation makes the next read look
                    // the unit up again.
                    if (mUnit == null || !mUnit.Abbreviation.Equals(UnitAbbreviation))
                    {
                        mUnit = Unit.GetUnit(UnitAbbreviation);
                    }

                    return mUnit;
                }
            }

            public string Format(UnitFormatter unitFormatter)
            {
                string result = "";

                // Range takes precedence over Fraction, and both take precedence over the plain
                // int or double values.
                if (Range != null)
                {
                    result = Range.Format(unitFormatter, Unit);
                }
                else if (Fraction != null)
                {
                    result = Fraction.Format(unitFormatter, Unit);
                }
                else
                {
                    result = unitFormatter.FormatDouble(Double ?? Convert.ToDouble(Integer), Unit);
                }

                return result;
            }

        }

        public class RangeXmlObject
        {

            [XmlElement("lowerBound")]
            public double LowerBound { get; set; }

            [XmlElement("upperBound")]
            public double UpperBound { get; set; }

            public string Format(UnitFormatter unitFormatter, Unit unit)
            {
                return unitFormatter.FormatRange(LowerBound, UpperBound, unit);
            }

        }

        public class FractionXmlObject
        {

            [XmlElement("numerator")]
            public int Numerator { get; set; }

            [XmlElement("denominator")]
            public int Denominator { get; set; }

            public string Format(UnitFormatter unitFormatter, Unit unit)
            {
                return unitFormatter.FormatFraction(Numerator, Denominator, unit);
            }

        }
    }
}
