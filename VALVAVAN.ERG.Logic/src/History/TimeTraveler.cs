namespace VALVAVAN.ERG.Logic.History
{
	/// <summary>
	/// Describes an object that may change its internal state
	/// after receiving a state from a history navigator.
	/// </summary>
	public interface TimeTraveler
	{
		/// <summary>
		/// Sets or gets the HistoricalState of the concrete instance. Used by
		/// ErgHistory's history logic
		/// </summary>
		object HistoricalState { get; set; }
	}
}
