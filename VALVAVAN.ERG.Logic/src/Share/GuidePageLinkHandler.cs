/*
 * Builds a share link for a guide page by writing its page number as the "number" query parameter
 * on the builder that the base link handler supplies.
 */
namespace VALVAVAN.ERG.Logic.Share {
    using System;
    using System.Web;
    using Logic.DataAccess.Data;
    using log4net;

    public class GuidePageLinkHandler : AbstractLinkHandler {

        protected override string PATH { get { return "guide"; } }

        public const string GUIDE_NUMBER = "number";

        public Uri buildUri(ErgGuidePage guidePage) {
            var builder = uriBuilder;

            // Starts from the empty query, so the guide number is the only parameter.
            var queryParams = HttpUtility.ParseQueryString(builder.Query);
            queryParams[GUIDE_NUMBER] = guidePage.GuidePageNumber.ToString();
            // The collection's string form URL-encodes each value, so the query string is well
            // formed when it is assigned back.
            builder.Query = queryParams.ToString();

            return builder.Uri;
        }
    }
}
