/*
 * Base for link builders. Each subclass supplies a path, and every uriBuilder read returns a new
 * HTTPS builder on the static TargetDomain, so callers may change its query freely.
 */
namespace VALVAVAN.ERG.Logic.Share {
    using System;

    public abstract class AbstractLinkHandler {
        public static string TargetDomain;

        protected const string STRING_TRUE = "true";
        protected const string STRING_FALSE = "false";

        private static string mTargetDomain;

        protected abstract string PATH { get; }

        public Uri BaseUri { get { return uriBuilder.Uri; } }

        protected UriBuilder uriBuilder {
            get { return new UriBuilder("https", TargetDomain) { Path = PATH }; }
        }
    }
}
