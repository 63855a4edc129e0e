using System.Windows;

namespace Belrilin.HealthCoach.Client {
    /// <summary>
    /// This class is created to bind device image using a name property
    /// </summary>
    public class CustomProperty {
        /// <summary>
        /// Attached string property with a default of an empty string, so reading it from an
        /// element that never set it gives "" rather than null.
        /// </summary>
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.RegisterAttached("Name", typeof(string), typeof(CustomProperty), new UIPropertyMetadata(""));

        public static string GetName(DependencyObject obj) {
            return (string)obj.GetValue(NameProperty);
        }
        public static void SetName(DependencyObject obj, string value) {
            obj.SetValue(NameProperty, value);
        }
    }
}
