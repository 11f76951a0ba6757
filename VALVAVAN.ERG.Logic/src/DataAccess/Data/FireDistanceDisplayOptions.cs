namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
  /// <summary>
  /// Some possibile Fire Distances are not physically
  /// possible to obtain on a red stamp. This enum
  /// helps to build a control panel to ratify
  /// such situations
  /// </summary>
  public enum FireDistanceDisplayOptions 
  {
    /// <summary>
    /// Chooses whether fire distances are displayed.
    /// </summary>
    show,
    hide
  }
}
