namespace VALVAVAN.ERG.Logic.History
{
    /// <summary>
    /// Differing panel classes have differing concretions
    /// of this, because the method of describing differs
    /// from panel to panel. For example, a controls panel
    /// will act differently when producing a description.
    /// </summary>
    public interface HistoryDescriber
    {
        /// <summary>
        /// State handed back to a TimeTraveler when history is navigated.
        /// </summary>
        object HistoricalState { get; }
        string Description { get; }
    }
}
