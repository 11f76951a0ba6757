using System;
using System.Collections.Generic;
using VALVAVAN.ERG.Logic.Util;
using log4net;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    /// <summary>
    /// VALVAVAN-109 This is needed for the nullable double GUI data binding.
    /// </summary>
    public class ProtectiveDistance : ICloneable
    {
        #region Fields
        
        /// <summary>
        /// Sentinel for a distance that was never set; it is static and not readonly, so assigning
        /// it elsewhere changes the meaning of every default below.
        /// </summary>
        public static double NO_DISTANCE = -1; 
        
        // the IDs in the Units table for the UnitSystem.Metric
        private static Unit.UnitId DISTANCE_UNIT_ID = Unit.UnitId.meters;
        
        private static ILog logger = ErgLogManager.GetLogger(typeof(ProtectiveDistance));

        #endregion

        #region Constructors
        
        public ProtectiveDistance()
        {
        }

        #endregion

        #region Properties 
        
        /// <summary>
        /// Applies to Initial Isolation, in meters (aka ARV for Area Of Risk Defined)
        /// </summary>
        public double IsolationZoneRadius
        {
            get; set;
        } = NO_DISTANCE;

        public double ProtectiveActionDistance
        {
            get; set;
        } = NO_DISTANCE;

        public double FireDistance
        {
            get; set;
        } = NO_DISTANCE;

        public string IsolationZoneRadiusLabel
        {
            get; set;
        }

        public string ProtectiveActionDistanceLabel
        {
            get; set;
        }

        public string Label
        {
            get; set;
        }

        public string FireDistanceLabel
        {
            get; set;
        }

        public string FireDistanceSentence
        {
            get; set;
        }

        public bool IsWaterReactive
        {
            get; set;
        }

        public bool IsTable3DataAvailable
        {
            get; set;
        }

        /// <summary>
        /// Returns if the PAD is for a chemical with capability for waterborne or waterside release.
        /// </summary>
        public bool IsDownwindEvac
        {
            get; set;
        }

        /// <summary>
        /// Currently selected row of the container type combo box in Table 3.
        /// May only be present when Table3 data is used to populate this object.
        /// </summary>
        public ErgContainerType SelectedContainerType
        {
            get; set;
        }
        
        /// <summary>
        /// The Table 3 container type selection list for the material.
        /// Is only populated if the material has distinct Table 3 rows.
        /// </summary>
        public List<ErgContainerType> Table3ContainerTypeList
        {
            get; set;
        }

        #endregion

        #region Functions
        
        /// <summary>
        /// Takes a number that represents some unit and converts it to
        /// the base unit for PAD and stores the result in this.IsolationZoneRadius.
        /// </summary>
        public void setIsolationDistance(double number, Unit metricUnit)
        {
            bool conversionSucceeded = false;

            // Only metric units are accepted; any other unit system leaves the radius unchanged
            // and only logs an error. For example, 1.5 kilometers stored here becomes 1500 meters.
            if (metricUnit.UnitSystem.Equals(UnitSystem.Metric))
            {
                double? result = Unit.convert(number, (Unit.UnitId)metricUnit.Id, DISTANCE_UNIT_ID);
                
                // A null result means the conversion failed, and the old value, often NO_DISTANCE,
                // is kept.
                if (result != null)
                {
                    IsolationZoneRadius = result.Value;
                    conversionSucceeded = true;                   
                }
            }
            
            if(!conversionSucceeded)
            {
                logger.Error("The isolation distance was not set because the provided unit was not convertible to meters.");
            }
        }
        
        /// <summary>
        /// Takes a value that is assumed to be in meters already; nothing checks it.
        /// </summary>
        public void setIsolationDistance(double metricDistance)
        {
            IsolationZoneRadius = metricDistance;
        }


        /// <summary>
        /// Takes a number that represents some unit and converts it to
        /// the base unit for PAD and stores the result in this.ProtectiveActionDistance.
        /// </summary>
        public void setProtectionDistance(double number, Unit metricUnit)
        {
            bool conversionSucceeded = false;

            // Same rule as the isolation setter: non-metric units or a failed conversion leave the
            // distance unchanged and log an error.
            if (metricUnit.UnitSystem.Equals(UnitSystem.Metric))
            {
                double? result = Unit.convert(number, (Unit.UnitId)metricUnit.Id, DISTANCE_UNIT_ID);

                if (result != null)
                {
                    ProtectiveActionDistance = result.Value;
                    conversionSucceeded = true;
                }
            }

            if (!conversionSucceeded)
            {
                logger.Error("The protective action distance was not set because the provided unit was not convertible to meters.");
            }
        }
        
        public void setProtectionDistance(double metricDistance)
        {
            ProtectiveActionDistance = metricDistance;
        }

        /// <summary>
        /// Takes a number that represents some unit and converts it to
        /// the base unit for PAD and stores the result in this.FireDistance.
        /// </summary>
        public void setFireDistance(double number, Unit metricUnit)
        {
            bool conversionSucceeded = false;

            // Same rule: on failure FireDistance keeps its previous value, NO_DISTANCE if it was
            // never set.
            if (metricUnit.UnitSystem.Equals(UnitSystem.Metric))
            {
                double? result = Unit.convert(number, (Unit.UnitId)metricUnit.Id, DISTANCE_UNIT_ID);

                if (result != null)
                {
                    FireDistance = result.Value;
                    conversionSucceeded = true;
                }
            }

            if (!conversionSucceeded)
            {
                logger.Error("The fire distance was not set because the provided unit was not convertible to meters.");
            }
        }

        public void setFireDistance(double metricDistance)
        {
            FireDistance = metricDistance;
        }

        /// <summary>
        /// Shallow partial copy: fire distance, fire labels and sentence, IsDownwindEvac and the
        /// container selections are not copied and fall back to defaults in the clone.
        /// </summary>
        public object Clone()
        {
            return new ProtectiveDistance()
                        {
                            IsolationZoneRadius = IsolationZoneRadius,
                            IsolationZoneRadiusLabel = IsolationZoneRadiusLabel,
                            ProtectiveActionDistance = ProtectiveActionDistance,
                            ProtectiveActionDistanceLabel = ProtectiveActionDistanceLabel,
                            Label = Label,
                            IsWaterReactive = IsWaterReactive,
                            IsTable3DataAvailable = IsTable3DataAvailable
                        };
        }
        #endregion
    }
}
