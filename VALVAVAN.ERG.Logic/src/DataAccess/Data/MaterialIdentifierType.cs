/*
 * Two ways to identify a material: name (1) or unna (2).
 */
namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
  public enum MaterialIdentifierType
  {
    name = 1,
    unna = 2,
  }
}
