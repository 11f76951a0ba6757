/*
 * Builds material links on the "/material" path. Plain links carry the material name, plus the UN
 * number when it is valid. Map links take the zone, wind and overlay parameters from the base
 * class, then add the same material items. Each build starts from a new base builder, so its query
 * begins empty.
 */
namespace VALVAVAN.ERG.Logic.Share {
    using System;
    using System.Collections.Specialized;
    using System.Web;
    using Logic.DataAccess.Data;
    using static Logic.Mapping.MapEnums;

    public class MaterialLinkHandler : ProtectiveDistanceMapLinkHandler {

        protected override string PATH {get { return "/material"; }}

        public Uri buildUri(ErgMaterial material) {
            var builder = uriBuilder;
            builder.Query = fillCommonQueryItems(material).ToString();
            return builder.Uri;
        }

        public Uri buildUri(ErgProtectiveZone zone, MapType mapType, string overlayColor) {
            var builder = uriBuilder;
            builder.Query = getMapQueryItems(zone, mapType, overlayColor).ToString();
            return builder.Uri;
        }

        public NameValueCollection fillCommonQueryItems(ErgMaterial material = null) {
            var queryParams = HttpUtility.ParseQueryString(uriBuilder.Query);
            if (material != null) {
                queryParams[MATERIAL_NAME] = material.Name;
                if (material.HasValidUn) {
                    queryParams[MATERIAL_UN] = material.UnNumber.ToString();
                }
            }
            return queryParams;
        }

        /// <summary>
        /// The zone's Mappable is cast to ErgMaterial, so a different mappable type throws
        /// InvalidCastException, and a null one adds no material items. Add appends rather than
        /// overwrites, and the base sets no material keys, so no values are duplicated.
        /// </summary>
        protected override NameValueCollection getMapQueryItems(ErgProtectiveZone zone, MapType mapType, string overlayColor) {
            var queryParams = base.getMapQueryItems(zone, mapType, overlayColor);
            queryParams.Add(fillCommonQueryItems((ErgMaterial)zone.Mappable));
            return queryParams;
        }
    }
}
