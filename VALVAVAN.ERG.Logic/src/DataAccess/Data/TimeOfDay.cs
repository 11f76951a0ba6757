/*
 * Time of day choices, day as 0 and night as 1.
 */
namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
  public enum TimeOfDay
  {
    day = 0,
    night = 1,
  }
}
