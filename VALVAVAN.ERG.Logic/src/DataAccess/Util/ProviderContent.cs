using System.Collections.Generic;

using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
	/// <summary>
	/// Describes an XML or HTML-formatted document.
	/// </summary>
	public interface ProviderContent
	{
		string Html { get; set; }
		/// <summary>
		/// Images are excluded from XML serialization, so only the HTML is persisted.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		List<HtmlImage> ImageList { get; }
	}
}
