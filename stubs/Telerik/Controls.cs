// Stand-in for Telerik UI for WPF controls (compile-only): the controls, event arguments and members
// the client (005) uses in XAML and C#, on WPF's own base classes. Nothing is rendered or printed here.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.UI;
using Telerik.Windows.Media.Imaging;

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
    }
}

namespace Telerik.Windows.Controls
{
    public class RadDragCompletedEventArgs : RadRoutedEventArgs
    {
    }

    public class RadSelectionChangedEventArgs : SelectionChangedEventArgs
    {
        public RadSelectionChangedEventArgs(RoutedEvent id, IList removedItems, IList addedItems)
            : base(id, removedItems, addedItems)
        {
        }
    }

    public class RadBusyIndicator : ContentControl
    {
        public bool IsBusy { get; set; }
        public object BusyContent { get; set; }
    }

    public class RadSlider : Slider
    {
        /// <summary>
        /// Neither event is ever raised in this stub, unlike Telerik's RadSlider.
        /// </summary>
        public event EventHandler<RadDragCompletedEventArgs> DragCompleted;
        public event EventHandler<RadRoutedEventArgs> SelectionChanged;
    }

    public class RadTabControl : TabControl
    {
        /// <summary>
        /// Never raised in this stub; Telerik raises it before the selected tab changes.
        /// </summary>
        public event EventHandler<RadSelectionChangedEventArgs> PreviewSelectionChanged;
    }

    public class RadTabItem : TabItem
    {
    }

    public enum InputMode
    {
        TimePicker
    }

    public class RadDateTimePicker : Control
    {
        public InputMode InputMode { get; set; }
        public TimeSpan? SelectedTime { get; set; }
        public string DateTimeText { get; set; } = string.Empty;
        public event RoutedEventHandler DropDownClosed;
    }

    public class RadWatermarkTextBox : TextBox
    {
        public object WatermarkContent { get; set; }
    }

    public class RadRichTextBox : Control
    {
        public RadDocument Document { get; set; } = new RadDocument();

        public void Print(string documentName, PrintMode printMode)
        {
            // Always throws here, where Telerik's RadRichTextBox prints the document.
            throw new NotSupportedException("The Telerik stand-in does not print.");
        }
    }

    public class RadImageEditor : Control
    {
        public RadBitmap Image { get; set; }
    }

    public class RadImageEditorUI : Control
    {
        public RadImageEditor ImageEditor { get; } = new RadImageEditor();
        public Collection<ImageToolsSection> ImageToolsSections { get; } = new Collection<ImageToolsSection>();
    }

    public class ImageToolsSection : ItemsControl
    {
    }

    public class ImageToolItem : Button
    {
        public string ImageKey { get; set; }
        public string Text { get; set; }
    }
}
