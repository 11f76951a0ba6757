using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Mapping;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.Formatters
{
    /// <summary>
    /// Describes a protective zone on the spill placemark of a KML export.
    /// </summary>
    public class KmlProtectiveZoneFormatter
    {
        /// <summary>
        /// The material, the spill size, time of day and where it was spilled, and the distance
        /// sentence.
        /// </summary>
        public static string Format(ErgProtectiveZone zone)
        {
            return string.Format(KmlResource.SpillPinDescription,
                zone.Mappable.GetMappableName(),
                zone.SpillSize.ToLocalizedString(),
                zone.TimeOfDay.ToLocalizedString(),
                zone.WhereSpilled.ToLocalizedString(),
                zone.DistanceSentence);
        }
    }
}
