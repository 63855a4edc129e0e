/*
 * Implements a WPF control for picking a time of day from hour, minute and AM/PM text boxes and
 * increment and decrement buttons found in its template. SelectedTime holds the 24-hour value and
 * is kept between MinTime and MaxTime by coercion. Its setter copies the coerced result into
 * SelectedTimeValue, which folds it to 12-hour form when needed and writes the boxes' text. Key,
 * wheel, click and lost-focus handlers turn edits back into SelectedTime, and selectedTextBox
 * records which box the steppers act on. OnApplyTemplate must run before any part or handler
 * exists. The 24-hour and minute-disable choices are also copied into static fields that every
 * instance shares.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace CustomControlsLib
{
    /// <summary>
    /// Each part is looked up by these names in SetControls and may be absent; every use of a part
    /// checks it for null first.
    /// </summary>
    [TemplatePart(Name = ElementHourTextBox, Type = typeof(TextBox))] 
    [TemplatePart(Name = ElementAMPMTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = ElementDecrementButton, Type = typeof(Button))]
    [TemplatePart(Name = ElementIncrementButton, Type = typeof(Button))]
    [TemplatePart(Name = ElementMinuteTextBox, Type = typeof(TextBox))]

    /// Control to pick a time of day (hours, minutes).
    public class TimePicker : Control
    {
        #region Constructors

        /// Static constructor.

        static TimePicker()
        {
            // These statics belong to the type, not to an instance, so the Is24Hours or
            // DisableMinute setter of any one picker changes what SetMaxTime, IsValidTime and
            // MaxValidTime return for all of them.
            Is24HoursTimeFormat = false;
            StaticDisableMinute = false;

            // register dependency properties
            DisableMinuteProperty = DependencyProperty.Register(
                "DisableMinute",
                typeof(bool), 
                typeof(TimePicker));

            // Registered under the name "Is24Hours" with no metadata, so its default is false and
            // the AM/PM box is shown unless the property is set.
            Is24HoursTimeFormatProperty = DependencyProperty.Register(
                "Is24Hours",
                typeof(Boolean),
                typeof(TimePicker));

            // The default is read from SetMaxTime once, here, while StaticDisableMinute is false,
            // so it is 23:59:59; IsValidTime rejects values outside 00:00 to SetMaxTime, and
            // SetValue then throws ArgumentException.
            MaxTimeProperty = DependencyProperty.Register(
                "MaxTime",
                typeof(TimeSpan),
                typeof(TimePicker),
                new FrameworkPropertyMetadata(
                    SetMaxTime,
                    OnMaxTimeChanged,
                    CoerceMaxTime),
                IsValidTime);

            // MinTime has no coerce callback of its own; a change instead re-coerces MaxTime and
            // SelectedTime through OnMinTimeChanged.
            MinTimeProperty = DependencyProperty.Register(
                "MinTime",
                typeof(TimeSpan),
                typeof(TimePicker),
                new FrameworkPropertyMetadata(
                    SetMinTime,
                    OnMinTimeChanged),
                IsValidTime);

            // SelectedTime has no validate callback, so any TimeSpan is accepted and then clamped
            // by CoerceSelectedTime into MinTime..MaxTime; it starts at MinValidTime, zero.
            SelectedTimeProperty = DependencyProperty.Register(
                "SelectedTime",
                typeof(TimeSpan),
                typeof(TimePicker),
                new FrameworkPropertyMetadata(
                    MinValidTime,
                    OnSelectedTimeChanged,
                    CoerceSelectedTime));

            // Holds the displayed form of SelectedTime, with 12 hours taken off for PM in 12-hour
            // mode; it is written only by the SelectedTime setter and read back when a typed value
            // must be restored.
            SelectedTimeValueProperty = DependencyProperty.Register("SelectedTimeValue", typeof(TimeSpan), typeof(TimePicker));

            // register events
            SelectedTimeChangedEvent = EventManager.RegisterRoutedEvent(
                "SelectedTimeChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<TimeSpan>),
                typeof(TimePicker));

            // override default style
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(TimePicker),
                new FrameworkPropertyMetadata(typeof(TimePicker)));
        }

        /// <summary>
        /// Arrow keys toggle AM/PM and move SelectedTime by 12 hours, P and A force one half, and
        /// every other key is marked handled so it never reaches the box.
        /// </summary>
        private void ampmTextBox_PreviewKeyDown(object sender, KeyEventArgs e) 
        {
                // Arrow keys are left unhandled, so after the toggle the box still receives them.
                if ((e.Key == Key.Up) ||
                    (e.Key == Key.Down) ||
                    (e.Key == Key.Left) ||
                    (e.Key == Key.Right))
                {
                    if (ampmTextBox.Text.Equals("AM"))
                    {
                        // For example 09:15 becomes 21:15; the SelectedTime setter already writes
                        // "PM" through SelectedTimeValue, and a sum above MaxTime is clamped, such
                        // as 11:30 becoming 23:00 when MaxTime is 23:00.
                        SelectedTime = SelectedTime.Add(new TimeSpan(12, 0, 0));
                        ampmTextBox.Text = "PM";
                    }
                    else if (ampmTextBox.Text.Equals("PM"))
                    {
                        // For example 14:00 becomes 02:00; a negative result is raised to MinTime
                        // by CoerceSelectedTime.
                        SelectedTime = SelectedTime.Add(new TimeSpan(-12, 0, 0));
                         ampmTextBox.Text = "AM";
                    }
                }
                else
                {
                    if(e.Key == Key.P)
                    {
                        // Adding only when the hour is below 12 means repeated P presses leave an
                        // afternoon time unchanged; the A branch mirrors this for the morning.
                        if (SelectedTime.Hours < 12)
                            SelectedTime = SelectedTime.Add(new TimeSpan(12, 0, 0));
                        ampmTextBox.Text = string.Empty; 
                        ampmTextBox.Text = "PM"; 
                    }
                    else if (e.Key == Key.A)
                    {
                        if (SelectedTime.Hours >= 12)
                            SelectedTime = SelectedTime.Add(new TimeSpan(-12, 0, 0));
                        ampmTextBox.Text = string.Empty;
                        ampmTextBox.Text = "AM";
                    }
                    else
                    {
                        // stop any other key input
                        e.Handled = true;
                    }
                }
            
        }
        /// <summary>
        /// The wheel only acts on the focused box, and either direction toggles the half, unlike
        /// the hour and minute boxes where direction picks the step sign.
        /// </summary>
        private void ampmTextBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if ((sender as TextBox).IsFocused == true)
            {
                // The old text is captured first because the SelectedTime setter rewrites the box
                // before the toggle below runs; text other than "AM" or "PM" leaves the time alone
                // and is replaced by "AM".
                string ampm = ampmTextBox.Text;
                if (ampm == "AM")
                {
                    SelectedTime = SelectedTime.Add(new TimeSpan(12, 0, 0));
                }
                else if (ampm == "PM")
                {
                    SelectedTime = SelectedTime.Add(new TimeSpan(-12, 0, 0));
                }

                // toggle AM/PM
                ampmTextBox.Text = (ampm == "AM") ? "PM" : "AM";
            }
        }

        /// <summary>
        /// Shared by the hour and minute boxes, it tidies the text that lost focus, rebuilds
        /// SelectedTime from both boxes and the AM/PM choice, and resets all three styles.
        /// </summary>
        private void hourTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            int parsedValue;
            // Non-numeric text is put back to the last displayed hour or minute, padded to two
            // digits, before the box-specific checks below run Convert.ToInt32 on it.
            if (!(sender as TextBox).Text.Trim().Equals(string.Empty) && !int.TryParse((sender as TextBox).Text, out parsedValue))
            {
                (sender as TextBox).Text = ((sender == hourTextBox) ? SelectedTimeValue.Hours : SelectedTimeValue.Minutes).ToString().PadLeft(2, '0');
            }
            // Single digits are padded, so "7" becomes "07"; clearing _hasfocus1 lets the next
            // click on the hour box select all its text again.
            if ((sender as TextBox).Name.Equals(hourTextBox.Name))
            {
                if ((sender as TextBox).Text.Trim().Equals(string.Empty))
                {
                    hourTextBox.Text = "00"; 
                }
                else
                {
                    (sender as TextBox).Text =(Convert.ToInt32((sender as TextBox).Text) < 10) ? (sender as TextBox).Text.PadLeft(2, '0') 
                                                                                               : (sender as TextBox).Text;
                }
                _hasfocus1 = false;
            }

            // Minutes above 59 are cut to "59", so "75" becomes "59", while hours get no such cap
            // and rely on coercion of SelectedTime instead.
            if ((sender as TextBox).Name.Equals(minuteTextBox.Name))
            {
                if ((sender as TextBox).Text.Trim().Equals(string.Empty))
                {
                    minuteTextBox.Text = "00";
                }
                else if (Convert.ToInt32((sender as TextBox).Text) > 59)
                {
                    minuteTextBox.Text = "59";

                }
                else
                {
                    (sender as TextBox).Text = (Convert.ToInt32((sender as TextBox).Text) < 10) ? (sender as TextBox).Text.PadLeft(2, '0')
                                                                                               : (sender as TextBox).Text;
                }
                _hasfocus = false;
            }

            // In 12-hour mode the hour box shows 00 to 11, so PM adds 12; for example "03", "45"
            // with PM gives 15:45:00, and "00" with PM gives 12:00. Seconds are always set to
            // zero.
            if (ampmTextBox.Visibility == Visibility.Visible)
            {
                if (ampmTextBox.Text == "AM") 
                {
                    SelectedTime = new TimeSpan(Convert.ToInt32(hourTextBox.Text), Convert.ToInt32(minuteTextBox.Text), 0);
                }
                else
                {
                    // An hour typed as high as "99" can pass MaxLength 2, so the sum may pass 24
                    // hours; for example "15" with PM gives 27:00, which coercion cuts to MaxTime.
                    SelectedTime = new TimeSpan(Convert.ToInt32(hourTextBox.Text) + 12, Convert.ToInt32(minuteTextBox.Text), 0);
                }
            }
            else
            {
                SelectedTime = new TimeSpan(Convert.ToInt32(hourTextBox.Text), Convert.ToInt32(minuteTextBox.Text), 0);
            }
            
            // Each style comes from the application's resources and is null when the key is
            // missing.
            hourTextBox.Style = Application.Current.Resources["DatePickerTextBox"] as Style;
            minuteTextBox.Style = Application.Current.Resources["DatePickerTextBox"] as Style;
            ampmTextBox.Style = Application.Current.Resources["DatePickerTextBox"] as Style;
            // Keeping the box that just lost focus as selectedTextBox lets the increment and
            // decrement buttons, clicked next, act on it.
            selectedTextBox = sender as TextBox;
        }

        /// <summary>
        /// Shared by the hour and minute boxes; the step goes to whichever box selectedTextBox
        /// names, which the focus handlers set to the box being typed in.
        /// </summary>
        private void hourTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up) // increment - Key.Up
            {
                IncrementDecrementTime(1);
            }
            else if (e.Key == Key.Down) // decrement - Key.Down
            {
                IncrementDecrementTime(-1);
            }
        }
        private void hourTextBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if ((sender as TextBox).IsFocused == true)
            {
                // A zero delta counts as an increment.
                if (e.Delta >= 0) // IncrementEvent (scroll up) - MouseWheel
                {
                    IncrementDecrementTime(1);
                }
                else if (e.Delta < 0) // DecementEvent (scroll down) - MouseWheel
                {
                    IncrementDecrementTime(-1);
                }
            }
        }

        /// <summary>
        /// Blocks typed text that is not numeric; since e.Handled is overwritten on each pass, only
        /// the last character of the composition decides.
        /// </summary>
        private void hourTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                e.Handled = !Char.IsNumber(c);
            }
        }
        
        /// Callend when the left mouse button is down.
        private void HourTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The first click after the box lost focus selects all its text, focuses it and marks
            // the click handled so the TextBox does not move the caret and drop the selection;
            // later clicks pass through for normal caret placement.
            selectedTextBox = sender as TextBox;

            // focus if needed
            if (!_hasfocus1)
            {
                selectedTextBox.SelectAll();
                Keyboard.Focus(selectedTextBox);
                _hasfocus1 = true;
                e.Handled = true;
            }

            selectedTextBox.Style = Application.Current.Resources["DatePickerSelectedTextBox"] as Style;
        }

        /// Calls when the left mouse button is down.
        private void minuteTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same as the hour handler but tracks the minute box with _hasfocus, which
            // hourTextBox_LostFocus clears.
            selectedTextBox = sender as TextBox;

            // focus if needed
            if (!_hasfocus)
            {
                selectedTextBox.SelectAll();
                Keyboard.Focus(selectedTextBox);
                _hasfocus = true;
                e.Handled = true;
            }

            selectedTextBox.Style = Application.Current.Resources["DatePickerSelectedTextBox"] as Style;
        }

        /// Caled to coerce MaxTime.
        private static object CoerceMaxTime(DependencyObject d, object value)
        {
            // Keeps MaxTime from going below MinTime; for example with MinTime 08:00, setting
            // MaxTime to 06:00 yields 08:00.
            TimePicker tp = (TimePicker)d;
            TimeSpan minTime = tp.MinTime;

            if ((TimeSpan)value < minTime)
                return minTime;
            return value;
        }

        /// Calls to coerce SelectedTime.
        private static object CoerceSelectedTime(DependencyObject d, object value)
        {
            // MinTime is checked first, so a value below it never reaches the MaxTime test; for
            // example with bounds 08:00 and 18:00, 20:15 becomes 18:00 and 07:00 becomes 08:00.
            TimePicker tp = (TimePicker)d;
            TimeSpan minTime = tp.MinTime;

            if ((TimeSpan)value < minTime)
                return minTime;

            TimeSpan maxTime = tp.MaxTime;

            if ((TimeSpan)value > maxTime)
                return maxTime;

            return value;
        }

        /// Calls when the decrement button is clicked.
        private void DecrementTime(object sender, RoutedEventArgs e)
        {
            IncrementDecrementTime(-1);
        }

        /// Increment/Decrement highlighted clock part by step.
        private void IncrementDecrementTime(int step)
        {
            // With no box chosen yet, the buttons and keys step the hour.
            if (selectedTextBox == null)
                selectedTextBox = hourTextBox;
            if (selectedTextBox == hourTextBox)
            {
                // When already in the top hour, a step up jumps straight to MaxTime; for example
                // with MaxTime 23:59:59, 23:10 becomes 23:59:59 instead of 24:10. The step down
                // mirrors this with MinTime.
                if(SelectedTime.Hours == MaxTime.Hours && step == 1)
                {
                    SelectedTime = MaxTime ;
                }
                else if (SelectedTime.Hours == MinTime.Hours && step == -1)
                {
                    SelectedTime = MinTime;
                }
                else
                {
                    // Other sums are left to CoerceSelectedTime to clamp.
                    SelectedTime = SelectedTime.Add(new TimeSpan(step, 0, 0)); 
                }
            }
            if (selectedTextBox == minuteTextBox)
            {
                // Minute steps only stop at an exact bound; otherwise the added minute is clamped
                // by coercion.
                if (SelectedTime == MaxTime && step == 1)
                {
                    SelectedTime = MaxTime;
                }
                else if (SelectedTime == MinTime && step == -1)
                {
                    SelectedTime = MinTime;
                }
                else
                {
                    SelectedTime = SelectedTime.Add(new TimeSpan(0, step, 0));
                }
            }
            if (selectedTextBox == ampmTextBox)
            {
                // The text is set before SelectedTime changes, and the SelectedTime setter then
                // writes the same half again from the new value.
                if (ampmTextBox.Text.Equals("AM"))
                {
                    ampmTextBox.Text = "PM";
                    SelectedTime = SelectedTime.Add(new TimeSpan(12, 0, 0)); 
                }
                else if (ampmTextBox.Text.Equals("PM"))
                {
                    ampmTextBox.Text = "AM";
                    SelectedTime = SelectedTime.Add(new TimeSpan(-12, 0, 0));
                }
            }
        }

        private void IncrementTime(object sender, RoutedEventArgs e)
        {
            // increment - button press
            IncrementDecrementTime(1);
        }
        /// <summary>
        /// Bounds come from the static SetMinTime and SetMaxTime, so whether 23:30 is valid for
        /// MaxTime or MinTime depends on the last DisableMinute value set on any picker.
        /// </summary>
        private static bool IsValidTime(object value)
        {
            TimeSpan i = (TimeSpan)value;

            return SetMinTime <= i && i <= SetMaxTime;
        }

        /// <summary>
        /// Parts are fetched again each time a template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            SetControls();
        }

        /// <summary>
        /// Public and also run by the Is24Hours and DisableMinute setters; before a template is
        /// applied GetTemplateChild returns null, so every part is null-checked.
        /// </summary>
        public void SetControls()
        {
            // hours
            hourTextBox = GetTemplateChild(ElementHourTextBox) as TextBox;
            if (hourTextBox != null)
            {
                hourTextBox.IsReadOnly = false;
                hourTextBox.MaxLength = 2;
            }

            // minutes
            minuteTextBox = GetTemplateChild(ElementMinuteTextBox) as TextBox;
            if (minuteTextBox != null)
            {

                // A disabled minute box is forced to "00"; otherwise it is made writable. Both
                // cases limit it to two characters.
                if (DisableMinute)
                {
                    minuteTextBox.IsEnabled = false;
                    minuteTextBox.Text = "00";

                }
                else
                    minuteTextBox.IsReadOnly = false;
                 minuteTextBox.MaxLength = 2;
            }

            // AM/PM
            ampmTextBox = GetTemplateChild(ElementAMPMTextBox) as TextBox;
            if (ampmTextBox != null)
            {
                // The AM/PM box is collapsed in 24-hour mode; hourTextBox_LostFocus checks this
                // visibility to decide whether to add 12 hours.
                if (Is24Hours == true)
                    ampmTextBox.Visibility = Visibility.Collapsed;
                else if (Is24Hours == false )
                {
                    ampmTextBox.Visibility =  Visibility.Visible ;
                    ampmTextBox.IsReadOnly = false;
                    ampmTextBox.MaxLength = 2;
                }
            }

            // increment button
            incrementButton = GetTemplateChild(ElementIncrementButton) as Button;

            // decrement button
            decrementButton = GetTemplateChild(ElementDecrementButton) as Button;

            // Runs after every part is fetched, so handlers go onto whatever parts exist at this
            // point.
            SetControlEvents();
          
        }

        /// Called when the max time changed.
        protected virtual void OnMaxTimeChanged(TimeSpan oldMaxTime, TimeSpan newMaxTime)
        {
        }

        /// Called when the max time changed.
        private static void OnMaxTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-coercing SelectedTime pulls it inside a lowered maximum; for example MaxTime
            // dropping to 23:00 moves 23:30 to 23:00.
            TimePicker tp = (TimePicker)d;
            // revalidate
            tp.CoerceValue(SelectedTimeProperty);
            tp.OnMaxTimeChanged((TimeSpan)e.OldValue, (TimeSpan)e.NewValue);
        }

        /// Called when the minimum time changed.
        protected virtual void OnMinTimeChanged(TimeSpan oldMinTime, TimeSpan newMinTime)
        {
        }

        /// Called when the minimum time changed.
        private static void OnMinTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // MaxTime is re-coerced before SelectedTime, so SelectedTime is clamped against a
            // maximum already raised to the new minimum.
            TimePicker tp = (TimePicker)d;
            // revalidate
            tp.CoerceValue(MaxTimeProperty);
            tp.CoerceValue(SelectedTimeProperty);
            tp.OnMinTimeChanged((TimeSpan)e.OldValue, (TimeSpan)e.NewValue);
        }

        /// Called when the selected time changed.
        protected virtual void OnSelectedTimeChanged(TimeSpan oldSelectedTime, TimeSpan newSelectedTime)
        {
            // Raised only when the effective value changes, so a set that coerces to the current
            // value raises nothing; the event bubbles up from the picker.
            RoutedPropertyChangedEventArgs<TimeSpan> e = new RoutedPropertyChangedEventArgs<TimeSpan>(oldSelectedTime, newSelectedTime);
            e.RoutedEvent = SelectedTimeChangedEvent;
            RaiseEvent(e);
        }

        /// Called when the selected time changed.
        private static void OnSelectedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // call OnSelectedTimeChanged
            ((TimePicker)d).OnSelectedTimeChanged((TimeSpan)e.OldValue, (TimeSpan)e.NewValue);
        }

        /// Calls when the text box got the keyboard focus.
        private void SelectTextBox(object sender, RoutedEventArgs e)
        {
            // new highlighted text box
            selectedTextBox = sender as TextBox;
            // Selecting all lets the next typed digits replace the whole value.
            selectedTextBox.SelectAll();
            selectedTextBox.Style = Application.Current.Resources["DatePickerSelectedTextBox"] as Style;
        }

        public void SetControlEvents()
        {
            // Handlers are attached only on the first call, which keeps the repeated SetControls
            // calls from the Is24Hours and DisableMinute setters from adding duplicates. The flag
            // stays clear while no part was found, so a later call can still attach them.
            if (AllEventsRegistered == false)
            {
                // Set before attaching, from whether any part was found.
                AllEventsRegistered = hourTextBox != null || minuteTextBox != null || ampmTextBox != null || incrementButton != null || decrementButton != null;
                if (hourTextBox != null)
                {
                    hourTextBox.GotKeyboardFocus += SelectTextBox;
                    hourTextBox.PreviewMouseLeftButtonDown += HourTextBox_PreviewMouseLeftButtonDown;
                    hourTextBox.LostFocus += hourTextBox_LostFocus;
                    hourTextBox.PreviewTextInput += hourTextBox_PreviewTextInput;
                    hourTextBox.PreviewKeyDown += hourTextBox_PreviewKeyDown;
                    hourTextBox.PreviewMouseWheel += hourTextBox_PreviewMouseWheel;
                
                }
                if (minuteTextBox != null)
                {
                    minuteTextBox.GotKeyboardFocus += SelectTextBox;
                    minuteTextBox.PreviewMouseLeftButtonDown += minuteTextBox_PreviewMouseLeftButtonDown;
                    // The minute box reuses the hour box handlers, which tell the two apart by
                    // sender or selectedTextBox.
                    minuteTextBox.LostFocus += hourTextBox_LostFocus;
                    minuteTextBox.PreviewTextInput += hourTextBox_PreviewTextInput;
                    minuteTextBox.PreviewKeyDown += hourTextBox_PreviewKeyDown;
                    minuteTextBox.PreviewMouseWheel += hourTextBox_PreviewMouseWheel;
                }

                if (ampmTextBox != null)
                {
                    // The AM/PM box uses GotFocus, not GotKeyboardFocus, and has no text-input or
                    // lost-focus handler, so its text changes only through the key and wheel
                    // handlers and the SelectedTimeValue setter.
                    ampmTextBox.GotFocus += SelectTextBox;
                    ampmTextBox.PreviewKeyDown += ampmTextBox_PreviewKeyDown;
                    ampmTextBox.PreviewMouseWheel += ampmTextBox_PreviewMouseWheel;
                }

                if (incrementButton != null)
                    incrementButton.Click += IncrementTime;
                if (decrementButton != null)
                    decrementButton.Click += DecrementTime;
               
            }

        }


        #endregion Constructors

        #region Properties

        /// Gets/sets the maximum time.
        /// This is a dependency property.
        ///
        public TimeSpan MaxTime
        {
            // Values outside 00:00 to SetMaxTime throw in SetValue; values below MinTime are
            // raised by CoerceMaxTime.
            get { return (TimeSpan)GetValue(MaxTimeProperty); }
            set { SetValue(MaxTimeProperty, value); }
        }
        /// <summary>
        /// Its Hours mark the last AM hour: 11 in
        /// 12-hour mode, 23 in 24-hour mode.
        /// </summary>
        public static TimeSpan MaxValidTime  
        {
            get {
                    // Both static flags decide the result: 23:00 or 23:59:59 in 24-hour mode and
                    // 11:00 or 11:59:59 otherwise, with the longer time when StaticDisableMinute
                    // is true.
                    if (Is24HoursTimeFormat == true)
                    {
                        if (StaticDisableMinute == false)
                            return new TimeSpan(23, 0, 0);
                        else 
                            return new TimeSpan(23, 59, 59);
                    }
                    else
                    {
                        if(StaticDisableMinute ==  false)
                            return (new TimeSpan(11, 0, 0));
                        else
                            return (new TimeSpan(11, 59, 59));

                    }
                  
                }
            // The value follows the time format, so a set keeps nothing.
            set { }
        }

        /// Gets/sets the minimum time.
        /// This is a dependency property.

        public TimeSpan MinTime
        {
            // Values outside 00:00 to SetMaxTime throw in SetValue.
            get { return (TimeSpan)GetValue(MinTimeProperty); }
            set { SetValue(MinTimeProperty, value); }
        }
        /// <summary>
        /// Used as the default of SelectedTime; always zero.
        /// </summary>
        public static TimeSpan MinValidTime
        {
            get {return new TimeSpan(0, 0, 0);}
            set { }
        }

        /// Gets/sets the selected time.
        /// This is a dependency property.

        public TimeSpan SelectedTime
        {
            get { return (TimeSpan)GetValue(SelectedTimeProperty); }
            // The getter is read after SetValue so the coerced value is copied; for example
            // setting 25:00 with MaxTime 23:59:59 shows 23:59:59.
            set { SetValue(SelectedTimeProperty, value); SelectedTimeValue = SelectedTime; }
        }

        public TimeSpan SelectedTimeValue
        {
            get { return (TimeSpan)GetValue(SelectedTimeValueProperty); }
            set
            {
                // In 24-hour mode the value is stored unchanged, so 14:30 shows "14" and "30" and
                // the AM/PM text is left as it was.
                if (Is24Hours == false)
                {
                    // In 12-hour mode 12:00 to 23:59 fold to PM with
                    // 12 hours taken off. For example 14:30 shows "02" and "30" with PM, and 12:05
                    // shows "00" and "05".
                    if (value.Hours >= 12)
                    {
                        if (ampmTextBox != null)
                        {
                            ampmTextBox.Text = "PM";
                        }
                        value = value.Add(new TimeSpan(-12, 0, 0));
                    }
                    else
                    {
                        if (ampmTextBox != null)
                        {
                            ampmTextBox.Text = "AM";
                        }
                    }
                }
                // The folded value is stored and then read back to write both boxes padded to two
                // digits.
                SetValue(SelectedTimeValueProperty, value);
                if (hourTextBox != null)
                    hourTextBox.Text = SelectedTimeValue.Hours.ToString().PadLeft(2, '0');
                if (minuteTextBox != null)
                    minuteTextBox.Text = SelectedTimeValue.Minutes.ToString().PadLeft(2, '0');
            }
        }

        /// <summary>
        /// Gives the default of MaxTime and the upper bound used by IsValidTime: 23:00 when minutes
        /// are disabled, otherwise 23:59:59.
        /// </summary>
        public static TimeSpan SetMaxTime
        {
            get 
            {
                if (StaticDisableMinute == true)
                    return new TimeSpan(23, 0, 0);
                else
                    return new TimeSpan(23, 59, 59);
            }
            set
            {
                SetMaxTime = value;

            }
        }

        /// <summary>
        /// Lower bound used by IsValidTime; always zero.
        /// </summary>
        public static TimeSpan SetMinTime
        {
            get { return new TimeSpan(0, 0, 0); }
            set { SetMinTime = value; }
        }
        /// <summary>
        /// Setting it updates the static flag for every picker and re-runs SetControls to show or
        /// collapse the AM/PM box.
        /// </summary>
        public bool Is24Hours
        {
            get { return (bool)GetValue(Is24HoursTimeFormatProperty); }
            set 
            { 
                // The AM/PM text already in the box is not rewritten here; it changes on the next
                // SelectedTime set.
                SetValue(Is24HoursTimeFormatProperty, value);
                Is24HoursTimeFormat = value;
                SetControls();
            }
        }
        /// <summary>
        /// Setting it changes the static flag, moves MaxTime to 23:00 or 23:59:59, which re-coerces
        /// SelectedTime, and re-runs SetControls.
        /// </summary>
        public bool DisableMinute
        {
            get { return (bool)GetValue(DisableMinuteProperty); }
            set 
            { 
                SetValue(DisableMinuteProperty, value);
                // The static flag must change before MaxTime is set, because IsValidTime checks
                // against SetMaxTime; with the flag still true, 23:59:59 would exceed 23:00 and
                // SetValue would throw.
                StaticDisableMinute = value;
                if (value == true)
                    MaxTime = new TimeSpan(23, 0, 0);
                else
                    MaxTime = new TimeSpan(23, 59, 59);
                SetControls(); 
            }
        }
        #endregion Properties

        #region Events

        /// Occurs when the SelectedTime property changed.
        public event RoutedPropertyChangedEventHandler<TimeSpan> SelectedTimeChanged
        {
            // Handlers are stored through the routed-event system, so they also receive the event
            // when it bubbles from this picker.
            add { AddHandler(SelectedTimeChangedEvent, value); }
            remove { RemoveHandler(SelectedTimeChangedEvent, value); }
        }

        #endregion Events

        #region Fields

        // names of elements from resources

        /// <summary> AMPMTextBox. </summary>
        private const string ElementAMPMTextBox = "PART_AMPM";
        /// <summary> DecrementButton. </summary>
        private const string ElementDecrementButton = "PART_DecrementButton";
        /// <summary> HourTextBox. </summary>
        private const string ElementHourTextBox = "PART_HourTextBox";
        /// <summary> IncrementButton. </summary>
        private const string ElementIncrementButton = "PART_IncrementButton";
        /// <summary> MinuteTextBox. </summary>
        private const string ElementMinuteTextBox = "PART_MinuteTextBox";

        // template controls
        public Boolean AllEventsRegistered = false ;
        /// <summary> HourTextBox. </summary>
        private TextBox hourTextBox;
        /// <summary> AMPMTextBox. </summary>
        private TextBox ampmTextBox;
        /// <summary> MinuteTextBox. </summary>
        private TextBox minuteTextBox;
        /// <summary> Selected text box. </summary>
        private TextBox selectedTextBox;
        /// <summary> DecrementButton. </summary>
        private Button decrementButton;
        /// <summary> IncrementButton. </summary>
        private Button incrementButton;

        /// <summary>
        /// Written by the instance setters of Is24Hours and DisableMinute and read by the static
        /// time properties, so they hold the last value set on any picker.
        /// </summary>
        public static bool Is24HoursTimeFormat;
        public static bool StaticDisableMinute;
        /// <summary>Has Focus. </summary>
        public Boolean _hasfocus = false;
        /// <summary>
        /// Tracks the hour box as _hasfocus does the minute box: set by the first click and cleared
        /// by lost focus, so only that first click selects all.
        /// </summary>
        public Boolean _hasfocus1 = false;

        #endregion Fields

        #region Dependency properties

        /// <summary> DependencyProperty DisableMinute. </summary>
        public static DependencyProperty DisableMinuteProperty;
        /// Is24Hours dependency property.
        public static DependencyProperty Is24HoursTimeFormatProperty;
        /// MaxTime dependency property.
        public static DependencyProperty MaxTimeProperty;
        /// MinTime dependency property.
        public static DependencyProperty MinTimeProperty;
        /// SelectedTime dependency property.
        public static DependencyProperty SelectedTimeProperty;

        /// <summary>DependecyProperty for SelectedTimeValue. </summary>
        public static DependencyProperty SelectedTimeValueProperty;
        #endregion Dependency properties

        #region Routed events

        /// <summary> SelectedTimeChanged routed event. </summary>
        public static RoutedEvent SelectedTimeChangedEvent;

        #endregion Routed events
    }
}
