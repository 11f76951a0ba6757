/*
 * Fills a WPF print-preview window for one protective zone and prints it. Callers set ImageSource
 * to show a map snapshot and ProtectiveZone to fill the text fields, then call ShowPrintPreview.
 * ShowPrintPreview opens the window only when the zone has a spill location. The Print button
 * measures the printable grid against the chosen page and prints it from its top.
 */
using VALVAVAN.ERG.Logic.Formatters;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;
using VALVAVAN.ERG.GuiLayer.Properties;

namespace VALVAVAN.ERG.GuiLayer.Mapping.MapControl
{
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public partial class ErgMapPrintPreview : Window
    {
        /// <summary>
        /// Stays null until the ProtectiveZone setter runs, so ShowPrintPreview treats null as "no
        /// location entered".
        /// </summary>
        private ErgProtectiveZone protectiveZone = null;

        public ErgMapPrintPreview()
        {
            InitializeComponent();
        }

        private ProtectiveDistanceMap mapControl = null;
        private RenderTargetBitmap imageSource = null;

        public RenderTargetBitmap ImageSource
        {
            get
            {
                return imageSource;
            }
            set
            {
                imageSource = value;
                // The snapshot goes into the on-screen image control as soon as it is assigned,
                // not when the window is shown.
                screenshot.Source = imageSource;
            }
        }

        public ErgProtectiveZone ProtectiveZone
        {
            get
            {
                return protectiveZone;
            }
            set
            {
                protectiveZone = value;
                // Text fields are filled once, at assignment, and only when a location exists.
                // Later changes to the zone object are not reflected unless the property is set
                // again.
                if (protectiveZone.Location != null)
                {
                    nameTextBox.Text = GetName();
                    // Either fills the identifier box or collapses it, depending on the zone's
                    // first UN number.
                    PrintUnNumber();
                    spillLocation.printNamedInfo(ProtectiveDistanceResource.SpillLocationLabel,
                        protectiveZone.Location.printLocation());
                    spillSize.printNamedInfo(ProtectiveDistanceResource.SpillSizeLabel,
                        protectiveZone.SpillSize.ToLocalizedString());
                    timeOfDay.printNamedInfo(ProtectiveDistanceResource.TimeOfDayLabel,
                        protectiveZone.TimeOfDay.ToLocalizedString());
                    distanceSentence.Text = protectiveZone.DistanceSentence;
                }
            }
        }

        public ProtectiveDistanceMap MapControl
        {
            get
            {
                return mapControl;
            }
            set
            {
                mapControl = value;
            }
        }

        public void ShowPrintPreview()
        {
            // The dialog opens only when both the zone and its location are present. Otherwise the
            // user sees an error and the call returns at once.
            if (protectiveZone == null || protectiveZone.Location == null)
            {
                MessageBox.Show("Please enter a spill location.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // Modal, so this call blocks until the window is closed.
            ShowDialog();
        }

        private void cmdPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                //get size of printable area
                Size pageSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
                // Determine the constraints of printing

                mapPrintGrid.Measure(pageSize);
                // The user's scroll position is saved so the preview can return to it after
                // printing.
                double savedVerticalOffset = mapPrintScrollViewer.VerticalOffset;
                // The grid is printed as the scroll viewer's content, so scroll to the top first
                // to print it from its start rather than from wherever the user had scrolled. The
                // scroll is applied at the next layout, so lay out before printing.
                mapPrintScrollViewer.ScrollToTop();
                mapPrintScrollViewer.UpdateLayout();
                printDialog.PrintVisual(mapPrintScrollViewer.Content as Visual, "ERG maps");
                // Restores the saved offset so printing does not move the user's view.
                mapPrintScrollViewer.ScrollToVerticalOffset(savedVerticalOffset);
            }
        }

        private string GetName()
        {
            // Falls back to an empty name when no mappable item is attached, so the name box is
            // cleared rather than left null.
            string name = "";
            if (protectiveZone != null && protectiveZone.Mappable != null)
            {
                name = protectiveZone.Mappable.GetMappableName();
            }

            return name;
        }

        private void PrintUnNumber()
        {
            string unNumber = null;
            if (protectiveZone != null && protectiveZone.Mappable != null)
            {
                List<String> list = protectiveZone.Mappable.GetUnNumberList();
                // Only the first entry is used, and it is shown only when it parses to a positive
                // number. For example, "1017" is printed, while "0" leaves unNumber null and hides
                // the box.
                if (int.Parse(list[0]) > 0)
                {
                    unNumber = list[0];
                }
            }

            if (unNumber != null)
            {
                identifierTextBox.printNamedInfo(Properties.Resources.PrintedUnLabel, unNumber);
            }
            else
            {
                // Collapsed rather than hidden, so the box takes no layout space on the printed
                // page.
                identifierTextBox.Visibility = Visibility.Collapsed;
            }
        }
    }
}
