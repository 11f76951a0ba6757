using System.Windows;
using VALVAVAN.ERG.GuiLayer.Controls;
using VALVAVAN.ERG.GuiLayer.Util;
using VALVAVAN.ERG.GuiLayer.Properties;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.GuiLayer.Dialogs
{
    /// <summary>
    /// Interaction logic for ErgSettingsDialog.xaml
    /// </summary>
    public partial class ErgSettingsDialog : Window
    {
        /// <summary>
        /// Initializes the ERG Settings dialog.
        /// </summary>
        public ErgSettingsDialog()
        {
            this.InitializeComponent();

            // Hide the unit section before syncing the buttons. Setting IsChecked from code does
            // not raise Click, so this sync never re-enters the handlers.
            this.UpdateUnitSystemSectionVisibility();
            this.UpdateUnitSystemRadioButtons();
            this.UpdateLanguageRadioButtons();		
        }

        /// <summary>
        /// Updates the visibility of the section associated with units being changeable.
        /// The section is hidden when the preferred locale is French.
        /// </summary>
        private void UpdateUnitSystemSectionVisibility()
        {
            // Only the section is hidden. The stored unit system is left as it is, so French users
            // keep whatever value was saved before.
            if (UFLocale.preferred == UFLocale.Locale.fr)
            {
                // Don't allow the UI to modify the unit system.
                this.unitSystemSection.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Show the section on the UI that allows the user to change the unit system.
                this.unitSystemSection.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Handles the case where the user selects a unit system radio button.
        /// </summary>
        /// <param name="sender">The radio button clicked.</param>
        /// <param name="e">Event arguments.</param>
        private void UnitSystemSelected(object sender, RoutedEventArgs e)
        {
            if (sender == this.imperialUnitSystemRadioButton)
            {
                ErgProperties.ErgSettings.UnitSystem = UnitSystem.Imperial;
            }
            else if (sender == this.metricUnitSystemRadioButton)
            {
                ErgProperties.ErgSettings.UnitSystem = UnitSystem.Metric;
            }

            // This window has no OK or Apply button, so every change is saved as soon as it is
            // made.
            GuiLayer.Properties.Settings.Default.Save();
            // Re-sync from the stored value, so the buttons always match what was saved.
            this.UpdateUnitSystemRadioButtons();
        }

        /// <summary>
        /// Handles the case where the user selects a language radio button.
        /// </summary>
        /// <param name="sender">The radio button clicked.</param>
        /// <param name="e">Event arguments.</param>
        private void LanguageSelected(object sender, RoutedEventArgs e)
        {
            // Start from the current language. A sender that matches no button then counts as "no
            // change" and produces no prompt.
            UFLocale.Locale language = ErgProperties.ErgSettings.Language;
            if (sender == this.englishLanguageRadioButton)
            {
                language = UFLocale.Locale.en;
            }
            else if (sender == this.frenchLanguageRadioButton)
            {
                language = UFLocale.Locale.fr;
            }
            else if (sender == this.spanishLanguageRadioButton)
            {
                language = UFLocale.Locale.es;
            }

            // Clicking the language that is already active does nothing and shows no prompt.
            if (language != ErgProperties.ErgSettings.Language)
            {
                // Negative also covers closing the prompt without pressing a button, because that
                // is the box's default result.
                switch (DecisionMessageBox.Show(
                            Window.GetWindow(this),
                            Properties.Resources.LanguageChangeConfirmationTitle,
                            string.Format(Properties.Resources.LanguageChangeConfirmationText, UFLocale.asCultureInfo(language).DisplayName)))
                {
                    case DecisionMessageBox.DecisionResult.Positive:
                        ErgProperties.ErgSettings.Language = language;
                        // On confirm, the clicked button already shows the new language, so only
                        // the setting is saved.
                        GuiLayer.Properties.Settings.Default.Save();
                        break;

                    case DecisionMessageBox.DecisionResult.Negative:
                        // The change was declined, so restore the radio buttons
                        // to the current language.
                        UpdateLanguageRadioButtons();
                        break;
                }
            }
        }

        /// <summary>
        /// Prompt the user if they really want to clear the history,
        /// and, if the get to say yes, clears the history.
        /// </summary>
        /// <param name="sender">The control that caused the event.</param>
        /// <param name="e">Arguments provided by the runtime.</param>
        private void ClearHistory(object sender, RoutedEventArgs e)
        {
            // Called right before the MessageBox.Show that it prepares. The prompt is owned by the
            // main window, not by this dialog.
            MessageBoxHelper.PrepToCenterMessageBoxOnForm(Application.Current.MainWindow);
            MessageBoxResult deleteResult = MessageBox.Show(Application.Current.MainWindow, VALVAVAN.ERG.GuiLayer.Properties.Resources.ClearHistoryDiagMessageText, VALVAVAN.ERG.GuiLayer.Properties.Resources.ClearHistoryDiagHeaderText, MessageBoxButton.YesNo);
            // Any answer other than Yes leaves both histories untouched.
            if (deleteResult == MessageBoxResult.Yes)
            {
                ErgProperties.ErgSettings.resetMaterialHistory();
                ErgProperties.ErgSettings.ProtMapSettings.clearMapAddressList();
                // Both histories are cleared before a single save, so they are persisted together.
                VALVAVAN.ERG.GuiLayer.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Updates the state of the unit system radio buttons in the displayed settings.
        /// </summary>
        private void UpdateUnitSystemRadioButtons()
        {
            this.imperialUnitSystemRadioButton.IsChecked = ErgProperties.ErgSettings.UnitSystem == UnitSystem.Imperial;
            this.metricUnitSystemRadioButton.IsChecked = ErgProperties.ErgSettings.UnitSystem == UnitSystem.Metric;
        }

        /// <summary>
        /// Updates the state of the language radio buttons in the displayed settings.
        /// </summary>
        private void UpdateLanguageRadioButtons()
        {
            this.englishLanguageRadioButton.IsChecked = ErgProperties.ErgSettings.Language == UFLocale.Locale.en;
            this.frenchLanguageRadioButton.IsChecked = ErgProperties.ErgSettings.Language == UFLocale.Locale.fr;
            this.spanishLanguageRadioButton.IsChecked = ErgProperties.ErgSettings.Language == UFLocale.Locale.es;
        }
    }
}
