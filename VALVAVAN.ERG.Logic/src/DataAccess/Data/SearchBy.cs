namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
	/// <summary>
	/// Named this way so that it can double as a search
	/// engine type, or as a results panel provider key.
	/// This is deliberate. Further, the ordering must match
	/// how the options panel renders. The first points to position
	/// 0, the second to position 1, and so on.
	/// </summary>
    public enum SearchBy
    {
		/// <summary>
		/// Each value is also a position in the options panel, so the order and numbering must stay
		/// together.
		/// </summary>
		Identifier = 0, 
		Placard = 1, 
		RailCar = 2, 
		RoadTrailer = 3,
		BrowseGuidePage = 4
    }
}
