/*
 * Holds one row of isolation and protective-action distances for a material. The distances are
 * split by small or large spill and by day or night, and come with the units and unit system they
 * are expressed in. Lookups by spill size and time of day map onto these properties. The metric
 * counterpart of the row and the list of gases tied to its id are loaded lazily through DAOs. Two
 * kinds of equality coexist: ==, Equals and GetHashCode compare only ErgTiipadDistanceId, while
 * distancesEqual and TiipadDistanceComparer compare the distance values themselves.
 */
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using static VALVAVAN.ERG.Logic.Util.UFLocale;
using System.Collections.Generic;
using EqualityComparer = System.Collections.Generic.IEqualityComparer<VALVAVAN.ERG.Logic.DataAccess.Data.ErgTiipadDistance>;
namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class ErgTiipadDistance   
    {
        /// <summary>
        /// The material is kept so MetricDistances can look up the metric row for the same
        /// material.
        /// </summary>
        public ErgTiipadDistance(ErgMaterial material)
        {
            mMaterial = material;
        }

        public int ErgTiipadDistanceId { get; set; }
        public double SmallIsolation { get; set; }
        public double SmallProtectionDay { get; set; }
        public double SmallProtectionNight { get; set; }
        /// <summary>
        /// Large-spill values are nullable while small-spill ones are not, so large-spill lookups
        /// can return null even for a recognised spill size.
        /// </summary>
        public double? LargeIsolation { get; set; }
        public double? LargeProtectionDay { get; set; }
        public string LargeProtectionDaySuffix { get; set; }
        public double? LargeProtectionNight { get; set; }
        public string LargeProtectionNightSuffix { get; set; }
        public Unit ProtectionUnit { get; set; }
        public Unit IsolationUnit { get; set; }
        public UnitSystem UnitSystem { get; set; }

        private Locale? mCachedLocale = null;
        private ErgMaterial mMaterial = null;

        public ErgTiipadDistance MetricDistances
        {
            get
            {
                // The cached metric row is rebuilt when none is cached yet, or when its material
                // or water-reactive flag no longer match this row's.
                if (mMetricDistances == null ||
                    mMetricDistances.mMaterial != mMaterial ||
                    mMetricDistances.IsWaterReactive != IsWaterReactive)
                {
                    // A row already in metric units is its own metric counterpart. Otherwise the
                    // DAO is asked for the metric row of the same material, spilled on water when
                    // IsWaterReactive is set and on land when it is not.
                    mMetricDistances = UnitSystem == UnitSystem.Metric
                                                   ? this
                                                   : ErgTiipadDistanceDAO.FindUnique(mMaterial, IsWaterReactive ? WhereSpilled.water : WhereSpilled.land, UnitSystem.Metric);
                }
                return mMetricDistances;
            }
        }

        /// <summary>
        /// Backing field for TihGases; null means not loaded yet.
        /// </summary>
        List<ErgMaterial> tihGases = null;

        public List<ErgMaterial> TihGases
        {
            get
            {
                // Loaded on first read by this row's id and kept until the setter replaces it;
                // assigning null makes the next read query again.
                if (tihGases == null) { tihGases = ErgMaterialDAO.findTihGases(ErgTiipadDistanceId); }
                return tihGases;
            }
            set
            {
                tihGases = value;
            }
        }

        public bool IsWaterReactive { get; set; }

        /// <summary>
        /// Uses the preferred locale imported from UFLocale.
        /// </summary>
        public string Note()
        {
            return Note(preferred);
        }

        public string Note(Locale locale)
        {
            return ErgTiipadDistanceDAO.Note(this, locale);
        }

        public double? isolation(SpillSize spillSize)
        {
            // Stays null for any SpillSize other than small or large.
            double? x = null;
            switch (spillSize)
            {
                case SpillSize.small: x = SmallIsolation; break;
                case SpillSize.large: x = LargeIsolation; break;
            }
            return x;
        }

        /// <summary>
        /// Picks one of the four protection distances by spill size, then by time of day; for
        /// example, large at night gives LargeProtectionNight, which may itself be null. Unmatched
        /// combinations return null.
        /// </summary>
        public double? protection(TimeOfDay timeOfDay, SpillSize spillSize)
        {
            double? x = null;
            switch (spillSize)
            {
                case SpillSize.small:
                    switch (timeOfDay)
                    {
                        case TimeOfDay.day: x = SmallProtectionDay; break;
                        case TimeOfDay.night: x = SmallProtectionNight; break;
                    }
                    break;
                case SpillSize.large:
                    switch (timeOfDay)
                    {
                        case TimeOfDay.day: x = LargeProtectionDay; break;
                        case TimeOfDay.night: x = LargeProtectionNight; break;
                    }
                    break;
            }
            return x;
        }

        /// <summary>
        /// Only large-spill distances carry a suffix; small spills and unmatched values return
        /// null.
        /// </summary>
        public string protectionSuffix(TimeOfDay timeOfDay, SpillSize spillSize)
        {
            switch (spillSize)
            {
                case SpillSize.small: return null;

                case SpillSize.large:
                    switch (timeOfDay)
                    {
                        case TimeOfDay.day: return LargeProtectionDaySuffix;
                        case TimeOfDay.night: return LargeProtectionNightSuffix;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Compares every distance value, suffix, unit and the unit system, ignoring the id,
        /// material and water-reactive flag. Unlike ==, two rows with different ids but the same
        /// numbers count as equal here.
        /// </summary>
        public bool distancesEqual(ErgTiipadDistance other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (this == null || other == null) return false;
            if (SmallIsolation != other.SmallIsolation) return false;
            if (SmallProtectionDay != other.SmallProtectionDay) return false;
            if (SmallProtectionNight != other.SmallProtectionNight) return false;
            if (LargeIsolation != other.LargeIsolation) return false;
            if (LargeProtectionDay != other.LargeProtectionDay) return false;
            if (LargeProtectionDaySuffix != other.LargeProtectionDaySuffix) return false;
            if (LargeProtectionNight != other.LargeProtectionNight) return false;
            if (LargeProtectionNightSuffix != other.LargeProtectionNightSuffix) return false;
            if (IsolationUnit != other.IsolationUnit) return false;
            if (ProtectionUnit != other.ProtectionUnit) return false;
            return UnitSystem == other.UnitSystem;
        }

        public static bool operator ==(ErgTiipadDistance lhs, ErgTiipadDistance rhs)
        {
            // The cast to object avoids calling this operator recursively; a null left side is
            // equal only to a null right side.
            if ((object)lhs == null) { return (object)rhs == null; }

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Cache for MetricDistances; it points at this same instance when the row is already
        /// metric.
        /// </summary>
        private ErgTiipadDistance mMetricDistances = null;

        public static bool operator !=(ErgTiipadDistance lhs, ErgTiipadDistance rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object obj)
        {
            // Identity is the database id alone, so rows with equal ids compare equal whatever
            // their distances.
            return obj != null &&
                   obj is ErgTiipadDistance &&
                   (obj as ErgTiipadDistance).ErgTiipadDistanceId == ErgTiipadDistanceId;
        }

        public override int GetHashCode()
        {
            return ErgTiipadDistanceId;
        }

        // Adding this to make comparisons a little less confusing.
        public class TiipadDistanceComparer : EqualityComparer
        {
            /// <summary>
            /// Value-based equality for collections such as HashSet or Distinct, where rows with
            /// matching distances collapse into one entry.
            /// </summary>
            bool EqualityComparer.Equals(ErgTiipadDistance x, ErgTiipadDistance y)
            {
                return x.distancesEqual(y);
            }

            int EqualityComparer.GetHashCode(ErgTiipadDistance obj)
            {
                // XOR-combines field hash codes. The nullable large-spill protection values and
                // the suffixes are folded in only when present, so a missing value leaves the
                // result unchanged. Rows equal under distancesEqual always get equal hashes, since
                // every field hashed here is one that distancesEqual compares.
                var result = obj.SmallIsolation.GetHashCode() ^
                             obj.SmallProtectionDay.GetHashCode() ^
                             obj.SmallProtectionNight.GetHashCode() ^
                             obj.IsolationUnit.GetHashCode() ^
                             obj.ProtectionUnit.GetHashCode() ^
                             obj.UnitSystem.GetHashCode();

                if (obj.LargeProtectionDay.HasValue)
                    result ^= obj.LargeProtectionDay.Value.GetHashCode();
                if (obj.LargeProtectionDaySuffix != null)
                    result ^= obj.LargeProtectionDaySuffix.GetHashCode();
                if (obj.LargeProtectionNight.HasValue)
                    result ^= obj.LargeProtectionNight.GetHashCode();
                if (obj.LargeProtectionNightSuffix != null)
                    result ^= obj.LargeProtectionNightSuffix.GetHashCode();
                return result;
            }
        }
    }
}
