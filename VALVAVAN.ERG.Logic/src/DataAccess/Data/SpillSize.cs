/*
 * Spill size choices, small as 0 and large as 1.
 */
namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
  public enum SpillSize
  {
    small = 0,
    large = 1,
  }
}
