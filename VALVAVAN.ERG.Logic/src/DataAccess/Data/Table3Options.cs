namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    /// <summary>
    /// VALVAVAN-485. Not used if material is not Table 3.
    /// </summary>
    public class Table3Options
    {
        public Table3Options()
        {
        }

        /// <summary>
        /// Stores the name and wind speed as given; a null name is accepted.
        /// </summary>
        public Table3Options(string containerName, WindSpeed windSpeed)
        {
            this.ErgContainerName = containerName;
            this.WindSpeed = windSpeed;
        }

        /// <summary>
        /// Most chemicals have only one ERG Container for Table3, but for some having a container
        /// selection is optional or required. GUIs denote these requirements in an internationalization agnostic way by showing
        /// a container with embedded text for WindSpeed (e.g. "Over 100 gallons"). In order for that to work,
        /// We need the ERG container name.
        /// </summary>
        public string ErgContainerName
        {
            get;set;
        }

        /// <summary>
        /// Might have been set to default value. GUIs choosing "Container Not Listed" will likely
        /// set this to the highest level possible.
        /// </summary>
        public WindSpeed WindSpeed
        {
            get;set;
        }
    }
}
