/*
 * Shows an image cropper control in a window owned by the application's main window. On load, it
 * passes the stored image URL to the cropper, resets the cropper's cropped flag and closes itself
 * when the cropper raises its close event. Pressing Escape, or closing before a crop is done,
 * leaves the cropper's cropped-image URL empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace Belrilin.HealthCoach.Client.Modules.User
{
    public partial class chImageWindow : Window
    {
        string _imageUrl;

        public chImageWindow()
        {
            this.Owner = Application.Current.MainWindow;
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(chImageWindow_Loaded);
            this.KeyDown += new KeyEventHandler(chImageWindow_KeyDown);
        }

        void chImageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // ImageUrl is read only here, so callers must set it before the window loads.
            UcImageCropper.ImageUrl = ImageUrl;
            UcImageCropper.ImageCropped = false;
            UcImageCropper.closeWindow += new RoutedEventHandler(UcImageCropper_closeWindow);
        }

        void UcImageCropper_closeWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        void chImageWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // This clears the result but does not close the window.
                UcImageCropper.CropedImageUrl = string.Empty;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!UcImageCropper.ImageCropped)
            {
                UcImageCropper.CropedImageUrl = string.Empty;
            }
        }

        public string ImageUrl
        {
            get
            {
                return _imageUrl;
            }
            set
            {
                _imageUrl = value;
            }
        }
    }
}
