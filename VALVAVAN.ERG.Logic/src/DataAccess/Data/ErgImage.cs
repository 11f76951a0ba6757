/*
 * Describes one image row: its type, up to two guide page numbers, its size, title, text and
 * search value id. The image bytes and the guide page objects are fetched or built only on first
 * access. The static methods pass straight through to ErgImageDAO, and FindImages always asks for
 * UFLocale.preferred. Two images are equal exactly when their DbId values match, and the hash code
 * is that id, so images can key dictionaries and sets. A GuidePageNumber2 of INVALID_SEARCH_VALUE
 * marks an image with no second page.
 */
using System.Collections.Generic;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.Util;
using System.Xml.Serialization;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class ErgImage
    {
        ///<summary>
        ///            
        ///The ER_IMAGE table definition         
        ///            
        /// CREATE TABLE ER_IMAGE(                            
        ///   ER_IMAGE_ID INT NOT NULL CONSTRAINT PK_ER_IMAGE PRIMARY KEY,        
        ///   IMAGE_TYPE INT NOT NULL,
        ///   GUIDE_PAGE_NUMBER_1 INT NOT NULL,
        ///   GUIDE_PAGE_NUMBER_2 INT NOT NULL,        
        ///   IMAGE_WIDTH INT NOT NULL,                                                        
        ///   IMAGE_HEIGHT INT NOT NULL,                            
        ///   TITLE VARCHAR NULL CONSTRAINT DF_ER_IMAGE_TITLE DEFAULT (null),
        ///   TEXT VARCHAR NULL CONSTRAINT DF_ER_IMAGE_TEXT DEFAULT (null),
        ///   SEARCH_VALUE_ID INT NULL,                          
        ///   IMAGE BLOB NULL      
        ///)  
        ///            
        ///</summary>
        public const int INVALID_SEARCH_VALUE = -1;
        /// <summary>
        /// This is the two characters backslash and n, not a line break, because the C# escape
        /// doubles the backslash.
        /// </summary>
        public const string DESC_TEXT_NEWLINE = "\\n";

        /// <summary>
        /// This is the primary key of the image row. Equals, GetHashCode and the lazy Image load
        /// all key on it, so it must be set before any of them is used.
        /// </summary>
        public int DbId;

        private byte[] mImage;
        private ErgGuidePage mGuidePage1;
        private ErgGuidePage mGuidePage2;

        /// <summary>
        /// The ': int' base and the explicit values let the type be stored and compared as
        /// integers. Note that default(ErgImageType) is 0, which matches no member.
        /// </summary>
        public enum ErgImageType : int
        {
            Placard = 1,
            Rail = 2,
            Road = 3
        };

        public ErgImageType ImageType { get; set; }
        public int GuidePageNumber1 { get; set; }
        public int GuidePageNumber2 { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// Starts at INVALID_SEARCH_VALUE (-1), so an image built with the parameterless
        /// constructor reads as having no search value until one is assigned.
        /// </summary>
        public int SearchValueId = INVALID_SEARCH_VALUE;

        /// <summary>
        /// XmlIgnore keeps this derived page out of XML serialization. The first read builds an
        /// ErgGuidePage holding only the number, and later reads return that same instance, so
        /// anything the page caches is shared by later callers.
        /// </summary>
        [XmlIgnore]
        public ErgGuidePage GuidePage1
        {
            get
            {
                if (mGuidePage1 == null)
                    mGuidePage1 = new ErgGuidePage(GuidePageNumber1);
                return mGuidePage1;
            }
        }

        [XmlIgnore]
        public ErgGuidePage GuidePage2
        {
            get
            {
                // Unlike GuidePage1, a second page number of -1 leaves mGuidePage2 null, so
                // callers must expect null here. Any other number, including 0, yields a page
                // object.
                if (mGuidePage2 == null && GuidePageNumber2 != INVALID_SEARCH_VALUE)
                    mGuidePage2 = new ErgGuidePage(GuidePageNumber2);
                return mGuidePage2;
            }
        }

        public ErgImage()
        { }

        public ErgImage(int dbId, ErgImageType imageType, int guidePageNumber1, int guidePageNumber2, int imageWidth, int imageHeight, string title, string text, int searchValueId)
        {
            DbId = dbId;
            ImageType = imageType;
            GuidePageNumber1 = guidePageNumber1;
            GuidePageNumber2 = guidePageNumber2;
            ImageWidth = imageWidth;
            ImageHeight = imageHeight;
            Title = title;
            Text = text;
            SearchValueId = searchValueId;
        }

        [XmlIgnore]
        public byte[] Image
        {
            get
            {
                // Loaded through ErgImageDAO.RetrieveImageData using DbId. A null result leaves
                // the field null, so the next read queries again.
                if (mImage == null)
                {
                    mImage = VALVAVAN.ERG.Logic.DataAccess.DAO.ErgImageDAO.RetrieveImageData(this.DbId);
                }
                return mImage;
            }
        }

        public static List<ErgImage> FindImages(ErgImageType imageType, bool restrictToSearchValue)
        {
            // restrictToSearchValue is passed through unchanged, but the locale is always the
            // preferred one, so a caller cannot pick another here.
            return VALVAVAN.ERG.Logic.DataAccess.DAO.ErgImageDAO.FindImages(imageType, UFLocale.preferred, restrictToSearchValue);
        }

        public static ErgImage RetrieveImage(int imageId)
        {
            return VALVAVAN.ERG.Logic.DataAccess.DAO.ErgImageDAO.RetrieveImage(imageId);
        }

        public static byte[] RetrieveImageData(int imageId)
        {
            // This static lookup by id fills no cached mImage on an existing ErgImage.
            return VALVAVAN.ERG.Logic.DataAccess.DAO.ErgImageDAO.RetrieveImageData(imageId);
        }

        public override bool Equals(object obj)
        {
            bool result = false;
            // Only DbId is compared. The 'is' test also accepts subclasses, and ImageType, the
            // titles and the page numbers play no part.
            if (obj != null && obj is ErgImage)
            {
                result = DbId == ((ErgImage)obj).DbId;
            }
            return result;
        }

        public override int GetHashCode()
        {
            // The database id alone, as Equals compares it alone.
            return DbId;
        }

        ///<summary>
        ///            
        ///The SearchValueId to ErgImage id compatability lookup table         
        ///
        /// KEY -> SearchValue.ErgSearchValueId
        /// VALUE -> ErgImage.ErgImageId
        ///            
        ///</summary>
        public static Dictionary<int, int> SEARCH_VALUE_ID_COMPATABILITY_LOOKUP = new Dictionary<int,int>()
        {
                            {333, 602}, {334, 603}, {335, 604}, {336, 605}, {337, 606}, {339, 607},
                            {338, 608}, {340, 609}, {342, 610}, {343, 611}, {344, 612}, {345, 613},
                            {346, 614}, {347, 615}, {348, 616}, {349, 617}, {350, 618}, {351, 619},
                            {352, 620}, {364, 622}, {366, 624}, {367, 625}, {368, 626}, {371, 627},
                            {372, 628}, {373, 629}, {375, 630}, {376, 631}, {377, 633}, {379, 634},
                            {381, 635}, {378, 636}, {380, 638}
        };
    }
}
