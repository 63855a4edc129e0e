/*
 * Lets the user choose a region of an image file and writes that region to a JPEG in a temp
 * folder. The image sits in a SelectionCanvas inside canvasForImg, which a zoom-and-pan control
 * scales and scrolls using the mouse, the wheel and a slider. The SelectionCanvas draws the first
 * band; once it raises CropImage, this control's own handlers drag the band within the image
 * bounds. Loading and every left-button release call SaveCroppedImage, which maps the band into
 * source pixels, saves the crop and previews it in popUpImage. The host sets ImageUrl before the
 * control loads, subscribes to closeWindow, and reads CropedImageUrl and ImageCropped once Crop or
 * Cancel raises that event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Belrilin.HealthCoach.Client.HelperClasses;
using System.IO;


namespace Belrilin.HealthCoach.Client.Modules.User
{
    /// <summary>
    /// Interaction logic for ucImageCropper.xaml
    /// </summary>
    public partial class ucImageCropper : UserControl
    {
        /// <summary>
        /// Band shape taken from the selection canvas when it raises CropImage; SaveCroppedImage
        /// reads its position and size, and dragging moves it. It is null until the first
        /// CropImage.
        /// </summary>
        private Shape rubberBand;
        /// <summary>
        /// Band position in canvas units, read in SaveCroppedImage just before the source rectangle
        /// is built.
        /// </summary>
        private double rubberBandLeft;
        private double rubberBandTop;
        /// <summary>
        /// Path of the last saved crop. It is null before any save and set to empty when the
        /// selection canvas has no band, which makes Crop_Click fall back to the original image.
        /// </summary>
        private string tempFileName;
        /// <summary>
        /// Adorner layer of the band; a ResizingAdorner is added to it on each left press over the
        /// canvas while a band exists.
        /// </summary>
        private AdornerLayer aLayer;
        /// <summary>
        /// _isDown is set by a left press while a band exists; _isDragging is set only once the
        /// cursor has moved past the system minimum drag distance.
        /// </summary>
        private bool _isDown;
        private bool _isDragging;
        /// <summary>
        /// Cursor point and band position captured on press; each drag move places the band at its
        /// original position plus the cursor's offset from this point.
        /// </summary>
        private Point _startPoint;
        private double _originalLeft;
        private double _originalTop;
        /// <summary>
        /// Button and positions recorded when a press starts zooming or panning; the release uses
        /// the button to decide between zooming in and zooming out.
        /// </summary>
        private MouseButton mouseButtonDown;
        private Point origZoomAndPanControlMouseDownPoint;
        private Point origContentMouseDownPoint;

        /// <summary>
        /// Creates the selection canvas here because createSelectionCanvas and the mouse forwarding
        /// handlers need it non-null, so ImageUrl can only be set after construction.
        /// </summary>
        public ucImageCropper()
        {
            InitializeComponent();
            selectCanvForImg = new SelectionCanvas();
            selectCanvForImg.CropImage += new RoutedEventHandler(selectCanvForImg_CropImage);
            this.PreviewMouseMove += new MouseEventHandler(ucImageCropper_PreviewMouseMove);
            this.PreviewMouseDown += new MouseButtonEventHandler(ucImageCropper_PreviewMouseDown);
            
            this.Loaded += new RoutedEventHandler(ucImageCropper_Loaded);
        }

        /// <summary>
        /// Forwards presses to the selection canvas only while it has no band, so it can start
        /// drawing one. Once a band exists, presses on canvasForImg go to the drag handler instead.
        /// </summary>
        void ucImageCropper_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (selectCanvForImg.rubberBand == null)
            {
                selectCanvForImg.OnPreviewMouseLeftButtonDown(e);
            }

        }

        /// <summary>
        /// Restore_Click calls this directly with null arguments, which it does not use. The
        /// initial band is set before the save, so a preview exists as soon as the control appears.
        /// </summary>
        void ucImageCropper_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows the slider value as a percentage, e.g. 100 gives "100 %".
            txtZoomPer.Text = sldZoomControler.Value.ToString() + " %";

            this.MouseMove += new MouseEventHandler(Window1_MouseMove);
            selectCanvForImg.SetInitialRubberBand();
            SaveCroppedImage();
        }

        void ucImageCropper_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            selectCanvForImg.OnPreviewMouseMove(e);
        }

        /// <summary>
        /// Lets the selection canvas finish its band first, then saves. Double.Equals is used
        /// because NaN == NaN is false, while Equals treats NaN as equal to itself. A band without
        /// an explicit width or height therefore rebuilds the canvas, which removes it.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            selectCanvForImg.ucImageCropper_MouseLeftButtonUp(e);           
            if (rubberBand != null && (rubberBand.Height.Equals(Double.NaN) || rubberBand.Width.Equals(Double.NaN)))
            {
                createSelectionCanvas();
            }
            SaveCroppedImage();            
        }

        #region Image Cropper Event Handlers

        /// <summary>
        /// Absolute file path of the source image. It is needed both for the WPF Uri and for the
        /// System.Drawing.Bitmap opened when saving.
        /// </summary>
        string ImgUrl = "";
        string croppedImageUrl;

        /// <summary>
        /// Result for the host: the temp crop path, the original path, or "" after Cancel.
        /// SaveCroppedImage also updates it on every save, not only when Crop is clicked.
        /// </summary>
        public string CropedImageUrl
        {
            get { return croppedImageUrl; }
            set { croppedImageUrl = value; }
        }
        bool imageCropped;

        /// <summary>
        /// Set to true only in Crop_Click; Cancel leaves it unchanged.
        /// </summary>
        public bool ImageCropped
        {
            get { return imageCropped; }
            set { imageCropped = value; }
        }

        /// <summary>
        /// Raised by Crop and Cancel without a null check, so the host must subscribe before either
        /// button is used.
        /// </summary>
        public event RoutedEventHandler closeWindow;

        /// <summary>
        /// Assigning this resets the zoom factor, reloads the bitmap and rebuilds the selection
        /// canvas, which clears any band. If no style has been set, it applies defaultCropperStyle
        /// from gridMain's resources, and OnCropperStyleChanged then pushes that style on to the
        /// selection canvas.
        /// </summary>
        public string ImageUrl
        {
            get
            {
                return ImgUrl;
            }
            set
            {

                zoomFactor = 1;
                ImgUrl = value;

                createImageSource();
                createSelectionCanvas();

                if (CropperStyle == null)
                {
                    Style style = gridMain.TryFindResource("defaultCropperStyle") as Style;
                    if (style != null)
                    {
                        CropperStyle = style;
                    }
                }
            }

        }

        public Style CropperStyle
        {
            get { return (Style)GetValue(CropperStyleProperty); }
            set { SetValue(CropperStyleProperty, value); }
        }

        /// <summary>
        /// A change callback forwards every non-null new style to the selection canvas.
        /// </summary>
        public static readonly DependencyProperty CropperStyleProperty =
            DependencyProperty.Register("CropperStyle", typeof(Style), typeof(ucImageCropper),
                new UIPropertyMetadata(null, new PropertyChangedCallback(OnCropperStyleChanged)));

        /// <summary>
        /// A null new value is ignored, so the selection canvas keeps whatever style it had.
        /// </summary>
        private static void OnCropperStyleChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            Style style = e.NewValue as Style;
            if (style != null)
            {
                ucImageCropper cropper = (ucImageCropper)depObj;
                cropper.selectCanvForImg.CropperStyle = style;
            }
        }

        /// <summary>
        /// bmpSource and img are replaced each time createImageSource runs. Their size, in WPF
        /// units, sets the canvas size and the drag limits.
        /// </summary>
        BitmapImage bmpSource = null;
        SelectionCanvas selectCanvForImg = null;
        Image img = null;
        long fixedTempIdx = 1;
        /// <summary>
        /// Multiplies the canvas size and the image's render scale, and is divided out of the band
        /// coordinates when cropping. Assigning ImageUrl sets it back to 1.
        /// </summary>
        double zoomFactor = 1;
        UIElement selectedElement = null;
        /// <summary>
        /// Set on a zoom-and-pan press (Zooming with Shift, Panning with a plain left click) and
        /// reset to None on release.
        /// </summary>
        MouseHandlingMode mouseHandlingMode = MouseHandlingMode.None;

        /// <summary>
        /// Saves again so the file matches the band's current position before the result is chosen
        /// and the window is asked to close.
        /// </summary>
        private void Crop_Click(object sender, RoutedEventArgs e)
        {
            SaveCroppedImage();
            // tempFileName is null before the first save and empty when no band remains. In that
            // case the original image path is returned.
            if (!string.IsNullOrEmpty(tempFileName))
                CropedImageUrl = tempFileName;
            else
                CropedImageUrl = ImgUrl;
            ImageCropped = true;
            closeWindow(sender, e);
        }

        /// <summary>
        /// Rebuilds the canvas without a band and resets the scale to 1. Setting the slider to 100
        /// makes ValueChanged set ContentScale = 100 / 100 = 1 again. Rerunning the Loaded logic
        /// then restores the initial band and the preview.
        /// </summary>
        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            createSelectionCanvas();
            zoomAndPanControl.ContentScale = 1;
            sldZoomControler.Value = 100;
            ucImageCropper_Loaded(null, null);
        }

        /// <summary>
        /// Returns an empty path so the host can tell that nothing was chosen.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CropedImageUrl = "";
            closeWindow(sender, e);
        }

        /// <summary>
        /// Uses the WinForms dialog, and checks the extension again in lower case, so "Photo.JPG"
        /// gives ".jpg" and is accepted.
        /// </summary>
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif"; // Filter files by extenstion
            List<string> imgExtenstions = new List<string>();
            imgExtenstions.AddRange(new string[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif" });
            // Show open file dialog box 
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!openFileDialog.FileName.Equals(String.Empty))
                {
                    FileInfo f = new FileInfo(openFileDialog.FileName);
                    if (imgExtenstions.Contains(f.Extension.ToLower()))
                    {
                        chImageWindow ch = new chImageWindow();
                        // Assigns the field rather than ImageUrl, so the zoom reset and style
                        // lookup in the setter are skipped; Restore_Click rebuilds the canvas from
                        // the new path.
                        ImgUrl = f.FullName;
                        Restore_Click(sender, e);
                    }

                }
            }
        }

        /// <summary>
        /// Index 0 holds the image, because createSelectionCanvas adds it first after clearing, so
        /// index 1 is the band. Capturing it here is what enables dragging.
        /// </summary>
        void selectCanvForImg_CropImage(object sender, RoutedEventArgs e)
        {
            if (selectCanvForImg.Children.Count > 1)
            {
                rubberBand = selectCanvForImg.Children[1] as Shape;
                createDragCanvas();
            }
        }

        /// <summary>
        /// Rebuilding the canvas removes the band and clears the preview.
        /// </summary>
        private void lblExit_MouseDown(object sender, MouseButtonEventArgs e)
        {
            createSelectionCanvas();
        }

        private void imgZoomIn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void imgZoomIn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Each click moves the slider one step, and ValueChanged turns that into a scale, e.g. 100
        /// becomes 101 and the scale becomes 1.01.
        /// </summary>
        private void imgZoomIn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            sldZoomControler.Value += 1;
        }

        private void imgZoomOut_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            sldZoomControler.Value -= 1;
        }

        /// <summary>
        /// Shift with the left or right button enters Zooming mode and a plain left button enters
        /// Panning; any other press leaves the mode as None. The mouse is captured so the matching
        /// move and up events still arrive if the cursor leaves the control.
        /// </summary>
        private void zoomAndPanControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            canvasForImg.Focus();
            Keyboard.Focus(canvasForImg);

            mouseButtonDown = e.ChangedButton;
            origZoomAndPanControlMouseDownPoint = e.GetPosition(zoomAndPanControl);
            origContentMouseDownPoint = e.GetPosition(canvasForImg);

            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0 &&
                (e.ChangedButton == MouseButton.Left ||
                 e.ChangedButton == MouseButton.Right))
            {
                mouseHandlingMode = MouseHandlingMode.Zooming;
            }
            else if (mouseButtonDown == MouseButton.Left)
            {
                mouseHandlingMode = MouseHandlingMode.Panning;
            }

            if (mouseHandlingMode != MouseHandlingMode.None)
            {
                zoomAndPanControl.CaptureMouse();
                e.Handled = true;
            }
        }

        /// <summary>
        /// In Zooming mode, the button recorded at press time picks the direction, applied once per
        /// click. Capture is released and the mode reset in both modes.
        /// </summary>
        private void zoomAndPanControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (mouseHandlingMode != MouseHandlingMode.None)
            {
                if (mouseHandlingMode == MouseHandlingMode.Zooming)
                {
                    if (mouseButtonDown == MouseButton.Left)
                    {
                        // Shift + left-click zooms in on the content.
                        ZoomIn();
                    }
                    else if (mouseButtonDown == MouseButton.Right)
                    {
                        // Shift + right-click zooms out from the content.
                        ZoomOut();
                    }
                }

                zoomAndPanControl.ReleaseMouseCapture();
                mouseHandlingMode = MouseHandlingMode.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The offset is measured in content coordinates and subtracted, so the content follows the
        /// cursor: dragging 20 units right lowers ContentOffsetX by 20. The press point is not
        /// updated, because after the shift the cursor again sits over that content point.
        /// </summary>
        private void zoomAndPanControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseHandlingMode == MouseHandlingMode.Panning)
            {
                //
                // The user is left-dragging the mouse.
                // Pan the viewport by the appropriate amount.
                //
                Point curContentMousePoint = e.GetPosition(canvasForImg);
                Vector dragOffset = curContentMousePoint - origContentMouseDownPoint;

                zoomAndPanControl.ContentOffsetX -= dragOffset.X;
                zoomAndPanControl.ContentOffsetY -= dragOffset.Y;

                e.Handled = true;
            }
        }

        /// <summary>
        /// Marked handled first so the wheel does not also scroll an outer element. Each notch
        /// zooms one 0.1 step, and a delta of zero does nothing.
        /// </summary>
        private void zoomAndPanControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;


            if (e.Delta > 0)
            {
                // Zooms in
                ZoomIn();
            }
            else if (e.Delta < 0)
            {
                // Zooms out
                ZoomOut();
            }
        }


        /// <summary>
        /// The slider is the single source of the scale, e.g. 150 gives ContentScale 1.5. A value
        /// of 0 would fall into ZoomIn's step branch instead. The null check covers value changes
        /// that arrive before the text box exists.
        /// </summary>
        private void sldZoomControler_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ZoomIn(sldZoomControler.Value);

            if ((txtZoomPer != null))
            {
                // Convert.ToInt64 rounds, so a value of 100.6 is shown as "101 %".
                txtZoomPer.Text = Convert.ToInt64(sldZoomControler.Value).ToString() + " %";
            }
        }


        private void ZoomIn_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ZoomIn();
        }

        private void ZoomOut_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ZoomOut();
        }
        #endregion


        /// <summary>
        /// Deletes tempPath + fixedTempName + i + ".jpg" for i from 0 up to CurrentFixedTempIdx -
        /// 1, e.g. a count of 3 removes names ending 0, 1 and 2. tempPath needs a trailing
        /// separator. The first exception ends the loop and is swallowed.
        /// </summary>
        public void CleanUp(string tempPath, string fixedTempName, long CurrentFixedTempIdx)
        {
            try
            {
                string FilePath = "";
                for (int i = 0; i < CurrentFixedTempIdx; i++)
                {
                    FilePath = tempPath + fixedTempName + i.ToString() + ".jpg";
                    File.Delete(FilePath);
                    
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Create image source initially, selection canvas for create rubber band & canvas 
        /// for drag rubber band
        /// </summary>
        private void createSelectionCanvas()
        {
            // Clears every child, including any band, and nulls the canvas's own band so the next
            // press starts a new one. The image is re-added as child 0. The host canvas gets the
            // same size, bitmap size × zoomFactor, so it scrolls over the whole image.
            createImageSource();

            selectCanvForImg.Width = bmpSource.Width * zoomFactor;
            selectCanvForImg.Height = bmpSource.Height * zoomFactor;
            selectCanvForImg.Children.Clear();
            selectCanvForImg.rubberBand = null;
            selectCanvForImg.Children.Add(img);

            canvasForImg.Width = selectCanvForImg.Width;
            canvasForImg.Height = selectCanvForImg.Height;
            canvasForImg.Children.Clear();
            canvasForImg.Children.Add(selectCanvForImg);
            popUpImage.Source = null;
        }

        /// <summary>
        /// The Image keeps the bitmap's natural size and only scales through its render transform,
        /// which leaves layout untouched. The canvas is therefore sized separately in
        /// createSelectionCanvas.
        /// </summary>
        private void createImageSource()
        {
            //Image Height & Weidth Should remain unchaged so that we can get acual resolution while cropping.
            bmpSource = new BitmapImage(new Uri(ImgUrl));
            img = new Image();
            img.Source = bmpSource;
            img.RenderTransform = new ScaleTransform(zoomFactor, zoomFactor, 0.5, 0.5);//We can still use the transforms for size.                      
        }

        /// <summary>
        /// Create canvas for drag rubber band
        /// </summary>
        private void createDragCanvas()
        {
            // Attaches the press and release handlers that drag the band; dragging starts only
            // after CropImage has supplied a band.
            createImageSource();
            canvasForImg.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(myCanvas_PreviewMouseLeftButtonDown);            
            canvasForImg.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(DragFinishedMouseHandler);
        }

        /// <summary>
        /// Saves cropped images
        /// </summary>
        private void SaveCroppedImage()
        {
            // Clears the preview before saving. Any exception below is swallowed, leaving the
            // preview empty and tempFileName unchanged.
            if (popUpImage.Source != null)
                popUpImage.Source = null;
            try
            {

            // Only a band with an explicit numeric width and height is cropped.
            if (rubberBand != null && !rubberBand.Height.Equals(Double.NaN) && !rubberBand.Width.Equals(Double.NaN))
            {
                rubberBandLeft = Canvas.GetLeft(rubberBand);
                rubberBandTop = Canvas.GetTop(rubberBand);

                // The source is read from disk in pixels, while the band is measured in WPF units
                // of 1/96 inch.
                using (System.Drawing.Bitmap source = new System.Drawing.Bitmap(ImgUrl))//temporary image
                {
                    // The target's size in pixels is the band's size truncated, e.g. a band 120.7
                    // wide gives 120.
                    using (System.Drawing.Bitmap target = new System.Drawing.Bitmap((int)rubberBand.Width, (int)rubberBand.Height))//target image same height/width as rubberband.
                    {
                        System.Drawing.RectangleF recDest = new System.Drawing.RectangleF(0.0F, 0.0F, target.Width, target.Height);
                        // xRatio works out to source DPI / target DPI, which converts band units
                        // into source pixels. For example, a 72-DPI source and a 96-DPI target
                        // give 0.75, so a band at left 200, width 100 reads source pixels 150 to
                        // 225.
                        float xRatio = 1.0f / (target.HorizontalResolution / source.HorizontalResolution);
                        float yRatio = 1.0f / (target.VerticalResolution / source.VerticalResolution);


                        // Divides out the zoom factor so the rectangle is in unzoomed image units.
                        float ImgXRatio = 1.0f / (float)zoomFactor;
                        float ImgYRatio = 1.0f / (float)zoomFactor;

                        System.Drawing.RectangleF recSrc = new System.Drawing.RectangleF(xRatio * (float)rubberBandLeft * ImgXRatio, yRatio * (float)rubberBandTop * ImgYRatio,
                                                                           xRatio * (float)rubberBand.Width * ImgXRatio, yRatio * (float)rubberBand.Height * ImgYRatio);

                        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(target))
                        {
                            // Scales the source rectangle to fill the whole target.
                            g.DrawImage(source, recDest, recSrc, System.Drawing.GraphicsUnit.Pixel);
                        }

                        tempFileName = System.IO.Path.GetTempPath();
                        if (fixedTempIdx > 2)
                            fixedTempIdx = 0;
                        else
                            fixedTempIdx++;
                        // GenerateFileName also empties the temp folder, so earlier crops are
                        // removed unless they are locked.
                        tempFileName = GenerateFileName();
                        if (File.Exists(tempFileName))
                        {
                            File.Delete(tempFileName);
                        }
                        target.Save(tempFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        // Previews the file that was just written.
                        var bmp = new BitmapImage(new Uri(tempFileName));

                        popUpImage.Source = bmp;
                        // If the selection canvas no longer has a band, the preview is dropped and
                        // the path emptied, so Crop_Click returns the original image.
                        if (selectCanvForImg != null)
                        {
                            if (selectCanvForImg.rubberBand == null)
                            {
                                popUpImage.Source = null;
                                tempFileName = string.Empty;
                            }
                        }
                        else
                        {
                            if (popUpImage != null)
                            {
                                popUpImage.Source = null;
                                tempFileName = string.Empty;
                            }
                        }
                        CropedImageUrl = tempFileName;

                    }
                }
            }

        }
        catch (Exception ex)
        {
        }
        }

        /// <summary>
        /// Builds the path inside a TempEvmeriaImages folder under the user's temp directory,
        /// creating the folder if needed and deleting every file already in it. A file that fails
        /// to delete is skipped.
        /// </summary>
        private string GenerateFileName()
        {
            string fName = "temp";
            string tempPath = System.IO.Path.GetTempPath();
            tempPath += "TempEvmeriaImages";

            if (!System.IO.Directory.Exists(tempPath))
            {
                System.IO.Directory.CreateDirectory(tempPath);
            }

            if (System.IO.Directory.Exists(tempPath))
            {
                var files = System.IO.Directory.GetFiles(tempPath).ToList<String>();

                foreach (string item in files)
                {
                    try
                    {
                        System.IO.File.Delete(item);
                    }
                    catch (Exception ex)
                    {

                    }

                }
            }
            // The name is "temp" followed by day, month, year, hour, minute, second and
            // millisecond, with no padding or separators.
            return tempPath + @"\" + fName + System.DateTime.Now.Day + System.DateTime.Now.Month + System.DateTime.Now.Year + System.DateTime.Now.Hour.ToString()
                + System.DateTime.Now.Minute.ToString() + System.DateTime.Now.Second.ToString() + System.DateTime.Now.Millisecond.ToString() + ".jpg";
        }


        /// <summary>
        /// With no argument, steps the scale down by 0.1 and copies it to the slider, e.g. 1.0
        /// gives 0.9 and a slider value of 90. With an argument, it sets the scale to val / 100.
        /// </summary>
        private void ZoomOut(double val = 0)
        {
            if (val == 0)
            {
                zoomAndPanControl.ContentScale -= .1;
                sldZoomControler.Value = zoomAndPanControl.ContentScale * 100;
            }
            else
            {
                zoomAndPanControl.ContentScale = val / 100;
            }

        }

        /// <summary>
        /// The step branch updates the slider, which raises ValueChanged and calls this again with
        /// a non-zero value, e.g. 1.0 becomes 1.1, the slider becomes 110, and ContentScale is set
        /// to 1.1 again, so the two stay in step.
        /// </summary>
        private void ZoomIn(double val = 0)
        {
            if (val == 0)
            {
                zoomAndPanControl.ContentScale += .1;
                sldZoomControler.Value = zoomAndPanControl.ContentScale * 100;
            }
            else
            {
                zoomAndPanControl.ContentScale = val / 100;
            }

        }

        #region draggging myCanvas
        /// <summary>
        /// Runs on canvasForImg's preview left-button up; marking the event handled ends the drag
        /// there.
        /// </summary>
        private void DragFinishedMouseHandler(object sender, MouseButtonEventArgs e)
        {
            StopDragging();
            e.Handled = true;
        }

        private void StopDragging()
        {
            if (_isDown)
            {
                _isDown = false;
                _isDragging = false;
            }
        }

        /// <summary>
        /// Moves the band only while a press from myCanvas_PreviewMouseLeftButtonDown is active and
        /// the cursor has passed the drag threshold. The candidate position is the original
        /// position plus the cursor offset, e.g. press at (50,60), band at (40,30), cursor at
        /// (70,65) gives (60,35).
        /// </summary>
        private void Window1_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isDown)
            {
                if ((_isDragging == false) &&
                    ((Math.Abs(e.GetPosition(canvasForImg).X - _startPoint.X) >
                      SystemParameters.MinimumHorizontalDragDistance) ||
                     (Math.Abs(e.GetPosition(canvasForImg).Y - _startPoint.Y) >
                      SystemParameters.MinimumVerticalDragDistance)))//metodo que calcula la distancia de mínimo arrastre
                    _isDragging = true;
                if (_isDragging)
                {
                    Point position = Mouse.GetPosition(canvasForImg);                    

                    // Past the left or top edge, only the offending axis is set to 0, and the
                    // other axis is not moved on that event.
                    if ((position.X - (_startPoint.X - (double)_originalLeft)) < 0 || (position.Y - (_startPoint.Y - (double)_originalTop)) < 0)
                    {
                        if ((position.X - (_startPoint.X - (double)_originalLeft)) < 0)
                        {
                            Canvas.SetLeft(selectedElement, 0);          
                        }
                        if ((position.Y - (_startPoint.Y - (double)_originalTop)) < 0)
                        {
                            Canvas.SetTop(selectedElement, 0); 
                        }
                    }
                    else if ((position.X - (_startPoint.X - (double)_originalLeft)) + selectCanvForImg.rubberBand.Width > bmpSource.Width || (position.Y - (_startPoint.Y - (double)_originalTop)) + selectCanvForImg.rubberBand.Height > bmpSource.Height)
                    {
                        // Past the right or bottom edge, the band is pinned so its far side meets
                        // the bitmap's unscaled width or height.
                        if ((position.X - (_startPoint.X - (double)_originalLeft)) + selectCanvForImg.rubberBand.Width > bmpSource.Width)
                        {
                            Canvas.SetLeft(selectedElement, bmpSource.Width - selectCanvForImg.rubberBand.Width);                          
                        }
                        if ((position.Y - (_startPoint.Y - (double)_originalTop)) + selectCanvForImg.rubberBand.Height > bmpSource.Height)
                        {
                            Canvas.SetTop(selectedElement, bmpSource.Height - selectCanvForImg.rubberBand.Height);
                         
                        }
                    }
                    else
                    {
                        Canvas.SetLeft(selectedElement, position.X - (_startPoint.X - (double)_originalLeft));
                        Canvas.SetTop(selectedElement, position.Y - (_startPoint.Y - (double)_originalTop));
                    }                    
                }
            }
        }


        /// <summary>
        /// Starts a drag only once a band has been captured. Marking the press handled keeps it
        /// from also reaching handlers that ignore handled events.
        /// </summary>
        private void myCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            if (rubberBand != null)
            {
                _isDown = true;
                selectedElement = rubberBand;

                // Caps the band to a square on the image's shorter side, e.g. an 800×600 image
                // gives a maximum of 600×600.
                if (bmpSource.Height > bmpSource.Width)
                {
                    selectCanvForImg.rubberBand.MaxHeight = bmpSource.Width;
                    selectCanvForImg.rubberBand.MaxWidth = bmpSource.Width;
                }
                else
                {
                    selectCanvForImg.rubberBand.MaxHeight = bmpSource.Height;
                    selectCanvForImg.rubberBand.MaxWidth = bmpSource.Height;
                }

                _startPoint = e.GetPosition(canvasForImg);
                _originalLeft = Canvas.GetLeft(rubberBand);
                _originalTop = Canvas.GetTop(rubberBand);

                aLayer = AdornerLayer.GetAdornerLayer(rubberBand);
                if (aLayer != null)
                {
                    aLayer.Add(new ResizingAdorner(rubberBand));
                }

                if (e != null)
                {
                    e.Handled = true;
                }
            }
        }
        #endregion
    }
}
