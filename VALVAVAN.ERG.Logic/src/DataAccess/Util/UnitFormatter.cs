/*
 * Turns numbers, fractions and ranges, each with a Unit, into display strings through resource
 * format patterns. Each double is rounded to NumberFormatter.NumberDecimalDigits and then written
 * with NumericFormatString, and the unit text comes from GetUnitLabel.
 */
using System;
using System.Globalization;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
    public class UnitFormatter
    {
        private NumberFormatInfo mNumberFormatter;
        public UFLocale.Locale Locale;

        public NumberFormatInfo NumberFormatter
        {
            get
            {
                if (mNumberFormatter == null)
                {
                    // Cloning gives a writable copy, so changing the digit count leaves the
                    // culture's shared format untouched. The clone comes from the current culture,
                    // not from Locale.
                    mNumberFormatter = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
                    mNumberFormatter.NumberDecimalDigits = 2;
                }
                return mNumberFormatter;
            }
            set { mNumberFormatter = value; }
        }

        /// <summary>
        /// The pattern shows at most two decimals and drops trailing zeros, so 3.50 prints as 3.5
        /// and 2.0 as 2, with group separators taken from NumberFormatter.
        /// </summary>
        public string NumericFormatString = "#,0.##";
        public bool UsesUnitName { get; set; }

        public UnitFormatter(UFLocale.Locale? locale = null)
        {
            Locale = locale ?? UFLocale.preferred;
            UsesUnitName = false;

        }
        public string GetUnitLabel(Unit unit)
        {
            var label = UsesUnitName ? unit.Name : unit.Abbreviation;
            // A null name or abbreviation becomes an empty string, so the format pattern never
            // receives null for the unit.
            return label ?? "";
        }

        public virtual string FormatFraction(int numerator, int denominator, Unit unit)
        {
            return string.Format(Resource.DisplayNumberFraction, numerator.ToString(NumericFormatString, NumberFormatter), denominator.ToString(NumericFormatString, NumberFormatter), GetUnitLabel(unit));
        }

        public virtual string FormatDouble(double number, Unit unit, string prefix = null, string suffix = null)
        {
            // Math.Round rounds halves to even by default, so with one digit 0.25 becomes 0.2
            // before it is formatted.
            return string.Format(Resource.DisplayNumberStandard, prefix ?? "", Math.Round(number, NumberFormatter.NumberDecimalDigits).ToString(NumericFormatString, NumberFormatter), suffix ?? "", GetUnitLabel(unit));
        }

        public virtual string FormatRange(double lowerBound, double upperBound, Unit unit)
        {
            return string.Format(Resource.DisplayNumberRange, Math.Round(lowerBound, NumberFormatter.NumberDecimalDigits).ToString(NumericFormatString, NumberFormatter), Math.Round(upperBound, NumberFormatter.NumberDecimalDigits).ToString(NumericFormatString, NumberFormatter), GetUnitLabel(unit));
        }
    }
}
