/*
 * Describes a measurement unit with a localized name, abbreviation and unit system, and converts
 * values between length, mass, volume and flow units. All units loaded for one locale sit in a
 * static map keyed by id. Each GetUnit call first sets the cached locale, and a change of locale
 * reloads the whole map from UnitDAO; every later lookup and the Unit(int) constructor then see
 * the new map. Conversion is plain arithmetic on the UnitId enum and never touches the map. Under
 * ==, two units are equal when their ids match.
 */
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using static VALVAVAN.ERG.Logic.Util.UFLocale;
using log4net;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    [DataContract]
    public class Unit
    {
        /// <summary>
        /// Members count up from 1, so feet is 1 and partPerMillion is 13.
        /// </summary>
        public enum UnitId
        {
            feet = 1,
            miles,
            meters,
            kilometers,
            pounds,
            kilograms,
            gallons,
            liters,
            minutes,
            gallonsPerMinute,
            litersPerMinute,
            megagramPerCubicMeter,
            partPerMillion
        }

        /// <summary>
        /// Static field initializers run in textual order, so this field must stay above unitMap,
        /// whose initializer reads it through CachedLocale.
        /// </summary>
        private static Locale cachedLocale = preferred;
        private string mName, mAbbreviation;

        /// <summary>
        /// Copies the fields of the unit cached under this id for the current locale; an id missing
        /// from the map throws KeyNotFoundException.
        /// </summary>
        public Unit(int unitId)
            : this(unitId,
                   unitMap[unitId].Abbreviation,
                   unitMap[unitId].Name,
                   unitMap[unitId].HtmlName,
                   unitMap[unitId].UnitSystem)
        {
        }

        public Unit(int unitId, string abbr, string name, string htmlName, UnitSystem unitSystem)
        {
            Id = unitId;
            Abbreviation = abbr;
            Name = name;
            HtmlName = htmlName;
            UnitSystem = unitSystem;
        }

        static Dictionary<int, Unit> unitMap = UnitDAO.findAllAsIndexedMap(CachedLocale);

        /// <summary>
        /// A null locale means the preferred one. Switching locale reloads the shared map for all
        /// callers. Unknown ids throw KeyNotFoundException.
        /// </summary>
        public static Unit GetUnit(int unitId, Locale? locale = null)
        {
            updateCache(locale);
            return unitMap[unitId];
        }

     
        /// <summary>
        /// Scans the map linearly, matching against the Abbreviation getter, which falls back to
        /// Name; returns null when nothing matches.
        /// </summary>
        public static Unit GetUnit(string abbreviation, Locale? locale = null)
        {
            updateCache(locale);
            return unitMap.Select(pair => pair.Value)
                          .FirstOrDefault(unit => unit.Abbreviation == abbreviation);
        }

        private static void updateCache(Locale? locale)
        {
            CachedLocale = locale ?? preferred;
        }


        private static Locale CachedLocale
        {
            get => cachedLocale;
            set
            {
                // Reloads only on an actual change, so repeated calls with the same locale reuse
                // the existing map.
                if (cachedLocale != value)
                {
                    cachedLocale = value;
                    unitMap = UnitDAO.findAllAsIndexedMap(value);
                }
            }
        }

        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Name and Abbreviation each fall back to the other when unset, so a unit that has only
        /// one of them still shows a label.
        /// </summary>
        [DataMember]
        public string Name { get => mName ?? mAbbreviation; set => mName = value; }

        [DataMember]
        public string Abbreviation { get => mAbbreviation ?? mName; set => mAbbreviation = value; }

        public string HtmlName { get; set; }

        public UnitSystem UnitSystem { get; set; }

        /// <summary>
        /// Returns null when no factor exists; for example, convert(2, miles, kilometers) gives 2 ×
        /// 1.609344 = 3.218688.
        /// </summary>
        public static double? convert(double value, UnitId originalUnit, UnitId targetUnit)
        {
            var conversionFactor = Unit.conversionFactor(originalUnit, targetUnit);
            if (conversionFactor == null) { return null; }

            return value * conversionFactor.Value;
        }

        /// <summary>
        /// Only the direct factors are written as literals; reverse directions divide 1 by the
        /// direct factor through one recursive call, so feet to miles is 1/5280 ≈ 0.000189.
        /// Identical ids give 1. Pairs across dimensions, and units with no entries (minutes,
        /// megagramPerCubicMeter, partPerMillion), give null.
        /// </summary>
        public static double? conversionFactor(UnitId originalUnit, UnitId targetUnit)
        {
            double? result = null;
            if (originalUnit == targetUnit)
            {
                result = 1;
            }
            else
            {
                switch (originalUnit)
                {
                    case UnitId.feet:
                        switch (targetUnit)
                        {
                            case UnitId.miles: result = 1 / (conversionFactor(UnitId.miles, UnitId.feet)); break;
                            case UnitId.meters: result = 1 / (conversionFactor(UnitId.meters, UnitId.feet)); break;
                            case UnitId.kilometers: result = 1 / (conversionFactor(UnitId.kilometers, UnitId.feet)); break;
                        }
                        break;

                    case UnitId.miles:
                        switch (targetUnit)
                        {
                            case UnitId.feet: result = 5280; break;
                            case UnitId.meters: result = 1609.344; break;
                            case UnitId.kilometers: result = 1.609344; break;
                        }
                        break;

                    case UnitId.meters:
                        switch (targetUnit)
                        {
                            case UnitId.feet: result = 3.280839895; break;
                            case UnitId.miles: result = 1 / (conversionFactor(UnitId.miles, UnitId.meters)); break;
                            case UnitId.kilometers: result = 1 / (conversionFactor(UnitId.kilometers, UnitId.meters)); break;
                        }
                        break;

                    case UnitId.kilometers:
                        switch (targetUnit)
                        {
                            // Equals 1000 × 3.280839895, matching the meters-to-feet factor.
                            case UnitId.feet: result = 3280.839895; break;
                            case UnitId.miles: result = 1 / (conversionFactor(UnitId.miles, UnitId.kilometers)); break;
                            case UnitId.meters: result = 1000; break;
                        }
                        break;

                    case UnitId.pounds:
                        // Works out to 1 / 2.2046226218 ≈ 0.45359237 kilograms per pound.
                        if (targetUnit == UnitId.kilograms) { result = 1 / (conversionFactor(UnitId.kilograms, UnitId.pounds)); }
                        break;

                    case UnitId.kilograms:
                        if (targetUnit == UnitId.pounds) { result = 2.2046226218; }
                        break;

                    case UnitId.gallons:
                        if (targetUnit == UnitId.liters) { result = 3.785411784; }
                        break;

                    case UnitId.liters:
                        if (targetUnit == UnitId.gallons) { result = 1 / (conversionFactor(UnitId.gallons, UnitId.liters)); }
                        break;

                    case UnitId.gallonsPerMinute:
                        // The per-minute part cancels, so flow rates reuse the volume factors: 1
                        // gallon per minute is 3.785411784 liters per minute.
                        if (targetUnit == UnitId.litersPerMinute) { result = conversionFactor(UnitId.gallons, UnitId.liters); }
                        break;

                    case UnitId.litersPerMinute:
                        if (targetUnit == UnitId.gallonsPerMinute) { result = conversionFactor(UnitId.liters, UnitId.gallons); }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Equality depends only on Id, with names and unit system not compared; two nulls are
        /// equal, and a null never equals a non-null unit.
        /// </summary>
        public static bool operator ==(Unit lhs, Unit rhs)
        {
            if ((object)lhs == null && (object)rhs == null)
            {
                return true;
            }
            if ((object)lhs != null && (object)rhs != null)
            {
                if (lhs.Id == rhs.Id)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool operator !=(Unit lhs, Unit rhs)
        {
            return !(lhs == rhs);
        }
    }
}
