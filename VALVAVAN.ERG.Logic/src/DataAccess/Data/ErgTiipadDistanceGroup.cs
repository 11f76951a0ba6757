using VALVAVAN.ERG.Logic.DataAccess.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    /// <summary>
    /// DTO containing the three fields for TIIPAD display: isolation, day, and
    /// night distance information.
    /// </summary>
    public class ErgTiipadDistanceGroup
    {

        /// <summary>
        /// Construct a TiipadDistances from the basic TIIPAD data object and
        /// and instance of spill size to compute.
        /// </summary>
        public ErgTiipadDistanceGroup(ErgTiipadDistance tiipad, SpillSize spillSize) 
        {
            // The formatter is built with the preferred locale on every construction, so the three
            // strings reflect the locale at construction time and are not refreshed if the locale
            // changes later.
            var presenter = new TiipadDistanceFormatter(Logic.Util.UFLocale.preferred);
            this.Isolation = presenter.isolationDistance(tiipad, spillSize);
            this.ProtectiveDistanceDay = presenter.protectionDistance(tiipad, TimeOfDay.day, spillSize);
            // Day and night use the same spill size; only the time of day differs between these
            // two calls.
            this.ProtectiveDistanceNight  = presenter.protectionDistance(tiipad, TimeOfDay.night, spillSize);
        }

        public string Isolation { get; set; }

        public string ProtectiveDistanceDay { get; set; }

        public string ProtectiveDistanceNight { get; set; }
    }
}
