using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data {
	/// <summary>
	/// Simple container for the Reference Document Image information
	/// </summary>
	/// 
	public class ReferenceDocumentImage : HtmlImage {


		/// <summary>
		/// The image bytes are not held here; Image runs a query on each read.
		/// </summary>
		private int mId;
		private string mFileName;

		/// <summary>
		/// blank constructor
		/// </summary>
		public ReferenceDocumentImage() { }

		/// <summary>
		/// findByFilename method
		/// </summary>
		public static ReferenceDocumentImage findByFilename(string fileName) {
			// Searches English images only, through the DAO overload that defaults to English.
			return ReferenceDocumentImageDAO.FindReferenceDocumentImage(fileName);
		}


		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="id"> unique identifier </param>
		/// <param name="fileName"> the file name for this image </param>
		public ReferenceDocumentImage(int id, string fileName) {
			mId = id;
			mFileName = fileName;
		}

		/// <summary>
		/// DB Id for this image
		/// </summary>
		public int Id { get { return mId; } set { mId = value; } }

		/// <summary>
		/// Image file name
		/// </summary>
		public string ImageFileName { get { return mFileName; } set { mFileName = value; } }

		/// <summary>
		/// Image data
		/// </summary>
		public byte[] Image {
			get {
				// Fetched by Id on every read; null when no row matches.
				return ReferenceDocumentImageDAO.FindReferenceDocumentImage(this);
			}
			// Assignments are ignored; the bytes always come from the database.
			set {

			}
		}

	}
}
