using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO;
using log4net;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data {
	/// <summary>
	/// Reference engine document.
	/// </summary>
	[DataContract]
	public class ReferenceDocument {
		/// <summary>
		/// OId and the other public values use auto-properties; only the topic type has backing
		/// fields, for lazy loading.
		/// </summary>
		private string mOid;
		private int mTopicTypeId;
		private ReferenceTopicType mTopicType;

		/// <summary>
		/// Default constructor
		/// </summary>
		public ReferenceDocument() { }

		/// <summary>
		/// Constructors
		/// </summary>
		/// <param name="id"> the DB id for this document </param>
		/// <param name="title"> the document's title for this document </param>
		/// <param name="oid"> the UUID for this document</param>
		/// <param name="fileName"> the file name for this document</param>
		/// <param name="topicTypeId"> the topic type Id </param>
		/// <param name="locale"> the locale for this document </param>
		public ReferenceDocument(int id, string title, string oid, string fileName, int topicTypeId, Locale locale) :
			this(id, title, oid, topicTypeId, locale) {
			// The shorter constructor leaves FileName null; this one sets it after chaining.
			FileName = fileName;
		}

		/// <summary>
		/// Constructors
		/// </summary>
		/// <param name="id"> the DB id for this document </param>
		/// <param name="title"> the document's title for this document </param>
		/// <param name="oid"> the UUID for this document</param>
		/// <param name="topicTypeId"> the topic type Id </param>
		/// <param name="locale"> the locale for this document </param>
		public ReferenceDocument(int id, string title, string oid, int topicTypeId, Locale locale) {
			this.Id = id;
			this.OId = oid;
			this.Title = title;
			this.mTopicTypeId = topicTypeId;
			this.Locale = locale;
		}

		// properties respectively for - the DB id, the title, the file name,
		// the topic type (from a DB id), the file content,
		// the images list, and the locale

		/// <summary>
		/// DB Id.
		/// </summary>
		[DataMember]
		public int Id { get; set; }

		/// <summary>
		/// Document title.
		/// </summary>
		[DataMember]
		public string Title { get; set; }

		/// <summary>
		/// File name.
		/// </summary>
		[DataMember]
		public string FileName { get; set; }

		/// <summary>
		/// Topic type (only retrieved when required).
		/// </summary>
		public ReferenceTopicType TopicType {
			// Resolved from mTopicTypeId on first access and cached; later reads do no query.
			get {
				if (mTopicType == null) {
					mTopicType = ReferenceTopicType.FindById(mTopicTypeId);
				}
				return mTopicType;
			}
			// Assignments are ignored, so the type always comes from mTopicTypeId.
			set {
				//not used
			}
		}

		/// <summary>
		/// HTML content.
		/// </summary>
		[DataMember]
		public string Content {
			// Not cached: every read runs a query and decompresses the stored content again.
			get {
				return ReferenceDocumentDAO.RetrieveContent(this);
			}
			set {
				//Not used;
			}
		}

		/// <summary>
		/// OID unique identifier.
		/// </summary>
		[DataMember]
		public string OId { get; set; }

		/// <summary>
		/// Images embedded in this document.
		/// </summary>
		[XmlIgnore]
		[DataMember]
		public List<HtmlImage> Images {
			// Not cached: every read queries for images in this document's locale plus any English
			// fallbacks.
			get {
				return ReferenceDocumentImageDAO.FindReferenceDocumentImages(this);
			}
		}


		/// <summary>
		/// Locale for this document
		/// </summary>
		[DataMember]
		public Locale Locale { get; set; }

		/// <summary>
		/// Overrides base class equals to verify id and OId are same.
		/// </summary>
		/// <param name="obj">object to compare against this object</param>
		/// <returns></returns>
		public override bool Equals(object obj) {
			// Exact type match, so instances of a subclass never equal a base instance.
			if (obj == null || !this.GetType().Equals(obj.GetType())) {
				return false;
			}
			ReferenceDocument castObj = (ReferenceDocument) obj;
			// Two rows with the same id but in different locales can still be equal, since Locale
			// is not compared.
			return (this.Id == castObj.Id && this.OId == castObj.OId);
		}

		/// <summary>
		/// Method to generate hashcode; equal documents share their id.
		/// </summary>
		public override int GetHashCode() {
			return Id;
		}
	}
}
