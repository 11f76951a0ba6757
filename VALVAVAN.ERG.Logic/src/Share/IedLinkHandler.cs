/*
 * Builds the HTTPS link for the "ied" path on the shared target domain, with no query parameters.
 */
namespace VALVAVAN.ERG.Logic.Share {
    using System;

    public class IedLinkHandler : AbstractLinkHandler {

        protected override string PATH { get { return "ied"; } }

        const string THREAT = "threat";

        public Uri buildUri() {
            return uriBuilder.Uri;
        }
    }
}
