using VALVAVAN.ERG.Logic.DataAccess.DAO;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    ///<summary>
    ///            
    ///The ER_BLEVE table definition         
    ///            
    /// CREATE TABLE ER_BLEVE(    
    ///	ER_BLEVE_ID INT NOT NULL PRIMARY KEY,	
    ///	CAPACITY FLOAT NULL,
    ///	DIAMETER FLOAT NULL,
    ///	LENGTH FLOAT NULL,
    ///	PROPANE_MASS FLOAT NULL,	
    ///   	MIN_TIME_TO_FAILURE_SEVERE FLOAT NULL,
    ///	APPROX_TIME_TO_EMPTY FLOAT NULL,
    ///	FIREBALL_RADIUS FLOAT NULL,
    ///	EMERGENCY_RESP_DIST FLOAT NULL,
    ///	MIN_EVAC_DIST FLOAT NULL,	
    ///	PREF_EVAC_DIST FLOAT NULL,
    ///	COOLING_WATER_FLOW_RATE FLOAT NULL,
    ///	CAPACITY_UNIT INT NOT NULL,
    ///	DISTANCE_UNIT INT NOT NULL,
    ///	MASS_UNIT INT NOT NULL,		
    ///	TIME_UNIT INT NOT NULL,
    ///	FLOW_RATE_UNIT INT NOT NULL,
    ///	FOREIGN KEY (CAPACITY_UNIT) REFERENCES ER_UNIT(ER_UNIT_ID),
    ///	FOREIGN KEY (DISTANCE_UNIT)	REFERENCES ER_UNIT(ER_UNIT_ID),
    ///	FOREIGN KEY (MASS_UNIT) REFERENCES ER_UNIT(ER_UNIT_ID),
    ///	FOREIGN KEY (TIME_UNIT) REFERENCES ER_UNIT(ER_UNIT_ID),
    ///	FOREIGN KEY (FLOW_RATE_UNIT) REFERENCES ER_UNIT(ER_UNIT_ID)
    ///)  
    ///            
    ///</summary>
    public class ErgBleve
    {
        /// <summary>
        /// Only the primary key must exist; the measurement columns allow NULL in the table, but
        /// these properties are non-nullable doubles, so a NULL needs a substitute when it is
        /// loaded.
        /// </summary>
        public int ErgBleveId { get; set; }

        public double Capacity { get; set; }

        public double Diameter { get; set; }

        public double Length { get; set; }

        public double PropaneMass { get; set; }

        public double MinTimeToFailureSevere { get; set; }

        public double ApproxTimeToEmpty { get; set; }

        public double FireballRadius { get; set; }

        public double EmergencyRespDist { get; set; }

        public double MinEvacDist { get; set; }

        public double PrefEvacDist { get; set; }

        public double CoolingWaterFlowRate { get; set; }

        /// <summary>
        /// Each unit property matches one *_UNIT foreign key into ER_UNIT and applies to the
        /// measurements of that kind.
        /// </summary>
        public Unit CapacityUnit { get; set; }

        public Unit DistanceUnit { get; set; }

        public Unit MassUnit { get; set; }

        public Unit TimeUnit { get; set; }

        public Unit FlowRateUnit { get; set; }
    }
}
