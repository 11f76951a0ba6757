/*
 * Builds reference links on the "ref" path, pointing at either a topic or a document. A topic with
 * an Oid is linked as topic=Oid. Otherwise the link falls back to the topic's document as doc=OId,
 * so a link carries at most one of the two keys.
 */
namespace VALVAVAN.ERG.Logic.Share {
    using System;
    using System.Runtime.ExceptionServices;
    using System.Web;
    using Logic.ReferenceEngine.DataAccess.Data;
    using log4net;

    public class ReferenceLinkHandler : AbstractLinkHandler {
        protected override string PATH { get { return "ref"; } }

        public const string REFERENCE_TOPIC_OID = "topic";
        public const string REFERENCE_DOCUMENT_OID = "doc";

        public Uri buildUri(ReferenceTopic topic) {
            if (topic.Oid != null) {
                var builder = uriBuilder;
                var queryParams = HttpUtility.ParseQueryString(builder.Query);
                queryParams[REFERENCE_TOPIC_OID] = topic.Oid;
                builder.Query = queryParams.ToString();
                return builder.Uri;
            }
            else {
                return buildUri(topic.Doc);
            }
        }

        public Uri buildUri(ReferenceDocument document) {
            var builder = uriBuilder;
            var queryParams = HttpUtility.ParseQueryString(builder.Query);
            // A null document yields the bare ref link with an empty query.
            if (document != null) {
                queryParams[REFERENCE_DOCUMENT_OID] = document.OId;
            }
            builder.Query = queryParams.ToString();
            return builder.Uri;
        }
    }
}
