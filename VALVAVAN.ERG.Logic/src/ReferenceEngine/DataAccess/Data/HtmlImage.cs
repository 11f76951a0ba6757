namespace VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data {
	/// <summary>
	/// An image that a shown page refers to by its file name.
	/// </summary>
	public interface HtmlImage {
		/// <summary>
		/// The file name the page's HTML uses for the image.
		/// </summary>
		string ImageFileName { get; }

		/// <summary>
		/// The image bytes.
		/// </summary>
		byte[] Image { get; }
	}
}
