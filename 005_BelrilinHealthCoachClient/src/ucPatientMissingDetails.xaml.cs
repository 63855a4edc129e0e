/*
 * A WPF user control that gathers only the patient details still missing: date of birth, height
 * and last name. SetControlsAndTheirValues must run after Patient is set; it collapses the grid
 * rows for details the patient already has and shows either feet/inch or centimetre height input,
 * depending on the metric setting. ValidateAllControls and GetValuesFromUserControl repeat the
 * same missing-value tests, so both act only on the rows left visible. Validation appends the
 * patient's name to shared invalid-age or invalid-height lists in GeneralDeclaration and sets
 * IsValueChanged. Reading values writes them back into the same Patient object and keeps the
 * centimetre and feet/inch height fields consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Interaction logic for ucPatientMissingDetails.xaml
    /// </summary>
    public partial class ucPatientMissingDetails : UserControl
    {
        PatientService patientService;
        /// <summary>
        /// Backing field for Patient. GetValuesFromUserControl edits this object in place and
        /// returns it.
        /// </summary>
        private Patient rk;

        public Patient Patient
        {
            get { return rk; }
            set { rk = value; }
        }


        /// <summary>
        /// Validation messages
        /// </summary>
        public string validationMessage = string.Empty;
        /// <summary>
        /// Cleared at the start of ValidateAllControls.
        /// </summary>
        public string rangeValidMessage = string.Empty;

        /// <summary>
        /// public constructor
        /// </summary>
        public ucPatientMissingDetails()
        {
            InitializeComponent();
            patientService = new PatientService();
            // Blacks out every date from tomorrow onward, so the calendar cannot pick a future
            // birth date.
            this.dpDOB.BlackoutDates.Add(new CalendarDateRange(DateTime.Today.Date.AddDays(1), DateTime.MaxValue.Date));
        }

        /// <summary>
        /// Function to set the control and it's values for user control from the Patient property
        /// </summary>
        public void SetControlsAndTheirValues()
        {
            #region Check if Patient is null
            // With no Patient, nothing changes: every row stays visible and the name is left
            // blank.
            if (Patient != null)
            {
                this.txtblkPatientName.Text = Patient.FullName;
                // Only a format matching "Imperial" shows the feet/inch boxes; any other value
                // shows the centimetre box.
                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    stkHeightFeetInch.Visibility = Visibility.Visible;
                    stkHeightCentimeter.Visibility = Visibility.Collapsed;
                }
                else
                {

                    stkHeightFeetInch.Visibility = Visibility.Collapsed;
                    stkHeightCentimeter.Visibility = Visibility.Visible;
                }
                if (Patient.DOB != null)
                {
                    // Both MinHeight and Height must be zeroed, because a row keeps its MinHeight
                    // even when Height is 0.
                    rowPatientDOB.MinHeight = 0;
                    rowPatientDOB.Height = new GridLength(0);
                }

                // Height counts as known when any one field is positive. For example, HeightCm
                // null, HeightFeet 0 and HeightInch 5 hide the row.
                if ((Patient.HeightCm != null && Patient.HeightCm > 0) || (Patient.HeightFeet != null && Patient.HeightFeet > 0) || (Patient.HeightInch != null && Patient.HeightInch > 0))
                {
                    rowPatientHeight.MinHeight = 0;
                    rowPatientHeight.Height = new GridLength(0);
                }

                // A NULL last name counts as blank, so its row stays shown.
                if (!String.IsNullOrWhiteSpace(Patient.LastName))
                {
                    rowPatientLastName.MinHeight = 0;
                    rowPatientLastName.Height = new GridLength(0);

                }
            }
            #endregion


        }

        public Patient GetValuesFromUserControl()
        {
            // The picker is read only when no DOB is stored; an empty picker leaves DOB null.
            if (Patient.DOB == null)
                if (dpDOB.SelectedDate != null) Patient.DOB = dpDOB.SelectedDate;
            // The height is re-read only when none of the three height fields is positive, which
            // is exactly when the height row is shown.
            if (!((Patient.HeightCm != null && Patient.HeightCm > 0) || (Patient.HeightFeet != null && Patient.HeightFeet > 0) || (Patient.HeightInch != null && Patient.HeightInch > 0)))
            {
                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    // Non-numeric text makes Convert.ToInt32 throw FormatException; blank text
                    // stores 0.
                    if (!txtFeet.Text.Trim().Equals(string.Empty))
                        Patient.HeightFeet = Convert.ToInt32(txtFeet.Text);
                    else
                        Patient.HeightFeet = 0;
                    if (!txtInch.Text.Trim().Equals(string.Empty))
                        Patient.HeightInch = Convert.ToInt32(txtInch.Text);
                    else
                        Patient.HeightInch = 0;

                    // Centimetres are derived from the typed values. For example, 5 ft 7 in is 67
                    // in × 2.54 = 170.18, which rounds to 170.
                    Patient.HeightCm = ConvertFeetAndInchesToCentimeters((int)Patient.HeightFeet, (int)Patient.HeightInch);
                }
                else
                {
                    if (!txtCentimeter.Text.Trim().Equals(string.Empty))
                        Patient.HeightCm = Convert.ToInt32(txtCentimeter.Text);
                    else
                        Patient.HeightCm = 0;
                    List<int> heightField;
                    // For example, 170 cm × 0.3937008 = 66.93, which rounds to 67 in and splits
                    // into 5 ft 7 in.
                    heightField = ConvertCentimetersToFeetAndInches((int)Patient.HeightCm);
                    Patient.HeightFeet = heightField[0];
                    Patient.HeightInch = heightField[1];
                }
            }
            // The last name box is copied as typed, without trimming, and only when the stored
            // name is blank or NULL.
            if (String.IsNullOrWhiteSpace(Patient.LastName)) Patient.LastName = txtLastName.Text;
            return Patient;
        }


        /// <summary>
        /// Both non-zero branches compute round(totalInches × 2.54); when feet and inches are both
        /// 0 the result is 0. Math.Round uses banker's rounding at exact halves.
        /// </summary>
        private int ConvertFeetAndInchesToCentimeters(int feet, int inches)
        {
            int cms = 0;
            if (feet != 0)
            {
                inches = inches + (feet * 12);
                cms = Convert.ToInt32(Math.Round(inches * 2.54, 0));
                return cms;
            }
            else if (inches != 0)
            {
                cms = Convert.ToInt32(Math.Round(inches * 2.54, 0));
                return cms;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns a two-item list, with feet at index 0 and inches at index 1. Rounding to whole
        /// inches before splitting keeps inches between 0 and 11 for positive input; 0 cm yields
        /// [0, 0].
        /// </summary>
        private List<int> ConvertCentimetersToFeetAndInches(int cms)
        {
            List<int> feetAndInches = new List<int>();
            if (cms != 0)
            {
                feetAndInches.Add(Convert.ToInt32(Math.Round(cms * 0.3937008, 0)) / 12);
                feetAndInches.Add(Convert.ToInt32(Math.Round(cms * 0.3937008, 0)) % 12);
            }
            else
            {
                feetAndInches.Add(0);
                feetAndInches.Add(0);
            }
            return feetAndInches;
        }
        public void ValidateAllControls()
        {
            rangeValidMessage = string.Empty;
            // The age is only a difference of calendar years and ignores month and day. A birth
            // year 101 years back is flagged even if that birthday has not yet come.
            if (Patient.DOB == null)
            {
                if (this.dpDOB.SelectedDate != null)
                {
                    GeneralDeclaration.IsValueChanged = true;

                    int experiencedAge = DateTime.Now.Year - Convert.ToDateTime(dpDOB.SelectedDate.Value).Year;
                    if (experiencedAge < 0 || experiencedAge > 100)
                        GeneralDeclaration.InvalidAgeForUsers = GeneralDeclaration.InvalidAgeForUsers + Patient.FullName + "\n";
                }
            }
            // This uses the same no-stored-height test as GetValuesFromUserControl, so height is
            // checked exactly when it would be re-read there.
            if (!((Patient.HeightCm != null && Patient.HeightCm > 0) || (Patient.HeightFeet != null && Patient.HeightFeet > 0) || (Patient.HeightInch != null && Patient.HeightInch > 0)))
            {
                if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                {
                    if (!txtFeet.Text.Equals(string.Empty) || !txtInch.Text.Equals(string.Empty))
                    {
                        GeneralDeclaration.IsValueChanged = true;
                        int experiencedHeightFeet = 0;
                        int experiencedHeightInch = 0;
                        if (!txtFeet.Text.Equals(string.Empty))
                            experiencedHeightFeet = Convert.ToInt32(txtFeet.Text);
                        if (!txtInch.Text.Equals(string.Empty))
                            experiencedHeightInch = Convert.ToInt32(txtInch.Text);
                        // Accepted heights run from 1 ft 4 in to 7 ft 3 in. Zero feet always
                        // fails, even with inches (0 ft 60 in is listed), and inches above 11 are
                        // not rejected here.
                        if (experiencedHeightFeet < 0 || experiencedHeightFeet > 7 || (experiencedHeightFeet == 1 && experiencedHeightInch < 4) || (experiencedHeightFeet == 7 && experiencedHeightInch > 3) || experiencedHeightFeet == 0)
                            GeneralDeclaration.InvalidHeightForUsers = GeneralDeclaration.InvalidHeightForUsers + Patient.FullName + "\n";
                    }

                }
                else
                {

                    if (!txtCentimeter.Text.Equals(string.Empty))
                    {
                        GeneralDeclaration.IsValueChanged = true;
                        // Accepted range is 40 to 220 cm, inclusive.
                        if (Convert.ToInt32(txtCentimeter.Text) < 40 || Convert.ToInt32(txtCentimeter.Text) > 220)
                            GeneralDeclaration.InvalidHeightForUsers = GeneralDeclaration.InvalidHeightForUsers + Patient.FullName + "\n";
                    }

                }

            }
            // Any non-blank last name counts as a change; the text itself is not checked.
            if (!txtLastName.Text.Trim().Equals(string.Empty))
                GeneralDeclaration.IsValueChanged = true;
        }

        private void txtInch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtInch.Text.Trim() != string.Empty)
            {
                // This runs on every edit and only warns. The value stays in the box, so
                // GetValuesFromUserControl still stores it.
                if ((Convert.ToInt32(txtInch.Text.Trim())) > 11)
                {
                    App.ShowWarningMsg(Application.Current.Resources["InputValidation_InchesInvalid"].ToString());
                }
            }
        }

        private void txtCentimeter_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralValidations.ValidNumbers(sender, e);
        }

        private void txtCentimeter_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled discards any typed text that AreAllValidChars rejects.
            e.Handled = !GeneralValidations.AreAllValidChars(e.Text);
        }

        private void dpDOB_KeyDown(object sender, KeyEventArgs e)
        {

            HealthCoach.Client.HelperClasses.GeneralValidations.ValidDateCharacters(sender, e);
        }

        private void dpDOB_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                if (dpDOB.SelectedDate != null)
                {
                    // DateTime.Now includes the time of day, so today's date, at midnight, is not
                    // flagged. Both checks only show a message and keep the selection.
                    if (dpDOB.SelectedDate > DateTime.Now)
                    {
                        App.ShowErrorMsgWithResult(Application.Current.Resources["InputValidation_BirthDateInvalid"].ToString());
                    }
                    if (dpDOB.SelectedDate.Value.Year < 1900)
                    {
                        App.ShowErrorMsgWithResult(Application.Current.Resources["DOBMinValue"].ToString());
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the checks or message lookups are passed to HandleError instead
                // of escaping the event.
                GeneralMethods.HandleError(ex);
            }
        }
    }
}
