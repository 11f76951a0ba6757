/*
 * Holds IED standoff rows: ErgIed carries the shared Description, ErgIedHiExp adds explosives
 * capacity with evacuation and shelter-in-place distances, and ErgIedLpg adds a mass ratio with
 * fireball diameter and safe distance. The numbers are bare doubles, and each is read together
 * with its paired Unit property.
 */
namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class ErgIed
    {
        public string Description { get; set; }
    }

    public class ErgIedHiExp : ErgIed
    {
        public int ErgIedStandoffHiExpId { get; set; }

        public double ExplosivesCapacity { get; set; }

        public double MandatoryEvacDist { get; set; }

        public double ShelterInPlaceZoneLow { get; set; }

        public double ShelterInPlaceZoneHigh { get; set; }

        public double PreferredEvacDistance { get; set; }

        public Unit ExplosivesCapacityUnit { get; set; }

        public Unit DistanceUnit { get; set; }

        /// <summary>
        /// May be null
        /// </summary>
        public string IconResourceName { get; set; }

        /// <summary>
        /// May be null
        /// </summary>
        public string PreferredEvacDistPrefix { get; set; }
    }

    public class ErgIedLpg : ErgIed
    {
        public int ErgIedStandoffLpgId { get; set; }

        /// <summary>
        /// Numerator and denominator each have their own Unit, MassNumeratorUnit and
        /// MassDenominatorUnit, so the two need not share one.
        /// </summary>
        public double MassNumerator { get; set; }

        public double MassDenominator { get; set; }

        public double FireballDiameter { get; set; }

        public double SafeDistance { get; set; }

        public Unit MassNumeratorUnit { get; set; }

        public Unit MassDenominatorUnit { get; set; }

        public Unit DistanceUnit { get; set; }
    }
}
