using System;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class MaterialProtectiveDistanceRequest
    {
        #region Constructors
        
        /// <summary>
        /// Parameterless constructor leaves every property at its default, so Material, T3Options
        /// and Locale stay null until set.
        /// </summary>
        public MaterialProtectiveDistanceRequest()
        {
        }

        /// <summary>
        /// Each argument is stored as given with no validation; a null material or locale is
        /// accepted here.
        /// </summary>
        public MaterialProtectiveDistanceRequest(ErgMaterial material, SpillSize spillSize, WhereSpilled whereSpilled, TimeOfDay timeOfDay,
                                                 UnitSystem unitSystem, double windDirection, Table3Options t3Options,
                                                 FireDistanceDisplayOptions fireDistanceDisplayOption, Locale locale)
        {
            this.Material = material;
            this.SpillSize = spillSize;
            this.WhereSpilled = whereSpilled;
            this.TimeOfDay = timeOfDay;
            this.UnitSystem = unitSystem;
            this.WindDirection = windDirection;
            this.T3Options = t3Options;
            this.FireDistanceDisplayOption = fireDistanceDisplayOption;
            this.Locale = locale;
        }

        #endregion
        #region Properties

        public ErgMaterial Material { get; set; }
        public SpillSize SpillSize { get; set; }
        public WhereSpilled WhereSpilled { get; set; }
        public TimeOfDay TimeOfDay { get; set; }
        public UnitSystem UnitSystem { get; set; }
        /// <summary>
        /// Stored as a plain double with no range check, so values outside a compass range are kept
        /// unchanged.
        /// </summary>
        public double WindDirection { get; set; }

        // when the presentation layer has a Table 3 material to display a discrete packaging size
        // from the Initial Isolation and Public Protective Action zones GPG, this property is non-null
        // which means a more restricted portion of Table 3 row should be used than if this property is null
        public Table3Options T3Options { get; set; }

        public FireDistanceDisplayOptions FireDistanceDisplayOption { get; set; }

        /// <summary>
        /// The application locale. This is only used by FireDistanceSentenceCreator
        /// #1307234
        /// </summary>
        public Locale Locale { get; set; }

        #endregion
    }
}
