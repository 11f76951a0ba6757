using System;
using System.Linq;
using System.Text;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data;
using System.Data;
using static VALVAVAN.ERG.Logic.Util.UFLocale;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO {
	/// <summary>
	/// Class for retrieving reference engine document.
	/// </summary>
	public class ReferenceDocumentDAO {

		/// <summary>
		/// Built once when the class is loaded; CreateReferenceDocument reads these columns by
		/// name, so the two must stay in step.
		/// </summary>
		private static string SELECT_USED_COLUMNS = string.Format(@"SELECT {0},
                    {1},
                    {2},
                    {3},
                    {4},
                    {5}
                FROM {6}
            ",
			ReferenceDocumentTable.ID,
			ReferenceDocumentTable.TITLE,
			ReferenceDocumentTable.FILE_NAME,
			ReferenceDocumentTable.TOPIC_TYPE_ID,
			ReferenceDocumentTable.OID,
			ReferenceDocumentTable.LOCALE_ID,
			ReferenceDocumentTable.TABLE_NAME);

        

        /// <summary>
        /// Retrieves the specified ReferenceDocument from the specified Locale.
        /// </summary>
        /// <param name="referenceDocumentId"> the id for the desired ReferenceDocument </param>
        /// <param name="locale">The locale that the returned ReferenceDocument will be in</param>
        /// <returns>The specified ReferenceDocument from the specified Locale; 
        /// or null if it does not exist </returns>
		public static ReferenceDocument Retrieve(int referenceDocumentId, Locale locale) {
			// No English fallback here: returns null when the document does not exist in the given
			// locale.
			return new QueryBuilder<ReferenceDocument>(
                                    string.Format (@"{0}
                    WHERE {1} = {2}
                        AND {3} = {4}",
					SELECT_USED_COLUMNS,
					ReferenceDocumentTable.ID, "@id",
					ReferenceDocumentTable.LOCALE_ID, "@localeId"))
				.AddIntParam("@id", referenceDocumentId)
				.AddIntParam ("@localeId", (int) (locale))
				.Retrieve(CreateReferenceDocument);
		}

		/// <summary>
		/// Retrieves the specified ReferenceDocument in the preferred locale.
		/// </summary>
		/// <param name="fileName">The fileName of the ReferenceDocument</param>
		/// <param name="topicType">The topic type of the ReferenceDocument</param>
		/// <returns>The ReferenceDocument corresponding with this filename and topic type;
		/// null if the file does not exist</returns>
		public static ReferenceDocument Retrieve(string fileName, ReferenceTopicType topicType) {
			return Retrieve(fileName, topicType, UFLocale.preferred);
		}


		/// <summary>
		/// This method retrieves a reference document by its filename from the specified Locale.
		/// </summary>
		/// <param name="fileName">The desired filename</param>
		/// <param name="topicType">The desired topic type</param>
		/// <param name="locale">The locale that the returned ReferenceDocument will be in</param>
		/// <returns>The ReferenceDocument with the specified filename from the specified Locale</returns>
		public static ReferenceDocument Retrieve(string fileName, ReferenceTopicType topicType, Locale locale) {

			// Values are bound as parameters; only column names from ReferenceDocumentTable are
			// formatted into the SQL.
			ReferenceDocument doc = new QueryBuilder<ReferenceDocument>(
                                    string.Format(@"{0}
					WHERE {1} = {2}
					    AND {3} = {4}
					    AND {5} = {6}",
					SELECT_USED_COLUMNS,
					ReferenceDocumentTable.FILE_NAME, "@fileName",
					ReferenceDocumentTable.TOPIC_TYPE_ID, "@topicTypeId",
					ReferenceDocumentTable.LOCALE_ID, "@localeId"))
				.AddStringParam("@fileName", fileName)
				.AddIntParam("@topicTypeId", topicType.Id)
				.AddIntParam("@localeId", (int)locale)
				.Retrieve(CreateReferenceDocument);

			// Retries at most once: a miss in another locale retries in English, and a miss in
			// English ends in null.
			if (doc == null) {
				if (locale == Locale.en) {
					return null;
				} else {
					// The returned document carries the English locale, so its Content and Images
					// are also read in English.
					return Retrieve(fileName, topicType, Locale.en);
				}
			}

			return doc;
		}


		/// <summary>
		/// Retrieve the specified ReferenceDocument in the preferred locale
		/// </summary>
		/// <param name="oid"> the OID to get the reference document for</param>
		/// <returns> the ReferenceDocument from the unique OID; null if the OID does not exist </returns>
		public static ReferenceDocument RetrieveByOid(string oid) {
			return RetrieveByOid(oid, UFLocale.preferred);
		}


		/// <summary>
		/// Retrieve the specified ReferenceDocument from the supplied Locale.
		/// </summary>
		/// <param name="oid"> the OID of the desired ReferenceDocument </param>
		/// <param name="locale"> the locale the returned ReferenceDocument will be in </param>
		/// <returns> the ReferenceDocument from the unique OID with the specified locale; or null if the OID does not exist </returns>
		public static ReferenceDocument RetrieveByOid(string oid, Locale locale) {
			ReferenceDocument doc = new QueryBuilder<ReferenceDocument>(
                                    string.Format (@"{0}
                    WHERE {1} = {2}
                        AND {3} = {4}",
					SELECT_USED_COLUMNS,
					ReferenceDocumentTable.OID, "@oid",
					ReferenceDocumentTable.LOCALE_ID, "@localeId"))
				.AddStringParam("@oid", oid)
				.AddIntParam ("@localeId", (int) (locale))
				.Retrieve(CreateReferenceDocument);

            // document has not been translated to the other language.
            // Use English document
            if (doc == null) {
                if (locale == Locale.en)
                {
                    return null;
                }
                    // The single English retry; any result keeps Locale.en.
                    doc = RetrieveByOid(oid, Locale.en);
                
            }
			return doc;

		}


		/// <summary>
		/// This method retrieves the contents of a reference engine document.
		/// </summary>
		/// <param name="referenceDocument">the ReferenceDocument whose content will be retrieved</param>
		/// <returns></returns>
		public static string RetrieveContent(ReferenceDocument referenceDocument) {
			// Matches on both id and locale, so the document's Locale must be the one it was
			// loaded with.
			return new QueryBuilder<String>(string.Format("SELECT {0}" +
					"\r\n                    FROM {1}" +
					"\r\n                    WHERE {2} = {3}" +
					"\r\n                        AND {4} = {5}",
					ReferenceDocumentTable.CONTENT, ReferenceDocumentTable.TABLE_NAME,
					ReferenceDocumentTable.ID, "@id",
					ReferenceDocumentTable.LOCALE_ID, "@localeId"))
				.AddIntParam("@id", referenceDocument.Id)
				.AddIntParam ("@localeId", (int) (referenceDocument.Locale))
				.Retrieve((reader) => {
					// The column holds zipped text; it is decompressed on every read.
					return ZipUtility.DecompressString(QueryUtil.GetBinaryData(reader, 0));
				});
		}


		/// <summary>
		/// helper method for creating a ReferenceDocument from a database row.
		/// </summary>
		/// <param name="reader">The ReferenceDocument's database row</param>
		/// <returns>the ReferenceDocument</returns>
		private static ReferenceDocument CreateReferenceDocument(IDataReader reader) {
            // The locale id is cast straight to Locale, so stored ids must match the enum values.
            return new ReferenceDocument(QueryUtil.GetInt(reader, ReferenceDocumentTable.ID),
					 QueryUtil.GetString(reader, ReferenceDocumentTable.TITLE),
					 QueryUtil.GetString(reader, ReferenceDocumentTable.OID),
					 QueryUtil.GetString(reader, ReferenceDocumentTable.FILE_NAME),
					 QueryUtil.GetInt(reader, ReferenceDocumentTable.TOPIC_TYPE_ID),
					(Locale) QueryUtil.GetInt(reader, ReferenceDocumentTable.LOCALE_ID));
		}

		/// <summary>
		/// table representation
		/// </summary>
		public class ReferenceDocumentTable {
            /// <summary>
            /// Table name.
            /// </summary>
			public static string TABLE_NAME = "reference_document";
            /// <summary>
            /// ReferenceDocument Id.
            /// </summary>
            public static string ID = "reference_document_id";
            /// <summary>
            /// Document title.
            /// </summary>
			public static string TITLE = "title";
            /// <summary>
            /// Document content (see ZipUtility).
            /// </summary>
            public static string CONTENT = "content";
            /// <summary>
            /// Document filename.
            /// </summary>
			public static string FILE_NAME = "file_name";
            /// <summary>
            /// Foreign key for the ReferenceTopicType.
            /// </summary>
            public static string TOPIC_TYPE_ID = "reference_topic_type_id";
            /// <summary>
            /// Unique identifier.
            /// </summary>
            public static string OID = "oid";
            /// <summary>
            /// Locale for document.
            /// </summary>
            public static string LOCALE_ID = "locale_id";
		}
	}
}
