/*
 * Hosts the application shell. The constructor shows a splash screen, adds the header and hooks
 * the load and close events. The load handler closes the splash, publishes key controls through
 * static App fields, sizes the window, and picks which patient and page to show. Pages are swapped
 * by replacing the child of one navigation border. When no patient exists, the user may restore a
 * database file, which is copied by a migration step before the application shuts down and
 * restarts. Closing checks for a connected device and unsaved data, then records the selected
 * patient's last access.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Telerik.Windows.Controls;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Core.Entity;
using System.Windows.Threading;
using System.ComponentModel;
using Microsoft.Win32;
using System.Data;
using DataMigration;
using System.Windows.Media.Imaging;
namespace Belrilin.HealthCoach.Client
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// To manage single or double click event
        /// </summary>
        private bool blnSingleClick;

        private string messageToDisplay;

        /// <summary>
        /// To manage single or double click event
        /// </summary>
        private readonly DispatcherTimer threadTimerforDoubleClick;

        /// <summary>
        /// For Service object
        /// </summary>
        CommonService commonService;

        /// <summary>
        /// For Patient Service object
        /// </summary>
        private PatientService patientService;

        /// <summary>
        /// Kept as a field so that, after OpenDialog returns, the caller can read FileName from the
        /// same dialog instance.
        /// </summary>
        OpenFileDialog openFileDialog;

        #region [ Constructor ]
        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            HelperMethods.WriteLog("MainWindow start");
            // The splash is shown before InitializeComponent so it covers the XAML load;
            // MainWindow_Loaded closes it again.
            Splasher.Splash = new SplashScreen();
            Splasher.ShowSplash();
            InitializeComponent();
            this.Loaded += MainWindow_Loaded;
            // Must be set before Loaded runs, because NavigateToPage writes to
            // App.MainPageNavigationBorder rather than to the local control.
            App.MainPageNavigationBorder = bdrMainPageNavigation;
            // The header instance is kept on App so that the load handler can later call
            // FillPatientCombo and CheckForUsers on it.
            App.ucHeader = new ucHeader();
            MainWindowMenuControlGrid.Children.Add(App.ucHeader);
            this.Closing += MainWindow_Closing;

            HelperMethods.WriteLog("MainWindow : set title start");
            this.Title = GeneralDeclaration.applicationTitle;         
            if (GeneralDeclaration.testMode)
            {
                this.Title += " [Testmode]";
            }
            HelperMethods.WriteLog("MainWindow : set title end");

            threadTimerforDoubleClick = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(250) };           
            // The handler stops the timer, so each Start produces exactly one tick.
            threadTimerforDoubleClick.Tick += threadTimerforDoubleClick_Tick;
            HelperMethods.WriteLog("MainWindow end");
        }
        #endregion

        #region [ Event ]

        /// <summary>
        /// Main window loaded event
        /// load All Patient in Master Patient
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            HelperMethods.WriteLog("MainWindow_Loaded start");
            try
            {
                if (Splasher.Splash != null)
                {
                    Splasher.CloseSplash();
                }

                // For its own Loaded event the sender is this window, and the cast stores it on
                // App for access from elsewhere.
                if (sender != null)
                    App.mainWindow = sender as MainWindow;

                // These controls are exposed through static App fields so code outside this window
                // can reach the busy indicator and the date range display.
                App.busyIndicator = this.busyIndicator;
                App.DateRangeStackPanel = this.stkDateCriteria;
                App.FromDate = this.txtblkFromDate;
                App.ToDate = this.txtblkToDate;

                double intScreenWidth = SystemParameters.PrimaryScreenWidth;
                double intScreenHeight = SystemParameters.PrimaryScreenHeight;
                // Both sides must exceed the limit. A 1366x768 screen fails the height test and
                // opens maximized, while a 1920x1080 screen gets a normal 1024x768 window.
                if (intScreenWidth > 1024 && intScreenHeight > 768)
                {
                    //Dynamically give height and width
                    this.Width = 1024;
                    this.Height = 768;
                    WindowState = WindowState.Normal;
                }
                else
                {
                    WindowState = WindowState.Maximized;
                }

                ////show startup guide on application launch

                if (!GeneralDeclaration.settings.IsShowStartupGuide)
                {
                    chStartupGuide obj = new chStartupGuide();
                    obj.ShowDialog();
                    // Stored once shown, so the guide opens at the first start only.
                    GeneralDeclaration.settings.IsShowStartupGuide = true;
                    new SettingsService().UpdateSettings(GeneralDeclaration.settings);
                }


                #region [ Get Last Accessed Patient ]

                patientService = new PatientService();

                HelperMethods.WriteLog("MainWindow_Loaded :SelectPatientFullName start");
                GeneralDeclaration.patientList = patientService.SelectPatientFullName();
                HelperMethods.WriteLog("MainWindow_Loaded :SelectPatientFullName end");
                
                // When user profile is empty ask to restore the database
                if (GeneralDeclaration.patientList == null  || GeneralDeclaration.patientList.Count == 0)
                {
                   // A Yes starts the file picker. A No, or a cancelled picker, shows the user
                   // profile page and returns before patient selection and the home page run.
                   if (App.ShowYesNoMsg(Application.Current.Resources["MainWindowRestoreDatabaseMessage"].ToString(), ""))
                        {
                        try
                        {
                            // The dialog opens on the desktop with this name preselected; val is
                            // null or false when the user cancels.
                            System.Nullable<bool> val = OpenDialog("Belrilin");

                            if (val == true)
                            {
                                // Read from the field that OpenDialog filled, since OpenDialog
                                // returns only the dialog result.
                                string migrationSourcePath = openFileDialog.FileName;
                                // The busy indicator is not hidden here, because DoMigration ends
                                // by shutting down and restarting the application.
                                App.ShowHideBusyIndicator(true);
                                // Call data migration to restore the content
                                DoMigration(migrationSourcePath, MigrationMode.RestoreApplication.ToString());
                            }
                            else
                            {
                                // If user cancels the restore process then just show the user profile tab
                                                     
                                 ucUserProfileTabControl objucUserProfileTabControl = new ucUserProfileTabControl();
                                 NavigateToPage(objucUserProfileTabControl);
                                return;
                            }
                           
                        }
                        catch (Exception ex)
                        {
                            // A failed restore is reported, and loading then continues below with
                            // the same null or empty patient list.
                            GeneralMethods.HandleError(ex);
                            
                        }

                   }
                   else
                   {
                       // If user cancels the restore process then just show the user profile tab
                       ucUserProfileTabControl objucUserProfileTabControl = new ucUserProfileTabControl();
                       NavigateToPage(objucUserProfileTabControl);
                       return;
                   }
               }
               // With exactly one patient, that patient becomes the selection without consulting
               // the last-access flag.
               if (GeneralDeclaration.patientList != null && GeneralDeclaration.patientList.Count == 1)

                  GeneralDeclaration.currentSelectedPatientId = GeneralDeclaration.patientList.ElementAt(0).PatientID;
                HelperMethods.WriteLog("MainWindow_Loaded :SelectLastAccessedPatient start");
                if (GeneralDeclaration.patientList != null && GeneralDeclaration.patientList.Count > 1)
                {
                    patientService = new PatientService();
                    //get last accessed user
                    Patient lastAccessedUser = GeneralDeclaration.patientList.Where(p => p.HasLastAccessed).FirstOrDefault();

                    // If several patients exist but none has HasLastAccessed set, nothing is
                    // selected here; if more than one has it set, the first in list order wins.
                    if (lastAccessedUser != null)
                    {
                            GeneralDeclaration.IsSelectUser = true;
                            GeneralDeclaration.currentSelectedPatientId = lastAccessedUser.PatientID;
                            GeneralDeclaration.currentPatientDetails = lastAccessedUser;
                    }
                }
                HelperMethods.WriteLog("MainWindow_Loaded :SelectLastAccessedPatient end");
                #endregion

                // Runs even when no patient was selected; any patients returned are passed to a
                // modal dialog that must close before the home page appears.
                List<Patient> usersWithMissingInformation = patientService.FindUsersWithMissingDetails();

                if (usersWithMissingInformation != null && usersWithMissingInformation.Count > 0)
                {
                    chAddMissingInformation obj = new chAddMissingInformation();
                    obj.patientsMissingInformation = usersWithMissingInformation;
                    obj.ShowDialog();
                }
                // Called only after the patient selection above has been stored in
                // GeneralDeclaration.
                App.ucHeader.FillPatientCombo();
                App.ucHeader.CheckForUsers();
                 ucHomePage objucHomePage = new ucHomePage();
                 NavigateToPage(objucHomePage);
            }
            
            catch (Exception ex)
            {
                // A failure anywhere in loading is reported here, and the home page may then not
                // have been shown.
                GeneralMethods.HandleError(ex);
            }

            HelperMethods.WriteLog("MainWindow_Loaded end");
        }
        /// <summary>
        /// MainWindow_Closing
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // When this flag is false, as DoMigration sets it before restarting, no prompt is
                // shown and the close proceeds.
                if (GeneralDeclaration.quitApplicationFromMainForm)
                {
                    // A connected device blocks exit: the message is shown and the close is
                    // cancelled.
                    if (App.CheckIfDeviceIsConnected())
                    {
                        App.messageBoxHelpIcon = Core.Entity.CustomMessageBox.MessageBoxIcon.DataTransferExit;
                        App.ShowOkMsg(Application.Current.Resources["DeviceRemove"].ToString());
                        e.Cancel = true;
                    }
                    else if (!App.CheckForChanges(false))
                    {
                        // Reached when CheckForChanges(false) returns false. Save exits only if
                        // saving succeeds, Don't Save exits at once, and any other button cancels
                        // the close.
                        switch (App.SaveDontSaveCancelMsg(Application.Current.Resources["ApplicationExitSaveConfirmation"].ToString()))
                        {
                            case (SelectedButton.Save): { bool checkSave = App.SaveUserDataOnCurrentPage(); if (checkSave) Application.Current.Shutdown(); else e.Cancel = true; break; }
                            case (SelectedButton.DontSave): { Application.Current.Shutdown(); break; }
                            default: { e.Cancel = true; break; }
                        }
                    }
                    else
                    {

                        // With no pending changes, a plain yes/no confirmation decides between
                        // shutdown and cancelling the close.
                        if (App.ShowYesNoMsg(Application.Current.Resources["AppExit"].ToString(), ""))
                            Application.Current.Shutdown();
                        else
                            e.Cancel = true;
                    }

                }

                // Runs whether or not the close was cancelled above, and also when no prompt was
                // shown; a selected id of 0 is skipped.
                if (GeneralDeclaration.currentSelectedPatientId != 0)
                    patientService.UpdatePatientForLastAccess(GeneralDeclaration.currentSelectedPatientId);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }
        #endregion

        #region [ Form Methods ]
        /// <summary>
        /// To handel window resolution setting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            HelperMethods.WriteLog("MainWindow : UserControl_SizeChanged start");
            try
            {
                double intCurrentResolution = Application.Current.MainWindow.ActualWidth;
                // The thresholds use the window's ActualWidth: a width of 800 picks the first font
                // set, 1024 and 1280 pick the second, and 1281 or wider picks the third.
                if (intCurrentResolution >= 0 && intCurrentResolution < 1024)
                {
                    // Replacing these resource values updates the elements that reference the keys
                    // as dynamic resources.
                    Application.Current.Resources["FontSizeSmall"] = GeneralDeclaration.FontSizeSmall1;
                    Application.Current.Resources["FontSizeMedium"] = GeneralDeclaration.FontSizeMedium1;
                    Application.Current.Resources["FontSizeBig"] = GeneralDeclaration.FontSizeBig1;
                }
                else if (intCurrentResolution >= 1024 && intCurrentResolution < 1281)
                {
                    Application.Current.Resources["FontSizeSmall"] = GeneralDeclaration.FontSizeSmall2;
                    Application.Current.Resources["FontSizeMedium"] = GeneralDeclaration.FontSizeMedium2;
                    Application.Current.Resources["FontSizeBig"] = GeneralDeclaration.FontSizeBig2;
                }
                else
                {
                    Application.Current.Resources["FontSizeSmall"] = GeneralDeclaration.FontSizeSmall3;
                    Application.Current.Resources["FontSizeMedium"] = GeneralDeclaration.FontSizeMedium3;
                    Application.Current.Resources["FontSizeBig"] = GeneralDeclaration.FontSizeBig3;
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
            HelperMethods.WriteLog("MainWindow : UserControl_SizeChanged end");
        }
        /// <summary>
        /// To load page
        /// </summary>
        public void NavigateToPage(UserControl objUsercontrol)
        {
            // Only one page is shown at a time; assigning Child drops the previous page from the
            // border.
            App.MainPageNavigationBorder.Child = objUsercontrol;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link's absolute URI with the system's default handler, and marks the event
            // handled so the hyperlink does no navigation of its own.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            string BasePath = System.Windows.Forms.Application.StartupPath;
            System.Diagnostics.Process objPro = new System.Diagnostics.Process();
            // English settings open the copy under Documents\en-US and every other language opens
            // the one under Documents\de-DE; both paths are built from the executable's startup
            // folder.
            if (GeneralDeclaration.settings.Language == GeneralDeclaration.englishCulture)
                objPro.StartInfo.FileName = BasePath + "\\Documents\\en-US\\755.533_Evmeria_Ratgeber_D_0310_Low.pdf";
            else
                objPro.StartInfo.FileName = BasePath + "\\Documents\\de-DE\\755.533_Evmeria_Ratgeber_D_0310_Low.pdf";

            objPro.Start();
                       
        }
        private void imgEvmeriaConnect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Shown modally, so the main window is blocked until this dialog closes.
            chEvmeriaConnect obj = new chEvmeriaConnect();
            obj.ShowDialog();
        }
        /// <summary>
        /// To handel the double click & single click event properly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void threadTimerforDoubleClick_Tick(object sender, EventArgs e)
        {
            threadTimerforDoubleClick.Stop();
            blnSingleClick = false;
        }

        public void SetMaximizeButtonImage(string imagePath)
        {
            BitmapImage btnImg = new BitmapImage();
            btnImg.BeginInit();
            btnImg.UriSource = new Uri(imagePath, UriKind.Relative);
            btnImg.EndInit();
        }
        #endregion
        #region [ Exe ]

        /// <summary>
        /// Preselects the given file name on the desktop and allows only the .belrilin extension;
        /// the dialog is kept in a field so the caller can read the chosen path.
        /// </summary>
        public System.Nullable<bool> OpenDialog(string FileName)
        {
            // A new dialog is created on every call, replacing the one stored by the previous
            // call.
            openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            openFileDialog.FileName = FileName;
            openFileDialog.DefaultExt = ".belrilin"; // Required file extension 
            openFileDialog.Filter = "(*.belrilin)|*.belrilin"; // Optional file extensions
            openFileDialog.FilterIndex = 1;
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            openFileDialog.RestoreDirectory = true;

            // Show open file dialog box 
            System.Nullable<bool> result = openFileDialog.ShowDialog();
            // The result is true only when the user confirmed a file; callers compare it with ==
            // true because it is nullable.
            return result;
        }

        public  void DoMigration(string sourcePath, string migrationMode)
        {
            // The path is joined by plain concatenation, so LocalApplicationDataPath must end with
            // a directory separator.
            string destinationPath = GeneralDeclaration.LocalApplicationDataPath + @"Database\Belrilin.mdb";

             DataMigrationRepository _repository = new DataMigrationRepository();
            // migrationMode is the name of a MigrationMode value; MainWindow_Loaded passes
            // RestoreApplication.
            _repository.ExportAccessData(GeneralDeclaration.UserMachineCultureInfo, sourcePath, destinationPath, "", migrationMode);
            

            App.ShowOkMsg(Application.Current.Resources["CloseMessage"].ToString());
            // Cleared before Shutdown so that MainWindow_Closing skips its exit prompts during the
            // restart.
            GeneralDeclaration.quitApplicationFromMainForm = false;
            Application.Current.Shutdown();
            // Starts a new instance of the application after shutdown has been requested.
            System.Windows.Forms.Application.Restart();

        }
        #endregion
    }
}
