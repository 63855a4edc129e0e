/*
 * Lets the user draw a square crop band over a canvas and reports it through CropImage. The mouse
 * methods are declared new rather than override, so they run only when the host calls them. A
 * press records startPoint; a move creates the band at that point on first use and sizes it; a
 * release clears startPoint and raises the event. ResizingAdorner resizes the same band from its
 * lower right corner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belrilin.HealthCoach.Client.Modules.User
{
    /// <summary>
    /// The canvas of the image cropper: child 0 is the image, child 1 the square band the user
    /// draws over it with the mouse. CropImage is raised when a band is finished.
    /// </summary>
    public class SelectionCanvas : Canvas
    {
        public event RoutedEventHandler CropImage;

        public Style CropperStyle;

        /// <summary>
        /// Null until the first band. After that, later drags only resize it, and its Left and Top
        /// stay where it was first placed.
        /// </summary>
        public Shape rubberBand;

        /// <summary>
        /// Null whenever no left-button drag is in progress.
        /// </summary>
        private Point? startPoint;

        /// <summary>
        /// Places a band of half the shorter side in the middle of the canvas.
        /// </summary>
        public void SetInitialRubberBand()
        {
            // Runs once: it is skipped when a band exists, or when Width or Height is NaN, that
            // is, not set explicitly.
            if (rubberBand != null || double.IsNaN(Width) || double.IsNaN(Height))
                return;
            // Example: a 400 by 300 canvas gives side 150 at (125, 75).
            double side = Math.Min(Width, Height) / 2;
            AddRubberBand(new Point((Width - side) / 2, (Height - side) / 2));
            SetBand(side);
            OnCropImage();
        }

        public new void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;
            startPoint = e.GetPosition(this);
        }

        public new void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (startPoint == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            Point position = e.GetPosition(this);
            if (rubberBand == null)
                AddRubberBand(startPoint.Value);
            // The band stays square and inside the canvas.
            double side = Math.Max(Math.Abs(position.X - startPoint.Value.X), Math.Abs(position.Y - startPoint.Value.Y));
            // The band always grows right and down from the start point. Example: start (350, 100)
            // on 400 by 300 with the pointer at (380, 250) gives a larger offset of 150, capped to
            // the 50 left before the right edge.
            side = Math.Min(side, Math.Min(Width - startPoint.Value.X, Height - startPoint.Value.Y));
            // A start beyond the right or bottom edge gives a negative side, floored at 0.
            SetBand(Math.Max(side, 0));
        }

        public void ucImageCropper_MouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (startPoint == null)
                return;
            // Cleared first, so moves after release no longer resize the band.
            startPoint = null;
            // A click that never made a band raises nothing.
            if (rubberBand != null)
                OnCropImage();
        }

        private void AddRubberBand(Point topLeft)
        {
            rubberBand = new Rectangle();
            // The style applies only to bands created after it is set.
            if (CropperStyle != null)
                rubberBand.Style = CropperStyle;
            else
            {
                rubberBand.Stroke = Brushes.White;
                rubberBand.StrokeDashArray = new DoubleCollection(new double[] { 2, 2 });
            }
            SetLeft(rubberBand, topLeft.X);
            SetTop(rubberBand, topLeft.Y);
            Children.Add(rubberBand);
        }

        private void SetBand(double side)
        {
            rubberBand.Width = side;
            rubberBand.Height = side;
        }

        private void OnCropImage()
        {
            if (CropImage != null)
                CropImage(this, new RoutedEventArgs());
        }
    }

    /// <summary>
    /// A handle on the lower right corner of the crop band that resizes it, square, up to its
    /// MaxWidth and MaxHeight.
    /// </summary>
    public class ResizingAdorner : Adorner
    {
        private readonly Thumb corner = new Thumb { Width = 10, Height = 10, Cursor = Cursors.SizeNWSE };
        private readonly VisualCollection visualChildren;

        public ResizingAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // The thumb is hosted as the adorner's only visual child through VisualChildrenCount
            // and GetVisualChild.
            visualChildren = new VisualCollection(this);
            visualChildren.Add(corner);
            corner.DragDelta += corner_DragDelta;
        }

        void corner_DragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement element = AdornedElement as FrameworkElement;
            // The larger of the two drag changes sets the new side, never below the thumb's 10.
            // Example: from side 100, changes (+8, −3) give 108, and (−20, −5) give 95.
            double side = Math.Max(element.Width + Math.Max(e.HorizontalChange, e.VerticalChange), corner.Width);
            // MaxWidth and MaxHeight are Infinity unless set, and then there is no upper limit.
            side = Math.Min(side, Math.Min(element.MaxWidth, element.MaxHeight));
            element.Width = element.Height = side;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            FrameworkElement element = AdornedElement as FrameworkElement;
            // Centres the thumb on the band's lower right corner.
            corner.Arrange(new Rect(element.ActualWidth - corner.Width / 2, element.ActualHeight - corner.Height / 2, corner.Width, corner.Height));
            return finalSize;
        }

        protected override int VisualChildrenCount
        {
            get { return visualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visualChildren[index];
        }
    }
}
