using System;
using System.Windows;
using System.Windows.Threading;

using IO = System.IO;
using forms = System.Windows.Forms;
using log4net;

using VALVAVAN.ERG;
using VALVAVAN.ERG.GuiLayer;
using VALVAVAN.ERG.GuiLayer.Util;

using VALVAVAN.ERG.Logic.Util;
using VALVAVAN.ERG.Logic.Share;
using VALVAVAN.ERG.Logic.DataAccess.Util;

namespace VALVAVAN.Erg
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public class App : Application
    {

        #region setup

        /// <summary>
        /// The logger.
        /// </summary>
        private static ILog sLogger;

        /// <summary>
        /// Initializes static members of the <see cref="App" /> class.
        /// </summary>
        static App()
        {
            ErgLogManager.Initialize("erg.log");
            sLogger = ErgLogManager.GetLogger(typeof(App));
           
            ErrorMessage.Configure(ERG.Properties.Resources.ErrorMessageTitle, ERG.Properties.Resources.ErrorMessageFeedbackInstructions);
         
            AbstractLinkHandler.TargetDomain = ERG.GuiLayer.Properties.Resources.ErgTargetDomain;
        }

        /// <summary>
        /// The main window of the application.
        /// </summary>
        private MainWindow window;

        /// <summary>
        /// Initializes a new instance of the <see cref="App" /> class.
        /// </summary>
        public App()
        {
            // Closing the main window does not end the app, so the window can be closed and
            // rebuilt when the language changes.
            ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);

            if (ErgProperties.ErgSettings == null)
                ErgProperties.ErgSettings = new ErgSettings();
            
            ErgProperties.ErgSettings.PropertyChanged += LanguageSettingChanged;
            
        }

        #endregion setup

        #region methods

        /// <summary>
        /// Overrides <see cref="Application.OnStartup"/>.
        /// </summary>
        /// <param name="e">StartupEventArgs containing the event data.</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            
            base.OnStartup(e);

            DivelementsUtil.Activate();
            // This must run before any Windows Forms control is created to take effect.
            forms.Application.EnableVisualStyles();

            UserAppDataPath.FullPath = forms.Application.UserAppDataPath;

            try
            {
                sLogger.Debug("Application Version = " + VersionInfo.AppVersion);
                sLogger.Debug("Database Version = " + VersionInfo.DbVersion);
                sLogger.Debug("Environment.OSVersion = " + Environment.OSVersion);
                sLogger.Debug("Environment.Version = " + Environment.Version);
            }
            catch (DataAccessException exception)
            {
                // Only DataAccessException is wrapped here, and other exceptions pass through
                // unchanged.
                throw new Exception("ERG 2020 for Windows was unable to initialize the database.", exception);
            }

            this.ShowInitialMainControl();
        }

        private void LanguageSettingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
           
            // Other setting changes are ignored, and only a language change rebuilds the windows.
            if (e.PropertyName == ErgSettings.LANGUAGE_SETTING)
            {
                this.CloseApplicationWindows();
                ShowInitialMainControl();
            }
        }

        public void Activate()
        {
            this.MainWindow.Activate();
        }

        #endregion methods


        #region event handling

        /// <summary>
        /// Handles the DispatcherUnhandledException event of the App control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Threading.DispatcherUnhandledExceptionEventArgs"/> instance containing the event data.</param>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            ErrorMessage.ShowError(e.Exception);
            // Every unhandled dispatcher exception ends the app once the message has been shown.
            this.Shutdown();
        }

        #endregion event handling

        /// <summary>
        /// Shows the initial main control.
        /// </summary>
        private void ShowInitialMainControl()
        {
            // A window is created only when none exists, so CloseApplicationWindows must clear the
            // field before this is called again.
            if (this.window == null)
            {
                this.window = new MainWindow();
                this.window.Show();
                
            }
        }

        /// <summary>
        /// Closes the application's <see cref="Window"/>s.
        /// </summary>
        private void CloseApplicationWindows()
        {
            
            this.CloseAllForms();

            if (this.window != null)
            {
                this.window.PreventApplicationExit = true;
                this.window.Close();
                // Clearing the field lets ShowInitialMainControl build a new window.
                this.window = null;
            }
        }

        private void CloseAllForms()
        {
         
            // The forms are copied to an array first because closing a form removes it from
            // OpenForms, which would change the collection while it is being looped over.
            var totalforms = forms.Application.OpenForms.Count;
            var frmClose = new forms.Form[totalforms];

            // Add all forms of the collection to the Close array
            for (var index=0;index<totalforms;index++)
            {
                frmClose[index] = forms.Application.OpenForms[index];
            }
            // Close all forms
            foreach (var form in frmClose)
            {
                form.Close();
            }
        }
    }
}
