using System.ComponentModel;
using System.Windows;

namespace VALVAVAN.ERG.GuiLayer.Util
{
    /// <summary>
    /// Lets an element hear a source's property changes only while it is visible, so that a source
    /// that lives longer, such as the settings, holds no element that is not shown.
    /// </summary>
    public static class VisiblePropertyChangedEventManager
    {
        /// <param name="element">Element whose visibility decides.</param>
        /// <param name="source">Source of the changes.</param>
        /// <param name="handler">Hears the changes.</param>
        /// <param name="propertyName">The one property to hear, or null for all of them.</param>
        public static void AddPropertyChangedSubscription(UIElement element, INotifyPropertyChanged source,
            PropertyChangedEventHandler handler, string propertyName)
        {
            PropertyChangedEventHandler forward = (sender, e) =>
            {
                if (propertyName == null || e.PropertyName == propertyName)
                {
                    handler(sender, e);
                }
            };

            if (element.IsVisible)
            {
                source.PropertyChanged += forward;
            }
            element.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    source.PropertyChanged += forward;
                }
                else
                {
                    source.PropertyChanged -= forward;
                }
            };
        }
    }
}
