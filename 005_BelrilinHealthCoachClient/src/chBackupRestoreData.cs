/*
 * Backs up and restores the application's local Access database from one window, either for the
 * whole system or for a single patient. Backups are plain file copies of the live database to a
 * user-chosen .belrilin file; a single-patient backup then hands the copy to PatientService
 * together with the selected patient's id. Restores run on a BackgroundWorker: the click handlers
 * store sourcePath, migrationMode and, for single-patient restores, firstName and lastName in
 * fields, then start the worker, whose DoWork calls DoMigration with those fields. When the worker
 * finishes, the completed handler reports success or failure and restarts the application either
 * way.
 */
#pragma warning disable 1591

using Enums = Belrilin.HealthCoach.Core.Enums;
namespace Belrilin.HealthCoach.Client {
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using Microsoft.Win32;
    using Belrilin.HealthCoach.Core;
    using Belrilin.HealthCoach.Service;
    using Belrilin.HealthCoach.Core.Entity;
    using System.Collections.Generic;
    using System.Linq;
    using Telerik.Windows.Controls;
    using System.ComponentModel;
    
    
    /// <summary>
    /// chBackupRestoreData
    /// </summary>
    public partial class chBackupRestoreData : System.Windows.Window {
        /// <summary>
        /// openFileDialog
        /// </summary>
        private OpenFileDialog openFileDialog;

        /// <summary>
        /// saveFileDialog
        /// </summary>
        private SaveFileDialog saveFileDialog;

        /// <summary>
        /// user credentials window
        /// </summary>
        public chUserCredentials userCredentials;

        /// <summary>
        /// Source Path
        /// </summary>
        private string sourcePath = string.Empty;

        /// <summary>
        /// Migration mode
        /// </summary>
        private string migrationMode = string.Empty;

        /// <summary>
        /// First Name of user
        /// </summary>
        private string firstName = string.Empty;

        /// <summary>
        /// Last Name of user 
        /// </summary>
        private string lastName = string.Empty;

        /// <summary>
        /// worker object for data migration
        /// </summary>
        private BackgroundWorker dataMigrationWorker;
        
        /// <summary>
        /// Initializes a new instance of the chBackupRestoreData class.
        /// </summary>
        public chBackupRestoreData() {
            // Owner is set before InitializeComponent, tying this window to the main window from
            // the start.
            this.Owner = Application.Current.MainWindow;
            this.InitializeComponent();

            // One worker is created per window and its handlers are attached once; a second
            // RunWorkerAsync while it is still busy throws InvalidOperationException, so only one
            // migration runs at a time.
            this.dataMigrationWorker = new BackgroundWorker();
            this.dataMigrationWorker.DoWork += new DoWorkEventHandler(this.dataMigrationWorker_DoWork);
            this.dataMigrationWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.dataMigrationWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// dataMigrationWorker RunWorkerCompleted event handler.
        /// </summary>
        /// <param name="sender">sender passed automatically.</param>
        /// <param name="e">RunWorkerCompletedEventArgs passed automatically</param>
        private void dataMigrationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs once DoWork has returned, on the UI thread when the worker was started
            // there, so UI controls can be touched; the busy indicator switched on by the restore
            // handlers is cleared here.
            this.dataMigrationBusyIndicator.IsBusy = false;
            // e.Error carries any exception thrown by DoMigration's export step; exceptions from
            // its delete step are caught inside DoMigration and never reach here.
            if (e.Error != null)
            {
                App.ShowErrorMsg(Application.Current.Resources["BackUpDataProblem"].ToString(), string.Empty);
            }
            else
            {
                App.ShowOkMsg(Application.Current.Resources["CloseMessage"].ToString());
            }
            // The flag is cleared before shutdown, and the application is then shut down and a new
            // instance started whether the restore succeeded or failed.
            GeneralDeclaration.quitApplicationFromMainForm = false;
            Application.Current.Shutdown();
            System.Windows.Forms.Application.Restart();
        }

        /// <summary>
        /// dataMigrationWorker DoWork event handler.
        /// </summary>
        /// <param name="sender">sender passed automatically.</param>
        /// <param name="e">DoWorkEventArgs passed automatically</param>
        private void dataMigrationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.DoMigration(this.sourcePath, this.migrationMode);
        }

        /// <summary>
        /// hypbkpSystemData Click Event.
        /// </summary>
        /// <param name="sender">sender passed automatically.</param>
        /// <param name="e">RoutedEventArgs passed Automatically</param>
        private void hypbkpSystemData_Click(object sender, RoutedEventArgs e)
        {
            bool? fileSavedialoqValue;
            // "Belrilin" is only the suggested file name. The dialog adds the .belrilin extension.
            fileSavedialoqValue = this.SaveDialog("Belrilin");
            // ShowDialog returns true only when the user confirms; false or null (cancel) skip the
            // backup.
            if (fileSavedialoqValue == true)
            {
                string destinationPath = this.saveFileDialog.FileName;
                // Plain string concatenation: Database\Belrilin.mdb is appended directly to
                // LocalApplicationDataPath, so that value is used exactly as it stands.
                string belrilinDatabasePath = GeneralDeclaration.LocalApplicationDataPath + "Database\\Belrilin.mdb";

                /// check conditions for files here and copy it in destinationpath.

                if (File.Exists(belrilinDatabasePath))
                {
                    // The overwrite flag is true, so a file already at the chosen path is
                    // replaced.
                    File.Copy(belrilinDatabasePath, destinationPath, true);
                    App.ShowOkMsg(Application.Current.Resources["BackUpOfSystemSuccessful"].ToString());
                }
                else
                {
                    App.ShowErrorMsg(Application.Current.Resources["BackUpError"].ToString(), string.Empty);
                }
            }
        }

        /// <summary>
        /// hypbkpSingleData Click Event.
        /// </summary>
        /// <param name="sender">sender passed automatically.</param>
        /// <param name="e">RoutedEventArgs passed Automatically</param>
        private void hypbkpSingleData_Click(object sender, RoutedEventArgs e)
        {
            // A patient must be selected in the header combo; the suggested file name, though,
            // comes from currentPatientDetails and the id from currentSelectedPatientId.
            if (App.ucHeader.cmbPatientName.SelectedValue != null)
            {
                bool? fileSavedialoqValue;
                // The suggested name is the first and last name, then day, month and year joined
                // by underscores with no zero padding, so day 5 of month 3 gives "_5_3_" followed
                // by the year.
                fileSavedialoqValue = this.SaveDialog(GeneralDeclaration.currentPatientDetails.FirstName + " " + GeneralDeclaration.currentPatientDetails.LastName + "_" + DateTime.Now.Date.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year);
                if (fileSavedialoqValue == true)
                {
                    string destinationPath = this.saveFileDialog.FileName;
                    string belrilinDatabasePath = GeneralDeclaration.LocalApplicationDataPath + "Database\\Belrilin.mdb";

                    /// check conditions for files here and copy it in destinationpath.

                    if (File.Exists(belrilinDatabasePath))
                    {
                        File.Copy(belrilinDatabasePath, destinationPath, true);

                        // This runs only after the copy succeeds and works on the copied file at
                        // destinationPath, together with the selected patient's id; the live
                        // database path is not passed.
                        PatientService patientService = new PatientService();
                        patientService.DeleteDataForBackUp(GeneralDeclaration.currentSelectedPatientId, destinationPath);
                        App.ShowOkMsg(Application.Current.Resources["BackUpOfSingleUserSuccessful"].ToString());
                    }
                    else
                    {
                        App.ShowErrorMsg(Application.Current.Resources["BackUpError"].ToString(), string.Empty);
                    }
                }
            }
            else
            {
                App.ShowOkMsg(Application.Current.Resources["SelectUserForBackUp"].ToString());
            }
        }

        /// <summary>
        /// hyprstSystemData Click Event.
        /// </summary>
        /// <param name="sender">sender passed automatically.</param>
        /// <param name="e">RoutedEventArgs passed Automatically</param>
        private void hyprstSystemData_Click(object sender, RoutedEventArgs e)
        {
            bool? fileOpendialoqValue;
            fileOpendialoqValue = this.OpenDialog("Belrilin");
            if (fileOpendialoqValue == true)
            {
                // sourcePath is read later by DoWork on the worker thread, so it must be set
                // before RunWorkerAsync.
                this.sourcePath = this.openFileDialog.FileName;

                if (App.ShowYesNoMsg(Application.Current.Resources["RestoreDataMessage"].ToString(), string.Empty))
                {
                    // The mode is stored as the enum's name string; DoMigration compares against
                    // the same string to decide whether to delete by name first.
                    migrationMode = Enums.MigrationMode.RestoreApplication.ToString();
                    // The indicator is switched on before the worker starts and switched off again
                    // only in the completed handler.
                    if (!this.dataMigrationBusyIndicator.IsBusy)
                        this.dataMigrationBusyIndicator.IsBusy = true;
                    this.dataMigrationWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// hyprstSingleData Click Event.
        /// </summary>
        /// <param name="sender">sender passed automatically.</param>
        /// <param name="e">RoutedEventArgs passed Automatically</param>
        private void hyprstSingleData_Click(object sender, RoutedEventArgs e)
        {
            bool? fileOpendialoqValue;
            // The same name pattern as the single-patient backup is suggested, so a backup taken
            // today is offered by default; any .belrilin file can still be picked.
            fileOpendialoqValue = this.OpenDialog(GeneralDeclaration.currentPatientDetails.FirstName + " " + GeneralDeclaration.currentPatientDetails.LastName + "_" + DateTime.Now.Date.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year);
            if (fileOpendialoqValue == true)
            {
                this.sourcePath = this.openFileDialog.FileName;
                // The mode is set before the file is inspected, so every branch below that starts
                // the worker runs a single-user migration.
                migrationMode = Enums.MigrationMode.SingleUserApplication.ToString();
                PatientService patientService = new PatientService();
                // The returned value decides the branch: the "Wrong Database." text aborts, empty
                // means the backup carries no user name, and otherwise it is the name with first
                // and last parts joined by '#', e.g. "First#Last".
                string otherUserName = patientService.GetBackUpDataOfSingleUser(this.sourcePath);

                if (otherUserName.Equals("Wrong Database.", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Wrong Database, Import aborted.
                    App.ShowErrorMsg(Application.Current.Resources["WrongDatabase"].ToString(), string.Empty);
                }
                else if (string.IsNullOrEmpty(otherUserName))
                {
                    // In this branch firstName and lastName are not assigned, so DoMigration's
                    // delete step uses whatever those fields last held, empty on a freshly opened
                    // window.
                    if (App.ShowYesNoMsg(Application.Current.Resources["BackUpDataAsNewUser"].ToString(), string.Empty))
                    {
                        if (!this.dataMigrationBusyIndicator.IsBusy)
                            this.dataMigrationBusyIndicator.IsBusy = true;
                        this.dataMigrationWorker.RunWorkerAsync();
                    }
                }
                else if (!string.IsNullOrEmpty(otherUserName))
                {
                    // The backup's name is compared to the current patient's "First Last" after
                    // replacing '#' with a space, ignoring case, so "first#last" matches "First
                    // Last".
                    if ((GeneralDeclaration.currentPatientDetails.FirstName + " " + GeneralDeclaration.currentPatientDetails.LastName).Equals(otherUserName.Replace("#", " "), StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (App.ShowYesNoMsg(Application.Current.Resources["RestoreDataMessage"].ToString(), string.Empty))
                        {
                            this.firstName = GeneralDeclaration.currentPatientDetails.FirstName;
                            this.lastName = GeneralDeclaration.currentPatientDetails.LastName;
                            if (!this.dataMigrationBusyIndicator.IsBusy)
                                this.dataMigrationBusyIndicator.IsBusy = true;
                            this.dataMigrationWorker.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        // The [User] placeholder in the resource text is replaced with the
                        // backup's name in display form, with '#' turned into a space.
                        string otherUserMessage = Application.Current.Resources["BackUpDataAsOtherUser"].ToString().Replace("[User]", otherUserName.Replace("#", " "));

                        if (App.ShowYesNoMsg(otherUserMessage, string.Empty))
                        {
                            // The name is expected as two parts separated by '#'; index 0 becomes
                            // the first name and index 1 the last name, and any further parts are
                            // ignored.
                            var otherUserNameArray = otherUserName.Split('#');
                            var allUsers = new List<Patient>();
                            allUsers = App.ucHeader.cmbPatientName.ItemsSource as List<Patient>;
                            // The lookup assumes FullName is the first name, one space, then the
                            // last name, and ignores case as the merge's delete by name does.
                            var otherPatient = allUsers.Where(patient => patient.FullName.Equals(otherUserNameArray[0] + " " + otherUserNameArray[1], StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            // An empty password results both when no listed patient matches and
                            // when the matching patient has no password; either way the migration
                            // starts without asking for credentials.
                            string otherUserPassword = otherPatient != null ? otherPatient.Password : string.Empty;
                            this.firstName = otherUserNameArray[0];
                            this.lastName = otherUserNameArray[1];
                            if (!string.IsNullOrEmpty(otherUserPassword))
                            {
                                // The credentials window gets the expected password and the
                                // display name before being shown modally; validPassword is read
                                // only after it closes.
                                this.userCredentials = new chUserCredentials();
                                this.userCredentials.password = otherUserPassword;
                                this.userCredentials.userName = otherPatient.FullName;
                                this.userCredentials.ShowDialog();
                                if (this.userCredentials.validPassword)
                                {
                                    if (!this.dataMigrationBusyIndicator.IsBusy)
                                        this.dataMigrationBusyIndicator.IsBusy = true;
                                    this.dataMigrationWorker.RunWorkerAsync();
                                }
                            }
                            else
                            {
                                if (!this.dataMigrationBusyIndicator.IsBusy)
                                    this.dataMigrationBusyIndicator.IsBusy = true;
                                this.dataMigrationWorker.RunWorkerAsync();
                            }
                        }
                    }
                }
                else
                    App.ShowErrorMsg(Application.Current.Resources["BackUpDataProblem"].ToString(), string.Empty);
            }
        }

        /// <summary>
        /// DoMigration
        /// </summary>
        /// <param name="sourcePath">source path</param>
        /// <param name="migrationMode">migration mode</param>
        public void DoMigration(string sourcePath, string migrationMode)
        {
            try
            {
                // Only single-user restores delete the existing patient by name before importing;
                // a full-system restore goes straight to the export.
                if (migrationMode == Enums.MigrationMode.SingleUserApplication.ToString())
                {
                    this.DeleteExistingDataByName(this.firstName, this.lastName);
                }
            }
            catch (Exception)
            {
            }

            string destinationPath;
            // The destination is always the live local database; the chosen backup file is the
            // source.
            destinationPath = GeneralDeclaration.LocalApplicationDataPath + "Database\\Belrilin.mdb";
            DataMigration.DataMigrationRepository dataMigrationRepository = new DataMigration.DataMigrationRepository();
            dataMigrationRepository.ExportAccessData(GeneralDeclaration.UserMachineCultureInfo, sourcePath, destinationPath, string.Empty, migrationMode);
        }
        
        /// <summary>
        /// open data restore file dialog
        /// </summary>
        /// <param name="FileName">File Name</param>
        /// <returns>dialog invoke</returns>
        public bool? OpenDialog(string FileName)
        {
            // A new dialog is created on every call and kept in the field so the caller can read
            // FileName after ShowDialog returns; that field is only valid once this method has
            // been called.
            this.openFileDialog = new Microsoft.Win32.OpenFileDialog();

            // Both dialogs start on the desktop and only list .belrilin files.
            this.openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            this.openFileDialog.FileName = FileName;
            this.openFileDialog.DefaultExt = ".belrilin";
            // Filter takes "description|pattern" pairs and FilterIndex is 1-based, so index 1
            // selects the only .belrilin entry.
            this.openFileDialog.Filter = "(*.belrilin)|" + "*.belrilin";
            this.openFileDialog.FilterIndex = 1;
            // RestoreDirectory makes the dialog put back the process's current directory after it
            // closes.
            this.openFileDialog.RestoreDirectory = true;

            bool? result = this.openFileDialog.ShowDialog();
            return result;
        }

        /// <summary>
        /// open save as dialog
        /// </summary>
        /// <param name="FileName">file name</param>
        /// <returns>dialog invoke</returns>
        public bool? SaveDialog(string FileName)
        {
            // Mirrors OpenDialog: a fresh SaveFileDialog is stored in the field, and
            // hypbkpSystemData_Click and hypbkpSingleData_Click read its FileName only when this
            // returns true.
            this.saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            this.saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            this.saveFileDialog.FileName = FileName;
            this.saveFileDialog.DefaultExt = ".belrilin";
            this.saveFileDialog.Filter = "(*.belrilin)|" + "*.belrilin";
            this.saveFileDialog.FilterIndex = 1;
            this.saveFileDialog.RestoreDirectory = true;
            bool? result = this.saveFileDialog.ShowDialog();
            return result;
        }     

        /// <summary>
        /// DeleteExistingDataByName
        /// </summary>
        /// <param name="FirstName">first name</param>
        /// <param name="LastName">last name</param>
        public void DeleteExistingDataByName(string FirstName, string LastName)
        {
            PatientService patientService = new PatientService();
            // Deletion is by first and last name, not by id, and is handed entirely to
            // PatientService.
            patientService.DeletePatientForRestoreData(FirstName, LastName);
        }
    }
}
