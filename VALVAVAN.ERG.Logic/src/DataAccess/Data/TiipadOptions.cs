namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    /// <summary>
    /// Just a value object to satisfy kind of C#y parameter constraint checking.
    /// Does not include spillSize because TIIPAD tab has two spill size fields (small and large).
    /// Conditionalizing is apropriate for TiipadDAO is because there can be only one row for each UNID/name. 
    /// Table processing (TableDAO) need separate queries in the two spill categories.
    /// </summary>
    public class TiipadOptions
    {
        /// <summary>
        /// Immutable once built, since the properties only have getters.
        /// </summary>
        public TiipadOptions(TimeOfDay timeOfDay, SpillSize spillSize, WhereSpilled whereSpilled)
        {
            this.TimeOfDay = timeOfDay;
            this.SpillSize = spillSize;
            this.WhereSpilled = whereSpilled;
        }

        /// <summary>
        /// Defaults the spill location to land when the caller does not give one.
        /// </summary>
        public TiipadOptions(TimeOfDay timeOfDay, SpillSize spillSize) : this(timeOfDay, spillSize, WhereSpilled.land){
        }

        public TimeOfDay TimeOfDay { get; }

        public SpillSize SpillSize { get;  }
        public WhereSpilled WhereSpilled { get; }
    }
}
