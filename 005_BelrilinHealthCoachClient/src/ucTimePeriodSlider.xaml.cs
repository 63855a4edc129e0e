/*
 * Lets the user place four boundaries on one time-of-day track, splitting the day into four named
 * periods for blood-pressure or glucose settings, and turns them into duration-setting records. On
 * load the control finds its parent settings view, picks the device class and the period labels,
 * and copies the user's stored start times into the four sliders and the TimePeriod properties.
 * Once loading is done, each slider's ValueChanged handler keeps the moved slider between its
 * neighbours, updates its TimePeriod, highlights its period and resizes the coloured gap columns.
 * A double-click opens an adjust dialog bounded by the neighbouring sliders.
 * GetDeviceClassDurationSettings returns copies of the stored records with start and end times
 * derived from TimePeriod values read through timePeriodSlider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using System.Windows.Media.Animation;
using Control = System.Windows.Controls.Control;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucTimePeriodSlider : UserControl
    {
        #region "Variables"

        

        private PatientService patientService;
        /// <summary>
        /// Replaced by a new instance on every slider double-click; adjustSliderTime_OnInsert reads
        /// this field, so it always refers to the most recently opened dialog.
        /// </summary>
        public chAdjustSliderTime adjustSliderTime;
        private TimeSpan _timePeriod1;

        /// <summary>
        /// TimePeriod1 to TimePeriod4 hold the start time of each period as a time of day. They are
        /// set from stored settings during FillSliderTimePeriodValues and from the slider value
        /// after each user change once pageLoadComplete is true.
        /// </summary>
        public TimeSpan TimePeriod1
        {
            get { return _timePeriod1; }
            set { _timePeriod1 = value; }
        }


        private TimeSpan _timePeriod2;

        public TimeSpan TimePeriod2
        {
            get { return _timePeriod2; }
            set { _timePeriod2 = value; }
        }


        private TimeSpan _timePeriod3;

        public TimeSpan TimePeriod3
        {
            get { return _timePeriod3; }
            set { _timePeriod3 = value; }
        }


        private TimeSpan _timePeriod4;

        public TimeSpan TimePeriod4
        {
            get { return _timePeriod4; }
            set { _timePeriod4 = value; }
        }


        /// <summary>
        /// Filter key for GeneralDeclaration.DurationSettingsForCurrentUser. It is set only when
        /// the parent is the BP or glucose settings view, so otherwise it keeps its previous value
        /// (0 on first load).
        /// </summary>
        public int currentDeviceClassId;
        /// <summary>
        /// The slider that was double-clicked; the dialog's result is written back to it.
        /// </summary>
        public Slider currentSelectedSlider = null;
        private UserControl parentUserControl = null;

        /// <summary>
        /// Properties page load completed or not.
        /// </summary>
        bool pageLoadComplete = false;
        #endregion

        #region "Constructors"
        /// <summary>
        /// default constructor of ucTimePeriod User Control
        /// this will Load tooltip events of the four sliders.
        /// </summary>
        public ucTimePeriodSlider()
        {
            InitializeComponent();
            
            // A non-null placeholder tooltip is needed so WPF will open a tooltip and raise
            // ToolTipOpening, where SetToolTipContent replaces it with the current label and value
            // text.
            Slider1.ToolTip = "";
            Slider1.ToolTipOpening += tooltip1_ToolTipOpening;
            Slider2.ToolTip = "";
            Slider2.ToolTipOpening += tooltip1_ToolTipOpening;
            Slider3.ToolTip = "";
            Slider3.ToolTipOpening += tooltip1_ToolTipOpening;
            Slider4.ToolTip = "";
            Slider4.ToolTipOpening += tooltip1_ToolTipOpening;

            patientService = new PatientService();
            // Initialisation waits for Loaded because FindParentUserControl needs the control to
            // be in the visual tree. Loaded can fire again each time the control re-enters the
            // tree, which reloads the stored values.
            Loaded += ucTimePeriodSlider_Loaded;

            
        }

        private void ucTimePeriodSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // Loads only when a BP or glucose setting is selected, or when the profile tab control
            // is on index 1 or 3; in any other state the sliders keep their current values.
            if (( GeneralDeclaration.currentSelectedSettingsItem == SettingsComboItems.BPSetting ) || ( GeneralDeclaration.currentSelectedSettingsItem == SettingsComboItems.GlucoseSetting ))
                DoPageLoad();
            else if (( ( App.profileTabControl.tbUserProfileMainControl.SelectedIndex == 1 ) || ( App.profileTabControl.tbUserProfileMainControl.SelectedIndex == 3 ) ))
                DoPageLoad();
        }

        #endregion

        #region "Eventhandlers"

        private void tooltip1_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            SetToolTipContent(sender);
        }

        /// <summary>
        /// Make all the colorborders Hidden before any change.
        /// </summary>
        public void InvisibleAllColor()
        {
            // Every border is hidden first so that only the one the caller makes visible
            // afterwards stays highlighted; the gap columns are then recomputed.
            Border1.Visibility = Visibility.Hidden;
            Border2.Visibility = Visibility.Hidden;
            Border3.Visibility = Visibility.Hidden;
            Border4.Visibility = Visibility.Hidden;
            Border5.Visibility = Visibility.Hidden;
            SliderColorPosition();
        }

        /// <summary>
        /// Changes the width of each gap column depending on the position of the sliders.
        /// </summary>
        public void SliderColorPosition()
        {
            // Convert.ToInt16 rounds each double to the nearest whole number (ties to even) and
            // throws OverflowException above 32767. Every width is scaled by the same maximum/100
            // factor, so as star sizes only the differences between neighbours matter.
            double maximumtime = Convert.ToInt16(Slider1.Maximum);
            double slider1value = Convert.ToInt16(Slider1.Value);
            double slider2value = Convert.ToInt16(Slider2.Value);
            double slider3value = Convert.ToInt16(Slider3.Value);
            double slider4value = Convert.ToInt16(Slider4.Value);
            // The fifth gap runs from Slider4 to the end of the track. Example: maximum 1440 with
            // sliders at 360, 720, 1080 and 1320 gives star widths in the ratio
            // 360:360:360:240:120.
            double slider5value = Convert.ToInt16(maximumtime) - Convert.ToInt16(Slider4.Value);
            double width1 = (maximumtime * slider1value) / 100;
            double width2 = (maximumtime * (slider2value - slider1value)) / 100;
            double width3 = (maximumtime * (slider3value - slider2value)) / 100;
            double width4 = (maximumtime * (slider4value - slider3value)) / 100;
            double width5 = (maximumtime * slider5value) / 100;
            // A negative GridLength throws, so a column keeps its old width whenever sliders are
            // briefly out of order, for example while FillSliderTimePeriodValues is setting them
            // one by one.
            if (width1 >= 0)Gap1.Width = new GridLength(width1,GridUnitType.Star);
            if (width2 >= 0) Gap2.Width = new GridLength(width2,GridUnitType.Star);
            if (width3 >= 0) Gap3.Width = new GridLength(width3,GridUnitType.Star);
            if (width4 >= 0) Gap4.Width = new GridLength(width4,GridUnitType.Star);
            if (width5 >= 0) Gap5.Width = new GridLength(width5,GridUnitType.Star);
        }

        /// <summary>
        ///  this will show Border2, the period between Slider1 and Slider2.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The storyboard restarts on every value change, including those made while loading
            // and those made by the clamping below.
            var sb1 = (Storyboard)(Resources["BluetoWhite1"]);
           sb1.Begin();
          
            // Clamping is skipped while loading. Otherwise setting Slider1 from stored data while
            // Slider2 was still at its old value would push Slider1 below Slider2.
            if (pageLoadComplete)
            {
                if (e.NewValue <= Slider1.Minimum)
                    Slider1.Value = Slider1.Minimum;

                // Keeps Slider1 at least one unit before Slider2. Example: with Slider2 at 720,
                // dragging Slider1 to 720 sets it to 719. That assignment raises ValueChanged
                // again, so the nested call handles the clamped value.
                if (e.NewValue >= Slider2.Value)
                    Slider1.Value = Slider2.Value - 1;

                // Reads Slider1.Value after clamping, so the stored start time always matches the
                // clamped position.
                TimePeriod1 = HelperMethods.GetTimeSpanFromSliderValues(Slider1.Value);
            }

            InvisibleAllColor();
            Border2.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// this will show Border3, the period between Slider2 and Slider3.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var sb1 = (Storyboard)(Resources["BluetoWhite2"]);
            sb1.Begin();
            if (pageLoadComplete)
            {
                // Slider2 is held strictly between Slider1 and Slider3, one unit from each. The
                // same bounds are given to the adjust dialog in Slider_MouseDoubleClick.
                if (e.NewValue <= Slider1.Value)
                    Slider2.Value = Slider1.Value + 1;

                if (e.NewValue >= Slider3.Value)
                    Slider2.Value = Slider3.Value - 1;

                TimePeriod2 = HelperMethods.GetTimeSpanFromSliderValues(Slider2.Value);
            }

            InvisibleAllColor();
            Border3.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// this will show Border4, the period between Slider3 and Slider4.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            var sb1 = (Storyboard)(Resources["BluetoWhite3"]);
            sb1.Begin();
          
            if (pageLoadComplete)
            {
                // Slider3 is held strictly between Slider2 and Slider4, using the same one-unit
                // gap rule as the other sliders.
                if (e.NewValue <= Slider2.Value)
                    Slider3.Value = Slider2.Value + 1;

                if (e.NewValue >= Slider4.Value)
                    Slider3.Value = Slider4.Value - 1;

                TimePeriod3 = HelperMethods.GetTimeSpanFromSliderValues(Slider3.Value);
            }

            InvisibleAllColor();
            Border4.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// this will show Border5 and Border1, the period after Slider4 and before Slider1.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            var sb1 = (Storyboard)(Resources["BluetoWhite4"]);
            sb1.Begin();


            if (pageLoadComplete)
            {
             
                // Slider4 has only its track maximum as an upper bound, because the period after
                // it wraps around to Slider1.
                if (e.NewValue >= Slider4.Maximum)
                    Slider4.Value = Slider4.Maximum;

                // Keeps Slider4 at least one unit after Slider3; the reassignment re-enters this
                // handler with the corrected value.
                if (e.NewValue <= Slider3.Value)
                    Slider4.Value = Slider3.Value + 1;

                TimePeriod4 = HelperMethods.GetTimeSpanFromSliderValues(Slider4.Value);
            }

            InvisibleAllColor();
            Border5.Visibility = Visibility.Visible;
            Border1.Visibility = Visibility.Visible;
        }

        #endregion      

        #region "Slider1 And Slider2 Custom Code"

       private void Slider_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {			
                   // Remembered so that adjustSliderTime_OnInsert knows which slider receives the
                   // chosen value.
                   currentSelectedSlider = sender as Slider;

            adjustSliderTime = new chAdjustSliderTime();
            adjustSliderTime.selectedValue = ((Slider)sender).Value;
            // The dialog's range matches the clamping rules in the ValueChanged handlers, so a
            // value accepted there is not clamped again. Example: with Slider1 at 360 and Slider3
            // at 1080, Slider2 may be set from 361 to 1079.
            if (sender == Slider1)
            {
                adjustSliderTime.minimumValue = Slider1.Minimum;
                adjustSliderTime.maximumValue = Slider2.Value - 1;
            }
            if (sender == Slider2)
            {
                adjustSliderTime.minimumValue = Slider1.Value + 1;
                adjustSliderTime.maximumValue = Slider3.Value - 1;
            }
            if (sender == Slider3)
            {
                adjustSliderTime.minimumValue = Slider2.Value + 1;
                adjustSliderTime.maximumValue = Slider4.Value - 1;
            }
            if (sender == Slider4)
            {
                adjustSliderTime.minimumValue = Slider3.Value + 1;
                adjustSliderTime.maximumValue = Slider4.Maximum;
            }

            // The handler is attached to the fresh dialog instance each time, so earlier dialogs
            // do not keep writing into the slider.
            adjustSliderTime.OnInsert += adjustSliderTime_OnInsert;
            adjustSliderTime.ShowDialog();
        }

       void adjustSliderTime_OnInsert(object sender, RoutedEventArgs e)
       {
           // Setting Value raises the slider's ValueChanged handler, which clamps it, updates the
           // matching TimePeriod and refreshes the highlight.
           currentSelectedSlider.Value = adjustSliderTime.selectedValue;
       }


       #endregion

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Slider1Value
        {
            get { return (double)GetValue(Slider1ValueProperty); }
            set { SetValue(Slider1ValueProperty, value); }
        }

        public double Slider2Value
        {
            get { return (double)GetValue(Slider2ValueProperty); }
            set { SetValue(Slider2ValueProperty, value); }
        }

        public double Slider3Value
        {
            get { return (double)GetValue(Slider3ValueProperty); }
            set { SetValue(Slider3ValueProperty, value); }
        }

        public double Slider4Value
        {
            get { return (double)GetValue(Slider4ValueProperty); }
            set { SetValue(Slider4ValueProperty, value); }
        }
        /// <summary>
        /// Minimum defaults to 0.0 and Maximum to 1.0; each Slider1Value to Slider4Value property
        /// defaults to 0.0.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(ucTimePeriodSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(ucTimePeriodSlider), new UIPropertyMetadata(1.0)); 
        public static readonly DependencyProperty Slider1ValueProperty = DependencyProperty.Register("Slider1Value", typeof(double), typeof(ucTimePeriodSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty Slider2ValueProperty = DependencyProperty.Register("Slider2Value", typeof(double), typeof(ucTimePeriodSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty Slider3ValueProperty = DependencyProperty.Register("Slider3Value", typeof(double), typeof(ucTimePeriodSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty Slider4ValueProperty = DependencyProperty.Register("Slider4Value", typeof(double), typeof(ucTimePeriodSlider), new UIPropertyMetadata(0.0));
        
        #region "Methods"
        public void DoPageLoad()
        {
            // Cleared first so that the slider changes made while filling skip clamping and
            // TimePeriod updates. It is set back to true only after the stored values and the
            // highlight are in place.
            pageLoadComplete = false;

           

            // The track's start and end labels follow the user's 12- or 24-hour setting.
            if (GeneralDeclaration.settings.Is24Hours)
            {
                txtblkMinimumTime.Text = GeneralDeclaration.minimumTime24Hours;
                txtblkMaximumTime.Text = GeneralDeclaration.maximumTime24Hours;
            }
            else
            {
                txtblkMinimumTime.Text = GeneralDeclaration.minimumTime12Hours;
                txtblkMaximumTime.Text = GeneralDeclaration.maximumTime12Hours;
            }

            parentUserControl = FindParentUserControl(this);
            // The parent view decides the device class and which four period names are shown; the
            // same control serves both settings screens.
            if (parentUserControl != null && parentUserControl == App.bpSettings)
            {
                currentDeviceClassId = Convert.ToInt32(DeviceClassName.BloodPressure);

                txtblkTimePeriod1.Text = Application.Current.Resources["TimePeriodSlider_TimePeriod_Morning"].ToString();
                txtblkTimePeriod2.Text = Application.Current.Resources["TimePeriodSlider_TimePeriod_Daytime"].ToString();
                txtblkTimePeriod3.Text = Application.Current.Resources["TimePeriodSlider_TimePeriod_Evening"].ToString();
                txtblkTimePeriod4.Text = Application.Current.Resources["TimePeriodSlider_TimePeriod_Night"].ToString();
            }
            else if (parentUserControl != null && parentUserControl == App.glucoseSettings)
            {
                currentDeviceClassId = Convert.ToInt32(DeviceClassName.Glucose);

                txtblkTimePeriod1.Text = Application.Current.Resources["TimePeriodSlider_TimePeriod_Breakfast"].ToString();
                txtblkTimePeriod2.Text = Application.Current.Resources["TimePeriodSlider_TimePeriod_Lunch"].ToString();
                txtblkTimePeriod3.Text = Application.Current.Resources["TimePeriodSlider_TimePeriod_Dinner"].ToString();
                txtblkTimePeriod4.Text = Application.Current.Resources["TimePeriodSlider_TimePeriod_Bedtime"].ToString();
            }
            // Sliders must be filled before InvisibleAllColor so the gap widths use the loaded
            // positions. That call also hides the borders the ValueChanged handlers made visible
            // during filling.
            FillSliderTimePeriodValues();
            InvisibleAllColor();
            pageLoadComplete = true;
        }

        /// <summary>
        /// this will fill time period slider values through device class id.
        /// First will get the values from the duration settings of the current user and then set these values to slider values
        /// </summary>
        private void FillSliderTimePeriodValues()
        {
            List<DeviceClassDurationSettings> _deviceClassDurationSettings = new List<DeviceClassDurationSettings>();

            // Keeps the order of DurationSettingsForCurrentUser; the first four matching entries
            // are mapped to Slider1 to Slider4 in that order.
            _deviceClassDurationSettings = GeneralDeclaration.DurationSettingsForCurrentUser
                .Where(d => d.DeviceClassId == currentDeviceClassId).ToList();


            if (_deviceClassDurationSettings != null && _deviceClassDurationSettings.Count > 0)
            {
                Slider1.Value = HelperMethods.GetSliderValuesFromTimeSpan(_deviceClassDurationSettings[0].StartTime.Value.TimeOfDay);
                Slider2.Value = HelperMethods.GetSliderValuesFromTimeSpan(_deviceClassDurationSettings[1].StartTime.Value.TimeOfDay);
                Slider3.Value = HelperMethods.GetSliderValuesFromTimeSpan(_deviceClassDurationSettings[2].StartTime.Value.TimeOfDay);
                Slider4.Value = HelperMethods.GetSliderValuesFromTimeSpan(_deviceClassDurationSettings[3].StartTime.Value.TimeOfDay);

                // The TimePeriod properties are set directly from the stored times rather than
                // from the slider values, because the ValueChanged handlers do not update them
                // while pageLoadComplete is false.
                TimePeriod1 = _deviceClassDurationSettings[0].StartTime.Value.TimeOfDay;
                TimePeriod2 = _deviceClassDurationSettings[1].StartTime.Value.TimeOfDay;
                TimePeriod3 = _deviceClassDurationSettings[2].StartTime.Value.TimeOfDay;
                TimePeriod4 = _deviceClassDurationSettings[3].StartTime.Value.TimeOfDay;
            }
        }

        /// <summary>
        /// Set time value of selected slider with its copression to 24 hour by each hour.
        /// </summary>
        /// <param name="sender">Slider</param>
        /// <param name="timeSpan">Time Span</param>
        /// <param name="timeSpanDisplay">Time Period of 24 hours</param>
        public void SetTimeValues(object sender, TimeSpan timeSpan, string timeSpanDisplay)
        {
            // Treats the slider value as minutes: a value of 390 gives 6 hours and 30 minutes,
            // shown as (6:30).
            int hours = ((int)(sender as Slider).Value) / 60;
            int minutes = ((int)(sender as Slider).Value) % 60;

            timeSpan = new TimeSpan(hours, minutes, 0);
            timeSpanDisplay = "(" + hours.ToString() + ":" + minutes.ToString() + ")";
        }

        /// <summary>
        /// this will find Parent user control of time period slider
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public UserControl FindParentUserControl(DependencyObject child)
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            UserControl parent = parentObject as UserControl;
            // Starts at the parent, so passing this control returns its nearest UserControl
            // ancestor rather than itself. The walk returns null once it reaches the root of the
            // visual tree.
            if (parent != null)
            {
                return parent;
            }
            else
            {
                //use recursion to proceed with next level
                return FindParentUserControl(parentObject);
            }
        }
        /// <summary>
        /// this will set tooltip for each slider.
        /// </summary>
        /// <param name="sender"></param>
        private void SetToolTipContent(object sender)
        {
            // Builds the text each time the tooltip opens, so it always shows the current period
            // name and its value text.
            if (sender == Slider1)
                (sender as Slider).ToolTip = string.Concat(txtblkTimePeriod1.Text, ", ", txtblkTimePeriod1Value.Text);

            if (sender == Slider2)
                (sender as Slider).ToolTip = string.Concat(txtblkTimePeriod2.Text, ", ", txtblkTimePeriod2Value.Text);

            if (sender == Slider3)
                (sender as Slider).ToolTip = string.Concat(txtblkTimePeriod3.Text, ", ", txtblkTimePeriod3Value.Text);

            if (sender == Slider4)
                (sender as Slider).ToolTip = string.Concat(txtblkTimePeriod4.Text, ", ", txtblkTimePeriod4Value.Text);
        }

        /// <summary>
        /// Get the device class duration settings list with the start and end times of the slider time periods
        /// </summary>
        /// <returns></returns>
        public List<DeviceClassDurationSettings> GetDeviceClassDurationSettings()
        {
            List<DeviceClassDurationSettings> _deviceClassDurationSettings = new List<DeviceClassDurationSettings>();

            // Each stored record for the current device class is copied field by field. Only
            // StartTime and EndTime of the copy are replaced; a record whose Duration matches none
            // of the names below keeps its stored times.
            foreach (DeviceClassDurationSettings deviceClassDurationSettings in GeneralDeclaration.DurationSettingsForCurrentUser)
            {
                if (deviceClassDurationSettings.DeviceClassId == currentDeviceClassId)
                {
                    DeviceClassDurationSettings _timeDeviceClassDurationSettings = new DeviceClassDurationSettings
                    {
                        DeviceClassDurationSettingID = deviceClassDurationSettings.DeviceClassDurationSettingID,
                        DeviceClassId = deviceClassDurationSettings.DeviceClassId,
                        PatientId = deviceClassDurationSettings.PatientId,
                        Duration = deviceClassDurationSettings.Duration,
                        StartTime = deviceClassDurationSettings.StartTime,
                        EndTime = deviceClassDurationSettings.EndTime,
                        IsDeleted = deviceClassDurationSettings.IsDeleted,
                        CreatedDate = deviceClassDurationSettings.CreatedDate,
                        DeletedDate = deviceClassDurationSettings.DeletedDate,
                        Revision = deviceClassDurationSettings.Revision,
                        UpdatedDate = deviceClassDurationSettings.UpdatedDate
                    };
                    // Duration is compared case-insensitively against both the BP period names and
                    // the glucose block names, so one check serves both device classes.
                    if (_timeDeviceClassDurationSettings.Duration.Equals( TimePeriod.Morning.ToString(), StringComparison.InvariantCultureIgnoreCase) || _timeDeviceClassDurationSettings.Duration.Equals(SettingsGlucoseTimeBlocks.Breakfast.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // new DateTime() is the default date at midnight, so adding a time span
                        // yields that time of day on the default date. Each period ends one minute
                        // before the next one starts. Example: TimePeriod1 06:00 and TimePeriod2
                        // 11:00 give 06:00 to 10:59.
                        _timeDeviceClassDurationSettings.StartTime = new DateTime().Add(timePeriodSlider.TimePeriod1);
                        _timeDeviceClassDurationSettings.EndTime = new DateTime().Add(timePeriodSlider.TimePeriod2.Add(new TimeSpan(0, -1, 0)));
                    }

                    if (_timeDeviceClassDurationSettings.Duration.Equals(TimePeriod.Daytime.ToString(), StringComparison.InvariantCultureIgnoreCase) || _timeDeviceClassDurationSettings.Duration.Equals(SettingsGlucoseTimeBlocks.Lunch.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        _timeDeviceClassDurationSettings.StartTime = new DateTime().Add(timePeriodSlider.TimePeriod2);
                        _timeDeviceClassDurationSettings.EndTime = new DateTime().Add(timePeriodSlider.TimePeriod3.Add(new TimeSpan(0, -1, 0)));
                    }

                    if (_timeDeviceClassDurationSettings.Duration.Equals(TimePeriod.Evening.ToString(), StringComparison.InvariantCultureIgnoreCase) || _timeDeviceClassDurationSettings.Duration.Equals(SettingsGlucoseTimeBlocks.Dinner.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        _timeDeviceClassDurationSettings.StartTime = new DateTime().Add(timePeriodSlider.TimePeriod3);
                        _timeDeviceClassDurationSettings.EndTime = new DateTime().Add(timePeriodSlider.TimePeriod4.Add(new TimeSpan(0, -1, 0)));
                    }

                    // The last period wraps around midnight and ends one minute before
                    // TimePeriod1.
                    if (_timeDeviceClassDurationSettings.Duration.Equals(TimePeriod.Night.ToString(), StringComparison.InvariantCultureIgnoreCase) || _timeDeviceClassDurationSettings.Duration.Equals(SettingsGlucoseTimeBlocks.Bedtime.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        _timeDeviceClassDurationSettings.StartTime = new DateTime().Add(timePeriodSlider.TimePeriod4);
                        // When TimePeriod1 is zero, subtracting a minute would move before the
                        // earliest DateTime and Add would throw, so the end is set to midnight
                        // instead.
                        _timeDeviceClassDurationSettings.EndTime = new DateTime().Add(timePeriodSlider.TimePeriod1 == new TimeSpan(0, 0, 0) ? new TimeSpan(0, 0, 0) : timePeriodSlider.TimePeriod1.Add(new TimeSpan(0, -1, 0)));
                    }
                    _deviceClassDurationSettings.Add(_timeDeviceClassDurationSettings);
                }
            }

            // Returns new objects, so the entries in DurationSettingsForCurrentUser are not
            // changed by this method.
            return _deviceClassDurationSettings;
        }
        #endregion
    }
}
