/*
 * Starts the client and supplies the static helpers the rest of the UI calls. OnStartup runs a
 * fixed sequence: version-driven data migration, loading settings and switching culture,
 * registering watermark handlers for every date picker, setting the search dates and time-slot
 * filters, then loading devices, per-user settings, lookup data, medication and resource strings
 * into GeneralDeclaration. The remaining helpers show modal messages through the shared
 * customMessageBox and customMessage fields, track the current page, and reach into that page by
 * reflection to check for unsaved changes or to save. They also probe attached measuring devices,
 * toggle the busy state, lay out chart Y axes and check for updates over HTTP.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Client;
using Belrilin.HealthCoach.Client.Modules;
using System.Windows.Input;
using System.Threading;
using System.Diagnostics;
using Telerik.Windows.Controls;
using System.Globalization;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.ServiceModel;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodPressure;
using Belrilin.DeviceCommunicator.SupportLib.Devices.DiagnosticScale;
using Belrilin.HealthCoach.Core.Enums;
using System.ServiceModel.Activation;
using Belrilin.DeviceCommunicator.SupportLib.Devices.BloodGlucose;
using Telerik.Windows.Controls.Charting;
using Belrilin.HealthCoach.Client.HelperClasses;
using System.Xml.Serialization;
using Belrilin;
using Belrilin.HealthCoach.ServiceRef.UpdateCheckService;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;

namespace Belrilin.HealthCoach.Client
{
    public partial class App : Application
    {

        #region protected methods

        /// <summary>
        /// Order matters here. GetCurrentSettings sets GeneralDeclaration.CurrentAppCulture and the
        /// thread culture, and the lookup queries below pass CurrentAppCulture, so they have to
        /// stay after it. Migration runs before the settings are read.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            HelperMethods.WriteLog("OnStartup start");
            HelperClass helperClass = new HelperClass();
            // The machine culture is captured before GetCurrentSettings calls SetAppCulture, which
            // overwrites the thread's CurrentCulture.
            GeneralDeclaration.UserMachineCultureInfo = Thread.CurrentThread.CurrentCulture;
            DataMigrationForUser();
            HelperMethods.WriteLog("OnStartup : GetCurrentSettings start");
            GetCurrentSettings();
            HelperMethods.WriteLog("OnStartup : GetCurrentSettings end");
            // base.OnStartup raises the Startup event, so any Startup handlers already see the
            // loaded settings and the applied culture.
            base.OnStartup(e);

            // The line below will register a handler for the Loaded event to all DatePickers.
            EventManager.RegisterClassHandler(typeof(DatePicker), DatePicker.LoadedEvent, new RoutedEventHandler(DatePicker_Loaded));
            // Class handlers fire for every instance of the type in the application. This one
            // gives each RadDateTimePicker the same localized watermark that DatePicker_Loaded
            // gives plain DatePickers.
            EventManager.RegisterClassHandler(typeof(RadDateTimePicker), RadDateTimePicker.LoadedEvent, new RoutedEventHandler(DateTimePickerClock_Loaded));
            // The search window ends now. FromDate is derived from GeneralDeclaration.iDays
            // counted back from that end, and the criteria is stored as the Week enum name string.
            GeneralDeclaration.ToDate = DateTime.Now;
            GeneralDeclaration.FromDate = HelperMethods.GetFromDate(GeneralDeclaration.iDays, GeneralDeclaration.ToDate);
            GeneralDeclaration.dateSearchCriteria = DateSearchCriteria.Week.ToString();
            InitializeSearchCriteriaForGlucoseMeasurements();
            InitializeSearchCriteriaForBloodPresureMeasurements();

            patientService = new PatientService();
            // The full device list is loaded before the per-user settings and per-user devices are
            // selected on the next lines.
            GeneralDeclaration.AllDevices = patientService.GetAllDevices();
            helperClass.SelectSettingsForAllUsers();
            helperClass.GetUserDevicesForAllUsers();

            CommonService s = new CommonService();
            // All three lookup sets are read after the culture switch, so the detail lists come
            // back in the user's configured language.
            GeneralDeclaration.lstLookupDetails = s.GetAllLookupDetails(GeneralDeclaration.CurrentAppCulture);
            GeneralDeclaration.allLookupDetailsData = s.GetLookupDetails(GeneralDeclaration.CurrentAppCulture);
            GeneralDeclaration.allLookupMasterData = s.GetAllLookupMaster();

            helperClass.SelectMedicationForAllUsers(MedicationDataType.All);

            //Get the resource dictionary values based on the language
            helperClass.GetResourceDictionaryValues();
            HelperMethods.WriteLog("OnStartup end");

        }

        /// <summary>
        /// Loaded handler for every RadDateTimePicker. It searches the visual tree for the first
        /// RadWatermarkTextBox and sets its watermark to the DatePickerWaterMark resource. It
        /// returns quietly when the sender is not a RadDateTimePicker or no such box is found. The
        /// resource key has to exist, because its value is converted with ToString.
        /// </summary>
        void DateTimePickerClock_Loaded(object sender, RoutedEventArgs e)
        {
            RadDateTimePicker dtPicker = sender as RadDateTimePicker;
            if (dtPicker == null) return;
            RadWatermarkTextBox watermark = GetChildOfType<RadWatermarkTextBox>(dtPicker);
            if (watermark == null) return;
            watermark.WatermarkContent = Application.Current.Resources["DatePickerWaterMark"].ToString();
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T. Each
        /// child is tested before its own children. For example, with Grid → [Border → TextBox] and
        /// T = TextBox, it checks Border, recurses into it and returns the TextBox. It returns null
        /// for a null root or when nothing matches; the root itself is never tested.
        /// </summary>
        public static T GetChildOfType<T>(DependencyObject depObj)
            where T : DependencyObject
        {
            if (depObj == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Reaches the DatePicker's inner DatePickerTextBox, then the element named PART_Watermark
        /// in that box's template, and replaces its content with the localized DatePickerWaterMark
        /// text. Each lookup step ends the handler silently if it finds nothing.
        /// </summary>
        private void DatePicker_Loaded(object sender, RoutedEventArgs e)
        {
            DatePicker datePicker = sender as DatePicker;
            if (datePicker == null) return;
            DatePickerTextBox templateTextBox = GetChildOfType<DatePickerTextBox>(datePicker);
            if (templateTextBox == null) return;
            ContentControl partWaterMark = templateTextBox.Template.FindName("PART_Watermark", templateTextBox) as ContentControl;
            if (partWaterMark == null) return;
            partWaterMark.Content = Application.Current.Resources["DatePickerWaterMark"].ToString();
        }

        //This method will check whether database migration need to be done or not.
        public void DataMigrationForUser()
        {
            SettingsService service = new SettingsService();
            HelperClass helperClass = new HelperClass();
            string appVersionFromDB = service.GetApplicationVersion();
            string appVersion = ConfigurationManager.AppSettings["Version"].ToString();
            if (appVersionFromDB == string.Empty)
                helperClass.DataMigrationForCurrentUser();
            else
                if (appVersionFromDB != string.Empty && appVersionFromDB != appVersion)
                    helperClass.DataMigrationForCurrentUser();
                else
                    if (appVersionFromDB == appVersion)
                    {
                        //No implementation
                    }

        }

        #endregion

        #region public methods

        #region Get Set Application Culture
        /// <summary>
        /// Switches every merged resource dictionary whose Source contains the current culture name
        /// by text replacement. For example, a source like Lang/en-US.xaml becomes Lang/de-DE.xaml
        /// when switching from en-US to de-DE. Every merged dictionary needs a Source, because it
        /// is converted with ToString. GeneralDeclaration.settings must already be loaded, because
        /// its DateFormat is read below.
        /// </summary>
        public static void SetAppCulture(string strNewCulture)
        {
            // Loop for Application.Current.Resources.MergedDictionaries. 
            foreach (ResourceDictionary dict in Application.Current.Resources.MergedDictionaries)
            {
                string strDictFileName = dict.Source.ToString();
                if (strDictFileName.Contains(GeneralDeclaration.CurrentAppCulture))
                {
                    dict.Source = new System.Uri(strDictFileName.Replace(
                                                            GeneralDeclaration.CurrentAppCulture,
                                                            strNewCulture),
                                                            UriKind.Relative);
                }
            }

            // useUserOverride is false, so the user's Control Panel tweaks for this culture are
            // ignored; only the explicit ShortDatePattern below changes it.
            GeneralDeclaration.CurrentAppCultureInfo = new CultureInfo(strNewCulture, false);
            GeneralDeclaration.CurrentAppCulture = strNewCulture;
            // startupCultureInfo and CurrentAppCultureInfo point to the same object, so the
            // ShortDatePattern set next changes both. This is why ToShortDateString calls
            // elsewhere follow the configured DateFormat.
            GeneralDeclaration.startupCultureInfo = GeneralDeclaration.CurrentAppCultureInfo;
            GeneralDeclaration.startupCultureInfo.DateTimeFormat.ShortDatePattern = GeneralDeclaration.settings.DateFormat;
            Thread.CurrentThread.CurrentCulture = GeneralDeclaration.startupCultureInfo;
            Thread.CurrentThread.CurrentUICulture = GeneralDeclaration.startupCultureInfo;
        }
        #endregion

        /// <summary>
        /// This will get all the application settings for current user
        /// </summary>
        public static void GetCurrentSettings()
        {
            // The stored Language drives SetAppCulture, so changing the language setting takes
            // effect only once this runs again.
            SettingsService settingService = new SettingsService();
            GeneralDeclaration.settings = settingService.SelectSettings();
            SetAppCulture(GeneralDeclaration.settings.Language);
        }

        /// <summary>
        /// This will call custom yes no message box
        /// </summary>
        /// <param name="strMsgVal">Messsage to be displayed</param>
        /// <returns>Message box dialog result</returns>
        public static bool ShowYesNoMsg(string strMsgVal, string messageBoxDeviceImage = "")
        {
            // Each call builds a new dialog and a new message description, so no text, buttons or
            // image carry over from an earlier message. Convert.ToBoolean turns a null
            // DialogResult into false, so closing the dialog without answering counts as No.
            customMessageBox = new chMessageBox();
            customMessage = new CustomMessageBox();
            customMessage.MessageText = strMsgVal;
            customMessage.MessageButtons = CustomMessageBox.MessageBoxButtons.YesNo;
            customMessage.MessageIcon = CustomMessageBox.MessageBoxIcon.Question;
            customMessage.MessageBoxDeviceImage = messageBoxDeviceImage;
            customMessageBox.ShowDialog();
            return Convert.ToBoolean(customMessageBox.DialogResult);
        }

        /// <summary>
        /// This will display the ok error message
        /// </summary>
        /// <param name="strMsgVal">Message to be displayed</param>
        public static void ShowOkMsg(string strMsgVal)
        {
            // The Ok helpers share one icon rule. messageBoxHelpIcon wins only when it is Warning
            // or Error; any other value, such as Question, falls back to this method's default,
            // which is Information here.
            customMessageBox = new chMessageBox();
            customMessage = new CustomMessageBox();
            customMessage.MessageText = strMsgVal;
            customMessage.MessageButtons = CustomMessageBox.MessageBoxButtons.Ok;
            if (!messageBoxHelpIcon.ToString().Equals(string.Empty) && (messageBoxHelpIcon == CustomMessageBox.MessageBoxIcon.Warning || messageBoxHelpIcon == CustomMessageBox.MessageBoxIcon.Error))
                customMessage.MessageIcon = messageBoxHelpIcon;
            else
                customMessage.MessageIcon = CustomMessageBox.MessageBoxIcon.Information;
            customMessageBox.ShowDialog();
        }

        /// <summary>
        /// This will display warning message
        /// </summary>
        /// <param name="strMsgVal">Message to be displayed</param>
        public static void ShowWarningMsg(string strMsgVal)
        {
            // Same icon rule as ShowOkMsg, with Warning as the default, so the only way to get an
            // Error icon here is to set messageBoxHelpIcon to Error.
            customMessageBox = new chMessageBox();
            customMessage = new CustomMessageBox();
            customMessage.MessageText = strMsgVal;
            customMessage.MessageButtons = CustomMessageBox.MessageBoxButtons.Ok;
            if (!messageBoxHelpIcon.ToString().Equals(string.Empty) && (messageBoxHelpIcon == CustomMessageBox.MessageBoxIcon.Warning || messageBoxHelpIcon == CustomMessageBox.MessageBoxIcon.Error))
                customMessage.MessageIcon = messageBoxHelpIcon;
            else
                customMessage.MessageIcon = CustomMessageBox.MessageBoxIcon.Warning;
            customMessageBox.ShowDialog();
        }

        /// <summary>
        /// This will display the error message to the user
        /// </summary>
        /// <param name="strMsgVal">Message to be displayed</param>
        /// <param name="messageBoxDeviceImage"></param>
        public static void ShowErrorMsg(string strMsgVal, string messageBoxDeviceImage = "")
        {
            // Defaults to the Error icon and also passes the optional device image, which the
            // plain Ok and Warning helpers do not set.
            customMessageBox = new chMessageBox();
            customMessage = new CustomMessageBox();
            customMessage.MessageText = strMsgVal;
            customMessage.MessageButtons = CustomMessageBox.MessageBoxButtons.Ok;
            customMessage.MessageBoxDeviceImage = messageBoxDeviceImage;
            if (!messageBoxHelpIcon.ToString().Equals(string.Empty) && (messageBoxHelpIcon == CustomMessageBox.MessageBoxIcon.Warning || messageBoxHelpIcon == CustomMessageBox.MessageBoxIcon.Error))
                customMessage.MessageIcon = messageBoxHelpIcon;
            else
                customMessage.MessageIcon = CustomMessageBox.MessageBoxIcon.Error;
            customMessageBox.ShowDialog();
        }

        /// <summary>
        /// This will display the error message to the user and returns the result
        /// </summary>
        /// <param name="strMsgVal">Message to be displayed</param>
        /// <returns>Message box dialog result</returns>
        public static bool ShowErrorMsgWithResult(string strMsgVal)
        {
            // Identical to ShowErrorMsg without the device image, except that the caller gets
            // DialogResult back as a bool; null becomes false.
            customMessageBox = new chMessageBox();
            customMessage = new CustomMessageBox();
            customMessage.MessageText = strMsgVal;
            customMessage.MessageButtons = CustomMessageBox.MessageBoxButtons.Ok;
            if (!messageBoxHelpIcon.ToString().Equals(string.Empty) && (messageBoxHelpIcon == CustomMessageBox.MessageBoxIcon.Warning || messageBoxHelpIcon == CustomMessageBox.MessageBoxIcon.Error))
                customMessage.MessageIcon = messageBoxHelpIcon;
            else
                customMessage.MessageIcon = CustomMessageBox.MessageBoxIcon.Error;
            customMessageBox.ShowDialog();
            return Convert.ToBoolean(customMessageBox.DialogResult);
        }

        /// <summary>
        /// This will display a message box with Save, Don't Save and Cancel as options
        /// </summary>
        /// <param name="strMsgVal">Message to display</param>
        /// <returns>The button pressed by the user</returns>
        public static SelectedButton SaveDontSaveCancelMsg(string strMsgVal)
        {
            // The icon is fixed at Question, and messageBoxHelpIcon is not consulted. The caller
            // gets the window's selectedButton rather than DialogResult, which is how the three
            // choices stay distinguishable.
            customMessageBox = new chMessageBox();
            customMessage = new CustomMessageBox();
            customMessage.MessageText = strMsgVal;
            customMessage.MessageButtons = CustomMessageBox.MessageBoxButtons.SaveDontSaveExit;
            customMessage.MessageIcon = CustomMessageBox.MessageBoxIcon.Question;
            customMessageBox.ShowDialog();
            return customMessageBox.selectedButton;

        }

        /// <summary>
        /// This will call custom yes no message box
        /// </summary>
        /// <param name="strMsgVal">Messsage to be displayed</param>
        /// <returns>Message box dialog result</returns>
        public static bool ShowYesNoCancelMsg(string strMsgVal)
        {
            // The three-way answer is reduced to a bool: true only when DialogResult is true,
            // false when it is false or null.
            customMessageBox = new chMessageBox();
            customMessage = new CustomMessageBox();
            customMessage.MessageText = strMsgVal;
            customMessage.MessageButtons = CustomMessageBox.MessageBoxButtons.YesNoCancel;
            if (!messageBoxHelpIcon.ToString().Equals(string.Empty) && (messageBoxHelpIcon == CustomMessageBox.MessageBoxIcon.Warning || messageBoxHelpIcon == CustomMessageBox.MessageBoxIcon.Error))
                customMessage.MessageIcon = messageBoxHelpIcon;
            else
                customMessage.MessageIcon = CustomMessageBox.MessageBoxIcon.Question;
            customMessageBox.ShowDialog();
            return Convert.ToBoolean(customMessageBox.DialogResult);
        }

        #endregion

        /// <summary>
        /// This method is used to,
        /// 1. to support the dragging for child window on click and hold on header
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">mouse button event</param>
        private void progressWindowHeaderGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets a window be moved by dragging a header Grid in its template. The grid's
            // TemplatedParent must be the Window. DragMove requires the left button to be pressed,
            // which this MouseLeftButtonDown event guarantees.
            Grid selectedGrid = sender as Grid;
            if (selectedGrid != null)
            {
                Window selectedWindow = selectedGrid.TemplatedParent as Window;
                if (selectedWindow != null)
                    selectedWindow.DragMove();
            }
        }

        /// <summary>
        /// This method will check for any unsaved changes on current active user control
        /// </summary>
        public static bool CheckForChanges(bool showConfirmationmsg = true)
        {
            // Starts as true, so when no page is recorded, or the page lacks an
            // AskUserToDiscardChange method, the caller may proceed as if nothing is unsaved.
            bool isChangesOkay = true;
            MethodInfo methodInfo;
            if (GeneralDeclaration.currentSelectedPage != null && GeneralDeclaration.currentSelectedPage.PageName != null)
            {
                switch (GeneralDeclaration.currentSelectedPage.PageType)
                {
                    case PageType.UserControl:
                        UserControl ucObj = GeneralDeclaration.currentSelectedPage.PageName as UserControl;
                        if (ucObj != null)
                        {
                            // GetMethod finds only a public method by name. A user control's
                            // AskUserToDiscardChange must take exactly one argument (the bool
                            // passed here), while a window's must take none, or Invoke fails.
                            methodInfo = ucObj.GetType().GetMethod("AskUserToDiscardChange");
                            if (methodInfo != null)
                                isChangesOkay = HelperMethods.ConvertToBoolean(methodInfo.Invoke(ucObj, new object[] { showConfirmationmsg }));
                        }
                        break;
                    case PageType.ChildWindow:
                        Window childWindow = GeneralDeclaration.currentSelectedPage.PageName as Window;
                        if (childWindow != null)
                        {
                            methodInfo = childWindow.GetType().GetMethod("AskUserToDiscardChange");
                            if (methodInfo != null)
                                isChangesOkay = HelperMethods.ConvertToBoolean(methodInfo.Invoke(childWindow, new object[] { }));
                        }
                        break;
                    default:
                        break;
                }
            }
            return isChangesOkay;
        }

        /// <summary>
        /// This will set the current page object
        /// </summary>
        /// <param name="pageType">Page type</param>
        /// <param name="uc">user control, default null</param>
        /// <param name="childWindow">window, default null</param>
        public static void SetCurrentPage(PageType pageType, UserControl uc = null, Window childWindow = null)
        {
            // currentSelectedPage must already exist, because it is dereferenced. Only the
            // argument that matches pageType is stored. For example,
            // SetCurrentPage(PageType.ChildWindow, uc, win) records win and ignores uc, and any
            // other page type clears PageName.
            GeneralDeclaration.currentSelectedPage.PageType = pageType;
            switch (pageType)
            {
                case PageType.UserControl:
                    GeneralDeclaration.currentSelectedPage.PageName = uc;
                    break;
                case PageType.ChildWindow:
                    GeneralDeclaration.currentSelectedPage.PageName = childWindow;
                    break;
                default:
                    GeneralDeclaration.currentSelectedPage.PageName = null;
                    break;
            }
        }

        /// <summary>
        /// This will check if the device is connected to the machine
        /// </summary>
        /// <returns>returns true if the is device is connected, else false</returns>
        public static bool CheckIfDeviceIsConnected()
        {
            // Probes each device assigned to the selected user and stops at the first one that
            // answers. Exceptions from a probe are swallowed. Because the loop stops on the first
            // success, a failed probe leaves the result false.
            PatientService patientService = new PatientService();
            List<string> patientDevices = patientService.GetAllSelectedUserDevices();
            bool isDeviceConnected = false;
            if (null != patientDevices && patientDevices.Count > 0)
            {
                foreach (var device in patientDevices)
                {
                    // Enum.Parse is case-sensitive and sits outside every try block, so a stored
                    // device name that is not a Devices member throws ArgumentException out of
                    // this method. A valid member without a case here falls to default and counts
                    // as not connected.
                    switch ((Devices)Enum.Parse(typeof(Devices), device))
                    {
                        case Devices.SBM45:
                            SBM45 clientSBM45 = new SBM45();
                            try
                            {
                                // The serial-style models (SBM45, SBM44, BM65, BC58, BM47Connect)
                                // are probed on GeneralDeclaration.dataTransferPort. BM70, BF100,
                                // BG64 and the GL glucose meters are probed without a port.
                                isDeviceConnected = clientSBM45.CheckIfDeviceIsConnected(GeneralDeclaration.dataTransferPort);
                            }
                            catch
                            { }
                            break;
                        case Devices.SBM44:
                            SBM44 clientSBM44 = new SBM44();
                            try
                            {
                                isDeviceConnected = clientSBM44.CheckIfDeviceIsConnected(GeneralDeclaration.dataTransferPort);
                            }
                            catch
                            { }
                            break;
                        case Devices.BM65:
                            BM65 clientBM65 = new BM65();
                            try
                            {
                                isDeviceConnected = clientBM65.CheckIfDeviceIsConnected(GeneralDeclaration.dataTransferPort);
                            }
                            catch
                            { }

                            break;
                        case Devices.BM70:
                            BM70 clientBM70 = new BM70();
                            try
                            {
                                isDeviceConnected = clientBM70.CheckIfDeviceIsConnected();
                            }
                            catch
                            { }
                            break;
                        case Devices.BC58:
                            BC58 clientBC58 = new BC58();
                            try
                            {
                                isDeviceConnected = clientBC58.CheckIfDeviceIsConnected(GeneralDeclaration.dataTransferPort);
                            }
                            catch
                            { }
                            break;
                        case Devices.BM47Connect:
                            // The Devices.BM47Connect entry is handled by the BM47 class.
                            BM47 clientBM47 = new BM47();
                            try
                            {
                                isDeviceConnected = clientBM47.CheckIfDeviceIsConnected(GeneralDeclaration.dataTransferPort);
                            }
                            catch
                            { }
                            break;
                        //Scale Connected Device Checking
                        case Devices.BF100:
                            BF100 clientBF100 = new BF100();
                            try
                            {
                                isDeviceConnected = clientBF100.CheckIfDeviceIsConnected();
                            }
                            catch
                            { }
                            break;
                        case Devices.BG64:
                            BG64 clientBG64 = new BG64();
                            try
                            {
                                isDeviceConnected = clientBG64.CheckIfDeviceIsConnected();
                            }
                            catch
                            { }
                            break;
                        //Glucose Connected Device Checking
                        case Devices.GL32:
                            GL32 clientGL32 = new GL32();
                            try
                            {
                                isDeviceConnected = clientGL32.CheckIfDeviceIsConnected();
                            }
                            catch (Exception exp)
                            { }
                            break;

                        case Devices.GL40:
                            GL40 clientGL40 = new GL40();
                            try
                            {
                                isDeviceConnected = clientGL40.CheckIfDeviceIsConnected();
                            }
                            catch (Exception exp)
                            { }
                            break;

                        case Devices.GL44:
                            GL44 clientGL44 = new GL44();
                            try
                            {
                                isDeviceConnected = clientGL44.CheckIfDeviceIsConnected();
                            }
                            catch (Exception exp)
                            { }
                            break;

                        case Devices.GL50:
                            GL50 clientGL50 = new GL50();
                            try
                            {
                                isDeviceConnected = clientGL50.CheckIfDeviceIsConnected();
                            }
                            catch (Exception exp)
                            { }
                            break;

                        default:
                            break;
                    }
                    // Leaves the loop once any device reports connected. Later devices are not
                    // probed, so the order of the user's device list decides which probes run.
                    if (isDeviceConnected)
                        break;
                }
            }

            return isDeviceConnected;
        }

        /// <summary>
        /// The timer display if the application is busy processing some task
        /// </summary>
        public static void ShowHideBusyIndicator(bool set = true)
        {
            // Showing makes the indicator visible every time, but changes the busy flag, wait
            // cursor and main-window hit testing only if it is not already busy. Hiding clears all
            // three unconditionally but leaves Visibility as Visible. Calls are not counted, so
            // one hide after two shows ends the busy state.
            if (set)
            {
                busyIndicator.Visibility = Visibility.Visible;
                if (busyIndicator.IsBusy != true)
                {
                    busyIndicator.IsBusy = true;
                    // Mouse.OverrideCursor applies application-wide, so every window shows the
                    // wait cursor until it is reset to null.
                    Mouse.OverrideCursor = Cursors.Wait;
                    mainWindow.IsHitTestVisible = false;
                }
            }
            else
            {
                if (busyIndicator.IsBusy == true)
                {
                    busyIndicator.IsBusy = false;
                }
                Mouse.OverrideCursor = null;
                mainWindow.IsHitTestVisible = true;
            }
        }

        /// <summary>
        /// This method will save the data of the user on current page and return boolean result
        /// </summary>
        public static bool SaveUserDataOnCurrentPage()
        {
            // Only a user-control page can save here; a child window or an unknown page type
            // returns false. Unlike CheckForChanges, this method dereferences currentSelectedPage
            // without a null check.
            bool boolResult = false;
            switch (GeneralDeclaration.currentSelectedPage.PageType)
            {
                case PageType.UserControl:
                    UserControl ucObj = GeneralDeclaration.currentSelectedPage.PageName as UserControl;
                    if (ucObj != null)
                    {
                        // The page's public SaveData must take one bool argument; false is passed.
                        // If the method is absent, the result stays false.
                        MethodInfo methodInfo = ucObj.GetType().GetMethod("SaveData");
                        if (methodInfo != null)
                            boolResult = HelperMethods.ConvertToBoolean(methodInfo.Invoke(ucObj, new object[] { false }));
                    }
                    break;
                default:
                    break;
            }
            return boolResult;
        }

        /// <summary>
        /// This wll initialize the time of measurement to be searched for glucose measurements
        /// </summary>
        void InitializeSearchCriteriaForGlucoseMeasurements()
        {
            // Starting with all seven glucose time blocks means the default filter excludes no
            // measurement slot. A new list replaces any earlier one.
            GeneralDeclaration.glucoseSearchTimeSlots = new List<GlucoseTimeBlocks>();
            GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Pre_Breakfast);
            GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Post_Breakfast);
            GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Pre_Lunch);
            GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Post_Lunch);
            GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Pre_Dinner);
            GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Post_Dinner);
            GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Bedtime);
        }

        /// <summary>
        /// This wll initialize the time of measurement to be searched for blood pressure measurements
        /// </summary>
        void InitializeSearchCriteriaForBloodPresureMeasurements()
        {
            // The default blood-pressure filter likewise covers all four time periods.
            GeneralDeclaration.bloodPresureSearchTimeSlots = new List<TimePeriod>();
            GeneralDeclaration.bloodPresureSearchTimeSlots.Add(TimePeriod.Morning);
            GeneralDeclaration.bloodPresureSearchTimeSlots.Add(TimePeriod.Daytime);
            GeneralDeclaration.bloodPresureSearchTimeSlots.Add(TimePeriod.Evening);
            GeneralDeclaration.bloodPresureSearchTimeSlots.Add(TimePeriod.Night);
        }

        /// <summary>
        /// This will dynamically generate the symbol name on the y axis of the graph
        /// </summary>
        /// <param name="grid">Grid to be created</param>
        /// <param name="val">value of the cell to be populated</param>
        /// <param name="rowNum">row number</param>
        public static void CreateGridItemForAxisY(Grid grid, string val, int rowNum, int totRows, int noOfMinorTicks)
        {
            //Row definition for creating new row
            if (rowNum != totRows)
                grid.RowDefinitions.Add(new RowDefinition());

            //create the major axis and add to the grid
            TextBlock textBlock = new TextBlock();
            textBlock.HorizontalAlignment = HorizontalAlignment.Center;
            if (rowNum == totRows)
                textBlock.VerticalAlignment = VerticalAlignment.Bottom;
            else
                textBlock.VerticalAlignment = VerticalAlignment.Top;
            textBlock.TextAlignment = TextAlignment.Right;
            textBlock.Text = val;
            textBlock.Style = Application.Current.Resources["AxisText"] as Style;
            // The first and last labels sit flush. Inner labels are pulled up 8 units by a
            // negative top margin, which moves each one up over the line at the top of its row.
            if (rowNum == 0 || rowNum == totRows)
                textBlock.Margin = new Thickness(0, 0, 0, 0);
            else
                textBlock.Margin = new Thickness(0, -8, 0, 0);
            grid.Children.Add(textBlock);
            if (rowNum == totRows)
                Grid.SetRow(textBlock, rowNum - 1);
            else
                Grid.SetRow(textBlock, rowNum);

            //create a new grid for inner lines
            Grid gridLines = new Grid();
            gridLines.HorizontalAlignment = HorizontalAlignment.Right;
            gridLines.VerticalAlignment = VerticalAlignment.Stretch;

            //add inner lines to the grid
            for (int i = 0; i < noOfMinorTicks; i++)
            {
                gridLines.RowDefinitions.Add(new RowDefinition());
                Border border = new Border();
                gridLines.Children.Add(border);
                border.Height = 1;
                border.Width = 8;
                border.Background = Brushes.Black;
                border.VerticalAlignment = VerticalAlignment.Bottom;
                // The bar in the last minor-tick row is hidden, so each major row shows
                // noOfMinorTicks − 1 visible bars; for example, 5 gives 4.
                if (i == noOfMinorTicks - 1)
                    border.Visibility = Visibility.Hidden;
                Grid.SetRow(border, i);
            }

            //add this grid to the main parent grid
            grid.Children.Add(gridLines);
            // The tick grid follows the same row rule as the label, so the final call places it in
            // row totRows − 1.
            if (rowNum == totRows)
                Grid.SetRow(gridLines, rowNum - 1);
            else
                Grid.SetRow(gridLines, rowNum);
        }

        /// <summary>
        /// This method will return the WHO grade for a particular WHO grade enum selected
        /// </summary>
        /// <param name="grade">WHO grade</param>
        /// <returns>string</returns>
        public static string GetWHOToolTip(WHOGrade grade)
        {
            // Maps a grade to its localized legend text. Optimum reads the key ending in Optimal.
            // None and any unlisted value give an empty string.
            switch (grade)
            {
                case WHOGrade.Grade3:
                    return Application.Current.Resources["DistributedAnalysis_LegendName_Grade3"].ToString();
                case WHOGrade.Grade2:
                    return Application.Current.Resources["DistributedAnalysis_LegendName_Grade2"].ToString();
                case WHOGrade.Grade1:
                    return Application.Current.Resources["DistributedAnalysis_LegendName_Grade1"].ToString();
                case WHOGrade.HighNormal:
                    return Application.Current.Resources["DistributedAnalysis_LegendName_HighNormal"].ToString();
                case WHOGrade.Normal:
                    return Application.Current.Resources["DistributedAnalysis_LegendName_Normal"].ToString();
                case WHOGrade.Optimum:
                    return Application.Current.Resources["DistributedAnalysis_LegendName_Optimal"].ToString();
                case WHOGrade.None:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// This will return Bitmap image for a particular path
        /// </summary>
        /// <param name="path">path of the file</param>
        /// <param name="urikind">default set to relative</param>
        /// <returns>a bitmap image</returns>
        public static BitmapImage GetBitmapImage(string path, UriKind urikind = UriKind.Relative)
        {
            // UriSource must be set between BeginInit and EndInit. The Uri constructor throws
            // UriFormatException for a path that does not fit the requested UriKind, which is
            // Relative by default.
            BitmapImage bmpImage = new BitmapImage();
            bmpImage.BeginInit();
            bmpImage.UriSource = new Uri(path, urikind);
            bmpImage.EndInit();

            return bmpImage;
        }

        /// <summary>
        /// This will show / hide the DateRange text
        /// </summary>
        /// <param name="hide">boolean value to hide</param>
        public static void ShowHideDateRange(bool hide = true)
        {
            // Passing false fills both text blocks from GeneralDeclaration's dates.
            // ToShortDateString follows the thread culture, whose ShortDatePattern SetAppCulture
            // set from the user's DateFormat.
            if (!hide)
            {
                FromDate.Text = GeneralDeclaration.FromDate.ToShortDateString();
                ToDate.Text = GeneralDeclaration.ToDate.ToShortDateString();
                DateRangeStackPanel.Visibility = Visibility.Visible;
            }
            else
                DateRangeStackPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This will calculate the axis y max and min values based on the min and max value of the distributed analysis graph
        /// </summary>
        /// <param name="radChart">radchart object to be set</param>
        /// <param name="min">min value from the query</param>
        /// <param name="max">max value from the query</param>
        public static void SetYAxes(RadChart radChart, int min, int max, DeviceClassName deviceClassName, decimal maxValue = 0)
        {
            // Despite its name, calulatedMax holds the axis minimum and end holds the axis
            // maximum. If min, max and maxValue are all zero, the method returns before touching
            // the chart, leaving its previous axis settings.
            int start = 0;
            int end = 0;
            int calulatedMax = 0;
            double currentStep = 0;
            int steps = 0;

            //Setting default Heigth for odd values
            if (max == min)
            {
                // Equal min and max get a half-step axis around the value. For example, min = max
                // = 80 with maxValue 80.4 gives a minimum of 79, max 81, end 82 and step 0.5.
                calulatedMax = min - 1;
                end = max + 1;
                currentStep = 1;

                if (max == 0 && maxValue == 0)
                {
                    currentStep = 0;
                    return;
                }
                else
                {
                    max = (int)maxValue + 1;
                    end = max + 1;
                    currentStep = 0.5;
                }
            }
            else
            {
                // Bounds are first rounded outward to multiples of 5 (range under 30) or 10. The
                // minimum is floored at 0.
                int range = max - min;
                if (range < 30)
                    steps = 5;
                else
                    steps = 10;

                if (min % steps == 0)
                    calulatedMax = min;
                else
                    calulatedMax = min - (min % steps);

                if (calulatedMax < 0)
                    calulatedMax = 0;

                if (max % steps == 0)
                    end = max;
                else
                    end = max + (steps - (max % steps));

                if (range < 5)
                {
                    currentStep = 1;
                    end = GetFinalEndValue(end, 1, max);
                    calulatedMax = GetFinalStartValue(calulatedMax, 1, min);
                }
                else if (range < 10)
                {
                    currentStep = 2;
                    end = GetFinalEndValue(end, 2, max);
                    calulatedMax = GetFinalStartValue(calulatedMax, 2, min);
                }
                else
                {
                    // count uses decimal Math.Round, which rounds midpoints to even. The candidate
                    // step is 10·count, snapped to 5, 10, 25, 50, 100, 500 or 1000; only
                    // activity-sensor charts can keep 5000, 10000 or 25000. For example, min = 62,
                    // max = 141: range 79, bounds 60 and 150, count 4 → 40 → step 25. The end
                    // becomes 175 and the start 25.
                    int count = (int)Math.Round(((decimal)range / 20));
                    currentStep = 10 * count;

                    if (currentStep > 25000 && deviceClassName == DeviceClassName.ActivitySensor)
                        currentStep = 25000;
                    else if (currentStep > 10000 && deviceClassName == DeviceClassName.ActivitySensor)
                        currentStep = 10000;
                    else if (currentStep > 5000 && deviceClassName == DeviceClassName.ActivitySensor)
                        currentStep = 5000;
                    //For Other devices
                    else if (currentStep > 1000)
                        currentStep = 1000;
                    else if (currentStep > 500)
                        currentStep = 500;
                    else if (currentStep > 100)
                        currentStep = 100;
                    else if (currentStep >= 50)
                    {
                        currentStep = 50;
                    }
                    else if (currentStep >= 25)
                    {
                        currentStep = 25;
                    }
                    else if (currentStep >= 10)
                    {
                        currentStep = 10;
                    }
                    else
                        currentStep = 5;

                    end = GetFinalEndValue(end, (int)currentStep, max);
                    calulatedMax = GetFinalStartValue(calulatedMax, (int)currentStep, min);
                }
            }

            // A non-positive minimum is pinned to 0. With steps below 5, an odd end drops by one.
            // For example, the equal-value case with min = max = 0 and maxValue 3.2 gives end 5,
            // which becomes 4.
            if (calulatedMax <= 0)
            {
                calulatedMax = 0;
                if (currentStep < 5)
                {
                    if ((end % 2) != 0)
                        end = end - 1;
                }
            }

            // Only blood-pressure and scale charts have their maximum capped, at 300 and 700;
            // other device classes keep the computed end.
            if (deviceClassName == DeviceClassName.BloodPressure)
            {
                if (end > 300)
                    end = 300;
            }
            else if (deviceClassName == DeviceClassName.Scale)
            {
                if (end > 700)
                    end = 700;
            }


            // Turning off AutoRange makes the chart use exactly these three values instead of
            // recomputing its own.
            radChart.DefaultView.ChartArea.AxisY.AutoRange = false;
            radChart.DefaultView.ChartArea.AxisY.MinValue = calulatedMax;
            radChart.DefaultView.ChartArea.AxisY.MaxValue = end;
            radChart.DefaultView.ChartArea.AxisY.Step = currentStep;
        }

        /// <summary>
        /// Moves the start one step lower and snaps it to a multiple of the step. For steps under
        /// 5, it then raises the start while it lies more than two steps below min. For example,
        /// start 70, step 1, min 72: 69, then 70, since 72 &lt; 72 fails.
        /// </summary>
        private static int GetFinalStartValue(int start, int steps, int min)
        {
            start = start - steps;
            if ((start % steps) != 0)
                start = start - (start % steps);

            if (steps < 5)
            {
                while ((start + (steps * 2)) < min)
                    start = start + steps;
            }

            return start;
        }

        /// <summary>
        /// Mirror of GetFinalStartValue: it moves the end one step higher, snaps it up to a
        /// multiple, and for steps under 5 lowers it while it lies more than two steps above
        /// maxValue. For example, end 75, step 1, max 75 gives 76, since 74 &gt; 75 fails.
        /// </summary>
        private static int GetFinalEndValue(int end, int steps, int maxValue)
        {
            end = end + steps;
            if ((end % steps) != 0)
                end = end + (steps - (end % steps));

            if (steps < 5)
            {
                while ((end - (steps * 2)) > maxValue)
                    end = end - steps;
            }
            return end;
        }

        /// <summary>
        /// THis method will return the number of minor ticks
        /// </summary>
        /// <param name="ActualStep">the actual step</param>
        /// <returns>Integer</returns>
        public static int GetMinorTics(int ActualStep)
        {
            // Picks the first divisor from 5 down to 2 that divides the step, otherwise 1, so the
            // result is always between 1 and 5. For example, 25 → 5, 12 → 4, 9 → 3, 14 → 2, 7 → 1,
            // and 0 → 5.
            int minorTics = 0;

            if ((ActualStep % 5) == 0)
                minorTics = 5;
            else if ((ActualStep % 4) == 0)
                minorTics = 4;
            else if ((ActualStep % 3) == 0)
                minorTics = 3;
            else if ((ActualStep % 2) == 0)
                minorTics = 2;
            else if ((ActualStep % 1) == 0)
                minorTics = 1;

            return minorTics;
        }

        /// <summary>
        /// This method will check for the latest application update
        /// </summary>
        public static void CheckForApplicationUpdate()
        {
            try
            {
                // The update service is contacted only after the PingUrl request succeeds; the
                // PingUrl key must be present in appSettings.
                if (App.IsConnectedToInternet(ConfigurationManager.AppSettings["PingUrl"].ToString()))
                {
                    UpdateCheckClient client = new UpdateCheckClient();
                    var currentVersion = GeneralDeclaration.version;
                    UpdateCheckResult result = client.CheckUpdate(currentVersion);
                    if (result.UpdateResult == EnumerationUpdateCheckStatus.AlreadyOnCurrentUpdate)
                    {
                    }
                    else if (result.UpdateResult == EnumerationUpdateCheckStatus.ServerError)
                    {
                        // A server error reports the service's own ErrorString through clsShowMsg.
                        // An up-to-date version shows nothing at all.
                        clsShowMsg.ShowOkMsg(result.ErrorString);
                    }
                    else if (result.UpdateResult == EnumerationUpdateCheckStatus.UpdatedVersionAvailable)
                    {
                        // A null dialog result converts to false, so closing the prompt without
                        // confirming does not open anything.
                        bool redirectToWebpage = Convert.ToBoolean(new MessageBoxTest() { txtblkMessage = { Text = Application.Current.Resources["NewUpdateAvailable"].ToString() } }.ShowDialog());
                        Uri downloadUri;
                        // The download link is launched only when it parses as an absolute http or
                        // https URI. Relative strings and other schemes are ignored even if the
                        // user confirmed.
                        if (redirectToWebpage && Uri.TryCreate(result.DownloadUrl, UriKind.Absolute, out downloadUri)
                            && (downloadUri.Scheme == Uri.UriSchemeHttp || downloadUri.Scheme == Uri.UriSchemeHttps))
                            Process.Start(new ProcessStartInfo(downloadUri.AbsoluteUri));

                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        #region Update Service Utility

        public static Boolean IsConnectedToInternet(string pingURL)
        {
            // Returns true only for an HTTP 200 response within GeneralDeclaration.RequestTimeout
            // milliseconds. GetResponse throws WebException for error statuses, timeouts and DNS
            // failures, and the catch turns all of these into false. The process's default network
            // credentials are sent for servers or proxies that require authentication.
            Boolean result = false;
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(pingURL);
                webRequest.Timeout = GeneralDeclaration.RequestTimeout;
                webRequest.Credentials = CredentialCache.DefaultNetworkCredentials;
                HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse();
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                    result = true;
            }
            catch (Exception ex)
            {

            }
            return result;
        }

        /// <summary>
        /// This method will terminate the update check thread
        /// </summary>
        public static void AbortUpdateThread()
        {
            // updateCheckThread must be assigned before this is called. ThreadState must equal
            // Running exactly, so a thread that is sleeping or waiting (WaitSleepJoin), not yet
            // started, or already finished is left alone.
            if (updateCheckThread.ThreadState == System.Threading.ThreadState.Running)
                updateCheckThread.Abort();
        }
        #endregion

        #region Activity sensor objects

        public static ucASTabControl asTabControl;
        public static ucASData ASData;
        public static chAddEditASMeasurement addEditASMeasurements;
        /// <summary>
        /// Read by AbortUpdateThread, which dereferences it without a null check.
        /// </summary>
        public static Thread updateCheckThread;
        public static ucASSetting ASSetting;



        #endregion
    }
}
