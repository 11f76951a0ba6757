namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
  /// <summary>
  /// Used by the Options Control Panel for ERG Detailed
  /// and to distinguish between water and land spillage.
  /// </summary>
  public enum WhereSpilled 
  {
    /// <summary>
    /// The explicit values are fixed integers and must stay stable.
    /// </summary>
    land = 0, 
    water = 1, 
  }
}
