/*
 * Shows the selected patient's latest blood pressure, scale, glucose and activity sensor readings
 * as dashboard tiles, and opens the matching device tab when a tile is clicked. DoPageLoad sets
 * the device images and glucose unit on the UI thread, then starts a BackgroundWorker whose DoWork
 * runs the four service queries and stores their results in the last* fields. RunWorkerCompleted
 * queues FillLastMeasurementDetails on the Dispatcher, which reads those fields and writes the
 * tile texts. The fields are written on the worker thread and read only after it completes, so the
 * fill methods must not run before that. Each date panel's IsVisibleChanged handler shows its "no
 * data" label when the panel is not Visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;

namespace Belrilin.HealthCoach.Client
{
    public partial class ucDashBoard : UserControl
    {
        #region Private Fields and Delegates

        /// <summary>
        /// One service instance per dashboard. These services are called from the worker thread
        /// through the GetLast* methods, except patientService, which BindImage calls on the UI
        /// thread.
        /// </summary>
        private readonly MeasurementsService measurementsService = new MeasurementsService();
        private readonly ScaleMeasurementService scaleMeasurementService = new ScaleMeasurementService();
        private readonly GlucoseMeasurementService glucoseMeasurementService = new GlucoseMeasurementService();
        private readonly PatientService patientService = new PatientService();
        private ASMeasurementService asMeasurementService = new ASMeasurementService();
        /// <summary>
        /// Created once in the constructor with its handlers attached there, so every load,
        /// including a re-run, reuses this same worker.
        /// </summary>
        private readonly BackgroundWorker fillMeasurementWorker;

        /// <summary>
        /// Latest blood pressure reading. Null means no data, and FillBloodPressureDetails then
        /// collapses the date panel and clears the tile.
        /// </summary>
        private Measurements lastMeasurement;
        private ScaleMeasurement lastScaleMeasurement;
        private ASMeasurements lastASMeasurement;
        /// <summary>
        /// Glucose readings shown on the tile, each placed by its DayDuration. Null and empty are
        /// both treated as no data.
        /// </summary>
        private List<GlucoseMeasurement> lastGlucoseMeasurement;
        private DateTime currentDateInDatePicker;
        /// <summary>
        /// Set when a load is asked for while the worker is running and cleared when it is acted
        /// on. Because it is a bool, several requests made during one run cause only one extra run.
        /// </summary>
        private bool loadRequestedWhileBusy;
        #endregion

        #region Constructor

        /// <summary>
        /// WPF raises Loaded after the constructor returns, so the worker below always exists
        /// before DoPageLoad can start it.
        /// </summary>
        public ucDashBoard()
        {
            InitializeComponent();
            Loaded += ucDashBoard_Loaded;

            #region Showing the Date Range Filter

            // Runs at construction rather than on Loaded, so the date range filter is shown once
            // per dashboard instance.
            App.ShowHideDateRange(true);

            #endregion

            #region Background Thread Initiliaze for Get Measurement Data

            fillMeasurementWorker = new BackgroundWorker();
            fillMeasurementWorker.DoWork += fillMeasurementWorker_DoWork;
            fillMeasurementWorker.RunWorkerCompleted += fillMeasurementWorker_RunWorkerCompleted;

            #endregion
        }

        #endregion

        #region Page Events

        /// <summary>
        /// Handles the Loaded event of the ucDashBoard control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        public void ucDashBoard_Loaded(object sender, RoutedEventArgs e)
        {
            // The as-cast stores null in App.dashBoard if the sender is some other type. A null
            // sender leaves the previous value in place.
            if (sender != null)
                App.dashBoard = sender as ucDashBoard;

            DoPageLoad();
        }

        #endregion

        #region End #region "Page Events"

        #region Events #region "Events"

        /// <summary>
        /// Handles the MouseLeftButtonUp event of the Border control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // ucTreatment starts as an empty control. Every switch branch replaces it except a
            // failed Scale check, and in that case it is never navigated to.
            Border tmpBorder = sender as Border;
            UserControl ucTreatment = new UserControl();

            // Enum.Parse throws ArgumentException when the Tag text is not a DeviceClassName
            // member name. If the sender is not a Border, the switch uses the device class
            // selected last time.
            if (tmpBorder != null)
                GeneralDeclaration.CurrentSelectedDeviceClassName = (DeviceClassName)Enum.Parse(
                    typeof(DeviceClassName), tmpBorder.Tag.ToString());

            bool isValidData = true;

            // Maps each device class to its tab control and header combo index: BloodPressure 0,
            // Scale 1, Glucose 2, ActivitySensor 3. Those indexes must match the order of the
            // items in cmbUserDevices.
            switch (GeneralDeclaration.CurrentSelectedDeviceClassName)
            {
                #region UserDevice : BP Monitor

                case DeviceClassName.BloodPressure:
                    ucTreatment = new ucTabControls();
                    App.ucHeader.cmbUserDevices.SelectedIndex = 0;
                    break;

                #endregion

                #region UserDevice : Glucose Control

                case DeviceClassName.Glucose:
                    ucTreatment = new ucGlucoseTabControl();
                    App.ucHeader.cmbUserDevices.SelectedIndex = 2;
                    break;

                #endregion

                #region PatientDevice : Scale

                case DeviceClassName.Scale:

                    // The Scale tab opens only when CheckForValidHeightAndAge returns true.
                    // Otherwise isValidData is set to false and the user is sent to the profile
                    // tab below.
                    if (GeneralMethods.CheckForValidHeightAndAge())
                    {
                        ucTreatment = new ucScaleTabControl();
                        App.ucHeader.cmbUserDevices.SelectedIndex = 1;
                    }
                    else
                        isValidData = false;

                    break;

                #endregion

                #region UserDevice : Activity Sensor

                case DeviceClassName.ActivitySensor:
                    ucTreatment = new ucASTabControl();
                    App.ucHeader.cmbUserDevices.SelectedIndex = 3;
                    break;

                #endregion

                // An unlisted class opens the blood pressure tab control but leaves the header
                // combo selection unchanged.
                default:
                    ucTreatment = new ucTabControls();
                    break;
            }

            // The tab category is set before navigating, so the new page sees DeviceClassTab when
            // it loads.
            if (isValidData)
            {
                GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.DeviceClassTab;
                NavigateToPage(ucTreatment);
            }
            else
            {
                #region Show error message and navigate to profile tab control

                // The message is shown before the switch. The profile control is put in the main
                // border directly rather than through NavigateToPage, so the header icons are not
                // shown here.
                App.ShowOkMsg(
                    Application.Current.Resources["HeightRequiredMessage"].ToString());
                ucUserProfileTabControl tmpProfileUC = new ucUserProfileTabControl();
                App.MainPageNavigationBorder.Child = tmpProfileUC;
                // App.profileTabControl must point at the new control before the SelectedIndex
                // assignment below, because that line reaches the control through it.
                App.profileTabControl = tmpProfileUC;
                GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.UserProfileTab;
                GeneralDeclaration.currentSelectedSettingsItem = SettingsComboItems.MyProfile;
                App.profileTabControl.tbUserProfileMainControl.SelectedIndex = 0;
                // Puts the header device combo back to its default image, because no device tab
                // was opened.
                App.ucHeader.CheckForDefaultImageInCombox(App.ucHeader.cmbUserDevices, GeneralDeclaration.defaultDeviceImagePath);

                #endregion
            }

        }

        #endregion

        #region Background Worker Thread

        /// <summary>
        /// Fills the measurement worker_ do work.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void fillMeasurementWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread. Errors are caught here, so
            // RunWorkerCompletedEventArgs.Error stays null and the completion handler only looks
            // at Result.
            try
            {
                // Makes any culture-sensitive work on this thread use the startup culture.
                Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;

                // Result is 1 on success or -1 if a query failed. GetLastMeasurementData catches
                // its own exceptions, so it does not throw.
                e.Result = GetLastMeasurementData();

            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Fills the measurement worker_ run worker completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void fillMeasurementWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker clears IsBusy before raising this event, so calling RunWorkerAsync
            // again from inside it is allowed.
            try
            {
                // The results of the finished run are dropped in favour of a new run. The busy
                // indicator stays up, because FillLastMeasurementDetails is not called until the
                // re-run completes.
                if (loadRequestedWhileBusy)
                {
                    loadRequestedWhileBusy = false;
                    fillMeasurementWorker.RunWorkerAsync();
                    return;
                }
                // The boxed int in e.Result is passed as FillLastMeasurementDetails' argument.
                // BeginInvoke queues the tile filling on the UI dispatcher rather than running it
                // inline.
                Dispatcher.BeginInvoke(new Action<int>(FillLastMeasurementDetails), e.Result);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        #endregion

        #endregion "Events"

        #region General Methods #region "General Methods"

        /// <summary>
        /// Does the page load.
        /// </summary>
        public void DoPageLoad()
        {
            // DisplayLastMeasurements only starts the worker and returns. The steps after it
            // therefore run before the tiles are filled, while the busy indicator is showing.
            BindImage();

            #region Getting the Unit for Glucose

            // Only a DisplayUnit equal to the enum name "mg_dL" gives the mg/dL label. Any other
            // value, including unknown text, shows mmol/L.
            tbGlucoseUnit.Text = GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString())
                        ? Application.Current.Resources["DashBoard_TB_Unit_mg_dl"].ToString()
                        : Application.Current.Resources["DashBoard_TB_Unit_mmol_L"].ToString();

            #endregion

            DisplayLastMeasurements();
            ShowHideControlsAccordingToUserLevel();
            App.SetCurrentPage(PageType.None, null, null);

        }

        #region Display Last Measurements

        /// <summary>
        /// Gets the last measurement data.
        /// </summary>
        /// <returns></returns>
        private int GetLastMeasurementData()
        {
            // The queries run in order on the worker thread. If one throws, the fields it and the
            // later queries would set keep their previous values. For example, if the scale query
            // fails, lastMeasurement is new but the other fields are stale, and the -1 result
            // stops them being shown.
            try
            {
                GetLastBloodPressureMeasurement();
                GetLastScaleMeasurement();
                GetLastGlucoseMeasurement();
                GetLastASMeasurementData();

                return 1;
            }
            catch (Exception objEx)
            {
                GeneralMethods.HandleError(objEx);
                return -1;
            }
        }

        /// <summary>
        /// Gets the last glucose measurement.
        /// </summary>
        private void GetLastGlucoseMeasurement()
        {
            // The patient id is read when the query runs on the worker thread. A patient switch
            // during a run is picked up by the queries that run after the switch.
            lastGlucoseMeasurement = glucoseMeasurementService.GetLastGlucoseMeasurementByPatientId(
                                      GeneralDeclaration.currentSelectedPatientId);
        }

        /// <summary>
        /// Gets the last Scale Measurement.
        /// </summary>
        private void GetLastScaleMeasurement()
        {
            lastScaleMeasurement =
                 scaleMeasurementService.SelectLastScaleMeasurementByPatientId(GeneralDeclaration.currentSelectedPatientId);
        }

        /// <summary>
        /// Gets the last blood pressure measurement.
        /// </summary>
        private void GetLastBloodPressureMeasurement()
        {
            lastMeasurement =
               measurementsService.SelectLastMeasurementsByPatientId(
                   GeneralDeclaration.currentSelectedPatientId);

        }

        /// <summary>
        /// Gets Last AS Measurement
        /// </summary>
        private void GetLastASMeasurementData()
        {
            lastASMeasurement = asMeasurementService.SelectLastASMeasurementByPatientID(GeneralDeclaration.currentSelectedPatientId);
        }

        /// <summary>
        /// Fills the last measurement details.
        /// </summary>
        /// <param name="result">The result.</param>
        private void FillLastMeasurementDetails(int result)
        {
            // Only a positive result fills the tiles. On -1 every tile keeps its earlier text.
            // The busy indicator is hidden in both cases.
            if (result > 0)
            {
                // Each fill method reads only its own field, so their order does not change the
                // result.
                FillBloodPressureDetails();
                FillScaleMeasurementDetails();
                FillGlucoseMeasurementDetails();
                FillASMeausrements();
            }

            App.ShowHideBusyIndicator(false);
        }

        /// <summary>
        /// Fills the blood pressure details.
        /// </summary>
        private void FillBloodPressureDetails()
        {
            // A missing reading collapses the date panel and the unit label. The date panel's
            // visibility handler then shows the "no data" label.
            if (lastMeasurement != null)
            {
                stkBPDate.Visibility = System.Windows.Visibility.Visible;
                lblBPDate.Text = ((DateTime)lastMeasurement.MeasurementDate).Date.ToShortDateString();
                // Zero or negative values show as blank rather than "0". For example, systolic 120
                // with pulse 0 shows "120" and an empty pulse box.
                txtSystolic.Text = lastMeasurement.Systolic > 0 ? lastMeasurement.Systolic.ToString() : string.Empty;
                txtDiastolic.Text = lastMeasurement.Diastolic > 0 ? lastMeasurement.Diastolic.ToString() : string.Empty;
                txtPulsePerMin.Text = lastMeasurement.Pulse > 0 ? lastMeasurement.Pulse.ToString() : string.Empty;
                lblBPUnit.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                stkBPDate.Visibility = System.Windows.Visibility.Collapsed;
                lblBPUnit.Visibility = System.Windows.Visibility.Collapsed;
                txtSystolic.Text = "";
                txtDiastolic.Text = "";
                txtPulsePerMin.Text = "";
            }
        }

        /// <summary>
        /// Method is used to fill Scale Details in Dashboard
        /// </summary>
        private void FillScaleMeasurementDetails()
        {
            if (lastScaleMeasurement != null)
            {
                stkScaleDate.Visibility = System.Windows.Visibility.Visible;
                lblScaleDate.Text = lastScaleMeasurement.MeasurementDate.Date.ToShortDateString();
                // A value that converts to 0 shows blank. Other values use N1 in the app culture,
                // so 23.46 shows as "23.5", or "23,5" in a comma-decimal culture.
                txtBodyfat.Text = lastScaleMeasurement.BodyFatPct.ConvertToDecimal() == 0 ? string.Empty
                    : Convert.ToDecimal(lastScaleMeasurement.BodyFatPct).ToString("N1",
                    GeneralDeclaration.CurrentAppCultureInfo);
                txtWater.Text = lastScaleMeasurement.WaterPct.ConvertToDecimal() == 0 ? string.Empty
                    : Convert.ToDecimal(lastScaleMeasurement.WaterPct).ToString("N1",
                    GeneralDeclaration.CurrentAppCultureInfo);
                txtMuscle.Text = lastScaleMeasurement.MusclePct.ConvertToDecimal() == 0 ? string.Empty
                    : Convert.ToDecimal(lastScaleMeasurement.MusclePct).ToString("N1",
                    GeneralDeclaration.CurrentAppCultureInfo);

                // A MetricFormat matching "Imperial" takes the pound fields; any other setting
                // takes the kilogram fields.
                if (GeneralDeclaration.settings.MetricFormat.CheckStringEquality("Imperial"))
                {
                    txtWeight.Text = lastScaleMeasurement.WeightPound.ConvertToDecimal() == 0 ? string.Empty
                        : Convert.ToDecimal(lastScaleMeasurement.WeightPound).ToString("N1",
                        GeneralDeclaration.CurrentAppCultureInfo);
                    txtBoneMass.Text = lastScaleMeasurement.BoneMassPound.ConvertToDecimal() == 0 ? string.Empty
                        : Convert.ToDecimal(lastScaleMeasurement.BoneMassPound).ToString("N1"
                        , GeneralDeclaration.CurrentAppCultureInfo);
                }
                else
                {
                    txtWeight.Text = lastScaleMeasurement.WeightKg.ConvertToDecimal() == 0 ? string.Empty
                        : Convert.ToDecimal(lastScaleMeasurement.WeightKg).ToString("N1",
                                                GeneralDeclaration.CurrentAppCultureInfo);
                    txtBoneMass.Text = lastScaleMeasurement.BoneMassKg.ConvertToDecimal() == 0 ? string.Empty
                        : Convert.ToDecimal(lastScaleMeasurement.BoneMassKg).ToString("N1"
                                                , GeneralDeclaration.CurrentAppCultureInfo);

                }



            }
            else
            {
                stkScaleDate.Visibility = System.Windows.Visibility.Collapsed;
                txtWeight.Text = "";
                txtBodyfat.Text = "";
                txtWater.Text = "";
                txtMuscle.Text = "";
                txtBoneMass.Text = "";
            }

            // The unit labels are set outside the null check, so they follow the current metric
            // setting even when there is no scale data.
            if (GeneralDeclaration.settings.MetricFormat.CheckStringEquality("Imperial"))
            {
                txtblkWeightUnit.Text = txtblkBoneMassUnit.Text = Application.Current.Resources["DashBoard_TB_Pound"].ToString();
            }
            else
            {
                txtblkWeightUnit.Text = txtblkBoneMassUnit.Text = Application.Current.Resources["DashBoard_TB_Kg"].ToString();
            }

        }

        /// <summary>
        /// Fills the glucose measurement details.
        /// </summary>
        private void FillGlucoseMeasurementDetails()
        {
            // All seven time blocks are cleared first, so a block missing from the new list does
            // not keep a value from an earlier fill.
            txtPreBreakfast.Text = string.Empty;
            txtPostBreakfast.Text = string.Empty;
            txtPreDinner.Text = string.Empty;
            txtPostDinner.Text = string.Empty;
            txtPreLunch.Text = string.Empty;
            txtPostLunch.Text = string.Empty;
            txtBedtime.Text = string.Empty;

            if (lastGlucoseMeasurement != null && lastGlucoseMeasurement.Count > 0)
            {
                stkGlucoseDate.Visibility = Visibility.Visible;
                tbGlucoseUnit.Visibility = Visibility.Visible;
                // The tile date is taken from the first item in the list only.
                lblGlucoseDate.Text = lastGlucoseMeasurement.FirstOrDefault().MeasurementDate.Date.ToShortDateString();

                tbGlucoseUnit.Text = GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString())
                    ? Application.Current.Resources["DashBoard_TB_Unit_mg_dl"].ToString()
                    : Application.Current.Resources["DashBoard_TB_Unit_mmol_L"].ToString();
                  
                foreach (var tmpValue in lastGlucoseMeasurement)
                {
                    string sugarLevelText = string.Empty;
                    string labelFormat = string.Empty;
                    decimal maxValue = 0;
                    decimal minValue = 0;

                    // The unit picks the format, the limits and the source value, which is written
                    // back onto each list item. If DisplayUnit matches neither name, both limits
                    // stay 0 and the format stays empty, so any value of 0 or more reads as High.
                    if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString()))
                    {
                        labelFormat = "N0";
                        maxValue = (decimal)GeneralDeclaration.glucoseMgDlMaxValue;
                        minValue = (decimal)GeneralDeclaration.glucoseMgDlMinValue;
                        tmpValue.SugarLevelForSettingsUnit = tmpValue.SugarLevelMgDL;
                    }
                    else if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mmol_L.ToString()))
                    {
                        labelFormat = "N1";
                        maxValue = GeneralDeclaration.glucoseMmolMaxValue;
                        minValue = GeneralDeclaration.glucoseMmolMinValue;
                        tmpValue.SugarLevelForSettingsUnit = tmpValue.SugarLevelMMOLL;
                    }

                    // Both limits are inclusive: a value equal to the maximum shows the High text,
                    // and a value equal to the minimum shows Low. In between, mg/dL uses N0 (112.6
                    // becomes "113") and mmol/L uses N1 (5.84 becomes "5.8").
                    if (Convert.ToDecimal(tmpValue.SugarLevelForSettingsUnit) >= maxValue)
                        sugarLevelText = Application.Current.Resources["Glucose_SugarLevel_High"].ToString();
                    else if (Convert.ToDecimal(tmpValue.SugarLevelForSettingsUnit) <= minValue)
                        sugarLevelText = Application.Current.Resources["Glucose_SugarLevel_Low"].ToString();
                    else
                        sugarLevelText = Convert.ToDecimal(tmpValue.SugarLevelForSettingsUnit).ToString(labelFormat,
                                    GeneralDeclaration.CurrentAppCultureInfo);




                    // DayDuration must be a GlucoseTimeBlocks member name, or Enum.Parse throws.
                    // When two items share a block, the later one overwrites the earlier one.
                    switch ((GlucoseTimeBlocks)Enum.Parse(typeof(GlucoseTimeBlocks), tmpValue.DayDuration))
                    {
                        case GlucoseTimeBlocks.Pre_Breakfast:
                            txtPreBreakfast.Text = sugarLevelText;
                            break;
                        case GlucoseTimeBlocks.Post_Breakfast:
                            txtPostBreakfast.Text = sugarLevelText;
                            break;
                        case GlucoseTimeBlocks.Pre_Lunch:
                            txtPreLunch.Text = sugarLevelText;
                            break;
                        case GlucoseTimeBlocks.Post_Lunch:
                            txtPostLunch.Text = sugarLevelText;
                            break;
                        case GlucoseTimeBlocks.Pre_Dinner:
                            txtPreDinner.Text = sugarLevelText;
                            break;
                        case GlucoseTimeBlocks.Post_Dinner:
                            txtPostDinner.Text = sugarLevelText;
                            break;
                        case GlucoseTimeBlocks.Bedtime:
                            txtBedtime.Text = sugarLevelText;
                            break;
                    }
                }
            }
            else
            {
                txtPreBreakfast.Text = "";
                txtPostBreakfast.Text = "";
                txtPreDinner.Text = "";
                txtPostDinner.Text = "";
                txtPreLunch.Text = "";
                txtPostLunch.Text = "";
                txtBedtime.Text = "";
                stkGlucoseDate.Visibility = Visibility.Collapsed;
                tbGlucoseUnit.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Method is used to fill Activity Sensor Details in Dashboard
        /// </summary>
        private void FillASMeausrements()
        {
            // The image and step counts are cleared before the null check, so a patient without
            // activity data does not show the previous patient's values.
            imgRewardLevel.Source = null;
            txtTotalStepsRun.Text = string.Empty;
            txtTotalStepsWalked.Text = string.Empty;
            if (lastASMeasurement != null)
            {

                stkASDate.Visibility = System.Windows.Visibility.Visible;
                lblASDate.Text = lastASMeasurement.MeasurementDate.Date.ToShortDateString();
                txtTotalStepsWalked.Text = lastASMeasurement.TotalStepsWalked.ConvertToString();
                txtTotalStepsRun.Text = lastASMeasurement.TotalStepsRun.ConvertToString();
                // The reward image path is built from SmileLevel. For example, level 3 gives
                // "/Images\Level3_Big.png", resolved as a relative URI.
                imgRewardLevel.Source = App.GetBitmapImage("/Images\\Level" + lastASMeasurement.SmileLevel + "_Big.png", UriKind.Relative);
            }
            else
            {
                stkASDate.Visibility = System.Windows.Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Binds the image.
        /// </summary>
        private void BindImage()
        {
            // Called synchronously on the UI thread from DoPageLoad, unlike the measurement
            // queries. Classes are matched by the enum name as a string. Other classes are
            // skipped, and an image whose class is absent keeps its earlier source.
            List<DeviceClasses> lstDeviceClasses = patientService.GetDefaultUserDevicesByPatientID(GeneralDeclaration.currentSelectedPatientId, ImageSize._Small);
            BitmapImage Image;
            foreach (DeviceClasses obj in lstDeviceClasses)
            {
                if (obj.DeviceClassName.Equals(DeviceClassName.BloodPressure.ToString()))
                {
                    // In WPF, a BitmapImage's UriSource has to be set between BeginInit and
                    // EndInit, and the image loads when EndInit is called.
                    Image = new BitmapImage();
                    Image.BeginInit();
                    Image.UriSource = new Uri(obj.Image, UriKind.Relative);
                    Image.EndInit();
                    BPImage.Source = Image;

                }
                else if (obj.DeviceClassName.Equals(DeviceClassName.Scale.ToString()))
                {
                    Image = new BitmapImage();
                    Image.BeginInit();
                    Image.UriSource = new Uri(obj.Image, UriKind.Relative);
                    Image.EndInit();
                    ScaleImage.Source = Image;
                }
                else if (obj.DeviceClassName.Equals(DeviceClassName.Glucose.ToString()))
                {
                    Image = new BitmapImage();
                    Image.BeginInit();
                    Image.UriSource = new Uri(obj.Image, UriKind.Relative);
                    Image.EndInit();
                    GlucoseImage.Source = Image;
                }
            }

        }

        /// <summary>
        /// Navigate to page.
        /// </summary>
        /// <param name="objUsercontrol">The obj usercontrol.</param>
        public void NavigateToPage(UserControl objUsercontrol)
        {
            // Replaces the whole main content area and turns the header icons on for the device
            // page.
            App.MainPageNavigationBorder.Child = objUsercontrol;
            App.ucHeader.ShowHideIcons(true);
        }

        /// <summary>
        /// Displays the last measurements.
        /// </summary>
        private void DisplayLastMeasurements()
        {
            // The busy indicator is hidden only in FillLastMeasurementDetails, so every path
            // that shows it here depends on that call to clear it.
            App.busyIndicator.BusyContent = Application.Current.Resources["BusyIndicator_Loading"];
            App.ShowHideBusyIndicator(true);
            // RunWorkerAsync throws InvalidOperationException if the worker is still busy, so a
            // load asked for while one is running is run again when that one completes.
            if (fillMeasurementWorker.IsBusy)
                loadRequestedWhileBusy = true;
            else
                fillMeasurementWorker.RunWorkerAsync();

        }

        #endregion

        #endregion "General Methods"

        #region "Events of Grid Control"

        /// <summary>
        /// Handles the IsVisibleChanged event of the stkScaleDate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void stkScaleDate_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reads Visibility rather than IsVisible, so the label follows the panel's own
            // setting. If an ancestor is hidden and the event fires, the label is still set from
            // the panel's Visibility.
            if (stkScaleDate.Visibility == System.Windows.Visibility.Visible)
            {
                lblSclaeNoDataFound.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                lblSclaeNoDataFound.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Handles the IsVisibleChanged event of the stkBPDate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void stkBPDate_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (stkBPDate.Visibility == System.Windows.Visibility.Visible)
            {
                lblBPNoDataFound.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                lblBPNoDataFound.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Handles the IsVisibleChanged event of the stkGlucoseDate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void stkGlucoseDate_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (stkGlucoseDate.Visibility == System.Windows.Visibility.Visible)
            {
                lblGlucoseNoDataFound.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                lblGlucoseNoDataFound.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Method is used to Show Hide Controls According To User Level
        /// </summary>
        private void ShowHideControlsAccordingToUserLevel()
        {
            // A user level of Basic, compared without regard to case, hides the water, muscle and
            // bone mass rows. Null patient details take the else branch and show every row.
            if (GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Basic.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                imgWater.Visibility = System.Windows.Visibility.Collapsed;
                txtWater.Visibility = System.Windows.Visibility.Collapsed;
                txtWaterPercentage.Visibility = System.Windows.Visibility.Collapsed;

                imgMuscle.Visibility = System.Windows.Visibility.Collapsed;
                txtMuscle.Visibility = System.Windows.Visibility.Collapsed;
                txtMusclePercentage.Visibility = System.Windows.Visibility.Collapsed;

                imgBoneMass.Visibility = System.Windows.Visibility.Collapsed;
                txtBoneMass.Visibility = System.Windows.Visibility.Collapsed;
                txtblkBoneMassUnit.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                imgWater.Visibility = System.Windows.Visibility.Visible;
                txtWater.Visibility = System.Windows.Visibility.Visible;
                txtWaterPercentage.Visibility = System.Windows.Visibility.Visible;

                imgMuscle.Visibility = System.Windows.Visibility.Visible;
                txtMuscle.Visibility = System.Windows.Visibility.Visible;
                txtMusclePercentage.Visibility = System.Windows.Visibility.Visible;

                imgBoneMass.Visibility = System.Windows.Visibility.Visible;
                txtBoneMass.Visibility = System.Windows.Visibility.Visible;
                txtblkBoneMassUnit.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Method is used to capture stkASDate.IsVisibleChanged event of the AS Measurement data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stkASDate_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Works the same way as the other date panels: the "no data" label is shown exactly
            // when the activity sensor date panel is not Visible.
            if (stkASDate.Visibility == System.Windows.Visibility.Visible)
                lblASNoDataFound.Visibility = System.Windows.Visibility.Collapsed;
            else
                lblASNoDataFound.Visibility = System.Windows.Visibility.Visible;
        }

        #endregion "Events of Grid Control"
    }
}
