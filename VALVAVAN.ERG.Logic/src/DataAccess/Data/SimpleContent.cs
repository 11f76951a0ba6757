/*
 * Holds an HTML string as ProviderContent, with an optional list of images that go with it.
 */
using System.Collections.Generic;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using System.Xml.Serialization;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class SimpleContent : ProviderContent
    {
        #region Fields
        
        private string mHtml;
        private List<HtmlImage> mImageList;

        #endregion

        #region Constructors

        public SimpleContent()
        {
        }

        public SimpleContent(string html)
        {
            this.mHtml = html;
        }
        
        /// <summary>
        /// Chains to the HTML constructor, then stores the given list reference itself rather than
        /// a copy.
        /// </summary>
        public SimpleContent(string html, List<HtmlImage> imageList) : this(html)
        {
            this.mImageList = imageList;
        }

        #endregion
        #region Properties
        
        public string Html
        {
            get
            {
                return mHtml;
            }
            set
            {
                this.mHtml = value;
            }
        }

        /// <summary>
        /// Excluded from XML serialization and read-only, so only a constructor can set it; a
        /// deserialized instance has a null list.
        /// </summary>
        [XmlIgnore]
        public List<HtmlImage> ImageList
        {
            get { return mImageList; } 
        }

        #endregion
    }
}
