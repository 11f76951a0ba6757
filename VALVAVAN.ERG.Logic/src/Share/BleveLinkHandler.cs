/*
 * Builds the HTTPS link for the "bleve" path on the shared target domain, with no query
 * parameters.
 */
namespace VALVAVAN.ERG.Logic.Share {
    using System;

    public class BleveLinkHandler : AbstractLinkHandler {

        protected override string PATH { get { return "bleve"; } }

        const string CAPACITY = "capacity";

        public Uri buildUri() {
            return uriBuilder.Uri;
        }
    }
}
