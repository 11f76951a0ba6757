using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Threading;
using log4net;

namespace VALVAVAN.ERG.Logic.Util
{
    public static class LocaleUtil
    {
        static readonly ILog LOG = ErgLogManager.GetLogger(typeof(LocaleUtil));

        /// <summary>
        /// API to change default thread language despite underlying operating system.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        private static extern ushort SetThreadUILanguage(ushort _languageId);

        /// <summary>
        /// Changes the default thread culture info.
        /// <seealso cref="Thread.CurrentUICulture"/>
        /// </summary>
        /// runs Windows API call to ensure the UI Language is set at OS level.
        public static void SetLanguage(CultureInfo cultureInfo)
        {
            // Changes the UI culture only, not CurrentCulture used for number and date formatting.
            LOG.Debug($"\nCurrent Culture Info: {Thread.CurrentThread.CurrentUICulture}\n");
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            // LCID is cast to 16 bits to fit the Win32 language id; this is a Windows-only
            // P/Invoke.
            SetThreadUILanguage((UInt16)Thread.CurrentThread.CurrentUICulture.LCID);
            // Sets the default for threads created later; threads already running keep their own
            // culture.
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo; // this will affect the whole application
            LOG.Debug($"\nChanged Culture Info to: {Thread.CurrentThread.CurrentUICulture}\n\n");
        }

        public static void GetLocale()
        {
            LOG.Debug($"\n\nCurrent Culture Info: {Thread.CurrentThread.CurrentUICulture}\n");
        }
    }
}
