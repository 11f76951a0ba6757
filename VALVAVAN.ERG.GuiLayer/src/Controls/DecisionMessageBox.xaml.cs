/*
 * A modal two-choice prompt. Show builds a new window with owner, title, prompt and optional
 * button captions, then blocks in ShowDialog until a button handler records the choice and closes
 * the window, and returns that choice. The window being shown is kept in a static field, which
 * both handlers write to. Closing the window any other way returns the Negative default.
 */
namespace VALVAVAN.ERG.GuiLayer.Controls
{
    using VALVAVAN.ERG.GuiLayer.Properties;
    using System;
    using System.Windows;
    using VALVAVAN.ERG.GuiLayer.Util;

    public partial class DecisionMessageBox : Window
    {
        public enum DecisionResult
        {
            Positive,
            Negative
        }

        /// <summary>
        /// Starts as Negative, so a window closed without pressing either button reports the
        /// negative choice.
        /// </summary>
        private DecisionResult result = DecisionResult.Negative;
        private static DecisionMessageBox instance;

        public string PromptText
        {
            get { return this.PromptTextBlock.Text; } 
            set { this.PromptTextBlock.Text = value; }
        }
	
        public string PositiveButtonText
        {
            // A null caption falls back to the resource text, so Show's omitted caption arguments
            // give the standard labels.
            get { return this.mPositiveButtonText ?? Properties.Resources.DecisionMessageBoxPositiveButtonText; }
            set { this.mPositiveButtonText = value; }
        }
	
        public string NegativeButtonText
        {
            get { return this.mNegativeButtonText ?? Properties.Resources.DecisionMessageBoxNegativeButtonText; }
            set { this.mNegativeButtonText = value; }
        }

        private string mPositiveButtonText;
        private string mNegativeButtonText;

        public DecisionMessageBox()
        {
            this.InitializeComponent();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Runs once the native window exists, then removes the title-bar icon.
            IconUtility.RemoveIcon(this);
        }

        public static DecisionResult Show(
            Window owner,
            string title,
            string promptText,
            string positiveButtonText = null,
            string negativeButtonText = null)
        {
            instance = new DecisionMessageBox()
            {
                Owner = owner,
                Title = title,
                PromptText = promptText,
                PositiveButtonText = positiveButtonText,
                NegativeButtonText = negativeButtonText
            };

            instance.ShowDialog();
            // Read only after ShowDialog returns, by which point a handler may have set it.
            return instance.result;
        }

        private void PositiveButtonClicked(object sender, RoutedEventArgs e)
        {
            instance.result = DecisionResult.Positive;
            instance.Close();
        }

        private void NegativeButtonClicked(object sender, RoutedEventArgs e)
        {
            instance.result = DecisionResult.Negative;
            instance.Close();
        }
    }
}
