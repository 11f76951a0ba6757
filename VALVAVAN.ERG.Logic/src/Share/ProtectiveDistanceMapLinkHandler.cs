/*
 * Holds the query-parameter names shared by map links and builds the map query for a protective
 * zone. Derived handlers supply the path and call getMapQueryItems. It parses the new builder's
 * empty query and returns a collection whose ToString gives the URL-encoded query string.
 */
namespace VALVAVAN.ERG.Logic.Share {
    using System.Collections.Specialized;
    using System.Web;
    using Logic.DataAccess.Data;
    using static Logic.Mapping.MapEnums;
    using Logic.ReferenceEngine.DataAccess;

    public abstract class ProtectiveDistanceMapLinkHandler : AbstractLinkHandler {
        public const string MATERIAL_UN = "materialUn";
        public const string MATERIAL_NAME = "materialName";
        protected const string LATITUDE = "lat";
        protected const string LONGITUDE = "lon";
        protected const string WIND_DIRECTION = "windDir";
        protected const string SPILL_SIZE = "spillSize";
        protected const string WHERE_SPILLED = "whereSpilled";
        protected const string TIME_OF_DAY = "timeOfDay";
        protected const string COLOR = "color";
        protected const string WIND_SPEED = "windSpeed";
        protected const string CONTAINER = "containerType";
        protected const string MAP_TYPE = "mapType";
        protected const string SHOW_MAP = "showMap";

        protected abstract override string PATH { get; }

        /// <summary>
        /// showMap=true, wind direction, spill size, time of day, mapType (by enum name) and
        /// location are always set. Wind speed is added only when Table 3 information is available,
        /// and container type only then and only if one is selected. whereSpilled is added only for
        /// water-reactive distances, and color only when an overlay colour is given.
        /// </summary>
        protected virtual NameValueCollection getMapQueryItems(ErgProtectiveZone zone, MapType mapType, string overlayColor) {
            var queryParams = HttpUtility.ParseQueryString(uriBuilder.Query);
            queryParams[SHOW_MAP] = STRING_TRUE;
            queryParams[WIND_DIRECTION] = zone.WindDirection.ToString();
            queryParams[SPILL_SIZE] = zone.SpillSize.ToString();
            queryParams[TIME_OF_DAY] = zone.TimeOfDay.ToString();
            queryParams[MAP_TYPE] = mapType.ToString();
            queryParams[LATITUDE] = zone.Location.Latitude;
            queryParams[LONGITUDE] = zone.Location.Longitude;
            if (zone.IsTable3InfoAvailable) {
                queryParams[WIND_SPEED] = zone.WindSpeed.ToString();
                if (zone.SelectedContainerType != null) {
                    queryParams[CONTAINER] = zone.SelectedContainerType.ContainerTypeName;
                }
            }
            if (zone.FullProtectiveDistance.IsWaterReactive) {
                queryParams[WHERE_SPILLED] = zone.WhereSpilled.ToString();
            }
            if (overlayColor != null) {
                queryParams[COLOR] = overlayColor;
            }
            return queryParams;
        }
    }
}
