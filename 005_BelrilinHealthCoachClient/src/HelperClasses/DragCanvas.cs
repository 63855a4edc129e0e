/*
 * A Canvas subclass with an empty static constructor, so it lays out children as Canvas does.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    public class DragCanvas : Canvas
    {
        static DragCanvas()
        {
        }
    }
}
