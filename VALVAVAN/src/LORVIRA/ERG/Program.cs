using System.Threading;
using System.Windows;
using VALVAVAN.ERG.GuiLayer;
using forms = System.Windows.Forms;
using logic = VALVAVAN.ERG.Logic;
using VALVAVAN.ERG.GuiLayer.Util;
using VALVAVAN.ERG.Logic.Util;
using log4net;

namespace LORVIRA.ERG
{
	static class Program
	{
		/// <summary>
		/// Fixed name to create mutex - prevent multiple instances of ERG from running
		/// </summary>
		private const string MUTEX_NAME = "ErgWinMutex";

		/// <summary>
		/// Global synchronization object
		/// </summary>
		private static Mutex mutex = new System.Threading.Mutex(false, MUTEX_NAME);

		/// <summary>
		/// The "Global\" prefix places this mutex in the namespace shared by all sessions, while
		/// the other one is local to the current session.
		/// </summary>
		private static Mutex mutexGlobal = new System.Threading.Mutex(false, "Global\\" + MUTEX_NAME);
	}
}
