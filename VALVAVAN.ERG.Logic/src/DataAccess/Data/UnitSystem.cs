namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
  /// <summary>
  /// Just a subset of all units, for the options panel
  /// </summary>
  public enum UnitSystem
  {
    /// <summary>
    /// The values are stored integers used in the unit system query, so they must not be
    /// renumbered.
    /// </summary>
    Imperial = 1, 
    Metric = 2, 
  }
}
