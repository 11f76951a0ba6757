/*
 * Formats a guide's isolation, evacuation and fire distances as text, returning null when the
 * evacuation or fire distance is absent. FormatDouble is overridden, so every call here, and any
 * other caller of this formatter, prints values close to one third or one half as fractions; other
 * values go to the base formatter.
 */
using VALVAVAN.ERG.Logic.DataAccess.Data;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
    public class GuideDistanceFormatter : UnitFormatter
    {
        public GuideDistanceFormatter(Locale locale) : base(locale) { }

        public string IsolationDistance(ErgGuideDistance guideDistance)
        {
            return FormatDouble(guideDistance.IsolationDistance, guideDistance.IsolationUnit);
        }

        public string EvacuationDistance(ErgGuideDistance guideDistance)
        {
            return guideDistance.EvacuationDistance == null ? null : FormatDouble(guideDistance.EvacuationDistance.Value, guideDistance.EvacuationUnit);
        }

        public string FireDistance(ErgGuideDistance guideDistance)
        {
            return guideDistance.FireDistance == null ? null : FormatDouble(guideDistance.FireDistance.Value, guideDistance.FireDistanceUnit);
        }

        override public string FormatDouble(double number, Unit unit, string prefix = null, string suffix = null)
        {
            string distString = "";
            // A tolerance is used because stored thirds are rarely exact; for example 0.3333333
            // differs from 1.0/3.0 by about 3e-8, well inside 0.000001, so it prints as 1/3.
            if (number.ApproximatelyEquals(1.0 / 3.0))
            {
                // FormatFraction receives no prefix or suffix, so fraction results never carry
                // them.
                distString = FormatFraction(1, 3, unit);
            }
            else if (number.ApproximatelyEquals(0.5))
            {
                distString = FormatFraction(1, 2, unit);
            }
            else
            {
                distString = base.FormatDouble(number, unit, prefix, suffix);
            }
            return distString;
        }
    }
}
