/*
 * Fills an about window with the application and database version texts and opens clicked links
 * with the system's default handler.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.GuiLayer.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            InitializeComponent();
            mAppVersion.Text = VersionInfo.AppVersion;
            mDbVersion.Text = VersionInfo.DbVersion;
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(e.Uri.AbsoluteUri);
            }
            catch (Exception)
            {
                // Any failure to launch the link ends here with a message box instead of escaping
                // the event handler.
                MessageBox.Show("Unable to open " + e.Uri.AbsoluteUri);
            }
        }
    }
}
