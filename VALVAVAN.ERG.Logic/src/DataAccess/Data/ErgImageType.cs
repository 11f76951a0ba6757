namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    ///<summary>
    ///            
    ///The ER_IMAGE_TYPE table definition         
    /// The  ER_IMAGE_TYPE database contains the kind of images that are ErgImages
    ///The ER_IMAGE_TYPE table will be Pre-populated with ErgImageType values
    /// at db-derivation time since they are Enums.
    ///            
    /// CREATE TABLE ER_IMAGE_TYPE (
    ///	ER_IMAGE_TYPE_ID INT NOT NULL PRIMARY KEY,
    ///	NAME VARCHAR NOT NULL,
    ///	TITLE VARCHAR NULL
    ///)
    ///            
    ///</summary>
    public class ErgImageType
    {
        /// <summary>
        /// Rows mirror the ErgImage.ErgImageType enum values and are stored when the database is
        /// built.
        /// </summary>
        private int ergImageTypeId;

        private string name;

        private string title;

        public int ErgImageTypeId
        {
            get { return ergImageTypeId; }
            set { ergImageTypeId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }
    }
}
