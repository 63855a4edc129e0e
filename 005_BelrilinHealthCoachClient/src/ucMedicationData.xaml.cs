/*
 * Lists the current patient's medications in a grid, loaded synchronously in DoPageLoad. Adding
 * and editing go through chAddEditMedication, and deleting removes every row whose CheckAll flag
 * is set. Each change goes through medication_Changed, which refreshes the shared medication
 * caches first and then reloads the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belrilin.HealthCoach.Client.HelperClasses;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// The current user's medications, as the data pages list their readings: added and edited
    /// through chAddEditMedication, deleted by their check boxes.
    /// </summary>
    public partial class ucMedicationData : UserControl
    {
        MedicationService medicationService = new MedicationService();

        public ucMedicationData()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ucMedicationData_Loaded);
        }

        void ucMedicationData_Loaded(object sender, RoutedEventArgs e)
        {
            // Registers this instance, so code using App.medicationData can reload it.
            if (sender != null)
                App.medicationData = sender as ucMedicationData;
            DoPageLoad();
        }

        public void DoPageLoad()
        {
            try
            {
                List<Medication> medications = medicationService.SelectMedicationByPatientId(GeneralDeclaration.currentSelectedPatientId);
                bool hasData = medications != null && medications.Count > 0;
                // Bound even when null or empty; in that case the message label takes the grid's
                // place.
                dgDataArea.ItemsSource = medications;
                dgDataArea.Visibility = hasData ? Visibility.Visible : Visibility.Collapsed;
                lblMsg.Visibility = hasData ? Visibility.Collapsed : Visibility.Visible;
                // Shows the count after a leading space, or 0 when there are none.
                txtblkCount.Text = " " + (hasData ? medications.Count : 0);
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        private void imgAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            chAddEditMedication addMedication = new chAddEditMedication();
            addMedication.operationMode = OperationMode.Add;
            // The new medication belongs to the currently selected patient.
            addMedication.medication.PatientId = GeneralDeclaration.currentSelectedPatientId;
            addMedication.OnInsert += new RoutedEventHandler(medication_Changed);
            addMedication.ShowDialog();
        }

        private void dgDataArea_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Medication selected = dgDataArea.SelectedItem as Medication;
            if (selected == null)
                return;
            chAddEditMedication editMedication = new chAddEditMedication();
            editMedication.operationMode = OperationMode.Edit;
            // The grid's own object is handed over, so the dialog works on the same instance the
            // grid shows.
            editMedication.medication = selected;
            editMedication.OnUpdate += new RoutedEventHandler(medication_Changed);
            editMedication.ShowDialog();
        }

        private void imgDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                List<Medication> medications = dgDataArea.ItemsSource as List<Medication>;
                // Only rows with CheckAll set are deleted; an ItemsSource that is not a List gives
                // none.
                List<int> medicationIds = medications == null ? new List<int>() : medications.Where(m => m.CheckAll).Select(m => m.MedicationId).ToList();
                // With nothing ticked only a warning appears; otherwise deletion waits for Yes.
                if (medicationIds.Count < 1)
                    App.ShowWarningMsg(Application.Current.Resources["SelectMeasurementWarning"].ToString());
                else if (App.ShowYesNoMsg(Application.Current.Resources["ConfirmMeasurementDelete"].ToString(), ""))
                {
                    medicationService.DeleteMedicationList(medicationIds);
                    // The arguments are null because medication_Changed does not read them.
                    medication_Changed(null, null);
                }
            }
            catch (Exception ex)
            {
                GeneralMethods.HandleError(ex);
            }
        }

        /// <summary>
        /// Reloads the list and the medication caches the measurement dialogs read.
        /// </summary>
        void medication_Changed(object sender, RoutedEventArgs e)
        {
            // The caches are refreshed before the reload, so dialogs opened afterwards read the
            // current list.
            HelperClass helper = new HelperClass();
            helper.SelectMedicationForAllUsers(MedicationDataType.Medication);
            helper.SelectMedicationAndMedicationRefByPatientId(GeneralDeclaration.currentSelectedPatientId);
            DoPageLoad();
        }
    }
}
