using System;
using System.Windows;
using log4net;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.GuiLayer.Util
{
    /// <summary>
    /// Logs an error the program can't go on from and tells the user, with the program's own
    /// title and instructions for reporting it.
    /// </summary>
    public static class ErrorMessage
    {
        private static readonly ILog logger = ErgLogManager.GetLogger(typeof(ErrorMessage));

        private static string sTitle;
        private static string sFeedbackInstructions;

        /// <param name="title">Title of the message.</param>
        /// <param name="feedbackInstructions">Shown under the error; {0} is the log file.</param>
        public static void Configure(string title, string feedbackInstructions)
        {
            sTitle = title;
            sFeedbackInstructions = feedbackInstructions;
        }

        public static void ShowError(Exception exception)
        {
            logger.Error("Unhandled error", exception);
            MessageBox.Show(exception.Message + Environment.NewLine + Environment.NewLine
                + string.Format(sFeedbackInstructions, ErgLogManager.LogFilename),
                sTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
