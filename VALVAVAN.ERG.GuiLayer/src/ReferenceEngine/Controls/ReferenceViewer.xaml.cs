using System;
using System.IO;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using VALVAVAN.ERG.GuiLayer.Management.Entities.HyperLink;
using VALVAVAN.ERG.Logic.ReferenceEngine;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data;
using VALVAVAN.ERG.Logic.Share;

namespace VALVAVAN.ERG.GuiLayer.ReferenceEngine.Controls
{
    /// <summary>
    /// Lists the topics of a topic type and shows a topic's or document's page.
    /// </summary>
    public partial class ReferenceViewer : UserControl, WebBrowserDelegate
    {
        private ReferenceTopicType mTopicType;
        private WebBrowserEventHandler mLinkIntercepter;

        public ReferenceViewer()
        {
            InitializeComponent();
            mBrowser.LinkDelegate = this;
        }

        /// <summary>
        /// The topic type whose root topics, and their children, the viewer lists.
        /// </summary>
        public ReferenceTopicType TopicType
        {
            get { return mTopicType; }
            set
            {
                mTopicType = value;
                mTopicTree.Items.Clear();
                if (mTopicType != null)
                {
                    foreach (ReferenceTopic topic in mTopicType.RootTopics)
                    {
                        mTopicTree.Items.Add(CreateItem(topic));
                    }
                }
            }
        }

        /// <summary>
        /// Decides the links clicked in the shown page; see <see cref="CreateReferenceLinkIntercepter"/>.
        /// </summary>
        public WebBrowserEventHandler LinkIntercepter
        {
            get { return mLinkIntercepter; }
            set
            {
                if (mLinkIntercepter != null)
                {
                    mBrowser.onWebBrowserEventHandler -= mLinkIntercepter;
                }
                mLinkIntercepter = value;
                if (mLinkIntercepter != null)
                {
                    mBrowser.onWebBrowserEventHandler += mLinkIntercepter;
                }
            }
        }

        /// <summary>
        /// Hands a link to a reference topic or document, as ReferenceLinkHandler builds them, to
        /// the mediator and reports it handled; other links are left to the browser.
        /// </summary>
        public static WebBrowserEventHandler CreateReferenceLinkIntercepter(ReferenceMediator mediator)
        {
            return (sender, e) =>
            {
                Uri uri;
                if (!Uri.TryCreate(e.Url, UriKind.Absolute, out uri) ||
                    uri.GetLeftPart(UriPartial.Path) != new ReferenceLinkHandler().BaseUri.GetLeftPart(UriPartial.Path))
                {
                    return false;
                }
                var query = HttpUtility.ParseQueryString(uri.Query);
                ReferenceTopic topic = query[ReferenceLinkHandler.REFERENCE_TOPIC_OID] == null ? null : ReferenceTopicDAO.RetrieveByOid(query[ReferenceLinkHandler.REFERENCE_TOPIC_OID]);
                if (topic != null)
                {
                    mediator.ShowReferenceTopic(topic);
                    return true;
                }
                ReferenceDocument document = query[ReferenceLinkHandler.REFERENCE_DOCUMENT_OID] == null ? null : ReferenceFactory.Instance.findDocument(query[ReferenceLinkHandler.REFERENCE_DOCUMENT_OID]);
                if (document != null)
                {
                    mediator.ShowReferenceDocument(document);
                    return true;
                }
                return false;
            };
        }

        public void ShowFile(string fileName, ReferenceTopicType topicType)
        {
            ShowDocument(ReferenceFactory.Instance.CreateDocument(fileName, topicType));
        }

        /// <summary>
        /// Shows the document's content with its images put into the page.
        /// </summary>
        public void ShowDocument(ReferenceDocument document)
        {
            if (document == null)
            {
                return;
            }
            string content = document.Content;
            foreach (HtmlImage image in document.Images)
            {
                string type = Path.GetExtension(image.ImageFileName).TrimStart('.').ToLowerInvariant();
                content = content.Replace("\"" + image.ImageFileName + "\"",
                    "\"data:image/" + type + ";base64," + Convert.ToBase64String(image.Image) + "\"");
            }
            mBrowser.SetHtmlSnippet(document.Title, content, "reference");
        }

        /// <summary>
        /// Shows the topic's document, or, for a topic without one, links to its children.
        /// </summary>
        public void ShowTopic(ReferenceTopic topic)
        {
            if (topic.Doc != null)
            {
                ShowDocument(topic.Doc);
                return;
            }
            var page = new StringBuilder("<h1>").Append(HttpUtility.HtmlEncode(topic.Title)).Append("</h1><ul>");
            foreach (ReferenceTopic child in topic.Children)
            {
                page.AppendFormat("<li><a href=\"{0}\">{1}</a></li>",
                    HttpUtility.HtmlAttributeEncode(new ReferenceLinkHandler().buildUri(child).ToString()), HttpUtility.HtmlEncode(child.Title));
            }
            mBrowser.SetHtmlSnippet(topic.Title, page.Append("</ul>").ToString(), "reference");
        }

        /// <summary>
        /// The page shown follows the tree, and the interceptor's mediator shows the rest, so a
        /// click leaves nothing to update.
        /// </summary>
        public void LinkClicked(LinkType linkType)
        {
        }

        private static TreeViewItem CreateItem(ReferenceTopic topic)
        {
            var item = new TreeViewItem { Header = topic.Title, Tag = topic };
            foreach (ReferenceTopic child in topic.Children)
            {
                item.Items.Add(CreateItem(child));
            }
            return item;
        }

        private void TopicSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = e.NewValue as TreeViewItem;
            if (item != null)
            {
                ShowTopic((ReferenceTopic)item.Tag);
            }
        }
    }
}
