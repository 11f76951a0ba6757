/*
 * Holds one row of distance data for a material and container type. The row has an isolation
 * distance, six protection distances indexed by day or night and low, moderate or high wind, their
 * units, text suffixes for the low and moderate cells, and a unit system. getProtection and
 * getProtectionSuffix pick one cell by time of day and wind speed. metricDistance lazily supplies
 * the same row in metric units, and areDistancesEqual compares the distance contents of two rows.
 */
using VALVAVAN.ERG.Logic.DataAccess.DAO;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class ErgTable3
    {
        /// <summary>
        /// Material given at construction, used only as the key when loading the metric
        /// counterpart.
        /// </summary>
        private ErgMaterial mMaterial;
        /// <summary>
        /// Cache for metricDistance, null until it is first read.
        /// </summary>
        private ErgTable3 mMetricDistance;

        public ErgTable3(ErgMaterial material) { mMaterial = material; }

        public ErgContainerType ContainerType { get; set; }
        public double IsolateDist { get; set; }
        public Unit IsolationUnit { get; set; }
        public double ProtDayLow { get; set; }
        public string ProtDayLowSuffix { get; set; }
        public double ProtDayMod { get; set; }
        public string ProtDayModSuffix { get; set; }
        public double ProtDayHigh { get; set; }
        public double ProtNightLow { get; set; }
        public string ProtNightLowSuffix { get; set; }
        public double ProtNightMod { get; set; }
        public string ProtNightModSuffix { get; set; }
        public double ProtNightHigh { get; set; }
        public Unit ProtectionUnit { get; set; }
        public UnitSystem UnitSystem { get; set; }

        public ErgTable3 metricDistance
        {
            get
            {
                // Resolved once. A row already in metric units is its own metric form; otherwise
                // the metric row for the same material and container type is retrieved and kept
                // for later reads.
                if (mMetricDistance == null)
                    mMetricDistance = this.UnitSystem == UnitSystem.Metric ?
                        this : ErgTable3DAO.Retrieve(mMaterial, ContainerType, UnitSystem.Metric);
                return mMetricDistance;
            }
        }

        /// <summary>
        /// Picks the cell by wind speed, then by time of day; for example, moderate wind at night
        /// returns ProtNightMod. Any enum value not matched leaves the 0.0 default.
        /// </summary>
        public double getProtection(TimeOfDay timeOfDay, WindSpeed windSpeed)
        {
            var protection = 0.0;
            switch (windSpeed)
            {
                case WindSpeed.low:
                    switch (timeOfDay)
                    {
                        case TimeOfDay.day: protection = ProtDayLow; break;
                        case TimeOfDay.night: protection = ProtNightLow; break;
                    }
                    break;
                case WindSpeed.moderate:
                    switch (timeOfDay)
                    {
                        case TimeOfDay.day: protection = ProtDayMod; break;
                        case TimeOfDay.night: protection = ProtNightMod; break;
                    }
                    break;
                case WindSpeed.high:
                    switch (timeOfDay)
                    {
                        case TimeOfDay.day: protection = ProtDayHigh; break;
                        case TimeOfDay.night: protection = ProtNightHigh; break;
                    }
                    break;
            }
            return protection;
        }

        /// <summary>
        /// Mirrors getProtection's lookup, but only low and moderate wind have suffix fields, so
        /// high wind or an unmatched value returns the empty string.
        /// </summary>
        public string getProtectionSuffix(TimeOfDay timeOfDay, WindSpeed windSpeed)
        {
            var suffix = "";
            switch (windSpeed)
            {
                case WindSpeed.low:
                    switch (timeOfDay)
                    {
                        case TimeOfDay.day: suffix = ProtDayLowSuffix; break;
                        case TimeOfDay.night: suffix = ProtNightLowSuffix; break;
                    }
                    break;
                case WindSpeed.moderate:
                    switch (timeOfDay)
                    {
                        case TimeOfDay.day: suffix = ProtDayModSuffix; break;
                        case TimeOfDay.night: suffix = ProtNightModSuffix; break;
                    }
                    break;
            }
            return suffix;
        }

        /// <summary>
        /// Compares container type, isolation and protection values, suffixes and units field by
        /// field, with exact double equality; UnitSystem and material are not compared. other must
        /// be non-null, since its properties are read directly.
        /// </summary>
        public bool areDistancesEqual(ErgTable3 other)
        {
            return ContainerType.Equals(other.ContainerType) &&
                IsolateDist == other.IsolateDist &&
                IsolationUnit == other.IsolationUnit &&
                ProtDayLow == other.ProtDayLow &&
                ProtDayLowSuffix == other.ProtDayLowSuffix &&
                ProtDayMod == other.ProtDayMod &&
                ProtDayModSuffix == other.ProtDayModSuffix &&
                ProtDayHigh == other.ProtDayHigh &&
                ProtNightLow == other.ProtNightLow &&
                ProtNightLowSuffix == other.ProtNightLowSuffix &&
                ProtNightMod == other.ProtNightMod &&
                ProtNightModSuffix == other.ProtNightModSuffix &&
                ProtNightHigh == other.ProtNightHigh &&
                ProtectionUnit == other.ProtectionUnit;
        }

    }
}
