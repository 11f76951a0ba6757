using System.Xml.Serialization;

namespace VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data {
	/// <summary>
	/// Invocation arguments of a reference link.
	/// </summary>
	public class ReferenceArgs {
		/// <summary>
		/// The three fields are written as XML attributes, so a reference link carries only
		/// strings: a topic type name, a topic title and a file name.
		/// </summary>
		private string mTopicType;
		private string mTopicTitle;
		private string mFileName;

		/// <summary>
		/// Topic type.
		/// </summary>
		[XmlAttribute]
		public string TopicType {
			get{
				return mTopicType;
			}
			set{
				mTopicType = value;
			}
		}
		/// <summary>
		/// Topic title.
		/// </summary>
		[XmlAttribute]
		public string TopicTitle {
			get {
				return mTopicTitle;
			}
			set {
				mTopicTitle = value;
			}
		}
		/// <summary>
		/// File name for the document.
		/// </summary>
		[XmlAttribute]
		public string FileName {
			get {
				return mFileName;
			}
			set {
				mFileName = value;
			}
		}
	}
}
