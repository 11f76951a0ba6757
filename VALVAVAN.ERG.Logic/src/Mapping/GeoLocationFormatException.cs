/*
 * Exception that records, alongside its message and optional inner exception, which coordinate
 * part was badly formed, latitude or longitude. The part is set only at construction and is read
 * back through MalformattedPart.
 */
using System;

namespace VALVAVAN.ERG.Logic.Mapping
{
    public class GeoLocationFormatException : Exception
    {
        private LocationPart mlocationPart;

        public GeoLocationFormatException(LocationPart locPart, string message) : base(message)
        {
            mlocationPart = locPart;
        }

        public GeoLocationFormatException(LocationPart locPart, string message, Exception innerException) : base(message, innerException)
        {
            mlocationPart = locPart;
        }

        public LocationPart MalformattedPart
        {
            get
            {
                return mlocationPart;
            }
        }

        public enum LocationPart { LAT, LONG};
    }

}
