/*
 * Shows a dialog for adding or editing one medication of the currently selected patient. When it
 * loads, it registers itself with App, fills the three lookup combos for the current culture and,
 * in Edit mode, copies the `medication` field into the controls; the code reads `operationMode`
 * and `medication` but never sets them, so callers must assign them before Loaded. Save first
 * checks required and paired fields, then checks that numbers parse, builds a fresh Medication
 * from the controls and calls insert or update. On success it refreshes the shared medication
 * lists, marks the data saved, closes the window and raises OnInsert or OnUpdate. Closing without
 * saving goes through App.CheckForChanges, which can cancel the close.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;

namespace Belrilin.HealthCoach.Client {
    /// <summary>
    /// Interaction logic for chAddEditMedication.xaml
    /// </summary>
    public partial class chAddEditMedication : Window {
        #region " Member variables / Event Handler definition "
        /// <summary>
        /// Raised with null sender and null args after a successful insert, and OnUpdate likewise
        /// after an update.
        /// </summary>
        public event RoutedEventHandler OnInsert;
        public event RoutedEventHandler OnDelete;
        public event RoutedEventHandler OnUpdate;
        /// <summary>
        /// Set to true only after a successful save, so that the Closing handler skips the
        /// unsaved-changes check.
        /// </summary>
        public bool isDataSaved = false;
        /// <summary>
        /// Filled by ValidateControls with newline-prefixed field names; btnSave_Click appends it
        /// to the FieldsRequired message.
        /// </summary>
        private string validationMessage = string.Empty;
        public bool IsValidStrength = true;
        public bool IsValidDose = true;
        /// <summary>
        /// Lookup lists loaded by BindCombo and used as the combos' item sources.
        /// </summary>
        private System.Collections.Generic.List<LookupDetails> lstStrengthUnit;
        private System.Collections.Generic.List<LookupDetails> lstDoseUnit;
        private System.Collections.Generic.List<LookupDetails> lstHowTaken;
        private CommonService commonService;
        /// <summary>
        /// Entity that AssignValues shows and AskUserToDiscardChange compares against; in Add mode
        /// it stays the empty Medication created in the constructor.
        /// </summary>
        public Medication medication;
        private MedicationService medicationService;
        public OperationMode operationMode;
        #endregion

        #region " Constructor "
        public chAddEditMedication() {
            // Owner is set before InitializeComponent, so the dialog is tied to the main window.
            Owner = Application.Current.MainWindow;
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(chAddEditMedication_Loaded);
            this.Closing += new System.ComponentModel.CancelEventHandler(chAddEditMedication_Closing);
            // Creating an empty entity here means AskUserToDiscardChange always has a non-null
            // baseline, even in Add mode.
            medication = new Medication();
            medicationService = new MedicationService();
            commonService = new CommonService();
        }
        #endregion

        #region " Control Events "
        private void chAddEditMedication_Loaded(object sender, RoutedEventArgs e) {
            if (sender != null) {
                // Keeps this instance in App so App can reach the open dialog; it is also the page
                // passed to SetCurrentPage.
                App.chAddEditMedication = sender as chAddEditMedication;
            }
            App.SetCurrentPage(PageType.ChildWindow, null, App.chAddEditMedication);
            // Combos are bound before AssignValues, so their items already exist when
            // SelectedValue is set from the entity.
            BindCombo();
            if (operationMode == OperationMode.Edit) {
                Title = Application.Current.Resources["AddEditMedication_TT_Edit"].ToString();
                AssignValues();
            }
        }

        private void chAddEditMedication_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // An unsaved close asks App.CheckForChanges; a false answer sets e.Cancel and keeps
            // the window open, otherwise the current page is cleared.
            if (!isDataSaved) {
                //call common function which will ask user to confirm before chagning tabs if data is modified
                bool isValid = App.CheckForChanges(true);
                if (!isValid) {
                    e.Cancel = true;
                } else {
                    App.SetCurrentPage(PageType.None, null, null);
                }
            } else {
                App.SetCurrentPage(PageType.None, null, null);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e) {
            // Validation has two stages: ValidateControls checks required and paired fields (it
            // skips unit checks for text that fails to parse), then this block rejects non-numeric
            // strength or dose text.
            if (string.IsNullOrEmpty(ValidateControls())) {
                double numVal = 0;
                string inValidControls = string.Empty;
                if (!string.IsNullOrEmpty(txtStrength.Text.Trim())) {
                    // Each failing field adds "\n" plus its label; for example, strength "abc"
                    // with dose "5" gives one line naming only the strength label.
                    if (!double.TryParse(txtStrength.Text, out numVal)) inValidControls = ("\n" + lblStrength.Text);
                }
                if (!string.IsNullOrEmpty(txtDose.Text.Trim())) {
                    if (!double.TryParse(txtDose.Text, out numVal)) inValidControls += ("\n" + lblDose.Text);
                }
                if (string.IsNullOrEmpty(inValidControls)) {
                    try {
                        if (operationMode == OperationMode.Add) {
                            // The service result is matched against two exact strings; any other
                            // returned string is treated as success.
                            string status = medicationService.InsertMedication(GetValuesFromUserControl());
                            switch (status) {
                                case "Duplicate record found.": App.ShowWarningMsg(Application.Current.Resources["DuplicateMedicationMessage"].ToString()); break;
                                case "Error occurred.": App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString()); break;
                                default:
                                    HelperClass helper = new HelperClass();
                                    // Both shared medication lists are refreshed, so other views
                                    // show the new record.
                                    helper.SelectMedicationForAllUsers(MedicationDataType.Medication); 
                                    helper.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
                                    App.ShowOkMsg(Application.Current.Resources["AddMedicationSuccess"].ToString());
                                    // isDataSaved must be set before DialogResult, because setting
                                    // DialogResult starts the close and Closing reads this flag.
                                    isDataSaved = true;
                                    // DialogResult is false even on success; success is signalled
                                    // through OnInsert, not through the dialog result.
                                    this.DialogResult = false;
                                    OnInsert(null, null);
                                    break;
                            }
                        } else if (operationMode == OperationMode.Edit) {
                            // Same flow as Add, except that the success message appears before the
                            // lists are refreshed.
                            string status = medicationService.UpdateMedication(GetValuesFromUserControl());
                            switch (status) {
                                case "Duplicate record found.": App.ShowWarningMsg(Application.Current.Resources["DuplicateMedicationMessage"].ToString()); break;
                                case "Error occurred.": App.ShowWarningMsg(Application.Current.Resources["WarningMessage"].ToString()); break;
                                default:
                                    App.ShowOkMsg(Application.Current.Resources["UpdateMedicationSuccess"].ToString());
                                    HelperClass helper = new HelperClass();
                                    helper.SelectMedicationForAllUsers(MedicationDataType.Medication);
                                    helper.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
                                    // Set before DialogResult for the same reason as in the Add
                                    // branch.
                                    isDataSaved = true;
                                    this.DialogResult = false;
                                    OnUpdate(null, null);
                                    break;
                            }
                        }
                    } catch (Exception ex) {
                        GeneralMethods.HandleError(ex);
                    }
                } else {
                    App.ShowWarningMsg(Application.Current.Resources["InvalidDecimal"] + inValidControls);
                }
            } else {
                App.ShowWarningMsg(Application.Current.Resources["FieldsRequired"] + validationMessage);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            try {
                // Starts the close, which runs the Closing handler's change check and may be
                // cancelled; setting DialogResult throws InvalidOperationException if the window
                // was not opened with ShowDialog, and the catch routes that to HandleError.
                this.DialogResult = false;
            } catch (Exception ex) {
                GeneralMethods.HandleError(ex);
            }
        }

        private void txtStrength_KeyDown(object sender, KeyEventArgs e) {
            // Strength and dose share the same decimal key filter.
            GeneralValidations.ValidDecimal(sender, e);
        }

        private void txtMedication_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            // Setting Handled to true discards the whole typed text when AreAllValidChars rejects
            // it; the four free-text boxes use identical handlers.
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }

        private void txtHowOftenTaken_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }

        private void txtReason_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }

        private void txtNote_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }

        private void txtDose_KeyDown(object sender, KeyEventArgs e) {
            GeneralValidations.ValidDecimal(sender, e);
        }
        #endregion

        #region " Methods & funtions "
        /// <summary>
        /// Bind itemsource of different lookup combobox's using lookuptypeids
        /// </summary>
        private void BindCombo() {
            // Each lookup is requested by the Lookup enum member's name and the current app
            // culture.
            lstStrengthUnit = commonService.GetLookupDetailsByLookupMasterId(Lookup.StrengthUnit.ToString(), GeneralDeclaration.CurrentAppCulture);
            lstDoseUnit = commonService.GetLookupDetailsByLookupMasterId(Lookup.DoseUnit.ToString(), GeneralDeclaration.CurrentAppCulture);
            lstHowTaken = commonService.GetLookupDetailsByLookupMasterId(Lookup.HowTaken.ToString(), GeneralDeclaration.CurrentAppCulture);

            // ItemsSource is cleared before reassignment, so the combo drops its old items even if
            // the same list instance comes back.
            cmbStrength.ItemsSource = null;
            cmbStrength.ItemsSource = lstStrengthUnit;
            // Items show DisplayText, while SelectedValue reads and writes Value; AssignValues and
            // GetValuesFromUserControl rely on Value.
            cmbStrength.DisplayMemberPath = "DisplayText";
            cmbStrength.SelectedValuePath = "Value";

            cmbDose.ItemsSource = null;
            cmbDose.ItemsSource = lstDoseUnit;
            cmbDose.DisplayMemberPath = "DisplayText";
            cmbDose.SelectedValuePath = "Value";

            cmbHowTaken.ItemsSource = null;
            cmbHowTaken.ItemsSource = lstHowTaken;
            cmbHowTaken.DisplayMemberPath = "DisplayText";
            cmbHowTaken.SelectedValuePath = "Value";
        }

        /// <summary>
        /// Function will map entity data to respective controls.
        /// </summary>
        private void AssignValues() {
            try {
                if (medication != null) {
                    txtMedication.Text = medication.MedicationName;
                    // A stored strength of 0 is shown as blank text with no unit; any other value
                    // shows the number and selects the matching unit. The dose block below works
                    // the same way.
                    if (medication.Strength == 0) {
                        txtStrength.Text = string.Empty;
                        cmbStrength.SelectedValue = string.Empty;
                    } else {
                        txtStrength.Text = HelperMethods.ConvertToString(medication.Strength);
                        cmbStrength.SelectedValue = medication.StrengthUnit;
                    }
                    if (medication.Dose == 0) {
                        txtDose.Text = string.Empty;
                        cmbDose.SelectedValue = string.Empty;
                    } else {
                        txtDose.Text = HelperMethods.ConvertToString(medication.Dose);
                        cmbDose.SelectedValue = medication.DoseUnit;
                    }
                    // How-taken and the text fields are copied whether or not strength and dose
                    // are zero.
                    cmbHowTaken.SelectedValue = medication.HowTaken;
                    txtHowOftenTaken.Text = medication.HowOftenTaken;
                    txtReason.Text = medication.ReasonForTaking;
                    txtNote.Text = medication.Note;
                }
            } catch (Exception ex) {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Confirm user to discard changes if any made to the edit form
        /// This function will make the dicision.
        /// </summary>
        /// <returns>True - if user modified data and confirms discard</returns>
        public Boolean AskUserToDiscardChange() {
            // Returns true when nothing changed or when the user agrees to discard; returns false
            // only when a change was found and the user declined.
            Boolean propRetValue = true;
            // The baseline entity is compared with a fresh snapshot of the controls; the mode is
            // passed as its enum name.
            bool result = HelperMethods.CheckIfMedicationChanged(medication, this.GetValuesFromUserControl(), operationMode.ToString());
            if (result) {
                string message = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                // The "[val]" placeholder is removed and "[val1]" becomes a line break before the
                // yes/no prompt.
                message = message.Replace("[val]", string.Empty);
                message = message.Replace("[val1]", "\n");
                bool showMessageBox = App.ShowYesNoMsg(message, "");
                if (!showMessageBox) {
                    propRetValue = false;
                }
            }
            return propRetValue;
        }

        /// <summary>
        /// function will help to bind current user controls values to entity.
        /// </summary>
        /// <returns>medication entity class</returns>
        private Medication GetValuesFromUserControl() {
            string strengthUnit = HelperMethods.ConvertToString(cmbStrength.SelectedValue);
            string doseUnit = HelperMethods.ConvertToString(cmbDose.SelectedValue);
            string howTaken = HelperMethods.ConvertToString(cmbHowTaken.SelectedValue);
            // A new entity is built here, not the field, so the loaded baseline stays unchanged
            // for comparison; the local name shadows the field, which is why the next line uses
            // this.medication.
            Medication medication = new Medication();
            // MedicationId is copied only in Edit mode, so an insert goes out without an id.
            if (operationMode == OperationMode.Edit) medication.MedicationId = this.medication.MedicationId;
            medication.PatientId = GeneralDeclaration.currentSelectedPatientId;
            medication.MedicationName = txtMedication.Text.Trim();
            medication.Strength = HelperMethods.ConvertToDecimal(txtStrength.Text.Trim());
            // A unit is kept only for a positive amount; for example, strength "0" with a unit
            // selected is saved with an empty unit.
            if (medication.Strength > 0) medication.StrengthUnit = strengthUnit;
            else medication.StrengthUnit = string.Empty;
            medication.Dose = HelperMethods.ConvertToDecimal(txtDose.Text.Trim());
            if (medication.Dose > 0) medication.DoseUnit = doseUnit;
            else medication.DoseUnit = string.Empty;
            medication.HowTaken = howTaken;
            medication.HowOftenTaken = txtHowOftenTaken.Text.Trim();
            medication.ReasonForTaking = txtReason.Text.Trim();
            medication.Note = txtNote.Text.Trim();
            return medication;
        }

        /// <summary>
        /// Returns an empty string when the form is valid, otherwise newline-prefixed names of the
        /// missing fields.
        /// </summary>
        private string ValidateControls() {
            validationMessage = string.Empty;
            double numVal = 0;
            if (!string.IsNullOrEmpty(txtMedication.Text.Trim())) {
                if (!string.IsNullOrEmpty(txtStrength.Text.Trim())) {
                    if (double.TryParse(txtStrength.Text, out numVal)) {
                        // A unit is required only when the text parses as a double and converts to
                        // a value above zero.
                        if (HelperMethods.ConvertToDecimal(txtStrength.Text.Trim()) > 0) {
                            validationMessage += string.IsNullOrEmpty(HelperMethods.ConvertToString(cmbStrength.SelectedValue)) ? "\n" + Application.Current.Resources["Medication_DG_StrengthUnit"] : string.Empty;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(HelperMethods.ConvertToString(cmbStrength.SelectedValue))) {
                    // A selected unit needs strength text; this check does not trim, so text made
                    // only of spaces counts as present.
                    validationMessage += string.IsNullOrEmpty(txtStrength.Text) ? "\n" + lblStrength.Text : string.Empty;
                }
                if (!string.IsNullOrEmpty(txtDose.Text.Trim())) {
                    if (double.TryParse(txtDose.Text, out numVal)) {
                        // The dose checks mirror the strength checks: a positive parsed dose needs
                        // a unit, and a selected dose unit needs dose text.
                        if (HelperMethods.ConvertToDecimal(txtDose.Text.Trim()) > 0)
                            validationMessage += string.IsNullOrEmpty(HelperMethods.ConvertToString(cmbDose.SelectedValue)) ? "\n" + Application.Current.Resources["Medication_DG_DoseUnit"] : string.Empty;
                    }
                }
                if (!string.IsNullOrEmpty(HelperMethods.ConvertToString(cmbDose.SelectedValue))) {
                    validationMessage += string.IsNullOrEmpty(txtDose.Text) ? "\n" + lblDose.Text : string.Empty;
                }
            } else {
                // A missing medication name replaces the whole message, so no other field is
                // checked until a name is entered.
                validationMessage = "\n" + lblMedication.Text;
            }
            return validationMessage;
        }
        #endregion
    }
}
