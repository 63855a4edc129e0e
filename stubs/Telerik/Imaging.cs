// Stand-in for Telerik UI for WPF image editing (compile-only): the bitmap, crop tool and command
// types the client's image cropping window (ChUserImageCroping) uses. The crop itself is done on the
// bitmap; the tools have no on-screen selection here.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Telerik.Windows.Media.Imaging
{
    public class RadBitmap
    {
        public RadBitmap(BitmapSource bitmap)
        {
            Bitmap = bitmap;
        }

        public BitmapSource Bitmap { get; }

        public RadBitmap Crop(int x, int y, int width, int height)
        {
            return new RadBitmap(new CroppedBitmap(Bitmap, new Int32Rect(x, y, width, height)));
        }
    }
}

namespace Telerik.Windows.Media.Imaging.Commands
{
    public class CropCommandContext
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}

namespace Telerik.Windows.Media.Imaging.Tools
{
    public class ResizeTool
    {
    }

    public class CropTool
    {
        public object GetContext()
        {
            throw new NotSupportedException("The Telerik stand-in has no crop selection.");
        }
    }
}

namespace Telerik.Windows.Media.Imaging.ImageEditorCommands.RoutedCommands
{
    public static class ImageEditorRoutedCommands
    {
        public static RoutedUICommand ExecuteTool { get; } =
            new RoutedUICommand("Execute tool", "ExecuteTool", typeof(ImageEditorRoutedCommands));
    }
}
