/*
 * Handler signature for protective zone changes, receiving the sender and
 * ProtectiveZoneChangedEventArgs.
 */
using VALVAVAN.ERG.Logic.DataAccess.Data;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
	public delegate void ProtectiveZoneChangedEventHandler(object sender, ProtectiveZoneChangedEventArgs e);
}
