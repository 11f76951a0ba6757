using System.Collections.Generic;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
	public interface Mappable
	{
		string CASNumber { get; set; }
		List<ErgMaterial> ErgMaterialList();
		/// <summary>
		/// The distance depends on the unit system, the locale and both option sets.
		/// </summary>
		ProtectiveDistance GetOverriddenDistance(UnitSystem unitSystem, UFLocale.Locale locale, TiipadOptions tiipadOptions, Table3Options t3Options);
		List<string> GetUnNumberList();

		/// <summary>
		/// If possible, should return the UN number with the material name
		/// as well.
		/// </summary>
		/// <returns></returns>
		string GetMappableName  ();
	}
}
