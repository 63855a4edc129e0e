/*
 * Dialog for adding a patient's weight target, or for editing only the comment of an existing one,
 * depending on the IsAddMode flag of the UserTargetWeight the caller assigns before the window
 * loads. On load it registers itself with App and labels the fields in pounds and ounces or in
 * kilograms and grams, following the MetricFormat setting. It then either enables entry or fills
 * read-only fields from the existing record. While adding, changes to the start date and key
 * releases in the target weight box recompute the span in weeks and days and the average daily
 * loss. Save checks required fields, weight ranges and date order, stores the weight in both units
 * through ScaleMeasurementService, and sets isDataSaved so the Closing handler lets the window
 * close without asking about unsaved changes.
 */
namespace Belrilin.HealthCoach.Client
{
    using Belrilin.HealthCoach.Client.HelperClasses;
    using Belrilin.HealthCoach.Core;
    using Belrilin.HealthCoach.Core.Entity;
    using Belrilin.HealthCoach.Service;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Belrilin.HealthCoach.Core.Enums;

    /// <summary>
    /// Interaction logic for chaddedittargetweight.xaml
    /// </summary>
    public partial class chAddEditTargetWeight : Window
    {
        #region Variables
        /// <summary>
        /// Built by ValidateControls as a multi-line warning, and shown by btnSave_Click when
        /// validation fails; it is empty when every check passes.
        /// </summary>
        public string validationMessage;
        public string dateValidationMessage;
        public OperationMode operationMode;
        /// <summary>
        /// Created once in the constructor and used for both the insert and the update calls.
        /// </summary>
        private ScaleMeasurementService scaleService;
        #endregion

        #region Constructor
        public chAddEditTargetWeight()
        {
            InitializeComponent();
            try
            {
                // Any exception from assigning the main window as owner is swallowed, so the
                // dialog is still constructed without an owner.
                this.Owner = Application.Current.MainWindow;
            }
            catch(Exception) { }
            scaleService = new ScaleMeasurementService();
            // Setup that reads targetWeight waits for Loaded, because the caller assigns
            // targetWeight after construction.
            this.Loaded += new RoutedEventHandler(ChAddEditTargetWeight_Loaded);
        }
        #endregion

        #region Events & Methods

        #region Events

        private void ChAddEditTargetWeight_Loaded(Object sender, RoutedEventArgs e)
        {
            // Records this instance in App.chTargetWeight before it is passed to SetCurrentPage as
            // the current child window.
            if (sender != null) App.chTargetWeight = sender as chAddEditTargetWeight;
            App.SetCurrentPage(PageType.ChildWindow, null,App.chTargetWeight);
            // The Closing handler is attached only here, so the unsaved-changes prompt exists only
            // for a window that has loaded.
            this.Closing += new CancelEventHandler(chAddEditTargetWeight_Closing);
            
            // Any MetricFormat other than "Imperial" takes the metric branch, both here and in
            // every later unit check in this class.
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                txtblkCurrentWeight.Text = Application.Current.Resources["AddEditTargetWeight_TB_CurrentWeightPound"].ToString();
                txtblkTargetWeight.Text = Application.Current.Resources["AddEditTargetWeight_TB_TergetWeightPound"].ToString();
                txtblkAverageWeight.Text = Application.Current.Resources["AddEditTargetWeight_TB_AverageOunces"].ToString();
            }
            else
            {
                txtblkCurrentWeight.Text = Application.Current.Resources["AddEditTargetWeight_TB_CurrentWeightKg"].ToString();
                txtblkTargetWeight.Text = Application.Current.Resources["AddEditTargetWeight_TB_TergetWeightKg"].ToString();
                txtblkAverageWeight.Text = Application.Current.Resources["AddEditTargetWeight_TB_AverageGm"].ToString();
            }

            // targetWeight must be set before the window loads, since it is read here without a
            // null check. In edit mode the dates and weights are locked and only txtComment stays
            // editable, which matches btnSave_Click saving just the comment.
            if (targetWeight.IsAddMode)
            {
                dpTargetStartDate.SelectedDate = System.DateTime.Now;
                dpTargetStartDate.IsEnabled = true;
                txtCurrentWeight.IsEnabled = true;
                dpTargetEndDate.IsEnabled = true;
                txtTargetWeight.IsEnabled = true;
                txtComment.IsEnabled = true;   
            }
            else
            {
                dpTargetStartDate.IsEnabled = false;
                txtCurrentWeight.IsEnabled = false;
                dpTargetEndDate.IsEnabled = false;
                txtTargetWeight.IsEnabled = false;
                LoadValues();
            }
        }

        void chAddEditTargetWeight_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful save sets isDataSaved before it sets DialogResult, so this branch
            // closes without any prompt.
            if(isDataSaved)
                App.SetCurrentPage(PageType.None, null, null);
            else
            {
                // If App.CheckForChanges returns false, the close is cancelled and the dialog
                // stays open with its values.
                bool isYes = App.CheckForChanges(true);
                if (!isYes)
                {
                    e.Cancel = true;
                }
                else
                    App.SetCurrentPage(PageType.None, null, null);
            }
        }

        /// <summary>
        /// Loads the values associated with selected target weight in to the controls.
        /// </summary>
        private void LoadValues()
        {
            // The weights are shown through the record's display strings, and its stored Weeks,
            // Days and average fill the calculated boxes, so nothing is recomputed in edit mode.
            dpTargetStartDate.SelectedDate = targetWeight.TargetStartDate;
            txtCurrentWeight.Text = targetWeight.CurrentWeightDisplayString;
            dpTargetEndDate.SelectedDate = targetWeight.TargetDate.Date;
            txtTargetWeight.Text = targetWeight.TargetWeightDisplayString;
            txtWeeks.Text = targetWeight.Weeks.ToString();
            txtDays.Text = targetWeight.Days.ToString();
            txtAverageWeight.Text = targetWeight.AverageWeightDisplayString;
            txtComment.Text = targetWeight.Comment;
        }

        /// <summary>
        /// Calls the method to calculate the average of target weight
        /// when the target start date has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dpTargetStartDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Recalculation runs only in add mode, so an edit keeps the stored weeks, days and
            // average.
            if (targetWeight.IsAddMode)
                CalculateAverageWeightWithDaysAndWeeks();
        }

        private void dpTargetDate_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys that GeneralValidations.ValidDateCharacters rejects do not reach the date
            // picker.
            GeneralValidations.ValidDateCharacters(sender, e);
        }

        /// <summary>
        /// Calls the method to calculate the average of target weight
        /// when the target weight has keyed up.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTargetWeight_KeyUp(object sender, KeyEventArgs e)
        {
                // Unlike the start date handler, this recalculates without checking the mode.
                CalculateAverageWeightWithDaysAndWeeks();
        }

        /// <summary>
        /// Accepts the valid decimal characters only.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTargetWeight_KeyDown(object sender, KeyEventArgs e)
        {
            // Filters each key press through GeneralValidations.ValidDecimal before the text
            // changes.
            GeneralValidations.ValidDecimal(sender,e);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (targetWeight.IsAddMode)
                {
                    // The required-field and range checks run first, so validateDates only ever
                    // sees two selected dates.
                    if (ValidateControls())
                    {
                        if (validateDates())
                        {
                            UserTargetWeight tWeight = new UserTargetWeight();
                            tWeight.PatientId = GeneralDeclaration.currentSelectedPatientId;
                            // Both dates are known to be present here, so the conversions return
                            // the selected dates and not DateTime.MinValue.
                            tWeight.TargetStartDate = Convert.ToDateTime(dpTargetStartDate.SelectedDate);
                            tWeight.TargetDate = Convert.ToDateTime(dpTargetEndDate.SelectedDate);
                            // The typed values are in the display unit, and the other unit is
                            // derived from them, so the record always carries both kilograms and
                            // pounds.
                            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                            {
                                tWeight.CurrentWeightPound = HelperMethods.ConvertToDecimal(txtCurrentWeight.Text);
                                tWeight.CurrentWeightKg = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertPoundToKg(HelperMethods.ConvertToDouble(tWeight.CurrentWeightPound), true));
                                tWeight.TargetWeightPound = HelperMethods.ConvertToDecimal(txtTargetWeight.Text);
                                tWeight.TargetWeightKg = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertPoundToKg(HelperMethods.ConvertToDouble(tWeight.TargetWeightPound), true));
                            }
                            else
                            {
                                tWeight.CurrentWeightKg = HelperMethods.ConvertToDecimal(txtCurrentWeight.Text);
                                tWeight.CurrentWeightPound = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertKgToPound(HelperMethods.ConvertToDouble(tWeight.CurrentWeightKg), true));
                                tWeight.TargetWeightKg = HelperMethods.ConvertToDecimal(txtTargetWeight.Text);
                                tWeight.TargetWeightPound = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertKgToPound(HelperMethods.ConvertToDouble(tWeight.TargetWeightKg), true));
                            }
                            tWeight.Comment = txtComment.Text.Trim();
                            tWeight.CreatedDate = DateTime.Now;
                            UserTargetWeight insertResult = scaleService.InsertUserTargetWeight(tWeight);
                            // A positive InsertResult means the record was stored, zero means a
                            // save error, and a negative value means a duplicate. In the duplicate
                            // case the returned object holds the conflicting record's weight and
                            // dates.
                            if (insertResult.InsertResult > 0)
                            {
                                App.ShowOkMsg(Application.Current.Resources["AddTargetWeightSuccess"].ToString());
                                // This is set before DialogResult, because assigning DialogResult
                                // closes the window and raises Closing, which reads this flag.
                                isDataSaved = true;
                                DialogResult = false;
                                // OnInsert is raised with no sender or event arguments, and only
                                // after a successful insert.
                                OnInsert(null, null);
                            }
                            else if (insertResult.InsertResult == 0)
                            {
                                App.ShowErrorMsg(Application.Current.Resources["DataSaveError"].ToString(), "");
                            }
                            else if(insertResult.InsertResult < 0)
                            {
                                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                                {
                                    // Fills the DuplicateTargetWeightValue template: [val1] is the
                                    // existing target weight to one decimal, [val2] and [val3] are
                                    // its start and end dates, and [val4] is the unit label.
                                    App.ShowErrorMsg(Application.Current.Resources["DuplicateTargetWeight"].ToString() + System.Environment.NewLine +
                              Application.Current.Resources["DuplicateTargetWeightValue"].ToString().Replace("[val1]", insertResult.TargetWeightPound.ToString("N1", GeneralDeclaration.CurrentAppCultureInfo))
                              .Replace("[val2]", insertResult.TargetStartDate.ToShortDateString()).Replace("[val3]", insertResult.TargetDate.ToShortDateString())
                              .Replace("[val4]", Application.Current.Resources["ScaleAnalysis_TB_Pound"].ToString()), "");
                                }
                                else
                                {
                                    App.ShowErrorMsg(Application.Current.Resources["DuplicateTargetWeight"].ToString() + System.Environment.NewLine +
                              Application.Current.Resources["DuplicateTargetWeightValue"].ToString().Replace("[val1]", insertResult.TargetWeightKg.ToString("N1", GeneralDeclaration.CurrentAppCultureInfo))
                              .Replace("[val2]", insertResult.TargetStartDate.ToShortDateString()).Replace("[val3]", insertResult.TargetDate.ToShortDateString())
                              .Replace("[val4]", Application.Current.Resources["ScaleAnalysis_TB_Kg"].ToString()), "");
                                }
                            }
                        }
                        else
                            App.ShowWarningMsg(Application.Current.Resources["TargetWeightDateValidation"].ToString());

                    }
                    else
                        App.ShowWarningMsg(validationMessage);
                }
                else
                {
                    // Edit mode copies only the comment into the loaded record and sends that same
                    // object to UpdateUserTargetWeight, whose int result is read like
                    // InsertResult.
                    targetWeight.Comment = txtComment.Text.Trim();
                    int saveResult = scaleService.UpdateUserTargetWeight(targetWeight);
                    if (saveResult > 0)
                    {
                        App.ShowOkMsg(Application.Current.Resources["DataUpdateSuccess"].ToString());
                        isDataSaved = true;
                        DialogResult = false;
                    }
                    else if(saveResult == 0)
                    {
                        App.ShowErrorMsg(Application.Current.Resources["DataSaveError"].ToString(), "");
                    }
                    else if(saveResult < 0)
                    {
                        App.ShowErrorMsg(Application.Current.Resources["DuplicateTargetWeight"].ToString(), "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Resets the cursor and passes the exception to GeneralMethods.HandleError, so a
                // failed parse or service call shows as a handled error and does not close the
                // dialog.
                this.Cursor = Cursors.Arrow;
                GeneralMethods.HandleError(ex);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog without setting isDataSaved, so the Closing handler runs the
            // App.CheckForChanges check.
            DialogResult = false;
        }
        /// <summary>
        /// Check entered text is valid decimal character.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValidDecimal(object sender, KeyEventArgs e)
        {
            // Allows only the digits 0 to 9 from the top row or the number pad, plus Back and Tab;
            // marking a key Handled blocks every other key.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Back || e.Key == Key.Tab)
                e.Handled = false;
            else
                e.Handled = true;
        }

        #region Validations
        /// <summary>
        /// Validates the mandatory fields of the given control(s),
        /// and its value
        /// return true, if all the fields have value; or
        /// false, if any one of them lack of its proper value.
        /// </summary>
        /// <returns></returns>
        public bool ValidateControls()
        {
            // Reset on every call so that messages from an earlier attempt do not build up.
            validationMessage = string.Empty;
            //Mandatory Fields validation
            if (!dpTargetStartDate.SelectedDate.HasValue || dpTargetStartDate.Text.Trim().Equals(string.Empty))
            {
                // Each missing field adds a new line holding that field's label text, and a header
                // from the FieldsRequired resource is added below once at least one is missing.
                validationMessage += "\n" + txtblkCreatedDate.Text;
            }
            if (txtCurrentWeight.Text.Trim().Equals(string.Empty))
            {
                validationMessage += "\n" + txtblkCurrentWeight.Text;
            }
            if (!dpTargetEndDate.SelectedDate.HasValue || dpTargetEndDate.Text.Trim().Equals(string.Empty))
            {
                validationMessage += "\n" + txtblkTargetDate.Text;
            }
            if (txtTargetWeight.Text.Trim().Equals(string.Empty))
            {
                validationMessage += "\n" + txtblkTargetWeight.Text;
            }
            if (!validationMessage.Equals(string.Empty))
            {
                validationMessage = Application.Current.Resources["FieldsRequired"] + validationMessage;
            }
            //Range Validation
            string errorMessage = string.Empty;
            if (!txtCurrentWeight.Text.Trim().Equals(string.Empty))
            {
                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    // The bounds are inclusive: 11 to 441 in pounds here, and 5 to 200 in
                    // kilograms in the else branch. For example, 450 pounds fails, while 441
                    // passes.
                    if (Convert.ToDouble(txtCurrentWeight.Text) < 11 || Convert.ToDouble(txtCurrentWeight.Text) > 441)
                    {
                        errorMessage += "\n" + txtblkCurrentWeight.Text + " " + Application.Current.Resources["Range"];
                        // Replaces [val1] in the Range resource with the unit's range text. A
                        // placeholder replaced earlier is already gone, so a second Replace
                        // touches only the new line.
                        errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validWeightRangePound"].ToString());
                    }
                }
                else
                {
                    if (Convert.ToDouble(txtCurrentWeight.Text) < 5 || Convert.ToDouble(txtCurrentWeight.Text) > 200)
                    {
                        errorMessage += "\n" + txtblkCurrentWeight.Text + " " + Application.Current.Resources["Range"];
                        errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validWeightRange"].ToString());
                    }
                }
            }
            if (!txtTargetWeight.Text.Trim().Equals(string.Empty))
            {
                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    if (Convert.ToDouble(txtTargetWeight.Text) < 11 || Convert.ToDouble(txtTargetWeight.Text) > 441)
                    {
                        errorMessage += "\n" + txtblkTargetWeight.Text + " " + Application.Current.Resources["Range"];
                        errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validWeightRangePound"].ToString());
                    }
                }
                else
                {
                    if (Convert.ToDouble(txtTargetWeight.Text) < 5 || Convert.ToDouble(txtTargetWeight.Text) > 200)
                    {
                        errorMessage += "\n" + txtblkTargetWeight.Text + " " + Application.Current.Resources["Range"];
                        errorMessage = errorMessage.Replace("[val1]", Application.Current.Resources["validWeightRange"].ToString());
                    }
                }
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                if (string.IsNullOrEmpty(validationMessage))
                {
                    errorMessage = Application.Current.Resources["ValidValue"].ToString() + errorMessage;
                }
                else
                {
                    // When required-field lines already exist, a blank line separates them from
                    // the ValidValue header of the range errors.
                    errorMessage = System.Environment.NewLine + System.Environment.NewLine + Application.Current.Resources["ValidValue"].ToString() + errorMessage;
                }
                validationMessage += errorMessage;
            }
            if (validationMessage.Equals(string.Empty))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Displays the confirmation alert, and returns the result
        /// either the user press YES to discard changed values in controls, or
        /// press NO to leave the values in the screen
        /// </summary>
        /// <returns></returns>
        public bool AskUserToDiscardChange()
        {
            // The mode string tells HelperMethods.CheckIfTargetWeightChanged how to compare the
            // loaded record with what the controls hold now.
            string currentMode = targetWeight.IsAddMode ? "Add" : "Edit";
            bool isEdited = HelperMethods.CheckIfTargetWeightChanged(targetWeight, this.GetValuesFromUserControl(), currentMode);
            if (isEdited)
            {
                string message = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                message = message.Replace("[val]", string.Empty);
                message = message.Replace("[val1]", "\n");
                // Returns false only when the user answers No to the discard prompt. No changes,
                // or a Yes answer, gives true.
                bool result = App.ShowYesNoMsg(message, "");
                if (!result)
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Gets the values from the controls on UI.
        /// </summary>
        /// <returns></returns>
        private UserTargetWeight GetValuesFromUserControl()
        {
            UserTargetWeight tWeight = new UserTargetWeight();
            tWeight.PatientId = GeneralDeclaration.currentSelectedPatientId;
            // An empty picker gives a null SelectedDate, which Convert.ToDateTime turns into
            // DateTime.MinValue, so the comparison in AskUserToDiscardChange can still run.
            tWeight.TargetStartDate = Convert.ToDateTime(dpTargetStartDate.SelectedDate);
            // Same unit conversion as the add path in btnSave_Click, so a snapshot taken here can
            // be compared field for field with a record built at save time.
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                tWeight.CurrentWeightPound = HelperMethods.ConvertToDecimal(txtCurrentWeight.Text);
                tWeight.CurrentWeightKg = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertPoundToKg(HelperMethods.ConvertToDouble(tWeight.CurrentWeightPound), true));
                tWeight.TargetWeightPound = HelperMethods.ConvertToDecimal(txtTargetWeight.Text);
                tWeight.TargetWeightKg = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertPoundToKg(HelperMethods.ConvertToDouble(tWeight.TargetWeightPound), true));
            }
            else
            {
                tWeight.CurrentWeightKg = HelperMethods.ConvertToDecimal(txtCurrentWeight.Text);
                tWeight.CurrentWeightPound = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertKgToPound(HelperMethods.ConvertToDouble(tWeight.CurrentWeightKg), true));
                tWeight.TargetWeightKg = HelperMethods.ConvertToDecimal(txtTargetWeight.Text);
                tWeight.TargetWeightPound = HelperMethods.ConvertToDecimal(GeneralMethods.ConvertKgToPound(HelperMethods.ConvertToDouble(tWeight.TargetWeightKg), true));
            }
            tWeight.TargetDate = Convert.ToDateTime(dpTargetEndDate.SelectedDate);
            tWeight.Comment = txtComment.Text.Trim();
            tWeight.CreatedDate = System.DateTime.Now;
            if (!targetWeight.IsAddMode)
            {
                // In edit mode the existing id is copied so the snapshot refers to the same record
                // as targetWeight.
                tWeight.TargetWeightId = targetWeight.TargetWeightId;
            }
            return tWeight;
        }
        #endregion

        /// <summary>
        /// Calculates the average weight of target weight based on target start date, target end date, current weight
        /// and target weight.
        /// </summary>
        private void CalculateAverageWeightWithDaysAndWeeks()
        {
            // Weeks and days are cleared when either date is missing. When both dates are present
            // but out of order, the method returns and the earlier values stay.
            if (dpTargetStartDate.SelectedDate.HasValue && !dpTargetStartDate.Text.Trim().Equals(string.Empty) && dpTargetEndDate.SelectedDate.HasValue && !dpTargetEndDate.Text.Trim().Equals(string.Empty))
            {
                if (!validateDates())
                {
                    return;
                }
            }
            else
            {
                txtDays.Text = string.Empty;
                txtWeeks.Text = string.Empty;
                return;
            } 
            
            int daysCount;
            // The count includes both ends. For example, a start on day 1 and an end on day 15
            // gives 14 + 1 = 15 days, shown as 2 weeks and 1 day.
            daysCount = dpTargetEndDate.SelectedDate.Value.Date.Subtract(dpTargetStartDate.SelectedDate.Value.Date).Days + 1;
            txtWeeks.Text = (daysCount / 7).ToString();
            txtDays.Text = (daysCount % 7).ToString();
            // The average is the total loss in ounces (16 per pound) or grams (1000 per kilogram),
            // divided by the day count. For example, 80 kg down to 77 kg over 15 days gives 3 ×
            // 1000 / 15 = 200.00, and 180 lb down to 175 lb over 20 days gives 5 × 16 / 20 = 4.00.
            if (!txtCurrentWeight.Text.Trim().Equals(string.Empty) && !txtTargetWeight.Text.Trim().Equals(string.Empty))
            {
                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                    txtAverageWeight.Text = (((Convert.ToDecimal(txtCurrentWeight.Text) - Convert.ToDecimal(txtTargetWeight.Text)) * 16) / daysCount).ToString("N2", GeneralDeclaration.CurrentAppCultureInfo);
                else
                    txtAverageWeight.Text = (((Convert.ToDecimal(txtCurrentWeight.Text) - Convert.ToDecimal(txtTargetWeight.Text)) * 1000) / daysCount).ToString("N2", GeneralDeclaration.CurrentAppCultureInfo);

            }
            else
                txtAverageWeight.Text = string.Empty;
        }

       
        /// <summary>
        /// Determines whether the values in controls of start
        /// and end dates are valid.
        /// </summary>
        /// <returns>true if data valid else false.</returns>
        private bool validateDates()
        {
            dateValidationMessage = string.Empty;
            DateTime? startDate = dpTargetStartDate.SelectedDate;
            DateTime? endDate = dpTargetEndDate.SelectedDate;
           
            // Equal dates fail, so the end date must be after the start date. If either date is
            // null, the lifted comparison is false and the method returns true, so callers must
            // confirm both dates exist first.
            if (startDate >= endDate)
                return false;
            return true;
        }
        #endregion

        #endregion

        #region Properties

        public event RoutedEventHandler OnInsert;

        /// <summary>
        /// Backing field for targetWeight. Its IsAddMode flag decides add or edit behaviour in
        /// every handler of this window.
        /// </summary>
        private UserTargetWeight _targetWeight;
        /// <summary>
        /// Gets or sets the target weight.
        /// The target weight object contains the collection of Target Weights associated with
        /// the user patient Id.
        /// </summary>
        public UserTargetWeight targetWeight
        {
            get { return _targetWeight; }
            set { _targetWeight = value; }
        }

        /// <summary>
        /// Set to true only after a successful insert or update, and read by the Closing handler to
        /// skip the discard check.
        /// </summary>
        public bool isDataSaved = false;

        /// <summary>
        /// The mode of the Target Weight page.
        /// </summary>
        public enum OperationMode
        {
            Add,
            Edit,
            MemoryEdit
        }
        # endregion
    }
}
