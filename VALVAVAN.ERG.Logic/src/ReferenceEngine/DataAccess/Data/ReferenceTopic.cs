using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO;
using log4net;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data {
	/// <summary>
	/// Reference Topic.
	/// </summary>
	[DataContract]
	public class ReferenceTopic {
		/// <summary>
		/// Parent, children and identifying info are loaded lazily; the other fields are set once
		/// by the constructor.
		/// </summary>
		private string mTitle;
		private ReferenceTopicType mTopicType;
		private ReferenceTopic mParent;
		private List<ReferenceTopic> mChildren;
		/// <summary>
		/// A separate flag lets a null or empty child list count as loaded without being fetched
		/// again.
		/// </summary>
		private bool mChildrenAssigned = false;
		private SavedState mIdentifyingInfo;

		/// <summary>
		/// Empty constructor.
		/// </summary>
		public ReferenceTopic() { }


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id"> the DB id for the topic </param>
		/// <param name="oid"> the OID (unique ID) for the topic</param>
		/// <param name="title"> a title for this topic </param> 
		/// <param name="doc"> the document associated with this topic </param>
		/// <param name="topicType"> the topic type for this topic </param>
		/// <param name="date"> the date when this document was created</param>
		/// <param name="parentId"> the DB id of the parent topic of this topic </param> 
		/// <param name="iconName"> the name of the icon picture for this topic </param>
		/// <param name="locale"> the locale this topic is for </param>
		/// <returns></returns>
		public ReferenceTopic(int id, string oid, string title, ReferenceDocument doc, ReferenceTopicType topicType,
			DateTime date, int parentId, string iconName, Locale locale) {
			Id = id;
			Oid = oid;
			Title = title;
			Doc = doc;
			mTopicType = topicType;
			Date = date;
			ParentId = parentId;
			IconName = iconName;
			Locale = locale;
		}


		/// <summary>
		/// Retrieves the ReferenceTopic corresponding with this type and title.
		/// </summary>
		/// <param name="type">The type of ReferenceTopic corresponding with this title</param>
		/// <param name="title">The title corresponding with this ReferenceTopic</param>
		/// <returns>The ReferenceTopic corresponding with this type and title</returns>
		public static ReferenceTopic FindByTopicAndTitle(ReferenceTopicType type, string title) {
			return ReferenceTopicDAO.Retrieve(type, title);
		}


		/// <summary>
		/// DB Id for this topic.
		/// </summary>
		[DataMember]
		public int Id { get; set; }

		/// <summary>
		/// Title for this topic.
		/// </summary>
		[DataMember]
		public string Title {
			get {
				// When a document is attached its title takes precedence, so the stored mTitle
				// shows only for topics without one.
				return (Doc == null) ? mTitle : Doc.Title;
			}
			set {
				mTitle = value;
			}
		}


		/// <summary>
		/// OID unique identifier.
		/// </summary>
		[DataMember]
		public string Oid { get; set; }

		/// <summary>
		/// Document (if this topic has an associated document).
		/// </summary>
		[XmlIgnore]
		public ReferenceDocument Doc { get; set; }

		/// <summary>
		/// Topic type.
		/// </summary>
		[XmlIgnore]
		public ReferenceTopicType TopicType {
			get {
				return mTopicType;
			}
		}

		/// <summary>
		/// Name of the topic type for this topic.
		/// </summary>
		[DataMember]
		public string TopicTypeName {
			get {
				// An empty string rather than null when no type is set, so serializers always get
				// a value.
				return (mTopicType != null) ? mTopicType.Name : "";
			}
			set {
			}
		}

		/// <summary>
		/// The date this topic was created.
		/// </summary>
		[DataMember]
		public DateTime Date { get; set; }

		/// <summary>
		/// The id of the parent topic of this topic.
		/// </summary>
		[DataMember]
		public int ParentId { get; set; }

		/// <summary>
		/// Parent topic (only retrieved when required).
		/// </summary>
		[XmlIgnore]
		public ReferenceTopic Parent {
			get {
				// ParentId 0 means a root topic, so no lookup is made; a failed lookup leaves
				// mParent null and is retried on the next read.
				if (mParent == null && ParentId != 0) {
					mParent = ReferenceTopicDAO.Retrieve(this.ParentId);
				}
				return mParent;
			}
			set {
				mParent = value;
			}
		}

		/// <summary>
		/// Children topics.
		/// </summary>
		[DataMember]
		public List<ReferenceTopic> Children {
			get {
				if (!mChildrenAssigned) {
					// Goes through the setter so that mChildrenAssigned is set and the query runs
					// only once.
					this.Children = ReferenceTopicDAO.FindChildren(this);
				}
				return mChildren;
			}
			set {
				mChildren = value;
				mChildrenAssigned = true;
			}
		}

		/// <summary>
		/// Returns whether it's a leaf node (no children nodes.
		/// </summary>
		[DataMember]
		public bool IsLeaf {
			get {
				// Reading this loads the children if they are not already loaded.
				return Children.Count == 0;
			}
			set {
				//Not used.
			}
		}

		/// <summary>
		/// File name of the associated document.
		/// </summary>
		[DataMember]
		public string FileName {
			get {
				return (Doc == null) ? null : Doc.FileName;
			}
			set {
				//Not used.
			}
		}


		/// <summary>
		/// Information about this topic which uniquely identifies it if there is no oid for it.
		/// </summary>
		[XmlIgnore]
		public SavedState IdentifyingInfo {
			get {
				// Built anew on each read and never stored, as nothing assigns mIdentifyingInfo;
				// it needs TopicType to be non-null, and a topic without Doc has no DocId.
				if (mIdentifyingInfo == null) {
					return new SavedState {
                        Title = this.Title,
                        ReferenceTopicTypeId = this.TopicType.Id,
                        DocId = Doc?.Id
                    };
				}
				return mIdentifyingInfo;
			}
		}

		/// <summary>
		/// Icon name for this topic.
		/// </summary>
		[DataMember]
		public string IconName { get; set; }

		/// <summary>
		/// Locale the docs for this topic are tied to
		/// </summary>
		[DataMember]
		public Locale Locale { get; set; }

		/// <summary>
		/// Overrides base class equals to verify ids are same.
		/// </summary>
		/// <param name="obj">object to compare against this object</param>
		/// <returns></returns>
		public override bool Equals(object obj) {
			bool ret = false;
			if (obj != null && obj is ReferenceTopic) {
				// Only Id is compared, matching GetHashCode below.
				ret = (this.Id == ((ReferenceTopic)obj).Id);
			}
			return ret;
		}

		/// <summary>
		/// Method to generate hashcode
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode() {
			// The database id doubles as the hash, so it stays consistent with Equals.
			return Id;
		}
		/// <summary>
		/// Provides idenitfying information for a reference topic in the database.
		/// </summary>
		[Serializable]
		public class SavedState {

			public string Title { get; set; }
			public int ReferenceTopicTypeId { get; set; }
			public int? DocId { get; set; }

			/// <summary> Overrides base class equals to verify title, topic type and document are same. </summary>
			/// <param name="obj">Object to compare against this object</param>
			/// <returns></returns>
			public override bool Equals(object obj) {
				bool ret = false;
				if (obj != null && obj is SavedState) {
					SavedState other = (SavedState)obj;
					// DocId is nullable, so two states with no document match when title and type
					// agree.
					ret = (this.Title == other.Title) &&
						(this.DocId == other.DocId) &&
						(this.ReferenceTopicTypeId == other.ReferenceTopicTypeId);
				}
				return ret;
			}
			/// <summary>
			/// Method to generate HashCode.
			/// </summary>
			public override int GetHashCode() {
				// Title must not be null. A null DocId hashes to 0.
				return this.Title.GetHashCode() ^ this.DocId.GetHashCode() ^ this.ReferenceTopicTypeId.GetHashCode();
			}
		}
	}

}
