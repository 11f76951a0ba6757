using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO;
using log4net;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data {
	/// <summary>
	/// Reference topic type.
	/// </summary>
	[DataContract]
	public class ReferenceTopicType	{
		private int mId;
		private string mName;
		private string mTitle;
		/// <summary>
		/// Cached after the first read; the topic list is filtered by the locale given to the
		/// constructor.
		/// </summary>
		private List<ReferenceTopic> mRootTopics;
		private Locale mLocale;

		/// <summary>
		/// Default constructor
		/// </summary>
		public ReferenceTopicType() { }

		/// <summary>
		/// Constructor
		/// </summary> 
		/// <param name="id"> DB Id </param> 
		/// <param name="name"> topic type name  see,  ReferenceTopicTypeTag</param>
		/// <param name="title"> title for this topic type </param> 
		/// <param name="locale"> locale when working with multilingual support </param>
		public ReferenceTopicType(int id, string name, string title, Locale locale) {
			mId = id;
			mName = name;
			mTitle = title;
			mLocale = locale;
		}


		/// <summary>
		/// Retrieves the ReferenceTopicType with a particular name.
		/// </summary>
		/// <param name="name">The name of the ReferenceTopicType</param>
		/// <returns></returns>
		public static ReferenceTopicType FindByName(string name) {
			// Looks the name up in the database; ReferenceFactory passes the ReferenceTopicTypeTag
			// member names here.
			return ReferenceTopicTypeDAO.Retrieve(name);
		}

		/// <summary>
		/// Retrieves the ReferenceTopicType with an id.
		/// </summary>
		/// <param name="id">The id of the ReferenceTopicType</param>
		/// <returns>The ReferenceTopicType of the specified id</returns>
		public static ReferenceTopicType FindById(int id) {
			// ReferenceDocument calls this lazily, using the topic type id stored on the document
			// row.
			return ReferenceTopicTypeDAO.Retrieve(id);
		}


		/// <summary>
		/// DB Id for this topic type.
		/// </summary>
		[DataMember]
		public int Id {
			get {
				return mId;
			}
			set {
				this.mId = value;
			}
		}

		/// <summary>
		/// Name for this topic type.
		/// </summary>
		[DataMember]
		public string Name {
			get {
				return this.mName;
			}
			set {
				this.mName = value;
			}
		}

		/// <summary>
		/// Title for this topic type.
		/// </summary>
		[DataMember]
		public string Title {
			get {
				return this.mTitle;
			}
			set {
				this.mTitle = value;
			}
		}

		/// <summary>
		/// List of root topics (only loaded when accessed).
		/// </summary>
		[DataMember]
		public List<ReferenceTopic> RootTopics {
			get {
				if (mRootTopics == null) {
					// Loaded once, using the locale fixed at construction, so topics in another
					// locale need another instance.
					mRootTopics = ReferenceTopicDAO.FindRootTopicsByType(this, this.mLocale);
				}
				return mRootTopics;
			}
			set {
				mRootTopics = value;
			}
		}

		/// <summary>
		/// Overrides base class equals to verify ids are same.
		/// </summary>
		/// <param name="obj">Object to compare against this object</param>
		/// <returns></returns>
		public override bool Equals(object obj) {
			bool ret = false;
			if (obj != null && obj is ReferenceTopicType) {
				// Only Id is compared, so the same id with a different locale or title counts as
				// equal.
				ret = (this.Id == ((ReferenceTopicType)obj).Id);
			}
			return ret;
		}

		/// <summary>
		/// Method to generate HashCode.
		/// </summary>
		public override int GetHashCode() {
			// The id is the hash, consistent with Equals.
			return Id;
		}
	}
}
