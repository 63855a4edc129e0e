/*
 * Shows one details control per patient in patientsMissingInformation, built on Loaded, and saves
 * them on Save. Validation goes through shared GeneralDeclaration fields: they are cleared, every
 * control validates, and any age or height names they then hold become one message that keeps the
 * window open. Otherwise every control's values are saved, but only when IsValueChanged was set,
 * and the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Asks at start-up for the details the users found by PatientService.FindUsersWithMissingDetails
    /// lack, one ucPatientMissingDetails per user, and saves them with UpdateMissingDetails.
    /// </summary>
    public partial class chAddMissingInformation : Window
    {
        /// <summary>
        /// Set by the caller before ShowDialog.
        /// </summary>
        public List<Patient> patientsMissingInformation;

        public chAddMissingInformation()
        {
            InitializeComponent();
            try
            {
                // Owner is set inside a try with an empty catch, so a failure leaves the window
                // without an owner instead of stopping it.
                this.Owner = Application.Current.MainWindow;
            }
            catch (Exception)
            {
            }
            Loaded += chAddMissingInformation_Loaded;
        }

        void chAddMissingInformation_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = GeneralDeclaration.applicationTitle;
            // A null list throws here, so the caller must set it before the window loads.
            foreach (Patient patient in patientsMissingInformation)
            {
                ucPatientMissingDetails details = new ucPatientMissingDetails();
                details.Patient = patient;
                details.SetControlsAndTheirValues();
                stkPatients.Children.Add(details);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<ucPatientMissingDetails> detailsControls = stkPatients.Children.OfType<ucPatientMissingDetails>().ToList();
                // Cleared before validating, so names from an earlier Save press do not show
                // again.
                GeneralDeclaration.InvalidAgeForUsers = string.Empty;
                GeneralDeclaration.InvalidHeightForUsers = string.Empty;
                GeneralDeclaration.IsValueChanged = false;
                foreach (ucPatientMissingDetails details in detailsControls)
                    details.ValidateAllControls();

                string message = string.Empty;
                // The Range resource's [val1] placeholder is replaced by the validAgeRange text,
                // and the collected names follow on the next line.
                if (GeneralDeclaration.InvalidAgeForUsers != string.Empty)
                    message += Application.Current.Resources["User_TB_AgeYears"] + " " + Application.Current.Resources["Range"].ToString().Replace("[val1]", Application.Current.Resources["validAgeRange"].ToString()) + "\n" + GeneralDeclaration.InvalidAgeForUsers;
                if (GeneralDeclaration.InvalidHeightForUsers != string.Empty)
                    message += Application.Current.Resources["InputValidation_HeightInvalid"] + "\n" + GeneralDeclaration.InvalidHeightForUsers;
                if (message != string.Empty)
                {
                    App.ShowOkMsg(message);
                    // Returning here keeps the dialog open for corrections.
                    return;
                }

                // When no control reported a change, nothing is saved and the window simply
                // closes.
                if (GeneralDeclaration.IsValueChanged)
                {
                    PatientService patientService = new PatientService();
                    // Sends the values of every control, changed or not, in one call.
                    patientService.UpdateMissingDetails(detailsControls.Select(d => d.GetValuesFromUserControl()).ToList());
                }
                this.Close();
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
