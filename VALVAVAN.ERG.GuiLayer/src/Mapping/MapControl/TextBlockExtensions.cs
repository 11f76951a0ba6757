using System.Windows.Controls;
using System.Windows.Documents;

namespace VALVAVAN.ERG.GuiLayer.Mapping.MapControl
{
    /// <summary>
    /// Printing helpers for the map's print preview.
    /// </summary>
    public static class TextBlockExtensions
    {
        /// <summary>
        /// Shows the label in bold, then the value.
        /// </summary>
        public static void printNamedInfo(this TextBlock textBlock, string label, string value)
        {
            textBlock.Inlines.Clear();
            textBlock.Inlines.Add(new Bold(new Run(label)));
            textBlock.Inlines.Add(new Run(" " + value));
        }
    }
}
