/*
 * Shows HTML snippets in an embedded browser and decides what happens when a link in them is
 * clicked. After a page loads, every anchor gets an onclick handler that passes its href to
 * handleUrl. handleUrl asks onWebBrowserEventHandler subscribers first, treats "about" links as
 * in-page anchors, and opens any other URL in an external process. It then reports the link kind
 * through LinkDelegate, so the event and LinkDelegate must both be assigned before any link is
 * clicked.
 */
using System;
using System.Diagnostics;
using VALVAVAN.ERG.GuiLayer.Management;
using VALVAVAN.ERG.Logic;
using VALVAVAN.ERG.Logic.Formatters;
using VALVAVAN.ERG.GuiLayer.Management.Entities.HyperLink;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Markup;
using mshtml;

namespace VALVAVAN.ERG.GuiLayer.ReferenceEngine.WebBrowser
{
    /// <summary>
    /// Interaction logic for WiserWebBrowser.xaml
    /// </summary>
    public partial class WebBrowser : UserControl
    {
        // DECLARATION ---------------------------------------------------------------------- //

        #region Constructors

        public WebBrowser()
        {
            InitializeComponent();
        }

        #endregion

        #region Members

        #region Definitions

        /// <summary>
        /// Compared against the protocol reported by WebBrowserEventArgs to recognise in-page
        /// anchor links.
        /// </summary>
        private const string ANCHOR_PROTOCOL = "about";

        #endregion

        #region Declarations

        public event WebBrowserEventHandler onWebBrowserEventHandler;

        public WebBrowserDelegate LinkDelegate;

        #endregion

        #endregion

        // IMPLEMENTATION ------------------------------------------------------------------- //

        #region Members

        #region Methods

        private void browser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            HTMLDocument htmlDoc = browser.Document as HTMLDocument;

            IHTMLElementCollection anchorCollection = htmlDoc.getElementsByTagName("a");

            foreach (HTMLAnchorElement anchor in anchorCollection)
            {
                IHTMLElement2 anchor2 = (IHTMLElement2)anchor;
                // In this event model, returning false from onclick cancels the browser's own
                // navigation. So links that handleUrl consumed stay on the page, and only anchor
                // links navigate.
                anchor2.attachEvent("onclick", new Func<bool>(() =>
                {
                    return !handleUrl(anchor.href);
                }));
            }
        }

        public void SetHtmlSnippet(string title, string htmlSnippet, string bodyClass)
        {
            // Each call replaces the whole document, and the anchor handlers attached to it go
            // with it.
            browser.NavigateToString(HtmlFormatter.FormatSnippet(title, htmlSnippet, bodyClass));
        }

        private bool handleUrl(string url)
        {
            WebBrowserEventArgs wa = new WebBrowserEventArgs(url);

            // With several subscribers, only the last one's return value counts.
            bool isHandled = onWebBrowserEventHandler(this, wa);

            bool processStarted = false;

            LinkType linkType;

            if (isHandled) // Internal link, handle it
            {
                linkType = LinkType.Internal;
                processStarted = true;
            }
            else if (!isHandled && wa.Protocol.Equals(ANCHOR_PROTOCOL)) // Anchor link, let WebBrowser handle it
            {
                linkType = LinkType.Anchor;
            }
            else // External, don't let this WebBrowser handle it
            {
                linkType = LinkType.External;
                Process.Start(url);
                processStarted = true;
            }

            // Finally, update the UI based upon the kind of URL it is
            LinkDelegate.LinkClicked(linkType);

            // This is true for internal and external links, so the click is cancelled. For
            // example, an unhandled "http" link starts a process and returns true, while an anchor
            // link returns false.
            return processStarted;
        }

        #endregion

        #endregion
    }
}
