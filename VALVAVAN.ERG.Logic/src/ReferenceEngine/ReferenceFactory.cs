using System.Linq;
using System.Xml.Serialization;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO;
using log4net;
using System.Web;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.ReferenceEngine {
	/// <summary>
	///  Factory class for managing Reference Handler in this application
	/// </summary>

	public class ReferenceFactory {

		/// <summary>
		/// Created eagerly by the static initializer, so every caller shares this one instance and
		/// no locking is needed to build it.
		/// </summary>
		private static ReferenceFactory sInstance = new ReferenceFactory();

		/// <summary>
		/// Private so that Instance is the only way to reach the factory.
		/// </summary>
		private ReferenceFactory() { }


		/// <summary>
		/// Retrieves an instance of this class.
		/// </summary>
		/// <returns>Singleton instance of this class</returns>
		public static ReferenceFactory Instance {
			get {
				return sInstance;
			}
		}
		
		/// <summary>
		/// This method creates a ReferenceTopicType for the specified topic type name.
		/// </summary>
		/// <see cref="ReferenceTopicTypeTag"/>
		/// <param name="topicTypeTag">The desired ReferenceTopicTypeTag for the returned ReferenceTopicType</param>
		/// <returns>A reference engine topic type with the specified title.</returns>
		public ReferenceTopicType CreateTopicType(ReferenceTopicTypeTag topicTypeTag) {
			// Goes by the enum member's name, so each ReferenceTopicTypeTag member must match a
			// stored topic type name exactly.
			return CreateTopicType(topicTypeTag.ToString());
		}


		/// <summary>
		/// This method creates a ReferenceTopicType for the specified topic type name.
		/// </summary>
		/// <see cref="ReferenceTopicTypeTag"/>
		/// <param name="topicTypeName">The desired title for the returned ReferenceTopicType</param>
		/// <returns>A reference engine topic type with the specified title.</returns>
		public ReferenceTopicType CreateTopicType(string topicTypeName) {
			// Nothing new is built here; the type is looked up by name in the database.
			return ReferenceTopicType.FindByName(topicTypeName);
		}


		/// <summary>
		/// This method creates topic and populates it with the corresponding information
		/// from the reference engine's table.
		/// </summary>
		/// <param name="topicType">type of the topic (see ReferenceTopicTypeTag)</param>
		/// <param name="topicTitle">title of the reference topic</param>
		/// <returns>a reference engine topic</returns>
		public ReferenceTopic CreateTopic(ReferenceTopicType topicType, string topicTitle) {
			// A lookup rather than a construction: whatever the DAO returns for the type and title
			// comes back unchanged.
			return ReferenceTopicDAO.Retrieve(topicType, topicTitle);
		}


		/// <summary>
		/// This method creates a document and populates it with the corresponding information from the
		/// reference engine's table.
		/// </summary>
		/// <param name="fileName">the file name of the document in the reference engine</param>
		/// <param name="topicType">the reference engine topic type of the document</param>
		/// <returns>the reference engine document</returns>
		public ReferenceDocument CreateDocument(string fileName, ReferenceTopicType topicType) {
			// Looks up the document in the preferred locale, falling back to English inside the
			// DAO.
			return ReferenceDocumentDAO.Retrieve(fileName, topicType);
		}


		/// <summary>
		/// This method creates a document and populates it with the corresponding information from the
		/// reference engine's table.
		/// </summary>
		/// <param name="fileName">the file name of the document in the reference engine</param>
		/// <param name="topicTypeName">the reference engine topic type name of the document</param>
		/// <returns>the reference engine document</returns>
		public ReferenceDocument CreateDocument(string fileName, string topicTypeName) {
			// The name is resolved to a topic type first, because the DAO filters on the type's
			// id.
			return ReferenceDocumentDAO.Retrieve(fileName, CreateTopicType(topicTypeName));
		}


		/// <summary>
		/// Retrieves the ReferenceDocument corresponding with this oid.
		/// </summary>
		/// <param name="oid">The unique identifier to use to retrieve the ReferenceDocument</param>
		/// <returns>The ReferenceDocument corresponding with this oid.</returns>
		public ReferenceDocument findDocument(string oid) {
			// Uses the preferred locale with English fallback.
			return ReferenceDocumentDAO.RetrieveByOid(oid);
		}

	}
}
