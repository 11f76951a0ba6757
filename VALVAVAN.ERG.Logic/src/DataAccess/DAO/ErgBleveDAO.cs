/*
 * Reads BLEVE rows from the erg_bleve table into ErgBleve objects, either one by id or all of
 * them, limited to one unit system. Both public finders append a units-table join and a WHERE
 * clause to the shared FIND_BLEVE select, bind their parameters, open a connection from
 * DbConnectionFactory and map each row through ReadBleve. The unit system filter goes through the
 * capacity unit's row alone, so the other unit columns are not matched against it. Any failure is
 * rethrown as DataAccessException, and the reader and connection are closed in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;

using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.DataAccess.Data;

namespace VALVAVAN.ERG.Logic.DataAccess.DAO {
    public class ErgBleveDAO {
        private static string TABLE = "erg_bleve";
        private static string TABLE_ALIAS = "b";

        /// <summary>
        /// Each column constant is used both in FIND_BLEVE and as the name ReadBleve reads by, so
        /// changing a value changes the query and the lookup together.
        /// </summary>
        private static string ID = "erg_bleve_id";
        private static string CAPACITY = "capacity";
        private static string DIAMETER = "diameter";
        private static string LENGTH = "length";
        private static string PROPANE_MASS = "propane_mass";
        private static string MINIMUM_FAILURE_TIME = "min_time_to_failure_severe";
        private static string APPROXIMATE_EMPTY_TIME = "approx_time_to_empty";
        private static string FIREBALL_RADIUS = "fireball_radius";
        private static string EMERGENCY_RESPONSE_DISTANCE = "emergency_resp_dist";
        private static string MINIMUM_EVACUATION_DISTANCE = "min_evac_dist";
        private static string PREFERRED_EVACUATION_DISTANCE = "pref_evac_dist";
        private static string COOLING_WATER_FLOW_RATE = "cooling_water_flow_rate";

        /// <summary>
        /// All five unit ids are turned into Unit objects in ReadBleve, but only CAPACITY_UNITS_ID
        /// takes part in the join to the units table.
        /// </summary>
        private static string CAPACITY_UNITS_ID = "capacity_units_id";
        private static string DISTANCE_UNITS_ID = "distance_units_id";
        private static string MASS_UNITS_ID = "mass_units_id";
        private static string TIME_UNITS_ID = "time_units_id";
        private static string FLOW_RATE_UNITS_ID = "flow_rate_units_id";

        private static string UNITS_TABLE = "units";
        private static string UNITS_TABLE_ALIAS = "u";
        private static string UNITS_ID = "units_id";

        /// <summary>
        /// Has no join or filter of its own; callers append them straight after the FROM clause.
        /// Columns are qualified with alias b so they stay unambiguous once the units table (alias
        /// u) is joined.
        /// </summary>
        private static string FIND_BLEVE = $@"
            SELECT {TABLE_ALIAS}.{ID},  
                {TABLE_ALIAS}.{CAPACITY}, {TABLE_ALIAS}.{DIAMETER}, {TABLE_ALIAS}.{LENGTH},
                {TABLE_ALIAS}.{PROPANE_MASS}, {TABLE_ALIAS}.{MINIMUM_FAILURE_TIME}, {TABLE_ALIAS}.{APPROXIMATE_EMPTY_TIME},
                {TABLE_ALIAS}.{FIREBALL_RADIUS}, {TABLE_ALIAS}.{EMERGENCY_RESPONSE_DISTANCE}, {TABLE_ALIAS}.{MINIMUM_EVACUATION_DISTANCE}, 
                {TABLE_ALIAS}.{PREFERRED_EVACUATION_DISTANCE}, {TABLE_ALIAS}.{COOLING_WATER_FLOW_RATE}, {TABLE_ALIAS}.{CAPACITY_UNITS_ID},
                {TABLE_ALIAS}.{DISTANCE_UNITS_ID}, {TABLE_ALIAS}.{MASS_UNITS_ID}, {TABLE_ALIAS}.{TIME_UNITS_ID}, {TABLE_ALIAS}.{FLOW_RATE_UNITS_ID}
            FROM {TABLE} {TABLE_ALIAS}
            ";

        /// <summary>
        /// Maps the reader's current row only, so the caller must already have called Read() and
        /// got true. The five unit id columns are each resolved through Unit.GetUnit.
        /// </summary>
        private static ErgBleve ReadBleve(IDataReader dataRdr) {
            ErgBleve ergBleve = new ErgBleve {
                ErgBleveId = QueryUtil.GetInt(dataRdr, ID),
                Capacity = QueryUtil.GetDouble(dataRdr, CAPACITY),
                Diameter = QueryUtil.GetDouble(dataRdr, DIAMETER),
                Length = QueryUtil.GetDouble(dataRdr, LENGTH),
                PropaneMass = QueryUtil.GetDouble(dataRdr, PROPANE_MASS),
                MinTimeToFailureSevere = QueryUtil.GetDouble(dataRdr, MINIMUM_FAILURE_TIME),
                ApproxTimeToEmpty = QueryUtil.GetDouble(dataRdr, APPROXIMATE_EMPTY_TIME),
                FireballRadius = QueryUtil.GetDouble(dataRdr, FIREBALL_RADIUS),
                EmergencyRespDist = QueryUtil.GetDouble(dataRdr, EMERGENCY_RESPONSE_DISTANCE),
                MinEvacDist = QueryUtil.GetDouble(dataRdr, MINIMUM_EVACUATION_DISTANCE),
                PrefEvacDist = QueryUtil.GetDouble(dataRdr, PREFERRED_EVACUATION_DISTANCE),
                CoolingWaterFlowRate = QueryUtil.GetDouble(dataRdr, COOLING_WATER_FLOW_RATE),

                CapacityUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, CAPACITY_UNITS_ID)),
                DistanceUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, DISTANCE_UNITS_ID)),
                MassUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, MASS_UNITS_ID)),
                TimeUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, TIME_UNITS_ID)),
                FlowRateUnit = Unit.GetUnit(QueryUtil.GetInt(dataRdr, FLOW_RATE_UNITS_ID))
            };

            return ergBleve;
        }

        /// <summary>
        /// Returns the row with this id whose capacity unit belongs to unitSystem, collecting all
        /// matches in a list first so the count can be checked.
        /// </summary>
        public static ErgBleve FindByID(int id, UnitSystem unitSystem) {
            List<ErgBleve> ergBleveList = new List<ErgBleve>();
            string idParam = "@id";
            string unitIdParam = "@unitId";
            string sql = FIND_BLEVE + $@"INNER JOIN {UNITS_TABLE} {UNITS_TABLE_ALIAS}
                    ON {TABLE_ALIAS}.{CAPACITY_UNITS_ID} = {UNITS_TABLE_ALIAS}.{UNITS_ID}
                WHERE {TABLE_ALIAS}.{ID} = {idParam} and 
                {UNITS_TABLE_ALIAS}.{UnitDAO.UnitTable.UNIT_SYSTEM} = {unitIdParam}";

            // Declared outside the try so the finally block can close it; it stays null if the
            // failure comes before ExecuteReader.
            IDataReader dataRdr = null;
            IDbConnection conn = DbConnectionFactory.Instance.GetConnection();

            try {
                using (IDbCommand command = conn.CreateCommand()) {
                    command.CommandText = sql;
                    command.CommandType = CommandType.Text;

                    IDbDataParameter idIDataParam = command.CreateParameter();
                    idIDataParam.ParameterName = idParam;
                    idIDataParam.DbType = DbType.Int32;
                    idIDataParam.Direction = ParameterDirection.Input;
                    idIDataParam.Value = id;
                    command.Parameters.Add(idIDataParam);

                    IDbDataParameter unitParam = command.CreateParameter();
                    unitParam.ParameterName = unitIdParam;
                    unitParam.DbType = DbType.Int32;
                    unitParam.Direction = ParameterDirection.Input;
                    // Compared against the unit system column of the joined units row, not against
                    // any column of erg_bleve.
                    unitParam.Value = unitSystem;
                    command.Parameters.Add(unitParam);

                    // Opened only after the command text and both parameters are in place, just
                    // before execution.
                    DbConnectionFactory.Open(conn);
                    dataRdr = command.ExecuteReader();

                    while (dataRdr.Read()) {
                        ergBleveList.Add(ReadBleve(dataRdr));
                    }
                }
            } catch (Exception e) {
                // Any exception, including one from parameter setup or from ReadBleve, is wrapped
                // with the original kept as inner exception; the finally block still runs.
                throw new DataAccessException("Error retrieving Bleve information by ID", e);
            } finally {
                // The reader is closed before the connection it reads from.
                if (dataRdr != null) {
                    dataRdr.Close();
                }

                if (conn != null) {
                    DbConnectionFactory.Close(conn);
                }
            }

            // Anything other than exactly one row gives null: an id whose capacity unit is in
            // another system yields 0 rows, and if the join ever yields 2 rows for the id, null is
            // returned rather than either row.
            return ergBleveList.Count != 1 ? null : ergBleveList[0];
        }

        /// <summary>
        /// Returns every row whose capacity unit is in unitSystem, using the same join, binding and
        /// cleanup steps as FindByID; when nothing matches the result is an empty list, not null.
        /// </summary>
        public static List<ErgBleve> FindAll(UnitSystem unitSystem) {
            List<ErgBleve> ergBleveList = new List<ErgBleve>();
            string unitIdParam = "@unitId";
            string sql = FIND_BLEVE + $@"INNER JOIN {UNITS_TABLE} {UNITS_TABLE_ALIAS}
                    ON {TABLE_ALIAS}.{CAPACITY_UNITS_ID} = {UNITS_TABLE_ALIAS}.{UNITS_ID}
                WHERE {UNITS_TABLE_ALIAS}.{UnitDAO.UnitTable.UNIT_SYSTEM} = {unitIdParam}";

            IDataReader dataRdr = null;
            IDbConnection conn = DbConnectionFactory.Instance.GetConnection();


            try {
                using (IDbCommand command = conn.CreateCommand()) {
                    command.CommandText = sql;
                    command.CommandType = CommandType.Text;

                    IDbDataParameter unitParam = command.CreateParameter();
                    unitParam.ParameterName = unitIdParam;
                    unitParam.DbType = DbType.Int32;
                    unitParam.Direction = ParameterDirection.Input;
                    unitParam.Value = unitSystem;
                    command.Parameters.Add(unitParam);

                    DbConnectionFactory.Open(conn);
                    dataRdr = command.ExecuteReader();


                    while (dataRdr.Read()) {
                        ErgBleve ergBleve = ReadBleve(dataRdr);
                        ergBleveList.Add(ergBleve);
                    }
                }
            } catch (Exception e) {
                throw new DataAccessException("Error retrieving Bleve information", e);
            } finally {
                if (dataRdr != null) {
                    dataRdr.Close();
                }

                if (conn != null) {
                    DbConnectionFactory.Close(conn);
                }
            }


            return ergBleveList;
        }
    }
}
