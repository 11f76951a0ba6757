/*
 * Formats ErgTiipadDistance isolation and protection distances for one spill size, and for
 * protection also one time of day, using UnitFormatter with one decimal place. A missing distance
 * yields null rather than text.
 */
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
    public class TiipadDistanceFormatter : UnitFormatter
    {
        public TiipadDistanceFormatter(UFLocale.Locale locale) : base(locale)
        {
            // Reading NumberFormatter here first creates the culture clone with 2 digits, and this
            // then lowers it to 1, so 12.345 is rounded to 12.3.
            NumberFormatter.NumberDecimalDigits = 1;
        }

        public string isolationDistance(ErgTiipadDistance tiipad, SpillSize spillSize)
        {
            double? dist = tiipad.isolation(spillSize);
            if (!dist.HasValue)
            {
                return null;
            }
            return FormatDouble(dist.Value, tiipad.IsolationUnit);
        }

        public string protectionDistance(ErgTiipadDistance tiipad, TimeOfDay timeOfDay, SpillSize spillSize)
        {
            double? dist = tiipad.protection(timeOfDay, spillSize);
            if (!dist.HasValue)
            {
                return null;
            }
            return FormatDouble(dist.Value, tiipad.ProtectionUnit, null, tiipad.protectionSuffix(timeOfDay, spillSize));
        }
    }
}
