/*
 * Event data reporting two independent facts about a protective zone: whether its location changed
 * and whether its distances changed. Both are fixed in the constructor.
 */
using System;
using VALVAVAN.ERG.Logic.DataAccess.Data;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
	public class ProtectiveZoneChangedEventArgs : EventArgs
	{
		private bool m_distancesChanged;
		private bool m_locationChanged;

        /// <summary>
        /// The arguments are location first, then distances, which is the opposite of the field
        /// order.
        /// </summary>
        public ProtectiveZoneChangedEventArgs(bool locationChanged, bool distancesChanged)
		{
			m_locationChanged = locationChanged;
			m_distancesChanged = distancesChanged;
		}

		public bool LocationChanged {
			get { return m_locationChanged; }
		}

		public bool DistancesChanged {
			get { return m_distancesChanged; }
		}
	}
}
