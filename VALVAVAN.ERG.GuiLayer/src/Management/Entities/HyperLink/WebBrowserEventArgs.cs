using System;

namespace VALVAVAN.ERG.GuiLayer.Management.Entities.HyperLink
{
    /// <summary>
    /// A link clicked in the WebBrowser control.
    /// </summary>
    public class WebBrowserEventArgs : EventArgs
    {
        public WebBrowserEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }

        /// <summary>
        /// The link's scheme, such as "https", or "about" for a place in a page shown from a
        /// string; empty when the link is no absolute URI.
        /// </summary>
        public string Protocol
        {
            get
            {
                Uri uri;
                return Uri.TryCreate(Url, UriKind.Absolute, out uri) ? uri.Scheme : string.Empty;
            }
        }
    }
}
