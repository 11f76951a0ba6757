using System;
using VALVAVAN.ERG.Logic.DataAccess.DAO;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    /// <summary>
    /// Represents a distance for a guide page.<para/>
    /// 
    /// May be a regular isolation distance, or a fire isolation distance.
    /// </summary>
    public class ErgGuideDistance
    {
        /// <summary>
        /// The fire isolation and fire evacuation values are kept apart; FireDistance picks the
        /// larger of them when it is first read.
        /// </summary>
        private double? mFireIsolationDistance;
        private Unit mFireIsolationUnit;
        private double? mFireEvacuationDistance;
        private Unit mFireEvacuationUnit;
        private int? mFireSentenceId;

        public int GuideNumber { get; set; }

        public Unit IsolationUnit { get; set; }

        public double? EvacuationDistance { get; set; }

        public Unit EvacuationUnit { get; set; }

        public bool? EvacuationDistanceIsDownwind { get; set; }

        public bool? EvacuationDistanceIsForLargeSpill { get; set; }

        // these fields define a distance as liquid only, solid only, or not specified;
        // these are to be used if the liquid-or-solid spill is large;
        // if those two val's are null, then statelessIsolationDistance is the isolation distance
        private double? mIsolationDistance;
        private double? liquidIsolationDistance;
        private double? solidIsolationDistance;
        private double? statelessIsolationDistance;

        // Any time there is a substance + mass section, there are two different isolation/evacuation distances for liquid and solid spills
        public double IsolationDistance // gets the "representative" isolation distance
        {
            get
            {
                // Computed once and cached, so later changes cannot alter it; the constructor is
                // the only place that sets the inputs.
                if (mIsolationDistance == null)
                {
                    if (statelessIsolationDistance != null)
                        mIsolationDistance = statelessIsolationDistance;

                    else
                        if (liquidIsolationDistance != null && solidIsolationDistance != null)
                            // if no distance was provided as being for just liquid or just solid, use the maximum of them 
                            mIsolationDistance = Math.Max(liquidIsolationDistance.Value, solidIsolationDistance.Value);

                        else
                            throw new Exception(String.Format("No suitable isolation distance found for Guide Page {0}", GuideNumber));
                }

                return mIsolationDistance.Value;
            }
        }

        private double? mFireDistance;
        private Unit mFireDistanceUnit;

        /// <summary>
        /// Only defined for guide pages which have a "fire" distance, which may be an isolation or evacuation distance.
        /// </summary>
        public double? FireDistance
        {
            get
            {
                if (mFireDistance == null)
                { // figure out which to use
                    // The larger distance wins; on a tie the evacuation distance is chosen.
                    // Example: isolation 800 and evacuation 1600 give 1600 with the evacuation
                    // unit.
                    if (mFireIsolationDistance != null && mFireEvacuationDistance != null && mFireIsolationDistance.Value > mFireEvacuationDistance.Value ||
                        mFireIsolationDistance != null && mFireEvacuationDistance == null)
                    {
                        mFireDistance = mFireIsolationDistance;
                        mFireDistanceUnit = mFireIsolationUnit;
                    }
                    else if (mFireIsolationDistance != null && mFireEvacuationDistance != null && mFireEvacuationDistance.Value >= mFireIsolationDistance.Value ||
                        mFireEvacuationDistance != null && mFireIsolationDistance == null)
                    {
                        mFireDistance = mFireEvacuationDistance;
                        mFireDistanceUnit = mFireEvacuationUnit;
                    }
                }

                return mFireDistance;
            }
        }

        public Unit FireDistanceUnit
        {
            get
            {
                // just to make sure the FireDistanceUnit is determined
                var dist = FireDistance;

                return mFireDistanceUnit;
            }
        }

        public ErgGuideDistanceSentence FireDistanceSentence
        {
            get
            {
                if (mFireSentenceId != null)
                    return ErgGuideDistanceSentenceDAO.Retrieve((int)mFireSentenceId);
                return null;
            }
        }

        private ErgGuideDistance mMetricDistances;

        public UnitSystem UnitSystem { get; set; }

        public ErgGuideDistance MetricDistances
        {
            // lazy loading this member
            get
            {
                if (mMetricDistances == null)
                {
                    // A metric instance returns itself; any other unit system loads the metric
                    // distances for the same guide number once.
                    mMetricDistances = (UnitSystem == UnitSystem.Metric) ? this : GuidePageDAO.FindGuideDistances(GuideNumber, UnitSystem.Metric);
                }
                return mMetricDistances;
            }
        }

        public ErgGuideDistance(double primaryIsolationDistance, Double? solidIsolationDistance = null, Double? fireIsolationDistance = null, Unit fireIsolationUnit = null, Double? fireEvacuationDistance = null, Unit fireEvacuationUnit = null, int? fireSentenceId = null)
        {
            // A solid value means primaryIsolationDistance is for liquid spills; without one it
            // serves as the single stateless distance.
            if (solidIsolationDistance != null)
            { // then the specified distance is for liquid spills
                this.statelessIsolationDistance = null;
                this.liquidIsolationDistance = primaryIsolationDistance;
                this.solidIsolationDistance = solidIsolationDistance;
            }
            else
            {
                this.statelessIsolationDistance = primaryIsolationDistance;
                this.liquidIsolationDistance = null;
                this.solidIsolationDistance = null;
            }

            mFireIsolationDistance = fireIsolationDistance;
            mFireIsolationUnit = fireIsolationUnit;

            mFireEvacuationDistance = fireEvacuationDistance;
            mFireEvacuationUnit = fireEvacuationUnit;

            mFireSentenceId = fireSentenceId;
        }



    }
}
