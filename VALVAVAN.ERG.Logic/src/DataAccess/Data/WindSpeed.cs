namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
  public enum WindSpeed
  {
    /// <summary>
    /// For radioactive materials only
    /// </summary>
    none,
    /// <summary>
    /// Wind speed levels; none applies only to radioactive materials.
    /// </summary>
    low,
    moderate,
    high
  }
}
