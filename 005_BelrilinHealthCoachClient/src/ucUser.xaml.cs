/*
 * Drives a WPF form for adding, editing and deleting a patient profile: name, address, birth date,
 * gender, height, roles, user level, online storage, password and profile picture. ucUser_Loaded
 * calls DoPageLoad, which resets the form to Add mode and then loads the patient whose id is in
 * GeneralDeclaration.currentSelectedPatientId, switching to Edit mode. Save and Update read the
 * form through GetPatientDetailsFromUserControl after ValidateAllControls passes, write through
 * PatientService, then refresh the shared header control in App.ucHeader. State is shared through
 * GeneralDeclaration (selected id and index, current patient, patient list, settings) and through
 * the operationMode, patient, userPassword and UserImageData fields. The picture and password
 * dialogs only change those fields; the values reach storage on the next save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Client.HelperClasses;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Resources;
using Belrilin.HealthCoach.Client.Modules.User;
using System.Windows.Threading;
using UserInRole = Belrilin.HealthCoach.Core.Entity.UserInRole;
using RoleType = Belrilin.HealthCoach.Core.Enums.UserInRole;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucUser.xaml
    /// </summary>
    public partial class ucUser : UserControl
    {
        /// <summary>
        /// Filled by ValidateAllControls with the text of every failed check; SaveData shows it
        /// when validation fails.
        /// </summary>
        String validationMessage = string.Empty;
        /// <summary>
        /// Service for patient reads and writes; several methods create a new instance before using
        /// it.
        /// </summary>
        PatientService patientService;
        /// <summary>
        /// Set and cleared by ValidateAllControls while it runs the range checks.
        /// </summary>
        bool invalidInput = false;
        /// <summary>
        /// Password dialog; btnUserSecurity_Click creates a new one for each opening so
        /// userSecurity_Closed reads the dialog that just closed.
        /// </summary>
        chUserSecurity userSecurity = new chUserSecurity();
        /// <summary>
        /// Last record loaded by FillPatientDetails; Update takes its PatientID and btnRemove_Click
        /// needs it to be non-null.
        /// </summary>
        Patient patient;
        /// <summary>
        /// Add means the next save inserts a new patient, Edit means it updates the loaded one;
        /// SaveData and btnCancel_Click branch on it.
        /// </summary>
        OperationMode operationMode;
        /// <summary>
        /// Patient id that was selected when AddNewUser started, so that Cancel in Add mode can
        /// reload that patient.
        /// </summary>
        int patientId;
        /// <summary>
        /// When true, the next SelectedDateChanged event on dpDOB is skipped; this stops the error
        /// for a bad birth date from being shown again. dpDOB_LostFocus clears it.
        /// </summary>
        public bool flag = false;
        /// <summary>
        /// Password text for the form: loaded from the patient, changed by the security dialogs,
        /// and copied into Patient.Password on save.
        /// </summary>
        public string userPassword;
        public int newUserIndex;
        /// <summary>
        /// Picture bytes waiting to be saved with the patient; Save and Update copy it into
        /// ProfileImage and then set it to null.
        /// </summary>
        byte[] UserImageData;
        /// <summary>
        /// Crop dialog whose result userImageCroping_Closed reads through blnImageCroped and
        /// datapic.
        /// </summary>
        readonly chUserImageCroping userImageCroping = new chUserImageCroping();
        /// <summary>
        /// HealthVault region dialog; Save passes its hvOnlineStorage to InsertPatient, so a region
        /// chosen here goes with a new patient.
        /// </summary>
        chHealthvaultRegionSelect chHVRegionSelect = new chHealthvaultRegionSelect();
        /// <summary>
        /// Used after a successful insert to reload the HealthVault URLs of the chosen region into
        /// GeneralDeclaration.onlineStorage.
        /// </summary>
        SettingsService settingService = new SettingsService();

        public ucUser()
        {
            // Builds the XAML controls; the form is filled later, in the Loaded handler.
            InitializeComponent();
            // Filling the form waits for Loaded because DoPageLoad needs App.ucHeader and
            // App.profileTabControl to exist.
            this.Loaded += new RoutedEventHandler(ucUser_Loaded);
        }

        #region convert lb_to_kg and kg_to_lb

        /// <summary>
        /// Multiplies kilograms by 2.20462 to get pounds; for example 10 kg gives 22.0462 lb.
        /// </summary>
        private double ConvertKgToPound(double kg)

        { 
            // A zero weight short-circuits to 0, which is also what the product would give.
            if (kg ==0)
                return 0;
            else
            return (2.20462) * kg; }

        /// <summary>
        /// Divides pounds by 2.20462 to get kilograms; 22.0462 lb gives 10 kg. An input of 0
        /// returns 0.
        /// </summary>
        private double ConvertPoundToKg(double pound)
        { 
            if (pound ==0)
                return 0;
                else
            return Convert.ToDouble(pound / 2.20462); }

        #endregion

        /// <summary>
        /// Turns feet and inches into whole centimetres, clamped to 40..220, the same range
        /// ValidateAllControls accepts in metric mode. Example: 5 ft 10 in gives 70 in, times 2.54
        /// is 177.8, which rounds to 178.
        /// </summary>
        private int ConvertFeetAndInchesToCentimeters(int feet, int inches)
        {
            int Centimeters = 0;
            // With feet given, the inches are folded into one total before the conversion.
            if (feet != 0)
            {
                inches = inches + (feet * 12);
                // Math.Round uses banker's rounding by default, so an exact .5 goes to the even
                // whole number.
                Centimeters = Convert.ToInt32(Math.Round(inches * 2.54));
                // Clamps out-of-range heights instead of rejecting them; 8 ft 0 in gives 243.84,
                // which becomes 220.
                if (Centimeters > 220)
                    Centimeters = 220;
                else if (Centimeters < 40)
                    Centimeters = 40;

                return Centimeters;
            }
            else if (inches != 0)
            {
                // Inches only, with feet zero; 10 in gives 25.4, rounds to 25, and is raised to 40
                // by the clamp below.
                Centimeters = Convert.ToInt32(Math.Round(inches * 2.54));
                if (Centimeters > 220)
                    Centimeters = 220;
                else if (Centimeters < 40)
                    Centimeters = 40;
                return Centimeters;
            }
            else
            {
                // Zero feet and zero inches means no height was entered, so 0 is returned and no
                // clamp is applied.
                return 0;
            }
        }

        /// <summary>
        /// Turns centimetres into a two-item list: [feet, inches]. Example: 178 cm times 0.3937008
        /// is 70.08, which rounds to 70 inches, giving [5, 10].
        /// </summary>
        private List<Int32> ConvertCentimetersToFeetAndInches(int cms)
        {
            List<Int32> cmListToBeReturned = new List<Int32>();

            if (cms != 0)
            {
                int inches = Convert.ToInt32(Math.Round(cms * 0.3937008));
                // The clamp of 16..87 inches matches the imperial range checked in
                // ValidateAllControls: 16 in is 1 ft 4 in and 87 in is 7 ft 3 in. 40 cm gives
                // 15.75, which rounds to 16, and 220 cm gives 86.6, which rounds to 87.
                if (inches > 87)
                    inches = 87;
                else if (inches < 16)
                    inches = 16;
                // Integer division gives whole feet and the remainder gives inches, so the inches
                // are always 0..11.
                cmListToBeReturned.Add(inches / 12);
                cmListToBeReturned.Add(inches % 12);
            }
            else
            {
                // 0 cm gives [0, 0], so callers can always read indexes 0 and 1.
                cmListToBeReturned.Add(0);
                cmListToBeReturned.Add(0);
            }
            return cmListToBeReturned;
        }

        /// <summary>
        /// Parses with the current culture; any failure, null input included, is passed to
        /// GeneralMethods.HandleError and 0 is returned.
        /// </summary>
        private double convertToDbl(String dblString)
        {
            try
            {
                double dblValue;
                dblValue = Double.Parse(dblString);
                return dblValue;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
                return 0;
            }
        }

        /// <summary>
        /// Same pattern as convertToDbl for integers: text that does not parse, or a value outside
        /// the Int32 range, is reported and gives 0.
        /// </summary>
        private int convertToInt(String intString)
        {
            try
            {
                int intValue;
                intValue = Int32.Parse(intString);
                return intValue;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
                return 0;
            }
        }

        /// <summary>
        /// 
        /// This function is used to save unsaved data before switching from one user to other user
        /// 
        /// </summary>
        public bool SaveData(bool showSuccessmsg = true)
        {
            // isSaved becomes false only when validation fails or an exception escapes. A
            // duplicate name or a zero result from the service inside Save or Update still returns
            // true.
            bool isSaved = true;
            try
            {                
                // Nothing is written unless every field check passes; otherwise the collected
                // message is shown as a warning.
                if (ValidateAllControls())
                {
                    this.Cursor = Cursors.Wait;
                    // Edit updates the patient loaded by FillPatientDetails, and Add inserts a new
                    // one; both read the form again through GetPatientDetailsFromUserControl.
                    if (operationMode.Equals(OperationMode.Edit))
                    {                       
                        Update(showSuccessmsg);
                    }
                    else if (operationMode.Equals(OperationMode.Add))
                    {
                        Save(showSuccessmsg);
                    }

                    // Runs after both paths so the header reflects the patient list as it is after
                    // the save.
                    App.ucHeader.CheckForUsers();
                    this.Cursor = Cursors.Arrow;
                }
                else
                {
                    isSaved = false;

                    App.ShowWarningMsg(validationMessage);
                    
                }
            }
            catch (Exception ex)
            {
                isSaved = false;
                // Resets the wait cursor here, because an exception skips the reset at the end of
                // the try block.
                this.Cursor = Cursors.Arrow;
                GeneralMethods.HandleError(ex);
            }
            return isSaved;
        }               

        /// <summary>
        /// Resets the page to Add mode and blank fields first. FillPatientDetails then switches to
        /// Edit mode and refills the fields only when a patient is selected (id &gt; 0).
        /// </summary>
        public void DoPageLoad()
        {
            // Gives each load its own service instance, which later methods such as Update use.
            patientService = new PatientService();
            operationMode = OperationMode.Add;
            // The form is blanked before UnitChange and FillPatientDetails. UnitChange also
            // empties the height boxes, so it has to run before the patient's height is filled in;
            // otherwise the loaded height would be wiped.
            ClearValues();
            UnitChange();
            FillPatientDetails();

            // Set the dpDate to not select dates beyond the current time
            dpDOB.BlackoutDates.Add(new CalendarDateRange((DateTime.Today.Date).AddDays(1), DateTime.MaxValue.Date));

            // Enable/Disable the removeuser button
            if (GeneralDeclaration.currentSelectedPatientId > 0)
            {
                // With a saved patient selected, both Remove and Cancel are available, and the
                // "add user" headline is hidden.
                btnRemove.IsEnabled = true;
                btnCancel.IsEnabled = true;
                txtblkHeadline.Visibility = Visibility.Collapsed;
            }
            else
            {
                txtblkHeadline.Visibility = Visibility.Visible;
                btnRemove.IsEnabled = false;
                // With no patient selected, Cancel is enabled only if the header had a selected
                // index to go back to; -1 means none.
                btnCancel.IsEnabled = GeneralDeclaration.currentPatientSelectedIndex == -1 ? false : true;
            }            

            App.ucHeader.CheckForUsers();
            // Registers this form as the current page with the App.
            App.SetCurrentPage(PageType.UserControl, this);

            // A one-shot request from elsewhere to open the page straight into adding a user; the
            // flag is cleared before AddNewUser so it is used only once.
            if(GeneralDeclaration.UserClickedUserAddImage)
            {
                GeneralDeclaration.UserClickedUserAddImage = false;
                AddNewUser();
                btnCancel.IsEnabled = true;
            }
        }             
        /// <summary>
        /// Returns true when leaving the page may go ahead. It compares the stored current patient
        /// with a fresh read of the form, using HelperMethods.CheckIfUserDetailsChanged and the
        /// current mode.
        /// </summary>
        public bool AskUserToDiscardChange(bool showConfirmationmsg = true)
        {

            // If there is no stored patient, or the form gives no patient, there is nothing to
            // compare, so it returns true. The form is read again below for the comparison itself.
            if (GeneralDeclaration.currentPatientDetails == null || GetPatientDetailsFromUserControl() == null)
            {
                return true;
            }
            bool userObjectChanged = HelperMethods.CheckIfUserDetailsChanged(GeneralDeclaration.currentPatientDetails, GetPatientDetailsFromUserControl(), operationMode);

            if (userObjectChanged)
            {
                // With the prompt, the user decides; without it, any change blocks leaving by
                // returning false.
                if (showConfirmationmsg)
                {
                    string message = Application.Current.Resources["PageChangesDiscardMeasurements"].ToString();
                    // The shared discard-message resource has [val] and [val1] placeholders: the
                    // first is removed and the second becomes a line break.
                    message = message.Replace("[val]", string.Empty);
                    message = message.Replace("[val1]", "\n");
                    bool confirmed = App.ShowYesNoMsg(message, string.Empty);
                    if (confirmed == false) return false;
                }
                else
                    return false;

            }
            return true;
        }

        /// <summary>
        /// Shows the profile picture and switches the add, update and remove picture controls to
        /// match. An empty or null array shows the placeholder icon.
        /// </summary>
        private void BindImageWithSource(byte[] data)
        {
            if (data != null && data.Length > 0)
            {
                byte[] buffer = data;
                // Copies the bytes into a stream at position 0 so System.Drawing can decode any
                // format it supports.
                MemoryStream stream = new MemoryStream();
                stream.Write(buffer, 0, buffer.Length);
                stream.Position = 0;
                System.Drawing.Image image = System.Drawing.Image.FromStream(stream);

                var bi = new BitmapImage();
                bi.BeginInit();
                MemoryStream ms = new MemoryStream();
                // Encodes the decoded image again as BMP into a second stream, and that stream is
                // the source of the WPF BitmapImage.
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                ms.Seek(0, SeekOrigin.Begin);
                bi.StreamSource = ms;
                bi.EndInit();
                imgUserImage.Source = bi;

                ToolTip tt = new ToolTip();
                tt.Content = Application.Current.Resources["User_TT_SetUserImage"];
                // When a picture is present, the "set picture" tooltip on the empty-picture border
                // is hidden, and the picture border shows "update" instead.
                tt.Visibility = System.Windows.Visibility.Collapsed;
                ToolTipService.SetToolTip(brdNoUserImage, tt);

                brdUserImage.ToolTip = Application.Current.Resources["User_TT_UpdateUserImage"];
                brdRemoveUserImage.Visibility = Visibility.Visible;
                brdRemoveUserImage.ToolTip = Application.Current.Resources["User_TT_RemoveUserImage"];
                bdrUploadUserImageText.Visibility = Visibility.Collapsed;
            }
            else
            {
                var bi = new BitmapImage();
                bi.BeginInit();
                // The relative URI points at a packaged image resource used when no picture is
                // stored.
                bi.UriSource = new Uri("/Images/icon_noProfileImage.png", UriKind.Relative);
                bi.EndInit();
                imgUserImage.Source = bi;

                ToolTip tt = new ToolTip();
                tt.Content = Application.Current.Resources["User_TT_SetUserImage"];
                // Without a picture, the "set picture" tooltip is visible, the remove button is
                // hidden and the upload hint text is shown.
                tt.Visibility = System.Windows.Visibility.Visible;
                ToolTipService.SetToolTip(brdNoUserImage, tt);

                brdUserImage.ToolTip = Application.Current.Resources["User_TT_SetUserImage"];
                brdRemoveUserImage.Visibility = Visibility.Collapsed;
                bdrUploadUserImageText.Visibility = Visibility.Visible;
            }
        }

        #region Private Functions
        /// <summary>
        /// CheckIfUserWithSameNameExists
        /// </summary>
        /// <returns>True/False</returns>
        public bool CheckIfUserWithSameNameExists()
        {
            // Asks the service whether the first and last name are already taken. It passes the
            // current patient's id in Edit mode and 0 in Add mode, and shows the error message
            // itself, so callers only need the result.
            bool isDuplicate;
            // The texts are passed untrimmed, as typed.
            if (operationMode == OperationMode.Add)
                isDuplicate = patientService.CheckIfPatientIsDuplicate(txtFirstName.Text, txtLastName.Text, 0);
            else
                isDuplicate = patientService.CheckIfPatientIsDuplicate(txtFirstName.Text, txtLastName.Text, GeneralDeclaration.currentSelectedPatientId);

            if (isDuplicate) App.ShowErrorMsg(Application.Current.Resources["UserDataSaveError"].ToString());
            return isDuplicate;
        }

        /// <summary>
        /// Switches the form to adding a user: it clears the fields, deselects the header patient
        /// and sets the selected id to -1.
        /// </summary>
        public void AddNewUser()
        {
            // Reads the header index before it is set to -1 below, so Cancel is enabled only if
            // there was a selection to go back to.
            int tmpPatientId = GeneralDeclaration.currentPatientSelectedIndex;
            // Disables the profile tab control's other tabs, which belong to a saved patient.
            App.profileTabControl.DisableLoadControls();
            txtblkHeadline.Visibility = Visibility.Visible;
            // Keeps the id of the patient that was shown, for btnCancel_Click in Add mode.
            patientId = GeneralDeclaration.currentSelectedPatientId;
            btnRemove.IsEnabled = false;
            btnSave.IsEnabled = true;
            btnCancel.IsEnabled = !(tmpPatientId == -1) ? true : false;
            operationMode = OperationMode.Add;
            ClearValues();

            // If the header already lists patients, its user-name text is set to the resource that
            // prompts the user to choose.
            if (App.ucHeader.cmbPatientName.Items.Count != 0)
            {                
                App.ucHeader.txtblkUserName.Text = Application.Current.Resources["MainWindow_TT_UserChild"].ToString();
            }
            // The header selection is cleared before the shared id is set to -1, so both show that
            // no patient is selected.
            App.ucHeader.cmbPatientName.SelectedIndex = -1;
            GeneralDeclaration.currentSelectedPatientId = -1;

            App.ucHeader.FillSettingsCombo();

            // The medication buttons are hidden while no saved patient is selected; Save shows
            // them again for Advanced users.
            App.ucHeader.btnMedication.Visibility = Visibility.Collapsed;
            App.ucHeader.btnMedication1.Visibility = Visibility.Collapsed;
            
        }

        /// <summary>
        /// This method saves the current details of the UC into a variable
        /// </summary>
        public Patient GetPatientDetailsFromUserControl()
        {
            // Builds a new Patient from the controls and does not change the form. SaveData, Save,
            // Update and AskUserToDiscardChange use it.
            Patient p = new Patient();
            p.UserRoles = new List<UserInRole>();

            // PatientNo is always "0"; house number, state, country and telephones are always
            // empty strings, because the form has no fields for them.
            p.PatientNo = "0";

            // FirstName and Street are trimmed; LastName, City and Zipcode are taken exactly as
            // typed.
            p.FirstName = txtFirstName.Text.Trim();
            p.LastName = txtLastName.Text;

            // When the picker has text, DOB is the selected date, or DateTime.MinValue if none is
            // selected.
            if (dpDOB.Text != null)
                p.DOB = dpDOB.SelectedDate ?? DateTime.MinValue;
            else
                p.DOB = null;

            p.HouseNumber = string.Empty;
            p.Street = txtStreet.Text.Trim();
            p.City = txtCity.Text;
            p.State = string.Empty;
            p.Country = string.Empty;
            p.Telephone1 = string.Empty;
            p.Telephone2 = string.Empty;
            // The cast of IsChecked to bool expects rbMale to hold true or false; Female is stored
            // whenever Male is not checked.
            p.Gender = Convert.ToInt16((bool)rbMale.IsChecked ? Gender.Male : Gender.Female);
            int Feet, Inch;
            // Uses the MetricFormat1 enum setting. UnitChange and ValidateAllControls compare the
            // string setting MetricFormat with "Imperial".
            if (GeneralDeclaration.settings.MetricFormat1 == Unit.Imperial)
            {
                // In imperial mode, feet and inches are stored as entered and centimetres are
                // computed; 6 ft 0 in gives 72 in, which is 182.88 and rounds to 183 cm. Blank
                // boxes count as 0.
                p.HeightFeet = Convert.ToInt16(String.IsNullOrWhiteSpace(txtFeetOrCm.Text.Trim()) ? "0" : txtFeetOrCm.Text.Trim());
                p.HeightInch = Convert.ToInt16(String.IsNullOrWhiteSpace(txtInch.Text.Trim()) ? "0" : txtInch.Text.Trim());
                Feet = Convert.ToInt16(String.IsNullOrWhiteSpace(txtFeetOrCm.Text.Trim()) ? "0" : txtFeetOrCm.Text.Trim());
                Inch = Convert.ToInt16(String.IsNullOrWhiteSpace(txtInch.Text.Trim()) ? "0" : txtInch.Text.Trim());
                p.HeightCm = ConvertFeetAndInchesToCentimeters(Feet, Inch);
            }
            else
            {
                // In metric mode, a blank centimetre box stores 0 feet, 0 inches and 0 cm.
                if (String.IsNullOrWhiteSpace(txtFeetOrCm.Text.Trim()))
                {
                    p.HeightFeet = 0;
                    p.HeightInch = 0;
                }
                else
                {
                    // Entered centimetres are converted to feet and inches for storage; 170 cm
                    // gives 66.93, which rounds to 67 in, stored as 5 ft 7 in.
                    List<Int32> HeightInFeetAndInches = ConvertCentimetersToFeetAndInches(Convert.ToInt16(txtFeetOrCm.Text.Trim()));
                    p.HeightFeet = HeightInFeetAndInches[0];
                    p.HeightInch = HeightInFeetAndInches[1];
                }
                p.HeightCm = Convert.ToInt16(String.IsNullOrWhiteSpace(txtFeetOrCm.Text.Trim()) ? "0" : txtFeetOrCm.Text.Trim());
            }

            // Two role rows are always added, Admin and Normal. IsSelected copies each check box,
            // and the RoleId comes from the role enum.
            UserInRole userRolesAdmin = new UserInRole();
            if (chkAdminRole.IsChecked.HasValue == true)
            {
                userRolesAdmin.IsSelected = (bool)chkAdminRole.IsChecked;
            }
            userRolesAdmin.RoleId = Convert.ToInt32(RoleType.Admin);
            p.UserRoles.Add(userRolesAdmin);

            UserInRole userRolesStandard = new UserInRole();
            if (chkNormalRole.IsChecked.HasValue == true)
            {
                userRolesStandard.IsSelected = (bool)chkNormalRole.IsChecked;
            }
            userRolesStandard.RoleId = Convert.ToInt32(RoleType.Normal);
            p.UserRoles.Add(userRolesStandard);

            // If neither level button is checked, UserLevel is left unset; ValidateAllControls
            // reports that case before a save.
            if ((bool)rdAdvanceLevel.IsChecked) p.UserLevel = Convert.ToString(UserLevel.Advanced);
            else if ((bool)rdBasicLevel.IsChecked) p.UserLevel = Convert.ToString(UserLevel.Basic);

            // If neither storage button is checked, OnlineStorage is left unset; ClearValues
            // checks None by default.
            if ((bool)rdHealthVault.IsChecked) p.OnlineStorage = Convert.ToString(OnlineStorage.HealthVault);
            else if ((bool)rdNone.IsChecked) p.OnlineStorage = Convert.ToString(OnlineStorage.None);

            // A null password becomes an empty string, so Password is never null.
            p.Password = !string.IsNullOrEmpty(userPassword) ? userPassword : "";

            // IsOnlineStorageUpdated is true only when a current patient exists and its storage
            // choice differs from the form's.
            if (GeneralDeclaration.currentPatientDetails != null)
                p.IsOnlineStorageUpdated = p.OnlineStorage.Equals(GeneralDeclaration.currentPatientDetails.OnlineStorage) ? false : true;

           
            // Unit is always 0 here.
            p.Unit = 0;
            p.Zipcode = txtZipcode.Text;
            return p;
        }


        /// <summary>
        /// This method gets the patient details based on the ID stored in the GeneralDeclaration
        /// </summary>
        private void FillPatientDetails()
        {
            try
            {
                // Only a positive id means a saved patient is selected; 0 or -1 keeps the blank
                // form in Add mode.
                if (GeneralDeclaration.currentSelectedPatientId > 0)
                {
                    patientService = new PatientService();
                    patient = patientService.SelectPatientByID(GeneralDeclaration.currentSelectedPatientId);
                    // Keeps the loaded record as the baseline that AskUserToDiscardChange compares
                    // the form against.
                    GeneralDeclaration.currentPatientDetails = patient;
                    FillPatientDetailsFromPatientObj(patient);
                }
                else
                {
                    // With no patient, the other profile tabs are disabled and the user profile
                    // tab becomes the current tab category.
                    App.profileTabControl.DisableLoadControls();
                    operationMode = OperationMode.Add;
                    GeneralDeclaration.currentSelectedTabCategory = TabControlCatagory.UserProfileTab;
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Fills the form from a stored patient and puts the page into Edit mode.
        /// </summary>
        public void FillPatientDetailsFromPatientObj(Patient patientObjToFill)
        {
            // A null patient leaves the fields as they were, but the mode is still set to Edit
            // below.
            if (patientObjToFill != null)
            {
                if (patientObjToFill.DOB.HasValue)
                {
                    // The date is written as short-date text in the current culture, and the
                    // picker parses it back into SelectedDate.
                    dpDOB.Text = patientObjToFill.DOB.Value.ToShortDateString();
                }
                if (patientObjToFill.Gender == (short)Gender.Male) rbMale.IsChecked = true;
                else rbFemale.IsChecked = true;

                txtCity.Text = patientObjToFill.City;
                txtZipcode.Text = patientObjToFill.Zipcode;
                txtFirstName.Text = patientObjToFill.FirstName;
                txtLastName.Text = patientObjToFill.LastName;
                txtStreet.Text = patientObjToFill.Street;

                if (GeneralDeclaration.settings.MetricFormat1 == Unit.Imperial)
                {
                    // Imperial display rules: a zero or null part is shown blank unless the other
                    // part is set, and then it is shown as "0". Example: 5 ft 0 in shows "5" and
                    // "0", 0 ft 8 in shows "0" and "8", and 0 ft 0 in leaves both boxes empty.
                    if (patientObjToFill.HeightInch != 0 && (patientObjToFill.HeightFeet == 0 || patientObjToFill.HeightFeet == null))
                    {
                        txtFeetOrCm.Text = string.Empty;
                    }
                    else
                    {
                        if ((patientObjToFill.HeightFeet == 0 || patientObjToFill.HeightFeet == null))
                        {
                            txtFeetOrCm.Text = string.Empty;
                        }
                        else
                        {
                            txtFeetOrCm.Text = Convert.ToString(patientObjToFill.HeightFeet);
                        }
                    }

                    if (patientObjToFill.HeightFeet != 0 && (patientObjToFill.HeightInch == 0 || patientObjToFill.HeightInch == null))
                    {
                        txtInch.Text = string.Empty;
                    }
                    else
                    {
                        if ((patientObjToFill.HeightInch == 0 || patientObjToFill.HeightInch == null))
                        {
                            txtInch.Text = string.Empty;
                        }
                        else
                        {
                            txtInch.Text = Convert.ToString(patientObjToFill.HeightInch);
                        }
                    }

                    // Feet are forced to "0" when only inches are stored, so ValidateAllControls
                    // sees a value in the feet box.
                    if ((patientObjToFill.HeightFeet == null || patientObjToFill.HeightFeet == 0) && patientObjToFill.HeightInch > 0)
                    {
                        txtFeetOrCm.Text = Convert.ToString(0);
                    }
                    if ((patientObjToFill.HeightInch == null || patientObjToFill.HeightInch == 0) && patientObjToFill.HeightFeet > 0)
                    {
                        txtInch.Text = Convert.ToString(0);                        
                    }
                }
                else
                {
                    // In metric mode, only HeightCm is shown; a zero or null value leaves the box
                    // empty.
                    if (patientObjToFill.HeightCm == 0 || patientObjToFill.HeightCm == null)
                    {
                        txtFeetOrCm.Text = string.Empty;
                    }
                    else
                    {
                        txtFeetOrCm.Text = Convert.ToString(patientObjToFill.HeightCm);
                    }
                }

                btnCancel.IsEnabled = true;

                if (patientObjToFill.UserLevel == Convert.ToString(UserLevel.Advanced)) rdAdvanceLevel.IsChecked = true;
                else if (patientObjToFill.UserLevel == Convert.ToString(UserLevel.Basic)) rdBasicLevel.IsChecked = true;

                if (patientObjToFill.OnlineStorage == Convert.ToString(OnlineStorage.HealthVault)) rdHealthVault.IsChecked = true;
                else if (patientObjToFill.OnlineStorage == Convert.ToString(OnlineStorage.None)) rdNone.IsChecked = true;

                // The stored picture becomes the pending picture, so an Update without a new image
                // writes the same bytes back.
                UserImageData = patientObjToFill.ProfileImage;
                BindImageWithSource(patientObjToFill.ProfileImage);

                // An empty password shows the open-lock style; otherwise the password is copied
                // into userPassword and shown as one asterisk per character.
                if (string.IsNullOrEmpty(patientObjToFill.Password))
                {
                    SecurityTextBG.Background = new SolidColorBrush(Color.FromArgb(255, 229, 239, 244));
                    OpenLock.Visibility = Visibility.Visible;
                    ChangeSecurityImage.Visibility = Visibility.Collapsed;
                    brdUserSecurity.ToolTip = Application.Current.Resources["User_TT_SetSecurity"];
                    txtblkPasswordValue.Text = Application.Current.Resources["User_TT_SecurityWarning"].ToString();
                    brdRemoveUserSecurity.Visibility = Visibility.Collapsed;
                }
                else
                {
                    SecurityTextBG.Background = Brushes.White;
                    OpenLock.Visibility = Visibility.Collapsed;
                    ChangeSecurityImage.Visibility = Visibility.Visible;
                    userPassword = patientObjToFill.Password;
                    txtblkPasswordValue.Text = HelperMethods.GetSpecificChar("*", patientObjToFill.Password.Length);
                    brdUserSecurity.ToolTip = Application.Current.Resources["User_TT_UpdateSecurity"];
                    brdRemoveUserSecurity.Visibility = Visibility.Visible;
                }
            }

            // Edit marks that the form holds a patient loaded from storage.
            operationMode = OperationMode.Edit;

            // Only the Admin and Normal role ids are mapped to check boxes; any other role id is
            // skipped.
            foreach (UserInRole userInRole in patientObjToFill.UserRoles)
            {
                if (userInRole.RoleId.Equals(Convert.ToInt32(RoleType.Admin)))
                    chkAdminRole.IsChecked = userInRole.IsSelected;
                else if (userInRole.RoleId.Equals(Convert.ToInt32(RoleType.Normal)))
                    chkNormalRole.IsChecked = userInRole.IsSelected;
            }
        }

        /// <summary>
        /// This method inserts a new patient together with its default settings.
        /// </summary>
        public void Save(bool showSuccessmsg = true)
        {
            patientService = new PatientService();
            Patient patientobj = GetPatientDetailsFromUserControl();

            // Nothing is inserted if the name is already in use; CheckIfUserWithSameNameExists has
            // already shown the error.
            if (!CheckIfUserWithSameNameExists())
            {
                // The form builder does not set the picture, so the pending bytes are attached
                // here.
                patientobj.ProfileImage = UserImageData;

                // A new patient is inserted together with default glucose settings, device-class
                // durations for blood pressure and glucose, and default ASSettings, all built by
                // GeneralMethods.
                GlucoseSettings glucoseObject = new GlucoseSettings();
                glucoseObject = GeneralMethods.CreateDefaultGlucoseSettings();
                List<DeviceClassDurationSettings> deviceclassDuration = new List<DeviceClassDurationSettings>();
                deviceclassDuration.AddRange(GeneralMethods.CreateDefaultDeviceClassDurationForBloodPresure());
                deviceclassDuration.AddRange(GeneralMethods.CreateDefaultDeviceClassDurationForGlucose());

                ASSettings patientsettings = new ASSettings();
                patientsettings = GeneralMethods.CreateDefaultASSettings();

                // A zero result means the insert failed; any other value counts as success.
                int userInsertcount = patientService.InsertPatient(patientobj, glucoseObject, deviceclassDuration, patientsettings, chHVRegionSelect.hvOnlineStorage);

                HelperClass hclass = new HelperClass();
                // Reloads the settings of all users after a new user is inserted.
                hclass.SelectSettingsForAllUsers();

                // Clears the pending picture so it is not carried into the next patient.
                UserImageData = null;

                // The follow-up refresh, including selecting the new user in the header, runs only
                // when showSuccessmsg is true; the roles are stored either way.
                if (userInsertcount != 0)
                {
                    if (showSuccessmsg)
                    {
                        App.ShowOkMsg(Application.Current.Resources["UserDataSaveSuccess"].ToString());

                        // Reloads the patient list and HealthVault URLs, refills the header combo,
                        // and selects the new patient in it.
                        GeneralDeclaration.patientList = patientService.SelectPatientFullName();
                        GeneralDeclaration.onlineStorage = settingService.GetHealthVaultURLsOfSelectedRegion();
                        operationMode = OperationMode.Edit;
                        if (!string.IsNullOrEmpty(patientobj.Password)) GeneralDeclaration.alreadySavedPassword = true;
                        App.ucHeader.FillPatientCombo();
                        txtblkHeadline.Visibility = Visibility.Collapsed;
                        btnRemove.IsEnabled = true;
                        int index = 0;
                        List<Patient> patientList = App.ucHeader.cmbPatientName.ItemsSource as List<Patient>;
                        // FindIndex returns -1 when the patient in the header details is not in
                        // the list; SelectedIndex then becomes -1 and no patient is selected.
                        if (patientList != null)
                            index = patientList.FindIndex(t => t.PatientID == App.ucHeader.patientDetailsObj.PatientID);
                        App.ucHeader.cmbPatientName.SelectedIndex = index;
                        // The new id is read back from the header selection; a null SelectedValue
                        // converts to 0.
                        GeneralDeclaration.currentSelectedPatientId = Convert.ToInt32(App.ucHeader.cmbPatientName.SelectedValue);
                        App.ucHeader.FillSettingsCombo();
                        patientobj.PatientID = GeneralDeclaration.currentSelectedPatientId;
                        // The roles are written with the id just read from the header, and
                        // DoPageLoad then reloads the form in Edit mode.
                        InsertInUserInRole(patientobj);

                        DoPageLoad();

                        App.ucHeader.stkPatientName.Visibility = Visibility.Visible;
                        ComboBox cmbBox = App.ucHeader.cmbUserDevices;
                        // Looks for an Image inside the header's device combo and sets it to the
                        // no-device icon, because a new user has no device yet.
                        Image img = App.GetChildOfType<Image>(cmbBox);
                        if (img != null)
                        {
                            BitmapImage bi3 = new BitmapImage();
                            bi3.BeginInit();
                            bi3.UriSource = new Uri(@"/Images\icon_nodevice_sel.png", UriKind.Relative);
                            bi3.EndInit();
                            img.Source = bi3;
                            img.Stretch = Stretch.None;
                            App.ucHeader.cmbUserDevices.SelectedIndex = -1;
                            // Shows the medication buttons only for the Advanced level; the
                            // comparison ignores case.
                            if(patientobj.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                App.ucHeader.btnMedication.Visibility = Visibility.Visible;
                                App.ucHeader.btnMedication1.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                App.ucHeader.btnMedication.Visibility = Visibility.Collapsed;
                                App.ucHeader.btnMedication1.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                    else
                    {
                        // Without the refresh, the roles take the new patient's id from the insert.
                        patientobj.UserRoles.ForEach(userInRole => userInRole.PatientId = userInsertcount);
                        patientService.InsertUpdateForUserInRole(patientobj.UserRoles);
                    }
                }
                else
                {
                    App.ShowErrorMsg(Application.Current.Resources["DataSaveError"].ToString());
                }
            }
        }

        /// <summary>
        /// Stamps every role row with the shared selected patient id and writes them all in one
        /// call, so that id must already point at the saved patient.
        /// </summary>
        public void InsertInUserInRole(Patient patientobj)
        {
            foreach (UserInRole userInRole in patientobj.UserRoles)
            {
                userInRole.PatientId = GeneralDeclaration.currentSelectedPatientId;
            }

            patientService = new PatientService();
            patientService.InsertUpdateForUserInRole(patientobj.UserRoles);
        }

        /// <summary>
        /// To update the exsiting details of the user
        /// </summary>
        public void Update(bool showSuccessmsg = true)
        {
            // Keeps the device combo index from before the update so a "no device" state can be
            // restored at the end.
            int index = App.ucHeader.cmbUserDevices.SelectedIndex; //to store the device
            Patient patientobj = GetPatientDetailsFromUserControl();
            // Takes the id from the loaded record, so Update needs FillPatientDetails to have
            // loaded a patient first.
            patientobj.PatientID = patient.PatientID;

            if (!CheckIfUserWithSameNameExists())
            {
                // Sets the modified time and attaches the pending picture.
                patientobj.UpdatedDate = DateTime.Now;
                patientobj.ProfileImage = UserImageData;

                // A zero count means nothing was updated, and an error message is shown.
                int userUpdatecount = patientService.UpdatePatient(patientobj);
                UserImageData = null;

                if (userUpdatecount != 0)
                {
                    InsertInUserInRole(patientobj);
                    if (showSuccessmsg)
                    {
                        // The header is refreshed only on a successful update with
                        // showSuccessmsg true; the roles are written above either way.
                        App.ShowOkMsg(Application.Current.Resources["UserDataUpdateSuccess"].ToString());
                        operationMode = OperationMode.Edit;

                        RefreshHeaderCombo();
                        App.ucHeader.cmbPatientName.SelectedValue = GeneralDeclaration.currentSelectedPatientId;
                    }
                }
                else
                    App.ShowErrorMsg(Application.Current.Resources["DataUpdateError"].ToString());
            }
            // If no device was selected before, the device combo is set back to -1 whether or not
            // the update ran.
            if (index == -1)
                App.ucHeader.cmbUserDevices.SelectedIndex = -1;
        }

        /// <summary>
        /// Reloads the patient list into the header and reselects the current patient.
        /// alreadySavedPassword is true during the refill and reset to false afterwards;
        /// IsSelectUser stays true.
        /// </summary>
        private static void RefreshHeaderCombo()
        {
            GeneralDeclaration.alreadySavedPassword = true;
            GeneralDeclaration.IsSelectUser = true;
            GeneralDeclaration.patientList = new PatientService().SelectPatientFullName();
            App.ucHeader.FillPatientCombo();
            App.ucHeader.cmbPatientName.SelectedValue = GeneralDeclaration.currentSelectedPatientId;
            GeneralDeclaration.alreadySavedPassword = false;
        }

        /// <summary>
        /// This method deletes the patient and its measurements, clears the UI and
        /// refreshes the patient combo.
        /// </summary>
        private void DeletePatient(int id)
        {            
            // Measurements are deleted for the id whether or not the patient delete returned a
            // count.
            int deleteCount = patientService.DeletePatient(id);
            MeasurementsService measurementService = new MeasurementsService();
            measurementService.DeleteAllMeasurements(id);
            if (deleteCount != 0)
            {
                App.ShowOkMsg(Application.Current.Resources["UserDataDeleteSuccess"].ToString());
                // After a successful delete, the form is cleared and the header combo is refilled
                // from the new list.
                ClearValues();

                GeneralDeclaration.patientList = patientService.SelectPatientFullName();
                App.ucHeader.FillPatientCombo();                

                // If the header has no selection after the refill, the security display is reset
                // and the form moves to adding a user.
                if (App.ucHeader.cmbPatientName.SelectedIndex == -1)
                {
                    SecurityTextBG.Background = new SolidColorBrush(Color.FromArgb(255, 229, 239, 244));
                    OpenLock.Visibility = Visibility.Visible;
                    ChangeSecurityImage.Visibility = Visibility.Collapsed;
                    brdUserSecurity.ToolTip = Application.Current.Resources["User_TT_SetSecurity"];
                    txtblkPasswordValue.Text = Application.Current.Resources["User_TT_SecurityWarning"].ToString();
                    if (App.ucHeader.cmbPatientName.Items.Count != 0)
                     App.ucHeader.txtblkUserName.Text = Application.Current.Resources["MainWindow_TT_UserChild"].ToString();
                    else App.ucHeader.txtblkUserName.Text = string.Empty;
                    App.profileTabControl.DisableLoadControls();
                    btnCancel.IsEnabled = false;
                    btnRemove.IsEnabled = false;                    
                    AddNewUser();
                    
                    App.ucHeader.CheckForUsers();
                    operationMode = OperationMode.Add;
                }
                else
                    btnRemove.IsEnabled = true;
            }
            else
                App.ShowErrorMsg(Application.Current.Resources["DataDeleteError"].ToString());

            // With no patients left at all, the "add user" headline is shown.
            if (App.ucHeader.cmbPatientName.Items.Count == 0)
                txtblkHeadline.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Sets the height labels and the inch box for the unit in settings: feet and inches when
        /// MetricFormat is "Imperial", centimetres otherwise. Both height boxes are always cleared.
        /// </summary>
        private void UnitChange()
        {
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
           {                
                txtblkFeet.Text = Application.Current.Resources["User_TB_Feet"].ToString();
                txtInch.Visibility = Visibility.Visible;
                txtblkInches.Text =  Application.Current.Resources["User_TB_Inches"].ToString(); 
            }
            else
            {                
                txtblkFeet.Text = Application.Current.Resources["User_TB_Centimeter"].ToString();
                // Hidden keeps the inch box's layout space while it cannot be seen.
                txtInch.Visibility = Visibility.Hidden;
                txtblkInches.Text = string.Empty;
            }

            txtInch.Text = string.Empty;
            txtFeetOrCm.Text = string.Empty;
        }

        /// <summary>
        /// Checks the given string is proper or not to cast to double
        /// </summary>
        private static bool ValidDoubleValue(string doublestr)
        {
            // Returns true for an empty string or text that double.Parse accepts; any parse
            // exception, null input included, gives false.
            try
            {
                if (doublestr != string.Empty)
                    double.Parse(doublestr);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when no message text was collected. Required-field labels go into
        /// validationMessage; out-of-range values go into validationMessage1, which is appended
        /// after a "ValidValue" heading.
        /// </summary>
        private bool ValidateAllControls()
        {
            validationMessage = string.Empty;
            // Each required field that is missing adds its label on its own line; the gender check
            // uses the label text of txtblkGender.
            if (!(bool)rbFemale.IsChecked && !(bool)rbMale.IsChecked)
            {
                validationMessage += "\n" + txtblkGender.Text;
            }
            if (txtFirstName.Text.Trim().Equals(string.Empty))
            {
                validationMessage += "\n" + txtblkFirstName.Text; //"First name"
            }
            if (txtLastName.Text.Trim().Equals(string.Empty))
            {
                 validationMessage += "\n" + txtblkLastName.Text;
            }
            if (dpDOB.SelectedDate == null)
            {
                validationMessage += "\n" + txtblkDOB.Text;
            }

            // Height is required only when both boxes are empty; one filled box is enough.
            if(txtFeetOrCm.Text.Trim() == string.Empty && txtInch.Text.Trim() == string.Empty)
            {
                validationMessage += "\n" + txtblkHeight.Text;
            }

            if (!(bool)rdAdvanceLevel.IsChecked && !(bool)(rdBasicLevel.IsChecked))
            {
                validationMessage += "\n" + txtblkUserLevel.Text;
            }
        
            // A feet or centimetre value that double.Parse cannot read adds the invalid-height
            // message.
            if(txtFeetOrCm.Text.Trim() != string.Empty)
            {
                if(!ValidDoubleValue(txtFeetOrCm.Text))
                {
                    validationMessage += "\n" + Application.Current.Resources["InputValidation_HeightInvalid"].ToString();
                    invalidInput = true;
                }
            }
            if (dpDOB.SelectedDate != null)
            {
                // Birth dates in the future or before the year 1900 are rejected; these are the
                // same rules that dpDOB_SelectedDateChanged warns about as the date is chosen.
                if (dpDOB.SelectedDate > DateTime.Now)
                {
                    validationMessage += "\n" + Application.Current.Resources["InputValidation_BirthDateInvalid"].ToString();
                    invalidInput = true;

                }
                if(dpDOB.SelectedDate.Value.Year < 1900)
                {
                    validationMessage += "\n" + Application.Current.Resources["DOBMinValue"].ToString();
                    invalidInput = true;
                }
            }
            else
            {
                invalidInput = false;
            }
            
            if(txtFeetOrCm.Text.Trim() == string.Empty && txtInch.Text.Trim() == string.Empty)
            {
                invalidInput = false;
            }

            if(txtInch.Text.Trim() != string.Empty)
            {
                // Inches must be 0..11. The text is converted with Convert.ToInt32, and any
                // exception it throws is handled by SaveData's catch.
                if(Convert.ToInt32(txtInch.Text.Trim()) > 11)
                {
                    validationMessage += "\n" + Application.Current.Resources["InputValidation_InchesInvalid"].ToString();
                    invalidInput = true;
                }
            }

            // These checks clear invalidInput when a required field is missing.
            if (!(bool)rbFemale.IsChecked && !(bool)rbMale.IsChecked)
            {
                invalidInput = false;
            }

            if(txtFirstName.Text.Trim().Equals(string.Empty))
            {
                invalidInput = false;
            }

            if(txtLastName.Text.Trim().Equals(string.Empty))
            {
                invalidInput = false;
            }

            if(!(bool)rdAdvanceLevel.IsChecked && !(bool)rdBasicLevel.IsChecked)
            {
                invalidInput = false;
            }

            // No online-storage choice only clears invalidInput and adds no message, so it does
            // not stop a save.
            if(!(bool)rdHealthVault.IsChecked && !(bool)rdNone.IsChecked)
            {
                invalidInput = false;
            }

            String validationMessage1 = string.Empty;



            // A non-empty age must be 0..100. The "Range" resource's [val1] placeholder becomes
            // the allowed-range text.
            if (!string.IsNullOrWhiteSpace(txtAge.Text))
            {

                if (!(Convert.ToInt32(txtAge.Text) >= 0 && Convert.ToInt32(txtAge.Text) <= 100))
                {
                    validationMessage1 += "\n" + txtblkAge.Text + " " + Application.Current.Resources["Range"];
                    // Replace runs on the whole message built so far, but earlier placeholders are
                    // already replaced, so only the new one changes.
                    validationMessage1 = validationMessage1.Replace("[val1]", Application.Current.Resources["validAgeRange"].ToString());
                    invalidInput = true; 
                }
            }

            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                int height_inches = 0;

                if (!(txtFeetOrCm.Text.Trim().Equals(string.Empty) && txtInch.Text.Trim().Equals(string.Empty)))
                {
                    int feet, inches;
                    feet = txtFeetOrCm.Text.Trim() == string.Empty ? 0 : Convert.ToInt16(txtFeetOrCm.Text.Trim());
                    inches = txtInch.Text.Trim().Equals(string.Empty) ? height_inches = 0 : Convert.ToInt32(txtInch.Text);

                    // Imperial range is 1 ft 4 in to 7 ft 3 in, with feet 1..7. Examples: 1 ft 3
                    // in fails, 7 ft 4 in fails, 0 ft 10 in fails because feet is 0, and 5 ft 0 in
                    // passes.
                    if (!((feet >= 0 && feet <= 7) && (feet == 1 ? inches >= 4 : true) && (feet == 7 ? inches <= 3 : true) && (feet != 0)))
                    {
                        validationMessage1 += "\n" + txtblkHeight.Text + " " + Application.Current.Resources["Range"];
                        validationMessage1 = validationMessage1.Replace("[val1]", Application.Current.Resources["validHeightRangeInFeetAndInches"].ToString());
                        invalidInput = true;
                    }
                }
            }
            else
            {
                if (!txtFeetOrCm.Text.Trim().Equals(string.Empty))
                {
                    // Metric range is 40..220 cm, the same bounds the conversion helpers clamp to.
                    if (!(Convert.ToInt32(txtFeetOrCm.Text) >= 40 && Convert.ToInt32(txtFeetOrCm.Text) <= 220))
                    {                        
                        validationMessage1 += "\n" + txtblkHeight.Text + " " + Application.Current.Resources["Range"];
                        validationMessage1 = validationMessage1.Replace("[val1]", Application.Current.Resources["validHeightRangeInCentimeter"].ToString());

                        invalidInput = true;
                    }
                }
            }

            if (!validationMessage.Equals(string.Empty))
            {
                // The "FieldsRequired" heading is added only when at least one required field was
                // missing.
                validationMessage = Application.Current.Resources["FieldsRequired"] + validationMessage;
            }
            if (!string.IsNullOrEmpty(validationMessage1))
            {
                // Range errors get the "ValidValue" heading; a blank line separates them from the
                // required-field list when both are present.
                if (string.IsNullOrEmpty(validationMessage))
                {
                    validationMessage1 = Application.Current.Resources["ValidValue"].ToString() + validationMessage1;
                }
                else
                {
                    validationMessage1 = Environment.NewLine + Environment.NewLine + Application.Current.Resources["ValidValue"].ToString() + validationMessage1;
                }
                validationMessage += validationMessage1;
            }
            if (validationMessage.Equals(string.Empty))
                return true;
            else
                return false;
        }

       
        /// <summary>
        /// ClearValues
        /// </summary>
        private void ClearValues()
        {
            // Resets every field to a blank Add-mode state, sets online storage to None, and
            // clears the pending picture and password.
            rbMale.IsChecked = false;
            rbFemale.IsChecked = false;
                txtAge.Text = string.Empty;
            txtZipcode.Text = string.Empty;
            txtCity.Text = string.Empty;
            txtInch.Text = string.Empty;
            txtFirstName.Text = string.Empty;
            txtFeetOrCm.Text = string.Empty;
            txtLastName.Text = string.Empty;
            txtStreet.Text = string.Empty;
            // Setting a date first makes the following null a real change, so SelectedDateChanged
            // runs with no date and blanks txtAge.
            dpDOB.SelectedDate = DateTime.Now;
            dpDOB.SelectedDate = null;
            chkAdminRole.IsChecked = false;
            chkNormalRole.IsChecked = false;
            rdAdvanceLevel.IsChecked = false;
            rdBasicLevel.IsChecked = false;
            rdHealthVault.IsChecked = false;
            userPassword = string.Empty;
            UserImageData = null;
            BindImageWithSource(UserImageData);
            // None is checked last, after every other storage and level button is cleared.
            rdNone.IsChecked = true;
            brdRemoveUserSecurity.Visibility = Visibility.Collapsed;
            brdUserSecurity.ToolTip = Application.Current.Resources["User_TT_SetSecurity"];
            txtblkPasswordValue.Text = Application.Current.Resources["User_TT_SecurityWarning"].ToString();
            // NaN lets the password text size to its content again, undoing the fixed widths set
            // in userSecurity_Closed.
            txtblkPasswordValue.Width = double.NaN;
            SecurityTextBG.Background = new SolidColorBrush(Color.FromArgb(255, 229, 239, 244));
            OpenLock.Visibility = Visibility.Visible;
            ChangeSecurityImage.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Events

        #region Buttons

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // App.CheckForChanges(true) decides whether unsaved changes may be dropped; only
                // then is the form cleared for a new user.
                bool confirmed = App.CheckForChanges(true);
                if (confirmed)
                {
                    AddNewUser();
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Always asks for the success message, so a successful Save or Update also refreshes
            // the header.
            SaveData(true);
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Needs a loaded patient; otherwise a warning is shown instead of the delete
                // prompt.
                if (patient != null)
                {
                    bool confirmed = App.ShowYesNoMsg(Application.Current.Resources["ConfirmDeleteUser"].ToString(), string.Empty);
                    if (confirmed)
                    {
                        this.Cursor = Cursors.Wait;
                        DeletePatient(patient.PatientID);
                        // If the header ends with no selection, there is nothing to cancel back
                        // to.
                        if (App.ucHeader.cmbPatientName.SelectedItem == null)
                            btnCancel.IsEnabled = false;
                    }
                }
                else
                {
                    App.ShowWarningMsg(Application.Current.Resources["DeleteValidation"].ToString());
                }
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                GeneralMethods.HandleError(ex);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cancel first goes through the same unsaved-change prompt as Add.
                bool confirmed = App.CheckForChanges(true);
                if (confirmed)
                {
                    // In Edit mode, Cancel reloads the stored patient and redraws the
                    // page.
                    if (operationMode.Equals(OperationMode.Edit))
                    {
                        GeneralDeclaration.currentPatientDetails = patientService.SelectPatientByID(GeneralDeclaration.currentSelectedPatientId);
                        DoPageLoad();
                    }
                    else if (operationMode.Equals(OperationMode.Add))
                    {
                        txtblkHeadline.Visibility = Visibility.Collapsed;
                        // In Add mode, the header index saved before AddNewUser is restored. If a
                        // patient was shown before (patientId is not -1), only the stored details
                        // are reloaded; otherwise the page is reloaded.
                        App.ucHeader.cmbPatientName.SelectedIndex = GeneralDeclaration.currentPatientSelectedIndex;
                        if (GeneralDeclaration.currentPatientDetails != null && patientId != -1)
                        {
                            GeneralDeclaration.currentPatientDetails = patientService.SelectPatientByID(patientId);
                        }
                        else
                            DoPageLoad();
                    }

                    // With no patients at all, the headline is shown and Remove stays disabled.
                    if (App.ucHeader.cmbPatientName.Items.Count == 0)
                    {
                        txtblkHeadline.Visibility = Visibility.Visible;
                        btnRemove.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        #endregion

        #region Event Option/Usersetting button and About us dialog button

        #region User Security
        private void btnUserSecurity_Click(object sender, MouseButtonEventArgs e)
        {
                userSecurity = new chUserSecurity();

            // An empty password opens the dialog in Add mode; otherwise it opens in Update mode
            // with the current password as oldPassword.
            if (string.IsNullOrEmpty(userPassword))
                userSecurity.windowType = SecurityMode.Add;
            else
            {
                userSecurity.windowType = SecurityMode.Update;
                userSecurity.oldPassword = userPassword;
            }

                userSecurity.Closed += new EventHandler(userSecurity_Closed);
                // ShowDialog is modal, and the Closed handler reads the result when the dialog
                // closes.
                userSecurity.ShowDialog();
        }

        void userSecurity_Closed(object sender, EventArgs e)
        {
            // Runs only if the dialog reports a change; the new password is kept in userPassword
            // and reaches storage through GetPatientDetailsFromUserControl on the next save.
            if (userSecurity.passwordChanged)
            {
                userPassword = userSecurity.password;
                if (string.IsNullOrEmpty(userPassword))
                {
                    SecurityTextBG.Background = new SolidColorBrush(Color.FromArgb(255, 229, 239, 244));
                    OpenLock.Visibility = Visibility.Visible;
                    ChangeSecurityImage.Visibility = Visibility.Collapsed;                    
                    brdUserSecurity.ToolTip = Application.Current.Resources["User_TT_SetSecurity"];
                    
                    txtblkPasswordValue.Text = Application.Current.Resources["User_TT_SecurityWarning"].ToString();
                    // Sets the text's width to its current rendered width.
                    txtblkPasswordValue.Width = (txtblkPasswordValue.ActualWidth);// set width to it's current width 
                }
                else
                {
                    SecurityTextBG.Background = Brushes.White;
                    // A set password is shown as one asterisk per character in a 65-pixel,
                    // left-aligned box, and the remove option becomes visible.
                    txtblkPasswordValue.Width = 65;
                    txtblkPasswordValue.HorizontalAlignment = HorizontalAlignment.Left;                    
                    OpenLock.Visibility = Visibility.Collapsed;
                    ChangeSecurityImage.Visibility = Visibility.Visible;                    
                    txtblkPasswordValue.Text = HelperMethods.GetSpecificChar("*", userPassword.Length);
                    brdRemoveUserSecurity.Visibility = Visibility.Visible;
                    brdUserSecurity.ToolTip = Application.Current.Resources["User_TT_UpdateSecurity"];                    
                    // For a patient selected in the header, the header combo is refreshed with
                    // alreadySavedPassword set to true.
                    if (App.ucHeader.cmbPatientName.SelectedIndex != -1)
                    {
                        GeneralDeclaration.alreadySavedPassword = true;
                        RefreshHeaderCombo();                    
                    }
                }
            }
        }

        private void btnRemoveUserSecurity_Click(object sender, MouseButtonEventArgs e)
        {
            // Keeps the device combo index so a "no device" state can be restored after the
            // dialogs.
            int index = App.ucHeader.cmbUserDevices.SelectedIndex;
            bool confirmed = App.ShowYesNoMsg(Application.Current.Resources["User_ConfirmEmptyPassword"].ToString(), string.Empty);
            if (confirmed)
            {
                userPassword = string.Empty;
                patientService = new PatientService();
                // Unlike setting a password, removing it writes to storage at once, but only for a
                // saved patient (id greater than 0); for a new user only the field is cleared.
                if(GeneralDeclaration.currentSelectedPatientId  > 0 ) patientService.UpdatePatientPassword(GeneralDeclaration.currentSelectedPatientId, userPassword);
                App.ShowOkMsg(Application.Current.Resources["User_RemovePasswordSuccess"].ToString());
                brdRemoveUserSecurity.Visibility = Visibility.Collapsed;
                brdUserSecurity.ToolTip = Application.Current.Resources["User_TT_SetSecurity"];                    
                txtblkPasswordValue.Text = Application.Current.Resources["User_TT_SecurityWarning"].ToString();
                // NaN gives the text its automatic width again after the fixed width set when a
                // password was shown.
                txtblkPasswordValue.Width = double.NaN;
                if (App.ucHeader.cmbPatientName.SelectedIndex != -1) RefreshHeaderCombo();
            }
            if (index == -1)
            {
                App.ucHeader.cmbUserDevices.SelectedIndex = -1;
            }
        }
        #endregion

        private void btnBMI_Click(object sender, RoutedEventArgs e)
        {

        }


        #endregion

        #endregion

        #region text box and check box validations
        /// <summary>
        /// These key handlers pass each key to GeneralValidations.ValidNumbers.
        /// </summary>
        private void txtHeight_KeyDown(object sender, KeyEventArgs e)
        {
            HelperClasses.GeneralValidations.ValidNumbers(sender, e);
        }

        private void txtFeet_KeyDown(object sender, KeyEventArgs e)
        {
            HelperClasses.GeneralValidations.ValidNumbers(sender, e);
        }

        private void txtAge_KeyDown(object sender, KeyEventArgs e)
        {
            HelperClasses.GeneralValidations.ValidNumbers(sender, e);
        }

       
        #endregion

        #region Healthvault Region Select

        /// <summary>
        /// The region dialog opens only when neither the shell URL nor the health service URL is
        /// set; with a region already configured, choosing HealthVault needs no dialog.
        /// </summary>
        private void rdHealthVault_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(GeneralDeclaration.onlineStorage.ShellURL) && string.IsNullOrEmpty(GeneralDeclaration.onlineStorage.HealthServiceURL))
            {
                chHVRegionSelect = new chHealthvaultRegionSelect();
                chHVRegionSelect.Closed += new EventHandler(HVRegiontRegionSelect_Closed);
                chHVRegionSelect.ShowDialog();
            }
        }

        void HVRegiontRegionSelect_Closed(object sender, EventArgs e)
        {
            // Closing the region dialog without saving switches the choice back to None, so
            // HealthVault is never left selected without a region.
            if (!chHVRegionSelect.isSaved)
                rdNone.IsChecked = true;
        }

        #endregion

        #region Duplicate User

        /// <summary>
        /// Checks for a duplicate name when either name box loses focus, so the error appears
        /// before saving; exceptions go to HandleError.
        /// </summary>
        private void txtFirstName_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckIfUserWithSameNameExists();
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void txtLastName_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckIfUserWithSameNameExists();
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        #endregion

        private void dpDOB_KeyUp(object sender, KeyEventArgs e)
        {
            // Clearing the date text by keyboard also clears the age.
            if (dpDOB.Text == "")
                txtAge.Text = string.Empty;
        }

        private void dpDOB_KeyDown(object sender, KeyEventArgs e)
        {
            HelperClasses.GeneralValidations.ValidDateCharacters(sender, e);
        }

        private void dpDOB_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // One event is skipped after an error was shown, and the flag is then reset;
                // dpDOB_LostFocus also resets it.
                if (flag)
                    flag = false;
                else
                {
                    if (dpDOB.SelectedDate != null)
                    {
                        // A future date or a year before 1900 shows an error and sets flag, but
                        // the age is still computed below.
                        if (dpDOB.SelectedDate > DateTime.Now)
                        {
                            App.ShowErrorMsgWithResult(Application.Current.Resources["InputValidation_BirthDateInvalid"].ToString());
                            flag = true;
                        }
                        if (dpDOB.SelectedDate.Value.Year < 1900)
                        {
                            App.ShowErrorMsgWithResult(Application.Current.Resources["DOBMinValue"].ToString());
                            flag = true;
                        }

                        //set age value
                        int age = (DateTime.Now.Year) - (Convert.ToDateTime(dpDOB.SelectedDate.Value).Year);
                        if (!((DateTime.Now.Month) >= (dpDOB.SelectedDate.Value.Month) && ((DateTime.Now.Month) == dpDOB.SelectedDate.Value.Month ? ((DateTime.Now.Day) >= dpDOB.SelectedDate.Value.Day) : true)))
                            age--;

                        txtAge.Text = age.ToString();
                    }
                    else
                    {
                        txtAge.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void txtFeetOrCm_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void txtInch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Warns as soon as the inch box holds more than 11; the text is converted with
            // Convert.ToInt32.
            if (txtInch.Text.Trim() != string.Empty && Convert.ToInt32(txtInch.Text.Trim()) > 11)
            {
                App.ShowWarningMsg(Application.Current.Resources["InputValidation_InchesInvalid"].ToString());
            }
        }

        private void txtWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        private void txtInch_PreviewTextInput(Object sender, TextCompositionEventArgs e)
        {
            // PreviewTextInput handlers reject any typed text that
            // GeneralValidations.AreAllValidChars refuses, by marking the input handled before the
            // box receives it.
            e.Handled = !HelperClasses.GeneralValidations.AreAllValidChars(e.Text);
        }

        private void txtWeight_PreviewTextInput(Object sender, TextCompositionEventArgs e)
        {
            e.Handled = !HelperClasses.GeneralValidations.AreAllValidChars(e.Text);
        }

        private void txtFeetOrCm_PreviewTextInput(Object sender, TextCompositionEventArgs e)
        {
            e.Handled = !HelperClasses.GeneralValidations.AreAllValidChars(e.Text);
        }

       

        #region Private Registers
        private void userImageCroping_Closed(object sender, EventArgs e)
        {
            // Only a crop the dialog reports as done replaces the pending picture and the display.
            if (userImageCroping.blnImageCroped)
            {
                byte[] data = userImageCroping.datapic;
                UserImageData = data;
                BindImageWithSource(data);
            }
        }

        /// <summary>
        /// With a picture present, it opens the cropper on that picture; without one, it asks for
        /// an image file first. Either way the cropped file, if any, becomes the pending picture.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string picname = string.Empty;

            #region ImageCropping
            if (UserImageData != null && UserImageData.Length > 0)
            {

                // The existing bytes are written to a temporary .jpg whose name is built from the
                // current minute and millisecond, because the cropper takes a file path.
                string imgurl2 = System.IO.Path.GetTempPath() + "" + "Temp" + DateTime.Now.Minute.ToString() + DateTime.Now.Millisecond.ToString() + ".jpg";

                FileStream fs2 = new FileStream(imgurl2, FileMode.Create, FileAccess.Write);
                fs2.Write(UserImageData, 0, UserImageData.Length);
                fs2.Close();

                chImageWindow win = new chImageWindow();
                win.UcImageCropper.ImageUrl = win.ImageUrl = imgurl2;


                win.ShowDialog();
                // An empty or missing crop path leaves picname empty, so the picture is left as it
                // was.
                picname = string.IsNullOrWhiteSpace(win.UcImageCropper.CropedImageUrl) ? "" : win.UcImageCropper.CropedImageUrl;
            }
            else
            {
                #region for new pic selection
                System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
                // The dialog filter and the extension list below allow the same five extensions;
                // the extension is lowercased before it is checked.
                op.Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
                List<string> imgExt = new List<string>();
                imgExt.AddRange(new string[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif" });

                if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (!op.FileName.Equals(string.Empty))
                    {
                        FileInfo fi = new FileInfo(op.FileName);
                        if (imgExt.Contains(fi.Extension.ToLower()))
                        {
                            chImageWindow win = new chImageWindow();

                            win.UcImageCropper.ImageUrl = win.ImageUrl = fi.FullName;
                            win.ShowDialog();
                            picname = string.IsNullOrWhiteSpace(win.UcImageCropper.CropedImageUrl) ? "" : win.UcImageCropper.CropedImageUrl;
                        }
                        else
                        {
                            MessageBox.Show("Invalid file type");
                        }
                    }
                    else
                    {
                        MessageBox.Show("You did pick a file to use");
                    }
                }
                #endregion
            }

            // The cropped file is read fully into a byte array, stored as the pending picture and
            // shown.
            if (!picname.Trim().Equals(string.Empty))
            {
                FileStream fs = new FileStream(picname, FileMode.Open, FileAccess.Read);
                byte[] data = new byte[fs.Length];
                fs.Read(data, 0, Convert.ToInt32(fs.Length));
                fs.Close();
                UserImageData = data;
                BindImageWithSource(data);
            }
            #endregion
        }

        /// <summary>
        /// Loads the page only when the settings item is 0 or the first tab of the profile tab
        /// control is selected, and then registers this control as App.user.
        /// </summary>
        public void ucUser_Loaded(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (GeneralDeclaration.currentSelectedSettingsItem == 0)
                    DoPageLoad();
                else if(App.profileTabControl.tbUserProfileMainControl.SelectedIndex == 0) // if the selected tab is user; if user is in the last tab
                    DoPageLoad();

                if (sender != null)
                    App.user = sender as ucUser;
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        #region remove the image
        private void brdRemoveUserImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // After the user confirms, the pending picture is cleared and the placeholder is
            // shown; storage changes only on the next save.
            if (App.ShowYesNoMsg(Application.Current.Resources["DeleteImage"].ToString(), string.Empty))
            {
                UserImageData = null;
                BindImageWithSource(UserImageData);
            }
        }
        #endregion

        #region upload user image
        /// <summary>
        /// Always asks for a new image file, even when a picture exists, then runs the same crop
        /// and read steps as Border_MouseLeftButtonDown.
        /// </summary>
        private void brdUserImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string picname = string.Empty;
            System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
            op.Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
            
            List<string> imgExt = new List<string>();
            imgExt.AddRange(new string[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif" });

            if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                
                if (!op.FileName.Equals(string.Empty))
                {
                    FileInfo fi = new FileInfo(op.FileName);
                    // Any extension outside the five allowed ones gives a message box and no
                    // cropper.
                    if (imgExt.Contains(fi.Extension.ToLower()))
                    {
                        chImageWindow win = new chImageWindow();

                        win.UcImageCropper.ImageUrl = win.ImageUrl = fi.FullName;
                      win.ShowDialog();
                        picname = string.IsNullOrWhiteSpace(win.UcImageCropper.CropedImageUrl) ? "" : win.UcImageCropper.CropedImageUrl;
                    }
                    else
                    {
                        MessageBox.Show("Invalid file type");
                    }
                }
                else
                {
                    MessageBox.Show("You did pick a file to use");
                }
            }


            // A non-empty crop path is read into bytes and replaces the pending picture.
            if (!picname.Trim().Equals(string.Empty))
            {
                FileStream fs = new FileStream(picname, FileMode.Open, FileAccess.Read);
                byte[] data = new byte[fs.Length];
                fs.Read(data, 0, Convert.ToInt32(fs.Length));
                fs.Close();
                UserImageData = data;
                BindImageWithSource(data);
            }
        }
        #endregion
       
        #endregion

        private void dpDOB_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the date picker clears flag, so the next date change is checked again.
            flag = false;
        }
    }
}
