/*
 * Formats a Table 3 row's isolation and protection distances as text through the inherited
 * FormatDouble, each in its own unit. The protection distance and its suffix are both chosen by
 * the same time of day and wind speed.
 */
using VALVAVAN.ERG.Logic.DataAccess.Data;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
    public class ErgTable3DistanceFormatter : UnitFormatter
    {
        public ErgTable3DistanceFormatter(Locale locale) : base(locale) { }

        public string IsolationDistance(ErgTable3 table3)
        {
            return FormatDouble(table3.IsolateDist, table3.IsolationUnit);
        }

        public string ProtectionDistance(ErgTable3 table3, TimeOfDay timeOfDay, WindSpeed windSpeed)
        {
            return FormatDouble(table3.getProtection(timeOfDay, windSpeed), table3.ProtectionUnit, null, table3.getProtectionSuffix(timeOfDay, windSpeed));
        }

    }
}
