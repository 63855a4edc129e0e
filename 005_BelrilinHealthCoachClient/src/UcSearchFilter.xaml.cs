/*
 * A WPF user control offers week, month, year and custom-date filters plus time-slot filters. It
 * records the chosen criteria and date range in static fields of GeneralDeclaration, then asks the
 * nearest enclosing UserControl to reload. On load, DoPageLoad finds that parent through the
 * visual tree, highlights the button matching GeneralDeclaration.dateSearchCriteria, and shows the
 * glucose or blood pressure slot panel depending on the device class and the host. Every filter
 * action ends in SearchDataForParentControl, which calls the parent's FillData and
 * DisableLoadControls by reflection when they exist.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belrilin.HealthCoach.Core;
using System.Windows.Interop;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;


namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for UcSearchFilter.xaml
    /// </summary>
    public partial class ucSearchFilter : UserControl
    {
        /// <summary>
        /// Holds the latest custom-date dialog; a new one is created on each click of the date
        /// button, and its isDateSelected flag decides whether a search follows.
        /// </summary>
        chDateSelecter dateSelector;

        /// <summary>
        /// Nearest UserControl ancestor that receives FillData calls; DoPageLoad sets it, and
        /// SearchDataForParentControl fills it lazily if it is still null.
        /// </summary>
        UserControl parentUserControl;
        public ucSearchFilter()
        {
            InitializeComponent();
            // Setup waits for Loaded because the parent user control can only be found once this
            // control sits in the visual tree.
            this.Loaded += new RoutedEventHandler(ucSearchFilter_Loaded);
        }

        void ucSearchFilter_Loaded(object sender, RoutedEventArgs e)
        {
            DoPageLoad();
        }
        private void btnWeekFilter_Click(object sender, RoutedEventArgs e)
        {
            // Week, month and year share one sequence: record the criteria, restyle the buttons,
            // let HelperMethods.SetDates update shared state, then derive the range from the
            // current time.
            GeneralDeclaration.currentDateSearchCriteria = DateSearchCriteria.Week;
            ResetButtonStyle();
            SetButtonStyle(btnWeekFilter);
            HelperMethods.SetDates(DateSearchCriteria.Week, DateTime.Now, null);
            // ToDate is stamped before FromDate is derived from it, so the range ends at the
            // moment of the click and reaches back by GeneralDeclaration.iDays as it stands after
            // SetDates.
            GeneralDeclaration.ToDate = DateTime.Now;
            GeneralDeclaration.FromDate = HelperMethods.GetFromDate( GeneralDeclaration.iDays, GeneralDeclaration.ToDate);
            SearchDataForParentControl();

        }

        private void btnMonthFilter_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as the week filter, with Month as the criteria.
            GeneralDeclaration.currentDateSearchCriteria = DateSearchCriteria.Month;
            ResetButtonStyle();
            SetButtonStyle(btnMonthFilter);
            HelperMethods.SetDates(DateSearchCriteria.Month, DateTime.Now, null);
            GeneralDeclaration.ToDate = DateTime.Now;
            GeneralDeclaration.FromDate = HelperMethods.GetFromDate(GeneralDeclaration.iDays, GeneralDeclaration.ToDate);
            SearchDataForParentControl();
        }

        /// <summary>
        /// Unlike the other filter handlers this one is public, so code holding a reference to the
        /// control can run the year filter directly.
        /// </summary>
        public void btnYearFilter_Click(object sender, RoutedEventArgs e)
        {
            GeneralDeclaration.currentDateSearchCriteria = DateSearchCriteria.Year;
            ResetButtonStyle();
            SetButtonStyle(btnYearFilter);
            HelperMethods.SetDates(DateSearchCriteria.Year, DateTime.Now, null);
            GeneralDeclaration.ToDate = DateTime.Now;
            GeneralDeclaration.FromDate = HelperMethods.GetFromDate(GeneralDeclaration.iDays, GeneralDeclaration.ToDate);
            SearchDataForParentControl();
        }

        private void btnDateFilter_Click(object sender, RoutedEventArgs e)
        {

            // The criteria is set to SelectDate before the dialog opens, so it stays SelectDate
            // even if no date is chosen; in that case the highlight and the shown data are left as
            // they were.
            GeneralDeclaration.currentDateSearchCriteria = DateSearchCriteria.SelectDate;
            dateSelector = new chDateSelecter();
            // ShowDialog blocks until the dialog closes; this handler sets no FromDate or ToDate
            // itself, so the search passes whatever GeneralDeclaration holds afterwards.
            dateSelector.ShowDialog();
            if (dateSelector.isDateSelected)
            {
                ResetButtonStyle();
                SetButtonStyle(btnDateFilter);
                SearchDataForParentControl();
            }

        }

        private void btnTimeSlot_Click(object sender, RoutedEventArgs e)
        {
            // The time selector reports through its OnSearch event rather than a return value; the
            // handler is attached before the modal dialog opens so searches made inside it reach
            // this control.
            chTimeSelector timeSelector = new chTimeSelector();
            timeSelector.OnSearch += new RoutedEventHandler(chTimeSelector_OnSearch);
            timeSelector.ShowDialog();
        }
        /// <summary>
        /// Shared by the four blood pressure checkboxes: the slot list is rebuilt from scratch from
        /// the checkbox states, so it matches the UI and holds no duplicates; with none checked the
        /// list is empty and a search still runs.
        /// </summary>
        private void chkTimePeriod_Click(object sender, RoutedEventArgs e)
        {
            GeneralDeclaration.bloodPresureSearchTimeSlots.Clear();
            // IsChecked is a nullable bool, so comparing with true treats the indeterminate null
            // state as unchecked.
            if (chkMorning.IsChecked==true) GeneralDeclaration.bloodPresureSearchTimeSlots.Add(TimePeriod.Morning);
            if (chkDayTime.IsChecked == true) GeneralDeclaration.bloodPresureSearchTimeSlots.Add(TimePeriod.Daytime);
            if (chkEvening.IsChecked == true) GeneralDeclaration.bloodPresureSearchTimeSlots.Add(TimePeriod.Evening);
            if (chkNight.IsChecked == true) GeneralDeclaration.bloodPresureSearchTimeSlots.Add(TimePeriod.Night);
            SearchDataForParentControl();
        }

        /// <summary>
        /// After a search from the time selector, the glucose tooltip is rebuilt so it lists the
        /// slots now selected.
        /// </summary>
        private void chTimeSelector_OnSearch(object sender, RoutedEventArgs e)
        {
            SearchDataForParentControl();
            SetToolTipForTimeSlot();
        }

        public void DoPageLoad()
        {
            // The parent is looked up again on every call rather than reusing an earlier value.
            parentUserControl = FindParentUserControl(this);
            SetDefaultButtonStyle(GeneralDeclaration.dateSearchCriteria);
            // The glucose slot panel is shown only when glucose is the selected device class and
            // the host is not App.glucoseData; the blood pressure panel below follows the same
            // rule against App.data.
            if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.Glucose && parentUserControl != App.glucoseData)
            {
                bdrGlucoseTimeSlots.Visibility = Visibility.Visible;
                SetToolTipForTimeSlot();
            }
            else { bdrGlucoseTimeSlots.Visibility = Visibility.Collapsed; }

            if (GeneralDeclaration.CurrentSelectedDeviceClassName == DeviceClassName.BloodPressure && parentUserControl != App.data)
            {
                bdrBloodPresureTimeBlocks.Visibility = Visibility.Visible;
                // Checkboxes are set from the shared slot list before their tooltips, so a
                // reloaded control shows the choices made earlier.
                FillAllCheckbox();
                SetCheckBoxToolTip();
            }
            else { bdrBloodPresureTimeBlocks.Visibility = Visibility.Collapsed; }
        }

        /// <summary>
        /// Compares the criteria string with each enum member's name, so "Month" highlights
        /// btnMonthFilter; a string matching none leaves all four buttons in the normal style after
        /// the reset.
        /// </summary>
        private void SetDefaultButtonStyle(string dateSearchCriteria)
        {
            ResetButtonStyle();
            if (dateSearchCriteria.ToString() == DateSearchCriteria.Week.ToString())
            {
                SetButtonStyle(btnWeekFilter);
            }
            else if (dateSearchCriteria.ToString() == DateSearchCriteria.Month.ToString())
            {
                SetButtonStyle(btnMonthFilter);
            }
            else if (dateSearchCriteria.ToString() == DateSearchCriteria.Year.ToString())
            {
                SetButtonStyle(btnYearFilter);
            }
            else if (dateSearchCriteria.ToString() == DateSearchCriteria.SelectDate.ToString())
            {
                SetButtonStyle(btnDateFilter);
            }

        }

        /// <summary>
        /// Walks up the visual tree recursively, starting from the parent, and returns the first
        /// ancestor that is a UserControl, or null once the root is passed without finding one.
        /// </summary>
        public UserControl FindParentUserControl(DependencyObject child)
        {
            //find the parent object
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            //return null if we are the root
            if (parentObject == null) return null;
            //checking if the direct parent object is a usercontrol
            UserControl parent = parentObject as UserControl;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                //use recursion to keep going up the tree
                return FindParentUserControl(parentObject);
            }
        }

        /// <summary>
        /// Puts all four filter buttons back to the TextNormal style; callers run this before
        /// SetButtonStyle so exactly one button ends up highlighted.
        /// </summary>
        public void ResetButtonStyle()
        {

            TextBlock tbWeek = btnWeekFilter.Content as TextBlock;
            TextBlock tbMonth = btnMonthFilter.Content as TextBlock;
            TextBlock tbYear = btnYearFilter.Content as TextBlock;
            TextBlock tbDateRange = btnDateFilter.Content as TextBlock;
            tbWeek.Style = Application.Current.Resources["TextNormal"] as Style;
            tbMonth.Style = Application.Current.Resources["TextNormal"] as Style;
            tbYear.Style = Application.Current.Resources["TextNormal"] as Style;
            tbDateRange.Style = Application.Current.Resources["TextNormal"] as Style;
        }
        /// <summary>
        /// The selected style goes on the TextBlock inside the button, matching how
        /// ResetButtonStyle undoes it.
        /// </summary>
        public void SetButtonStyle(Button btn)
        {

            TextBlock tb = btn.Content as TextBlock;
            tb.Style = Application.Current.Resources["SelectedFilter"] as Style;
        }

        /// <summary>
        /// Any parent with a public FillData taking the from and to dates is refreshed, and one
        /// with a parameterless DisableLoadControls has it called afterwards; parents lacking
        /// either method are skipped without error.
        /// </summary>
        public void SearchDataForParentControl()
        {
            // Covers calls made before the Loaded handler has run.
            if (parentUserControl == null) parentUserControl = FindParentUserControl(this); 
            System.Reflection.MethodInfo theMethod = 
                                      parentUserControl.GetType().GetMethod("FillData" );
            if (theMethod != null)
                              theMethod.Invoke(parentUserControl, new object [] {GeneralDeclaration.FromDate, GeneralDeclaration.ToDate} );
            // The date-range display is shown only when the host is App.overviewOfScale and hidden
            // for every other parent.
            if (parentUserControl != App.overviewOfScale)
                App.ShowHideDateRange(false);
            else
                App.ShowHideDateRange(true);

            System.Reflection.MethodInfo checkMethod =
                                      parentUserControl.GetType().GetMethod("DisableLoadControls");
            if (checkMethod != null)
                checkMethod.Invoke(parentUserControl, new object[] { });
        }

        /// <summary>
        /// The reverse of chkTimePeriod_Click: it copies the shared slot list onto the checkboxes,
        /// clearing any box whose slot is absent so older states do not linger.
        /// </summary>
        public void FillAllCheckbox()
        {
            if (GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Morning)) chkMorning.IsChecked = true;
            else chkMorning.IsChecked = false;
            if (GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Daytime)) chkDayTime.IsChecked = true;
            else chkDayTime.IsChecked = false;
            if (GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Evening)) chkEvening.IsChecked = true;
            else chkEvening.IsChecked = false;
            if (GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Night)) chkNight.IsChecked = true;
            else chkNight.IsChecked = false;
        }

        /// <summary>
        /// Lists the selected glucose slots in the fixed order Pre_Breakfast to Bedtime, joined by
        /// a comma and a newline; for example, Pre_Lunch plus Bedtime gives their two resource
        /// texts separated by ",\n". With a null or empty list the tooltip is collapsed and left
        /// empty.
        /// </summary>
        private void SetToolTipForTimeSlot()
        {
            string toolTip = string.Empty;
            ToolTip tooltip = new ToolTip();
            if (GeneralDeclaration.glucoseSearchTimeSlots != null && GeneralDeclaration.glucoseSearchTimeSlots.Count > 0)
            {
                // The separator is added only when text already exists, so the tooltip never
                // starts with a comma.
                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Pre_Breakfast))
                    toolTip += (toolTip != string.Empty ? ",\n" : string.Empty) + Application.Current.Resources["GlucoseTimeSlot_CHK_PreBreakfast"];
                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Post_Breakfast))
                    toolTip += (toolTip != string.Empty ? ",\n" : string.Empty) + Application.Current.Resources["GlucoseTimeSlot_CHK_PostBreakfast"];
                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Pre_Lunch))
                    toolTip += (toolTip != string.Empty ? ",\n" : string.Empty) + Application.Current.Resources["GlucoseTimeSlot_CHK_PreLunch"];
                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Post_Lunch))
                    toolTip += (toolTip != string.Empty ? ",\n" : string.Empty) + Application.Current.Resources["GlucoseTimeSlot_CHK_PostLunch"];
                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Pre_Dinner))
                    toolTip += (toolTip != string.Empty ? ",\n" : string.Empty) + Application.Current.Resources["GlucoseTimeSlot_CHK_PreDinner"];
                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Post_Dinner))
                    toolTip += (toolTip != string.Empty ? ",\n" : string.Empty) + Application.Current.Resources["GlucoseTimeSlot_CHK_PostDinner"];
                if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Bedtime))
                    toolTip += (toolTip != string.Empty ? ",\n" : string.Empty) + Application.Current.Resources["GlucoseTimeSlot_CHK_BedTime"];

                tooltip.Visibility=  Visibility.Visible;
            } 
            else
            {
                tooltip.Visibility=  Visibility.Collapsed;
            }
            tooltip.Content = toolTip;
            // Each call replaces the tooltip previously attached to the glucose border.
            ToolTipService.SetToolTip(bdrGlucoseTimeSlots, tooltip);
        }
        /// <summary>
        /// Builds each blood pressure checkbox tooltip from the current user's duration settings.
        /// For each period it takes the entry with the blood pressure device class id and a
        /// Duration equal to the period name, ignoring case. It formats that entry's start and end
        /// times with GeneralMethods.TimeFormat in the English culture, then puts them in place of
        /// [val1] and [val2] in SearchFilter_Chk_ToolTip. With an empty settings list no tooltips
        /// are set.
        /// </summary>
        private void SetCheckBoxToolTip()
        {
            if (GeneralDeclaration.DurationSettingsForCurrentUser.Count > 0)
            {
                // Each period's entry is looked up twice, once for StartTime and once for EndTime,
                // and both nullable times are read through Value.
                DateTime fromDateMorning = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure) && d.Duration.Equals(TimePeriod.Morning.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().StartTime.Value;
                string fromDateMorningStr = fromDateMorning.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);
                DateTime toDateMorning = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure) && d.Duration.Equals(TimePeriod.Morning.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().EndTime.Value;
                string toDateMorningStr = toDateMorning.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);
                chkMorning.ToolTip = Application.Current.Resources["SearchFilter_Chk_ToolTip"].ToString().Replace("[val1]", fromDateMorningStr).Replace("[val2]", toDateMorningStr);

                // Daytime, Evening and Night repeat the morning steps, each with its own period
                // name and checkbox.
                DateTime fromDatdayDatTime = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure) && d.Duration.Equals(TimePeriod.Daytime.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().StartTime.Value;
                string fromDatdayDatTimeStr = fromDatdayDatTime.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);
                DateTime toDatdayDatTime = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure) && d.Duration.Equals(TimePeriod.Daytime.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().EndTime.Value;
                string toDatdayDatTimeStr = toDatdayDatTime.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);
                chkDayTime.ToolTip = Application.Current.Resources["SearchFilter_Chk_ToolTip"].ToString().Replace("[val1]", fromDatdayDatTimeStr).Replace("[val2]", toDatdayDatTimeStr);

                DateTime fromDateEvening = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure) && d.Duration.Equals(TimePeriod.Evening.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().StartTime.Value;
                string fromDateEveningStr = fromDateEvening.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);
                DateTime toDateEvening = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure) && d.Duration.Equals(TimePeriod.Evening.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().EndTime.Value;
                string toDateEveningStr = toDateEvening.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);
                chkEvening.ToolTip = Application.Current.Resources["SearchFilter_Chk_ToolTip"].ToString().Replace("[val1]", fromDateEveningStr).Replace("[val2]", toDateEveningStr);

                DateTime fromDateNight = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure) && d.Duration.Equals(TimePeriod.Night.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().StartTime.Value;
                string fromDateNightStr = fromDateNight.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);
                DateTime toDateNight = GeneralDeclaration.DurationSettingsForCurrentUser.Where(d => d.DeviceClassId == Convert.ToInt32(DeviceClassName.BloodPressure) && d.Duration.Equals(TimePeriod.Night.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().EndTime.Value;
                string toDateNightStr = toDateNight.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);
                chkNight.ToolTip = Application.Current.Resources["SearchFilter_Chk_ToolTip"].ToString().Replace("[val1]", fromDateNightStr).Replace("[val2]", toDateNightStr);
            }
        }

       
    }
}
