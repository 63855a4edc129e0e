/*
 * A dialog that collects a new password, plus the old one when updating, checks the input and
 * stores it for the selected patient. The caller sets windowType, and oldPassword for updates,
 * before showing the dialog. Loaded clears the boxes and shows the old-password controls outside
 * Add mode. Save asks ValidatePassword for a combined error text, where empty means valid. It then
 * leaves the password and passwordChanged in public fields and calls PatientService only if a
 * patient is selected. Cancel and a successful save both set DialogResult to false, so callers
 * must read passwordChanged instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Enums;
namespace Belrilin.HealthCoach.Client
{
    public partial class chUserSecurity : Window
    {
        /// <summary>
        /// Loaded reads this field, so set it before showing the dialog; any value other than Add
        /// is handled as an update there.
        /// </summary>
        public SecurityMode windowType;
        public string password;
        public bool passwordChanged;
        /// <summary>
        /// In update mode, ValidatePassword compares the typed old password against this exact
        /// string.
        /// </summary>
        public string oldPassword;
        public chUserSecurity()
        {
            this.Owner = Application.Current.MainWindow;
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(chUserSecurity_Loaded);
        }

        void chUserSecurity_Loaded(object sender, RoutedEventArgs e)
        {
            ClearControls();
            if (windowType == SecurityMode.Add)
            {
                txtNewPassword.Focus();
                this.Title = Application.Current.Resources["User_WT_AddSecurity"].ToString();
            }
            else
            {
                brdlblOldPassword.Visibility = System.Windows.Visibility.Visible;
                brdtxtOldPassword.Visibility = System.Windows.Visibility.Visible;
                txtOldPassword.Focus();
                this.Title = Application.Current.Resources["User_WT_UpdateSecurity"].ToString();
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //When device selected value index is -1, WPF getting bugged. Therefor assigning a value that is not -1 and reassigning the -1 index at end.
            int intSelectedDeviceIndextemp = App.ucHeader.cmbUserDevices.SelectedIndex;

            string strValidationError = ValidatePassword();
            if (string.IsNullOrEmpty(strValidationError))
            {
                // The caller reads these two fields after the dialog closes.
                password = txtNewPassword.Password;
                passwordChanged = true;

                if (windowType == SecurityMode.Update)
                {
                    if (string.IsNullOrEmpty(password))
                    {
                        bool bConfirmEmptyPassword = App.ShowYesNoMsg(Application.Current.Resources["User_ConfirmEmptyPassword"].ToString(), "");
                        if (!bConfirmEmptyPassword)
                        {
                            passwordChanged = false;
                            return;
                        }
                    }
                }
                // The service call needs both a positive current patient id and a selection in the
                // header's patient combo; otherwise the new password only reaches the caller
                // through the public fields.
                if (GeneralDeclaration.currentSelectedPatientId > 0 && App.ucHeader.cmbPatientName.SelectedIndex != -1)
                {
                    PatientService _objPatientService = new PatientService();
                    _objPatientService.UpdatePatientPassword(GeneralDeclaration.currentSelectedPatientId, password);
                }
                App.ShowOkMsg(Application.Current.Resources["User_SavePasswordSuccess"].ToString());
                // Setting DialogResult closes the dialog, even though the save succeeded.
                this.DialogResult = false;
            }
            else
            {
                App.ShowWarningMsg(strValidationError);
            }
            //Reassigning the -1 value to selected device index
            if (intSelectedDeviceIndextemp == -1)
            {
                // This restore runs after both the success and the warning branch.
                App.ucHeader.cmbUserDevices.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Builds one message from three parts: the labels of empty required boxes under a
        /// FieldsRequired heading, then the old-password mismatch, then the confirmation mismatch.
        /// For example, an update with only the new box filled yields the heading plus the
        /// old-password and confirm labels.
        /// </summary>
        private string ValidatePassword()
        {
            string strValidationMessage = string.Empty;
            string strOldPass = txtOldPassword.Password;
            string strNewPass = txtNewPassword.Password;
            string strCnfmPass = txtCnfrmPassword.Password;

            if (windowType == SecurityMode.Update)
            {
                if (string.IsNullOrEmpty(strOldPass))
                {
                    strValidationMessage = strValidationMessage + txtblkOldPassword.Text + "\n";
                }
            }
            if (string.IsNullOrEmpty(strNewPass))
            {
                strValidationMessage = strValidationMessage + txtblkNewPassword.Text + "\n";
            }
            if (string.IsNullOrEmpty(strCnfmPass))
            {
                strValidationMessage = strValidationMessage + txtblkCnfrmPassword.Text + "\n";
            }
            if (!string.IsNullOrEmpty(strValidationMessage))
            {
                strValidationMessage = Application.Current.Resources["FieldsRequired"] + Environment.NewLine + strValidationMessage;
            }
            // This only runs when the old box is filled, so an empty box is reported once, as a
            // required field, not also as a mismatch.
            if (windowType == SecurityMode.Update && !string.IsNullOrEmpty(strOldPass) && strOldPass != oldPassword)
            {
                strValidationMessage = strValidationMessage +
                    Application.Current.Resources["User_OldPasswordMismatch"] + "\n";
            }
            // The new and confirm boxes are compared only when both are filled. This last line
            // gets no trailing newline.
            if (!string.IsNullOrEmpty(txtNewPassword.Password) && !string.IsNullOrEmpty(txtCnfrmPassword.Password) && strNewPass != strCnfmPass)
            {
                strValidationMessage = strValidationMessage +
                    Application.Current.Resources["User_PasswordMismatch"];
            }
            return strValidationMessage;
        }

        private void ClearControls()
        {
            txtOldPassword.Clear();
            txtNewPassword.Clear();
            txtCnfrmPassword.Clear();
        }
    }
}
