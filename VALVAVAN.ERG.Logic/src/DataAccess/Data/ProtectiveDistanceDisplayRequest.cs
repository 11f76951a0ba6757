/*
 * Carries a map position and a colour string for displaying a protective distance, as a plain
 * mutable holder with no checks on its values.
 */
namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class ProtectiveDistanceDisplayRequest
    {
        #region Fields
        
        private double mLatitude;
        private double mLongitude;
        private string mArgbValue;

        #endregion
        
        #region Constructors
        
        /// <summary>
        /// Leaves latitude and longitude at 0 and the colour string null.
        /// </summary>
        public ProtectiveDistanceDisplayRequest()
        {
        }

        /// <summary>
        /// Stores the arguments as given: the coordinates are not range-checked and the ARGB string
        /// is not parsed.
        /// </summary>
        public ProtectiveDistanceDisplayRequest(double latitude, double longitude, string argbValue)
        {
            this.mLatitude = latitude;
            this.mLongitude = longitude;
            this.mArgbValue = argbValue;
        }

        #endregion
        #region Properties
        
        public double Latitude
        {
            get
            {
                return mLatitude;
            }
            set
            {
                this.mLatitude = value;
            }
        }
        
        public double Longitude
        {
            get
            {
                return mLongitude;
            }
            set
            {
                this.mLongitude = value;
            }
        }
        
        /// <summary>
        /// Kept as text; nothing here confirms that it is a valid ARGB value.
        /// </summary>
        public string ArgbValue
        {
            get
            {
                return mArgbValue;
            }
            set
            {
                this.mArgbValue = value;
            }
        }

        #endregion
    }
}
