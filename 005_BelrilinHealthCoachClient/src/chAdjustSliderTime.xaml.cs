using CustomControlsLib;
using System.Windows;
using System.Windows.Controls;
using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Client
{
    public partial class chAdjustSliderTime : Window
    {
        #region Events

        /// <summary>
        /// Raised by Save after selectedValue is updated. It is invoked with null sender and args
        /// and without a null check, so a handler must be attached before Save is clicked.
        /// </summary>
        public event RoutedEventHandler OnInsert;

        #endregion Events

        #region Constructors

        public chAdjustSliderTime()
        {
            // Owner is set before InitializeComponent so CenterOwner startup places the dialog
            // over the main window.
            this.Owner = Application.Current.MainWindow;
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(chAdjustSliderTime_Loaded);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Occurs when the Window is loaded.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Contains state information and event data associated with a routed event.</param>
        void chAdjustSliderTime_Loaded(object sender, RoutedEventArgs e)
        {
            // The limits and selected time are read here rather than in the constructor, because
            // the caller sets the public fields after construction and before showing.
            tpTimePicker.Is24Hours = GeneralDeclaration.settings.Is24Hours;
            SliderTimeSpanConverter conv = new SliderTimeSpanConverter();
            tpTimePicker.SelectedTime = HelperMethods.GetTimeSpanFromSliderValues(this.selectedValue);
            tpTimePicker.MinTime = HelperMethods.GetTimeSpanFromSliderValues(this.minimumValue);
            tpTimePicker.MaxTime = HelperMethods.GetTimeSpanFromSliderValues(this.maximumValue);

            txtblkStartTime.Text = conv.ConvertToTimeString(minimumValue);
            txtblkEndTime.Text = conv.ConvertToTimeString(maximumValue);
        }

        /// <summary>
        /// Occurs when btnSave is Clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Contains state information and event data associated with a routed event.</param>
        void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // selectedValue holds the confirmed time in slider units; from here on Reset returns
            // to this value, not to the one the dialog opened with.
            selectedValue = (double)HelperMethods.GetSliderValuesFromTimeSpan(tpTimePicker.SelectedTime);
            OnInsert(null, null);
            // DialogResult is false even on save; callers learn of a save through OnInsert, not
            // through ShowDialog's result.
            this.DialogResult = false;
        }

        /// <summary>
        /// Occurs when btnReset is Clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Contains state information and event data associated with a routed event.</param>
        void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Reset only restores the picker to the last confirmed value; it leaves selectedValue
            // unchanged and raises no event.
            tpTimePicker.SelectedTime = HelperMethods.GetTimeSpanFromSliderValues(this.selectedValue);
        }

        #endregion Methods

        #region Fields

        public double selectedValue;
        public double minimumValue;
        public double maximumValue;

        #endregion Fields
    }
}
