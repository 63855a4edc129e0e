/*
 * Crops an image with a Telerik image editor crop tool. On confirm, the cropped area is converted
 * to a System.Drawing bitmap and stored in datapic as BMP bytes, and blnImageCroped is set to
 * true. Cancel leaves blnImageCroped false. Both buttons close the dialog with DialogResult false,
 * so callers tell the outcomes apart by the flag.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.IO;
using Telerik.Windows.Media.Imaging;
using Telerik.Windows.Media.Imaging.Commands;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ChUserImageCroping.xaml
    /// </summary>
    public partial class chUserImageCroping : Window
    {
        public byte[] datapic;

        public chUserImageCroping()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.blnImageCroped = false;
            this.DialogResult = false;
        }

        public bool blnImageCroped = false;
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The crop rectangle comes from the crop tool's context: its X, Y, Width and
                // Height.
                var result = ImageEditorUI.ImageEditor.Image.Crop(((CropCommandContext)rdEditorCorp.GetContext()).X, ((CropCommandContext)rdEditorCorp.GetContext()).Y,
                    ((CropCommandContext)rdEditorCorp.GetContext()).Width, ((CropCommandContext)rdEditorCorp.GetContext()).Height);
                RadBitmap objBmp = (RadBitmap)result;
                BitmapSource objBmpSource = objBmp.Bitmap;
                
                // The WPF bitmap is converted to a GDI bitmap first so that it can be saved as BMP
                // into the stream below.
                Bitmap objbit = GdiBitmapFromWpfBitmap(objBmpSource);
                using (MemoryStream p = new MemoryStream())
                {
                    objbit.Save(p, ImageFormat.Bmp);
                    // Rewinds the stream after saving, so the read starts at the first byte.
                    p.Position = 0;

                    byte[] buffer = new byte[p.Length];
                    p.Read(buffer, 0, Convert.ToInt32(p.Length));
                    p.Close();
                    datapic = buffer;
                }
                this.blnImageCroped = true;
                // Closes the dialog with DialogResult false, as Cancel does; blnImageCroped is
                // what signals success.
                this.DialogResult = false;


            }
            catch (Exception exp)
            {
                Core.GeneralMethods.HandleError(exp);
            }

        }

        /// <summary>
        /// Returns the bytes of the image's StreamSource, read from the stream's current position,
        /// or null when there is no stream or it is empty; disposing the reader also closes that
        /// stream.
        /// </summary>
        public byte[] BufferFromImage(BitmapImage imageSource)
        {

            Stream stream = imageSource.StreamSource;

            Byte[] buffer = null;

            if (stream != null && stream.Length > 0)
            {

                using (BinaryReader br = new BinaryReader(stream))
                {

                    buffer = br.ReadBytes((Int32)stream.Length);

                }

            }

            return buffer;

        }

        public static System.Drawing.Bitmap GdiBitmapFromWpfBitmap(BitmapSource wpfBitmap)
        {
            // PNG is used for the transfer because it is lossless, so the pixels are unchanged.
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            encoder.Frames.Add(BitmapFrame.Create(wpfBitmap));
            encoder.Save(memoryStream);
            System.Drawing.Bitmap gdiBitmap;
            // Copies into a new bitmap because a GDI+ Bitmap built from a stream needs that stream
            // open for its lifetime, and the memory stream is closed just below.
            using (System.Drawing.Bitmap streamBitmap = new System.Drawing.Bitmap(memoryStream))
                gdiBitmap = new System.Drawing.Bitmap(streamBitmap);
            memoryStream.Close();
            memoryStream.Dispose();
            return gdiBitmap;
        }
    }
}
