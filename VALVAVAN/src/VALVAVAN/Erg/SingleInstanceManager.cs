using Microsoft.VisualBasic.ApplicationServices;

namespace VALVAVAN.Erg
{
    /// <summary>
    /// Keeps one instance of the program running: the first start runs the App, and a later start
    /// brings the running one forward instead.
    /// </summary>
    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        private App app;

        public SingleInstanceManager()
        {
            IsSingleInstance = true;
        }

        /// <summary>
        /// Runs the WPF application until it shuts down; returning false skips the Windows Forms
        /// main form.
        /// </summary>
        protected override bool OnStartup(StartupEventArgs eventArgs)
        {
            app = new App();
            app.Run();
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            base.OnStartupNextInstance(eventArgs);
            app.Activate();
        }
    }
}
