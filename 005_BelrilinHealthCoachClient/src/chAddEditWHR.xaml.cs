/*
 * A modal dialog for entering a waist and hip circumference measurement, with its date, time and
 * comment, or for viewing an existing one where only the comment can be changed. On load it sets
 * inch or metric labels from the Imperial setting. In edit mode it disables the measurement
 * controls and fills them from userWHRManagement, which the caller must set before the window
 * loads. Key-up handlers keep the ratio box equal to waist divided by hip while the user types.
 * Save validates and inserts a new record, or writes the comment back and updates the existing
 * one, through ScaleMeasurementService; Closing checks for unsaved input unless isDataSaved is
 * set.
 */
namespace Belrilin.HealthCoach.Client
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Belrilin.HealthCoach.Client.HelperClasses;
    using Belrilin.HealthCoach.Core;
    using Belrilin.HealthCoach.Core.Entity;
    using Belrilin.HealthCoach.Service;

    /// <summary>
    /// Interaction logic for chAddEditWHR.xaml
    /// </summary>
    public partial class chAddEditWHR : Window
    {
        #region DeclareEvents
        /// <summary>
        /// Raised after a successful insert, with a null sender and null arguments, so the caller
        /// can react to the new record.
        /// </summary>
        public event RoutedEventHandler OnInsert;
        #endregion

        #region Declarations

        /// <summary>
        /// Becomes true after a successful insert or update; the Closing handler then resets the
        /// page state without asking about unsaved changes.
        /// </summary>
        public bool isDataSaved = false;
        /// <summary>
        /// Filled by ValidateControls; it stays empty when the input is valid, and btnSave_Click
        /// shows it as a warning otherwise.
        /// </summary>
        public string validationMessage;
        public Core.Entity.UserWHRManagement userWHR;
        private Belrilin.HealthCoach.Service.ScaleMeasurementService scaleService;

        private UserWHRManagement userWHRManagement1;

        /// <summary>
        /// The record being edited, or a record with IsAddMode true for a new entry. The Loaded,
        /// save, change-check and control-reading paths all read IsAddMode from it, so it must be
        /// assigned before the window loads.
        /// </summary>
        public UserWHRManagement userWHRManagement
        {
            get { return this.userWHRManagement1; }
            set { this.userWHRManagement1 = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the chAddEditWHR class.
        /// </summary>
        public chAddEditWHR()
        {
            this.InitializeComponent();

            try
            {
                // The main window becomes the owner when it can be set; any exception is swallowed
                // so the dialog is still created without an owner.
                this.Owner = Application.Current.MainWindow;
            }
            catch (Exception)
            {
            }
            Loaded += this.chAddEditWHR_Loaded;
            // The service used by btnSave_Click for both insert and update.
            this.scaleService = new ScaleMeasurementService();
        } 
        #endregion

        #region Private Events
        /// <summary>
        /// chAddEditWHR_Loaded
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">routed event arguments</param>
        private void chAddEditWHR_Loaded(object sender, RoutedEventArgs e)
        {           
            // Blacks out every date from tomorrow onward, so the calendar offers only today and
            // earlier days.
            this.dpDate.BlackoutDates.Add(new CalendarDateRange(DateTime.Today.Date.AddDays(1), DateTime.MaxValue.Date));

            // Registers this window with App as the current child-window page; the Closing handler
            // later resets the page to None.
            if (sender != null) App.chWHR = sender as chAddEditWHR;
            App.SetCurrentPage(Core.Enums.PageType.ChildWindow, null, App.chWHR);
            // The Closing handler is attached only once the window has loaded.
            this.Closing += this.chAddEditWHR_Closing;
            this.txtTime.Is24Hours = GeneralDeclaration.settings.Is24Hours;

            // The same Imperial check also picks the range limits in ValidateControls and the unit
            // conversion in GetValuesFromUserControl.
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                this.lblHipCircumference.Text = Application.Current.Resources["AddEditWHR_TB_HipCircumferenceInch"].ToString();
                this.lblWaistCircumference.Text = Application.Current.Resources["AddEditWHR_TB_WaistCircumferenceInch"].ToString();
            }
            else
            {
                this.lblHipCircumference.Text = Application.Current.Resources["AddEditWHR_TB_HipCircumference"].ToString();
                this.lblWaistCircumference.Text = Application.Current.Resources["AddEditWHR_TB_WaistCircumference"].ToString();
            }

            // In edit mode the date, time and measurements are shown read-only; only the comment
            // stays editable, which matches the update branch of btnSave_Click.
            if (!this.userWHRManagement.IsAddMode)
            {
                this.dpDate.IsEnabled = false;
                this.txtTime.IsEnabled = false;
                this.txtWaistCircumference.IsEnabled = false;
                this.txtHipCircumference.IsEnabled = false;
                this.txtWHR.IsEnabled = false;
                this.LoadValues();
            }
        } 

        /// <summary>
        /// chAddEditWHR_Closing
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">CancelEventArgs</param>
        private void chAddEditWHR_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.isDataSaved)
            {
                App.SetCurrentPage(Core.Enums.PageType.None, null, null);
            }
            else
            {
                // A false result from App.CheckForChanges cancels the close and keeps the dialog
                // open; a true result resets the page state as after a save.
                bool isContinue = App.CheckForChanges(true);
                if (!isContinue)
                {
                    e.Cancel = true;
                }
                else
                    App.SetCurrentPage(Core.Enums.PageType.None, null, null);
            }
        }

        /// <summary>
        /// txtHipCircumference_KeyDown
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">KeyEventArgs</param>
        private void txtHipCircumference_KeyDown(object sender, KeyEventArgs e)
        {
            // Key filtering for both circumference boxes is delegated to
            // GeneralValidations.ValidNumbers.
            GeneralValidations.ValidNumbers(sender, e);           
        }

        /// <summary>
        /// txtWaistCircumference_KeyDown
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">KeyEventArgs</param>
        private void txtWaistCircumference_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidNumbers(sender, e);
        }

        /// <summary>
        /// txtWaistCircumference_PreviewKeyUp
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">KeyEventArgs</param>
        private void txtWaistCircumference_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            double waist, hip;
            // The ratio is shown only when both boxes are non-empty, neither is literally "0", and
            // both parse as doubles; otherwise the ratio box is cleared. Example: a waist of 80
            // and a hip of 100 give 0.80, formatted with two decimals in the application culture.
            if (this.txtWaistCircumference.Text.Trim() != string.Empty && this.txtHipCircumference.Text.Trim() != string.Empty && this.txtWaistCircumference.Text.Trim() != "0" && this.txtHipCircumference.Text.Trim() != "0" && double.TryParse(this.txtWaistCircumference.Text, out waist) && double.TryParse(this.txtHipCircumference.Text, out hip))
                this.txtWHR.Text = (waist / hip).ToString("N2", GeneralDeclaration.CurrentAppCultureInfo);
            else
                this.txtWHR.Text = string.Empty;
        }

        /// <summary>
        /// txtHipCircumference_PreviewKeyUp
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">KeyEventArgs</param>
        private void txtHipCircumference_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Either box recomputes the ratio from both.
            txtWaistCircumference_PreviewKeyUp(sender, e);
        }

     
        /// <summary>
        /// dpDate_KeyDown
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">KeyEventArgs</param>
        private void dpDate_KeyDown(object sender, KeyEventArgs e)
        {
            // Key filtering for the date picker is delegated to
            // GeneralValidations.ValidDateCharacters.
            GeneralValidations.ValidDateCharacters(sender, e);
        }

        /// <summary>
        /// dpDate_SelectedDateChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">SelectionChangedEventArgs</param>
        private void dpDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A date later than now only triggers a warning and is not cleared; ValidateControls
            // repeats the same check on save.
            if (this.dpDate.SelectedDate != null)
                if (this.dpDate.SelectedDate > DateTime.Now)
                    App.ShowErrorMsgWithResult(Application.Current.Resources["DateWarning"].ToString());
        }

        /// <summary>
        /// btnSave_Click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                 // Add mode validates, builds a new record from the controls and inserts it; edit
                 // mode only copies the comment onto the existing record and updates it.
                 if (this.userWHRManagement.IsAddMode)
                {
                    // ValidateControls returns the same text it stores in validationMessage, so
                    // the else branch can show it.
                    if (string.IsNullOrEmpty(ValidateControls()))
                    {
                        UserWHRManagement userWHRManagement = this.GetValuesFromUserControl();

                        // The service's result is read as success when positive, as a save error
                        // when zero, and as a duplicate measurement when negative.
                        int result = this.scaleService.InsertUserWHR(userWHRManagement);

                        if (result > 0)
                        {
                            App.ShowOkMsg(Application.Current.Resources["AddWHRSuccess"].ToString());
                            // isDataSaved must be set before DialogResult, because setting
                            // DialogResult closes the window and runs the Closing handler, which
                            // reads this flag.
                            this.isDataSaved = true;
                            this.DialogResult = false;
                            this.OnInsert(null, null);
                        }
                        else if (result == 0)
                            App.ShowErrorMsg(Application.Current.Resources["DataSaveError"].ToString(), string.Empty);

                        else if (result < 0)
                            App.ShowErrorMsg(Application.Current.Resources["DuplicateWHR"].ToString(), string.Empty);
                     ////Duplicate Record Case
                    }
                    else
                        App.ShowWarningMsg(this.validationMessage);
                }
                else if (!this.userWHRManagement.IsAddMode)
                {
                    // The comment is written directly onto the bound record before the update
                    // call, so the caller's object holds the new text whatever the service
                    // returns.
                    this.userWHRManagement.Comment = this.txtComment.Text.Trim();

                    int result = this.scaleService.UpdateUserWHR(this.userWHRManagement);

                    if (result > 0)
                    {
                        App.ShowOkMsg(Application.Current.Resources["DataUpdateSuccess"].ToString());
                        this.isDataSaved = true;
                        this.DialogResult = false;
                    }
                    else if (result == 0)
                        App.ShowErrorMsg(Application.Current.Resources["DataSaveError"].ToString(), string.Empty);
                    else if (result < 0)
                        App.ShowErrorMsg(Application.Current.Resources["DuplicateWHR"].ToString(), string.Empty);
                     ////Duplicate Record Case
                }
            }
            catch (Exception ex)
            {
                // On any exception the cursor is reset to the arrow and the error is passed to
                // GeneralMethods.HandleError.
                this.Cursor = Cursors.Arrow;
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// btnCancel_Click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog, which runs the Closing handler and its
            // unsaved-changes check.
            this.DialogResult = false;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// LoadValues
        /// </summary>
        private void LoadValues()
        {
            // Fills the controls from the record's display strings and time of day, and does not
            // recompute any values.
            this.dpDate.SelectedDate = this.userWHRManagement.MeasurementDate.Date;
            this.txtTime.SelectedTime = this.userWHRManagement.MeasurementTime.TimeOfDay;
            this.txtWaistCircumference.Text = this.userWHRManagement.WaistCircumferenceDisplayString;
            this.txtHipCircumference.Text = this.userWHRManagement.HipCircumferenceDisplayString;
            this.txtWHR.Text = this.userWHRManagement.WHRString;
            this.txtComment.Text = this.userWHRManagement.Comment;
        }

        /// <summary>
        /// ValidateControls
        /// </summary>
        /// <returns>Error string</returns>
        private string ValidateControls()
        {
            // First pass: each empty required field appends its label on a new line.
            this.validationMessage = string.Empty;
            if (this.dpDate.SelectedDate == null || this.dpDate.Text.Trim().Equals(string.Empty))
            {
                this.validationMessage += "\n" + this.lblDate.Text + string.Empty;
            }
            if (this.txtTime.SelectedTime.ToString().Trim().Equals(string.Empty))
            {
                this.validationMessage += "\n" + this.txtblkTime.Text + string.Empty;
            }
            if (this.txtWaistCircumference.Text.Trim().Equals(string.Empty))
            {
                this.validationMessage += "\n" + this.lblWaistCircumference.Text + string.Empty;
            }
            if (this.txtHipCircumference.Text.Trim().Equals(string.Empty))
            {
                this.validationMessage += "\n" + this.lblHipCircumference.Text + string.Empty;
            }
            if (!string.IsNullOrEmpty(this.validationMessage))
            {
                // Example: with waist and hip both empty, the message is the FieldsRequired text,
                // then the two labels on separate lines, then a trailing newline.
                this.validationMessage = Application.Current.Resources["FieldsRequired"] + this.validationMessage + "\n";
            }

            // Second pass: range and date errors are collected separately. Each range error
            // appends the Range text, with its [val1] placeholder filled from the unit-specific
            // range resource.
            string rangeErrors = string.Empty;
            if (this.dpDate.SelectedDate != null)
                if (this.dpDate.SelectedDate > DateTime.Now)
                    rangeErrors = Application.Current.Resources["DateWarning"].ToString() + "\n" + rangeErrors;

            if (this.txtWaistCircumference.Text.Trim() != string.Empty)
            {
                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    // Accepted waist range is 4 to 118 in Imperial and 10 to 300 otherwise; for
                    // example, a metric waist of 8 is reported.
                    if (Convert.ToDouble(this.txtWaistCircumference.Text) < 4 || Convert.ToDouble(this.txtWaistCircumference.Text) > 118)
                    {
                        rangeErrors = rangeErrors + "\n" + this.lblWaistCircumference.Text + " " + Application.Current.Resources["Range"].ToString();
                        rangeErrors = rangeErrors.Replace("[val1]", Application.Current.Resources["validWaistCircumferenceRangeInch"].ToString());
                    }
                }
                else
                {
                    if (Convert.ToDouble(this.txtWaistCircumference.Text) < 10 || Convert.ToDouble(this.txtWaistCircumference.Text) > 300)
                    {
                        rangeErrors = rangeErrors + "\n" + this.lblWaistCircumference.Text + " " + Application.Current.Resources["Range"].ToString();
                        rangeErrors = rangeErrors.Replace("[val1]", Application.Current.Resources["validWaistCircumferenceRange"].ToString());
                    }
                }
            }

            if (this.txtHipCircumference.Text.Trim() != string.Empty)
            {
                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    // Accepted hip range is 12 to 118 in Imperial and 30 to 300 otherwise.
                    if (Convert.ToDouble(this.txtHipCircumference.Text) < 12 || Convert.ToDouble(this.txtHipCircumference.Text) > 118)
                    {
                        rangeErrors = rangeErrors + "\n" + this.lblHipCircumference.Text + " " + Application.Current.Resources["Range"].ToString();
                        rangeErrors = rangeErrors.Replace("[val1]", Application.Current.Resources["validHipCircumferenceRangeInch"].ToString());
                    }
                }
                else
                {
                    if (Convert.ToDouble(this.txtHipCircumference.Text) < 30 || Convert.ToDouble(this.txtHipCircumference.Text) > 300)
                    {
                        rangeErrors = rangeErrors + "\n" + this.lblHipCircumference.Text + " " + Application.Current.Resources["Range"].ToString();
                        rangeErrors = rangeErrors.Replace("[val1]", Application.Current.Resources["validHipCircumferenceRange"].ToString());
                    }
                }
            }

            if (!string.IsNullOrEmpty(rangeErrors))
            {
                // Range errors follow any required-field text, under the ValidValue heading.
                rangeErrors = Environment.NewLine + Application.Current.Resources["ValidValue"].ToString() + rangeErrors;
                this.validationMessage += rangeErrors;
            }
                
            // An empty result means every check passed.
            return (this.validationMessage);
        }

        /// <summary>
        /// AskUserToDiscardChange
        /// </summary>
        /// <returns>To Discard or Not</returns>
        public bool AskUserToDiscardChange()
        {
            // Reports whether the dialog may be left: true when nothing differs from the record or
            // when the user agrees to discard, and false when the user chooses to stay.
            string mode;

            if (this.userWHRManagement.IsAddMode)
            {
                mode = "Add";
            }
            else
            {
                mode = "Edit";
            }

            // Compares the record with a fresh record read from the controls; the "Add" or "Edit"
            // mode string is passed on to HelperMethods.CheckIfWHRChanged.
            bool HasChanged = HelperMethods.CheckIfWHRChanged(this.userWHRManagement, this.GetValuesFromUserControl(), mode);

            if (HasChanged)
            {
                string strMessage = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                // The message's [val] placeholder is removed and [val1] becomes a line break.
                strMessage = strMessage.Replace("[val]", string.Empty);
                strMessage = strMessage.Replace("[val1]", "\n");
                bool messageResult = App.ShowYesNoMsg(strMessage, string.Empty);

                if (!messageResult)
                {
                    return false; // If the user opts to stay then return without saving data
                }
            }

            return true;
        }

      
        /// <summary>
        /// GetValuesFromUserControl
        /// </summary>
        /// <returns>UserWHRManagement</returns>
        private UserWHRManagement GetValuesFromUserControl()
        {
            // Builds a separate record from the controls; userWHRManagement itself is left
            // unchanged.
            UserWHRManagement userWHRManagementDummy = new UserWHRManagement();

            userWHRManagementDummy.PatientId = GeneralDeclaration.currentSelectedPatientId;
            // Convert.ToDateTime turns an empty picker into the default DateTime.
            userWHRManagementDummy.MeasurementDate = Convert.ToDateTime(this.dpDate.SelectedDate);

            // In add mode the entered unit is stored as typed, and the other unit is derived and
            // rounded to a whole number. Example: 32 inches gives 32 × 2.54 = 81.28, stored as 81
            // cm; 80 cm gives 80 / 2.54 ≈ 31.5, stored as 31 inches.
            if (this.userWHRManagement.IsAddMode)
            {
                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    userWHRManagementDummy.WaistCircumferenceInches = HelperMethods.ConvertToDecimal(this.txtWaistCircumference.Text);
                    userWHRManagementDummy.WaistCircumferenceCm = System.Math.Round(HelperMethods.ConvertToDecimal(this.txtWaistCircumference.Text) * 2.54m, 0);
                    userWHRManagementDummy.HipCircumferenceInches = HelperMethods.ConvertToDecimal(this.txtHipCircumference.Text);
                    userWHRManagementDummy.HipCircumferenceCm = System.Math.Round(HelperMethods.ConvertToDecimal(this.txtHipCircumference.Text) * 2.54m, 0);
                }
                else
                {
                    userWHRManagementDummy.WaistCircumferenceCm = HelperMethods.ConvertToDecimal(this.txtWaistCircumference.Text);
                    userWHRManagementDummy.WaistCircumferenceInches = System.Math.Round(HelperMethods.ConvertToDecimal(this.txtWaistCircumference.Text) / 2.54M, 0);
                    userWHRManagementDummy.HipCircumferenceCm = HelperMethods.ConvertToDecimal(this.txtHipCircumference.Text);
                    userWHRManagementDummy.HipCircumferenceInches = System.Math.Round(HelperMethods.ConvertToDecimal(this.txtHipCircumference.Text) / 2.54M, 0);
                }
            }
            else
            {
                // In edit mode the circumference boxes are disabled, so the stored values are
                // copied from the existing record.
                userWHRManagementDummy.WaistCircumferenceCm = this.userWHRManagement.WaistCircumferenceCm;
                userWHRManagementDummy.WaistCircumferenceInches = this.userWHRManagement.WaistCircumferenceInches;
                userWHRManagementDummy.HipCircumferenceCm = this.userWHRManagement.HipCircumferenceCm;
                userWHRManagementDummy.HipCircumferenceInches = this.userWHRManagement.HipCircumferenceInches;
            }            

            // The ratio is taken from the text the key-up handler wrote, not recomputed from the
            // circumferences.
            userWHRManagementDummy.WHR = HelperMethods.ConvertToDecimal(this.txtWHR.Text);
            userWHRManagementDummy.Comment = this.txtComment.Text.Trim();
            // Only the time of day carries meaning here: it is added to a default DateTime, and
            // LoadValues reads back only TimeOfDay.
            userWHRManagementDummy.MeasurementTime = new DateTime().Add(this.txtTime.SelectedTime);
            return userWHRManagementDummy;
        }
        #endregion

    }
}
